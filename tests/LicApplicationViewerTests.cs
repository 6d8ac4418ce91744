/*
 * Exercises the licence viewer: opening a licence by key, showing tabs, following action-menu
 * rules to other applets and back, and then reading labels, grids and messages. Text casts a
 * control to ITextControl, Page gives the path of the view page shown, and Said matches any
 * message by substring. Column turns each cell of a grid column into a string with
 * Convert.ToString. Tabs are shown by firing the tab's rule with the tab pane and page names.
 * ParentSaved clears messages before each attempt, so it returns only that attempt's ebLicNo
 * validation text, or null when there is none.
 */
using System.Linq;
using System.Web.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J4: view a license (BL-90801 and its neighbours BL-908xx) and work on it from its tabs and action menu.</summary>
	public class LicApplicationViewerTests
	{
		/// <summary>
		/// Throws InvalidCastException when the control is not an ITextControl, and
		/// NullReferenceException when FindControl finds no such control.
		/// </summary>
		static string Text(string control) { return ((ITextControl)Shell.Active.FindControl(control)).Text; }
		static string Page { get { return Shell.Active.Page.ViewPage; } }
		/// <summary>
		/// Matching is by substring, so a message that starts with its kind, such as "validation
		/// ...", still matches.
		/// </summary>
		static bool Said(string text) { return Shell.Messages.Any(m => m.Contains(text)); }

		/// <summary>The values of a column of a grid of the page shown, row by row.</summary>
		static string[] Column(string grid, string column)
		{
			// Convert.ToString turns a null cell into an empty string, so every row yields a
			// string.
			return Session.Grid(grid).Rows.Select(r => System.Convert.ToString(r.Cells[column].Value)).ToArray();
		}

		/// <summary>Shows a tab of the viewer, as a click on it does (the platform fires the tab's rule).</summary>
		static void ShowTab(string rule, string tab) { Shell.Fire(rule, "tpApplInfo", tab); }

		static string ParentSaved(string number)
		{
			// Clearing first keeps messages from earlier attempts from being counted.
			Shell.Messages.Clear();
			Session.Set("ebLicNo", number);
			Session.Fire("OnParentChildSave", "Parent");
			// "validation ebLicNo: " is 20 characters long, so Substring(20) leaves only the
			// message text. SingleOrDefault gives null when the save passed and throws if two such
			// messages appear.
			return Shell.Messages.Where(m => m.StartsWith("validation ebLicNo: ")).Select(m => m.Substring(20)).SingleOrDefault();
		}

		[Fact]
		public void TheViewerShowsTheLicenseAndLinksATypedParent()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 801);
			Assert.EndsWith("/LicApplicationViewer.aspx", Page);
			Assert.Equal("License BL-90801", Text("GBInformation"));
			// The three status labels give the status, the milestone, and the unpaid fees shown
			// with two decimals.
			Assert.Equal(new[] { "Status: NEW", "Milestone: APPLIED", "Unpaid fees: 25.00" }, new[] { Text("labelAppStat1"), Text("labelAppStat2"), Text("labelAppStat3") });
			Assert.Equal("License Description", Shell.Active.FindControl<TabPane>("tpApplInfo").Current.Title);
			Assert.Equal("Harbor Light Bakery", Shell.Active.GetControlValue("ebBusinessName"));

			ShowTab("Rule_swpRelatedRecords", "tpgRelatedRecords");
			// On the related-records tab, licence 801 lists BL-90803 as its one child.
			Assert.Equal(new[] { "BL-90803" }, Column("grChildren", "ChildApplication.LicenseNumber"));
			Session.Fire("OnParentAdd");
			Assert.EndsWith("/LicenseViewerRelationshipEditorParent.aspx", Page);
			// A null result means no validation message; after the save the editor returns to the
			// viewer page.
			Assert.Null(ParentSaved("BL-90802"));
			Assert.EndsWith("/LicApplicationViewer.aspx", Page);
			Assert.Equal(new[] { "BL-90802" }, Column("grParents", "ParentApplication.LicenseNumber"));

			// Reopening 802 shows 801 as its child, so the parent link saved from 801 can also be
			// read from 802.
			Session.Open("LicApplicationViewerApplet", 802);
			ShowTab("Rule_swpRelatedRecords", "tpgRelatedRecords");
			Assert.Equal(new[] { "BL-90801" }, Column("grChildren", "ChildApplication.LicenseNumber"));
		}

		[Fact]
		public void ANewParentMustBeAnotherUnexpiredLicenseNotYetLinked()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 801);
			ShowTab("Rule_swpRelatedRecords", "tpgRelatedRecords");
			Session.Fire("OnParentAdd");
			// Each refusal has its own message: the licence itself, an unknown number, an expired
			// licence, and a licence already linked as a child.
			Assert.Equal("Cannot set a relationship of the license with itself.", ParentSaved("BL-90801"));
			Assert.Equal("Application does not exist.", ParentSaved("BL-90899"));
			Assert.Equal("Expired license", ParentSaved("BL-90804"));
			Assert.Equal("Application is already set as a child.", ParentSaved("BL-90803"));
			Assert.EndsWith("/LicenseViewerRelationshipEditorParent.aspx", Page);
			// After the four refusals the editor is still open, and its licence holds no parent
			// relationship.
			Assert.Empty(((ILicenseApplication)Shell.Active.CompList.GetByID("LicenseApplication")).ParentRelationships.Cast<object>());
		}

		[Fact]
		public void EachTabShowsTheLicensesOwnRecords()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 801);
			// Each tab's rule is fired before its grids are read, and every expected value belongs
			// to licence 801.
			ShowTab("Rule_swpLicenseDetails", "tpgApplDetails");
			Assert.Equal(new[] { "Opening hours" }, Column("gridLicenseDetails", "LicenseDetailType.Description"));
			ShowTab("Rule_swpEndorsements", "tpgEndorsements");
			Assert.Equal(new[] { "Issued", "Created" }, Column("gEndorsements", "Status"));
			ShowTab("Rule_swpFees", "tpgFees");
			// UnpaidAmount is read through Convert.ToString, so the two fees read 0 and 25.
			Assert.Equal(new[] { "0", "25" }, Column("gAllFees", "UnpaidAmount"));
			ShowTab("Rule_swpApplicants", "tpgApplicants");
			Assert.Equal(new[] { "Harrow", "Reyes" }, Column("gApplicants", "Contact.LastName"));
			ShowTab("Rule_swpProperty", "tpgSites");
			Assert.Equal(new[] { "HARBOR ST" }, Column("grAssocProp", "Address.StreetName"));
			Assert.Equal(new[] { "P-90800" }, Column("grLinkedSites", "Parcel.ParcelID"));
			ShowTab("Rule_swpLogs", "tpgLogs");
			Assert.Equal(new[] { "SITEVISIT", "PHONE" }, Column("gEventLog", "LogType"));
			Assert.Equal(new[] { "License created" }, Column("gStatus", "Comments"));
		}

		[Fact]
		public void AnEventLogEntryIsAddedAndChanged()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 801);
			ShowTab("Rule_swpLogs", "tpgLogs");
			// Adding a row leaves the viewer for the event log update page.
			Session.Fire("OngEventLogRowAdd");
			Assert.EndsWith("/BusinessLicenseInformationViewerEventLogGridUpdate.aspx", Page);
			Session.Set("ebLogType", "INSPECT");
			Session.Set("ebTotalTime", "2");
			// The new INSPECT entry is listed after the two existing ones.
			Session.Fire("OnClickSaveEventLog");
			Assert.Equal(new[] { "SITEVISIT", "PHONE", "INSPECT" }, Column("gEventLog", "LogType"));

			// 801 here is the key of the log row to change; the form opens on the PHONE entry.
			Session.Fire("OngEventLogRowChange", 801);
			Assert.Equal("PHONE", Shell.Active.GetControlValue("ebLogType"));
			Session.Set("ebTotalTime", "half");
			Session.Fire("OnClickSaveEventLog");
			// Non-numeric text such as "half" is refused as an ebTotalTime validation, and the
			// entry is saved only once 0.5 is typed.
			Assert.True(Said("validation ebTotalTime: Invalid value"));
			Session.Set("ebTotalTime", "0.5");
			Session.Fire("OnClickSaveEventLog");
			// The PHONE entry now reads 0.5 and the new entry 2, while the first entry keeps 1.5.
			Assert.Equal(new[] { "1.5", "0.5", "2" }, Column("gEventLog", "TotalTime"));
		}

		[Fact]
		public void TheActionMenuOpensTheChangeAndTheViewerReloadsOnReturn()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 801);
			ShowTab("Rule_swpLogs", "tpgLogs");
			Session.Fire("OnChangeStatusState");
			Assert.IsType<LicenseChangeStatusStateApplet>(Shell.Active);
			Session.Set("ebProcessStatus", "ISSUED");
			Session.Fire("OnProcessStateTextChanged");
			Session.Fire("OnChangeStateStatusSave");
			// Saving the change returns to the viewer, which reloads: the status label reads
			// ACTIVE, and the status grid has ISSUED after APPLIED.
			Assert.IsType<LicApplicationViewerApplet>(Shell.Active);
			Assert.Equal("Status: ACTIVE", Text("labelAppStat1"));
			Assert.Equal(new[] { "APPLIED", "ISSUED" }, Column("gStatus", "ProcessState.Code"));

			Session.Fire("OnSupervisorOverride");
			// Here the supervisor override produces only a message, because the licence has no
			// next milestone.
			Assert.True(Said("The license has no next milestone to move to."));
			Session.Fire("OnCheckStatus");
			Assert.IsType<LicenseCheckLicenseStatusApplet>(Shell.Active);
		}

		[Fact]
		public void AChangeFromTheActionMenuOutlivesTheReloadAndAnAddedEndorsementIsListed()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 902);           // every check passes: the reload moves it on
			Session.Fire("OnChangeAPInfo");
			Session.Set("ebBusinessName", "Quay Books and Maps");
			// The business name saved on the change form shows on the reloaded viewer.
			Session.Fire("OnChangeAPInfoSave");
			Assert.IsType<LicApplicationViewerApplet>(Shell.Active);
			Assert.Equal("Quay Books and Maps", Text("ebBusinessName"));

			ShowTab("Rule_swpEndorsements", "tpgEndorsements");
			Session.Fire("OnAddEndorsement");
			Session.Set("EBEndorsementType", "SIGN");
			Session.Fire("OnEndorsementTypeChange");
			Session.Fire("OnEndorsementSave");                         // this form hides Finish
			Assert.Equal(new[] { "SIGN" }, Column("gEndorsements", "EndorsementType.Code"));
		}

		[Fact]
		public void EndorsementsAreDeletedOrMarkedObsoleteAndConditionsApprovedFromTheirTabs()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 801);
			ShowTab("Rule_swpEndorsements", "tpgEndorsements");
			// Two endorsements are deleted one after the other, each through a grid delete
			// followed by the delete rule.
			Session.Grid("gEndorsements").UserDelete("18001");
			Session.Fire("OnDeleteEndorsement");
			Session.Grid("gEndorsements").UserDelete("18000");
			Session.Fire("OnDeleteEndorsement");
			// After both deletes, one endorsement remains in the grid, with status OBSOLETE.
			Assert.Equal(new[] { "OBSOLETE" }, Column("gEndorsements", "Status"));

			ShowTab("Rule_swpConditions", "tpgConditions");
			Session.Fire("OnMultiCondApprv");
			// Approving with no condition selected only gives a message.
			Assert.True(Said("At least one condition must be selected."));
			Session.Grid("gConditions").Select("800", "801");
			// Once conditions 800 and 801 are selected, the same rule opens the multi-approval
			// applet.
			Session.Fire("OnMultiCondApprv");
			Assert.IsType<LicenseConditionMultiApprovalApplet>(Shell.Active);
			Session.Set("ebApproval", "ONSITE");
			Session.Fire("OnConditionSave");
			// One saved approval code, ONSITE, is applied to both selected conditions.
			Assert.Equal(new[] { "ONSITE", "ONSITE" }, Column("gConditions", "ApprovalCode.Code"));
		}

		[Fact]
		public void TheSopWindowShowsTheTypesProcedure()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 801);
			Session.Fire("OpenSOP");
			Assert.Equal("Check the zoning of the site before the license is issued.", Text("spbStdOpProc"));
			// Closing the procedure window returns to the viewer page.
			Shell.CloseWindow();
			Assert.EndsWith("/LicApplicationViewer.aspx", Page);
		}

		[Fact]
		public void AUserSeesOnlyWhatTheRightsOfTheTypeAndStatusAllow()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 805);
			// Licence 805 is refused to the default user: the label explains why, no tab page
			// exists, and the action button is disabled.
			Assert.Equal("You do not have the rights to view this license.", Text("labelNoAccess"));
			Assert.Null(Shell.Active.FindControl("tpApplInfo").Controls.OfType<TabPage>().FirstOrDefault());
			Assert.False(Shell.Active.FindControl<Button>("btAction").Enabled);

			// The frontdesk user may open licence 802 but sees only its description tab.
			Session.Start("frontdesk");
			Session.Open("LicApplicationViewerApplet", 802);
			Assert.Equal(new[] { "License Description" }, Shell.Active.FindControl<TabPane>("tpApplInfo").Pages.Where(p => p.Visible).Select(p => p.Title));
		}

		[Fact]
		public void TheSearchPagesThroughTheLicensesOfANumberPrefix()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet");
			Assert.EndsWith("/LicenseInformationViewerSearch.aspx", Page);
			Session.Fire("OnSearchApplications");
			// Searching with no number entered gives a message.
			Assert.True(Said("Enter a license number to search for."));
			Session.Set("EBLicenseNumber", "BL-9089");
			Session.Fire("OnSearchApplications");
			// The prefix BL-9089 matches nothing, and the no-access label says so.
			Assert.Equal("No record found.", Text("labelNoAccess"));

			Session.Set("EBLicenseNumber", "BL-908");
			Session.Fire("OnSearchApplications");
			// The prefix BL-908 matches five licences, and the first of them is shown.
			Assert.Equal("5 license(s) found", Text("GBSearch"));
			Assert.Equal("Status: NEW", Text("labelAppStat1"));
			Session.Fire("OnViewPrevious");
			// Going back from the first licence found gives a message instead of moving.
			Assert.True(Said("This is the first license found."));
			Session.Fire("OnViewNext");
			Assert.Equal("License BL-90802", Text("GBInformation"));
			Session.Fire("OnViewNext");
			Session.Fire("OnViewNext");
			// Three more steps reach the fifth licence found. It shows the no-access label in
			// place of its status labels.
			Session.Fire("OnViewNext");
			Assert.NotNull(Shell.Active.FindControl("labelNoAccess"));
			Assert.Null(Shell.Active.FindControl("labelAppStat1"));
			Session.Fire("OnViewNext");
			// Stepping past the fifth licence gives the last-licence message.
			Assert.True(Said("This is the last license found."));
		}
	}
}
