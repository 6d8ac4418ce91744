/*
 * Covers picking licence status codes, changing a licence's milestone and status, and checking
 * whether a licence's checks pass, on licences 601 to 607 of the data file. Most tests open
 * applets through Session and read control values or grid keys; the last two load a
 * LicenseApplication by key and call ProcessNextState and CheckLicenseStatus on it directly. A
 * milestone is read as the pair of ProcessStateKey and BusinessLicenseStatus on the stored row,
 * and changes are also checked through StatusLog rows.
 */
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J8 pick a status code, J9 change status and milestone, J10 check status; on the licences BL-90601..07 of the data file.</summary>
	public class StatusMilestoneTests
	{
		/// <summary>
		/// Single throws when the key is missing or duplicated, so a bad key fails the test at
		/// once.
		/// </summary>
		static DataRow License(int key) { return DataStore.Current.Select("LicenseApplication", null).Single(r => (int)r["LicenseKey"] == key); }
		static DataRow[] Logs(int key) { return DataStore.Current.Select("StatusLog", null).Where(r => Equals(r["LicenseKey"], key)).ToArray(); }
		/// <summary>
		/// Gives milestone key, then status code: the pair the tests compare against.
		/// </summary>
		static object[] Milestone(int key) { DataRow r = License(key); return new[] { r["ProcessStateKey"], r["BusinessLicenseStatus"] }; }
		static object Value(string control) { return Shell.Active.GetControlValue(control); }
		static string[] Keys(string grid) { return Session.Grid(grid).Rows.Select(r => r.Key.ToString()).ToArray(); }

		/// <summary>
		/// Only the key is set before LoadByKey, and its success is asserted, so every later step
		/// works from the stored row.
		/// </summary>
		static LicenseApplication Load(int key)
		{
			LicenseApplication license = new LicenseApplication();
			license.LicenseKey = key;
			Assert.True(license.LoadByKey().IsSuccess);
			return license;
		}

		[Fact]
		public void J8_ListsTheCodesOfTheTypeInEffectTodayAndHandsThePickedCodeBack()
		{
			Session.Start();
			// This call and the GENFOOD call below differ in type code and in the last argument,
			// and they get different views.
			Session.Open("LicenseStatusCodeAppPopupApplet", true, "GENBUS", true);
			Assert.IsAssignableFrom<LicenseStatusCodeAppPopup>(Shell.Active.View);
			// Subset checks that these four codes are listed while allowing others.
			Assert.Subset(Keys("gdSearch").ToHashSet(), new[] { "NEW", "ACTIVE", "CLOSED", "PENDING" }.ToHashSet());
			Session.Grid("gdSearch").Select("PENDING");
			Session.Fire("OnSelect");
			// The picked grid state comes back as the first item of the single returned array.
			Assert.Equal("PENDING", ((GridState)Shell.Returned.Single()[0]).SelectedKey);
		}

		[Fact]
		public void StatusCodesAreThoseLinkedToTheTypeAndInEffectToday()
		{
			Session.Start();
			Session.Open("LicenseStatusCodeAppPopupApplet", true, "GENBUS", true);
			Assert.Empty(Keys("gdSearch").Intersect(new[] { "SUSPENDED", "RENEWAL", "REVIEW" }));   // expired, not yet in effect, another type's
			Session.Open("LicenseStatusCodeAppPopupApplet", true, "GENFOOD", false);
			Assert.IsAssignableFrom<LicenseStatusCodeAppPopupWApType>(Shell.Active.View);
			Assert.Contains("REVIEW", Keys("gdSearch"));
			Assert.DoesNotContain("PENDING", Keys("gdSearch"));
			Session.Open("LicenseStatusCodeAppPopupApplet", true, "STALL", false);
			// STALL has no status codes that qualify, so the grid is empty.
			Assert.Empty(Keys("gdSearch"));
		}

		[Fact]
		public void J9_ChangesMilestoneAndStatusAndLogsTheComment()
		{
			Session.Start();
			Session.Open("LicenseChangeStatusStateApplet", 603);
			Assert.Equal(new object[] { "BL-90603", "APPLIED", "NEW" }, new[] { Value("ebApNumber"), Value("ebProcessStatus"), Value("ebApplicationState") });
			Session.Set("ebProcessStatus", "ISSUED");
			// Typing a milestone and firing the change event fills in that milestone's status:
			// ACTIVE for ISSUED.
			Session.Fire("OnProcessStateTextChanged");
			Assert.Equal("ACTIVE", Value("ebApplicationState"));
			Session.Set("HTMLStatusLogComments", "Zoning checked");
			Session.Fire("OnChangeStateStatusSave");

			// Saving closes the applet, so Shell.Active is null and the outcome comes through
			// Shell.Returned.
			Assert.Null(Shell.Active);
			// The message and the licence number are the sixth and seventh items of the returned
			// array.
			Assert.Equal(new object[] { "Successfully changed the License Status and Milestone for License #", "BL-90603" }, Shell.Returned.Single().Skip(5).Take(2));
			// ISSUED is stored as milestone key 3, as the multi-licence test below also expects.
			Assert.Equal(new object[] { 3, "ACTIVE" }, Milestone(603));
			DataRow log = Logs(603).Last();
			Assert.Equal(new object[] { 3, "ACTIVE", "Zoning checked" }, new[] { log["ProcessStateKey"], log["BusinessLicenseStatus"], log["Comments"] });
		}

		[Fact]
		public void J9_SeveralLicensesOfOneTypeEachChange()
		{
			Session.Start();
			// An ArrayList of keys opens the applet for several licences; 604 and 605 share a
			// type.
			Session.Open("LicenseChangeStatusStateApplet", new ArrayList { 604, 605 }, true, 2);
			Session.Set("ebProcessStatus", "ISSUED");
			Session.Set("ebApplicationState", "PENDING");
			Session.Fire("OnChangeStateStatusSave");
			// With several licences only a success flag and the Save action come back, not the
			// message.
			Assert.Equal(new object[] { true, "Save" }, Shell.Returned.Single());
			Assert.Equal(new object[] { 3, "PENDING", 3, "PENDING" }, Milestone(604).Concat(Milestone(605)));
			Assert.Equal(2, Logs(605).Length);
		}

		[Fact]
		public void TheMilestonePickerListsTheTypesMilestonesAndFillsMilestoneAndItsStatus()
		{
			Session.Start();
			Session.Open("LicenseChangeStatusStateApplet", 606);
			// ProcessStatePopup opens the milestone picker for ebProcessStatus; OnSelect fills
			// both the milestone and its status.
			Shell.Fire("ProcessStatePopup", "ebProcessStatus");
			Assert.Subset(Keys("gdSearch").ToHashSet(), new[] { "APPLIED", "INSPECT", "ISSUED" }.ToHashSet());
			Session.Grid("gdSearch").Select("ISSUED");
			Session.Fire("OnSelect");
			Assert.Equal(new object[] { "ISSUED", "ACTIVE" }, new[] { Value("ebProcessStatus"), Value("ebApplicationState") });
		}

		[Fact]
		public void AStatusCodeOfAnotherTypeOrLicensesOfDifferentTypesChangeNothing()
		{
			Session.Start();
			Session.Open("LicenseChangeStatusStateApplet", 603);
			// REVIEW is a status of GENFOOD, as the picker test shows, so it is rejected for this
			// GENBUS licence.
			Session.Set("ebApplicationState", "REVIEW");
			Session.Fire("OnChangeStateStatusSave");
			Assert.Contains("validation ebApplicationState: Invalid Status Code", Shell.Messages);
			Assert.Equal(new object[] { 2, "NEW" }, Milestone(603));
			// One log row still, so the rejected save wrote no log.
			Assert.Single(Logs(603));
			Session.Set("ebProcessStatus", "INSPECT");
			Session.Set("ebApplicationState", "ACTIVE");
			// This failure comes back as the Result description rather than as a validation
			// message.
			Assert.Equal("Milestone INSPECT is not a milestone of license type GENBUS", Session.Fire("OnChangeStateStatusSave").Description);
			Assert.Equal(new object[] { 2, "NEW" }, Milestone(603));

			// Shell.Open is called directly because Session.Open would throw on a failed result;
			// 603 and 606 have different types.
			Result r = Shell.Open("Welririx.CDR.BusinessLicense.LicenseChangeStatusStateApplet", new ArrayList { 603, 606 }, false, 2);
			Assert.Equal("Milestone and License Status cannot be changed for selected licenses with different license types", r.Description);
		}

		[Fact]
		public void J10_OpeningAdvancesALicenseWhoseChecksPassAndListsTheFailingChecksOfAnother()
		{
			Session.Start();
			// Opening the check on 601 advances it from APPLIED to ISSUED and logs the completed
			// milestone.
			Session.Open("LicenseCheckLicenseStatusApplet", true, 601);
			Assert.Equal(new object[] { "ISSUED", "ACTIVE" }, new[] { Value("ebProcessState"), Value("ebStatus") });
			Assert.Equal(new object[] { 3, "ACTIVE" }, Milestone(601));
			Assert.Equal("Milestone APPLIED completed", Logs(601).Last()["Comments"]);

			Session.Open("LicenseCheckLicenseStatusApplet", true, 602);
			Assert.Equal("APPLIED", Value("ebProcessState"));
			// For 602 the fee check fails: its status cell and the failing fee's sub row are
			// coloured red.
			GridState fees = Session.Grid("gFeeStatus");
			Assert.Equal(Color.Red, fees.Rows.Single().Cells["gcStatusFee"].ForeColor);
			Assert.Equal(new[] { "Sign fee" }, fees.SubDataSource.Rows.Cast<DataRow>().Select(d => d["gcItemDescriptionFee"]));
			Assert.Equal(Color.Red, fees.DataRowColors[fees.SubDataSource.Rows[0]]);
			// With Show all checked, the conditions sub grid lists both conditions.
			Session.Set("cbShowAll", true);
			Session.Fire("OnShowAllChecked");
			Assert.Equal(new[] { "Zoning approval", "Sign permit on file" }, Session.Grid("gCondStatus").SubDataSource.Rows.Cast<DataRow>().Select(d => d["gcItemDescriptionC"]));
		}

		[Fact]
		public void J10_TheStatusMessageOpensTheCheckAndAKeyThatDoesNotLoadShowsTheLoadsError()
		{
			Session.Start();
			// The arguments carry the message text and the applet and key it links to;
			// OnCheckStatus then opens the status check for that licence.
			Session.Open("LicenseApplicationStatusApplet", true, true, 602, "Changed BL-90602", "View", "", "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet", 602);
			Assert.Equal("Changed BL-90602", ((TextButton)Shell.Active.FindControl("tbBeginMsg")).Text);
			Session.Fire("OnCheckStatus");
			Assert.IsType<LicenseCheckLicenseStatusApplet>(Shell.Active);

			// The second Session.Start resets the shell; because Shell.Open is called directly,
			// the failed load is reported as an error box message rather than thrown.
			Session.Start();
			Shell.Open("Welririx.CDR.BusinessLicense.LicenseCheckLicenseStatusApplet", true, 699);
			Assert.Contains("error box: System.Exception: License 699 does not exist", Shell.Messages);
		}

		[Fact]
		public void ALicenseMovesOneMilestoneWhenEveryCheckPassesAndItsStatusFollows()
		{
			Session.Start();
			LicenseApplication license = Load(607);                    // plan review passed, endorsement issued
			// One call moves 607 by one milestone, to key 5 with status REVIEW.
			Assert.True(license.ProcessNextState().IsSuccess);
			Assert.Equal(new object[] { 5, "REVIEW" }, Milestone(607));

			// CheckLicenseStatus fills status through the ref argument, one row per failing check.
			DataTable status = null;
			license.CheckLicenseStatus(false, ref status, new ArrayList());   // at INSPECT: no inspection yet, no DBA name
			Assert.Equal(new[] { "Failed|StatusInspectionPass|None on file", "Failed|Required|Required" },
				status.Rows.Cast<DataRow>().Select(r => r["status"] + "|" + r["type"] + "|" + r["itemStatus"]));
			// A second move with failing checks leaves the milestone where it was.
			license.ProcessNextState();
			Assert.Equal(new object[] { 5, "REVIEW" }, Milestone(607));
		}

		[Fact]
		public void ALicenseStaysWhileOneCheckFailsAndMovesOnceItsRecordsPass()
		{
			Session.Start();
			LicenseApplication license = Load(606);                    // inspection failed, no DBA name
			// 606 stays at milestone 5 while its inspection has failed and it has no DBA name.
			license.ProcessNextState();
			Assert.Equal(new object[] { 5, "REVIEW" }, Milestone(606));

			// The stored records are edited directly, and a fresh Load then shows that the move
			// reads the stored row.
			DataStore.Current.Select("Inspection", null).Single(r => (int)r["InspectionKey"] == 606)["Status"] = "Passed";
			License(606)["DBAName"] = "Noodles";                  // the move works from the stored licence
			Load(606).ProcessNextState();
			Assert.Equal(new object[] { 6, "ACTIVE" }, Milestone(606));
			// The DBA name set on the stored row survives the save of the new milestone.
			Assert.Equal("Noodles", License(606)["DBAName"]);
		}
	}
}
