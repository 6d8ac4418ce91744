/*
 * Shows the fee transactions of one license application in a modal window. SetDefaultValues
 * registers a LicenseApplication component under m_License, and InitView loads it by key before
 * opening the page. Users whose server license includes CDR Billing get the billing page, and
 * InitialLoad fills its grid from LoadFeeTransactionsBilling. Other users get
 * LicenseViewTransaction.aspx, whose grid binds to the component directly.
 */
using System;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.BusinessLicense;

namespace Welririx.CDR.BusinessLicense
{

    public class LicenseViewTransactionApplet : ChildVisualApplet
	{
		private const string m_License = "LicenseApplication";
		public override Result InitView( object objKey )
		{
			Result result = Result.Success;

			int licenseKey = Convert.ToInt32(objKey);

			ILicenseApplication  LicApp = (ILicenseApplication)CompList.GetByID (m_License);
			LicApp.LicenseKey = licenseKey;
			result = LicApp.LoadByKey();

			if (result.IsSuccess)
			{
				result = OpenModalWindow( this.PageUrl, 750, 536,  "Transactions"  );
			}
			
			return result;
		}

		#region Overriden Implementation

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result = base.SetDefaultValues ();

			ILicenseApplication l_oLicApp = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, CurrentUser);
			if (l_oLicApp != null)
			{
				CompList.Add (l_oLicApp,m_License);
			}						
			return result;
		}


		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad ();
			// Same license check as PageUrl, so billing data is loaded only for the page that
			// expects it.
			if ( CurrentUser.HasPurchasedServerLicense ( "CDR Billing" ) )
				result += LoadTransactionsGrid ();
			
			return result;
		}

		#endregion

		protected override string PageUrl
		{
			get
			{
				if ( !CurrentUser.HasPurchasedServerLicense ( "CDR Billing" ) )
					return PagePath + "/LicenseViewTransaction.aspx";
				else
					return PagePath + "/LicenseViewTransactionBilling.aspx";
			}
		}

		/// <summary>
		/// Builds a per-instance key, the applet instance ID followed by _SOURCE.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}
		
		#region Data Grid Implementation
		private Result LoadTransactionsGrid()
		{

			Result result = Result.Success;

			ILicenseApplication LicApplic = (ILicenseApplication)CompList.GetByID(m_License);
			if ( LicApplic != null)
			{
				System.Data.DataTable coll = new System.Data.DataTable();
				result +=  LicApplic.Application.LoadFeeTransactionsBilling( ref coll );
				// Data goes to the live grid control if it is found, otherwise to the grid's saved
				// GridState; nothing is added when the table is null.
				Grid myGrid = (Grid)FindControl("gFeeTransactions");
				if ( null != myGrid )
				{
					if ( null != coll )
					{
						result += myGrid.AddData( coll );
					}
				}
				else
				{
					GridState gs = (GridState)GetControlValue("gFeeTransactions");
					if (null != gs && null != coll)
					{
						result += gs.AddData( coll );
					}
				}
			}
			return result;
		}
		#endregion
	}
}
