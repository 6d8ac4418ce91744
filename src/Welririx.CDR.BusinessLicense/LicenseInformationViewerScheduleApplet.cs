/*
 * Edits one periodic inspection schedule of a license application in a modal window. InitView
 * registers the schedule, and optionally the application, in CompList under the ids that the
 * page's Bind paths and the helpers expect, then opens the page with a localized title. The code
 * treats a schedule key of 1 or less as not yet stored: InitialLoad then unlocks the inspection
 * type box, OnInspectionTypePopup and PeriodicSchedulesPopupClosed fill it from the license type's
 * schedule setups, and OnSaveInspectionSchedule checks the type with ValidateBeforeAdd before
 * adding. Saving writes the time schedule before the inspection schedule and closes the window
 * with the schedule as its result.
 */
namespace Welririx.CDR.BusinessLicense
{
   using System;
   using Welririx.Core;
   using Welririx.Core.Configuration;
   using Welririx.Core.Interface;
   using Welririx.Core.Diagnostics;
   using Welririx.UI.Web;
   using Welririx.UI.Web.Controls;
   using Welririx.UI.Web.Events;
   using Welririx.Resources;

	public class LicenseInformationViewerScheduleApplet: ChildVisualApplet
	{
        /// <summary>
        /// Must match the first segment of the edit page's Bind paths, such as
        /// InspectionSchedule.EffectiveDate.
        /// </summary>
        const string m_InspectionScheduleCompId = "InspectionSchedule";
        /// <summary>
        /// Id under which the two-argument InitView stores the application; OnInspectionTypePopup
        /// does nothing when it is absent.
        /// </summary>
        const string m_APPLICATION = "LicenseApplication";

        protected override string PageUrl    { get { return PagePath + "/LicenseInformationViewerScheduleEdit.aspx";  } }

        #region overrided functions
        //Cleans up the Session Attributes
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }
        #endregion

        #region Public Member Functions
        /// <summary>
        /// Use this overload when the inspection type popup or ValidateBeforeAdd is needed: it
        /// links the schedule to the application, which ValidateBeforeAdd reads through
        /// oPS.LicenseApplication, before the window opens.
        /// </summary>
        public Result InitView(IPeriodicInspectionSchedule oInspectionSchedule, ILicenseApplication oLicenseApplication)
        {
            CompList.Add(oLicenseApplication, m_APPLICATION);
            oInspectionSchedule.LicenseApplication = oLicenseApplication;
            return InitView(oInspectionSchedule);
        }

        protected override Result InitialLoad()
        {
            IPeriodicInspectionSchedule schedule = (IPeriodicInspectionSchedule)CompList.GetByID(m_InspectionScheduleCompId);
            // The inspection type box starts disabled on the page; only a schedule not yet stored
            // gets it enabled, so the type of a stored schedule cannot be changed here.
            if (schedule != null && schedule.PeriodicInspectionScheduleKey <= 1)
            {
                EditBox inspType = (EditBox)this.FindControl("ebInspectionType");
                if (inspType != null)
                {
                    inspType.Enabled = true;
                }
            }

            return base.InitialLoad();
        }

        /// <summary>
        /// The schedule is registered even when null, but the window opens only for a non-null
        /// schedule and only if the localized title loaded; otherwise the result is returned and no
        /// window appears.
        /// </summary>
        public Result InitView( IPeriodicInspectionSchedule oInspectionSchedule )
        {
           Result r = Result.Success;
           CompList.Add(oInspectionSchedule, m_InspectionScheduleCompId);

           if( oInspectionSchedule != null )
           {
              string winTitle = "";
              r += LoadLocalString(ref winTitle, "WinTitle");

              if( r.IsSuccess )
                 r = OpenModalWindow( this.PageUrl, 800, 626, winTitle );
           }

           return r;
        }
        #endregion

        // Button Click Event Handlers below
        #region Public Click Handler Functions
        public Result OnSaveInspectionSchedule()
        {
            Result r = Result.Success;

            try
            {
                // bCanAdd starts true so stored schedules skip the type check; for new ones
                // ValidateBeforeAdd decides it.
                bool bCanAdd = true;
                bool bChangeInspectionTime = false;
                IPeriodicInspectionSchedule oInspectionSchedule = (IPeriodicInspectionSchedule)CompList.GetByID(m_InspectionScheduleCompId);
                // With no schedule registered, the method does nothing and returns Success.
                if (oInspectionSchedule == null)
                { }
                else
                {
                    if (oInspectionSchedule.PeriodicInspectionScheduleKey <= 1)
                        r += ValidateBeforeAdd(out bCanAdd);

                    // When no matching setup exists, the save stops and the inspection type box
                    // shows a message instead.
                    if (bCanAdd)
                    {
                        if (this.ValidatePageControls())
                        {
                            if (oInspectionSchedule != null)
                            {
                                ITimeSchedule ots;
                                // For a stored schedule with a stored time schedule, a fresh copy
                                // is loaded so that the starting date on the page, found by a
                                // control id containing ebStartingDate, can be compared with the
                                // one in storage.
                                if (oInspectionSchedule.PeriodicInspectionScheduleKey > 1)
                                {
                                    if (oInspectionSchedule.TimeSchedule.TimeScheduleKey > 1)
                                    {
                                        ots = (ITimeSchedule)NewComponent("Welririx.Resources.TimeSchedule");
                                        if (ots != null)
                                        {
                                            ots.TimeScheduleKey = oInspectionSchedule.TimeSchedule.TimeScheduleKey;
                                            r = ots.LoadByKey();
                                            // Only the date parts are compared, so moving the
                                            // start by one or more days sets the flag, while a
                                            // change in time of day does not.
                                            if (((DateTime)GetControlValContaining("ebStartingDate")).Date != ots.StartingDate.Date)
                                                bChangeInspectionTime = true;
                                        }
                                    }
                                }

                                // A failed load above stops the save here, because r carries the
                                // load result.
                                if (r.IsSuccess)
                                    r = ValidateChildApplets();

                                if (r.IsSuccess)
                                {
                                    int key = oInspectionSchedule.PeriodicInspectionScheduleKey;
                                    if (key > 1)
                                    {
                                        if (bChangeInspectionTime)
                                        {
                                            // Reloads the bound time schedule by key, then sets
                                            // both the schedule's NextScheduled and the time
                                            // schedule's NextScheduleDate to its StartingDate, so
                                            // the next inspection follows the new start.
                                            r = oInspectionSchedule.TimeSchedule.LoadByKey();
                                            if (r.IsSuccess)
                                            {
                                                oInspectionSchedule.NextScheduled = oInspectionSchedule.TimeSchedule.StartingDate;
                                                oInspectionSchedule.TimeSchedule.NextScheduleDate = oInspectionSchedule.TimeSchedule.StartingDate;
                                                r = oInspectionSchedule.TimeSchedule.Update();
                                            }
                                        }
                                        // Updates of a stored schedule do not cascade into its
                                        // collections, while a new schedule is added with
                                        // ProcessCollectionsRecursively turned on.
                                        oInspectionSchedule.ProcessCollectionsRecursively = false;
                                        if (r.IsSuccess)
                                            r = oInspectionSchedule.Update();
                                    }
                                    else
                                    {
                                        oInspectionSchedule.ProcessCollectionsRecursively = true;
                                        // A new schedule's next dates come from the time
                                        // schedule's starting date; the time schedule is updated
                                        // first, and the schedule is added only if that succeeds.
                                        oInspectionSchedule.NextScheduled = oInspectionSchedule.TimeSchedule.StartingDate;
                                        oInspectionSchedule.TimeSchedule.NextScheduleDate = oInspectionSchedule.TimeSchedule.StartingDate;
                                        r = oInspectionSchedule.TimeSchedule.Update();
                                        if (r.IsSuccess)
                                            r = oInspectionSchedule.Add();
                                    }

                                    // The saved schedule is passed back to the opener as the modal
                                    // result.
                                    if (r.IsSuccess)
                                        r = CloseModalView(oInspectionSchedule);
                                }
                            }
                        }
                    }
                    else
                        SetValidationMessage("ebInspectionType", "No Periodic Inspection Schedule defined for this inspection type");
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return r;
        }

        public Result OnCloseInspectionSchedule()
        {
            return CloseModalView();
        }
        #endregion

        #region Private Helper Functions
        /// <summary>
        /// Asks the hosted TimeSchedulingApplet to run its OnValidate handler and returns that
        /// result; when the child applet is not found, it returns Success.
        /// </summary>
        private Result SaveTimeSchedule()
        {
            Result r = Result.Success;
            try
            {
                VisualDelegate childApplet = this.FindChild("Welririx.Resources.TimeSchedulingApplet");
                if (childApplet != null)
                    return CallChildApplet(childApplet, "OnValidate");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return r;
        }

        /// <summary>
        /// Reads the hosted time scheduling applet's PrimaryKey. Returns 0 when the applet or the
        /// value is missing, and also after a failed cast, which is reported in an error box.
        /// </summary>
        private int GetTimeScheduleKey()
        {
            int key = 0;
            Result r = Result.Success;
            try
            {
                VisualDelegate childApplet = this.FindChild("Welririx.Resources.TimeSchedulingApplet");
                if (childApplet != null)
                {
                    object val = GetDelegateProperty(childApplet, "PrimaryKey");
                    if (val != null)
                        key = (int)val;

                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return key;
        }

        /// <summary>
        /// Passes true and the application's license type key to the setup popup; without a
        /// registered application, nothing opens and Success is returned.
        /// </summary>
        public Result OnInspectionTypePopup()
        {
            Result r = Result.Success;
            // open the Record Selection popup - User can select more than one record
            ILicenseApplication oLicenseApp = (ILicenseApplication)CompList.GetByID(m_APPLICATION);
            if (oLicenseApp != null)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicensePeriodicSchedulesPopupApplet", new EventDelegate(PeriodicSchedulesPopupClosed), new object[] { true, oLicenseApp.LicenseType.LicenseTypeKey });
            }
            return r;
        }

        /// <summary>
        /// oLicenseApp here holds the schedule, fetched by m_InspectionScheduleCompId. For each
        /// cell of each selected row, a setup key above 1 is set on the schedule, that setup is
        /// loaded, and its inspection type key is copied to the schedule; the code column is shown
        /// in ebInspectionType. With several rows selected, the last row's values remain. Always
        /// returns Success.
        /// </summary>
        public Result PeriodicSchedulesPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState grdState = info[0] as GridState;
                IPeriodicInspectionSchedule oLicenseApp = (IPeriodicInspectionSchedule)CompList.GetByID(m_InspectionScheduleCompId);
                if (grdState != null)
                {
                    // has row(s) been selected?
                    if (grdState.SelectedRows.Count > 0)
                    {
                        GridState.GridRow row;
                        // loop thru records selected
                        foreach (GridState.GridRow selectedRow in grdState.SelectedRows)
                        {
                            row = (GridState.GridRow)selectedRow;
                            // get a list of all the columns on the grid
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                // Make sure this cell has a column in the grid
                                if (cell.Column.ID != null)
                                {
                                    // check if it's the Keys
                                    if (cell.Column.Bind.CompareTo("PeriodicInspectionScheduleSetup.PeriodicInspectionScheduleSetupKey") == 0)
                                    {
                                        int setupID = int.Parse(cell.Value.ToString());
                                        if (setupID > 1 && oLicenseApp != null)
                                        {
                                            oLicenseApp.PeriodicInspectionScheduleSetup.PeriodicInspectionScheduleSetupKey = setupID;
                                            oLicenseApp.PeriodicInspectionScheduleSetup.LoadByKey();
                                            oLicenseApp.InspectionType.InspectionTypeKey = oLicenseApp.PeriodicInspectionScheduleSetup.InspectionType.InspectionTypeKey;
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("PeriodicInspectionScheduleSetup.InspectionType.Code") == 0)
                                    {
                                        SetControlValue("ebInspectionType", cell.Value.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }
        /// <summary>
        /// bFound becomes true only when the schedule's inspection type code is neither empty nor a
        /// single space, the application's license type key is above 1, the license type loads, and
        /// one of its setups has the same inspection type code. The first such setup's key is
        /// copied onto the schedule. Load failures are added to r, and bFound then stays false.
        /// </summary>
        private Result ValidateBeforeAdd(out bool bFound)
        {
            Result r = Result.Success;
            bFound = false;

            IPeriodicInspectionSchedule oPS = (IPeriodicInspectionSchedule)CompList.GetByID(m_InspectionScheduleCompId);
            if (oPS.InspectionType != null && oPS.InspectionType.Code.Length > 0 && oPS.InspectionType.Code.CompareTo(" ") != 0)
            {
                // Ties the inspection type to the application's license type before LoadByID.
                oPS.InspectionType.LicenseType = oPS.LicenseApplication.LicenseType;
                r += oPS.InspectionType.LoadByID();

                // A separate license type object is loaded by key so that its schedule setups can
                // be scanned.
                ILicenseType oLicenseType = (ILicenseType)NewComponent("Welririx.CDR.BusinessLicense.LicenseType");
                if (oLicenseType != null)
                {
                    oLicenseType.LicenseTypeKey = oPS.LicenseApplication.LicenseType.LicenseTypeKey;
                    if (oLicenseType.LicenseTypeKey > 1)
                    {
                        r += oLicenseType.LoadByKey();
                        if (r.IsSuccess)
                        {
                            foreach (IPeriodicInspectionScheduleSetup oPISS in oLicenseType.PeriodicInspectionScheduleSetups)
                            {
                                if (oPISS.InspectionType.Code.CompareTo(oPS.InspectionType.Code) == 0)
                                {
                                    bFound = true;
                                    oPS.PeriodicInspectionScheduleSetup.PeriodicInspectionScheduleSetupKey = oPISS.PeriodicInspectionScheduleSetupKey;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return r;
        }
        #endregion
	}
}
