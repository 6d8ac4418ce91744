using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Search popup over the inspection types of one license type; the chosen row goes back to the
	/// caller as the result grid's state (its InspectionType.Code cell).
	/// </summary>
	public class LicenseInspectionTypePopupApplet : Welririx.Search.SearchApplet
	{
		public LicenseInspectionTypePopupApplet()
		{
			DefaultTitle = "Inspection Type Popup";
		}

		/// <summary>The license type whose inspection types are listed.</summary>
		protected int LicenseTypeKey
		{
			get { return GetStateValue("LicenseTypeKey") != null ? (int)GetStateValue("LicenseTypeKey") : 1; }
			set { SaveStateValue("LicenseTypeKey", value); }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("LicenseTypeKey");
		}

		/// <summary>Opens the popup on the inspection types of <paramref name="licenseTypeKey"/>; with <paramref name="searchNow"/> they are listed at once.</summary>
		public Result InitView(bool modal, int licenseTypeKey, bool searchNow)
		{
			LicenseTypeKey = licenseTypeKey;
			Result result = base.InitView(modal, true, PagePath + "/LicenseInspectionTypePopup.ascx");
			if (result.IsSuccess && searchNow)
				result += PerformSearch();
			return result;
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			if (wheres == null)
				wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "InspectionType.LicenseTypeKey", ComparisonOperator.Equals, LicenseTypeKey));
			return base.PerformSearch(wheres, substitute);
		}
	}
}
