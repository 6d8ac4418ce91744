using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Changes the contractor licenses associated with a license: adds one by its number, removes one, and saves;
	/// it closes with the license key, so that the viewer reloads. The license viewers call it under both of its names.
	/// </summary>
	[Moniker("Welririx.CDR.BusinessLicense.LicChangeContractorLicenseApplet")]
	public class LicenseChangeContractorLicenseApplet : ChildVisualApplet
	{
		private const string m_APPL = "LicenseApplication";

		protected override string PageUrl { get { return PagePath + "/LicenseChangeContractorLicense.aspx"; } }

		private ILicenseApplication License { get { return (ILicenseApplication)CompList.GetByID(m_APPL); } }

		/// <summary>Opens the contractor licenses of the license <paramref name="licenseKey"/>.</summary>
		public Result InitView(int licenseKey)
		{
			ILicenseApplication license = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
			license.LicenseKey = licenseKey;
			Result result = license.LoadByKey();
			if (!result.IsSuccess || result.IsNoDataFound)
				return OpenErrorBox(result);
			CompList.Add(license, m_APPL);
			return OpenModalWindow(PageUrl, 600, 400, "Change Contractor Licenses");
		}

		/// <summary>Adds the contractor license whose number is typed in ebContractorLicenseNumber.</summary>
		public Result OnContractorLicenseAdd()
		{
			Result result = License.ContractorLicenses.AddContractorLicense(GetControlValue<string>("ebContractorLicenseNumber"));
			if (!result.IsSuccess)
				return SetValidationMessage("ebContractorLicenseNumber", result.Description);
			return SetControlValue("ebContractorLicenseNumber", "");
		}

		/// <summary>Removes the contractor licenses deleted from gContractorLicenses.</summary>
		public Result OnContractorLicenseDelete()
		{
			Result result = Result.Success;
			GridState contractors = (GridState)GetControlValue("gContractorLicenses");
			if (contractors != null)
			{
				foreach (object key in contractors.DeletedKeys)
					result += License.ContractorLicenses.RemoveByKey(key);
			}
			return result;
		}

		/// <summary>Saves the contractor licenses and closes with the license key.</summary>
		public Result OnChangeContractorLicenseSave()
		{
			Result result = License.ContractorLicenses.Update();
			if (!result.IsSuccess)
				return OpenErrorBox(result);
			return CloseModalView(License.LicenseKey);
		}
	}
}
