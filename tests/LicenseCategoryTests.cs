/*
 * Checks the license category popup and the start-license category picker against the
 * LicenseCategory and LicenseTypeCatLink tables. Open starts a session and opens the popup with
 * whatever arguments a test gives: a type code and an empty string, or nothing. Grid edits go in
 * with UserAdd, UserEdit or UserDelete, followed by the matching row rule. Codes reads what the
 * grid shows, while Linked and Stored read the store directly. StartLicense fills the
 * start-license screen up to its information tab before the picker tests type or pick a code.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J3: maintain and pick the license categories of a type; the category picker of the license screens.</summary>
	public class LicenseCategoryTests
	{
		/// <summary>
		/// The grid's row keys are the category codes, cast to string.
		/// </summary>
		static string[] Codes() { return Session.Grid("gLicenseCategory").Rows.Select(r => (string)r.Key).ToArray(); }

		static bool Linked(int typeKey, string code)
		{
			// A link is a row pairing a type key with a category code. The tests that open GENBUS
			// check links under type key 2.
			return DataStore.Current.Select("LicenseTypeCatLink", null).Any(r => (int)r["LicenseTypeKey"] == typeKey && (string)r["LicenseCategory"] == code);
		}

		static bool Stored(string code) { return DataStore.Current.Select("LicenseCategory", null).Any(r => (string)r["Code"] == code); }

		static void Open(params object[] args)
		{
			Session.Start();
			// The arguments array is passed through as it is, so Open() passes no arguments.
			Session.Open("LicenseCategoryPopupApplet", args);
		}

		static void AddRow(string code)
		{
			// Dates are typed in month/day/year form. OnRowAdd is fired after the grid add so the
			// rule acts on the new row.
			Session.Grid("gLicenseCategory").UserAdd(new Dictionary<string, string> {
				{ "gcCode", code }, { "gcDescription", "Food sales" }, { "gcDPDescription", "Food" }, { "gcEffectiveDate", "01/01/2024" }, { "gcExpireDate", "12/31/2099" } });
			Session.Fire("OnRowAdd");
		}

		[Fact]
		public void AddsACategoryToTheTypeAndHandsTheChosenOneBack()
		{
			Open("GENBUS", "");
			// The type code argument fills ebLicenseType.
			Assert.Equal("GENBUS", Shell.Active.GetControlValue("ebLicenseType"));
			Assert.Contains("RETAIL", Codes());

			AddRow("J3FOOD");
			Assert.Contains("J3FOOD", Codes());
			// A code added while GENBUS is open gets a link row under type key 2.
			Assert.True(Linked(2, "J3FOOD"));

			Session.Grid("gLicenseCategory").Select("J3FOOD");
			Session.Fire("OnSelect");
			// Selecting a code closes the popup and returns the code, an empty string and 1.
			Assert.Null(Shell.Active);
			Assert.Equal(new object[] { "J3FOOD", "", 1 }, Shell.Returned.Single());
		}

		/// <summary>Start License with a GENBUS license at 100 MAIN for Ann Baker, on its License Information tab.</summary>
		static void StartLicense()
		{
			Session.Start();
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", "GENBUS");
			Session.Fire("OnLicenseTypeChange");
			Session.Set("ebAddress", "100 MAIN");
			// Each tab is validated in turn, so the address and the contact are checked before the
			// information tab is reached.
			Session.Fire("OnValidateTabPage", "tpgApplApplicants");
			Session.Set("ebContact", "Baker");
			Session.Fire("OnValidateTabPage", "tpgApplJobDescription");
		}

		static DataRow[] Licenses(string businessName)
		{
			// Object.Equals compares without throwing when the business name is DBNull.
			return DataStore.Current.Select("LicenseApplication", null).Where(r => Equals(r["BusinessName"], businessName)).ToArray();
		}

		[Fact]
		public void StartLicensePicksACategoryOfItsTypeAndSavesIt()
		{
			StartLicense();
			Session.Set("ebLicenseCategory", "OF");
			// With the partial code OF typed, the popup opened from ebLicenseCategory lists OFFICE
			// alone.
			Shell.Fire("OnLicenseCategoryPopup", "ebLicenseCategory");
			Assert.IsType<LicenseFilterCodePopupApplet>(Shell.Active);
			Assert.Equal(new[] { "OFFICE" }, Codes());
			Session.Grid("gLicenseCategory").Select("OFFICE");
			Session.Fire("OnSelect");
			// Selecting writes the chosen code back into the start-license field.
			Assert.Equal("OFFICE", Shell.Active.GetControlValue("ebLicenseCategory"));

			Session.Set("ebBusinessName", "J3 Office Supplies");
			Session.Fire("OnSaveClick");
			Assert.Equal("OFFICE", Licenses("J3 Office Supplies").Single()["LicenseCategory"]);
		}

		[Fact]
		public void ACategoryNotLinkedToTheLicenseTypeIsInvalid()
		{
			StartLicense();
			Session.Set("ebBusinessName", "J3 Restaurant");
			// REST belongs to another type and NOSUCH does not exist, and both are refused.
			// Messages are cleared after each pass, so the second check cannot pass on the first
			// pass's message.
			foreach (string code in new[] { "REST", "NOSUCH" })
			{
				Session.Set("ebLicenseCategory", code);
				Session.Fire("OnSaveClick");
				Assert.Contains("validation ebLicenseCategory: Invalid License Category", Shell.Messages);
				Shell.Messages.Clear();
			}
			Assert.Empty(Licenses("J3 Restaurant"));
		}

		[Fact]
		public void ACategoryWithoutAnExpireDateIsStoredWithoutOneAndListedAsInEffect()
		{
			Open("GENBUS", "");
			Session.Grid("gLicenseCategory").UserAdd(new Dictionary<string, string> {
				{ "gcCode", "MARKET" }, { "gcDescription", "Farmers market" }, { "gcDPDescription", "Market" }, { "gcEffectiveDate", "01/01/2024" } });
			Session.Fire("OnRowAdd");
			// A missing expire date is stored as DBNull rather than as a default date.
			Assert.Equal(System.DBNull.Value, DataStore.Current.Select("LicenseCategory", null).Single(r => (string)r["Code"] == "MARKET")["ExpireDate"]);
			Assert.Contains("MARKET", Codes());                        // the effective filter is on
		}

		[Fact]
		public void EditedAndDeletedCategoriesFollowInTheStore()
		{
			Open("GENBUS", "");
			Session.Grid("gLicenseCategory").UserEdit("OFFICE", new Dictionary<string, string> { { "gcDescription", "Office and consulting" } });
			// Editing only the description keeps the category's link to type key 2.
			Session.Fire("OnRowChange");
			Assert.Equal("Office and consulting", DataStore.Current.Select("LicenseCategory", null).Single(r => (string)r["Code"] == "OFFICE")["Description"]);
			Assert.True(Linked(2, "OFFICE"));

			Session.Grid("gLicenseCategory").UserDelete("RETAIL");
			// Deleting removes the category row and its link from the store, not just the grid
			// row.
			Session.Fire("OnRowDelete");
			Assert.DoesNotContain("RETAIL", Codes());
			Assert.False(Stored("RETAIL"));
			Assert.False(Linked(2, "RETAIL"));
		}

		[Fact]
		public void TheEffectiveFilterLeavesOutExpiredAndFutureCategoriesAndOtherTypesCategories()
		{
			Open("GENBUS", "");
			// With the effective filter on, KIOSK and ONLINE are hidden, and REST, a category of
			// another type, is hidden too.
			Assert.DoesNotContain("KIOSK", Codes());
			Assert.DoesNotContain("ONLINE", Codes());
			Assert.DoesNotContain("REST", Codes());

			// Turning the filter off lists KIOSK and ONLINE, but REST is still left out.
			Session.Set("cbEffectiveOnly", false);
			Session.Fire("OnSearch");
			Assert.Contains("KIOSK", Codes());
			Assert.Contains("ONLINE", Codes());
			Assert.DoesNotContain("REST", Codes());

			// The code K narrows the list to KIOSK alone; the effective filter is still off from
			// the previous search.
			Session.Set("ebCode", "K");
			Session.Fire("OnSearch");
			Assert.Equal(new[] { "KIOSK" }, Codes());
		}

		[Fact]
		public void WithoutATypeEveryTypesCategoriesAreListedAndANewOneIsLinkedToNone()
		{
			// Opened with no type, the popup lists REST alongside the GENBUS categories.
			Open();
			Assert.Contains("RETAIL", Codes());
			Assert.Contains("REST", Codes());
			AddRow("J3LOOSE");
			Assert.True(Stored("J3LOOSE"));
			// A category added with no type gets no link row.
			Assert.DoesNotContain(DataStore.Current.Select("LicenseTypeCatLink", null), r => (string)r["LicenseCategory"] == "J3LOOSE");
		}

		[Fact]
		public void AnEmptyCodeAnUnknownTypeOrAnUnknownCodeStoresNothing()
		{
			Open("GENBUS", "");
			// An empty code is refused as a validation on the gcCode cell.
			AddRow("");
			Assert.Contains("validation gLicenseCategory!gcCode: Enter a code.", Shell.Messages);

			Session.Set("ebLicenseType", "NOSUCH");
			// With an unknown type in ebLicenseType, the add is refused and no category row is
			// stored.
			AddRow("J3BAD");
			Assert.Contains("validation ebLicenseType: Unable to link new license cateogry to invalid license type.", Shell.Messages);
			Assert.False(Stored("J3BAD"));

			Session.Set("ebLicenseType", "GENBUS");
			Session.Fire("OnSearch");
			// Changing a category's code through an edit is refused with a message, and J3GONE is
			// not stored.
			Session.Grid("gLicenseCategory").UserEdit("OFFICE", new Dictionary<string, string> { { "gcCode", "J3GONE" } });
			Session.Fire("OnRowChange");
			Assert.Contains("validation gLicenseCategory!gcCode: Cannot find updating code.", Shell.Messages);
			Assert.False(Stored("J3GONE"));
		}
	}
}
