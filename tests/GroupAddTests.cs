/*
 * Drives the group-add screen through the test session and checks the licences it creates in the
 * data store. Each test opens the screen on a source licence key with Open, sets fields and fires
 * rules by name through Session and Shell, and then calls Create. Create fires the create rule and
 * reloads every licence whose key the screen handed back. After each step, Shell.Returned,
 * Shell.Messages and Shell.Active show what the screen returned, what it said, and whether it
 * closed. Tick sets a check box and fires its rule in one step.
 */
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J25: group add, licenses copied from a source license, one per site or N copies.</summary>
	public class GroupAddTests
	{
		/// <summary>Opens the group add of the source licence as the start-license screen does.</summary>
		static void Open(int source)
		{
			Session.Start();
			// The applet is named by its type name as a string. The source licence key goes in
			// second, and the last two arguments are the same for every test here.
			Session.Open("LicenseBulkAddApplet", source, null, false);
		}

		/// <summary>Ticks a check box, which fires its rule.</summary>
		static void Tick(string box)
		{
			Session.Set(box, true);
			// The value is set before the rule fires, so the rule sees the box already ticked; the
			// box name is passed as the rule's argument.
			Shell.Fire("OnSelectCheckBox", box);
		}

		/// <summary>Creates the group and gives the licences handed back to the caller.</summary>
		static List<LicenseApplication> Create()
		{
			// Messages are not checked here. If the create is refused, nothing is returned, and
			// Single on the next line throws because it expects exactly one returned array.
			Session.Fire("OnCreateApplicationGroup");
			object[] back = Shell.Returned.Single();
			// The first element names the kind of record; every element after it is a licence key.
			Assert.Equal("License", back[0]);
			return back.Skip(1).Select(k =>
			{
				// Each key is cast to int, so a key returned as any other type makes the cast
				// throw InvalidCastException.
				LicenseApplication license = new LicenseApplication { LicenseKey = (int)k };
				// Each licence is loaded from the store by its key, so the assertions read what
				// was saved.
				license.LoadByKey();
				return license;
			}).ToList();
		}

		/// <summary>
		/// Applicant contact keys are sorted ascending, so the comparison does not depend on link
		/// order; links to 1402 and 1401 give { 1401, 1402 }.
		/// </summary>
		static int[] ContactsOf(LicenseApplication license) { return license.LicenseContacts.Cast<ILicenseContact>().Select(c => c.Contact.ContactKey).OrderBy(k => k).ToArray(); }

		/// <summary>
		/// Counts every LicenseApplication row with no filter. A test reads it before and after a
		/// refused attempt to show that nothing was saved.
		/// </summary>
		static int Licenses { get { return DataStore.Current.Select("LicenseApplication", null).Length; } }

		[Fact]
		public void CreatesThreeAdvancedCopiesOfTheSourceAndHandsThemBack()
		{
			Open(1401);
			// With CopyPrimarySite each copy takes the source's own address, which is why the loop
			// expects address key 1401.
			Session.Set("ddbSite", "CopyPrimarySite");
			Session.Fire("OnSelectSiteRule");
			Session.Set("ebNumberToCreate", "3");
			Tick("cbLicData");
			Tick("cbApplicants");
			List<LicenseApplication> copies = Create();

			// A null active applet means the group-add screen closed after creating.
			Assert.Null(Shell.Active);
			Assert.Contains("message box (Information): Successfully created 3 GENBUS license application(s).", Shell.Messages);
			// Three distinct numbers show that each copy got its own licence number.
			Assert.Equal(3, copies.Select(c => c.LicenseNumber).Distinct().Count());
			foreach (LicenseApplication copy in copies)
			{
				// With cbLicData ticked, each copy carries the source's type, priority, category
				// and comments; with cbApplicants ticked, it carries both contacts.
				Assert.Equal(new object[] { "GENBUS", "HIGH", "RETAIL", "Books and stationery", 1401 },
					new object[] { copy.LicenseType.LicenseType, copy.Priority.Code, copy.LicenseCategory.Code, copy.Comments, copy.Address.AddressKey });
				Assert.Equal(new[] { 1401, 1402 }, ContactsOf(copy));
				Assert.Equal("ISSUED", copy.ProcessState.Code);
			}
		}

		[Fact]
		public void TheStartLicenseScreenListsEveryLicenseOfTheGroup()
		{
			// Builds and saves a GENBUS licence on the start-license screen, then opens group add
			// from it and asks for two copies without choosing a site rule.
			Session.Start();
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", "GENBUS");
			Session.Fire("OnLicenseTypeChange");
			Session.Set("ebAddress", "300 PINE");
			Session.Fire("OnValidateTabPage", "tpgApplApplicants");
			Session.Set("ebContact", "Hill");
			Session.Fire("OnValidateTabPage", "tpgApplJobDescription");
			Session.Fire("OnSaveClick");
			Session.Fire("OnGroupAdd");
			Assert.IsType<LicenseBulkAddApplet>(Shell.Active);
			Session.Set("ebNumberToCreate", "2");
			Session.Fire("OnCreateApplicationGroup");

			// Creating returns to the start-license screen, whose grid lists the new numbers
			// BL-00002 and BL-00003 in that order.
			Assert.IsType<BusinessLicenseApplet>(Shell.Active);
			Assert.Equal(new[] { "BL-00002", "BL-00003" }, Session.Grid("gdLicenseApplication").Rows.Select(r => r.Cells["LicenseNumber"].Value).ToArray());
		}

		[Fact]
		public void OneLicensePerSiteEnteredWhateverTheNumberTyped()
		{
			Open(1401);
			// The count 5 is typed before EnterPrimarySites is chosen. The entered sites then
			// decide how many licences are made: two sites give two, not five.
			Session.Set("ebNumberToCreate", "5");
			Session.Set("ddbSite", "EnterPrimarySites");
			Session.Fire("OnSelectSiteRule");
			foreach (string site in new[] { "310 PINE", "320 PINE" })
			{
				// For each street a site row is added, its address typed, and the site selected,
				// in that order.
				Session.Fire("OnSitePropAdd");
				Session.Set("ebAddress", site);
				Session.Fire("OnSiteSelect");
			}
			List<LicenseApplication> copies = Create();
			// Copies come back in the order the sites were entered, with address keys 1402 and
			// 1403.
			Assert.Equal(new[] { 1402, 1403 }, copies.Select(c => c.Address.AddressKey).ToArray());
			// cbLicData is not ticked in this test, so every copy's priority is empty.
			Assert.All(copies, c => Assert.Equal("", c.Priority.Code));
		}

		[Fact]
		public void AnUnknownTypeOrNoNumberCreatesNothing()
		{
			Open(1401);
			// The count is taken once, before both refused attempts, so the final comparison
			// covers both.
			int before = Licenses;
			Session.Set("ebNumberToCreate", "0");
			// A count of zero with no sites entered is refused with an information message.
			Session.Fire("OnCreateApplicationGroup");
			Assert.Contains("message box (Information): Enter the sites of the new licenses, or how many licenses to create.", Shell.Messages);
			Session.Set("ebNumberToCreate", "2");
			Session.Set("ebLicType", "NOSUCHTYPE");
			// A valid count with an unknown type is refused as a validation on ebLicType. The
			// screen stays open, so Active is not null.
			Session.Fire("OnCreateApplicationGroup");
			Assert.Contains("validation ebLicType: Invalid License Type", Shell.Messages);
			Assert.NotNull(Shell.Active);
			Assert.Equal(before, Licenses);
		}

		[Fact]
		public void CopiesLinkedToTheSourceGetOnlyTheSourcesOwnLinksAndDetailValuesOnlyWhenTicked()
		{
			Open(1401);
			Session.Set("ebNumberToCreate", "3");
			// With both link boxes ticked, each of the three copies gets exactly BL-91401 from
			// Links with true, and nothing from Links with false.
			Tick("cbCreateLink");
			Tick("cbParentChild");
			foreach (LicenseApplication copy in Create())
			{
				Assert.Equal(new[] { "BL-91401" }, ParentChildTests.Links(copy.LicenseKey, true));
				Assert.Empty(ParentChildTests.Links(copy.LicenseKey, false));
			}

			Open(901);                                                 // Fire safety "Kitchen and shop"; copy details not ticked
			Session.Set("ebNumberToCreate", "1");
			LicenseApplication plain = Create().Single();
			// The details box is not ticked, so both of the copy's detail rows have empty
			// comments; a null comment is read as empty through the ?? fallback.
			Assert.Equal(new[] { "", "" }, plain.LicenseDetails.Cast<LicenseDetail>().Select(d => d.Comments ?? "").ToArray());
		}

		[Fact]
		public void CopiesWhatIsTickedAndFitsTheNewType()
		{
			// GENFOOD copies of a GENBUS licence: RETAIL is no GENFOOD category; no applicants ticked
			Open(1401);
			Session.Set("ebNumberToCreate", "1");
			Session.Set("ebLicType", "GENFOOD");
			Tick("cbLicData");
			Tick("cbAssociated");
			Tick("cbCreateLink");
			// The capacity is typed after cbCreateLink is ticked. It comes back as the Capacity
			// code of the copy's link whose parent is licence 1401.
			Session.Set("ebCapacity", "Branch");
			LicenseApplication copy = Create().Single();
			// The category comes out empty because RETAIL does not fit GENFOOD, while the priority
			// HIGH still copies.
			Assert.Equal(new object[] { "GENFOOD", "HIGH", "", 1401 }, new object[] { copy.LicenseType.LicenseType, copy.Priority.Code, copy.LicenseCategory.Code, copy.Address.AddressKey });
			Assert.Empty(ContactsOf(copy));
			// cbAssociated copies the source's associated site, whose address key is 1403.
			Assert.Equal(new[] { 1403 }, copy.AssociatedSites.Cast<IAssociatedProperty>().Select(s => s.Address.AddressKey).ToArray());
			Assert.Equal("Branch", copy.ParentRelationships.Cast<IParentChildRelationship>().Single(l => l.ParentApplication.LicenseKey == 1401).Capacity.Code);

			// the parent of the source becomes the copy's parent
			Open(1405);
			Session.Set("ebNumberToCreate", "1");
			Tick("cbParentChild");
			copy = Create().Single();
			Assert.Equal(new[] { "BL-91402" }, ParentChildTests.Links(copy.LicenseKey, true));
		}
	}
}
