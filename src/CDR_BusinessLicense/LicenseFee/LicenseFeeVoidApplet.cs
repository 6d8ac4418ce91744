using System;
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
			Result result = Result.Success;
			foreach (int key in PickedKeys(PaymentsGrid)) if (result.IsSuccess) result += License.Application.VoidPayment(key);
			return PickedKeys(PaymentsGrid).Count == 0 ? OpenMessageBox("Select the payments to void.") : Done(result);
		}
	}
}
