/*
 * Shows the status of one license application and offers a follow-up status check. InitView saves
 * the optional messages and keys to applet state, loads the application by key into the component
 * that SetDefaultValues registers under m_APBLDG, and opens the status page modally or as the
 * current view. InitialLoad later reads those state values back onto the page's text buttons.
 * OnCheckStatus closes the modal view and hands over to OnCheckApplicationStatus, which calls the
 * status check applet for the loaded key.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;


namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Applet for Displaying the status of a license application
	/// </summary>
	public class LicenseApplicationStatusApplet : ChildVisualApplet
	{
        /// <summary>
        /// CompList id under which the LicenseApplication component is stored and later fetched by
        /// InitView and OnCheckApplicationStatus.
        /// </summary>
        private const string m_APBLDG = "LicenseApplication";

		public LicenseApplicationStatusApplet()
		{
		}


        #region Applet Events

        ///////////////////////////////////////////////////
        #region Retrive and Save Session State Settings

        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            return result;
        }

        /// <summary>
        /// Save certain applet properties using Session State
        /// that persists across multiple server invocations/page views.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Clears the six state keys that InitView writes, so their values do not carry over to a
        /// later use of the applet.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue("BeginMessage");
            this.ClearStateValue("EndMessage");
            this.ClearStateValue("ZoomMessage");
            this.ClearStateValue("TheKey");
            this.ClearStateValue("ZoomMoniker");
            this.ClearStateValue("ZoomKey");
        }

        #endregion

        protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();

                // Earlier components are removed so that only a fresh LicenseApplication sits
                // under m_APBLDG.
                if (CompList != null)
                    CompList.Clear();

                CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication",
                    Context.CurrentUser), m_APBLDG);          

			}
			catch (Exception e)
			{
				// Exceptions are shown in an error box, and the result returned is whatever the
				// base call produced.
				OpenErrorBox(e);
			}

			return result;
		}
        /// <summary>
        /// The first chance to get the state settings after being restored.
        /// </summary>
        /// <returns></returns>


        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result += base.InitialLoad();

            if (result.IsSuccess)
            {
                string sBeginMessage = (string)GetStateValue("BeginMessage");
                string sZoomMessage = (string)GetStateValue("ZoomMessage");
                string sEndMessage = (string)GetStateValue("EndMessage");
                string sZoomMoniker = (string)GetStateValue("ZoomMoniker");
                int iKey = (int)GetStateValue("TheKey");
                object objZoomKey = GetStateValue("ZoomKey");
                // A missing ZoomKey becomes 0, which fails the greater-than-1 test below and keeps
                // the zoom button's text unchanged.
                int iZoomKey = (objZoomKey != null) ? (int)objZoomKey : 0;

                TextButton tbBeginMsg = (TextButton)FindControl("tbBeginMsg");
                TextButton tbEndMsg = (TextButton)FindControl("tbEndMsg");
                TextButton tbZoomMsg = (TextButton)FindControl("tbZoomMsg");

                if (tbBeginMsg != null && sBeginMessage != null && sBeginMessage.Length > 0)
                {
                    tbBeginMsg.Text = sBeginMessage;
                    tbBeginMsg.Font.Underline = false;
                }


                // The zoom text is set only when the zoom key is above 1 and both the message and
                // the moniker are non-empty; ZoomKey 1 with a message leaves the button untouched.
                if (tbZoomMsg != null && iZoomKey > 1 && sZoomMessage != null && sZoomMessage.Length > 0 && sZoomMoniker != null && sZoomMoniker.Length > 0)
                {
                    tbZoomMsg.Text = sZoomMessage;
                }
                if (tbEndMsg != null && sEndMessage != null && sEndMessage.Length > 0)
                {
                    tbEndMsg.Text = sEndMessage;
                    tbEndMsg.Font.Underline = false;
                }

            }

            return result;
        }

        /// <summary>
        /// Public event method to initialize the view of this applet.
        /// </summary>
        /// <param name="bModal"></param>
        /// <param name="objKey"></param>
        /// <returns>Result</returns>
        public Result InitView(bool bModal,
            bool bAddZoom,
            object objKey,
            string sBeginMessage,
            string sZoom,
            string sEndMessage,
            string sZoomMoniker,
            object objZoomKey)
        {
            Result result = Result.Success;

            try
            {
                // Null arguments leave any earlier state value in place; the zoom message is saved
                // only when bAddZoom is true.
                if (sBeginMessage != null)
                {
                    this.SaveStateValue("BeginMessage", sBeginMessage);
                }

                if (sZoom != null)
                {
                    if (bAddZoom)
                    {
                        this.SaveStateValue("ZoomMessage", sZoom);
                    }
                }

                if (sEndMessage != null)
                {
                    this.SaveStateValue("EndMessage", sEndMessage);
                }

                if (objKey != null)
                {
                    this.SaveStateValue("TheKey", (int)objKey);
                }
                if (sZoomMoniker != null)
                {
                    this.SaveStateValue("ZoomMoniker", sZoomMoniker);
                }
                if (objZoomKey != null)
                {
                    this.SaveStateValue("ZoomKey", (int)objZoomKey);
                }
                // objKey must be a boxed int: null throws here and is reported through the error
                // box below.
                int iKey = (int)objKey;

                ILicenseApplication permit = (ILicenseApplication)CompList.GetByID(m_APBLDG);
                permit.LicenseKey = iKey;
                // A failed load is turned into an exception so its description reaches the error
                // box, and the failed result is returned.
                result = permit.LoadByKey ();
                if(result.IsSuccess)
                {
                    if(bModal)
                    {
                        result = base.OpenModalWindow( base.PagePath + "/LicenseApplicationStatus.aspx",  770, 386, "License Status");
                    }
                    else
                    {
                        base.SetViewPage(base.PagePath + "/LicenseApplicationStatus.aspx");
                    }
                }
                else
                {
                    throw new Exception( result.Description );
                }
            }
            catch (Exception e)
            {
                OpenErrorBox( e );
            }
            return result;

        }

        /// <summary>
        /// Public button method to close the view used when the form is in non-modal mode.
        /// </summary>
        public void OnAPStatusClose()
        {
            this.CompList.Clear();
            this.CloseView();
        }

        public Result OnCheckStatus()
        {
            Result result = Result.Success;
            // The method to continue with is named by string, so renaming OnCheckApplicationStatus
            // means changing this literal too.
            base.CloseModalView("OnCheckApplicationStatus");

            return result;

        }

        public Result OnCheckApplicationStatus()
        {
            Result result = Result.Success;
            ILicenseApplication permit = (ILicenseApplication)CompList.GetByID(m_APBLDG);

            if (permit != null)
            {
                // Keys of 1 or less call no child applet and return success.
                if (permit.LicenseKey > 1)
                {
                    result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseCheckLicenseStatusApplet"
                        , null
                        , true
                        , permit.LicenseKey
                        );

                }
            }

            return result;


        }
        #endregion
    }
}
