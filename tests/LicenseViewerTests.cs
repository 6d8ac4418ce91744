/*
 * Drives the business license viewer and its child screens against licenses 901 to 903. The tests
 * cover the viewer's header and tab grids and the tabs and menu commands allowed by the user's
 * rights. They also cover adding conditions and changing status, applicants and details, then the
 * detail editor with its change log and the deposit and fee transaction lists. Tests open applets
 * through Session, fire their event names, and check the active screen's controls and grids or the
 * DataStore rows directly. Several tests return to the viewer after a child screen closes and
 * check that the viewer shows the saved change.
 */
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>
	/// J5 the license information viewer, J21 a license detail and its log, J22 deposits and fee transactions; on the licences
	/// BL-90901..03 of the data file (GENBUS; detail types Fire safety and Signage have agency fields; the clerk may only view signage).
	/// </summary>
	public class LicenseViewerTests
	{
		/// <summary>
		/// Finds the row whose first column equals the key. SingleOrDefault returns null once the
		/// row is deleted, which the delete test relies on, and throws if two rows share the key.
		/// </summary>
		internal static DataRow Row(string table, int key) { return DataStore.Current.Select(table, null).SingleOrDefault(r => (int)r[0] == key); }
		/// <summary>
		/// Gives the row keys as strings in grid order, so joining them with commas gives text such
		/// as "901,902".
		/// </summary>
		internal static string[] Keys(string grid) { return Session.Grid(grid).Rows.Select(r => r.Key.ToString()).ToArray(); }
		internal static object Value(string control) { return Shell.Active.GetControlValue(control); }
		/// <summary>
		/// Gives the IDs of the visible controls of type T in the active view, in the order
		/// Shell.All yields them.
		/// </summary>
		static string[] Shown<T>() where T : WelririxControl { return Shell.All(Shell.Active.View).OfType<T>().Where(c => c.Visible).Select(c => c.ID).ToArray(); }

		[Fact]
		public void J5_ShowsTheLicenseAndEachTabShowsItsRecords()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 901);
			Assert.Equal(new object[] { "BL-90901", "GENBUS", "NEW", "Harbor Bakery" }, new[] { Value("ebAPNo"), Value("ebLicenseType"), Value("ebState"), Value("ebBusinessName") });
			// Each entry holds the tab's event name, its tab page, its grid and the expected keys
			// joined by commas. Firing the event with the tab page fills that tab's grid.
			string[][] tabs = { new[] { "Rule_swpContacts", "tpgApplViewer9", "gApplicants", "901" }, new[] { "Rule_swpFees", "tpgFees", "gFees", "901,902" },
				new[] { "Rule_swpStatus", "tpgApplViewer4", "gStatus", "901" }, new[] { "Rule_swpActivities", "tpgApplViewer5", "gConditions", "901" },
				new[] { "Rule_swpLicenseDetails", "tpgApplViewer8", "gridLicenseDetails", "901,902" }, new[] { "Rule_swpParentChild", "tpgApplViewer2", "grChildren", "901" } };
			foreach (string[] tab in tabs)
			{
				Session.Fire(tab[0], tab[1]);
				Assert.Equal(tab[3], string.Join(",", Keys(tab[2])));
			}
			// The inspection schedule grid is checked after all the tabs have been visited, with
			// no event of its own fired.
			Assert.Equal("FIREANNUAL", Session.Grid("gInspectionSchedules").Rows.Single().Cells["InspectionType.Code"].Value);
			Assert.Equal("25", Value("ebUnpaidFees"));
			// Opening by license number instead of key reaches BL-90903, whose parent list then
			// names BL-90901.
			Session.Open("BusinessLicenseViewerApplet", "BL-90903");
			Session.Fire("Rule_swpParentChild", "tpgApplViewer2");
			Assert.Equal("BL-90901", Session.Grid("grParents").Rows.Single().Cells["ParentApplication.LicenseNumber"].Value);
		}

		[Fact]
		public void TabsAndActionItemsAreThoseTheUserHasTheRightsTo()
		{
			Session.Start("counter9");
			Session.Open("BusinessLicenseViewerApplet", 901);
			// The counter9 user gets exactly these three tabs and two menu commands, in this
			// order.
			Assert.Equal(new[] { "tpgApplViewer1", "tpgFees", "tpgApplViewer2" }, Shown<TabPage>());
			Assert.Equal(new[] { "mcPayFee", "mcCreateInspection" }, Shown<MenuCommand>());
		}

		[Fact]
		public void J5_AConditionAddedShowsOnReturnAndAStatusChangeReloadsTheLicense()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 903);
			Session.Fire("Rule_swpActivities", "tpgApplViewer5");
			Session.Fire("OnConditionAdd");
			Session.Set("ebConditionType", "SIGNAGE");
			Session.Fire("OnConditionSave");
			// Saving the condition returns to the viewer, and the condition grid already holds the
			// new row.
			Assert.IsType<BusinessLicenseViewerApplet>(Shell.Active);
			Assert.Equal("SIGNAGE", Session.Grid("gConditions").Rows.Single().Cells["ConditionType.Code"].Value);

			Session.Fire("OnChangeStatusState");
			Session.Set("ebProcessStatus", "ISSUED");
			Session.Fire("OnProcessStateTextChanged");
			Session.Fire("OnChangeStateStatusSave");
			// After the status save the status screen is active, with the license number in
			// tbZoomMsg. Once that window is closed the viewer shows ACTIVE and ISSUED.
			Assert.IsType<LicenseApplicationStatusApplet>(Shell.Active);
			Assert.Equal("BL-90903", ((WelririxControl)Shell.Active.FindControl("tbZoomMsg")).Text);
			Shell.CloseWindow();
			Assert.Equal(new object[] { "ACTIVE", "ISSUED" }, new[] { Value("ebState"), Value("ebProcessStatus") });
		}

		[Fact]
		public void J5_AnApplicantsChangeThatHandsBackNothingIsShownOnReturn()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 901);
			Session.Fire("Rule_swpContacts", "tpgApplViewer9");
			Session.Fire("OnChangeApplicants");
			Session.Set("ebContact", "Halvorsen");
			Session.Fire("OnLicenseeEditSave");
			// The applicants change hands nothing back, yet on return the viewer's grid shows the
			// new last name.
			Assert.IsType<BusinessLicenseViewerApplet>(Shell.Active);
			Assert.Equal("Halvorsen", Session.Grid("gApplicants").Rows.Single().Cells["Contact.LastName"].Value);
		}

		[Fact]
		public void J5_AddsADetailOfAPickedTypeOnceAndEditsTheDetails()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 901);
			Session.Fire("Rule_swpLicenseDetails", "tpgApplViewer8");
			foreach (string type in new[] { "902", "900" })   // Opening hours, then Fire safety: already on the license
			{
				Session.Fire("OnAddDetail");
				// The pick list offers all three detail types each time, including those already
				// on the license.
				Assert.Equal(new[] { "900", "901", "902" }, Keys("gdSearch"));
				Session.Grid("gdSearch").Select(type);
				Session.Fire("OnSelect");
			}
			// Picking type 900 a second time adds nothing, so three rows remain, with Opening
			// hours appended last.
			Assert.Equal(new[] { "Fire safety", "Signage", "Opening hours" }, Session.Grid("gridLicenseDetails").Rows.Select(r => r.Cells["LicenseDetailType.Description"].Value));

			Session.Fire("OnEditDetail");
			Assert.IsType<LicenseDetailApplet>(Shell.Active);
			Session.Grid("gDetails").Select("901");
			Session.Fire("OnOpenDetail");
			Session.Set("Extinguishers", "6");
			// Saving the detail and then closing the details list returns to the viewer. The new
			// count is stored as an integer in FireSafetyDetail.
			Session.Fire("OnClickSaveAndClose");
			Session.Fire("OnCloseDetails");
			Assert.IsType<BusinessLicenseViewerApplet>(Shell.Active);
			Assert.Equal(6, Row("FireSafetyDetail", 901)["Extinguishers"]);
			Assert.IsType<LicenseDetailApplet>(Shell.CreateApplet("Welririx.CDR.BusinessLicense.LicApplicationDetailApplet"));   // the license viewer's name for it
		}

		[Fact]
		public void ADetailSaveThatCompletesTheMilestoneShowsInTheViewer()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 902);
			Session.Fire("OnEditDetail");
			// License 902's fire safety detail 903 goes from 2 to 3 extinguishers. After that save
			// the viewer shows the license as ACTIVE and ISSUED.
			Session.Grid("gDetails").Select("903");
			Session.Fire("OnOpenDetail");
			Session.Set("Extinguishers", "3");
			Session.Fire("OnClickSaveAndClose");
			Session.Fire("OnCloseDetails");
			Assert.IsType<BusinessLicenseViewerApplet>(Shell.Active);
			Assert.Equal(new object[] { "ACTIVE", "ISSUED" }, new[] { Value("ebState"), Value("ebProcessStatus") });
		}

		[Fact]
		public void ADetailIsDeletedOnlyWithTheDeleteRightOfItsType()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 901);
			Session.Fire("Rule_swpLicenseDetails", "tpgApplViewer8");
			// UserDelete marks the row and OnRemoveRow applies it. The Signage detail 902 is
			// refused with a validation message and stays in the store, while 901 is removed.
			Session.Grid("gridLicenseDetails").UserDelete("902");
			Session.Fire("OnRemoveRow");
			Assert.Contains("validation gridLicenseDetails: User does not have access to delete Signage license details.", Shell.Messages);
			Assert.NotNull(Row("LicenseDetail", 902));
			Session.Grid("gridLicenseDetails").UserDelete("901");
			Session.Fire("OnRemoveRow");
			Assert.Null(Row("LicenseDetail", 901));
			Assert.Equal(new[] { "902" }, Keys("gridLicenseDetails"));
		}

		[Fact]
		public void WithoutAnOverpaymentNothingIsTransferred()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 901);
			// License 901 has no overpayment, so an information box reports $0.00 and the viewer
			// stays active.
			Session.Fire("OnLicenseTransferOverpayment");
			Assert.Contains("message box (Information): Overpayment balance is $0.00", Shell.Messages);
			Assert.IsType<BusinessLicenseViewerApplet>(Shell.Active);
		}

		[Fact]
		public void J21_SavesAChangedFieldLogsItAndMovesTheLicenseOn()
		{
			Session.Start();
			Session.Open("LicenseViewerDetailApplet", 903);
			Assert.Equal(new object[] { "BL-90902", "Fire safety", "2" }, new[] { Value("ebLicenseNumber"), Value("ebDetailType"), Value("Extinguishers") });
			Session.Set("Extinguishers", "3");
			Session.Fire("OnClickSaveAndClose");
			// Save and close leaves no active screen.
			Assert.Null(Shell.Active);
			Assert.Equal(3, Row("FireSafetyDetail", 903)["Extinguishers"]);
			// Last takes the newest log row. It holds the detail key, the field name, the old and
			// new values as strings, and the default session user.
			DataRow log = DataStore.Current.Select("LicenseDetailLog", null).Last();
			Assert.Equal(new object[] { 903, "Extinguishers", "2", "3", "clerk" }, new[] { log["LicenseDetailKey"], log["FieldName"], log["OldValue"], log["NewValue"], log["UserName"] });
			// The same save moves license 902 to ProcessStateKey 3 with status ACTIVE.
			Assert.Equal(new object[] { 3, "ACTIVE" }, new[] { Row("LicenseApplication", 902)["ProcessStateKey"], Row("LicenseApplication", 902)["BusinessLicenseStatus"] });
		}

		[Fact]
		public void WithoutTheUpdateRightSaveIsDisabledAndTheLogListsTheDetailsChanges()
		{
			Session.Start();
			Session.Open("LicenseViewerDetailApplet", 905);   // Signage: the clerk may only view
			Assert.Equal("1", Value("SignCount"));
			// The Signage detail shows its value, but btnSaveClose is disabled for this user.
			Assert.False(((Button)Shell.Active.FindControl("btnSaveClose")).Enabled);
			Session.Open("LicenseDetailLogApplet", 901);
			Assert.Equal(new[] { "901", "902" }, Keys("gDetailsLog"));
			// An empty key gives an empty log grid rather than an error.
			Session.Open("LicenseDetailLogApplet", "");
			Assert.Empty(Keys("gDetailsLog"));
		}

		[Fact]
		public void J22_ListsTheLicensesDepositAccountsAndFeeTransactions()
		{
			Session.Start();
			Session.Open("LicenseViewDepositsApplet", 901);
			Assert.Equal("Deposit Accounts", Shell.Active.Title);
			Assert.Equal(new[] { "901", "902" }, Keys("gDepositAccts"));
			Session.Open("LicenseViewTransactionApplet", 901);
			Assert.IsType<LicenseViewTransaction>(Shell.Active.View);
			Assert.Equal(new[] { "901", "902", "903" }, Keys("gFeeTransactions"));
			// Opening the transaction applet on key 999 fails and leaves the active screen without
			// a view.
			Assert.False(Shell.Open("Welririx.CDR.BusinessLicense.LicenseViewTransactionApplet", 999).IsSuccess);
			Assert.Null(Shell.Active.View);
		}
	}
}
