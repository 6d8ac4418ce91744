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

		static string Text(string control) { return ((System.Web.UI.ITextControl)Shell.Active.FindControl(control)).Text; }

		static bool Enabled(string control) { return ((System.Web.UI.WebControls.WebControl)Shell.Active.FindControl(control)).Enabled; }

		/// <summary>Opens Start License and types a license type, as the user does.</summary>
		static void Start(string type)
		{
			Session.Start();
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", type);
			Session.Fire("OnLicenseTypeChange");
		}

		/// <summary>The primary site and the licensee, each confirmed by leaving its tab.</summary>
		static void SiteAndLicensee(string address, string contact)
		{
			Session.Set("ebAddress", address);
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
			Session.Fire("OnApplicantRowAdd");
			Assert.IsType<LicenseApplicantEditApplet>(Shell.Active);
			Session.Set("ebContact", "Diaz");
			Session.Set("ddbApplicantType", "OtherContact");
			Session.Fire("OnLicApplicantEditSave");
			Session.Set("ebBusinessName", "Acme Bakery");
			Session.Fire("OnSaveClick");

			Assert.Equal("License application saved: BL-00001", Text("ttTitle"));
			DataRow license = Rows("LicenseApplication").Single();
			Assert.Equal(new object[] { "BL-00001", 2, 2, "NEW", 101, 55, "Acme Bakery" },
				new[] { license["LicenseNumber"], license["LicenseTypeKey"], license["ProcessStateKey"], license["BusinessLicenseStatus"], license["AddressKey"], license["LicenseeKey"], license["BusinessName"] });
			Assert.Equal(new[] { 55, 57 }, Rows("LicenseContact").Select(r => (int)r["ContactKey"]).OrderBy(k => k));
			Assert.Equal(201, Rows("AssociatedProperty").Single()["ParcelKey"]);
			DataRow log = Rows("StatusLog").Single();
			Assert.Equal(new object[] { license["LicenseKey"], 2, "NEW" }, new[] { log["LicenseKey"], log["ProcessStateKey"], log["BusinessLicenseStatus"] });

			Session.Fire("NewAppSameInfo");
			Session.Fire("OnValidateTabPage", "tpgApplJobDescription");
			Session.Fire("OnSaveClick");
			Assert.Equal("License application saved: BL-00002", Text("ttTitle"));
			Assert.Equal(4, Rows("LicenseContact").Length);
		}

		[Fact]
		public void AnExpiredTypeOrOneWithoutAccessKeepsSaveDisabled()
		{
			Start("GENOLD");
			Assert.Contains("validation ebLicenseType: Expired License Type", Shell.Messages);
			Assert.False(Enabled("btnSave"));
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
			Assert.IsType<StartLicErrorsApplet>(Shell.Active);
			GridState.GridRow error = Session.Grid("gdErrors").Rows.Single();
			Assert.Equal(new object[] { "Constraint", "Business Name is required" }, new[] { error.Cells["colError"].Value, error.Cells["colDescription"].Value });
			Assert.Empty(Rows("LicenseApplication"));
		}

		[Fact]
		public void StartDetailsOfTheTypeAreSavedWithTheLicense()
		{
			Start("GENFOOD");
			SiteAndLicensee("102", "Cole");
			Session.Set("ebBusinessName", "Corner Cafe");
			Session.Fire("OnSaveClick");
			Assert.Equal(2, Rows("LicenseDetail").Single()["LicenseDetailTypeKey"]);
			Assert.Equal(4, Rows("LicenseApplication").Single()["ProcessStateKey"]);
		}

		[Fact]
		public void WithoutAnInitialMilestoneOrNumberSetupNothingIsSaved()
		{
			Session.Start("supervisor");
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", "CONTR");
			Session.Fire("OnLicenseTypeChange");
			Session.Fire("OnSaveClick");
			Assert.Contains(Shell.Messages, m => m.Contains("License Create - Initial Milestone Failed: License type CONTR has no initial milestone"));

			Shell.Messages.Clear();
			Rows("NumberSetup").Single().Delete();
			Session.Set("ebLicenseType", "GENBUS");
			Session.Fire("OnLicenseTypeChange");
			Session.Fire("OnSaveClick");
			Assert.Contains(Shell.Messages, m => m.Contains("License numbers are not set up"));
			Assert.Empty(Rows("LicenseApplication"));
			Assert.Empty(Rows("StatusLog"));
		}
	}
}
