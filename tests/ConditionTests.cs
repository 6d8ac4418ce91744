/*
 * Tests condition handling on licenses: adding, changing and deleting conditions from the grid,
 * supervisor sign-off for condition types that need it, approving several conditions at once, the
 * condition type picker, and the supervisor milestone override. The tests drive applets through
 * Session by opening them, setting control values, firing events and working their grids. They
 * check the result in the active window, Shell.Messages and the rows of DataStore.Current.
 * Approvals are followed into the license's ProcessStateKey, because approving the last open
 * condition, or an override, moves the license to its next milestone.
 */
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>
	/// J18 conditions with supervisor sign-off, J19 approve several conditions, J20 supervisor override; on the EVENT licences
	/// BL-91301..05 of the data file (mgr13: a supervisor, oldmgr13: an expired one, staff13: no supervisor).
	/// </summary>
	public class ConditionTests
	{
		/// <summary>
		/// Finds a row by its first column, taken as the table's key; SingleOrDefault returns null
		/// once the row is deleted, which the delete asserts rely on.
		/// </summary>
		static DataRow Row(string table, int key) { return DataStore.Current.Select(table, null).SingleOrDefault(r => (int)r[0] == key); }
		/// <summary>
		/// The license's current milestone key, compared before and after approvals to see whether
		/// the license moved on.
		/// </summary>
		static object Milestone(int license) { return Row("LicenseApplication", license)["ProcessStateKey"]; }
		/// <summary>
		/// Matches a substring, so a test may pass either a full "validation control: text" message
		/// or just its text.
		/// </summary>
		static bool Said(string text) { return Shell.Messages.Any(m => m.Contains(text)); }
		/// <summary>
		/// Grid keys as strings in grid order, so the order of rows is part of each assert that
		/// uses them.
		/// </summary>
		static string[] Keys(string grid) { return Session.Grid(grid).Rows.Select(r => r.Key.ToString()).ToArray(); }

		/// <summary>
		/// Opens the type popup from the ebConditionType control, searches, selects the row of the
		/// given type key and confirms; with 1300 the condition page then shows CROWDPLAN.
		/// </summary>
		static void PickType(int typeKey)
		{
			Shell.Fire("LicConditionTypePopup", "ebConditionType");
			Session.Fire("PerformSearch");
			Session.Grid("gdSearch").Select(typeKey.ToString());
			Session.Fire("OnSelect");
		}

		/// <summary>
		/// Fills in and saves the supervisor page; after a valid sign-off both it and the condition
		/// page close, and after a refused one the supervisor page stays active.
		/// </summary>
		static void SignAsSupervisor(string user, string password)
		{
			Session.Set("ebUserName", user);
			Session.Set("ebPassword", password);
			Session.Fire("OnConditionSuperSave");
		}

		[Fact]
		public void J18_AddsAConditionOfAPickedTypeToTheGridUnapprovedAndDeletesOne()
		{
			Session.Start();
			// The grid applet is opened inside a named UserControlContainer, so the grid is
			// embedded in a host control.
			Session.Open("LicenseConditionGridApplet", 1301, new UserControlContainer { ID = "uccConditions" });
			Assert.Equal(new[] { "1301", "1302", "1303" }, Keys("gConditions"));
			Session.Fire("OnConditionAdd");
			Assert.IsType<LicenseCondition>(Shell.Active.View);
			PickType(1300);
			Assert.Equal("CROWDPLAN", Shell.Active.GetControlValue("ebConditionType"));
			Session.Set("ebAssignedTo", "E1304");
			Session.Set("HTMLComments2", "Stewards at the river gate");
			// After the save the grid applet is on top again and the new condition is the grid's
			// last row; its key finds the stored row, unapproved, with AppliedBy set to the
			// signed-in user E1300.
			Session.Fire("OnConditionSave");

			Assert.IsType<LicenseConditionGridApplet>(Shell.Active);
			GridState.GridRow added = Session.Grid("gConditions").Rows.Last();
			DataRow stored = Row("Condition", (int)added.Key);
			Assert.Equal(new object[] { 1301, 1300, false, "E1304", "E1300" }, new[] { stored["LicenseKey"], stored["ConditionTypeKey"], stored["IsApproved"], stored["AssignedTo"], stored["AppliedBy"] });

			// UserDelete marks rows for deletion; the delete event acts only when exactly one row
			// is marked, as this step and the next show.
			Session.Grid("gConditions").UserDelete("1303", "1301");
			Session.Fire("OnConditionDelete");                         // two marked: nothing is deleted
			Assert.NotNull(Row("Condition", 1303));
			Session.Grid("gConditions").UserDelete("1303");
			Session.Fire("OnConditionDelete");
			Assert.Null(Row("Condition", 1303));
			Assert.DoesNotContain("1303", Keys("gConditions"));
		}

		[Fact]
		public void J18_ASupervisorTypeIsApprovedByTheSupervisorAndBothWindowsClose()
		{
			Session.Start();
			Session.Open("LicenseConditionGridApplet", 1301, new UserControlContainer { ID = "uccConditions" });
			// Condition 1302 has the FIREMARSHAL type, which needs supervisor sign-off, so saving
			// it with an approval code opens the supervisor page instead of storing.
			Session.Fire("OnConditionChange", 1302);
			Assert.Equal("FIREMARSHAL", Shell.Active.GetControlValue("ebConditionType"));
			Session.Set("ebApproval", "ONSITE");
			Session.Fire("OnConditionSave");
			Assert.IsType<LicenseConditionSupervisor>(Shell.Active.View);
			SignAsSupervisor("mgr13", "Event-2025");

			Assert.IsType<LicenseConditionGridApplet>(Shell.Active);
			DataRow stored = Row("Condition", 1302);
			// ApprovedBy holds the supervisor's id E1302, not that of the signed-in user.
			Assert.Equal(new object[] { true, "ONSITE", "E1302" }, new[] { stored["IsApproved"], stored["ApprovalCode"], stored["ApprovedBy"] });
		}

		/// <summary>
		/// Each case is a sign-off that must be refused: no name, a wrong password, a user who is
		/// not a supervisor, and an expired supervisor.
		/// </summary>
		[Theory]
		[InlineData("", "", "validation ebUserName: A supervisor user name is required")]
		[InlineData("mgr13", "wrong", "validation ebPassword: Invalid Password")]
		[InlineData("staff13", "Staff-13", "validation ebUserName: This user name does not belong to a supervisor")]
		[InlineData("oldmgr13", "Old-2020", "validation ebUserName: This supervisor has expired")]
		public void TheSupervisorMustBeAnUnexpiredSupervisorWithHisPassword(string user, string password, string message)
		{
			Session.Start();
			// Opens the condition page directly with the condition key, the license key and the
			// mode, without the grid in front of it.
			Session.Open("LicenseConditionApplet", 1302, 1301, "Update");
			Session.Set("ebApproval", "ONSITE");
			Session.Fire("OnConditionSave");
			SignAsSupervisor(user, password);
			Assert.True(Said(message));
			Assert.IsType<LicenseConditionSupervisor>(Shell.Active.View);
			Assert.Equal(false, Row("Condition", 1302)["IsApproved"]);
		}

		[Fact]
		public void TheTypePopupListsTheTypesEffectiveTodayOfTheLicenseTypeForLicensesOrForEndorsements()
		{
			Session.Start();
			// The last argument switches the list from license condition types to endorsement
			// ones, as the third search shows.
			Session.Open("LicenseConditionTypePopupApplet", true, 1300, false);
			Session.Fire("PerformSearch");
			Assert.Equal(new[] { "1300", "1301", "1302", "1306" }, Keys("gdSearch"));   // not the expired, future or endorsement ones
			// Clearing cbEffectiveOnly adds the types not in effect today, 1303 and 1304, while
			// the endorsement type 1305 stays out.
			Session.Set("cbEffectiveOnly", false);
			Session.Fire("PerformSearch");
			Assert.Equal(new[] { "1300", "1301", "1302", "1303", "1304", "1306" }, Keys("gdSearch"));
			Session.Open("LicenseConditionTypePopupApplet", true, 1300, true);
			Session.Fire("PerformSearch");
			Assert.Equal(new[] { "1305" }, Keys("gdSearch"));
		}

		/// <summary>
		/// Each case types a type code and an approval code that must be refused, and the Condition
		/// table must keep its row count.
		/// </summary>
		[Theory]
		[InlineData("ENDRSIGNAGE", "", "validation ebConditionType: Invalid Condition Type")]
		[InlineData("NOSUCH", "", "Condition Type is not defined for the specified Application Type")]
		[InlineData("TENTOLD", "", "Condition type TENTOLD is not in effect")]
		[InlineData("CROWDPLAN", "OK", "Invalid approval code OK")]
		public void ATypedConditionTypeAndApprovalCodeMustBeValid(string type, string approval, string message)
		{
			Session.Start();
			int conditions = DataStore.Current.Table("Condition").Rows.Count;
			Session.Open("LicenseConditionApplet", 1, 1302, "Add");
			Session.Set("ebConditionType", type);
			Session.Set("ebApproval", approval);
			string result = Session.Fire("OnConditionSave").ToString();
			// Depending on the case, the refusal comes back as a shell message or in the fired
			// event's result, so either is accepted; the result text is the assert message.
			Assert.True(Said(message) || result.Contains(message), result);
			Assert.Equal(conditions, DataStore.Current.Table("Condition").Rows.Count);
		}

		[Fact]
		public void ApprovingTheLastOpenConditionMovesTheLicenseToItsNextMilestone()
		{
			Session.Start();
			// Conditions 1310 and 1311 are the open ones of license 1302. Approving the first
			// leaves the license at 1300, and approving the second moves it to 1301.
			Session.Open("LicenseConditionApplet", 1310, 1302, "Update");
			Session.Set("ebApproval", "MET");
			Session.Fire("OnConditionSaveClose");
			Assert.Equal("E1300", Row("Condition", 1310)["ApprovedBy"]);
			Assert.Equal(1300, Milestone(1302));                      // 1311 is still open
			Session.Open("LicenseConditionApplet", 1311, 1302, "Update");
			Session.Set("ebApproval", "WAIVED");
			Session.Fire("OnConditionSaveClose");
			Assert.Equal(1301, Milestone(1302));
		}

		[Fact]
		public void J19_ApprovesTheSelectedConditionsAppendsTheCommentAndMovesTheLicenseOn()
		{
			Session.Start();
			// Opens the multi approval page with the keys of the conditions to approve and the key
			// of their license.
			Session.Open("LicenseConditionMultiApprovalApplet", new ArrayList { 1310, 1311 }, 1302);
			Assert.Equal("Approve Conditions", Shell.Active.Title);
			Session.Set("ebApproval", "ONSITE");
			Session.Set("HTMLComments2", "Verified on site");
			Session.Fire("OnConditionSave");

			Assert.Null(Shell.Active);
			Assert.All(new[] { 1310, 1311 }, k => Assert.Equal(new object[] { true, "ONSITE", "E1300" }, new[] { Row("Condition", k)["IsApproved"], Row("Condition", k)["ApprovalCode"], Row("Condition", k)["ApprovedBy"] }));
			// The new comment is appended after the stored one, separated by two HTML line breaks.
			Assert.Equal("Barriers along the quay<br /><br />Verified on site", Row("Condition", 1310)["Comments"]);
			Assert.Equal(1301, Milestone(1302));
		}

		[Fact]
		public void J19_ASupervisorTypeAmongThemGoesThroughTheSupervisorPageFirst()
		{
			Session.Start();
			// One of the two conditions has a supervisor type, so the whole batch waits for
			// sign-off; an empty sign-off stores nothing.
			Session.Open("LicenseConditionMultiApprovalApplet", new ArrayList { 1320, 1321 }, 1303);
			Session.Set("ebApproval", "MET");
			Session.Fire("OnConditionSave");
			Assert.IsType<LicenseConditionSupervisor>(Shell.Active.View);
			SignAsSupervisor("", "");
			Assert.True(Said("A supervisor user name is required"));
			Assert.Equal(false, Row("Condition", 1321)["IsApproved"]);
			SignAsSupervisor("mgr13", "Event-2025");

			Assert.Null(Shell.Active);
			// Condition 1320 is approved by the signed-in user and 1321 by the supervisor who
			// signed.
			Assert.Equal(new object[] { "E1300", "E1302" }, new[] { Row("Condition", 1320)["ApprovedBy"], Row("Condition", 1321)["ApprovedBy"] });
			Assert.Equal(1301, Milestone(1303));
		}

		[Fact]
		public void J20_ASupervisorsNameAndPasswordMoveTheLicenseToItsNextMilestone()
		{
			Session.Start();
			Session.Open("LicSupervisorOverrideApplet", 1304);
			// The page shows the current and next milestones by code. The save moves the license
			// from 1301 to 1302 and records a SupervisorApproval row with the supervisor and both
			// milestone keys.
			Assert.Equal(new object[] { "REVIEWED", "ISSUED" }, new[] { Shell.Active.GetControlValue("ebCurrentMilestone"), Shell.Active.GetControlValue("ebNextMilestone") });
			Session.Set("ebUserName", "mgr13");
			Session.Set("ebPassword", "Event-2025");
			Session.Fire("OnSupervisorOverrideSave");

			Assert.Null(Shell.Active);
			Assert.Equal(1302, Milestone(1304));
			DataRow approval = DataStore.Current.Select("SupervisorApproval", null).Single(r => Equals(r["LicenseKey"], 1304));
			Assert.Equal(new object[] { "mgr13", 1301, 1302 }, new[] { approval["Supervisor"], approval["MilestoneFrom"], approval["MilestoneTo"] });
		}

		[Fact]
		public void J20_AUserWithTheOverrideRightSavesAtOnce()
		{
			// The session runs as mgr13, a user with the override right, so the password box is
			// disabled and the save needs no sign-in.
			Session.Start("mgr13");
			Session.Open("LicSupervisorOverrideApplet", 1304);
			Assert.False(((EditBox)Shell.Active.FindControl("ebPassword")).Enabled);
			Session.Fire("OnSupervisorOverrideSave");
			Assert.Equal(1302, Milestone(1304));
		}

		/// <summary>
		/// Each case signs in with credentials that must be refused: a wrong password, an unknown
		/// user, and a user without the override right; the license stays at 1301.
		/// </summary>
		[Theory]
		[InlineData("mgr13", "nope", "validation ebPassword: Invalid password")]
		[InlineData("ghost", "", "validation ebUserName: No user has this user name")]
		[InlineData("staff13", "Staff-13", "validation ebUserName: This user may not override the milestone of this license")]
		public void J20_OnlyAUserWithTheOverrideRightAndHisPasswordMayOverride(string user, string password, string message)
		{
			Session.Start();
			Session.Open("LicSupervisorOverrideApplet", 1304);
			Session.Set("ebUserName", user);
			Session.Set("ebPassword", password);
			Session.Fire("OnSupervisorOverrideSave");
			Assert.True(Said(message));
			Assert.Equal(1301, Milestone(1304));
		}

		[Fact]
		public void J20_OverridesOnlyToAnExistingNextMilestone()
		{
			Session.Start("mgr13");
			// License 1305 has no next milestone, so it shows "Not Available" and the save fails
			// while the license stays at 1302; key 0 only yields an error message.
			Session.Open("LicSupervisorOverrideApplet", 1305);
			Assert.Equal("Not Available", Shell.Active.GetControlValue("ebNextMilestone"));
			Assert.False(Session.Fire("OnSupervisorOverrideSave").IsSuccess);
			Assert.Equal(1302, Milestone(1305));
			Session.Open("LicSupervisorOverrideApplet", 0);
			Assert.True(Said("Invalid License Application Key"));
		}
	}
}
