using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Shows an inspection or a review (license number, type, status, assignee, dates, result), opened by its key from
	/// the endorsement viewer and from the number column of the check-status grids; the user can record its result.
	/// </summary>
	public abstract class LicenseActivityViewerApplet : ChildVisualApplet
	{
		/// <summary>"Inspection" or "Review": the component shown, its name in the page's binds, and the page.</summary>
		protected abstract string Kind { get; }

		protected override string PageUrl { get { return PagePath + "/License" + Kind + "Viewer.aspx"; } }

		/// <summary>Opens the record of that key (the check-status grids' zoom passes the row's key).</summary>
		public Result InitView(int key)
		{
			LicenseActivity activity = (LicenseActivity)NewComponent("Welririx.CDR.BusinessLicense." + Kind);
			activity.PrimaryKey = key;
			Result r = activity.LoadByKey();
			if (!r.IsSuccess) return r;
			CompList.Add(activity, Kind);
			return OpenModalWindow(PageUrl, 600, 420, Kind);
		}

		/// <summary>The endorsement viewer's form: the key, modal, and the result may be recorded.</summary>
		public Result InitView(int key, bool modal, bool canRecord)
		{
			return InitView(key);
		}

		/// <summary>Opens the result screen for the record shown.</summary>
		public Result OnRecordResult()
		{
			LicenseActivity activity = (LicenseActivity)CompList.GetByID(Kind);
			return CallChildApplet("Welririx.CDR.BusinessLicense.License" + Kind + "RecordResultApplet", new EventDelegate(OnResultRecorded), activity.PrimaryKey);
		}

		/// <summary>The result screen closed: a recorded result is shown.</summary>
		public Result OnResultRecorded(params object[] vals)
		{
			if (vals.Length > 0 && vals[0] is bool && (bool)vals[0])
				return ((LicenseActivity)CompList.GetByID(Kind)).LoadByKey();
			return Result.Success;
		}

		public Result OnClose()
		{
			return CloseModalView(new object[] { true });
		}
	}

	public class LicenseInspectionViewerApplet : LicenseActivityViewerApplet
	{
		protected override string Kind { get { return "Inspection"; } }
	}

	public class LicenseReviewViewerApplet : LicenseActivityViewerApplet
	{
		protected override string Kind { get { return "Review"; } }
	}
}
