/*
 * Tests the professional licenses tab of the application viewer and the screen that changes a
 * license's contractor licenses, opened from either viewer or by its own name. Added types a
 * number, fires OnContractorLicenseAdd and returns the validation text. Stored reads the
 * association rows and maps each to its professional license number. Grid changes reach the store
 * once OnChangeContractorLicenseSave fires, after which the calling viewer is active again and
 * shows the new list.
 */
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J29: a license's professional licenses (BL-92201, key 22001; BL-92202, key 22002) and the change of its contractor licenses.</summary>
	public class ProfessionalLicenseTests
	{
		static string[] Column(string grid, string column)
		{
			// Convert.ToString turns each cell into text, so the values are compared as strings.
			return Session.Grid(grid).Rows.Select(r => System.Convert.ToString(r.Cells[column].Value)).ToArray();
		}

		/// <summary>
		/// Fires the tab's rule with its pane and page, which fills both grids before they are
		/// read.
		/// </summary>
		static void ShowTab() { Shell.Fire("Rule_swpProfLicense", "tpApplInfo", "tpgProfLicense"); }

		/// <summary>The numbers of the contractor licenses the store holds for the license.</summary>
		static string[] Stored(int licenseKey)
		{
			// Each association's ProfessionalLicenseKey is looked up in ProfessionalLicense, where
			// Single throws unless exactly one row matches. The numbers come back sorted.
			return DataStore.Current.Select("LicenseContractorLicense", null).Where(r => Equals(r["LicenseKey"], licenseKey))
				.Select(r => (string)DataStore.Current.Select("ProfessionalLicense", null).Single(p => Equals(p["ProfessionalLicenseKey"], r["ProfessionalLicenseKey"]))["LicenseNumber"])
				.OrderBy(n => n).ToArray();
		}

		static string Added(string number)
		{
			Shell.Messages.Clear();
			Session.Set("ebContractorLicenseNumber", number);
			Session.Fire("OnContractorLicenseAdd");
			// 38 is the length of "validation ebContractorLicenseNumber: ", so only the message
			// text is returned, or null when there is none.
			return Shell.Messages.Where(m => m.StartsWith("validation ebContractorLicenseNumber: ")).Select(m => m.Substring(38)).SingleOrDefault();
		}

		[Fact]
		public void TheTabShowsTheContractorLicensesChangedFromTheViewer()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 22001);
			ShowTab();
			Assert.Equal(new[] { "ELECTRICAL", "PLUMBING" }, Column("gRequiredLicenses", "LicenseType"));
			Assert.Equal(new[] { "PL-22001" }, Column("gContractorLicenses", "ProfessionalLicense.LicenseNumber"));

			Session.Fire("OnChangeContractorLicense");
			Assert.IsType<LicenseChangeContractorLicenseApplet>(Shell.Active);
			Assert.Null(Added("PL-22002"));
			Assert.Null(Added("PL-22005"));
			// Deleting PL-22001 by its row key 22001 before saving leaves only the two added
			// licenses.
			Session.Grid("gContractorLicenses").UserDelete("22001");
			Session.Fire("OnContractorLicenseDelete");
			Session.Fire("OnChangeContractorLicenseSave");

			Assert.IsType<LicApplicationViewerApplet>(Shell.Active);
			Assert.Equal(new[] { "PL-22002", "PL-22005" }, Column("gContractorLicenses", "ProfessionalLicense.LicenseNumber"));
			Assert.Equal(new[] { "PL-22002", "PL-22005" }, Stored(22001));
		}

		[Fact]
		public void TheLicenseViewerOpensTheSameScreenAndReloads()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 22002);
			Session.Fire("OnChangeContractorLicense");
			// Opened from BusinessLicenseViewerApplet, license 22002 gains PL-22001 beside its
			// stored PL-22003.
			Assert.Null(Added("PL-22001"));
			Session.Fire("OnChangeContractorLicenseSave");
			Assert.IsType<BusinessLicenseViewerApplet>(Shell.Active);
			Assert.Equal(new[] { "PL-22001", "PL-22003" }, Stored(22002));
		}

		[Fact]
		public void OnlyAnExistingUnexpiredContractorLicenseNotYetAssociatedIsAdded()
		{
			Session.Start();
			Session.Open("LicChangeContractorLicenseApplet", 22001);
			// Opened by the name LicChangeContractorLicenseApplet, the active screen is a
			// LicenseChangeContractorLicenseApplet.
			Assert.IsType<LicenseChangeContractorLicenseApplet>(Shell.Active);
			Assert.Equal("No contractor license of this number was found.", Added("PL-22999"));
			Assert.Equal("Expired contractor license", Added("PL-22004"));
			Assert.Equal("This contractor license is already associated with the license.", Added("PL-22001"));
			Assert.Null(Added("PL-22002"));
			// PL-22002 is refused the second time even though it has not been saved yet. The grid
			// lists it, while the store still holds only PL-22001.
			Assert.Equal("This contractor license is already associated with the license.", Added("PL-22002"));
			Assert.Equal(new[] { "PL-22001", "PL-22002" }, Column("gContractorLicenses", "ProfessionalLicense.LicenseNumber"));
			Assert.Equal(new[] { "PL-22001" }, Stored(22001));
		}

		[Fact]
		public void TheTabAndItsGridsFollowTheViewRights()
		{
			// frontdesk sees neither the tab nor either grid. trades22 sees the tab and the
			// contractor grid, but not the required licenses grid.
			Session.Start("frontdesk");
			Session.Open("LicApplicationViewerApplet", 22001);
			Assert.DoesNotContain("Professional Licenses", Shell.Active.FindControl<TabPane>("tpApplInfo").Pages.Where(p => p.Visible).Select(p => p.Title));
			ShowTab();
			Assert.False(Shell.Active.FindControl<Grid>("gRequiredLicenses").Visible);
			Assert.False(Shell.Active.FindControl<Grid>("gContractorLicenses").Visible);

			Session.Start("trades22");
			Session.Open("LicApplicationViewerApplet", 22001);
			Assert.Contains("Professional Licenses", Shell.Active.FindControl<TabPane>("tpApplInfo").Pages.Where(p => p.Visible).Select(p => p.Title));
			ShowTab();
			Assert.False(Shell.Active.FindControl<Grid>("gRequiredLicenses").Visible);
			Assert.True(Shell.Active.FindControl<Grid>("gContractorLicenses").Visible);
		}
	}
}
