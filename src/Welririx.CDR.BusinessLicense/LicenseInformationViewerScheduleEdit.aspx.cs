/*
 * Code-behind of the inspection schedule edit window opened by
 * LicenseInformationViewerScheduleApplet. InitializeComponent binds each control to a path under
 * the InspectionSchedule component, and the container hosts the time scheduling applet bound to
 * the schedule's TimeSchedule, the child that the applet's helpers look up by that moniker. The
 * inspection type box starts disabled, and the applet enables it only for new schedules.
 */
namespace Welririx.CDR.BusinessLicense
{
	#region System and Welririx Namespaces
	using System;
	using Welririx.Core;
	using Welririx.Core.Interface;
	using Welririx.Core.Diagnostics;
	using Welririx.UI.Web.Controls;
	#endregion

	public class LicenseInformationViewerScheduleEdit : Page
	{
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.EditBox ebEffective;
        protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
        protected Welririx.UI.Web.Controls.EditBox ebExpire;
        protected Welririx.UI.Web.Controls.EditBox ebAssignTo;
        protected Welririx.UI.Web.Controls.CheckBox cbAutoAssign;
        protected Welririx.UI.Web.Controls.CheckBox cbHold;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
        protected Welririx.UI.Web.Controls.GroupBox gbRecurrence;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
        protected Welririx.UI.Web.Controls.GroupBox gbComments;
        protected Welririx.UI.Web.Controls.NavigationBar NBLicenseInformationViewerScheduleEdit;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Sets HeaderTitle again on every load, to the same value InitializeComponent sets.
            HeaderTitle = "BusinessLicenseApplet";
		}

		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "BusinessLicenseApplet";
			this.ebInspectionType.Bind = "InspectionSchedule.InspectionType.Code";
			this.ebInspectionType.Enabled = false;
			this.ebEffective.Bind = "InspectionSchedule.EffectiveDate";
			this.ebExpire.Bind = "InspectionSchedule.ExpireDate";
			this.ebAssignTo.Bind = "InspectionSchedule.AssignedTo";
			this.cbAutoAssign.Bind = "InspectionSchedule.IsAutoAssign";
			this.cbHold.Bind = "InspectionSchedule.IsOnHold";
			this.htmlComments.Bind = "InspectionSchedule.Comments";
			this.UserControlContainer1.AppletMoniker = "Welririx.Resources.TimeSchedulingApplet";
			this.UserControlContainer1.Bind = "InspectionSchedule.TimeSchedule";
			this.Load += new System.EventHandler(this.Page_Load);
		}	
	}
}
