/*
 * Binds the fees tab's grid to the endorsement's Fees collection. Its four columns show each fee's
 * key, description, amount and amount paid.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Fees tab of the endorsement viewer: the endorsement's fees.
	/// </summary>
	public class EndorsementInformationViewerFees : System.Web.UI.UserControl
	{
		/// <summary>
		/// Its column binds name fields of each fee in Endorsement.Fees, not fields of the
		/// endorsement.
		/// </summary>
		protected Grid gFees;
		protected GridColumn gcFeeKey;
		protected GridColumn gcDescription;
		protected GridColumn gcAmount;
		protected GridColumn gcAmountPaid;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.gFees.Bind = "Endorsement.Fees";
			this.gcFeeKey.Bind = "FeeKey";
			this.gcDescription.Bind = "Description";
			this.gcAmount.Bind = "Amount";
			this.gcAmountPaid.Bind = "AmountPaid";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
