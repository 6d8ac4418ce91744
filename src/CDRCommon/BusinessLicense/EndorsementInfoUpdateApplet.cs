/*
 * Applet behind EndorsementInfoUpdate.aspx. SetDefaultValues puts a fresh Endorsement component
 * into CompList under "Endorsement". InitView loads it by key and opens the page as a normal
 * window, and the page's bound fields then edit that component. Save validates the page, updates
 * the endorsement, and closes the view. Cancel clears the components and closes. Exceptions in
 * setup and InitView are shown in an error box rather than thrown to the caller.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Child applet whose handler names match the rule ids set on EndorsementInfoUpdate.aspx.
    /// </summary>
    public class EndorsementInfoUpdateApplet : ChildVisualApplet
    {
        #region Protected Declarations

        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        #endregion

        #region Constants

        private const string m_Endorsement = "Endorsement";
        #endregion

        #region Overidden Methods

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            try
            {
                result = base.SetDefaultValues();
                // Guards against a null list before clearing it.
                if (CompList != null)
                {
                    CompList.Clear();
                }

                // Unlike the other endorsement applets, AutoLoad and ProcessCollectionsRecursively
                // are left at their defaults here.
                CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.Endorsement",Context.CurrentUser), m_Endorsement);
            }
            catch (Exception ex)
            {
                // On an exception the error box is shown and the base's result is returned.
                OpenErrorBox(ex);
            }

            return result;
        }

        public override Result InitView(object oKey)
        {
            Result result = Result.Success;
            try
            {
                // Retrieve values for update screen editing
                int nEndorsementKey = (int)oKey;
                IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);
                iEndorsement.EndorsementKey = nEndorsementKey;
                result = iEndorsement.LoadByKey();

                if (result.IsSuccess)
                {
                    result = OpenWindow(PagePath + "/EndorsementInfoUpdate.aspx", 800, 636);
                }
                else
                {
                    // A failed load becomes an exception so the catch shows it. The failing result
                    // is still returned.
                    throw new Exception(result.Description);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        public void OnChangeAPInfoCancel()
        {
            // Cancel button was pressed. Do nothing and close the view.
            CompList.Clear();
            CloseView();
        }

        public Result OnChangeEndrInfoSave()
        {
            Result result = Result.Success;

            // If page validation fails, nothing is updated, the window stays open and Success is
            // returned.
            if (ValidatePageControls())
            {
                IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);
                if (iEndorsement != null)
                {
                    result += iEndorsement.Update();
                    if (result.IsSuccess)
                    {
                        // The view closes only after a successful update. A failed update is
                        // returned and leaves the page open.
                        CloseView();
                    }
                }
            }

            return result;
        }

        #endregion

    }
}
