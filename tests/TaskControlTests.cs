/*
 * Checks the batch task controls as the scheduler opens them: each is opened with a key, a code
 * and a stored XML config, values are typed, OnValidate writes them into TaskConfig, and reopening
 * with that config must show the same values. Invalid input is checked through validation
 * messages, the Result codes of OnValidate, and the empty or zero elements left in the config.
 */
using System.Linq;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J26: set up the scheduled business-license batch tasks (task controls opened as the scheduler opens them).</summary>
	public class TaskControlTests
	{
		/// <summary>Opens a task control with a stored config, types the values, saves (OnValidate) and reopens it with what was stored.</summary>
		static string RoundTrip(string applet, string config, params string[] values)
		{
			Session.Start();
			// An empty config opens the control with no stored settings.
			ITaskApplet task = (ITaskApplet)Session.Open(applet, 0, "ucc", config);
			// values alternates control id and value, so it needs an even length; an odd one
			// throws on values[i + 1].
			for (int i = 0; i < values.Length; i += 2) Session.Set(values[i], values[i + 1]);
			Assert.True(Session.Fire("OnValidate").IsSuccess);
			string stored = task.TaskConfig;
			// A new session before reopening means only the stored string carries the values over.
			Session.Start();
			Session.Open(applet, 0, "ucc", stored);
			// Control values are compared as strings through ToString, so the expected values are
			// written as text.
			for (int i = 0; i < values.Length; i += 2) Assert.Equal(values[i + 1], Shell.Active.GetControlValue(values[i]).ToString());
			return stored;
		}

		[Fact]
		public void EachControlStoresItsValuesAndShowsThemWhenReopened()
		{
			// Each round trip also checks an element or root tag that the stored XML must contain.
			Assert.Contains("<FilterBy>LicenseType</FilterBy>", RoundTrip("ProcessNextStateControlApplet", "",
				"ebLicType", "GENBUS", "ebPriority", "HIGH", "ebNumOfRec", "100", "ddbFilterBy", "LicenseType"));
			Assert.Contains("<PeriodicLicenseBatchConfig", RoundTrip("PeriodicInspControlApplet", "",
				"APTypeEditBox", "GENFOOD", "ebInspType", "ANNUAL", "ebNumOfDays", "30", "ebNumOfRec", "50"));
			Assert.Contains("<PreparePeriodicLicenseBatchConfig", RoundTrip("LicPreparePeriodicInspControlApplet", "",
				"APTypeEditBox", "GENBUS", "ebInspType", "FIRE", "ebNumOfRec", "20"));
			Assert.Contains("<Licensee>Smith</Licensee>", RoundTrip("TaskScheduleControlApplet", "",
				"APTypeEditBox", "GENBUS", "ebPriority", "LOW", "ebLicenseeLastName", "Smith", "ebNumOfDays", "30", "ebNumOfRec", "100"));
		}

		[Fact]
		public void AnInspectionTypeIsPickedAmongThoseOfTheLicenseType()
		{
			Session.Start();
			Session.Open("PeriodicInspControlApplet", 0, "ucc", "");
			Session.Set("APTypeEditBox", "GENFOOD");
			Shell.Fire("OnInspectionTypePopup", "ebInspType");
			Assert.Equal(new[] { "HEALTH", "ANNUAL" }, Session.Grid("gdSearch").Rows.Select(r => r.Cells["InspectionType.Code"].Value).ToArray());
			// The grid is keyed by the inspection type's key rather than its code, so 1503 selects
			// ANNUAL.
			Session.Grid("gdSearch").Select("1503");
			Session.Fire("OnSelect");
			Assert.Equal("ANNUAL", Shell.Active.GetControlValue("ebInspType"));
		}

		[Fact]
		public void UnknownCodesAreRejectedOnTheirFieldAndLeaveTheirSettingAlone()
		{
			Session.Start();
			ITaskApplet task = (ITaskApplet)Session.Open("ProcessNextStateControlApplet", 0, "ucc", "");
			Session.Set("ebLicType", "NOSUCH");
			Session.Set("ebPriority", "URGENT");
			Session.Set("ebCategory", "NOSUCH");
			Session.Set("ebNumOfRec", "10");
			Session.Fire("OnValidate");
			Assert.Contains("validation ebLicType: Invalid license type", Shell.Messages);
			Assert.Contains("validation ebPriority: Invalid priority", Shell.Messages);
			Assert.Contains("validation ebCategory: Invalid license category", Shell.Messages);
			// Each rejected code leaves its element empty in the stored config.
			Assert.Contains("<LicenseCategory />", task.TaskConfig);
			Assert.Contains("<LicenseType />", task.TaskConfig);
			Assert.Contains("<Priority />", task.TaskConfig);
		}

		[Fact]
		public void AnInspectionTypeOfAnotherLicenseTypeOrAnUnknownLicenseTypeIsAnError()
		{
			Session.Start();
			Session.Open("LicPreparePeriodicInspControlApplet", 0, "ucc", "");
			Session.Set("APTypeEditBox", "GENBUS");
			Session.Set("ebInspType", "HEALTH");
			Session.Set("ebNumOfRec", "5");
			Result r = Session.Fire("OnValidate");
			// HEALTH is listed among GENFOOD's inspection types, not GENBUS's, and gives one
			// failure code; an unknown licence type gives another.
			Assert.Equal(100, r.Code);
			Session.Set("APTypeEditBox", "NOSUCH");
			Assert.Equal(200, Session.Fire("OnValidate").Code);
		}

		[Fact]
		public void ANonNumericCountFailsThePageAndIsNotStored()
		{
			Session.Start();
			ITaskApplet task = (ITaskApplet)Session.Open("TaskScheduleControlApplet", 0, "ucc", "");
			Session.Set("ebNumOfDays", "x");
			Session.Set("ebNumOfRec", "7");
			Result r = Session.Fire("OnValidate");
			// A non-numeric days value fails the page, and the record count of 7 is not stored
			// either: the config keeps 0.
			Assert.Equal(101, r.Code);
			Assert.Contains("validation ebNumOfDays: Invalid value", Shell.Messages);
			Assert.Contains("<nNumOfRecsToCommit>0</nNumOfRecsToCommit>", task.TaskConfig);
		}
	}
}
