/*
 * Binds the endorsement tab's boxes to the endorsement's process state code, status, initiator's
 * employee ID and comments. It routes the milestone button's click to the
 * OnEndorsementMilestonePopup rule.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Endorsement tab of the endorsement viewer: milestone, status, initiated by (EBTransferBy) and comments.
	/// </summary>
	public class EndorsementInformationViewerEndr : System.Web.UI.UserControl
	{
		protected EditBox EBProcessState;
		protected Button btnMilestonePopup;
		/// <summary>
		/// Bound to Status directly, not to a code as the process state box is.
		/// </summary>
		protected DropDownBox ddbEndrStatus;
		protected EditBox EBTransferBy;
		protected HTMLComments htmlEndrComments;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.EBProcessState.Bind = "Endorsement.ProcessState.Code";
			this.btnMilestonePopup.ClickRuleId = "OnEndorsementMilestonePopup";
			this.ddbEndrStatus.Bind = "Endorsement.Status";
			this.EBTransferBy.Bind = "Endorsement.InitiatedBy.EmployeeID";
			this.htmlEndrComments.Bind = "Endorsement.Comments";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
