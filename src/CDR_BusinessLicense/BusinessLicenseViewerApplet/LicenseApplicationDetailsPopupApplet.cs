using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Search popup over the detail types of one license type; the chosen row goes back to the caller as
	/// the result grid's state, the detail type's description and its key.
	/// </summary>
	public class LicenseApplicationDetailsPopupApplet : Welririx.Search.SearchApplet
	{
		public LicenseApplicationDetailsPopupApplet()
		{
			DefaultTitle = "License Details Popup";
		}

		/// <summary>The license type whose detail types are listed.</summary>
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

		/// <summary>Opens the popup listing the detail types of <paramref name="licenseTypeKey"/>.</summary>
		public Result InitView(int licenseTypeKey, bool modal)
		{
			LicenseTypeKey = licenseTypeKey;
			return base.InitView(modal, true, PagePath + "/LicenseApplicationDetailsPopup.ascx", new DBOperativeCollection());
		}

		/// <summary>The license information viewer's call: the license's status code as well.</summary>
		public Result InitView(int licenseTypeKey, string statusCode, bool modal)
		{
			return InitView(licenseTypeKey, modal);
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			if (wheres == null)
				wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseDetailType.LicenseTypeKey", ComparisonOperator.Equals, LicenseTypeKey));
			return base.PerformSearch(wheres, substitute);
		}

		/// <summary>Hands back the grid's state, the chosen detail type's description and key.</summary>
		public override Result OnSelect()
		{
			GridState state = ResultGrid().State;
			if (state.SelectedRows.Count == 0)
				return CloseModalView(state);
			GridState.GridRow row = state.SelectedRows[0];
			return CloseModalView(state, row.Cells["LicenseDetailType.Description"].Value, row.Key);
		}
	}
}
