/*
 * Opens a popup that lists the change log of one license detail. It loads the detail and its log
 * collection and registers them under the names that the log page binds to. It then opens that
 * page at 673 by 536.
 */
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseDetailLogApplet.
	/// </summary>
	public class LicenseDetailLogApplet : ChildVisualApplet
	{
		/// <summary>
		/// These names must match the Bind paths in LicenseDetailLogPage, "Detail..." and
		/// "DetailLog".
		/// </summary>
		private const string m_DETAIL = "Detail";
		private const string m_DETAILLOG = "DetailLog";

		#region SetDefaultValues method.
		/// <summary>
		/// Sets the default values.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result = base.SetDefaultValues ();

			return result;
		}
		#endregion

		#region InitView method.
		/// <summary>
		/// Initializes the view.
		/// </summary>
		/// <param name="oKey">O key.</param>
		/// <returns></returns>
		public override Result InitView(object oKey)
		{
			Result result = Result.Success;

			string sParentKey = oKey.ToString();
			ILicenseDetail oLicenseDetail = (ILicenseDetail) NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
			ILicenseDetailLogCollection oLicenseDetailLog = (ILicenseDetailLogCollection) NewComponent("Welririx.CDR.BusinessLicense.LicenseDetailLogCollection");
			
			if(oLicenseDetail != null && oLicenseDetailLog != null)
			{
				CompList.Add(oLicenseDetail, m_DETAIL);
				CompList.Add(oLicenseDetailLog, m_DETAILLOG);

				// An empty key skips loading, and the window still opens with unloaded components.
				// A non-numeric key makes int.Parse throw.
				if(sParentKey.Length > 0)
				{
					oLicenseDetail.LicenseDetailKey = int.Parse(sParentKey);
					oLicenseDetailLog.LicenseDetail = int.Parse(sParentKey);;
				
					result += oLicenseDetail.LoadByKey();
					// The log is loaded only after the detail loads successfully.
					if(result.IsSuccess)
					{
						result += oLicenseDetailLog.Load();
					}
				}
				
				if(result.IsSuccess)
					result += OpenWindow(PagePath + "/LicenseDetailLogPage.aspx", 673, 536);
			}
			return result;
		}
		#endregion
	}
}
