/*
 * Binds the three grids on the endorsement viewer's activities tab to the endorsement's
 * Conditions, Reviews and Inspections collections. Each column is added to its grid and bound to a
 * field of that grid's rows.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Activities tab of the endorsement viewer: the endorsement's conditions, reviews and inspections.
	/// </summary>
	public class EndorsementInformationViewerAct : System.Web.UI.UserControl
	{
		protected Grid gConditions;
		protected GridColumn gcConditionKey;
		/// <summary>
		/// The type code and the description both come from the condition's ConditionType rather
		/// than from the condition itself.
		/// </summary>
		protected GridColumn gcConditionType;
		protected GridColumn gcConditionDescription;
		protected GridColumn gcIsApproved;
		protected Grid gReviews;
		protected GridColumn gcReviewKey;
		protected GridColumn gcReviewDescription;
		protected GridColumn gcReviewStatus;
		protected Grid gInspections;
		protected GridColumn gcInspectionKey;
		protected GridColumn gcInspectionDescription;
		protected GridColumn gcInspectionStatus;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// The binds and the Load handler are set before the base OnInit runs.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.gConditions.Bind = "Endorsement.Conditions";
			this.gConditions.AddColumn(this.gcConditionKey).Bind = "ConditionKey";
			this.gConditions.AddColumn(this.gcConditionType).Bind = "ConditionType.Code";
			this.gConditions.AddColumn(this.gcConditionDescription).Bind = "ConditionType.Description";
			this.gConditions.AddColumn(this.gcIsApproved).Bind = "IsApproved";
			this.gReviews.Bind = "Endorsement.Reviews";
			this.gReviews.AddColumn(this.gcReviewKey).Bind = "ReviewKey";
			this.gReviews.AddColumn(this.gcReviewDescription).Bind = "Description";
			this.gReviews.AddColumn(this.gcReviewStatus).Bind = "Status";
			this.gInspections.Bind = "Endorsement.Inspections";
			this.gInspections.AddColumn(this.gcInspectionKey).Bind = "InspectionKey";
			this.gInspections.AddColumn(this.gcInspectionDescription).Bind = "Description";
			this.gInspections.AddColumn(this.gcInspectionStatus).Bind = "Status";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
