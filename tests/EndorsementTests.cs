/*
 * Tests endorsements of licenses from end to end. They are created on the create screen or from
 * the license viewer, and edited or deleted there before a save-all. The viewer works on them
 * through its fee, condition, status history and milestone tabs, and they can be transferred
 * between licenses. Some tests also check the rules for moving an endorsement to its next
 * milestone. Most tests script the applets through Session and Shell. Others call
 * LicenseApplication, Endorsement and EndorsementCollection directly to test those rules without a
 * window. Results are read back from DataStore.Current, the active window's values and enabled
 * states, and Shell.Messages.
 */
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
	/// <summary>
	/// J15 add and save endorsements, J16 view an endorsement and work on it, J17 transfer endorsements; on the CAFE licences
	/// BL-91201..04 of the data file and their endorsements 1201..1209 (cafedesk: may create PATIO on NEW licences only).
	/// </summary>
	public class EndorsementTests
	{
		/// <summary>
		/// Finds a row by its first column, taken as the key; returns null when no row has it.
		/// </summary>
		static DataRow Row(string table, int key) { return DataStore.Current.Select(table, null).SingleOrDefault(r => (int)r[0] == key); }
		/// <summary>
		/// All endorsement rows of a license; Equals compares the boxed column value with the boxed
		/// int, so no cast is needed.
		/// </summary>
		static DataRow[] Endorsements(int license) { return DataStore.Current.Select("Endorsement", null).Where(r => Equals(r["LicenseKey"], license)).ToArray(); }
		/// <summary>
		/// Status log rows of an endorsement in the store's order; tests take the last one as the
		/// newest entry.
		/// </summary>
		static DataRow[] Logs(int endorsement) { return DataStore.Current.Select("StatusLog", null).Where(r => Equals(r["EndorsementKey"], endorsement)).ToArray(); }
		static bool Said(string text) { return Shell.Messages.Any(m => m.Contains(text)); }
		static string[] Keys(string grid) { return Session.Grid(grid).Rows.Select(r => r.Key.ToString()).ToArray(); }
		/// <summary>
		/// Reads from whichever window is active, so it follows the applet on top at that moment.
		/// </summary>
		static object Value(string control) { return Shell.Active.GetControlValue(control); }
		/// <summary>
		/// The cast expects the named control to exist on the active window and to be a
		/// WelririxControl.
		/// </summary>
		static bool Enabled(string control) { return ((WelririxControl)Shell.Active.FindControl(control)).Enabled; }

		/// <summary>
		/// Loads a license business object by key and fails the test at once if loading fails, so
		/// later steps never work on an empty object.
		/// </summary>
		static LicenseApplication License(int key)
		{
			LicenseApplication license = new LicenseApplication();
			license.LicenseKey = key;
			Assert.True(license.LoadByKey().IsSuccess);
			return license;
		}

		/// <summary>
		/// Loads an endorsement by key, with the same early failure as License.
		/// </summary>
		static Endorsement Endorsement(int key)
		{
			Endorsement e = new Endorsement();
			e.EndorsementKey = key;
			Assert.True(e.LoadByKey().IsSuccess);
			return e;
		}

		/// <summary>
		/// Opens the add page, types the type code and fires the type change event; that event
		/// decides whether the Finish and SOP buttons are enabled.
		/// </summary>
		static void AddOnCreateScreen(string type)
		{
			Session.Fire("OnAddEndorsement");
			Session.Set("EBEndorsementType", type);
			Session.Fire("OnEndorsementTypeChange");
		}

		[Fact]
		public void J15_AddsAnEndorsementToTheGridSavesThemAllAndTheLicenseMovesOn()
		{
			Session.Start();
			Session.Open("CreateEndorsementApplet", 1201);
			Assert.Equal(new[] { "1201" }, Keys("gEndorsements"));
			AddOnCreateScreen("MUSIC");
			Assert.True(Enabled("btnEndrFinish"));
			Assert.False(Enabled("btnSOP"));                            // MUSIC has no SOP text
			Session.Set("ddbEndrStatus", "Issued");
			Session.Set("ebAddress", "122 HARBOR");
			// Finish returns to the create screen, where the new endorsement shows in the grid
			// under key "2" beside 1201.
			Session.Fire("OnFinishEndorsementSave");
			Assert.IsType<CreateEndorsementApplet>(Shell.Active);
			Assert.Equal(new[] { "1201", "2" }, Keys("gEndorsements"));
			Session.Fire("OnSaveAllEndorsements");

			Assert.Null(Shell.Active);
			DataRow added = Endorsements(1201).Single(r => (int)r["EndorsementKey"] != 1201);
			// The typed status "Issued" is stored as 4 and the address "122 HARBOR" as address key
			// 1201, so the assert compares keys; the license's milestone and status are checked as
			// well.
			Assert.Equal(new object[] { 1201, 1202, 4, 1201 }, new[] { added["EndorsementTypeKey"], added["ProcessStateKey"], added["Status"], added["AddressKey"] });
			Assert.Equal(new object[] { 1201, "ACTIVE" }, new[] { Row("LicenseApplication", 1201)["ProcessStateKey"], Row("LicenseApplication", 1201)["BusinessLicenseStatus"] });
		}

		[Fact]
		public void J15_FromTheLicenseViewerTheEndorsementPickedIsStoredAtOnce()
		{
			Session.Start();
			// Opened from the license viewer in "Add" mode with the loaded license; save stays
			// disabled until a type is picked.
			Session.Open("LicenseEndorsementApplet", License(1202), "Add", 1202, false, true);
			Assert.False(Enabled("btnEndrSave"));
			Shell.Fire("OnEndorsementTypePopup", "EBEndorsementType");
			Assert.Equal(new[] { "1200", "1201", "1202" }, Keys("gdSearch"));
			Session.Grid("gdSearch").Select("1200");
			Session.Fire("OnSelect");
			Assert.Equal("PATIO", Value("EBEndorsementType"));
			Assert.True(Enabled("btnEndrSave") && Enabled("btnSOP"));
			Session.Fire("OpenSOP");
			// The SOP text of PATIO appears in the sub process box, and CloseWindow returns to the
			// endorsement page before it is saved.
			Assert.Equal("Keep 1.5 m of the sidewalk clear.", ((SubProcessBox)Shell.Active.FindControl("spbStdOpProc")).Inner);
			Shell.CloseWindow();
			Session.Fire("OnEndorsementSave");

			Assert.Null(Shell.Active);
			// Saving from this page stores the endorsement at once, with status 1 and a single
			// status log row that reads "Endorsement created".
			DataRow stored = Endorsements(1202).Single();
			Assert.Equal(new object[] { 1200, 1202, 1 }, new[] { stored["EndorsementTypeKey"], stored["ProcessStateKey"], stored["Status"] });
			Assert.Equal("Endorsement created", Logs((int)stored["EndorsementKey"]).Single()["Comments"]);
		}

		[Fact]
		public void AnEditedEndorsementIsSavedUnderItsKeyAndADeletedOneStaysDeleted()
		{
			Session.Start();
			Session.Open("CreateEndorsementApplet", 1203);
			// Changing endorsement 1203 loads its comments, and saving writes them back under key
			// 1203 instead of adding a new endorsement.
			Session.Fire("OnChangeEndorsement", 1203);
			Assert.Equal("Six tables", Value("htmlEndrComments"));
			Session.Set("htmlEndrComments", "Eight tables");
			Session.Fire("OnEndorsementSave");
			Session.Grid("gEndorsements").UserDelete("1205");
			Session.Fire("OnDeleteEndorsement");
			Assert.Equal(new[] { "1203", "1204" }, Keys("gEndorsements").OrderBy(k => k));
			Session.Fire("OnSaveAllEndorsements");
			// After the save-all, the store holds only 1203 and 1204 for this license, so the
			// deleted 1205 was removed.
			Assert.Equal(new[] { 1203, 1204 }, Endorsements(1203).Select(r => (int)r["EndorsementKey"]).OrderBy(k => k));
			Assert.Equal("Eight tables", Row("Endorsement", 1203)["Comments"]);
		}

		[Fact]
		public void CreatingNeedsTheRightForTheEndorsementTypeAndTheLicenseStatus()
		{
			Session.Start("cafedesk");
			Session.Open("CreateEndorsementApplet", 1202);            // ACTIVE: no right for this status
			AddOnCreateScreen("PATIO");
			// For cafedesk, Finish stays disabled and the type popup lists nothing on this
			// license.
			Assert.False(Enabled("btnEndrFinish"));
			Shell.Fire("OnEndorsementTypePopup", "EBEndorsementType");
			Assert.Empty(Keys("gdSearch"));
			Shell.CloseWindow();

			Session.Open("CreateEndorsementApplet", 1201);            // NEW: PATIO only
			AddOnCreateScreen("MUSIC");
			Assert.False(Enabled("btnEndrFinish"));
			Session.Set("EBEndorsementType", "PATIO");
			Session.Fire("OnEndorsementTypeChange");
			Assert.True(Enabled("btnEndrFinish"));
			Session.Fire("OnFinishEndorsementSave");
			Session.Fire("OnSaveAllEndorsements");
			// The license now holds its existing endorsement plus the new PATIO one.
			Assert.Equal(2, Endorsements(1201).Length);
		}

		[Theory]
		[InlineData("NOSUCH")]
		[InlineData("SIDEWALK")]                                          // an endorsement type of GENFOOD
		public void AnUnknownTypeCodeLeavesSaveDisabled(string code)
		{
			Session.Start();
			Session.Open("CreateEndorsementApplet", 1202);
			AddOnCreateScreen(code);
			// A code that is not an endorsement type of the license's type is treated like an
			// unknown code.
			Assert.False(Enabled("btnEndrFinish"));
		}

		[Fact]
		public void J16_TheViewerSavesTheEndorsementAndRefusesAnUnknownMilestone()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 1204);
			// The viewer shows type, milestone, status and initiator by their codes.
			Assert.Equal(new object[] { "MUSIC", "E-REVIEW", "Open", "E1200" }, new[] { Value("EBEndorsementType"), Value("EBProcessState"), Value("ddbEndrStatus"), Value("EBTransferBy") });
			Session.Set("htmlEndrComments", "Trio on Saturdays");
			Session.Fire("SaveEndorsement");
			Assert.Equal("Trio on Saturdays", Row("Endorsement", 1204)["Comments"]);

			// The comment typed together with an invalid milestone is not stored either, so the
			// save is all or nothing.
			Session.Set("EBProcessState", "NOSUCH");
			Session.Set("htmlEndrComments", "Not saved");
			Session.Fire("SaveEndorsement");
			Assert.True(Said("validation EBProcessState: Invalid endorsement milestone"));
			Assert.Equal(new object[] { 1202, "Trio on Saturdays" }, new[] { Row("Endorsement", 1204)["ProcessStateKey"], Row("Endorsement", 1204)["Comments"] });
			// Messages are cleared so the next check sees only the message of the next save.
			Shell.Messages.Clear();
			Session.Set("EBProcessState", "APPLIED");                  // a milestone of the licence, not of endorsements
			Session.Fire("SaveEndorsement");
			Assert.True(Said("validation EBProcessState: Invalid endorsement milestone"));
			Assert.Equal(1202, Row("Endorsement", 1204)["ProcessStateKey"]);

			// Shell.Fire with the tab pane and page names switches the viewer to its activities
			// tab, which fills the conditions and reviews grids.
			Shell.Fire("Rule_swpActivities", "tpEndrInfo", "tpgEndrViewerAct");
			Assert.Equal(new[] { "1204" }, Keys("gConditions"));
			Assert.Equal(new[] { "1204" }, Keys("gReviews"));
		}

		[Fact]
		public void J16_TheStatusHistoryTabIsShownOnlyWithItsRight()
		{
			Session.Start("cafedesk");                                    // PATIO, but no endorsement status code rights
			Session.Open("EndorsementInformationViewerApplet", 1201);
			// The Status History tab page is hidden by visibility, not removed, so the test looks
			// only at visible page titles.
			Assert.DoesNotContain("Status History", Shell.Active.FindControl<TabPane>("tpEndrInfo").Pages.Where(p => p.Visible).Select(p => p.Title));
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 1201);
			Assert.Contains("Status History", Shell.Active.FindControl<TabPane>("tpEndrInfo").Pages.Where(p => p.Visible).Select(p => p.Title));
		}

		[Fact]
		public void J16_AnActionAtTheLastMilestoneShowsNoErrorAndKeepsTheMilestone()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 1201);     // at E-DONE, the last one
			Shell.Fire("Rule_swpFees", "tpEndrInfo", "tpgEndrViewerFees");
			// A SIGN fee row is added and saved at the last milestone; the save succeeds and the
			// endorsement stays at E-DONE, key 1204.
			Session.Fire("OnFeeAddRow");
			Session.Set("ddFeeCode", "SIGN");
			Session.Fire("OnFeeCodeChange");
			Assert.True(Session.Fire("OnSave").IsSuccess);
			Assert.Equal("E-DONE", Value("EBProcessState"));
			Assert.Equal(1204, Row("Endorsement", 1201)["ProcessStateKey"]);
		}

		[Fact]
		public void J16_ANewEndorsementStartsAtTheTypesEndorsementMilestoneAndTheViewerSavesIt()
		{
			Session.Start();
			Session.Open("CreateEndorsementApplet", 801);
			AddOnCreateScreen("SIGN");
			Session.Fire("OnFinishEndorsementSave");
			Session.Fire("OnSaveAllEndorsements");
			// Keys above 18001 pick the new endorsement, since 18001 is the one the license
			// already had.
			DataRow added = Endorsements(801).Single(r => (int)r["EndorsementKey"] > 18001);
			Assert.Equal(21001, added["ProcessStateKey"]);                   // GENBUS's E-INSPECT
			// Both the new endorsement and the existing 18001 are saved through the viewer, so the
			// viewer works at either milestone.
			foreach (int key in new[] { (int)added["EndorsementKey"], 18001 })
			{
				Session.Open("EndorsementInformationViewerApplet", key);
				Session.Set("htmlEndrComments", "Sign on the gable");
				Session.Fire("SaveEndorsement");
				Assert.Equal("Sign on the gable", Row("Endorsement", key)["Comments"]);
			}
		}

		[Fact]
		public void J16_CheckStatusMarksWhatFailsAndShowsAllOnRequest()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 1203);
			Session.Fire("OnCheckEndrStatus");
			Assert.IsType<EndorsementCheckStatusApplet>(Shell.Active);
			Grid fees = (Grid)Shell.Active.FindControl("gFeeStatus");
			Assert.Equal(new[] { "1203" }, Keys("gFeeStatus"));
			// The failing fee's status cell is drawn in red, and the sub data source first lists
			// only the failing item.
			Assert.Equal(Color.Red, fees.State.Rows[0].Cells["gcStatusFee"].ForeColor);
			Assert.Equal(new object[] { "Patio permit fee" }, fees.SubDataSource.Rows.Cast<DataRow>().Select(r => r["gcItemDescriptionFee"]).ToArray());
			Session.Set("cbShowAll", true);
			Session.Fire("OnShowAllChecked");
			fees = (Grid)Shell.Active.FindControl("gFeeStatus");
			// After cbShowAll both fee items are listed; the grid is looked up again because the
			// event rebuilds the page's controls.
			Assert.Equal(2, fees.SubDataSource.Rows.Count);
			Assert.Equal("E-FEES", Value("ebProcessState"));
		}

		[Fact]
		public void J16_ChangesStatusAndMilestoneWithALogRowAndRefusesAnUnknownMilestone()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 1203);
			Session.Fire("OnChangeStatusState");
			Session.Set("ebProcessStatus", "NOSUCH");
			// An unknown code in the milestone box is refused, and the stored milestone stays
			// 1203.
			Session.Fire("OnChangeStateStatusSave");
			Assert.True(Said("Invalid endorsement milestone"));
			Assert.Equal(1203, Row("Endorsement", 1203)["ProcessStateKey"]);

			Session.Fire("OnChangeStatusState");
			Shell.Fire("OnEndorsementMilestonePopup", "ebProcessStatus");
			// The milestone popup lists the endorsement milestones of the license type, keyed by
			// their codes.
			Assert.Equal(new[] { "E-REVIEW", "E-FEES", "E-DONE" }, Keys("gdSearch"));
			Session.Grid("gdSearch").Select("E-DONE");
			Session.Fire("OnSelect");
			Session.Set("ddbEndrStatus", "Open");
			Session.Set("HTMLStatusLogComments", "Fee waived");
			Session.Fire("OnChangeStateStatusSave");

			Assert.IsType<EndorsementInformationViewerApplet>(Shell.Active);
			// E-DONE is stored as milestone key 1204 and "Open" as status 2, and the change adds a
			// log row that shows codes and the comment.
			Assert.Equal(new object[] { 1204, 2 }, new[] { Row("Endorsement", 1203)["ProcessStateKey"], Row("Endorsement", 1203)["Status"] });
			Shell.Fire("Rule_swpStatus", "tpEndrInfo", "tpgEndrViewerStatus");
			GridState.GridRow log = Session.Grid("gEndrStatusLog").Rows.Last();
			Assert.Equal(new object[] { "E-DONE", "Open", "Fee waived" }, new[] { log.Cells["ProcessState.Code"].Value, log.Cells["BusinessLicenseStatus.Code"].Value, log.Cells["Comments"].Value });
		}

		[Fact]
		public void J16_ChangesTheSiteAndTheInitiatorAndKeepsTheWindowWithoutOne()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 1205);
			Session.Fire("OnChangeAddress");
			Session.Set("ebAddress", "122 HARBOR");
			Session.Fire("OnSaveEndorsementAddress");
			Assert.IsType<EndorsementInformationViewerApplet>(Shell.Active);
			// The typed street is stored as address key 1201 and shown in its full form.
			Assert.Equal("122 HARBOR WAY, SPRINGFIELD", Value("ebAddress"));
			Assert.Equal(1201, Row("Endorsement", 1205)["AddressKey"]);

			Session.Fire("OnChangeEndorsementInfo");
			Session.Set("ebInitiatedBy", "");
			Session.Fire("OnChangeEndrInfoSave");
			// An empty Initiated By is refused and the update window stays open for another try.
			Assert.IsType<EndorsementInfoUpdateApplet>(Shell.Active);
			Assert.True(Said("validation ebInitiatedBy: Initiated By is required"));
			Session.Set("ebInitiatedBy", "E1201");
			Session.Fire("OnChangeEndrInfoSave");
			Assert.Equal("E1201", Value("EBTransferBy"));
			Assert.Equal("E1201", Row("Endorsement", 1205)["InitiatedBy"]);
		}

		[Fact]
		public void J16_AConditionAddedToTheEndorsementIsOneOfItsActivities()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 1204);
			Session.Fire("OnConditionAdd");
			Session.Set("ebConditionType", "NOISEPLAN");
			Session.Fire("OnConditionSaveClose");
			Shell.Fire("Rule_swpActivities", "tpEndrInfo", "tpgEndrViewerAct");
			// The new condition is the last row of the activities grid; it is stored against the
			// endorsement's license 1203 with type key 1201, and an EndorsementActivity row of
			// type "Nt" links it to endorsement 1204.
			int added = int.Parse(Keys("gConditions").Last());
			Assert.Equal(new object[] { 1203, 1201 }, new[] { Row("Condition", added)["LicenseKey"], Row("Condition", added)["ConditionTypeKey"] });
			Assert.Contains(DataStore.Current.Select("EndorsementActivity", null), r => Equals(r["EndorsementKey"], 1204) && Equals(r["ActivityKey"], added) && Equals(r["ActivityType"], "Nt"));
		}

		[Fact]
		public void AnEndorsementMovesToTheNextMilestoneOnlyWhenItsChecksPass()
		{
			Session.Start();
			Endorsement patio = Endorsement(1203);                       // a fee due at E-FEES
			// ProcessNextState still reports success when a check fails, so the milestone key
			// shows whether the endorsement moved.
			Assert.True(patio.ProcessNextState().IsSuccess);
			Assert.Equal(1203, patio.ProcessState.ProcessStateKey);
			Endorsement music = Endorsement(1204);                       // review passed, condition approved at E-REVIEW
			Assert.True(music.ProcessNextState().IsSuccess);
			// The music endorsement moves from 1202 to 1203 and a log row records the completed
			// milestone.
			Assert.Equal(new object[] { 1203, "Milestone E-REVIEW completed" }, new[] { Row("Endorsement", 1204)["ProcessStateKey"], Logs(1204).Last()["Comments"] });
			Endorsement awning = Endorsement(1205);                      // at E-DONE, the last one
			// At the last milestone the call returns the NoNextState code instead of moving.
			Assert.Equal(Welririx.CDR.BusinessLicense.Endorsement.NoNextState, awning.ProcessNextState().Code);
		}

		[Theory]
		[InlineData("APPLIED")]                                            // a licence milestone of CAFE
		[InlineData("ENDORSE")]                                            // an endorsement milestone of EVENT
		public void OnlyAnEndorsementMilestoneOfTheLicenseTypeIsTaken(string code)
		{
			Session.Start();
			Endorsement e = Endorsement(1203);
			// The code is set to a milestone outside the license type's endorsement milestones, so
			// UpdateProcessState fails and the stored milestone key stays.
			e.ProcessState.Code = code;
			Assert.False(e.UpdateProcessState(new StatusLog()).IsSuccess);
			Assert.Equal(1203, Row("Endorsement", 1203)["ProcessStateKey"]);
		}

		[Fact]
		public void J17_TransfersTheSelectedEndorsementsPastCreatedAndPending()
		{
			Session.Start();
			// Opens the transfer page for the target license, given by its number.
			Session.Open("LicenseTransferEndorsementApplet", "BL-91203");
			Session.Set("ebSourceLicenseNumber", "BL-91204");
			Session.Fire("OnLoadEndorsements");
			Assert.Equal(new[] { "1206", "1209" }, Keys("gEndorsements"));   // not 1207 (Pending), 1208 (Created)
			Session.Grid("gEndorsements").Select("1206", "1209");
			Session.Fire("OnSaveTransferEndorsement");

			// The shell records one returned value list, whose first value is
			// "TransferEndorsements".
			Assert.Equal("TransferEndorsements", Shell.Returned.Single()[0]);
			Assert.Equal(new[] { 1203, 1204, 1205, 1206, 1209 }, Endorsements(1203).Select(r => (int)r["EndorsementKey"]).OrderBy(k => k));
			// Only the selected endorsements moved, while the Pending and Created ones stay on the
			// source license.
			Assert.Equal(new[] { 1207, 1208 }, Endorsements(1204).Select(r => (int)r["EndorsementKey"]).OrderBy(k => k));
		}

		[Fact]
		public void ThePickerListsOnlyLicensesOfTheTargetsTypeAndLoadsThePickedOne()
		{
			Session.Start();
			Session.Open("LicenseTransferEndorsementApplet", "BL-91203");
			// The picker opened from the source box shows the target's license type, CAFE, and
			// lists only licenses of that type.
			Shell.Fire("OnSourceLicensePopUp", "ebSourceLicenseNumber");
			Assert.Equal("CAFE", Value("ebApplType"));
			Session.Fire("PerformSearch");
			Assert.Contains("BL-91204", Keys("gdSearch"));
			Assert.All(Session.Grid("gdSearch").Rows, r => Assert.Equal("CAFE", r.Cells["LicenseApplication.LicenseType.LicenseType"].Value));
			Session.Grid("gdSearch").Select("BL-91204");
			Session.Fire("OnSelect");
			Assert.Equal("BL-91204", Value("ebSourceLicenseNumber"));
			Assert.Equal(new[] { "1206", "1209" }, Keys("gEndorsements"));
		}

		[Theory]
		[InlineData("BL-99999")]
		[InlineData("BL-91290")]                                            // GENBUS
		public void AnUnknownLicenseOrOneOfAnotherTypeListsNothing(string number)
		{
			Session.Start();
			Session.Open("LicenseTransferEndorsementApplet", "BL-91203");
			Session.Set("ebSourceLicenseNumber", number);
			Session.Fire("OnLoadEndorsements");
			// Both an unknown number and a license of another type give the same message and an
			// empty grid.
			Assert.True(Said("No license of this number and license type was found."));
			Assert.Empty(Keys("gEndorsements"));
		}

		[Fact]
		public void EndorsementsMoveOnlyBetweenLicensesOfOneTypeAndOnlyPastPending()
		{
			Session.Start();
			// Calls the collection directly: moving to license 1290, of another type, fails; once
			// the Pending 1207 is added, a move to 1203 fails as well, and neither endorsement
			// leaves 1204.
			EndorsementCollection moving = new EndorsementCollection();
			moving.Add(Endorsement(1206));
			Assert.False(moving.TransferEndorsements(License(1204), License(1290)).IsSuccess);
			moving.Add(Endorsement(1207));
			Assert.False(moving.TransferEndorsements(License(1204), License(1203)).IsSuccess);
			Assert.Equal(new object[] { 1204, 1204 }, new[] { Row("Endorsement", 1206)["LicenseKey"], Row("Endorsement", 1207)["LicenseKey"] });
		}
	}
}
