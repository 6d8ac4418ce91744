using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Edits the details of a license: lists them, and opens the one picked in the detail screen
	/// (LicenseViewerDetailApplet). The license viewers call it under both of its names.
	/// </summary>
	[Moniker("Welririx.CDR.BusinessLicense.LicApplicationDetailApplet")]
	public class LicenseDetailApplet : ChildVisualApplet
	{
		private const string m_APPL = "LicenseApplication";

		protected override string PageUrl { get { return PagePath + "/LicenseDetailEdit.aspx"; } }

		/// <summary>Opens the details of <paramref name="license"/>.</summary>
		public Result InitView(ILicenseApplication license)
		{
			CompList.Add(license, m_APPL);
			return OpenModalWindow(PageUrl, 600, 400, "License Details");
		}

		/// <summary>Opens the detail picked in gDetails.</summary>
		public Result OnOpenDetail()
		{
			GridState details = (GridState)GetControlValue("gDetails");
			if (details == null || details.SelectedKey == null)
				return SetValidationMessage("gDetails", "Select a license detail.");
			return CallChildApplet("Welririx.CDR.BusinessLicense.LicenseViewerDetailApplet", new EventDelegate(DetailClosed), details.SelectedKey);
		}

		/// <summary>The detail screen closed: the license is read again with its details (its save may have moved the license on).</summary>
		public Result DetailClosed(params object[] values)
		{
			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_APPL);
			return license.LoadByKey();
		}

		public Result OnCloseDetails()
		{
			return CloseModalView(true);
		}
	}
}
