using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License Applicant page of LicenseApplicantEditApplet: the applicant's contact (swapped into
	///		uccLicenseContactSwap), its role and whether it is the responsible account holder.
	/// </summary>
	public class LicenseApplicantEdit : Page
	{
		protected UserControlContainer uccLicenseContactSwap;
		protected DropDownBox ddbApplicantType;
		protected CheckBox cbRespAccountHolder;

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
			this.ddbApplicantType.Bind = "LicenseContact.ContactType";
			this.ddbApplicantType.AddItem(new DropDownItem { Value = "", Text = "---" });
			foreach (string type in new[] { "Licensee", "AssocLicensee", "Licensed", "LicensedVending", "ContactOnlyIndividual", "legalAgent", "OtherContact", "MailingAddress" })
				this.ddbApplicantType.AddItem(new DropDownItem { Value = type, Text = type });
			this.cbRespAccountHolder.Bind = "LicenseContact.IsRespAccountHolder";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
