/*
 * Drives the business-license applets through Session to create reviews and inspections on licence
 * 21000, record their results, and check that a licence or endorsement milestone moves on only
 * once its checks pass. Each test begins with Session.Start, which opens the data file again, so
 * each test starts from the stored data. Create and Record replay the events a user triggers, and
 * the assertions read back either the DataStore rows of licence 21000 or the active applet's
 * controls and grids.
 */
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>
	/// J28 reviews and inspections: created from the viewers, the search and an endorsement, viewed, their results recorded;
	/// on BL-21000 of the data file (GENBUS at PRE-ISSUE, whose checks are inspections passed and reviews passed) and its
	/// endorsement 21000 (at E-INSPECT, the same checks).
	/// </summary>
	public class ReviewInspectionTests
	{
		/// <summary>
		/// Equals is used rather than == because the cell is a boxed object, so a boxed 21000
		/// compares by value. The tests call Single or Empty on the result, so they rely on the
		/// data file holding no rows of these tables for licence 21000 before the test runs.
		/// </summary>
		static DataRow[] Rows(string table) { return DataStore.Current.Select(table, null).Where(r => Equals(r["LicenseKey"], 21000)).ToArray(); }
		static object Value(string control) { return Shell.Active.GetControlValue(control); }

		/// <summary>
		/// The event and control names are built from kind, so Create("Review", "ZONING") fires
		/// OnCreateReview, types ZONING into ebReviewType and fires OnSave on the active applet.
		/// </summary>
		static void Create(string kind, string type)
		{
			Session.Fire("OnCreate" + kind);
			Session.Set("eb" + kind + "Type", type);
			Session.Fire("OnSave");
		}

		/// <summary>
		/// Used both for single results and for the group result applet, since both take the result
		/// from ddResult and save with OnSave.
		/// </summary>
		static void Record(string result)
		{
			Session.Set("ddResult", result);
			Session.Fire("OnSave");
		}

		[Fact]
		public void J28_CreatedInViewerRecordedInLicenseViewerTheCheckAdvancesWhenAllPass()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 21000);
			Create("Inspection", "SIGNCHK");
			Create("Review", "ZONING");
			Assert.IsType<BusinessLicenseViewerApplet>(Shell.Active);
			// Single also asserts that exactly one inspection and one review exist for the licence
			// after the two creates; their keys are used later to select and zoom grid rows.
			int inspection = (int)Rows("Inspection").Single()["InspectionKey"], review = (int)Rows("Review").Single()["ReviewKey"];
			// The test expects the new inspection to take its description, its Scheduled status
			// and its type key from the chosen type code SIGNCHK.
			Assert.Equal(new object[] { "Sign check", "Scheduled", 901 }, new[] { "Description", "Status", "InspectionTypeKey" }.Select(c => Rows("Inspection").Single()[c]));

			Session.Open("LicApplicationViewerApplet", 21000);
			// The inspections tab is shown before its grid is used; the reviews tab is shown the
			// same way below.
			Session.Fire("Rule_swpInspections", "tpgInspections");
			Session.Grid("gInspections").Select(inspection.ToString());
			Session.Fire("OnRecordInspectionResults");
			Assert.IsType<LicenseInspectionRecordResultApplet>(Shell.Active);
			Record("Passed");
			Session.Fire("Rule_swpReviews", "tpgReviews");
			Session.Grid("gReviews").Select(review.ToString());
			Session.Fire("OnRecordReviewResults");
			// The review is failed on purpose, so the status check below still finds one failing
			// check and keeps the licence at PRE-ISSUE.
			Record("Failed");
			Assert.Equal("Failed", Session.Grid("gReviews").Row(review.ToString()).Cells["Status"].Value);

			// Opening the check applet with one failing review leaves the milestone at PRE-ISSUE.
			Session.Open("LicenseCheckLicenseStatusApplet", true, 21000);
			Assert.Equal("PRE-ISSUE", Value("ebProcessState"));
			// Zooming the failing review's row opens that review, whose fields show the licence
			// number, review type and Failed status.
			Shell.Zoom("grevStatus", review.ToString(), null);                 // the number column's zoom
			Assert.Equal(new object[] { "BL-21000", "ZONING", "Failed" }, new[] { Value("ebLicenseNumber"), Value("ebReviewType"), Value("ebStatus") });
			// The inspection passed earlier, so passing this review clears the last failing check.
			Session.Fire("OnRecordResult");
			Record("Passed");
			Assert.Equal("Passed", Value("ebStatus"));
			Session.Fire("OnClose");
			Assert.Empty(Session.Grid("grevStatus").Rows);                     // reloaded: nothing fails any more
			// Reopening runs the check again; with both checks passed the licence moves from
			// PRE-ISSUE to ISSUED.
			Session.Open("LicenseCheckLicenseStatusApplet", true, 21000);
			Assert.Equal("ISSUED", Value("ebProcessState"));
		}

		[Fact]
		public void ATypeMustBeChosenAndBeOneOfTheLicenseTypes()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 21000);
			// Saving with no type chosen fails validation on ebReviewType and saves nothing.
			Session.Fire("OnCreateReview");
			Session.Fire("OnSave");
			Assert.Contains("validation ebReviewType: Select the review type.", Shell.Messages);
			// PLAN is rejected because it is not a review type of GENBUS, the licence's type.
			Session.Set("ebReviewType", "PLAN");
			Session.Fire("OnSave");
			Assert.Contains("validation ebReviewType: PLAN is not one of the review types of license type GENBUS", Shell.Messages);
			// Cancelling drops the unsaved review before the inspection form is opened.
			Session.Fire("OnCancel");
			Session.Fire("OnCreateInspection");
			Session.Set("ebInspectionType", "HEALTH");
			Session.Fire("OnSave");
			Assert.Contains("validation ebInspectionType: HEALTH is not one of the inspection types of license type GENBUS", Shell.Messages);
			// Neither failed save wrote a row, so both tables stay empty for licence 21000.
			Assert.Empty(Rows("Review"));
			Assert.Empty(Rows("Inspection"));
		}

		[Fact]
		public void FromTheSearchTheListIsUpdatedFromAnEndorsementItIsLinkedAndPassingAdvancesTheEndorsement()
		{
			Session.Start();
			Session.Open("SearchBusinessLicenseApplet");
			Session.Set("ebApNumber", "BL-21000");
			Session.Fire("PerformSearch");
			// Selecting licence 21000 in the search grid makes it the target of the Create that
			// follows.
			Session.Grid("gdSearch").Select("21000");
			Create("Inspection", "FIRE");
			// Creating from the search reports the update in an information box.
			Assert.Contains("message box (Information): The license was updated.", Shell.Messages);
			Assert.Single(Rows("Inspection"));

			Session.Open("EndorsementInformationViewerApplet", 21000);
			// Shell.Fire is passed the outer and inner tab page ids to reach the endorsement's
			// review and inspection grids.
			Shell.Fire("Rule_swpActivities", "tpEndrInfo", "tpgEndrViewerAct");
			Create("Review", "SIGNAGE");
			Create("Inspection", "SIGNCHK");
			string review = Session.Grid("gReviews").Rows.Single().Key.ToString(), inspection = Session.Grid("gInspections").Rows.Single().Key.ToString();
			// Each item created on the endorsement is also linked to it by an EndorsementActivity
			// row, so the two creates give two rows.
			Assert.Equal(2, DataStore.Current.Select("EndorsementActivity", null).Count(r => Equals(r["EndorsementKey"], 21000)));
			Session.Grid("gReviews").Select(review);
			// Each item is zoomed, passed and closed in turn; only after both have passed does the
			// endorsement move from E-INSPECT to E-DONE.
			Session.Fire("OnZoomReview");
			Session.Fire("OnRecordResult");
			Record("Passed");
			Session.Fire("OnClose");
			Session.Grid("gInspections").Select(inspection);
			Session.Fire("OnZoomInspection");
			Session.Fire("OnRecordResult");
			Record("Passed");
			Session.Fire("OnClose");
			// The endorsement's milestone control is EBProcessState, capitalised differently from
			// the licence check applet's ebProcessState.
			Assert.Equal("E-DONE", Value("EBProcessState"));
		}

		[Fact]
		public void TheEndorsementCheckEmptiesTheGridOfAZoomedItemThatNowPasses()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 21000);
			Shell.Fire("Rule_swpActivities", "tpEndrInfo", "tpgEndrViewerAct");
			Create("Review", "SIGNAGE");
			Create("Inspection", "SIGNCHK");
			string inspection = Session.Grid("gInspections").Rows.Single().Key.ToString();
			// The check status applet opened with the endorsement key lists the failing inspection
			// and review in separate grids.
			Session.Open("EndorsementCheckStatusApplet", true, 21000);
			Shell.Zoom("gInspStatus", inspection, null);
			Session.Fire("OnRecordResult");
			Record("Passed");
			Session.Fire("OnClose");
			Assert.Empty(Session.Grid("gInspStatus").Rows);                    // the passed inspection is no longer listed
			// The review was never passed, so it remains the one failing row.
			Assert.Single(Session.Grid("gRevStatus").Rows);
		}

		[Fact]
		public void RecordingNeedsPickedRowsAndAPassedOrFailedResultForEach()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 21000);
			Session.Fire("Rule_swpInspections", "tpgInspections");
			// Firing record results with no rows picked only shows a message and opens no applet.
			Session.Fire("OnRecordInspectionResults");
			Assert.Contains("message box (Information): Select the rows first.", Shell.Messages);
			Create("Inspection", "FIRE");
			Create("Inspection", "NOISE");
			string[] keys = Session.Grid("gInspections").Rows.Select(r => r.Key.ToString()).ToArray();
			// Selecting several keys opens the group applet, which records one result for all
			// selected inspections.
			Session.Grid("gInspections").Select(keys);
			Session.Fire("OnRecordInspectionResults");
			Assert.IsType<LicenseInspectionRecordResultGroupApplet>(Shell.Active);
			// Scheduled is a status, not a result the record form accepts.
			Record("Scheduled");
			Assert.Contains("validation ddResult: Choose the result: Passed or Failed.", Shell.Messages);
			// The result date typed here is stored on every selected inspection, as the assertions
			// below check.
			Session.Set("ebResultDate", "2026-12-19");
			Record("Passed");
			// The data file holds no other inspections for licence 21000, so these two rows are
			// exactly the two created here.
			Assert.Equal(new[] { "Passed", "Passed" }, Rows("Inspection").Select(r => r["Status"]).ToArray());
			Assert.All(Rows("Inspection"), r => Assert.Equal(new System.DateTime(2026, 12, 19), r["ResultDate"]));
			Assert.Equal(new object[] { "Passed", "Passed" }, Session.Grid("gInspections").Rows.Select(r => r.Cells["Status"].Value).ToArray());
		}
	}
}
