/*
 * Declares the server controls of a fee list view: six action links, each a TextTemplate followed
 * by a Label, and one grid with fifteen columns. OnInit attaches the grid and four of its columns
 * to bind paths, then wires Page_Load to the Load event.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Welririx.CDR.CDRCommon;
using Welririx.UI.Web.Controls;
using Welririx;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseApplViewerTabAllFees : System.Web.UI.UserControl
	{
		

	//=============================================================
	// Control definitions
	//=============================================================
        // Quick links
        protected TextTemplate ttActFeesPayFeesLink;
        protected Label labelActFeesPayFeesLink;
        protected TextTemplate ttActFeesRefundFeeLink;
        protected Label labelActFeesRefundFeeLink;
        protected TextTemplate ttMaintRecalculateFee;
        protected Label labelMaintRecalcFeeLink;
        protected TextTemplate ttMaintWaiveFee;
        protected Label labelMaintWaiveFeeLink;
        protected TextTemplate ttActFeesCreateFeeLink;
        protected Label labelActFeesCreateFeeLink;
        protected TextTemplate ttMaintAdjustFee;
        protected Label labelMaintAdjustFeeLink;
 
        // Main fees detail grid
        protected Grid gAllFees;
        /// <summary>
        /// Of these fifteen columns, InitializeComponent sets Bind only on gcFeeKey,
        /// gcFeeDescription, gcAmount and gcUnpaidAmount. Renaming any of those four fields means
        /// changing that method as well.
        /// </summary>
        protected GridColumn gcFeeKey;
        protected GridColumn gcFeeStatus;
        protected GridColumn gcFeeCode;
        protected GridColumn gcFeeDescription;
        protected GridColumn gcValue;
        protected GridColumn gcQuantity;
        protected GridColumn gcAmount;
        protected GridColumn gcUnpaidAmount;
        protected GridColumn gcDestinationBudgetNumber;
        protected GridColumn gcSourceBudgetNumber;
        protected GridColumn gcLien;
        protected GridColumn gcWaived;
        protected GridColumn gcPaidDateTime;
        protected GridColumn gcAppliedDate;
        protected GridColumn gcComments;

        
	//=============================================================
	// Control Logic
	//=============================================================

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent reads gAllFees and its columns, so it relies on ASP.NET having
		/// filled these fields before OnInit runs. It fills each one from the control whose ID
		/// equals the field name; a field with no such control stays null and throws here.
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
			this.gAllFees.Bind = "LicenseApplication.Application.Fees";
			this.gcFeeKey.Bind = "FeeKey";
			this.gcFeeDescription.Bind = "Description";
			this.gcAmount.Bind = "Amount";
			this.gcUnpaidAmount.Bind = "UnpaidAmount";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
