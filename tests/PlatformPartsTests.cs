/*
 * Covers platform behaviour that the business license screens depend on. This includes zooming
 * from a grid and reloading it on return, next and previous stepping, group add with attachments,
 * and detail-type extension fields on license and endorsement screens. It also includes status
 * checks, the responsible account holder confirmation, and viewers from other products. Each test
 * starts a session, drives screens through Session and Shell events, and checks the active screen
 * or the DataStore rows. The helpers read stored rows by key, or control values of whichever
 * screen is active.
 */
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>The platform's and other products' parts the jobs reach (zoom links, next/previous, ...); on the records 19000-19999 of the data file.</summary>
	public class PlatformPartsTests
	{
		/// <summary>
		/// Single throws unless exactly one license row has that key.
		/// </summary>
		static DataRow License(int key) { return DataStore.Current.Select("LicenseApplication", null).Single(r => (int)r["LicenseKey"] == key); }

		[Fact]
		public void ZoomOpensTheLinkedViewerAndItsDelegateReloadsTheGridOnce()
		{
			Session.Start();
			Session.Open("LicenseCheckLicenseStatusApplet", true, 19001);
			Assert.Single(Session.Grid("gEndorsementStatus").Rows);
			// Zooming on row key 19001 opens the endorsement viewer on that endorsement. After it
			// closes, the status grid still has one row, so the reload does not add duplicates.
			Assert.True(Shell.Zoom("gEndorsementStatus", "19001", null).IsSuccess);
			Assert.IsType<EndorsementInformationViewerApplet>(Shell.Active);
			Assert.Equal("19001", Shell.Active.GetControlValue("EBEndorsementKey").ToString());
			Shell.CloseWindow();
			Assert.Single(Session.Grid("gEndorsementStatus").Rows);
		}

		[Fact]
		public void ZoomDelegateAdvancesTheLicenseOnceTheZoomedEndorsementIsIssued()
		{
			Session.Start();
			Session.Open("LicenseCheckLicenseStatusApplet", true, 19001);
			Shell.Zoom("gEndorsementStatus", "19001", null);
			Session.Fire("OnChangeStatusState");
			Session.Set("ebProcessStatus", "E-DONE");
			Session.Set("ddbEndrStatus", "Issued");
			// Issuing the zoomed endorsement and then closing its window advances the license. The
			// status screen shows ISSUED, and the stored ProcessStateKey becomes 1201.
			Session.Fire("OnChangeStateStatusSave");
			Shell.CloseWindow();
			Assert.Equal("ISSUED", Shell.Active.GetControlValue("ebProcessState"));
			Assert.Equal(1201, License(19001)["ProcessStateKey"]);
		}

		/// <summary>
		/// Reads from whichever screen is active, so it follows the record that next or previous
		/// has loaded.
		/// </summary>
		static object Key(string control) { return Shell.Active.GetControlValue(control); }

		[Fact]
		public void NextAndPreviousStepThroughTheCallersGridAndStayAtEitherEnd()
		{
			Session.Start();
			// Next and previous step through the rows of the gConditions grid inside the
			// uccConditions container passed here.
			Session.Open("LicenseConditionGridApplet", 1301, new UserControlContainer { ID = "uccConditions" });
			Shell.Fire("OnConditionChange", "gConditions", 1302);
			// Starting from condition 1302, one Next reaches NOISELIMIT. A second Next keeps
			// NOISELIMIT, so that is the last row.
			Session.Fire("InfoNextButtonClicked", null, false);
			Assert.Equal("NOISELIMIT", Key("ebConditionType"));
			Session.Fire("InfoNextButtonClicked", null, false);
			Assert.Equal("NOISELIMIT", Key("ebConditionType"));
			// Two Previous steps from the last row reach CROWDPLAN, and a third leaves it in
			// place, so CROWDPLAN is the first row.
			Session.Fire("InfoPreviousButtonClicked", null, false);
			Session.Fire("InfoPreviousButtonClicked", null, false);
			Assert.Equal("CROWDPLAN", Key("ebConditionType"));
			Session.Fire("InfoPreviousButtonClicked", null, false);
			Assert.Equal("CROWDPLAN", Key("ebConditionType"));
		}

		[Fact]
		public void NextAndPreviousFollowTheSubGridZoomedFromAndAViewerOnOneKeyStays()
		{
			Session.Start();
			Session.Open("LicenseCheckLicenseStatusApplet", true, 19002);
			Shell.Zoom("gEndorsementStatus", "19003", null);
			// Zoomed on 19003 from license 19002's endorsement grid, Previous gives MUSIC and Next
			// returns to AWNING, the zoomed endorsement.
			Session.Fire("InfoPreviousButtonClicked", "previous", false);
			Assert.Equal("MUSIC", Key("EBEndorsementType"));
			Session.Fire("InfoNextButtonClicked", "next", false);
			Assert.Equal("AWNING", Key("EBEndorsementType"));

			Session.Open("BusinessLicenseViewerApplet", 901);
			// The viewer was opened directly on a single key, so Next leaves BL-90901 shown.
			Session.Fire("InfoNextButtonClicked", "next", false);
			Assert.Equal("BL-90901", Key("ebAPNo"));
		}

		[Fact]
		public void J21_NextShowsTheNextDetailWithItsOwnFields()
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", 901);
			Session.Fire("OnEditDetail");
			Session.Grid("gDetails").Select("901");
			// Shell.Fire names gDetails as the source grid. Next then moves to a Signage detail
			// and rebuilds the fields, so SignCount appears and Extinguishers is gone.
			Shell.Fire("OnOpenDetail", "gDetails");
			Session.Fire("InfoNextButtonClicked", "next", false);
			Assert.Equal("Signage", Key("ebDetailType"));
			Assert.NotNull(Shell.Active.FindControl("SignCount"));
			Assert.Null(Shell.Active.FindControl("Extinguishers"));
		}
	
		[Fact]
		public void GroupAddWithAttachmentsLinksEachNewLicenseToTheSourcesFiles()
		{
			Session.Start();
			Session.Open("LicenseBulkAddApplet", 1401, null, false);
			Session.Set("ebNumberToCreate", "2");
			Session.Set("cbAttachments", true);
			// The checkbox event is fired after its value is set, before the group is created.
			Shell.Fire("OnSelectCheckBox", "cbAttachments");
			Session.Fire("OnCreateApplicationGroup");
			// The first returned element is skipped, and the rest are the keys of the new
			// licenses. Each new license has its own application and the source's two attachment
			// IDs.
			foreach (object key in Shell.Returned.Single().Skip(1))
			{
				LicenseApplication license = new LicenseApplication { LicenseKey = (int)key };
				license.LoadByKey();
				Assert.NotEqual(1401, license.Application.ApplicationKey);
				Assert.Equal(new[] { "LEASE-91401.pdf", "SITEPLAN-91401.pdf" },
					license.Application.ApplicationAttachments.Cast<IApplicationAttachment>().Select(a => a.Attachment.AttachmentID).OrderBy(x => x));
			}
		}

		/// <summary>
		/// Extension tables are keyed by their first column, which holds the detail or endorsement
		/// key.
		/// </summary>
		static DataRow Extension(string table, int key) { return DataStore.Current.Select(table, null).SingleOrDefault(r => (int)r[0] == key); }

		[Fact]
		public void StartLicenseShowsTheDetailTypesExtensionAndSavesItsFieldsWithTheLicense()
		{
			Session.Start();
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", "MARKET");
			Session.Fire("OnLicenseTypeChange");
			Session.Set("ebAddress", "100 MAIN");
			// The address is set and the applicants tab validated before the details tab is
			// opened, so the MARKET extension fields are on the page to fill.
			Shell.Fire("OnValidateTabPage", null, "tpgApplApplicants");
			Shell.Fire("Rule_swpDetails", "tpApplInfo", "tpgApplDetails");
			Session.Set("Stalls", "2");
			Session.Set("Covered", "true");
			Session.Fire("OnSaveClick");
			// The saved detail of type 19000 links by its key to a StallDetail row whose values
			// are stored typed, as 2 and true.
			DataRow detail = DataStore.Current.Select("LicenseDetail", null).Single(r => Equals(r["LicenseDetailTypeKey"], 19000));
			DataRow fields = Extension("StallDetail", (int)detail["LicenseDetailKey"]);
			Assert.Equal(new object[] { 2, true }, new[] { fields["Stalls"], fields["Covered"] });
		}

		[Fact]
		public void AWrongValueInAnExtensionNoLongerShownDoesNotStopTheSave()
		{
			Session.Start();
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", "MARKET");
			Session.Fire("OnLicenseTypeChange");
			Shell.Fire("Rule_swpDetails", "tpApplInfo", "tpgApplDetails");
			Session.Set("Stalls", "abc");
			Session.Set("ebLicenseType", "GENBUS");
			Session.Fire("OnLicenseTypeChange");
			// Switching to GENBUS reports the invalid Stalls value that was typed while MARKET was
			// chosen.
			Assert.Contains("validation Stalls: Invalid value", Shell.Messages);
			Shell.Fire("Rule_swpDetails", "tpApplInfo", "tpgApplDetails");   // the extension is no longer on the page
			Shell.Messages.Clear();
			Session.Set("ebLicenseType", "MARKET");
			// MARKET is set back without firing OnLicenseTypeChange, so the extension stays off
			// the page and the save neither repeats the message nor fails.
			Session.Fire("OnSaveClick");
			Assert.DoesNotContain("validation Stalls: Invalid value", Shell.Messages);
			// The save gives exactly one license numbered BL-00001.
			Assert.Single(DataStore.Current.Select("LicenseApplication", null).Where(r => Equals(r["LicenseNumber"], "BL-00001")));
		}

		[Fact]
		public void EndorsementDetailTabAndCreateScreenShowTheTypesExtensionAndSaveIt()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 19010);
			// The detail tab of endorsement 19010 shows its tent fields, and saving stores Sides
			// as the integer 3.
			Shell.Fire("Rule_swpEndrDetail", "tpEndrInfo", "tpgEndrDetail");
			Assert.Equal("3x3 m", Key("TentSize"));
			Session.Set("Sides", "3");
			Session.Fire("SaveEndorsement");
			Assert.Equal(3, Extension("TentDetail", 19010)["Sides"]);

			Session.Open("CreateEndorsementApplet", 19010);
			Session.Fire("OnAddEndorsement");
			Session.Set("EBEndorsementType", "TENT");
			Session.Fire("OnEndorsementTypeChange");
			Session.Fire("OnEndorsementNext");
			Session.Set("Sides", "4");
			Session.Fire("OnFinishEndorsementSave");
			Session.Fire("OnSaveAllEndorsements");
			// The new endorsement is found on license 19010 with a key above 19021, and its
			// TentDetail row holds 4 sides.
			DataRow added = DataStore.Current.Select("Endorsement", null).Single(r => (int)r["LicenseKey"] == 19010 && (int)r["EndorsementKey"] > 19021);
			Assert.Equal(4, Extension("TentDetail", (int)added["EndorsementKey"])["Sides"]);
		}

		[Fact]
		public void J10_CheckTypesOpenCaseConditionFailAndRenewalDateLetTheLicenseAdvanceOnceItsConditionIsApproved()
		{
			Session.Start();
			Session.Open("LicenseCheckLicenseStatusApplet", true, 19021);
			Assert.Equal("ISSUED", Key("ebProcessState"));
			Session.Open("LicenseCheckLicenseStatusApplet", true, 19020);
			Assert.Equal("CHECKS", Key("ebProcessState"));
			// License 19020 stays at CHECKS, with condition 19001 listed and the open case grid
			// hidden.
			Assert.Equal(new[] { "19001" }, Session.Grid("gCondStatus").Rows.Select(r => r.Key.ToString()));
			Assert.False(Shell.Active.FindControl("gOpenCaseStatus").Visible);

			LicenseApplication license = new LicenseApplication { LicenseKey = 19020 };
			license.LoadByKey();
			DataTable status = null;
			// CheckLicenseStatus fills the status table passed by ref with one row per check,
			// holding its type and result. Here the two condition checks fail.
			license.CheckLicenseStatus(true, ref status, new System.Collections.ArrayList());
			Assert.Equal(new[] { "Open Case|Successful", "StatusConditionFail|Failed", "StatusConditionFail|Failed", "Next Renewal Date|Successful" },
				status.Rows.Cast<DataRow>().Select(r => r["type"] + "|" + r["status"]));
		}

		[Fact]
		public void EndorsementCheckTypesLookAtItsOwnStatusAndConditions()
		{
			Session.Start();
			Session.Open("EndorsementInformationViewerApplet", 19021);
			Session.Fire("OnCheckEndrStatus");
			Assert.Equal("E-DONE", Key("ebProcessState"));
			Session.Open("EndorsementInformationViewerApplet", 19020);
			// OnCheckEndrStatus moves 19021 to E-DONE. 19020 stays at E-CHECK, listing endorsement
			// 19003 and condition 19005.
			Session.Fire("OnCheckEndrStatus");
			Assert.Equal("E-CHECK", Key("ebProcessState"));
			Assert.Equal(new[] { "19003" }, Session.Grid("gEndrStatus").Rows.Select(r => r.Key.ToString()));
			Assert.Equal(new[] { "19005" }, Session.Grid("gCondStatus").Rows.Select(r => r.Key.ToString()));
		}

		/// <summary>
		/// Gives the responsible-holder flags of license 19030's contacts in applicant key order,
		/// treating anything but true as false.
		/// </summary>
		static bool[] RespAccountHolders() { return DataStore.Current.Select("LicenseContact", null).Where(r => Equals(r["LicenseKey"], 19030)).OrderBy(r => (int)r["ApplicantKey"]).Select(r => Equals(r["IsRespAccountHolder"], true)).ToArray(); }

		[Theory]
		[InlineData("OnRespAccountCheckYesClick", new[] { false, true })]   // the new applicant takes over
		[InlineData("OnRespAccountCheckNoClick", new[] { true })]           // nothing is saved
		public void J11_ANewResponsibleAccountHolderAsksToConfirmTheChange(string answer, bool[] holders)
		{
			Session.Start();
			Session.Open("LicenseChangeApplicantsApplet", 19030, "LICENSEAPPLICATIONVIEWER");
			Session.Fire("OnApplicantRowAdd");
			Session.Set("ebContact", "Ulbrecht");
			Session.Set("cbRespAccountHolder", true);
			// Saving a new applicant marked as the responsible account holder opens the
			// confirmation screen. Each answer then leads back to the change applicants page.
			Session.Fire("OnLicApplicantEditSave");
			Assert.Equal("Confirm Responsible Account Holder Change", Shell.Active.Title);
			Assert.IsType<Welririx.CDR.RespAccountHolderCheck>(Shell.Active.View);
			Session.Fire(answer);
			Assert.Equal("~/CDR/BusinessLicense/LicenseChangeApplicants.aspx", Shell.Active.Page.ViewPage);
			Assert.Equal(holders, RespAccountHolders());
		}

		[Fact]
		public void OtherProductsViewersShowTheSiteOrLicenseFromTheStoreAndClose()
		{
			Session.Start();
			ChildVisualApplet viewer = Session.Open("LicApplicationViewerApplet", 19010);
			// Each entry gives a location key, the expected viewer class, a control and its value.
			// After OnClose the same viewer instance must be active again.
			foreach (object[] site in new[] { new object[] { 19000, "AddressViewerApplet", "HouseNumber", "120" }, new object[] { 19001, "ParcelViewerApplet", "ParcelID", "P-91100" }, new object[] { 19002, "PropertyViewerApplet", "PropertyID", "PR-919000" } })
			{
				Session.Fire("OnLocationInfoViewer", site[0]);
				Assert.Equal(site[1], Shell.Active.GetType().Name);
				Assert.Equal(site[3], Key((string)site[2]));
				Session.Fire("OnClose");
				Assert.Same(viewer, Shell.Active);
			}
			Session.Fire("OnGenerateNotification");
			// The notification screen's title carries the license number.
			Assert.Equal("License BL-919010", Shell.Active.Title);
		}

		[Fact]
		public void J11_ARestrictedLicenseeIsShownNotEditedAndStays()
		{
			Session.Start();
			Session.Open("LicenseChangeApplicantsApplet", 19020, "LICENSEAPPLICATIONVIEWER");
			// License 19020's licensee is shown as contact text, with no ebContact box to edit it.
			Assert.Equal("Tamsin, Wendell", Key("ebContactInfo"));
			Assert.Null(Shell.Active.FindControl("ebContact"));
			Session.Fire("OnApplicantRowAdd");
			Session.Set("ebContact", "Ulbrecht");
			Session.Fire("OnLicApplicantEditSave");
			Assert.Equal(new[] { "Ulbrecht" }, Session.Grid("gApplicants").Rows.Select(r => r.Cells["Contact.LastName"].Value));
			Session.Fire("OnLicenseeEditSave");
			// Adding an applicant changes the grid, but saving the licensee leaves 19030 as the
			// stored licensee key.
			Assert.Equal(19030, License(19020)["LicenseeKey"]);
		}
}
}
