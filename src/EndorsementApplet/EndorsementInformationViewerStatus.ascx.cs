/*
 * Binds the status history grid to the endorsement's StatusLogs collection, one row per log. Each
 * row shows when it was logged, the milestone and status codes, the user and the comments.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Status history tab of the endorsement viewer: the endorsement's status log.
	/// </summary>
	public class EndorsementInformationViewerStatus : System.Web.UI.UserControl
	{
		protected Grid gEndrStatusLog;
		/// <summary>
		/// The log key is bound but always hidden, so each row carries it without showing it.
		/// </summary>
		protected GridColumn gcStatusLogKey;
		protected GridColumn gcLogDateTime;
		protected GridColumn gcMilestone;
		protected GridColumn gcStatus;
		protected GridColumn gcUserName;
		protected GridColumn gcComments;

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
			this.gEndrStatusLog.Bind = "Endorsement.StatusLogs";
			this.gcStatusLogKey.Bind = "StatusLogKey";
			this.gcStatusLogKey.HideAlways = true;
			this.gcLogDateTime.Bind = "LogDateTime";
			this.gcMilestone.Bind = "ProcessState.Code";
			this.gcStatus.Bind = "BusinessLicenseStatus.Code";
			this.gcUserName.Bind = "UserName";
			this.gcComments.Bind = "Comments";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
