/*
 * Drives the licence change applets through the Session and Shell test harness and checks the
 * results in DataStore.Current, the store the applets write to. Seeded reads licence rows back by
 * LicenseKey so each test can compare stored contacts, licensee and associated sites after an
 * event. ChangeApplicantsTests and ChangeSitesTests each open their applet with a local Open
 * helper that first calls Session.Start, then set controls and fire events. In the Replace and
 * Remove test the applet is opened a second time without a new Session.Start, so the Remove step
 * runs on what the Replace step saved.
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
	/// <summary>The seeded licences BL-91101 (key 1100) .. BL-91104 (key 1103) of the data file.</summary>
	static class Seeded
	{
		/// <summary>
		/// Keeps the rows of a table whose LicenseKey equals licenseKey; Equals compares the boxed
		/// values, so a row matches only when its column holds an Int32 of that value.
		/// </summary>
		public static DataRow[] RowsOf(string table, int licenseKey)
		{
			return DataStore.Current.Select(table, null).Where(r => Equals(r["LicenseKey"], licenseKey)).ToArray();
		}

		/// <summary>
		/// Sorts the contact keys ascending so a test can compare them to a fixed array whatever
		/// order the store returns rows in; licence 1100 starts as { 1100, 1101 }.
		/// </summary>
		public static int[] Contacts(int licenseKey) { return RowsOf("LicenseContact", licenseKey).Select(r => (int)r["ContactKey"]).OrderBy(k => k).ToArray(); }

		/// <summary>
		/// Single throws unless exactly one LicenseApplication row carries the key, so a missing or
		/// duplicated licence fails the test here.
		/// </summary>
		public static object Licensee(int licenseKey) { return RowsOf("LicenseApplication", licenseKey).Single()["LicenseeKey"]; }

		/// <summary>
		/// Matches a whole message text exactly, not a part of it.
		/// </summary>
		public static bool Shown(string message) { return Shell.Messages.Contains(message); }
	}

	/// <summary>J11: change a license's applicants and licensee, for one license or several.</summary>
	public class ChangeApplicantsTests
	{
		/// <summary>
		/// The third argument is passed to Session.Open as given; the multi-licence tests call
		/// Session.Open directly with an ArrayList of keys instead.
		/// </summary>
		static void Open(object key)
		{
			Session.Start();
			Session.Open("LicenseChangeApplicantsApplet", key, "LICENSEAPPLICATIONVIEWER");
		}

		[Fact]
		public void AddsAnApplicantToOneLicense()
		{
			Open(1100);
			Session.Fire("OnApplicantRowAdd");
			Assert.Equal("License Applicant", Shell.Active.Title);
			// The contact is entered by last name; Halvorsen resolves to contact key 1102, so the
			// expected set grows from { 1100, 1101 } to { 1100, 1101, 1102 }.
			Session.Set("ebContact", "Halvorsen");
			Session.Set("ddbApplicantType", "OtherContact");
			Session.Fire("OnLicApplicantEditSave");

			Assert.Equal(new[] { 1100, 1101, 1102 }, Seeded.Contacts(1100));
			Assert.Contains(Session.Grid("gApplicants").Rows, r => (string)r.Cells["Contact.LastName"].Value == "Halvorsen");
		}

		[Fact]
		public void ChangesSeveralLicensesAndListsTheFailedOnes()
		{
			Session.Start();
			// Opening with an ArrayList of several keys puts the applet into the mode that
			// OnChangeMultipleApplicants acts on.
			Session.Open("LicenseChangeApplicantsApplet", new ArrayList { 1100, 1101, 1102 });
			Session.Set("ebContact", "Halvorsen");
			Session.Fire("OnChangeMultipleApplicants");

			// After the change the applicants grid lists only the licences that failed, here 1101
			// alone, while 1100 and 1102 both gained contact 1102.
			Assert.Equal(new object[] { 1101 }, Session.Grid("gApplicants").Rows.Select(r => r.Key));
			Assert.Contains(1102, Seeded.Contacts(1100));
			Assert.Contains(1102, Seeded.Contacts(1102));
			// Assert.Single with an expected value checks that 1102 occurs exactly once in licence
			// 1101's contacts, so the failed licence got no duplicate.
			Assert.Single(Seeded.Contacts(1101), 1102);
		}

		[Fact]
		public void TheLicenseeCannotBeDeletedAnotherApplicantCan()
		{
			Open(1100);
			// The grid row key is the contact key as a string; contact 1100 is the licensee of
			// licence 1100, so this delete is refused and the contacts stay { 1100, 1101 }.
			Session.Grid("gApplicants").UserDelete("1100");
			Session.Fire("OnDeleteApplicant");
			Assert.True(Seeded.Shown("message box (Information): No Licensee"));
			Assert.Equal(new[] { 1100, 1101 }, Seeded.Contacts(1100));

			Session.Grid("gApplicants").UserDelete("1101");
			Session.Fire("OnDeleteApplicant");
			Assert.Equal(new[] { 1100 }, Seeded.Contacts(1100));
		}

		[Fact]
		public void ChangingTheLicenseeChangesTheLicensesLicensee()
		{
			Open(1100);
			Session.Set("ebContact", "Halvorsen");
			Session.Fire("OnLicenseeEditSave");

			// The licensee is stored twice, as LicenseeKey on the application and as the one
			// LicenseContact row with IsLicensee set, and both must name contact 1102.
			Assert.Equal(1102, Seeded.Licensee(1100));
			Assert.Equal(1102, Seeded.RowsOf("LicenseContact", 1100).Single(r => (bool)r["IsLicensee"])["ContactKey"]);
		}

		[Fact]
		public void ReplaceMakesANewLicenseeRemoveKeepsTheLicensee()
		{
			Session.Start();
			Session.Open("LicenseChangeApplicantsApplet", new ArrayList { 1101, 1102 });
			// Grisholm is contact 1101; with Replace both licences get that contact as licensee,
			// and licence 1101's contacts become { 1101, 1102 }.
			Session.Set("ddbChangeType", "Replace");
			Session.Set("ebContact", "Grisholm");
			Session.Fire("OnChangeMultipleApplicants");
			Assert.Equal(new object[] { 1101, 1101 }, new[] { Seeded.Licensee(1101), Seeded.Licensee(1102) });
			Assert.Equal(new[] { 1101, 1102 }, Seeded.Contacts(1101));

			// Runs on what Replace just saved: removing Grisholm lists both licences as failed,
			// and licence 1102 still holds contact 1101, the licensee Replace set.
			Session.Open("LicenseChangeApplicantsApplet", new ArrayList { 1101, 1102 });
			Session.Set("ddbChangeType", "Remove");
			Session.Set("ebContact", "Grisholm");
			Session.Fire("OnChangeMultipleApplicants");
			Assert.Equal(new object[] { 1101, 1102 }, Session.Grid("gApplicants").Rows.Select(r => r.Key));
			Assert.Equal(new[] { 1101 }, Seeded.Contacts(1102));
		}

		[Fact]
		public void TheApplicantsConstraintOfTheMilestoneLocksTheGrid()
		{
			// Licence 1103 opens with the applicants grid disabled and licence 1100 with it
			// enabled; the cast to Grid reads the control's Enabled flag.
			Open(1103);
			Assert.False(((Grid)Shell.Active.FindControl("gApplicants")).Enabled);
			Open(1100);
			Assert.True(((Grid)Shell.Active.FindControl("gApplicants")).Enabled);
		}
	}

	/// <summary>J12: change a license's primary and associated sites; pick a site.</summary>
	public class ChangeSitesTests
	{
		static void Open(int key)
		{
			Session.Start();
			Session.Open("LicenseChangeSitePropertyApplet", key);
		}

		/// <summary>Opens the select applet from the associated sites grid and picks a parcel or an address.</summary>
		static void Pick(string siteType, string entry)
		{
			// Any siteType other than "parcel" is typed into ebAddress, so a property site cannot
			// be picked with this helper and the property test fires the same events by hand with
			// ebPropertyID; the type is set and its rule fired before the entry is typed.
			Session.Fire("OnAssocPropAdd");
			Assert.IsType<LicenseAssociatedPropertySelectApplet>(Shell.Active);
			Session.Set("ddbSiteType", siteType);
			Session.Fire("OnSelectSiteTypeRule");
			Session.Set(siteType == "parcel" ? "ebParcelID" : "ebAddress", entry);
			Session.Fire("OnSiteSelect");
		}

		[Fact]
		public void ChangesThePrimaryAndAssociatedSites()
		{
			Open(1100);
			// The primary site is changed by typing an address on the main applet; the new address
			// brings its parcel in as a linked associated row.
			Session.Set("ebAddress", "1101 ELM");
			Pick("parcel", "P-91103");
			Session.Grid("grAssocProp").UserDelete("1101");
			Session.Fire("OnAssocPropDelete");
			Session.Fire("OnLicenseChangeSitePropertySave");

			// Saving closes the applet, so none is active; the one returned value carries, from
			// index 5 on, the success text, the licence number, an empty string and the viewer
			// type name.
			Assert.Null(Shell.Active);
			Assert.Equal(new object[] { "Successfully changed sites for License #", "BL-91101", "", "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet" },
				Shell.Returned.Single().Skip(5).Take(4));
			Assert.Equal(1101, Seeded.RowsOf("LicenseApplication", 1100).Single()["AddressKey"]);
			// Each associated row reads as "ParcelKey isLinkedLocation": the picked parcel P-91103
			// is key 1103 and not linked, and the new address's parcel 1101 is linked.
			Assert.Equal(new object[] { "1103 False", "1101 True" },
				Seeded.RowsOf("AssociatedProperty", 1100).Select(r => r["ParcelKey"] + " " + r["isLinkedLocation"]));
		}

		[Fact]
		public void AnAssociatedSiteMustDifferFromThePrimaryAndBeGiven()
		{
			Open(1100);
			// An empty address fails with the type's "is required" validation, and so does the
			// unknown parcel P-99999 below, so one text covers both a missing and an unmatched
			// entry.
			Pick("address", "");
			Assert.True(Seeded.Shown("validation ddbSiteType: Address is required"));
			Session.Set("ebAddress", "1100 ELM");
			Session.Fire("OnSiteSelect");
			Assert.True(Seeded.Shown("message box (Information): The site is the primary site of this license."));
			// Entering the licence's own primary address is refused with a message, and the grid
			// still holds only its seeded row 1101.
			Assert.Equal(new object[] { 1101 }, Session.Grid("grAssocProp").Rows.Select(r => r.Key));
			Pick("parcel", "P-99999");
			Assert.True(Seeded.Shown("validation ddbSiteType: Parcel is required"));
		}

		[Fact]
		public void APropertySiteIsAddedOrChangedAndAnUnknownPropertyIsRefused()
		{
			Open(1100);
			Session.Fire("OnAssocPropAdd");
			Session.Set("ddbSiteType", "property");
			Session.Fire("OnSelectSiteTypeRule");
			Session.Set("ebPropertyID", "PR-NOSUCH");
			Session.Fire("OnSiteSelect");
			Assert.True(Seeded.Shown("validation ddbSiteType: Property is required"));
			Session.Set("ebPropertyID", "PR-91000");
			Session.Fire("OnSiteSelect");
			Session.Fire("OnLicenseChangeSitePropertySave");
			Assert.Contains(1000, Seeded.RowsOf("AssociatedProperty", 1100).Select(r => r["PropertyKey"]));

			Open(1003);                                                // its site: the property PR-91000
			Assert.Equal("PR-91000", Session.Grid("grAssocProp").Rows.Single().Cells["gcAssocProperty"].Value);
			// The second argument is the grid row key to change; the select applet opens prefilled
			// with that row's current property.
			Session.Fire("OnAssocPropChange", 1002);
			Assert.Equal("PR-91000", Shell.Active.GetControlValue("ebPropertyID"));
			Session.Set("ebPropertyID", "PR-91001");
			Session.Fire("OnSiteSelect");
			Session.Fire("OnLicenseChangeSitePropertySave");
			Assert.Contains(1001, Seeded.RowsOf("AssociatedProperty", 1003).Select(r => r["PropertyKey"]));
		}

		[Fact]
		public void ASiteChangeKeepsTheParcelOfTheAddressAndAnAssociatedAddressBesideThePrimary()
		{
			Open(1001);                                                // its linked parcel P-91000, of its address
			// Saving with no edits must still succeed and keep the linked parcel row of the
			// address, key 1000.
			Assert.True(Session.Fire("OnLicenseChangeSitePropertySave").IsSuccess);
			Assert.Equal(new object[] { 1000 }, Seeded.RowsOf("AssociatedProperty", 1001).Select(r => r["ParcelKey"]));
			Open(19010);                                               // an associated address, a parcel and a property
			Session.Fire("OnAssocPropChange", 19002);
			Session.Set("ebPropertyID", "PR-91001");
			Session.Fire("OnSiteSelect");
			Assert.True(Session.Fire("OnLicenseChangeSitePropertySave").IsSuccess);
			Assert.Contains(1001, Seeded.RowsOf("AssociatedProperty", 19010).Select(r => r["PropertyKey"]));
		}

		[Fact]
		public void TheAssociatedSiteConstraintNeedsASite()
		{
			Open(1103);
			// With no associated site the save fails and its result carries this code instead of
			// success; after picking parcel P-91103 the save goes through and leaves one row with
			// parcel key 1103.
			Assert.Equal(2290975L, Session.Fire("OnLicenseChangeSitePropertySave").Code);
			Pick("parcel", "P-91103");
			Assert.True(Session.Fire("OnLicenseChangeSitePropertySave").IsSuccess);
			Assert.Equal(1103, Seeded.RowsOf("AssociatedProperty", 1103).Single()["ParcelKey"]);
		}
	}
}
