/*
 * Each test drives the license information change screen through a scripted session. It opens
 * LicenseChangeAPInfoApplet on a license key, types control values and fires the save event, then
 * checks the shell's active window and the stored rows. A save that passes validation closes the
 * window and writes the license row. A refused save reports each failing control through
 * Shell.Messages and leaves the stored row as it was.
 */
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J13: change a license's business information.</summary>
	public class ChangeInformationTests
	{
		/// <summary>
		/// Reads the license straight from the data store, so the asserts see what was saved rather
		/// than what the window shows; Single throws if the key is missing or appears twice.
		/// </summary>
		static DataRow License(int key) { return DataStore.Current.Select("LicenseApplication", null).Single(r => (int)r["LicenseKey"] == key); }

		[Fact]
		public void SavesTheNewInformationAndLicenseeAndCloses()
		{
			Session.Start();
			Session.Open("LicenseChangeAPInfoApplet", 1901);
			Session.Set("ebBusinessName", "Main Street Books and Cafe");
			Session.Set("ddTypeOfBusiness", "Retail");
			Session.Set("PriorityEditBox", "HIGH");
			Session.Set("ebLicenseCategory", "OFFICE");
			Session.Set("ebContact", "Diaz");
			Session.Fire("OnChangeAPInfoSave");

			Assert.Null(Shell.Active);
			// Skip(5).Take(2) picks the sixth and seventh of the values the closing applet handed
			// back: the success text and the license number.
			Assert.Equal(new object[] { "Successfully changed the License Information for License #", "BL-91901" }, Shell.Returned.Single().Skip(5).Take(2));
			DataRow license = License(1901);
			// The typed "Retail" is stored as type key 1 and the contact "Diaz" as licensee key
			// 57, so the assert compares keys, not the typed text.
			Assert.Equal(new object[] { "Main Street Books and Cafe", 1, "HIGH", "OFFICE", 57 },
				new[] { license["BusinessName"], license["TypeOfBusiness"], license["Priority"], license["LicenseCategory"], license["LicenseeKey"] });
		}

		[Fact]
		public void ANewLicenseeBecomesTheLicenseeApplicantToo()
		{
			Session.Start();
			Session.Open("LicenseChangeAPInfoApplet", 1401);          // licensee Hill
			Session.Set("ebContact", "Ito");
			Session.Fire("OnChangeAPInfoSave");
			Assert.Null(Shell.Active);
			DataRow licensee = DataStore.Current.Select("LicenseContact", null).Single(r => (int)r["LicenseKey"] == 1401 && (bool)r["IsLicensee"]);
			// The license's LicenseeKey and the contact row flagged IsLicensee must both point to
			// the new contact, 1402.
			Assert.Equal(new object[] { 1402, 1402 }, new[] { License(1401)["LicenseeKey"], licensee["ContactKey"] });
		}

		[Fact]
		public void ACategoryOfAnotherTypeOrAMissingMandatoryTypeOfBusinessOrLicenseeSavesNothing()
		{
			Session.Start();
			Session.Open("LicenseChangeAPInfoApplet", 1901);
			Session.Set("ebBusinessName", "Not saved");
			Session.Set("ebLicenseCategory", "REST");
			Session.Fire("OnChangeAPInfoSave");
			Assert.Contains("validation ebLicenseCategory: Invalid License Category", Shell.Messages);
			Assert.Equal("Main Street Books", License(1901)["BusinessName"]);

			// License 1902 is saved without a type of business, so the required check fails and
			// the window stays open.
			Session.Start();
			Session.Open("LicenseChangeAPInfoApplet", 1902);
			Session.Fire("OnChangeAPInfoSave");
			Assert.Contains("validation ddTypeOfBusiness: Required field", Shell.Messages);
			Assert.NotNull(Shell.Active);

			Session.Start();
			Session.Open("LicenseChangeAPInfoApplet", 1402);          // licensee Hill
			Session.Set("ebContact", "");
			Session.Fire("OnChangeAPInfoSave");
			Assert.Contains("validation ebContact: Contact is required", Shell.Messages);
			// The emptied contact is refused and license 1402 keeps its licensee 1401.
			Assert.Equal(1401, License(1402)["LicenseeKey"]);
		}
	}
}
