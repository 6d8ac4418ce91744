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
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
