/*
 * Decides which grids, action-menu items, tab controls and header labels of the license
 * application viewer the current user may see, add to, delete from or edit. Each area method looks
 * up the application in CompList by m_APPL and reads its license type and status code. It then
 * asks CurrentUser for rights along two paths, one under the application type and one under the
 * status code, and copies the answers onto the matching grids. For some areas, process-state
 * constraints from GetConstraint can hide or disable a grid regardless of those rights. The
 * action-menu method queues page commands that show or hide each menu item, and it disables the
 * action button unless at least one item was granted. SetAccessOnNextPrevious picks the area
 * method from a tab key, and SetHeaderAreaText fills the status, state, fee and account labels.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Business;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.DataEngine;
using Welririx.Metadata;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.Billing;
using Welririx.CDR;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Contains most of the Access Control based on Status Access, AppType Access
    /// </summary>
    public partial class LicApplicationViewerApplet
    {
        #region Overrides

        /// <summary>
        /// Also sets access on areas that are not in tabs.
        /// </summary>
        /// <param name="tp">the tp object to be accessed</param>
        /// <returns>Result object indicating success or failure</returns>
        protected override Result SetAccessFromApType(TabPane tp)
        {
            Result result = Result.Success;

            // The application is looked up in the shared component list under the m_APPL key. When
            // none is found, the tab panes are not touched and success is returned.
            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (appl != null)
            {
                string appType = appl.LicenseType.LicenseType;
                // CurrentApType is assigned before SetAccessOnTabPanes runs, so it already holds
                // the current application's type when the tab panes are processed.
                CurrentApType = appType;

                result += SetAccessOnTabPanes(tp);
            }
            
            return result;
        }
        #endregion

        #region Security Decoration for Tabs

        /// <summary>
        /// Sets rights and visibility on the associated-property grid and the linked-site grid.
        /// Rights come from the application type and the status code, and the process-state
        /// constraints for both areas can override visibility.
        /// </summary>
        private Result SetAccessOnSitesArea()
        {
            Result result = Result.Success;

            string appType = "";
            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (appl != null)
            {
                appType = appl.LicenseType.LicenseType;
            }

            if (appType != null)
            {
                // Both constraints are read for the current process state key. They are applied
                // only when atState1 is true.
                CDRConstraintsEnum AssocPropAreaConstraint = GetConstraint(appl.ProcessState.ProcessStateKey, CDRConstraintControlEnum.AssocPropertyArea);
                CDRConstraintsEnum LinkSiteAreaConstraint = GetConstraint(appl.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LinkSiteArea);
                // True only when the process state key is above 1. For keys 0 and 1 the
                // constraints below are ignored and the user's rights alone decide.
                bool atState1 = (appl.ProcessState.ProcessStateKey > 1);

                if (result.IsSuccess)
                {
                    // The status code becomes the last segment of every status-code right path
                    // built below.
                    string statusCode = appl.BusinessLicenseStatus.Code;

                    //CDR/Business License/Application Types/InBusLicApp/License/View License/View Site Property
                    //CDR/Business License/Application Types/InBusLicApp/License/View License/View Linked Sites
                    Grid grAssocProps = (Grid)this.FindControl(GetDecoratedName(@"grAssocProp"));
                    if (grAssocProps != null)
                    {
                        // Each right needs both the application-type path and the status-code
                        // path, because the status check is combined with the standard result by
                        // &. For example, if the type grants Add but status "X" does not, CanAdd
                        // ends up false.
                        bool standardPerm = CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Application Types", appType, "License", "View License",
                            "View Site Property", "View Associated Sites", "View Associated Sites"});
                        bool statusCodePerm = standardPerm & CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Status Codes", "License", "View License",
                            "View Site Property", "View Associated Sites", "View", "Status", statusCode  });
                        bool standardPermAdd = CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Application Types", appType, "License", "View License",
                            "View Site Property", "View Associated Sites", "Add"});
                        bool statusCodePermAdd = standardPermAdd & CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Status Codes", "License", "View License",
                            "View Site Property", "View Associated Sites", "Add", "Status", statusCode  });
                        bool standardPermDel = CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Application Types", appType, "License", "View License",
                            "View Site Property", "View Associated Sites", "Delete"});
                        bool statusCodePermDel = standardPermDel & CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Status Codes", "License", "View License",
                            "View Site Property", "View Associated Sites", "Delete", "Status", statusCode  });
                        bool standardPermUpt = CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Application Types", appType, "License", "View License",
                            "View Site Property", "View Associated Sites", "Update"});
                        bool statusCodePermUpt = standardPermUpt & CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Status Codes", "License", "View License",
                            "View Site Property", "View Associated Sites", "Update", "Status", statusCode  });

                        // Add, delete and edit follow the combined rights whatever the
                        // process-state constraint is.
                        grAssocProps.CanAdd = statusCodePermAdd;
                        grAssocProps.CanDelete = statusCodePermDel;
                        grAssocProps.CanEdit = statusCodePermUpt;
                        // With process state key 3 and a NoEdit constraint, the grid is hidden
                        // even when the user holds both view rights. With key 1 and the same
                        // constraint, the rights decide.
                        if (atState1 && AssocPropAreaConstraint == CDRConstraintsEnum.NoEdit)
                        {
                            grAssocProps.Visible = false;

                        }
                        else
                        {
                            grAssocProps.Visible = statusCodePerm;
                        }
                        // FullCheck leaves visibility to the rights but disables the grid. In
                        // every other case Enabled is not changed here.
                        if (atState1 && AssocPropAreaConstraint == CDRConstraintsEnum.FullCheck)
                        {
                            grAssocProps.Enabled = false;
                        }
                    }

                    // Also check Link Site area
                    grAssocProps = (Grid)this.FindControl(GetDecoratedName(@"grLinkSite"));
                    // For the linked-site grid only Visible is set. Its add, delete and edit flags
                    // are left as they were.
                    if (grAssocProps != null)
                    {
                        bool standardPerm = CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Application Types", appType, "License", "View License",
                            "View Site Property", "View Linked Sites", "View Linked Sites"});
                        bool statusCodePerm = standardPerm & CurrentUser.HasAccess(new[] { "CDR", "Business License",
                            "Status Codes", "License", "View License",
                            "View Site Property", "View Linked Sites", "View", "Status", statusCode  });

                        if (atState1 && LinkSiteAreaConstraint == CDRConstraintsEnum.NoEdit)
                        {
                            grAssocProps.Visible = false;

                        }
                        else
                        {
                            grAssocProps.Visible = statusCodePerm;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets add, delete and edit rights on the employees grid. Visibility is applied to its
        /// outer wrapper rather than to the grid itself.
        /// </summary>
        private Result SetAccessOnEmployeesArea()
        {
            Result result = Result.Success;

            string appType = "";
            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (appl != null)
            {
                appType = appl.LicenseType.LicenseType;
            }

            if (appType != null)
            {
                Grid grid = (Grid)this.FindControl(GetDecoratedName("gEmployees"));
                if (grid != null)
                {
                    // Each HaveAccRight call receives the application-type path and the
                    // status-code path for the same operation.
                    grid.CanAdd = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Employees/Add",
                        @"CDR/Business License/Status Codes/License/View License/View Employees/Add/Status/" + appl.BusinessLicenseStatus.Code);
                    grid.CanDelete = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Employees/Delete",
                        @"CDR/Business License/Status Codes/License/View License/View Employees/Delete/Status/" + appl.BusinessLicenseStatus.Code);
                    grid.CanEdit = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Employees/Update",
                        @"CDR/Business License/Status Codes/License/View License/View Employees/Update/Status/" + appl.BusinessLicenseStatus.Code);

                    // Visibility goes through ShowControl on the control whose name is the
                    // decorated grid name plus "_Outer". Its result is merged into the method
                    // result.
                    result += this.ShowControl(GetDecoratedName("gEmployees") + "_Outer",
                        CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Employees/View Employees",
                        @"CDR/Business License/Status Codes/License/View License/View Employees/View/Status/" + appl.BusinessLicenseStatus.Code));
                }
            }
            return result;
        }

        /// <summary>
        /// Sets rights and visibility on the parents grid, the children grid and the linked-cases
        /// container. It then repositions whichever of them should fill the space left by hidden
        /// grids.
        /// </summary>
        private Result SetAccessOnRelatedRecordsArea()
        {
            Result result = Result.Success;

            string appType = "";
            // Both flags start false, so a grid that is not found counts as hidden when the layout
            // is chosen below.
            bool bHasParents, bHasChildren;
            bHasParents = false;
            bHasChildren = false;

            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (appl != null)
            {
                appType = appl.LicenseType.LicenseType;
            }
            if (appType != null)
            {
                Grid grid = (Grid)this.FindControl(GetDecoratedName("grParents"));
                if (grid != null)
                {
                    grid.CanAdd = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Parents/Add",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Parents/Add/Status/" + appl.BusinessLicenseStatus.Code);
                    grid.CanDelete = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Parents/Delete",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Parents/Delete/Status/" + appl.BusinessLicenseStatus.Code);
                    grid.CanEdit = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Parents/Update",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Parents/Update/Status/" + appl.BusinessLicenseStatus.Code);

                    // The view right decides Visible and is also kept in the flag for the layout
                    // step.
                    bHasParents = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Parents/View Parents",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Parents/View/Status/" + appl.BusinessLicenseStatus.Code);

                    grid.Visible = bHasParents;
                }

                grid = (Grid)this.FindControl(GetDecoratedName("grChildren"));
                if (grid != null)
                {
                    grid.CanAdd = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Children/Add",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Children/Add/Status/" + appl.BusinessLicenseStatus.Code);
                    grid.CanDelete = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Children/Delete",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Children/Delete/Status/" + appl.BusinessLicenseStatus.Code);
                    grid.CanEdit = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Children/Update",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Children/Update/Status/" + appl.BusinessLicenseStatus.Code);

                    bHasChildren = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Children/View Children",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Children/View/Status/" + appl.BusinessLicenseStatus.Code);

                    grid.Visible = bHasChildren;
                }

                // The linked-cases container only has a view right, with no add, delete or edit
                // flags.
                UserControlContainer uccRelatedCases = (UserControlContainer)this.FindControl(GetDecoratedName(@"uccRelatedApplications"));
                if (uccRelatedCases != null)
                {
                    bool bHasCases = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Related Records/View Linked Cases/View Linked Cases",
                        @"CDR/Business License/Status Codes/License/View License/View Related Records/View Linked Cases/View/Status/" + appl.BusinessLicenseStatus.Code);

                    uccRelatedCases.Visible = bHasCases;
                }
                // If neither the parents grid nor the children grid is visible, the linked-cases
                // container is moved to an absolute offset of 8px left and 10px top. If only the
                // parents grid is hidden, the children grid takes that spot. If the parents grid
                // is visible, nothing is moved.
                if (!bHasParents && !bHasChildren)
                {
                    uccRelatedCases = (UserControlContainer)this.FindControl(GetDecoratedName(@"uccRelatedApplications"));
                    uccRelatedCases.Attributes.Add("style", "LEFT: 8px;TOP: 10px;POSITION: absolute;");
                }
                else if (!bHasParents)
                {
                    grid = (Grid)this.FindControl(GetDecoratedName("grChildren"));
                    grid.Attributes.Add("style", "LEFT: 8px;TOP: 10px;POSITION: absolute;");
                }
            }
            return result;
        }

        /// <summary>
        /// Sets rights and visibility on the event-log grid and visibility on the status-log grid.
        /// The status grid moves to the top-left when the event log is not shown.
        /// </summary>
        private Result SetAccessOnLogsArea()
        {
            Result result = Result.Success;

            string appType = "";
            bool bHasLog;
            bHasLog = false;

            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (appl != null)
            {
                appType = appl.LicenseType.LicenseType;
            }
            if (appType != null)
            {
                Grid grid = (Grid)this.FindControl(GetDecoratedName("gEventLog"));
                if (grid != null)
                {
                    grid.CanAdd = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Logs/View Event Log/Add",
                        @"CDR/Business License/Status Codes/License/View License/View Logs/View Event Log/Add/Status/" + appl.BusinessLicenseStatus.Code);
                    grid.CanDelete = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Logs/View Event Log/Delete",
                        @"CDR/Business License/Status Codes/License/View License/View Logs/View Event Log/Delete/Status/" + appl.BusinessLicenseStatus.Code);
                    grid.CanEdit = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Logs/View Event Log/Update",
                        @"CDR/Business License/Status Codes/License/View License/View Logs/View Event Log/Update/Status/" + appl.BusinessLicenseStatus.Code);

                    // The event-log view right sets Visible and is kept in bHasLog for the layout
                    // step.
                    bHasLog = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Logs/View Event Log/View Event Log",
                        @"CDR/Business License/Status Codes/License/View License/View Logs/View Event Log/View/Status/" + appl.BusinessLicenseStatus.Code);

                    grid.Visible = bHasLog;
                }

                grid = (Grid)this.FindControl(GetDecoratedName("gStatus"));
                if (grid != null)
                {
                    bool bHasStatus = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Logs/View Status Log/View Status Log",
                        @"CDR/Business License/Status Codes/License/View License/View Logs/View Status Log/View/Status/" + appl.BusinessLicenseStatus.Code);

                    grid.Visible = bHasStatus;
                }

                // bHasLog is also false when the event-log grid was not found, and in that case
                // the status grid is moved as well.
                if (!bHasLog)
                {
                    grid = (Grid)this.FindControl(GetDecoratedName("gStatus"));
                    grid.Attributes.Add("style", "LEFT: 8px;TOP: 10px;POSITION: absolute;");
                }
            }
            return result;
        }

        /// <summary>
        /// Returns success without changing any control. The dispatcher calls it for the
        /// "ModelHomes" tab.
        /// </summary>
        private Result SetAccessOnModelHomesArea()
        {
            Result result = Result.Success;

            return result;
        }
        /// <summary>
        /// Runs the nav-bar setters in a fixed order: action items, map drawer, SOP, check status,
        /// then report. Each call replaces the result, so the first failure stops the later
        /// setters, and that failed result is returned.
        /// </summary>
        private Result SetNavBarButtonAccess()
        {
            Result result = Result.Success;

            result = SetAccessActionButtonItems();
            if (result.IsSuccess)
                result = SetAccessMapDrawerButton();
            if (result.IsSuccess)
                result = SetSOPButton();
            if (result.IsSuccess)
                result = SetCheckStatusButton();
            if (result.IsSuccess)
                result = SetReportButton();

            return result;
        }

        /// <summary>
        /// Sets the InfoViewer attribute of the planning-condition status label according to the
        /// Bulk Status Change right. That right is checked only under the application-type path,
        /// with no status-code path.
        /// </summary>
        private Result SetAccessOnTabSwap(string id)
        {
            Result result = Result.Success;

            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_APPL);
            if(appl != null)
            {
                string appType = appl.LicenseType.LicenseType;
                bool standardPerm = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/View Planning Conditions/Bulk Status Change");
                //set access on Plan cond..
                string gPlanConds = GetDecoratedName("gPlanConds");
                if (gPlanConds != null)
                {
                    // Keeps the decorated name up to and including its last underscore. For
                    // example, "tab1_gPlanConds" becomes the prefix "tab1_", and the label
                    // targeted is "tab1_lbPlCondStatus".
                    gPlanConds = gPlanConds.Substring(0, gPlanConds.LastIndexOf("_") + 1);

                    if (!standardPerm)
                    {
                        // Without the right, InfoViewer is cleared. With it, the attribute is set
                        // to "ChangePlCondStatus".
                        SetControlAttribute(gPlanConds + "lbPlCondStatus", "InfoViewer", "");
                    }
                    else
                    {
                        SetControlAttribute(gPlanConds + "lbPlCondStatus", "InfoViewer", "ChangePlCondStatus");
                    }
                }  
            }
           
            return result;
        }

        /// <summary>
        /// Set the text for the header area and the information bar
        /// </summary>
        /// <returns>Result object that indicates success or failure</returns>
        protected override Result SetHeaderAreaText()
        {
            Result result = Result.Success;

            // The base header is filled first. Its result replaces the initial success, and the
            // loads below are added to it.
            result = base.SetHeaderAreaText();

            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_APPL);
            if(appl != null)
            {
                // read local string and replace placeholder with current application status
                string name = null;
                // LoadLocalString fills name by reference. When the string is missing or empty,
                // the first status label is left unchanged.
                result += this.LoadLocalString(ref name, "TTStatus1");
                if (name != null && name.Length > 0)
                {
                    // The status code fills the {0} placeholder. For example, a local string
                    // "Status: {0}" with code "ACT" gives "Status: ACT".
                    name = String.Format(name, appl.BusinessLicenseStatus.Code);

                    Label label = (Label)FindControl(GetDecoratedName("labelAppStat1"));
                    if (label != null)
                    {
                        label.Text = name;
                    }
                    else
                    {
                        // When no Label is found under the decorated name, the text is set through
                        // SetControlValueContaining on the undecorated id instead.
                        SetControlValueContaining("labelAppStat1", name);
                    }
                }

                // Read local string and replace placeholder with current process state
                name = null;
                // An empty process state code selects TTNoState, which is used without formatting.
                // Otherwise TTStatusState is formatted with the code.
                if (appl.ProcessState.Code.Length > 0)
                {
                    result += this.LoadLocalString(ref name, "TTStatusState");
                    name = String.Format(name, appl.ProcessState.Code);
                }
                else
                {
                    result += this.LoadLocalString(ref name, "TTNoState");
                }
                if (name != null && name.Length > 0)
                {
                    Label label = (Label)FindControl(GetDecoratedName("labelAppStat2"));
                    if (label != null)
                    {
                        label.Text = name;
                    }
                    else
                    {
                        SetControlValueContaining("labelAppStat2", name);
                    }
                }

                // read local string and replace placeholder with current outstanding fees
                name = null;
                result += this.LoadLocalString(ref name, "TTStatus3");
                if (name != null && name.Length > 0)
                {
                    // The "N" format uses the current culture. For example, 1234.5 becomes
                    // "1,234.50" under an en-US culture.
                    name = String.Format(name, appl.Application.TotalUnpaidFees.ToString("N"));

                    Label label = (Label)FindControl(GetDecoratedName("labelAppStat3"));
                    if (label != null)
                    {
                        label.Text = name;
                    }
                    else
                    {
                        SetControlValueContaining("labelAppStat3", name);
                    }
                }
                

                // The application's account is passed on to SetAccountNumber.
                SetAccountNumber(appl.Application.Account);

                // Billing Account Number
                IAccount account = (IAccount)CompList.GetByID("Account");
                // The billing account is looked up under the "Account" component key. When
                // present, its number is shown in the label and the responsible holder's name is
                // set as the label's tooltip.
                if (account != null)
                {
                    Label label = FindControl<Label>(GetDecoratedName("labelBillingAccountNumber"));
                    if (label != null)
                    {
                        label.Text = account.Number;
                    }
                    else
                    {
                        SetControlValueContaining("labelBillingAccountNumber", account.Number);
                    }
                    SetControlAttribute(GetDecoratedName("labelBillingAccountNumber"), "ToolTip", GetResponsibleAccountHolderName());
                }
            }
            return result;
        }
        #endregion

        #region" Private functions

        /// <summary>
        /// Queues commands that show or hide each item of the btAction menu, then enables or
        /// disables the button itself. The button stays enabled only when at least one item was
        /// granted.
        /// </summary>
        private Result SetAccessActionButtonItems()
        {
            Result result = Result.Success;
            bool hasAccess;
            bool bActionButtonEnabled = false;

            // Without view access the button is disabled at once and no menu item is touched.
            if (!HasViewAccess)
            {
                result += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", !bActionButtonEnabled));
                return result;
            }

            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_APPL);
            // The application is loaded when it is not yet loaded. If loading fails or finds no
            // data, no commands are queued and the button state is left as it was.
            if (!appl.IsLoaded)
                result = appl.LoadByKey();

            if (result.IsSuccess && !result.IsNoDataFound)
            {
                string appType = appl.LicenseType.LicenseType;
                string statusCode = appl.BusinessLicenseStatus.Code;
                int state = appl.ProcessState.ProcessStateKey;

                // Change Application Status And State
                hasAccess = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/Action Menu/Change Appl Status and State",
                    @"CDR/Business License/Status Codes/License/View License/Action Menu/Change Appl Status and State/Status/" + appl.BusinessLicenseStatus.Code);
                // Each menu item follows the same pattern: compute the right, mark the button as
                // usable when the right is granted, then queue the item's visibility command.
                if (hasAccess)
                    bActionButtonEnabled = true;
                result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcChangeStatusState", hasAccess));

                // Change Application Information
                hasAccess = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/Action Menu/Change License Information",
                    @"CDR/Business License/Status Codes/License/View License/Action Menu/Change License Information/Status/" + appl.BusinessLicenseStatus.Code);
                if (hasAccess)
                    bActionButtonEnabled = true;
                result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcChangeApplicationInfo", hasAccess));

                // Change Sites
                hasAccess = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/Action Menu/Change Sites/Change Sites",
                    @"CDR/Business License/Status Codes/License/View License/Action Menu/Change Sites/View/Status/" + appl.BusinessLicenseStatus.Code);
                if (hasAccess)
                    bActionButtonEnabled = true;
                result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcChangeSites", hasAccess));

                // Past process state 1, the Change Applicants item also depends on constraints. If
                // the people-edit area is editable, a NoEdit constraint on the licensee area hides
                // the item whatever the user's rights are.
                if (appl.ProcessState.ProcessStateKey > 1)
                {
                    CDRConstraintsEnum addEditApplPeoplePermission = GetConstraint(appl.ProcessState.ProcessStateKey, CDRConstraintControlEnum.EditApplPeopleArea);
                    if (addEditApplPeoplePermission != CDRConstraintsEnum.ReadOnly &&
                        addEditApplPeoplePermission != CDRConstraintsEnum.NoDisplay &&
                        addEditApplPeoplePermission != CDRConstraintsEnum.NoEdit)
                    {

                        CDRConstraintsEnum licenseeAddPermission = GetConstraint(appl.ProcessState.ProcessStateKey, CDRConstraintControlEnum.AddLicenseeArea);
                        if (licenseeAddPermission == CDRConstraintsEnum.NoEdit)
                        {
                            // The item is hidden here without marking the button as usable.
                            result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcChangeApplicants", false));
                        }
                        else
                        {
                            hasAccess = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/Action Menu/Change Applicants/Change Applicants",
                                @"CDR/Business License/Status Codes/License/View License/Action Menu/Change Applicants/View/Status/" + appl.BusinessLicenseStatus.Code);
                            if (hasAccess)
                                bActionButtonEnabled = true;
                            result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcChangeApplicants", hasAccess));
                        }

                    }
                    else
                    {

                        // When the people-edit area is ReadOnly, NoDisplay or NoEdit, the rights
                        // decide the Change Applicants item, the same as in states 0 and 1.
                        hasAccess = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/Action Menu/Change Applicants/Change Applicants",
                                @"CDR/Business License/Status Codes/License/View License/Action Menu/Change Applicants/View/Status/" + appl.BusinessLicenseStatus.Code);
                        if (hasAccess)
                            bActionButtonEnabled = true;
                        result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcChangeApplicants", hasAccess));

                    }
                }
                else
                {
                    // Change Applicants
                    hasAccess = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/Action Menu/Change Applicants/Change Applicants",
                        @"CDR/Business License/Status Codes/License/View License/Action Menu/Change Applicants/View/Status/" + appl.BusinessLicenseStatus.Code);
                    if (hasAccess)
                        bActionButtonEnabled = true;
                    result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcChangeApplicants", hasAccess));
                }

                // Transfer Endorsement
                hasAccess = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/Action Menu/Transfer Endorsement",
                    @"CDR/Business License/Status Codes/License/View License/Action Menu/Transfer Endorsement/Status/" + appl.BusinessLicenseStatus.Code);
                if (hasAccess)
                    bActionButtonEnabled = true;
                result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcTransferEndorsement", hasAccess));

                // Group Addition
                hasAccess = CurrentUser.HaveAccRight(@"CDR/Business License/Application Types/" + appType + @"/License/View License/Action Menu/Group Add/Group Add",
                    @"CDR/Business License/Status Codes/License/View License/Action Menu/Group Add/View/Status/" + appl.BusinessLicenseStatus.Code);
                if (hasAccess)
                    bActionButtonEnabled = true;
                result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcGroupAdd", hasAccess));

                //Supervisor Override
                hasAccess = appl.LicenseType.HasSupervisorOverride && HasViewAccess;
                if (hasAccess)
                    bActionButtonEnabled = true;
                result += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, @"mcSupervisorOverride", hasAccess));

                // The button is disabled exactly when no item was granted. For example, if only
                // Transfer Endorsement is granted, the button stays enabled.
                result += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", !bActionButtonEnabled));
            }
            return result;
        }

        /// <summary>
        /// Chooses the area access method from a tab key. A null key, the "Attachments" key and any
        /// key not listed leave the result at success.
        /// </summary>
        private Result SetAccessOnNextPrevious(string CurretnTab)
        {
            Result result = Result.Success;

            if (CurretnTab != null)
            {
                if (CurretnTab == @"LicenseDetails") result += SetAccessOnLicenseDetailsArea();
                else if (CurretnTab == @"Reviews") result += SetAccessOnReviewsArea();
                else if (CurretnTab == @"Inspections") result += SetAccessOnInspectionsArea();
                else if (CurretnTab == @"Conditions") result += SetAccessOnConditionsArea();
                else if (CurretnTab == @"ProfLicense") result += SetAccessOnProfLicenseArea();
                else if (CurretnTab == @"Fees") result += SetAccessOnFeesArea();
                else if (CurretnTab == @"Bonds") result += SetAccessOnBondsArea();
                else if (CurretnTab == @"Valuations") result += SetAccessOnValuationsArea();
                else if (CurretnTab == @"Applicants") result += SetAccessOnApplicantsArea();
                else if (CurretnTab == @"Sites") result += SetAccessOnSitesArea();
                else if (CurretnTab == @"ModelHomes") result += SetAccessOnModelHomesArea();
                else if (CurretnTab == @"Employees") result += SetAccessOnEmployeesArea();
                else if (CurretnTab == @"Related") result += SetAccessOnRelatedRecordsArea();
                else if (CurretnTab == @"Logs") result += SetAccessOnLogsArea();
                else if (CurretnTab == @"Attachments") { /* No access control on Attachments */ }
            }
            return result;
        }

        /// <summary>
        /// Queues a command that shows or hides one tab page and returns that command's result.
        /// </summary>
        private Result AddShowTabCmd(string tab, string tabPage, bool bShow)
        {
            Result result = Result.Success;

            result = this.Page.AddCommand(new CmdShowTab(tab, tabPage, bShow));
            // When the page being hidden is the one currently selected in tpApplInfo,
            // UseDefaultTab is set so that a different tab is shown instead.
            if (this.GetControlValue<string>(this.TabDecorator + @"tpApplInfo") == tabPage && bShow == false)
                this.UseDefaultTab = true;
            return result;
        }
        #endregion
    }
}
