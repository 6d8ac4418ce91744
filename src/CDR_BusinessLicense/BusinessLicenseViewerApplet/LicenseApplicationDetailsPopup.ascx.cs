using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Popup user control of LicenseApplicationDetailsPopupApplet: search the detail types of a
	///		license type by description and pick one.
	/// </summary>
	public class LicenseApplicationDetailsPopup : System.Web.UI.UserControl
	{
		protected EditBox ebDescription;
		protected Grid gdSearch;
		protected GridColumn gcLicenseDetailTypeKey;
		protected GridColumn gcDescription;
		protected GridColumn gcDisplayOrder;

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
			this.ebDescription.Bind = "LicenseDetailType.Description";
			this.gcLicenseDetailTypeKey.Bind = "LicenseDetailType.LicenseDetailTypeKey";
			this.gcDescription.Bind = "LicenseDetailType.Description";
			this.gcDisplayOrder.Bind = "LicenseDetailType.DisplayOrder";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
