/*
 * Lists payments awaiting confirmation and confirms the picked ones through the license's
 * application.
 */
using System;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Confirms the license's payments picked among those awaiting confirmation.</summary>
	public class LicenseFeeConfirmApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeePayments.aspx"; } }
		protected override string WindowTitle { get { return "Confirm Payments"; } }

		protected override Result FillPage() { return ListPayments(PaymentStatus.Awaiting); }

		/// <summary>
		/// The keys come from gPayments' selected rows, converted to ints; with none picked,
		/// ConfirmPayments is still called.
		/// </summary>
		public Result OnSave() { return Done(License.Application.ConfirmPayments(PickedKeys(PaymentsGrid))); }
	}
}
