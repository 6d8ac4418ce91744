using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CDRCommon;
using Welririx;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///	Summary description for LicenseApplViewerTabFeesMainBilling.
	/// </summary>
	public class LicenseApplViewerTabFeesMainBilling : System.Web.UI.UserControl
	{
	    //=============================================================
	    // Control definitions
	    //=============================================================
	    // Quick links
	    protected GroupBox gbFeeBalances;
	    /// <summary>
	    /// Each EditBox field is filled from the .ascx control with the same ID. If the IDs differ
	    /// the field stays null, with no compile-time warning.
	    /// </summary>
	    protected EditBox ebUnpaidFees;
	    protected EditBox ebPaidFees;
	    protected EditBox ebOverPayments;
	    protected EditBox ebPaidDeposits;
	    protected EditBox ebDepositBalance;
	    protected EditBox ebTotalPaidAtCost;
	    protected TextTemplate ttActFeesRefundOverpaymentLink;
	    protected Label labelActFeesRefundOverpaymentLink;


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
		/// InitializeComponent attaches Page_Load before base.OnInit. ASP.NET raises Load after
		/// Init, so the handler is ready when Load fires.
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
