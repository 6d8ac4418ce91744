using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Records the result of one or several inspections or reviews (the rows picked in the license viewer's tab, or the
	/// one its viewer shows): Passed or Failed, its date and a comment, the same for each. Closes with true when recorded.
	/// </summary>
	public abstract class LicenseRecordResultApplet : ChildVisualApplet
	{
		/// <summary>The values the user enters, held on a record that is never stored.</summary>
		private const string m_Result = "Result";

		/// <summary>"Inspection" or "Review": the records, their list's name in the page's binds ("Inspections"), and the page.</summary>
		protected abstract string Kind { get; }

		protected override string PageUrl { get { return PagePath + "/License" + Kind + "RecordResult.aspx"; } }

		protected Result Open(int[] keys)
		{
			ComponentCollectionBase items = (ComponentCollectionBase)NewComponent("Welririx.CDR.BusinessLicense." + Kind + "Collection");
			Result r = Result.Success;
			foreach (int key in keys)
			{
				LicenseActivity activity = (LicenseActivity)NewComponent("Welririx.CDR.BusinessLicense." + Kind);
				activity.PrimaryKey = key;
				r += activity.LoadByKey();
				r += items.Add(activity);
			}
			if (!r.IsSuccess) return r;
			CompList.Add(items, Kind + "s");
			CompList.Add(NewComponent("Welririx.CDR.BusinessLicense." + Kind), m_Result);
			return OpenModalWindow(PageUrl, 600, 420, "Record " + Kind + " Results");
		}

		/// <summary>Records the result for each record; one that is neither Passed nor Failed leaves a message on the result box.</summary>
		public Result OnSave()
		{
			if (!ValidatePageControls()) return Result.Success;
			LicenseActivity result = (LicenseActivity)CompList.GetByID(m_Result);
			System.Collections.IEnumerable items = (System.Collections.IEnumerable)CompList.GetByID(Kind + "s");
			Result r = LicenseActivity.RecordResults(items.Cast<LicenseActivity>(), result.Status, result.ResultDate, result.Comments);
			if (r.Code == LicenseActivity.NotAResult) return SetValidationMessage("ddResult", r.Description);
			if (!r.IsSuccess) return r;
			return CloseModalView(new object[] { true });
		}

		public Result OnCancel()
		{
			return CloseModalView(new object[] { false });
		}
	}

	public class LicenseInspectionRecordResultApplet : LicenseRecordResultApplet
	{
		protected override string Kind { get { return "Inspection"; } }
		public Result InitView(int inspectionKey) { return Open(new[] { inspectionKey }); }
	}

	public class LicenseInspectionRecordResultGroupApplet : LicenseRecordResultApplet
	{
		protected override string Kind { get { return "Inspection"; } }
		public Result InitView(int[] inspectionKeys) { return Open(inspectionKeys); }
	}

	public class LicenseReviewRecordResultApplet : LicenseRecordResultApplet
	{
		protected override string Kind { get { return "Review"; } }
		public Result InitView(int reviewKey) { return Open(new[] { reviewKey }); }
	}

	public class LicenseReviewRecordResultGroupApplet : LicenseRecordResultApplet
	{
		protected override string Kind { get { return "Review"; } }
		public Result InitView(int[] reviewKeys) { return Open(reviewKeys); }
	}
}
