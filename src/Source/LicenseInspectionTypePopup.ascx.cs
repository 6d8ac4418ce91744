using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Popup user control of LicenseInspectionTypePopupApplet: search the inspection types of a
	///		license type by code and pick one.
	/// </summary>
	public class LicenseInspectionTypePopup : System.Web.UI.UserControl
	{
		protected EditBox ebCode;
		protected Grid gdSearch;
		protected GridColumn gcInspectionTypeKey;
		protected GridColumn gcCode;
		protected GridColumn gcDescription;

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
			this.ebCode.Bind = "InspectionType.Code";
			this.gcInspectionTypeKey.Bind = "InspectionType.InspectionTypeKey";
			this.gcCode.Bind = "InspectionType.Code";
			this.gcDescription.Bind = "InspectionType.Description";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
