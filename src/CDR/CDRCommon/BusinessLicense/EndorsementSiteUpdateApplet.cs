/*
 * Applet that edits an endorsement's site address in a modal window. SetDefaultValues puts an
 * Endorsement component into CompList that does not load itself. InitView sets that component's
 * key from the caller, loads it, and opens EndorsementSiteUpdate.aspx modally. InitialLoad puts
 * the address control into the page. Save validates the child applets, updates the endorsement,
 * and closes the window, handing back the address key and location. Clear blanks the edit-box
 * values, and close shuts the window without returning data.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Applet for Endorsement Address  Update.
    /// </summary>
    public class EndorsementSiteUpdateApplet : ChildVisualApplet
    {

        #region Private Constants
        private const string m_ENDORSEMENT = "Endorsement";

        private const string m_ENDORSEADDRESS = "Address";

        #endregion
        #region Constructors

        public EndorsementSiteUpdateApplet()
        {
        }
        #endregion

        #region Overridden Methods

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result += base.SetDefaultValues();
            // Earlier components are dropped, so the endorsement added below starts out unloaded
            // for this view.
            CompList.Clear();
            if (CompList.GetByID(m_ENDORSEMENT) == null)
            {
                IEndorsement iEndorsement = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement", CurrentUser);
                if (iEndorsement != null)
                {
                    iEndorsement.ProcessCollectionsRecursively = true;
                    // With AutoLoad off, the component stays empty until InitView sets
                    // EndorsementKey and calls LoadByKey.
                    iEndorsement.AutoLoad = false;
                    CompList.Add(iEndorsement, m_ENDORSEMENT);
                }
            }
            return result;
        }

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
			// Loads the address user control into the page's ctlInfo container.
			SwapView("ctlInfo", PagePath + "/EndorsementUpdateAddress.ascx");
            return result;
        }

        public override Result InitView(object nKey)
        {
            Result result = Result.Success;
            IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_ENDORSEMENT);
            // nKey must be a boxed int, or the cast throws. The component must already exist from
            // SetDefaultValues.
            iEndorsement.EndorsementKey = (int)nKey;
            result = iEndorsement.LoadByKey();

            if (result.IsSuccess)
            {
                // The 800x314 modal window opens only after the endorsement has loaded. A failed
                // load is returned and no window opens.
                result += OpenModalWindow(PagePath + "/EndorsementSiteUpdate.aspx", 800, 314, "Endorsement Address");
            }
            return result;
        }
        #endregion

        public Result OnSaveEndorsementAddress()
        {
            Result result = Result.Success;
            IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_ENDORSEMENT);

            // Validation comes first. If it fails, Update is skipped and the window stays open
            // with the failing result.
            result = ValidateChildApplets();
            if (result.IsSuccess)
            {
                result = iEndorsement.Update();
            }
            if (result.IsSuccess)
            {
                // Closes with true plus the updated address key and location, so the caller can
                // show the new site.
                CloseModalView(true, iEndorsement.Address.AddressKey, iEndorsement.Location);
            }
            return result;
        }

        public Result OnSiteClosed()
        {
            // Closes with true but passes no address data back.
            return CloseModalView(true);
        }

        public Result OnClearEndorseAddr()
        {
            Result result = Result.Success;
            // Scans every posted control value and blanks those whose key looks like an edit box.
            System.Collections.IDictionaryEnumerator ctlValues = VContext.ControlValues.GetEnumerator();
            string controlKey = "";
            int[] ebIndex = new int[2] { 0, 0 };

            System.Collections.ArrayList lValuesToUpdate = new System.Collections.ArrayList();

            if (ctlValues != null)
            {
                while (ctlValues.MoveNext())
                {
                    ebIndex[0] = 0;
                    ebIndex[1] = 0;
                    controlKey = ctlValues.Key.ToString();
                    ebIndex[0] = controlKey.IndexOf("EB");
                    ebIndex[1] = controlKey.IndexOf("eb");
                    // Only keys where "EB" or "eb" appears after the first character match. For
                    // example, "ctl_ebCity" gives index 4 and is cleared, while "ebCity" gives
                    // index 0 and is left alone.
                    if (ebIndex[0] > 0 || ebIndex[1] > 0)
                    {
                        lValuesToUpdate.Add(controlKey);
                    }
                }

                // Keys are gathered first and written in a second pass, so no values are set while
                // ControlValues is still being enumerated.
                foreach (string strOldKey in lValuesToUpdate)
                {
                    SetControlValue(strOldKey, "");
                }
            }
            return result;
        }
    }
}
