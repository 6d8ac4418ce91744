/*
 * Checks the Start License applet: typing a licence type, confirming the site and licensee by
 * leaving tabs, adding applicants and saving, then reading back the licence, its contacts,
 * property, details and status log from the DataStore. Start and SiteAndLicensee replay the order
 * of events a user produces, and each test begins from a freshly opened data file through
 * Session.Start. Saved licences are found by their number text, and RowsOf narrows each child
 * table to that licence's key.
 */
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J2: start a business license application and save it.</summary>
	public class StartLicenseTests
	{
		static DataRow[] Rows(string table) { return DataStore.Current.Select(table, null); }

		/// <summary>The rows of <paramref name="table"/> that belong to the licence of that number (other jobs' licences are in the data file too).</summary>
		static DataRow[] RowsOf(string table, string number)
		{
			// SingleOrDefault gives null when the number was never saved, and RowsOf then returns
			// an empty array instead of throwing; two licences with the same number would throw.
			DataRow license = Rows("LicenseApplication").SingleOrDefault(r => (string)r["LicenseNumber"] == number);
			return license == null ? new DataRow[0] : Rows(table).Where(r => Equals(r["LicenseKey"], license["LicenseKey"])).ToArray();
		}

		static bool Saved(string number) { return Rows("LicenseApplication").Any(r => (string)r["LicenseNumber"] == number); }

		static string Text(string control) { return ((System.Web.UI.ITextControl)Shell.Active.FindControl(control)).Text; }

		static bool Enabled(string control) { return ((System.Web.UI.WebControls.WebControl)Shell.Active.FindControl(control)).Enabled; }

		/// <summary>Opens Start License and types a license type, as the user does.</summary>
		static void Start(string type)
		{
			Session.Start();
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", type);
			// The type is typed before OnLicenseTypeChange fires, so Save's enabled state reflects
			// that type, as the tests then assert.
			Session.Fire("OnLicenseTypeChange");
		}

		/// <summary>The primary site and the licensee, each confirmed by leaving its tab.</summary>
		static void SiteAndLicensee(string address, string contact)
		{
			Session.Set("ebAddress", address);
			// Order matters: each value is typed before the tab change that confirms it.
			Session.Fire("OnValidateTabPage", "tpgApplApplicants");
			Session.Set("ebContact", contact);
			Session.Fire("OnValidateTabPage", "tpgApplJobDescription");
		}

		[Fact]
		public void SavesALicenseWithItsSiteApplicantsStatusAndNumber()
		{
			Start("GENBUS");
			Assert.True(Enabled("btnSave"));
			SiteAndLicensee("100 MAIN", "Baker");
			// OnApplicantRowAdd opens a separate edit applet; its save adds the second contact,
			// which is why two contact keys are expected below.
			Session.Fire("OnApplicantRowAdd");
			Assert.IsType<LicenseApplicantEditApplet>(Shell.Active);
			Session.Set("ebContact", "Diaz");
			Session.Set("ddbApplicantType", "OtherContact");
			Session.Fire("OnLicApplicantEditSave");
			Session.Set("ebBusinessName", "Acme Bakery");
			Session.Fire("OnSaveClick");

			// The first save takes BL-00001 from the number setup and the next save takes
			// BL-00002.
			Assert.Equal("License application saved: BL-00001", Text("ttTitle"));
			DataRow license = Rows("LicenseApplication").Single(r => (string)r["LicenseNumber"] == "BL-00001");
			Assert.Equal(new object[] { 2, 2, "NEW", 101, 55, "Acme Bakery" },
				new[] { license["LicenseTypeKey"], license["ProcessStateKey"], license["BusinessLicenseStatus"], license["AddressKey"], license["LicenseeKey"], license["BusinessName"] });
			Assert.Equal(new[] { 55, 57 }, RowsOf("LicenseContact", "BL-00001").Select(r => (int)r["ContactKey"]).OrderBy(k => k));
			Assert.Equal(201, RowsOf("AssociatedProperty", "BL-00001").Single()["ParcelKey"]);
			DataRow log = RowsOf("StatusLog", "BL-00001").Single();
			Assert.Equal(new object[] { 2, "NEW" }, new[] { log["ProcessStateKey"], log["BusinessLicenseStatus"] });

			// NewAppSameInfo starts a new application from the current input, so only the job
			// description tab is confirmed again before the second save, and both contacts come
			// along.
			Session.Fire("NewAppSameInfo");
			Session.Fire("OnValidateTabPage", "tpgApplJobDescription");
			Session.Fire("OnSaveClick");
			Assert.Equal("License application saved: BL-00002", Text("ttTitle"));
			Assert.Equal(2, RowsOf("LicenseContact", "BL-00002").Length);
		}

		[Fact]
		public void AnExpiredTypeOrOneWithoutAccessKeepsSaveDisabled()
		{
			// GENOLD is expired, so the type change alone keeps Save disabled.
			Start("GENOLD");
			Assert.Contains("validation ebLicenseType: Expired License Type", Shell.Messages);
			Assert.False(Enabled("btnSave"));
			// Messages are cleared so the next Contains sees only the messages from the LIQUOR
			// change.
			Shell.Messages.Clear();
			Session.Set("ebLicenseType", "LIQUOR");
			Session.Fire("OnLicenseTypeChange");
			Assert.Contains("validation ebLicenseType: User does not have access rights to this license type", Shell.Messages);
			Assert.False(Enabled("btnSave"));
		}

		[Fact]
		public void ARequiredBusinessNameListsTheErrorAndSavesNothing()
		{
			Start("GENFOOD");
			SiteAndLicensee("102", "Cole");
			Session.Fire("OnSaveClick");
			// A failed save opens the error applet, which lists each error with its kind and text.
			Assert.IsType<StartLicErrorsApplet>(Shell.Active);
			GridState.GridRow error = Session.Grid("gdErrors").Rows.Single();
			Assert.Equal(new object[] { "Constraint", "Business Name is required" }, new[] { error.Cells["colError"].Value, error.Cells["colDescription"].Value });
			// BL-00001 would be the first number issued, so its absence shows that nothing was
			// saved.
			Assert.False(Saved("BL-00001"));
		}

		[Fact]
		public void StartDetailsOfTheTypeAreSavedWithTheLicense()
		{
			Start("GENFOOD");
			SiteAndLicensee("102", "Cole");
			Session.Set("ebBusinessName", "Corner Cafe");
			Session.Fire("OnSaveClick");
			// GENFOOD's start details and initial milestone are stored with the licence, and that
			// milestone differs from GENBUS's.
			Assert.Equal(2, RowsOf("LicenseDetail", "BL-00001").Single()["LicenseDetailTypeKey"]);
			Assert.Equal(4, Rows("LicenseApplication").Single(r => (string)r["LicenseNumber"] == "BL-00001")["ProcessStateKey"]);
		}

		[Fact]
		public void WithoutAnInitialMilestoneOrNumberSetupNothingIsSaved()
		{
			Session.Start("supervisor");
			// Counts are taken before both attempts so the final asserts prove neither failed save
			// added a licence or a log row.
			int licenses = Rows("LicenseApplication").Length, logs = Rows("StatusLog").Length;
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", "CONTR");
			Session.Fire("OnLicenseTypeChange");
			Session.Fire("OnSaveClick");
			Assert.Contains(Shell.Messages, m => m.Contains("License Create - Initial Milestone Failed: License type CONTR has no initial milestone"));

			Shell.Messages.Clear();
			// Deleting every NumberSetup row makes GENBUS, which does have an initial milestone,
			// fail at number assignment instead.
			foreach (DataRow setup in Rows("NumberSetup")) setup.Delete();
			Session.Set("ebLicenseType", "GENBUS");
			Session.Fire("OnLicenseTypeChange");
			Session.Fire("OnSaveClick");
			Assert.Contains(Shell.Messages, m => m.Contains("License numbers are not set up"));
			Assert.Equal(licenses, Rows("LicenseApplication").Length);
			Assert.Equal(logs, Rows("StatusLog").Length);
		}
	}
}
