/*
 * Tests the license type popup opened from the Start License path. Each test starts a session and
 * opens the popup. It then sets the search controls, fires PerformSearch and reads the license
 * type column of the gdSearch grid. Selecting a row and firing OnSelect closes the popup and hands
 * the selected grid state back through Shell.Returned.
 */
using System.Linq;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J1: pick a license type the user may use.</summary>
	public class LicenseTypePopupTests
	{
		/// <summary>
		/// Reads each row's LicenseType.LicenseType cell in row order, so the assertions check both
		/// which types are listed and in what order.
		/// </summary>
		static string[] Types(GridState g) { return g.Rows.Select(r => (string)r.Cells["LicenseType.LicenseType"].Value).ToArray(); }

		static ChildVisualApplet OpenFromStartLicense()
		{
			Session.Start();
			// The empty last argument means no preset type is given. The FOOD test below passes
			// one instead.
			return Session.Open("LicenseTypePopupApplet", true, "/License/Start License/Start License", "");
		}

		[Fact]
		public void SearchesEffectiveTypesAndHandsTheChosenOneBack()
		{
			ChildVisualApplet popup = OpenFromStartLicense();
			popup.SetControlValue("ebApplType", "GEN");
			popup.SetControlValue("ckEffectiveOnly", true);
			Session.Fire("PerformSearch");
			Assert.Equal(new[] { "GENBUS", "GENFOOD" }, Types(Session.Grid("gdSearch")));

			// Row key "2" is the GENBUS row, which is listed first, as the check on the returned
			// state shows.
			Session.Grid("gdSearch").Select("2");
			Session.Fire("OnSelect");
			Assert.Null(Shell.Active);
			// Returned holds one entry here, and its first element is the grid state carrying the
			// selected rows.
			GridState chosen = (GridState)Shell.Returned.Single()[0];
			Assert.Equal("GENBUS", chosen.SelectedRows[0].Cells["LicenseType.LicenseType"].Value);
		}

		[Fact]
		public void WithoutTheEffectiveFilterListsFutureAndExpiredTypesButNotTypesWithoutAccess()
		{
			ChildVisualApplet popup = OpenFromStartLicense();
			Session.Fire("PerformSearch");
			Assert.Equal(new[] { "GENBUS", "GENFOOD", "GENNEW", "GENOLD", "CONTR", "MARKET" }, Types(Session.Grid("gdSearch")));
		}

		[Fact]
		public void SupervisorSeesEveryTypeAndAFilterMatchingNothingGivesAnEmptyGrid()
		{
			// LIQUOR appears for the supervisor, although the default user's unfiltered search
			// lists no such type.
			Session.Start("supervisor");
			ChildVisualApplet popup = Session.Open("LicenseTypePopupApplet", true, "/License/Start License/Start License", "");
			popup.SetControlValue("ebApplType", "LIQ");
			Session.Fire("PerformSearch");
			Assert.Equal(new[] { "LIQUOR" }, Types(Session.Grid("gdSearch")));
			popup.SetControlValue("ebApplType", "NOSUCH");
			Session.Fire("PerformSearch");
			Assert.Empty(Session.Grid("gdSearch").Rows);
		}

		[Fact]
		public void ATypeGivenByTheCallerIsSearchedAtOnce()
		{
			Session.Start();
			// Passing FOOD as the last argument fills ebApplType and searches without
			// PerformSearch being fired. It matches GENFOOD, so the filter is not tied to the
			// start of the type name.
			Session.Open("LicenseTypePopupApplet", true, "/License/Start License/Start License", "FOOD");
			Assert.Equal("FOOD", Shell.Active.GetControlValue("ebApplType"));
			Assert.Equal(new[] { "GENFOOD" }, Types(Session.Grid("gdSearch")));
		}
	}
}
