/*
 * On save, it loads the target license by the trimmed number typed into ebLicenseNumber. It then
 * moves this license's overpayment to that license's application.
 */
using System;
using System.Globalization;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Moves the license's overpayment to the unpaid fees of another license, given by its number.</summary>
	public class LicenseFeeTransferOverpaymentApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeeOverpayment.aspx"; } }
		protected override string WindowTitle { get { return "Transfer Overpayment"; } }

		public Result OnSave()
		{
			ILicenseApplication target = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
			target.LicenseNumber = Convert.ToString(GetControlValue("ebLicenseNumber"), CultureInfo.InvariantCulture).Trim();
			// A blank number is caught before LoadByID runs. A blank or unknown number leaves a
			// validation message on the box and transfers nothing.
			if (target.LicenseNumber.Length == 0 || target.LoadByID().IsNoDataFound)
				return SetValidationMessage("ebLicenseNumber", "No license of this number was found.");
			return Done(License.Application.TransferOverpayment(target.Application));
		}
	}
}
