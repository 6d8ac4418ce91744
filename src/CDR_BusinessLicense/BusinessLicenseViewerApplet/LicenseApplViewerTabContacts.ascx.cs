using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Contacts tab of the license viewer: the license's applicants.
	/// </summary>
	public class LicenseApplViewerTabContacts : System.Web.UI.UserControl
	{
		protected Grid gApplicants;
		protected GridColumn gcApplicantKey;
		protected GridColumn gcLastName;
		protected GridColumn gcFirstName;
		protected GridColumn gcContactType;
		protected GridColumn gcLicensee;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gApplicants.Bind = "LicenseApplication.LicenseContacts";
			this.gcApplicantKey.Bind = "ApplicantKey";
			this.gcLastName.Bind = "Contact.LastName";
			this.gcFirstName.Bind = "Contact.FirstName";
			this.gcContactType.Bind = "ContactType";
			this.gcLicensee.Bind = "IsLicensee";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
