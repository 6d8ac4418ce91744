using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Welririx.CDR.CDRCommon;
using Welririx.UI.Web.Controls;
using Welririx;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseApplViewerTabFeesMain : System.Web.UI.UserControl
	{
	    //=============================================================
	    // Control definitions
	    //=============================================================
	    // Quick links
	    protected EditBox ebTotalFeesCharged;
	    /// <summary>
	    /// These EditBox fields are assigned by ASP.NET from the .ascx controls with the same IDs.
	    /// A mismatch leaves a field null.
	    /// </summary>
	    protected EditBox ebUnpaidFees;
	    protected EditBox ebPaidFees;
	    protected EditBox ebOverPayments;
	    protected EditBox ebAmountDueNow;
	    protected TextTemplate ttActFeesRefundOverpaymentLink;
	    protected Label labelActFeesRefundOverpaymentLink;
	    protected TextTemplate ttActFeesTransferOverpaymentLink;
	    protected Label labelActFeesTransferOverpaymentLink;

	    // Controls for all fees tab	    
	    protected TabPane tpApplicationFees;
	    protected TabPage tpgAllFees;
	    protected TabPage tpgFeeDeposits;
	    protected TabPage tpgFeeTransactions;
	   
        
	    //=============================================================
	    // Control Logic
	    //=============================================================

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		/// <summary>
		/// Page_Load is attached during Init. Load fires only after Init, so the handler is
		/// registered in time.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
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
