/*
 * Opens a modal window listing the deposit accounts of one license application. SetDefaultValues
 * creates a LicenseApplication component and registers it in CompList under m_License. InitView
 * later fetches that component, sets its key and loads it. Only on success does it resolve the
 * window title and open LicenseViewDeposits.aspx, whose grid binds through the same component ID.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseViewDepositsApplet.
	/// </summary>
	public class LicenseViewDepositsApplet : ChildVisualApplet
	{
		private const string m_License = "LicenseApplication";

		#region Public Methods		
		public override Result InitView( object objKey )
		{
			Result result = Result.Success;

			// Convert.ToInt32 throws on a key that is not numeric.
			int licenseKey = Convert.ToInt32(objKey);

			ILicenseApplication  LicApp = (ILicenseApplication)CompList.GetByID (m_License);
			LicApp.LicenseKey = licenseKey;
			result = LicApp.LoadByKey();

			if (result.IsSuccess)
			{
				string title = "Deposits";
				
				// The title starts as Deposits and is passed by ref for localization under
				// DepositTitle; the window opens only if that lookup succeeds.
				result += LoadLocalString( ref title, "DepositTitle");
				
				if ( result.IsSuccess )
				{
					result = OpenModalWindow( this.PageUrl, 750, 536,  title  );
				}
			}
			
			return result;
		}

		#endregion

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

			return result;
		}

		#endregion
		      
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/LicenseViewDeposits.aspx";
			}
		}
	}
}
