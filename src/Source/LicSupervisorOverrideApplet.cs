/*
 * Runs the supervisor override dialog that moves a license application on to its next process
 * state. SetDefaultValues registers a supervisor approval and a license application in CompList.
 * InitView then loads the application by key and opens the override page in a modal window.
 * InitialLoad fills in the from and to milestones and decides whether the current user may
 * override. OnSupervisorOverrideSave either accepts the current user or checks a typed user name,
 * password and that user's access, then calls ProcessNextState on the application with the
 * approval and closes the window. The access decision is kept in applet state between requests.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.CDR.Inspection;


namespace Welririx.CDR.BusinessLicense
{
    public class LicSupervisorOverrideApplet : ChildVisualApplet
    {
        #region Private Constants
        /// <summary>
        /// CompList id of the supervisor approval, whose milestone codes and supervisor user name
        /// the page's edit boxes bind to.
        /// </summary>
        private const string m_SUPOVR = "SupervisorApproval";
        /// <summary>
        /// CompList id of the license application being overridden; the page binds the license
        /// number through it.
        /// </summary>
        private const string m_APPL   = "LicenseApplication";
        #endregion
        
        #region Private Property
        protected bool HasSupervisorOverrideAccess
        {
            get
            {
                // A missing state value reads as false, so access counts as denied until
                // InitialLoad stores a decision.
                return GetStateValue("HasSupervisorOverrideAccess")!= null && (bool)GetStateValue("HasSupervisorOverrideAccess");
            }
            set
            {
                SaveStateValue("HasSupervisorOverrideAccess", value);
            }
        }
        #endregion

        #region - Method   - InitView(...) ---> InitViewByApplication
        /// <summary>
        /// This method was called when the Applet is initialized. It loads the license
        /// application and opens the supervisor override page as a modal window.
        /// </summary>
        /// <param name="key">
        /// The license application key
        /// </param>
        /// 
        /// <returns>
        /// A Result Object passed back indicating if the method successfully performed its
        /// intent or not.
        /// </returns>
        public Result InitView(int key)
        {
            Result result = Result.Success;
            
            // Only keys greater than 1 are loaded. Keys of 0, 1 or below show the invalid key
            // message without opening the window.
            if (key > 1)
            {
                // Uses the application component that SetDefaultValues registered under m_APPL.
                ILicenseApplication licenseApplication = (ILicenseApplication)CompList.GetByID(m_APPL);
                licenseApplication.LicenseKey = key;
                result = licenseApplication.LoadByKey();
                if (result.IsSuccess)
                {
                    // A successful load that finds no application is reported the same way as a
                    // bad key.
                    if (!result.IsNoDataFound)
                        result = OpenModalWindow(PagePath + "/LicSupervisorOverride.aspx", 720, 586, "Supervisor Override");
                    else
                        result = OpenMessageBox("Invalid License Application Key");
                }
            }
            else
                result = OpenMessageBox("Invalid License Application Key");

            return result;
        }
        #endregion

        #region Defaults

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result = base.SetDefaultValues();

            if (result.IsSuccess)
            {
                //Supervisor Approval
                if (CompList.GetByID(m_SUPOVR) == null)
                {
                    // Components are created only when absent, so a repeated call keeps an
                    // application that InitView already loaded.
                    ISupervisorApproval supovrApp = NewComponent<ISupervisorApproval>();
                    
                    if (supovrApp != null)
                    {
                        CompList.Add(supovrApp,m_SUPOVR);
                    }
                }
                
                //License Application
                if (CompList.GetByID(m_APPL) == null)
                {
                    ILicenseApplication licenseApplication = NewComponent<ILicenseApplication>();
                    if (licenseApplication != null)
                    {
                        CompList.Add(licenseApplication, m_APPL);
                    }
                }           
            }

            return result;
        }
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Clears the stored access decision so that a later run of the applet decides it
            // again.
            ClearStateValue("HasSupervisorOverrideAccess");
        }
        #endregion

        #region Initial Load

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            
            //
            //License Application
            ILicenseApplication licenseApplication = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licenseApplication != null)
            {
                // The application must already be loaded, normally by InitView, before the
                // milestones and access can be worked out.
                if (licenseApplication.IsLoaded)
                {
                    
                    //check to see if the supervisor has the authority to override
                    //at the same time check user has the access
                    bool hasOVR = (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", licenseApplication.LicenseType.LicenseType, "License", "View License", "Action Menu", "Supervisor Override" }) &&
                                   CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "Action Menu", "Supervisor Override", "Status", licenseApplication.BusinessLicenseStatus.Code }));
                    
                    // The current user needs both permissions: the override action under the
                    // application's license type, and the override action under its current status
                    // code. Lacking either one means a supervisor has to sign in when saving.
                    if (hasOVR)
                    {
                        HasSupervisorOverrideAccess = true;
                    }
                    else
                    {
                        HasSupervisorOverrideAccess = false;
                    }

                    // With access, the user name is fixed to the current user and the password box
                    // shows a placeholder and is disabled. OnSupervisorOverrideSave does not read
                    // the password in that case.
                    if (HasSupervisorOverrideAccess)
                    {
                        EditBox ebUsername = (EditBox)FindControl("ebUserName");
                        if (ebUsername != null)
                        {
                            ebUsername.Value = CurrentUser.UserName ;
                            ebUsername.Enabled = false;
                        }
                        EditBox ebPassword = (EditBox)FindControl("ebPassword");
                        if (ebPassword != null)
                        {
                            ebPassword.Value = "*********";
                            ebPassword.Enabled = false;
                        }
                    }

                    ISupervisorApproval supervisorApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
                    
                    if (supervisorApproval != null)
                    {
                        // The from milestone is the application's current process state, loaded by
                        // its key.
                        supervisorApproval.MilestoneFrom.ProcessStateKey = licenseApplication.ProcessState.ProcessStateKey;
                        result = supervisorApproval.MilestoneFrom.LoadByKey();
                        if (result.IsSuccess)
                        {
                            ILicenseProcessState nextState;
                            // The Result of GetNextProcessState replaces the milestone load
                            // result. A null next state shows the text Not Available as the target
                            // instead of a loaded state.
                            result = licenseApplication.GetNextProcessState(out nextState);
                            if (nextState != null)
                            {
                                supervisorApproval.MilestoneTo.ProcessStateKey = nextState.ProcessStateKey;
                                result = supervisorApproval.MilestoneTo.LoadByKey();
                            }
                            else
                            {
                                supervisorApproval.MilestoneTo.Code = "Not Available";
                            }
                        }       
                    }
                    else
                    {
                        result = OpenMessageBox("Cannot find BuildingApplication object from CompList");
                    }
                }
                else
                {
                    result = OpenMessageBox("LicenseApplication is not loaded");
                }
            }
            else
            {
                result = OpenMessageBox("Cannot find LicenseApplication object from CompList");
            }
 
            return result;
        }
        #endregion

        public Result OnSupervisorOverrideSave()
        {
            Result result = Result.Success;
            bool proceedOK = false;
            // Created up front for the sign-in path but only used when the current user lacks
            // override access. If it cannot be created, the save stops with a message.
            IAccessUser selectedUser = (IAccessUser)Welririx.Core.ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, this.CurrentUser);

            //
            //License Application
            ILicenseApplication licenseApplication = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (selectedUser != null)
            {
                if (licenseApplication != null)
                {
                    //
                    //Supervisor Approval
                    ISupervisorApproval supervisorApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
                    
                    if (supervisorApproval != null)
                    {
                        // Without the current user's own access, the supervisor named in the user
                        // name box must sign in with a password. That box binds to
                        // SupervisorApproval.Supervisor.UserName.
                        if (!HasSupervisorOverrideAccess)
                        {
                            string password = "";
                            password = (string)GetControlValue("ebPassword");
                            
                            selectedUser.UserName = supervisorApproval.Supervisor.UserName;
                            result = selectedUser.Load();

                            if (result.IsSuccess)
                            {
                                if (!result.IsNoDataFound)
                                {
                                    bool passwordMatch = true;
                                    // The password check's Result is added to the load Result, so
                                    // a failure in either one stops the save.
                                    result = result + selectedUser.ComparePassword(password, ref passwordMatch);
                                    if (result.IsSuccess)
                                    {
                                        if (passwordMatch)
                                        {
                                            // The signing supervisor must hold the same two
                                            // permissions that InitialLoad checks for the current
                                            // user.
                                            proceedOK = selectedUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", licenseApplication.LicenseType.LicenseType, "License", "View License", "Action Menu", "Supervisor Override" }) &&
                                                        selectedUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "Action Menu", "Supervisor Override", "Status", licenseApplication.BusinessLicenseStatus.Code });
                                            
                                            if (proceedOK)
                                            {
                                                // The loaded user replaces the supervisor on the
                                                // approval that ProcessNextState receives.
                                                supervisorApproval.Supervisor = selectedUser;
                                            }
                                            else
                                            {
                                                result = SetValidationMessage("ebUserName",LoadLocalString("NoAccess"));
                                            }
                                        }
                                        else
                                        {
                                            result = SetValidationMessage("ebPassword", LoadLocalString("InvalidPassword"));
                                        }
                                    }
                                }
                                else
                                {
                                    result = SetValidationMessage("ebUserName", LoadLocalString("InvalidUsername"));
                                }
                            }
                        }
                        else
                        {
                            // The current user is recorded as the supervisor with no password
                            // check.
                            supervisorApproval.Supervisor = CurrentUser;
                        }

                        // proceedOK stays false after any failed sign-in step, so the state change
                        // is skipped even if the validation message call returns success.
                        if (result.IsSuccess && (proceedOK || HasSupervisorOverrideAccess))
                        {
                            // Advances the application and records the approval. The modal window
                            // closes only if this succeeds.
                            result = licenseApplication.ProcessNextState(supervisorApproval);
                            if (result.IsSuccess)
                            {
                                //close modal window and return to Search Page
                                result = CloseModalView();
                            }
                        }
                    }
                }
                else
                {
                    result = OpenMessageBox("Cannot retrieve LicenseApplication from CompList");
                }
            }
            else
            {
                result = OpenMessageBox("Cannot Create AccessUser Component");	
            }

            // When no supervisor approval is registered, nothing is changed and Success is
            // returned.
            return result;
        }
        
    }
}
