/*
 * Applet that changes an endorsement's status and milestone and writes a status-log entry.
 * SetDefaultValues registers a StatusLog and an Endorsement component. InitView loads the
 * endorsement by key and opens the page. InitialLoad fills the status drop-down. The popup pair
 * lets the user pick a milestone whose key is written into ebProcessStatus. Save checks that the
 * chosen milestone exists, then updates inside a named transaction. Two string fields survive
 * between requests through the state-value methods, and cleanup also clears the popup's session
 * entry.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Summary description for Endorsement Status and State update.
    /// </summary>
    public class EndorsementStatusStateUpdateApplet : ChildVisualApplet
    {
        #region Private constants
        private const string m_Endorsement = "Endorsement";
        /// <summary>
        /// Keys under which the two state fields are saved and restored.
        /// </summary>
        private const string m_CurrentStatus = "CurrentStatus";
        private const string m_CurrentMilestone = "CurrentMilestone";

        /// <summary>
        /// The status log is a subcomponent of the license.
        /// </summary>
        private const string m_STATLOG = "StatusLog";


        #endregion


        #region Protected Declarations
        /// <summary>
        /// Session key unique to this applet instance. It holds the source ID while the milestone
        /// popup is open.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }
        #endregion


        #region Private Declarations

        private string m_CurLicenseStatusVar;
        /// <summary>
        /// Holds the endorsement's Status as text. It is set in InitView and carried between
        /// requests as the "CurrentMilestone" state value.
        /// </summary>
        private string m_CurMilestoneVar;

        #endregion

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result += base.SetDefaultValues();

            // Create the license application component
            CompList.Clear();
            if (CompList.GetByID(m_Endorsement) == null)
            {
                IEndorsement iEndorsement = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement", CurrentUser);
                // The status log is registered alongside the endorsement, so save can attach it to
                // the process-state update.
                CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.StatusLog", Context.CurrentUser), m_STATLOG);

                if (iEndorsement != null)
                {
                    iEndorsement.ProcessCollectionsRecursively = true;
                    iEndorsement.AutoLoad = false;
                    CompList.Add(iEndorsement, m_Endorsement);
                }
            }

            return result;
        }

        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();

            // Each value is cast to string, and a value that was never saved restores as null.
            m_CurLicenseStatusVar = (string)GetStateValue(m_CurrentStatus);
            m_CurMilestoneVar = (string)GetStateValue(m_CurrentMilestone);


            return result;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            // Writes both fields back so the next request's RetrieveStateSettings can restore
            // them. The final flag is passed only to the base.
            SaveStateValue(m_CurrentStatus, m_CurLicenseStatusVar);
            SaveStateValue(m_CurrentMilestone, m_CurMilestoneVar);
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_CurrentStatus);
            ClearStateValue(m_CurrentMilestone);
            // The popup's session entry is also removed, so a stale source ID doesn't outlive the
            // applet.
            VContext.Session.Remove(SessionPopupSource);
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result += base.InitialLoad();


            if (result.IsSuccess)
            {
                IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);
                // If the control isn't on the page or the endorsement is missing, the drop-down is
                // left untouched.
                DropDownBox ddbEndrStatus = (DropDownBox)this.FindControl("ddbEndrStatus");

                DropDownItem iCompleteStatus = new DropDownItem();
                DropDownItem iOpenStatus = new DropDownItem();
                DropDownItem iProcessingStatus = new DropDownItem();
                
                if (ddbEndrStatus != null && iEndorsement != null)
                {
                    // A Complete or Closed endorsement gets a disabled, empty drop-down, so its
                    // status can't be changed here.
                    if (iEndorsement.Status == LicenseEndorsementStatus.Complete  ||
                        iEndorsement.Status == LicenseEndorsementStatus.Closed)
                    {
                        ddbEndrStatus.Enabled = false;
                    }
                    else
                    {
                        if (iOpenStatus != null && iCompleteStatus != null && iProcessingStatus != null)
                        {
                            //Load all possible status combo
                            iOpenStatus.ID = "ddi_1";
                            // Only Open and Processing are offered. Text and Value are both the
                            // enum name, so choosing Processing posts "Processing".
                            iOpenStatus.Text = LicenseEndorsementStatus.Open.ToString();
                            iOpenStatus.Value = LicenseEndorsementStatus.Open.ToString();
                            ddbEndrStatus.AddItem(iOpenStatus);

                            iProcessingStatus.ID = "ddi_2";
                            iProcessingStatus.Text = LicenseEndorsementStatus.Processing.ToString();
                            iProcessingStatus.Value = LicenseEndorsementStatus.Processing.ToString();
                            ddbEndrStatus.AddItem(iProcessingStatus);

                            // Preselects the item whose text equals the current status name. For
                            // example, an Open endorsement shows "Open".
                            ddbEndrStatus.SelectedText = iEndorsement.Status.ToString();
                        }
                    }
                 }
                 
            }
            return result;
        }

        #region Overridden Methods
        public override Result InitView(object objKey)
        {
            Result result = Result.Success;
            try
            {
                // Retrieve values for update screen editing
                int nEndorseKey = (int)objKey;
                IEndorsement iEndorse = (IEndorsement)CompList.GetByID(m_Endorsement);
                iEndorse.EndorsementKey = nEndorseKey;
                result = iEndorse.LoadByKey();

                if (result.IsSuccess)
                {
                    // Store the original status for later.
                    m_CurMilestoneVar = iEndorse.Status.ToString();
                    // A non-modal 800x636 window opens only after the load succeeds.
                    result = OpenWindow(PagePath + "/EndorsementStatusStateUpdate.aspx", 800, 636);
                }
                else
                {
                    // A failed load becomes an exception so the catch shows an error box. The
                    // returned result still carries the failure.
                    throw new Exception(result.Description);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        #endregion


        #region Public Event Methods

        public void OnChangeStateStatusCancel()
        {
            // Cancel button was pressed. Do nothing and close the view.
            CompList.Clear();
            // Components are dropped and the view closes with no result passed back.
            CloseView();
        }


        public Result OnChangeStateStatusSave()
        {
            Result result = Result.Success;
            IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);
            IStatusLog iStatusLog = (IStatusLog)CompList.GetByID(m_STATLOG);

            if (iEndorsement != null && iStatusLog != null)
            {
                // The update goes straight ahead only if the endorsement's process state loads and
                // is found.
                Result res = iEndorsement.ProcessState.LoadByID();

                if (res.IsSuccess && !res.IsNoDataFound)
                {
                    if (ValidatePageControls() == true)
                    {
                        if (iEndorsement != null)
                        {
                            // The same transaction name is used to begin, commit and roll back. A
                            // failed UpdateProcessState rolls back both the endorsement change and
                            // the log entry.
                            result += ((IComponent)iEndorsement).BeginTransaction("UpdateProcessStateStatus");
                            if( result.IsSuccess )
                            {
                                // The log entry is linked to both the endorsement and its license
                                // application before UpdateProcessState writes it.
                                iStatusLog.License = iEndorsement.LicenseApplication;
                                iStatusLog.Endorsement = iEndorsement;

                                result += iEndorsement.UpdateProcessState(iStatusLog);

                                if( result.IsSuccess )
                                {
                                    ((IComponent)iEndorsement).CommitTransaction("UpdateProcessStateStatus");
                                }
                                else
                                {
                                    ((IComponent)iEndorsement).RollBackTransaction("UpdateProcessStateStatus");
                                }
                            }
                            else
                            {
                                // Reached only when BeginTransaction fails. A fixed error code and
                                // text are added to the result.
                                result += new Result((int)CDRLicenseMessages.LICENSE_UNABLETO_UPDATE_ENDR_STAT_MILESTONE, "Unexpected error during update of endorsement status and milestone");
                            }
                        }
                    }
                }
                else
                {
                    // The milestone was not found. A message is shown unless the endorsement type
                    // has no milestones set up.
                    bool pass = true;

                    IEndorsementProcessStateCollection iEPSC = (IEndorsementProcessStateCollection)NewComponent("Welririx.CDR.BusinessLicense.EndorsementProcessStateCollection");
                    if (iEPSC != null)
                    {
                      iEPSC.EndorsementType = iEndorsement.EndorsementType.EndorsementTypeKey;
                      Result resp = iEPSC.Load();
                      // When the type's process-state list loads with no data, the type has no
                      // milestones. The update then runs without one and pass is cleared, so no
                      // message appears.
                      if (resp.IsSuccess && resp.IsNoDataFound)
                      {
                          pass = false;
                          if (ValidatePageControls() == true)
                          {
                              if (iEndorsement != null)
                              {
                                  result += ((IComponent)iEndorsement).BeginTransaction("UpdateProcessStateStatus");
                                  if (result.IsSuccess)
                                  {
                                      iStatusLog.License = iEndorsement.LicenseApplication;
                                      iStatusLog.Endorsement = iEndorsement;

                                      result += iEndorsement.UpdateProcessState(iStatusLog);

                                      if (result.IsSuccess)
                                      {
                                          ((IComponent)iEndorsement).CommitTransaction("UpdateProcessStateStatus");
                                      }
                                      else
                                      {
                                          ((IComponent)iEndorsement).RollBackTransaction("UpdateProcessStateStatus");
                                      }
                                  }
                                  else
                                  {
                                      result += new Result((int)CDRLicenseMessages.LICENSE_UNABLETO_UPDATE_ENDR_STAT_MILESTONE, "Unexpected error during update of endorsement status and milestone");
                                  }
                              }
                          }
                      }
                    }

                    if (pass)
                    {
                        // Also reached when the collection can't be created or its load fails.
                        string szInvalidMilestone = "";
                        // Uses the local "InvalidMilestone" string, falling back to built-in
                        // English text when none is found.
                        Result retrieved = LoadLocalString(ref szInvalidMilestone, "InvalidMilestone");
                        if (retrieved.IsNoDataFound)
                        {
                            szInvalidMilestone = "Invalid endorsement milestone";
                        }

                        OpenMessageBox(szInvalidMilestone);
                    }
                }
            }
            else
            {
                    result = new Result((int)CDRLicenseMessages.LICENSE_UNABLETO_UPDATE_ENDR_STAT_MILESTONE, "Unexpected error during update of endorsement status and milestone");
            }

            // Only a successful result clears the components and closes the view. Any failure
            // keeps the window open and is returned.
            if (result.IsSuccess == true)
            {
                // Clear out the license component
                CompList.Clear();

                // Close the view.
                CloseView();
            }

            return result;
        }

        public Result OnEndorsementMilestonePopupClosed(params object[] info)
        {
            // The session entry is removed first, whether or not a selection came back.
            VContext.Session.Remove(SessionPopupSource);

            // Only a GridState first argument with a string SelectedKey is used. That key is
            // written into the ebProcessStatus control, and anything else is ignored. The method
            // always returns Success.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                object oPopupSource = ((GridState)info[0]).SelectedKey;

                if (oPopupSource is string)
                {
                    SetControlValueContaining("ebProcessStatus", oPopupSource.ToString());
                }
            }

            return Result.Success;
        }

        public Result OnEndorsementMilestonePopup()
        {
            Result result = Result.Success;

            // Call popup applet  
            IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);
            if( iEndorsement != null )
            {
                // Records which source opened the popup, under this instance's session key, before
                // the child applet starts.
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                // Opens the milestone popup with the license type key and the endorsement type,
                // and registers OnEndorsementMilestonePopupClosed as the callback. Without an
                // endorsement nothing opens and Success is returned.
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseProcessStatePopupApplet", new EventDelegate(OnEndorsementMilestonePopupClosed),
                                         true,
                                         iEndorsement.LicenseApplication.LicenseType.LicenseTypeKey,
                                         iEndorsement.EndorsementType);
            }

            return result;
        }

        #endregion

    }
}
