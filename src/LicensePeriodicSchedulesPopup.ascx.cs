using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Popup user control of LicensePeriodicSchedulesPopupApplet: search the periodic inspection setups of a
	///		license type by inspection type, those in effect today only or all, and pick one.
	/// </summary>
	public class LicensePeriodicSchedulesPopup : System.Web.UI.UserControl
	{
		protected EditBox ebInspectionType;
		protected CheckBox ckEffectiveOnly;
		protected Grid gdSearch;
		protected GridColumn gcSetupKey;
		protected GridColumn gcInspectionType;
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
			this.ebInspectionType.Bind = "PeriodicInspectionScheduleSetup.InspectionType.Code";
			this.ckEffectiveOnly.Checked = true;
			this.gcSetupKey.Bind = "PeriodicInspectionScheduleSetup.PeriodicInspectionScheduleSetupKey";
			this.gcInspectionType.Bind = "PeriodicInspectionScheduleSetup.InspectionType.Code";
			this.gcDescription.Bind = "PeriodicInspectionScheduleSetup.Description";
			this.gcEffectiveDate.Bind = "PeriodicInspectionScheduleSetup.EffectiveDate";
			this.gcExpireDate.Bind = "PeriodicInspectionScheduleSetup.ExpireDate";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
