using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer header: the license's status, milestone and unpaid fees, its type, licensee and primary site.
	/// </summary>
	public class LicApplicationViewerHeader : System.Web.UI.UserControl
	{
		protected Label labelAppStat1;
		protected Label labelAppStat2;
		protected Label labelAppStat3;
		protected Label labelBillingAccountNumber;
		protected EditBox ebLicenseType;
		protected EditBox ebPrimaryAppl;
		protected EditBox ebPrimaryApplLastName;
		protected UserControlContainer uccPrimarySiteBrowser;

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
			this.ebLicenseType.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.ebPrimaryAppl.Bind = "LicenseApplication.Licensee.FirstName";
			this.ebPrimaryApplLastName.Bind = "LicenseApplication.Licensee.LastName";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
