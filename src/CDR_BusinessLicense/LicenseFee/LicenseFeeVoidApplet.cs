using System;
using System.Collections;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Voids the license's payments picked among those awaiting confirmation: the fees they paid are due again.</summary>
	public class LicenseFeeVoidApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeePayments.aspx"; } }
		protected override string WindowTitle { get { return "Void Payment"; } }

		protected override Result FillPage() { return ListPayments(PaymentStatus.Awaiting); }

		public Result OnSave()
		{
			ArrayList keys = PickedKeys(PaymentsGrid);
			if (keys.Count == 0) return OpenMessageBox("Select the payments to void.");
			Result result = Result.Success;
			foreach (int key in keys)
				if (result.IsSuccess) result += License.Application.VoidPayment(key);
			return Done(result);
		}
	}
}
