/*
 * Sets up the fees tab of the license application viewer by binding three grids and the balance
 * edit boxes to properties under "LicenseApplication.Application" during page init. Each added
 * column is given an id, a header and the field it shows.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core;


using Welririx.Core.Data.Paging;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Fees tab of the license application viewer.
	/// </summary>

	public abstract class LicenseApplViewerTabFees : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gFeePayments;
		protected Welririx.UI.Web.Controls.GridColumn gcPaymentMethod;
		protected Welririx.UI.Web.Controls.Grid gFeeTransactions;
		protected Welririx.UI.Web.Controls.EditBox ebUnpaidFees;
		protected Welririx.UI.Web.Controls.EditBox ebPaidFees;
		protected Welririx.UI.Web.Controls.EditBox ebOverPayments;
		protected Welririx.UI.Web.Controls.GroupBox gbFeeBalances;
		protected Welririx.UI.Web.Controls.Grid gFees;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Binds and columns are set by InitializeComponent before base.OnInit raises the Init
			// event.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.gFees.Bind = "LicenseApplication.Application.Fees";
			this.gFees.AddColumn(new GridColumn("gcFeeKey", "Key", "FeeKey"));
			this.gFees.AddColumn(new GridColumn("gcFeeDesc", "Fee", "Description"));
			this.gFees.AddColumn(new GridColumn("gcAmount", "Amount", "Amount"));
			this.gFees.AddColumn(new GridColumn("gcAmountPaid", "Paid", "AmountPaid"));
			this.gFeeTransactions.Bind = "LicenseApplication.Application.FeeTransactions";
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransKey", "Key", "FeeTransactionKey"));
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransType", "Type", "TransactionType"));
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransDesc", "Description", "Description"));
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransAmount", "Amount", "Amount"));
			this.ebUnpaidFees.Bind = "LicenseApplication.Application.TotalUnpaidFees";
			this.ebOverPayments.Bind = "LicenseApplication.Application.TotalOverpayments";
			this.gFeePayments.Bind = "LicenseApplication.Application.FeePayments";
			this.gFeePayments.AddColumn(new GridColumn("gcPaymentKey", "Key", "PaymentKey"));
			this.gFeePayments.AddColumn(new GridColumn("gcPaymentDate", "Date", "PaymentDateTime"));
			this.gcPaymentMethod.Bind = "PaymentMethod";
			this.gFeePayments.AddColumn(this.gcPaymentMethod);
			this.gFeePayments.AddColumn(new GridColumn("gcPaymentAmount", "Amount", "Amount"));
			this.gFeePayments.AddColumn(new GridColumn("gcPaymentStatus", "Status", "PaymentStatus"));
			this.ebPaidFees.Bind = "LicenseApplication.Application.TotalPaidFees";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
