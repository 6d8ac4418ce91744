using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer tab: the license's details.
	/// </summary>
	public class LicApplicationViewerDetails : System.Web.UI.UserControl
	{
		protected Grid gridLicenseDetails;
		protected GridColumn gcLicenseDetailKey;
		protected GridColumn Description;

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
			this.gridLicenseDetails.Bind = "LicenseApplication.LicenseDetails";
			this.gcLicenseDetailKey.Bind = "LicenseDetailKey";
			this.Description.Bind = "LicenseDetailType.Description";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
