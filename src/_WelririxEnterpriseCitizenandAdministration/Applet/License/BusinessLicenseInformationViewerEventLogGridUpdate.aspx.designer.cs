using System;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>The markup of the event log entry page: its fields show the event log entry (EventLog) the viewer edits.</summary>
	public partial class BusinessLicenseInformationViewerEventLogGridUpdate
	{
		protected override void OnInit(EventArgs e)
		{
			this.HeaderTitle = "Event Log";
			this.ebLogType.Bind = "EventLog.LogType";
			this.ebLogFromDate.Bind = "EventLog.LogFromDate";
			this.ebLogToDate.Bind = "EventLog.LogToDate";
			this.ebTotalTime.Bind = "EventLog.TotalTime";
			this.ebStartedBy.Bind = "EventLog.StartedBy";
			this.ebStoppedBy.Bind = "EventLog.StoppedBy";
			this.HTMLComments1.Bind = "EventLog.Comments";
			base.OnInit(e);
		}
	}
}
