/*
 * Binds four grids on a license viewer tab to the conditions, reviews, inspections and periodic
 * inspection schedules whose paths all start at LicenseApplication. Each column is bound to a
 * property of its grid's row, then added to that grid in display order.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Activities tab of the license viewer: the license's conditions, reviews, inspections and periodic inspection schedules.
	/// </summary>
	public class LicenseApplViewerTabActivities : System.Web.UI.UserControl
	{
		protected Grid gConditions;
		protected GridColumn gcConditionKey;
		protected GridColumn gcConditionType;
		protected GridColumn gcConditionDesc;
		protected GridColumn gcApproved;
		protected GridColumn gcConditionComments;
		protected Grid gReviews;
		protected GridColumn gcReviewKey;
		protected GridColumn gcReviewDesc;
		protected GridColumn gcReviewStatus;
		protected Grid gInspections;
		protected GridColumn gcInspectionKey;
		protected GridColumn gcInspectionDesc;
		protected GridColumn gcInspectionStatus;
		protected Grid gInspectionSchedules;
		protected GridColumn gcScheduleKey;
		protected GridColumn gcScheduleType;
		protected GridColumn gcScheduleNext;
		protected GridColumn gcScheduleAssignedTo;

		/// <summary>
		/// Nothing happens on load; all setup is in InitializeComponent.
		/// </summary>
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
			// Called after InitializeComponent so the bindings and columns exist before the base
			// Init handling runs.
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gConditions.Bind = "LicenseApplication.Conditions";
			this.gcConditionKey.Bind = "ConditionKey";
			this.gcConditionType.Bind = "ConditionType.Code";
			this.gcConditionDesc.Bind = "ConditionType.Description";
			this.gcApproved.Bind = "IsApproved";
			this.gcConditionComments.Bind = "Comments";
			this.gReviews.Bind = "LicenseApplication.Reviews";
			this.gcReviewKey.Bind = "ReviewKey";
			this.gcReviewDesc.Bind = "Description";
			this.gcReviewStatus.Bind = "Status";
			this.gInspections.Bind = "LicenseApplication.Inspections";
			this.gcInspectionKey.Bind = "InspectionKey";
			this.gcInspectionDesc.Bind = "Description";
			this.gcInspectionStatus.Bind = "Status";
			this.gInspectionSchedules.Bind = "LicenseApplication.PeriodicInspections";
			this.gcScheduleKey.Bind = "PeriodicInspectionScheduleKey";
			this.gcScheduleType.Bind = "InspectionType.Code";
			this.gcScheduleNext.Bind = "NextScheduled";
			this.gcScheduleAssignedTo.Bind = "AssignedTo";
			foreach (GridColumn c in new[] { gcConditionKey, gcConditionType, gcConditionDesc, gcApproved, gcConditionComments }) this.gConditions.AddColumn(c);
			foreach (GridColumn c in new[] { gcReviewKey, gcReviewDesc, gcReviewStatus }) this.gReviews.AddColumn(c);
			foreach (GridColumn c in new[] { gcInspectionKey, gcInspectionDesc, gcInspectionStatus }) this.gInspections.AddColumn(c);
			foreach (GridColumn c in new[] { gcScheduleKey, gcScheduleType, gcScheduleNext, gcScheduleAssignedTo }) this.gInspectionSchedules.AddColumn(c);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
