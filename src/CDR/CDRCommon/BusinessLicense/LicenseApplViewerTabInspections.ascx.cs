using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer tab: the license's inspections and periodic inspection schedules.
	/// </summary>
	public class LicenseApplViewerTabInspections : System.Web.UI.UserControl
	{
		protected Label lbRecordInspectionResults;
		protected Grid gInspections;
		protected GridColumn gcInspectionKey;
		protected GridColumn gcInspectionDescription;
		protected GridColumn gcInspectionStatus;
		protected GridColumn gcInspectionAssignedTo;
		protected GridColumn gcInspectionScheduled;
		protected Grid gInspectionSchedules;
		protected GridColumn gcScheduleKey;
		protected GridColumn gcScheduleInspectionType;
		protected GridColumn gcScheduleNext;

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
			this.lbRecordInspectionResults.Text = "Record Results";
			this.gInspections.Bind = "LicenseApplication.Inspections";
			this.gInspections.AddColumn(this.gcInspectionKey).Bind = "InspectionKey";
			this.gInspections.AddColumn(this.gcInspectionDescription).Bind = "Description";
			this.gInspections.AddColumn(this.gcInspectionStatus).Bind = "Status";
			this.gInspections.AddColumn(this.gcInspectionAssignedTo).Bind = "AssignedTo";
			this.gInspections.AddColumn(this.gcInspectionScheduled).Bind = "ScheduledDate";
			this.gInspectionSchedules.Bind = "LicenseApplication.PeriodicInspections";
			this.gInspectionSchedules.AddColumn(this.gcScheduleKey).Bind = "PeriodicInspectionScheduleKey";
			this.gInspectionSchedules.AddColumn(this.gcScheduleInspectionType).Bind = "InspectionType.Code";
			this.gInspectionSchedules.AddColumn(this.gcScheduleNext).Bind = "NextScheduled";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
