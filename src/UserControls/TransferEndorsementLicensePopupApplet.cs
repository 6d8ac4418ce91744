/*
 * License search popup that restricts results to one license type. InitView loads that type, keeps
 * its key and name in applet state and opens the shared licenses popup page. InitialLoad puts the
 * name into the license type box and locks it. PerformSearch adds a license type key filter to
 * every search. A second popup lets the user pick an application status. The source control's ID
 * is kept in session until the close callback writes the chosen key back into it.
 */
namespace Welririx.CDR.BusinessLicense
{
    using Welririx.Common;
    using Welririx.Common.WorkflowEngine;
    using Welririx.Common.CustomData;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Data.DSN;
    using Welririx.Core.Data.Paging;


    using Welririx.Core.Data.SearchBuilder;
    using Welririx.Core.Data.ValueListTranslation;

    using Welririx.Core.Logging;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    using Welririx.Logging.Automation;
    using Welririx.UI.Web.Events;
    using Welririx.Core.Package;

    using Welririx.Resources;	
    using Welririx.CDR.Common;

    /// <summary>
    /// Applet implementing the License Search.
    /// </summary>
    public class TransferEndorsementLicensePopupApplet :
        LicensesPopupApplet
    {
        #region Constructors

        public TransferEndorsementLicensePopupApplet()
            : base()
        {
            // Title used when no other title is set.
            base.DefaultTitle = "License Popup";
        }

        #endregion Constructors

        /// <summary>
        /// Keyed by instance so popups in the same session don't share a slot; for example,
        /// InstanceId "abc" gives "abc_SOURCE".
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Initialize the Search Form
        /// </summary>
        public override Result InitView(object oLicenseTypeKey)
        {
            // oLicenseTypeKey must be a boxed int, or the casts throw.
            ILicenseType iLicensetype = ServerApplication.NewComponent<ILicenseType>();
            SaveStateValue("LicenseTypeKey", (int)oLicenseTypeKey);
            iLicensetype.LicenseTypeKey = (int)oLicenseTypeKey;
            iLicensetype.LoadByKey();
            SaveStateValue("LicenseTypeString", iLicensetype.LicenseType);
            // Opens LicensesPopup.ascx from this applet's page path.
            return base.InitView(true, true, base.PagePath + "/LicensesPopup.ascx");
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            // The base load runs first, so its search controls are set up before the license type
            // box is overwritten.
            result += base.InitialLoad();
            if (GetStateValue("LicenseTypeKey") != null)
            {
                // The text becomes an empty string when no name was stored, and the box is
                // disabled so the type can't be changed.
                EditBox ebLicensetype = FindControl<EditBox>("SearchEdit_ebApplType");
                if (ebLicensetype != null)
                {
                    string strobj = "";
                    if (GetStateValue("LicenseTypeString") != null)
                    {
                        strobj = GetStateValue<string>("LicenseTypeString");
                    }
                    ebLicensetype.Text = strobj;
                    ebLicensetype.Enabled = false;
                }
            }
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            if (VContext.Session != null)
            {
                this.ClearStateValue("LicenseTypeKey");
                this.ClearStateValue("LicenseTypeString");
            }
            base.CleanUpStateSettings();
            // Removes the popup source ID so a later close callback can't write into a stale
            // control.
            VContext.Session.Remove(SessionPopupSource);
            this.ClearStateValue("PageNav");
        }

        /// <summary>
        /// Displays the Search Results
        /// </summary>
        protected override Result LoadGridData(DataTablePager table, GridState grid)
        {
            Result result = Result.Success;
            result += base.LoadGridData(table, grid);

            return result;
        }

        /// <summary>
        /// A null collection is replaced with an empty one. Only the first condition is checked: it
        /// is dropped when its value is an empty string.
        /// </summary>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result result = Result.Success;

            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
            {
                wheres.RemoveAt(0);
            }
            // Needs the key saved by InitView; without it the cast throws.
            int iLicensetype = (int)GetStateValue("LicenseTypeKey");
            // Whatever the user entered, results are limited to licenses of this one type.
            wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseType.LicenseTypeKey", ComparisonOperator.Equal, iLicensetype));
            result = base.PerformSearch(wheres, substitute);

            return result;
        }

        public Result OnApplicationStatusPopupClose(params object[] info)
        {
            Result result = Result.Success;

            // did we call back with information and do we have an originating EditBox control starting and ending
            // keys.
            if (info != null &&
                info.Length > 0 &&
                info[0] is GridState &&
                VContext.Session[SessionPopupSource] != null)
            {
                // The key is removed before use, so each callback can fill the source control at
                // most once.
                string sourceControl = VContext.Session[SessionPopupSource].ToString();
                VContext.Session.Remove(SessionPopupSource);

                // typecast the information that was passed back
                GridState selectedInfo = info[0] as GridState;

                // With no selected key nothing is changed, and Success is returned.
                if (selectedInfo.SelectedKey != null)
                {
                    result = this.SetControlValue(sourceControl, selectedInfo.SelectedKey.CastToString());
                }
            }

            return result;
        }

        public Result OnApplicationStatusPopup()
        {
            Result result = Result.Success;
            // Goes through ToString and int.Parse, so the stored key can be any value whose text
            // is an integer.
            int iLicensetypekey = int.Parse(GetStateValue("LicenseTypeKey").ToString());
            ILicenseType iLicensetype = ServerApplication.NewComponent<ILicenseType>();
            iLicensetype.LicenseTypeKey = iLicensetypekey;
            iLicensetype.LoadByKey();
            // call the applet that handles license type searches.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // The source ID was stored just before this call so that OnApplicationStatusPopupClose
            // knows which control to fill. The license type name is passed to the child applet.
            result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseStatusCodeAppPopupApplet",
                new EventDelegate(OnApplicationStatusPopupClose), true, iLicensetype.LicenseType, false);

            return result;
        }
    }
}
