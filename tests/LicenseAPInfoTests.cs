using System.Linq;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J14: the licenses at an address or of a contractor (a tab of another page); a license's status panel in a browser.</summary>
	public class LicenseAPInfoTests
	{
		/// <summary>The seeded licenses (BL-9115x) the list shows, as the address page's tab activation fills it.</summary>
		static string[] Listed(string macro, object key)
		{
			// The tab macro fills the list for the given key. Only the BL-9115x numbers are kept
			// and sorted, so other rows in the store and the grid's order don't affect the
			// comparison.
			Session.Fire(macro, "tabLicenses", key);
			return Session.Grid("gBldgAPInfoExternal").Rows.Select(r => (string)r.Cells["LicenseNumber"].Value)
				.Where(n => n.StartsWith("BL-9115")).OrderBy(n => n).ToArray();
		}

		static string Value(string control) { return (string)Shell.Active.GetControlValue(control); }

		/// <summary>The browser's panel of a license, as the browser opens it.</summary>
		static string Panel(object key)
		{
			Session.Open("LicenseBrowserInfoApplet", key, "uccDetail", "");
			return Shell.Active.Page.ViewPage;
		}

		[Fact]
		public void ListsTheLicensesAtAnAddressAndOfAContractorAndShowsALicensesStatusPanel()
		{
			Session.Start();
			Session.Open("LicenseAPInfoExternalApplet");
			Assert.Equal(new[] { "BL-91150", "BL-91151", "BL-91152", "BL-91153", "BL-91154" }, Listed("DMTabBldgAppAddr", 1150));
			// Rows are keyed by license key, not number: row 1152 is BL-91152, the REVIEW license
			// that the frontdesk user may not view.
			Assert.Equal("REVIEW", Session.Grid("gBldgAPInfoExternal").Row("1152").Cells["LICSTATUS"].Value);
			Assert.Equal(new[] { "BL-91152", "BL-91155" }, Listed("DMTabBldgAppContractor", "C-1150"));

			Assert.EndsWith("/LicenseApplViewerTabStatus.ascx", Panel(1150));
			// The values are read from the panel's controls in this order, so each expected value
			// lines up with its control.
			Assert.Equal(new[] { "BL-91150", "NEW", "APPLIED", "2025-02-28" }, new[] { "ebAPNo", "ebState", "ebProcessStatus", "ebExpireDttm" }.Select(Value));
		}

		[Fact]
		public void ListAndPanelShowOnlyWhatTheUsersRightsCover()
		{
			Session.Start("frontdesk");   // may view the statuses NEW and ACTIVE only
			Session.Open("LicenseAPInfoExternalApplet");
			Assert.Equal(new[] { "BL-91150", "BL-91151", "BL-91154" }, Listed("DMTabBldgAppAddr", 1150));
			Assert.Equal(new[] { "BL-91155" }, Listed("DMTabBldgAppContractor", "C-1150"));
			// A license outside the user's rights gets the blank status panel rather than an
			// error.
			Assert.EndsWith("/LicenseApplViewerTabStatusBlank.ascx", Panel(1152));   // REVIEW

			Session.Start();   // the clerk has no right to LIQUOR licenses
			Assert.EndsWith("/LicenseApplViewerTabStatusBlank.ascx", Panel(1154));
		}

		[Fact]
		public void AnEmptyAddressKeyOrContractorIdListsNothing()
		{
			Session.Start();
			Session.Open("LicenseAPInfoExternalApplet");
			// Key 1 and a blank contractor id both leave the grid empty, and every message raised
			// is a "fill tab" one.
			Session.Fire("DMTabBldgAppAddr", "tabLicenses", 1);
			Assert.Empty(Session.Grid("gBldgAPInfoExternal").Rows);
			Session.Fire("DMTabBldgAppContractor", "tabLicenses", " ");
			Assert.Empty(Session.Grid("gBldgAPInfoExternal").Rows);
			Assert.All(Shell.Messages, m => Assert.StartsWith("fill tab", m));
		}

		[Fact]
		public void AKeyOfAnotherTypeThanNumberOrTextAsksToCheckIt()
		{
			Session.Start();
			// 1150.0 is a double, neither a number key nor text, so the browser shows the message
			// and opens no view.
			Session.Open("LicenseBrowserInfoApplet", 1150.0, "uccDetail", "");
			Assert.Contains("message box (Information): Check the key's type.", Shell.Messages);
			Assert.Null(Shell.Active.View);
		}
	}
}
