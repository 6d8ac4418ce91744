/*
 * Checks the periodic inspection schedule editor and its setup popup against rows in the data
 * store. OpenNew loads a licence by key and opens the editor with a new schedule bound to that
 * key, as the viewer's add does. The edit test instead loads an existing schedule and opens the
 * editor with the schedule alone. Values go in through Session.Set and rules fire by name. Results
 * are read back with Value, Row and Keys, imported statically from LicenseViewerTests.
 */
using System;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;
using static Welririx.CDR.BusinessLicense.Tests.LicenseViewerTests;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>
	/// J23 periodic inspection schedules of a license: GENBUS sets up FIREANNUAL (in effect), SIGNCHK (not yet) and LEGACY
	/// (expired); NOISE is a GENBUS inspection type with no setup. BL-90901 has schedule 901.
	/// </summary>
	public class InspectionScheduleTests
	{
		/// <summary>Opens the schedule editor as the license viewer's add does: a new schedule of the license, and the license.</summary>
		static void OpenNew(int licenseKey)
		{
			LicenseApplication license = new LicenseApplication();
			license.LicenseKey = licenseKey;
			// The licence is loaded first, so the editor gets a filled licence object as its
			// second argument.
			license.LoadByKey();
			PeriodicInspectionSchedule schedule = new PeriodicInspectionSchedule();
			// The new schedule carries only the licence key; the loaded licence travels beside it.
			schedule.LicenseApplication.LicenseKey = licenseKey;
			Session.Open("LicenseInformationViewerScheduleApplet", schedule, license);
		}

		static void SetRecurrence(string start, int every)
		{
			Session.Set("ebStartingDate", start);
			// The start date and interval make up the recurrence. The interval is passed as an
			// int, not as text.
			Session.Set("ebInterval", every);
		}

		[Fact]
		public void J23_AddsAScheduleOfASetupPickedAmongThoseOfTheLicenseType()
		{
			Session.Start();
			OpenNew(903);
			Session.Fire("OnInspectionTypePopup");
			// Setup 900 is picked from the popup's search grid, and selecting it fills
			// ebInspectionType with FIREANNUAL.
			Session.Fire("PerformSearch");
			Session.Grid("gdSearch").Select("900");
			Session.Fire("OnSelect");
			Assert.Equal("FIREANNUAL", Value("ebInspectionType"));
			Session.Set("ebEffective", "2026-04-01");
			Session.Set("ebAssignTo", "supervisor");
			SetRecurrence("2026-04-15", 1);
			Session.Fire("OnSaveInspectionSchedule");

			// The saved schedule is the first element of the single returned array, and its key
			// finds the stored row.
			PeriodicInspectionSchedule saved = (PeriodicInspectionSchedule)Shell.Returned.Single()[0];
			var row = Row("PeriodicInspectionSchedule", saved.PeriodicInspectionScheduleKey);
			// The inspection type key and the setup key are both 900. NextScheduled equals the
			// starting date 2026-04-15, not the effective date 2026-04-01.
			Assert.Equal(new object[] { 903, 900, 900, "supervisor", new DateTime(2026, 4, 15) },
				new[] { row["LicenseKey"], row["InspectionTypeKey"], row["PeriodicInspectionScheduleSetupKey"], row["AssignedTo"], row["NextScheduled"] });
			// The schedule's TimeScheduleKey leads to a time schedule row whose recurrence is
			// Years.
			Assert.Equal("Years", Row("TimeSchedule", (int)row["TimeScheduleKey"])["Recurrence"]);
		}

		[Fact]
		public void ThePopupListsTheSetupsOfTheLicenseTypeInEffectTodayOrAll()
		{
			Session.Start();
			// The popup opens with true and 2. With effective-only on, setup 900 is the only
			// listed key starting with 90.
			Session.Open("LicensePeriodicSchedulesPopupApplet", true, 2);
			Session.Fire("PerformSearch");
			// Only keys starting with 90 are kept, so other rows in the grid do not affect the
			// check.
			Assert.Equal(new[] { "900" }, Keys("gdSearch").Where(k => k.StartsWith("90")).ToArray());
			Session.Set("ckEffectiveOnly", false);
			// With ckEffectiveOnly off, the search adds 901 and 902.
			Session.Fire("PerformSearch");
			Assert.Equal(new[] { "900", "901", "902" }, Keys("gdSearch").Where(k => k.StartsWith("90")).ToArray());
			// When the popup is reopened with 3 as its second argument, 900 is not listed at all.
			Session.Open("LicensePeriodicSchedulesPopupApplet", true, 3);
			Session.Fire("PerformSearch");
			Assert.DoesNotContain("900", Keys("gdSearch"));
		}

		[Fact]
		public void AnInspectionTypeNotSetUpForTheLicenseTypeIsRefused()
		{
			Session.Start();
			// The count is taken before the editor opens, so the check after the refused save
			// covers the whole attempt.
			int schedules = DataStore.Current.Select("PeriodicInspectionSchedule", null).Length;
			OpenNew(903);
			// NOISE is typed straight into the field rather than picked, so the save itself has to
			// refuse it.
			Session.Set("ebInspectionType", "NOISE");
			SetRecurrence("2026-04-15", 1);
			Session.Fire("OnSaveInspectionSchedule");
			Assert.Contains("validation ebInspectionType: No Periodic Inspection Schedule defined for this inspection type", Shell.Messages);
			Assert.Equal(schedules, DataStore.Current.Select("PeriodicInspectionSchedule", null).Length);
		}

		[Fact]
		public void J23_EditsAScheduleAndItsRecurrence()
		{
			Session.Start();
			PeriodicInspectionSchedule schedule = new PeriodicInspectionSchedule();
			schedule.PeriodicInspectionScheduleKey = 901;
			schedule.LoadByKey();
			// The editor opens on stored schedule 901 alone, with no licence argument.
			Session.Open("LicenseInformationViewerScheduleApplet", schedule);
			// An existing schedule shows its type in a disabled edit box, along with its stored
			// starting date of 2025-03-01.
			Assert.Equal(new object[] { "FIREANNUAL", false, new DateTime(2025, 3, 1) },
				new[] { Value("ebInspectionType"), ((Welririx.UI.Web.Controls.EditBox)Shell.Active.FindControl("ebInspectionType")).Enabled, Value("ebStartingDate") });
			// A new start date and interval 2 are saved. NextScheduled takes the new start date,
			// and time schedule row 901 takes interval 2.
			SetRecurrence("2026-06-01", 2);
			Session.Set("ebAssignTo", "clerk");
			Session.Fire("OnSaveInspectionSchedule");
			Assert.Equal(new object[] { "clerk", new DateTime(2026, 6, 1) }, new[] { Row("PeriodicInspectionSchedule", 901)["AssignedTo"], Row("PeriodicInspectionSchedule", 901)["NextScheduled"] });
			Assert.Equal(2, Row("TimeSchedule", 901)["Interval"]);
		}
	}
}
