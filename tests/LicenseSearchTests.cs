/*
 * Checks the licence search applet and the licence lookup popups by typing criteria, firing
 * PerformSearch and reading the licence numbers in gdSearch. Listed keeps only the seeded BL-910
 * numbers in sorted order, so other rows in the store and the grid's own order do not matter.
 * Search clears the form and sets the number prefix before applying pairs of criteria. Pick
 * selects rows and empties Shell.Messages, so a later assertion sees only the messages of the next
 * action.
 */
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J6: search licenses and act on the selected ones; J7: look up a license and pick it into a field. Seeded licenses BL-91001 .. BL-91008.</summary>
	public class LicenseSearchTests
	{
		/// <summary>The seeded licenses (BL-910xx) the grid lists, by number.</summary>
		static string[] Listed(string grid = "gdSearch")
		{
			// Drops rows outside the seeded range and sorts the rest, so an expected array lists
			// numbers ascending.
			return Session.Grid(grid).Rows.Select(r => (string)r.Cells["LicenseApplication.LicenseNumber"].Value).Where(n => n.StartsWith("BL-910")).OrderBy(n => n).ToArray();
		}

		/// <summary>
		/// Builds numbers from keys: 1006 gives "BL-91006".
		/// </summary>
		static string[] Numbers(params int[] keys) { return keys.Select(k => "BL-9" + k).ToArray(); }

		static string[] Search(params string[] controlValues)
		{
			// Clearing first keeps criteria of an earlier call out of this search.
			Session.Fire("OnClickClear");
			Session.Set("ebApNumber", "BL-910");
			// Arguments come as control and value pairs; an odd count makes controlValues[i + 1]
			// throw IndexOutOfRangeException.
			for (int i = 0; i < controlValues.Length; i += 2) Session.Set(controlValues[i], controlValues[i + 1]);
			Session.Fire("PerformSearch");
			return Listed();
		}

		/// <summary>
		/// Called with no keys it leaves nothing selected, which the selection checks rely on.
		/// </summary>
		static void Pick(params string[] keys) { Session.Grid("gdSearch").Select(keys); Shell.Messages.Clear(); }

		/// <summary>
		/// FirstOrDefault returns null once the licence row is gone, which the delete test asserts.
		/// </summary>
		static DataRow License(int key) { return DataStore.Current.Select("LicenseApplication", null).FirstOrDefault(r => (int)r["LicenseKey"] == key); }

		[Fact]
		public void SearchesByNumberAndDeletesTheSelectedLicense()
		{
			Session.Start();
			Session.Open("SearchBusinessLicenseApplet");
			Assert.Equal(Numbers(1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008), Search());
			// The search switches to the list tab and reports it as a message.
			Assert.Contains("current tab _ctl0_gdSearchTabPane/List", Shell.Messages);

			Pick("1006");
			Session.Fire("OnDeleteLicense");
			Assert.EndsWith("/LicenseDeleteConfirm.aspx", Shell.Active.Page.ViewPage);
			// The confirm button names the licence number, after two leading spaces.
			Assert.Equal("  Delete License # BL-91006?", Shell.Active.FindControl<Welririx.UI.Web.Controls.TextButton>("tbTradeDeleteConfirm").Text);
			Session.Fire("OnDeleteConfirmOK");
			Assert.Contains("message box (Information): The license was deleted.", Shell.Messages);
			// The list refreshes without BL-91006, and its application row and LicenseContact rows
			// are gone from the store.
			Assert.Equal(Numbers(1001, 1002, 1003, 1004, 1005, 1007, 1008), Listed());
			Assert.Null(License(1006));
			Assert.DoesNotContain(DataStore.Current.Select("LicenseContact", null), r => (int)r["LicenseKey"] == 1006);
		}

		[Fact]
		public void PicksALicenseIntoTheParentNumberBoxHidingExpiredOnes()
		{
			Session.Start();
			Session.Open("LicenseGroupParentRelationshipApplet", new ArrayList { 1001, 1002 });
			ChildVisualApplet parent = Shell.Active;
			Session.Set("ebAppNo", "BL-910");
			// The popup fills the field it was fired for, ebAppNo; this variant hides expired
			// licences, while ApplicationsPopup below includes them.
			Shell.Fire("ApplicationsPopupWithoutExpired", "ebAppNo");
			Assert.IsType<LicensesPopupApplet>(Shell.Active);
			Assert.Equal(Numbers(1001, 1002, 1003, 1006, 1007, 1008), Listed());   // BL-91004 and BL-91005 have expired
			// The popup's grid is keyed by licence number, not by licence key.
			Session.Grid("gdSearch").Select("BL-91002");
			Session.Fire("OnSelect");
			Assert.Same(parent, Shell.Active);
			Assert.Equal("BL-91002", parent.GetControlValue("ebAppNo"));

			Shell.Fire("ApplicationsPopup", "ebAppNo");   // with the expired ones; the popup's own filters narrow the list
			// Opened with BL-91002 in the field, the popup lists only that licence until its own
			// criteria are reset; GENFOOD then brings back the expired BL-91005.
			Assert.Equal(Numbers(1002), Listed());
			Session.Set("ebApNumber", "BL-910");
			Session.Set("ebApplType", "GENFOOD");
			Session.Fire("PerformSearch");
			Assert.Equal(Numbers(1003, 1005), Listed());
			Session.Set("ebLicenseCategory", "CATER");
			Session.Fire("PerformSearch");
			Assert.Equal(Numbers(1005), Listed());
			Session.Set("ebLicenseCategory", "");
			Session.Set("ddbApplicantType", "OtherContact");
			Session.Fire("PerformSearch");
			Assert.Equal(Numbers(1003), Listed());
		}

		[Fact]
		public void LicenseNumberPopupListsUnexpiredLicensesOfTheType()
		{
			Session.Start();
			// The second argument picks the licence type, key 3 here.
			Session.Open("LicenseNumberPopupSearchApplet", 3);
			Session.Set("ebApNumber", "BL-910");
			Session.Fire("PerformSearch");
			Assert.Equal(Numbers(1003), Listed());   // GENFOOD; BL-91005 has expired
			Session.Set("ebApNumber", "BL-999");
			Session.Fire("PerformSearch");
			// A prefix that matches no licence leaves the grid empty.
			Assert.Empty(Session.Grid("gdSearch").Rows);
		}

		[Fact]
		public void CriteriaNarrowTheSearch()
		{
			Session.Start();
			Session.Open("SearchBusinessLicenseApplet");
			// Every Search starts from a cleared form, so each line tests its own criteria; the
			// criteria in one call must all match.
			Assert.Equal(Numbers(1001, 1004, 1007), Search("ebApplType", "GENBUS", "ebLicenseCategory", "RETAIL"));
			Assert.Equal(Numbers(1002, 1003, 1008), Search("ebBusinessName", "Birch"));
			Assert.Equal(Numbers(1001, 1002, 1006), Search("ebLastName", "Corrigan"));
			Assert.Equal(Numbers(1006), Search("ebLastName", "Corrigan", "cbPrimaryOnly", "true"));   // the same applicant is the licensee
			Assert.Equal(Numbers(1001, 1002, 1003), Search("ddbApplicantType", "OtherContact"));
			Assert.Equal(Numbers(1005, 1006), Search("ebStreetName", "CEDAR"));   // primary address (or a linked site)
			Assert.Equal(Numbers(1002), Search("ebStreetName", "CEDAR", "ddbLocationType", "N"));   // an associated site
			Assert.Equal(Numbers(1001), Search("ebParcel", "P-9100"));
			Assert.Equal(Numbers(1003), Search("ebProperty", "PR-91", "ddbLocationType", "N"));
			Assert.Equal(Numbers(1002, 1005), Search("ebApplStatus", "ACTIVE", "ebProcessState", "ISSUED"));
			// Dates go into the range controls by their client ids.
			Assert.Equal(Numbers(1001, 1002, 1003), Search("_ctl0_srFromLicDate", "2024-01-01", "_ctl0_srToLicDate", "2024-03-05"));
			Assert.Equal(Numbers(1004, 1005), Search("_ctl0_srToExpireDate", "2023-12-31"));
		}

		[Fact]
		public void ListsOnlyStatusesTheUserMayLookUpAndActsOnlyWithTheRight()
		{
			// The reader sees only the statuses it may look up, so BL-91003 and BL-91004 are
			// missing from the list.
			Session.Start("reader");   // may look up NEW and ACTIVE licenses, and change nothing
			Session.Open("SearchBusinessLicenseApplet");
			Assert.Equal(Numbers(1001, 1002, 1005, 1006, 1007, 1008), Search());
			Pick("1001");
			Session.Fire("OnChangeAPInfo");
			Assert.Contains("message box (Information): User has insufficent access to Change License Information.", Shell.Messages);

			// The refused action opens no child, and the search applet stays active.
			Session.Start();   // the clerk has no right to LIQUOR licenses
			Session.Open("SearchBusinessLicenseApplet");
			Search();
			Pick("1008");
			Session.Fire("OnChangeStatusState");
			Assert.Contains("message box (Information): User has insufficent access to Change License Status/Milestone.", Shell.Messages);
			Assert.IsType<SearchBusinessLicenseApplet>(Shell.Active);
		}

		[Fact]
		public void ALicenseWithFeesIsMarkedDeletedAndThenCannotBeDeleted()
		{
			Session.Start();
			Session.Open("SearchBusinessLicenseApplet");
			Search();
			// The first delete of 1007 marks it deleted, as it has fees; the second delete of the
			// same licence fails with the message checked below.
			for (int i = 0; i < 2; i++)
			{
				Pick("1007");
				Session.Fire("OnDeleteLicense");
				Session.Fire("OnDeleteConfirmOK");
			}
			Assert.Contains("message box (Information): License # BL-91007 cannot be deleted.<br><br>Error Message:License BL-91007 is kept for its fees and is marked deleted already", Shell.Messages);
			Assert.Equal("DELETED", License(1007)["BusinessLicenseStatus"]);
			Assert.Contains(DataStore.Current.Select("StatusLog", null), r => (int)r["LicenseKey"] == 1007 && (string)r["Comments"] == "License marked as deleted");
			// The marked licence stays listed with status DELETED, and a status log row records
			// the mark.
			Assert.Equal("DELETED", Session.Grid("gdSearch").Row("1007").Cells["LicenseApplication.BusinessLicenseStatus"].Value);
		}

		[Fact]
		public void ActionsNeedTheRightSelection()
		{
			Session.Start();
			Session.Open("SearchBusinessLicenseApplet");
			Search();
			foreach (string action in new[] { "OnDeleteLicense", "OnChangeAPInfo", "OnChangeStatusState", "OnSetParent" })
			{
				Pick();
				Session.Fire(action);
				// Comparing the whole message list works because Pick emptied it, so each action
				// must give exactly this one message.
				Assert.Equal(new[] { "message box (Information): Select a license in the list first." }, Shell.Messages);
			}
			Pick("1001", "1002");
			Session.Fire("OnChangeSitePropertyInfo");
			Assert.Equal(new[] { "message box (Information): Select only one license for this action." }, Shell.Messages);
			// BL-91001 and BL-91003 have different licence types, so the status change is refused;
			// 1001 and 1006 share one and open the multi-licence page.
			Pick("1001", "1003");
			Session.Fire("OnChangeStatusState");
			Assert.Contains("message box (Information): Milestone and License Status cannot be changed for selected licenses with different license types", Shell.Messages);
			Assert.IsType<SearchBusinessLicenseApplet>(Shell.Active);

			Pick("1001", "1006");   // one type: both at once
			Session.Fire("OnChangeStatusState");
			Assert.EndsWith("/LicenseChangeMultiStatusMilestone.aspx", Shell.Active.Page.ViewPage);
		}

		[Fact]
		public void AfterAChangeShowsTheResultOrSearchesAgain()
		{
			Session.Start();
			Session.Open("SearchBusinessLicenseApplet");
			Search();
			Pick("1001");
			Session.Fire("OnChangeAPInfo");
			Session.Set("ebBusinessName", "Ashworth Books and Maps");
			Session.Fire("OnChangeAPInfoSave");
			// Changing one licence ends on its status applet, which CloseWindow shuts before the
			// next step.
			Assert.IsType<LicenseApplicationStatusApplet>(Shell.Active);
			Assert.Equal("Ashworth Books and Maps", License(1001)["BusinessName"]);
			Shell.CloseWindow();

			Pick("1001", "1006");   // several at once close with no result to show
			Session.Fire("OnChangeStatusState");
			Session.Set("ebProcessStatus", "ISSUED");
			Session.Fire("OnChangeStateStatusSave");
			Assert.Contains("message box (Information): The license was updated.", Shell.Messages);
			Assert.IsType<SearchBusinessLicenseApplet>(Shell.Active);
		}

		[Fact]
		public void LookupsFillTheSearchFields()
		{
			Session.Start();
			Session.Open("SearchBusinessLicenseApplet");
			Session.Set("ebApplType", "GENFOOD");
			// Each row holds the popup event, the target field, the popup's grid, the key to
			// select and the value expected in the field; the parcel is selected by key 1001 and
			// fills in P-91001.
			string[][] picks = {
				new[] { "OnLicenseCategoryPopup", "ebLicenseCategory", "gLicenseCategory", "CATER", "CATER" },
				new[] { "OnApplicationStatusPopup", "ebApplStatus", "gdSearch", "REVIEW", "REVIEW" },   // the type's status codes
				new[] { "OnMileStonePopup", "ebProcessState", "gdSearch", "INSPECT", "INSPECT" },
				new[] { "OnParcelPopup", "ebParcel", "gdSearch", "1001", "P-91001" },
				new[] { "OnPropertyPopup", "ebProperty", "gdSearch", "1000", "PR-91000" } };
			foreach (string[] p in picks)
			{
				Shell.Fire(p[0], p[1]);
				Session.Grid(p[2]).Select(p[3]);
				Session.Fire("OnSelect");
				Assert.Equal(p[4], Shell.Active.GetControlValue(p[1]));
			}
			// With the licence type cleared the status popup lists every status code, here
			// narrowed by "DEL".
			Session.Set("ebApplType", "");
			Shell.Fire("OnApplicationStatusPopup", "ebApplStatus");   // every status code
			Session.Set("ebSearch", "DEL");
			Session.Fire("PerformSearch");
			Session.Grid("gdSearch").Select("DELETED");
			Session.Fire("OnSelect");
			Assert.Equal("DELETED", Shell.Active.GetControlValue("ebApplStatus"));
		}
	}
}
