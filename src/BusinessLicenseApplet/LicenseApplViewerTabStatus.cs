/*
 * A user control for a license application tab that binds status fields and a status-log grid to
 * paths under LicenseApplication. During OnInit, InitializeComponent sets Bind on four edit boxes
 * and binds gStatus to LicenseApplication.StatusLogs with five added columns. It then attaches the
 * empty Page_Load. Unlike the other two tabs, it removes no controls.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Presentation;
	using Welririx.Presentation.WebForms;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Utils;

	public class LicenseApplViewerTabStatus : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.GroupBox gbProcStatus;
		/// <summary>
		/// ebProcessed, ebIssuedDate, ebFinalDttm, hcComments, ebLastRenewal, ebNextRenewal,
		/// gEmployees and gEventLog get no Bind in this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebProcessed;
		protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
		protected Welririx.UI.Web.Controls.EditBox ebFinalDttm;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDttm;
		protected Welririx.UI.Web.Controls.GroupBox gbStatusDates;
		protected Welririx.UI.Web.Controls.Grid gEmployees;
		protected Welririx.UI.Web.Controls.Grid gEventLog;
		protected Welririx.UI.Web.Controls.EditBox ebLastRenewal;
		protected Welririx.UI.Web.Controls.EditBox ebNextRenewal;
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.Grid gStatus;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Binds and columns are set before base.OnInit raises Init.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
			this.ebAPNo.Bind = "LicenseApplication.LicenseNumber";
			this.ebState.Bind = "LicenseApplication.BusinessLicenseStatus.Code";
			this.ebProcessStatus.Bind = "LicenseApplication.ProcessState.Code";
			this.ebExpireDttm.Bind = "LicenseApplication.ExpireDateTime";
			this.gStatus.Bind = "LicenseApplication.StatusLogs";
			this.gStatus.AddColumn(new GridColumn("gcStatusLogKey", "Key", "StatusLogKey"));
			this.gStatus.AddColumn(new GridColumn("gcLogDate", "Date", "LogDateTime"));
			this.gStatus.AddColumn(new GridColumn("gcMilestone", "Milestone", "ProcessState.Code"));
			this.gStatus.AddColumn(new GridColumn("gcStatus", "Status", "BusinessLicenseStatus.Code"));
			this.gStatus.AddColumn(new GridColumn("gcLogComments", "Comments", "Comments"));
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        public LicenseApplViewerTabStatus()
        {
        }
    }
}
