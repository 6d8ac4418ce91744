/*
 * Declares the server controls of a billing view of fees. They are a group box of six balance edit
 * boxes, eight action links that each pair a TextTemplate with a Label, a payment group with
 * last-payment text and links, a container, and three grids for fees, fee transactions and fee
 * payments. Beyond wiring Page_Load to the Load event during OnInit, the class sets nothing on
 * these controls.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CDRCommon;
using Welririx;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///	Summary description for LicenseApplViewerTabAllFeesBilling.
	/// </summary>
	public class LicenseApplViewerTabAllFeesBilling : System.Web.UI.UserControl
	{
	    //=============================================================
	    // Control definitions
	    //=============================================================
	    // Quick links
	    protected GroupBox gbFeeBalances;
	    /// <summary>
	    /// The six balance boxes. ASP.NET assigns each field from the control whose ID equals the
	    /// field name, so renaming either side leaves the field null.
	    /// </summary>
	    protected EditBox ebUnpaidFees;
	    protected EditBox ebPaidFees;
	    protected EditBox ebOverPayments;
	    protected EditBox ebPaidDeposits;
	    protected EditBox ebDepositBalance;
	    protected EditBox ebTotalPaidAtCost;

	    /// <summary>
	    /// The names in a pair don't always mirror each other: ttReviewAllDeposits is followed by
	    /// labelActFeesViewAllDepositsLink. Each field must match its own control ID as it stands.
	    /// </summary>
	    protected TextTemplate ttActFeesPayFeesLink;
	    protected Label labelActFeesPayFeesLink;
	    protected TextTemplate ttActFeesCreateFeeLink;
	    protected Label labelActFeesCreateFeeLink;
	    protected TextTemplate ttActFeesRefundFeeLink;
	    protected Label labelActFeesRefundFeeLink;
	    protected TextTemplate ttActFeesRefundOverpaymentLink;
	    protected Label labelActFeesRefundOverpaymentLink;
	    protected TextTemplate ttActFeesTransferOverpaymentLink;
	    protected Label labelActFeesTransferOverpaymentLink;
	    protected TextTemplate ttActFeesRefundDepositsLink;
	    protected Label labelActFeesRefundDepositsLink;
	    protected TextTemplate ttReviewAllDeposits;
	    protected Label labelActFeesViewAllDepositsLink;
	    protected TextTemplate ttClearDeposits;
	    protected Label labelActFeesClearDepositsLink;

	   
	    /// <summary>
	    /// GBFeePayments is declared as a GroupArea, unlike gbFeeBalances, which is a GroupBox.
	    /// Each field's declared type must fit the control assigned to it.
	    /// </summary>
	    protected GroupArea GBFeePayments;
	    protected TextTemplate ttLastPaymentTxt;
	    protected Label labelLastPaymentTxt;
	    protected TextTemplate ttReverseLastPaymentLink;
	    protected Label labelReverseLastPaymentLink;
	    protected TextTemplate ttVoidLastPaymentLink;
	    protected Label labelVoidLastPaymentLink;
	    protected TextTemplate ttLastPaymentStatus;
	    protected Label labelLastPaymentStatusTxt;

	    protected UserControlContainer uccActFeePaymentSwap;

	    /// <summary>
	    /// Columns sit under their grid only by declaration order, since C# does not tie a column
	    /// field to a grid. Field names must be unique in the class, which is why this grid uses
	    /// gcFeeDesc and gcBudgetNumber while the transactions grid uses gcFeeDescription and
	    /// gcBudgetNo.
	    /// </summary>
	    protected Grid gFees;
        protected GridColumn gcFeeStatus;
        protected GridColumn gcFeeDesc;
        protected GridColumn gcValue;
	    protected GridColumn gcQty;
	    protected GridColumn gcAmount;
        protected GridColumn gcFeeAppliedBy;
	    protected GridColumn gcAppliedDate;
        protected GridColumn gcBudgetNumber;
        protected GridColumn gcFeeKey;

	    protected Grid gFeeTransactions;
	    protected GridColumn gcTranNo;
	    protected GridColumn gcTranDateTime;
	    protected GridColumn gcFeeDescription;
	    protected GridColumn gcTranType;
	    protected GridColumn gcTranAmt;
        protected GridColumn gcPaymentKey;
	    protected GridColumn gcRefundTran;
        protected GridColumn gcBudgetNo;
	    protected GridColumn gcReason;
	    protected GridColumn gcEmpID;
	    protected GridColumn gcAuth;

	    protected Grid gFeePayments;
	    protected GridColumn gcFeePaymentKey;
	    protected GridColumn gcPaymentMethod;
	    protected GridColumn gcPaymentStatus;
	    protected GridColumn gcPaymentAmount;
	    protected GridColumn gcPaymentAmountConfirmed;
	    protected GridColumn gcPaymentComments;

	    
	    //=============================================================
	    // Control Logic
	    //=============================================================

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Without the InitializeComponent call, the Load handler is never attached and Page_Load
		/// never runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// base.OnInit raises this control's Init event, so calling it second puts the designer
			// setup ahead of any Init subscribers.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
