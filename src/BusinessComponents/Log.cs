// The event log of a licence: entries the staff keep of the work done on it (table Log).
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>An entry of a licence's event log (table Log).</summary>
	public class Log : Component, ILog
	{
		public int LogKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public string LogType { get; set; }
		public DateTime LogFromDate { get; set; }
		public DateTime LogToDate { get; set; }
		public double TotalTime { get; set; }
		public string StartedBy { get; set; }
		public string StoppedBy { get; set; }
		public string Comments { get; set; }

		/// <summary>Stores a new entry for the licence set.</summary>
		public Result AddLog() { return Update(); }

		/// <summary>Saves the changes of the entry loaded.</summary>
		public Result UpdateLog() { return Update(); }
	}

	/// <summary>The event log of a licence.</summary>
	public class LogCollection : ComponentCollection<Log> { }
}
