/*
 * Shows one license application in a browser detail panel. SetDefaultValues adds the
 * LicenseApplication component, and InitViewEx turns the incoming key into a license key, loads
 * that component and sets PrimaryKey before the base class initializes. PageUrl picks the status
 * view or a blank view from ApplViewRights. ApplViewRights is worked out once from the user's
 * access rights and cached in state until CleanUpStateSettings removes it. OnLicenseInfoViewer
 * opens the full viewer for the loaded license.
 */
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.Core.ServerObjects;
using Welririx.Logger;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.CDR.BusinessLicense
{
    public class LicenseBrowserInfoApplet : BrowserDetailApplet
    {
        #region Constants

        /// <summary>
        /// License key taken from InitViewEx's key; it is a plain field, not applet state.
        /// </summary>
        int appKey;

        #endregion


        #region Constructor

        public LicenseBrowserInfoApplet()
            : base()
        {
        }
        
        #endregion


        #region Properties

        /// <summary>
        /// On first read, HaveAccRight is called with the view-license right path for the
        /// application's license type and the view right path for its status code, and the answer
        /// is cached in state. If the component is missing it returns false and caches nothing.
        /// </summary>
        protected bool ApplViewRights
        {
            get
            {
                if (GetStateValue("ApplViewRights") == null)
                {
                    ILicenseApplication oApplication = (ILicenseApplication)CompList.GetByID("LicenseApplication");
                    if (oApplication != null)
                    {
                        bool ApplViewRights = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + oApplication.LicenseType.LicenseType + "/License/View License/View License",
                                                                        "CDR/Business License/Status Codes/License/View License/View/Status/" + oApplication.BusinessLicenseStatus.Code);
                        SaveStateValue("ApplViewRights", ApplViewRights);
                        return ApplViewRights;
                    }
                    return false;
                }
                else
                {
                    return (bool)GetStateValue("ApplViewRights");
                }
            }
        }

        protected override string PageUrl
        {
            get
            {
                if (ApplViewRights)
                {
                    return (this.PagePath + "/LicenseApplViewerTabStatus.ascx");
                }
                else
                {
                    return (this.PagePath + "/LicenseApplViewerTabStatusBlank.ascx");
                }
            }
        }
        #endregion


        #region Methods

        protected override Result SetDefaultValues()
        {
            Result oResult = base.SetDefaultValues();
            CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication"), "LicenseApplication");
            return oResult;
        }

        protected override Result RetrieveStateSettings()
        {
            Result oResult = base.RetrieveStateSettings();
            return oResult;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("ApplViewRights");
        }

        /// <summary>
        /// A string key is parsed with int.Parse and an int key is used as is. Any other type shows
        /// a message box and returns NoDataFound before the base view is set up. A null key skips
        /// loading and goes straight to the base.
        /// </summary>
        public Result InitViewEx(object key, string id, string action)
        {
            Result oResult = Result.Success;

            if (key != null)
            {
                // Set license component primary key

                if (key is string)
                {
                    appKey = int.Parse((string)key);

                }
                else if (key is int)
                {
                    appKey = (int)key;
                }
                else
                {
                    this.OpenMessageBox("Check the key's type.");
                    oResult = Result.NoDataFound;
                    return oResult;
                }

                if (oResult.IsSuccess && oResult.Code != 100)
                {
                    ILicenseApplication appB = (ILicenseApplication)this.CompList.GetByID("LicenseApplication");
                    oResult = appB.Clear();

                    if (oResult.IsSuccess)
                    {
                        appB.LicenseKey = (int)appKey;
                        oResult = appB.LoadByKey();
                    }

                    // A load that succeeds with code 100 is treated as no record, and PrimaryKey
                    // falls back to 1. Example: key "42" that loads normally gives PrimaryKey 42.
                    if (oResult.IsSuccess && oResult.Code != 100)
                    {
                        this.PrimaryKey = appKey;
                    }
                    else
                    {
                        this.PrimaryKey = 1;
                    }
                }
            }
            if (oResult.IsSuccess)
            {
                oResult = base.InitViewEx(key, id);
            }
            return oResult;
        }

        /// <summary>
        /// Performs no checks and always reports Success.
        /// </summary>
        public override Result OnValidate()
        {
            Result oResult = Result.Success;
            return oResult;
        }

        #endregion

        #region Rule Methods

        /// <summary>
        /// Opens the application viewer only when the loaded license key is above 1, passing that
        /// key with no close callback; Success is returned either way.
        /// </summary>
        public Result OnLicenseInfoViewer()
        {
            Result oResult = Result.Success;
            ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID("LicenseApplication");
            if (oApp != null)
            {
                if (oApp.LicenseKey > 1)
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.LicApplicationViewerApplet", (Welririx.UI.Web.Events.EventDelegate)null, oApp.LicenseKey);
                }
            }

            return oResult;
        }
        #endregion
    }
}
