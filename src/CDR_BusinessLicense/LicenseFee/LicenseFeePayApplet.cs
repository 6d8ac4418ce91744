using System;
using System.Collections;
using System.Globalization;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Pays the license's unpaid fees picked, each with the amount typed (what is due by default).</summary>
	public class LicenseFeePayApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeeSelect.aspx"; } }
		protected override string WindowTitle { get { return "Pay Fees"; } }

		protected override Result FillPage() { return ListFees(f => f.UnpaidAmount > 0, f => f.UnpaidAmount); }

		public Result OnSave()
		{
			Hashtable amounts;
			if (!PickedAmounts(out amounts)) return Result.Success;
			return Done(License.Application.PayFees(amounts, Convert.ToString(GetControlValue("ddPaymentMethod"), CultureInfo.InvariantCulture)));
		}
	}
}
