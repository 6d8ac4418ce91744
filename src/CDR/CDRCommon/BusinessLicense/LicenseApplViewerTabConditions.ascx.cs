using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer tab: the license's conditions.
	/// </summary>
	public class LicenseApplViewerTabConditions : System.Web.UI.UserControl
	{
		protected Label lbApprove;
		protected Grid gConditions;
		protected GridColumn gcConditionKey;
		protected GridColumn gcConditionType;
		protected GridColumn gcApprovalCode;
		protected GridColumn gcAppliedDate;
		protected GridColumn gcAppliedBy;
		protected GridColumn gcAssignedTo;
		protected GridColumn gcApprovedDate;
		protected GridColumn gcApprovedBy;
		protected GridColumn gcSupervisorRequired;
		protected GridColumn gcComments;
		protected GridColumn gcConditionTypeKey;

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
			this.lbApprove.Text = "Approve";
			this.gConditions.Bind = "LicenseApplication.Conditions";
			this.gcConditionKey.Bind = "ConditionKey";
			this.gcConditionType.Bind = "ConditionType.Code";
			this.gcApprovalCode.Bind = "ApprovalCode.Code";
			this.gcAppliedDate.Bind = "AppliedDateTime";
			this.gcAppliedBy.Bind = "AppliedBy.EmployeeID";
			this.gcAssignedTo.Bind = "AssignedTo.EmployeeID";
			this.gcApprovedDate.Bind = "ApprovedDateTime";
			this.gcApprovedBy.Bind = "ApprovedBy.EmployeeID";
			this.gcSupervisorRequired.Bind = "IsSupervisorRequired";
			this.gcComments.Bind = "Comments";
			this.gcConditionTypeKey.Bind = "ConditionType.ConditionTypeKey";
			this.gcConditionTypeKey.HideAlways = true;
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
