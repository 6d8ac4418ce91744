using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Popup user control of LicenseTypePopupApplet: search license types by type,
	///		optionally only the effective ones, and pick one.
	/// </summary>
	public class LicenseApplTypePopup : System.Web.UI.UserControl
	{
		protected EditBox ebApplType;
		protected CheckBox ckEffectiveOnly;
		protected Grid gdSearch;
		protected GridColumn gcLicenseTypeKey;
		protected GridColumn gcLicenseType;
		protected GridColumn gcDescription;
		protected GridColumn gcEffectiveDate;
		protected GridColumn gcExpireDate;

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
			this.ID = "LicenseApplTypePopup";
			this.ebApplType.Bind = "LicenseType.LicenseType";
			this.gcLicenseTypeKey.Bind = "LicenseType.LicenseTypeKey";
			this.gcLicenseType.Bind = "LicenseType.LicenseType";
			this.gcDescription.Bind = "LicenseType.Description";
			this.gcEffectiveDate.Bind = "LicenseType.EffectiveDate";
			this.gcExpireDate.Bind = "LicenseType.ExpireDate";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
