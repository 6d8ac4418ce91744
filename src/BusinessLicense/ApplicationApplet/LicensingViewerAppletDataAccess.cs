/*
 * Adds the license application viewer's tab rules and the popup and grid handlers for bonds,
 * inspections, reviews, license details, fees and event logs. Each Rule_swp method records the
 * chosen tab in state, loads a user control into the shared "tpApplInfo" container, registers the
 * tab id with its rule name, and then applies the access rules for that tab's area. Action
 * handlers open child applets through CallChildApplet, passing an EventDelegate that the child
 * calls back. That callback reloads the affected collection, refreshes its grid and reloads the
 * application. State values such as "SourceId" and "IsAddNotUpdate" carry data from the opening
 * action to its callback or save handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Schedule;
using Welririx.UI.Web.Style;
using Welririx.ValueApplets;
using Welririx.Core.AccessControl;
using Qualifier = Welririx.Core.Search.Qualifier;
using System.Web.UI.WebControls;

namespace Welririx.CDR.BusinessLicense
{
    public partial class LicApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Shows the Inspections tab. keys[0] is the tab id, cast to string and passed to both
        /// FillTab and AddTabId. The FillTab result replaces the initial Success, and the access
        /// result is then added to it.
        /// </summary>
        public Result Rule_swpInspections(params object[] keys)
        {
            Result result = Result.Success;
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Inspections");//UI-338709

            // Before the tab is filled, drops from the application's in-memory inspection list
            // every inspection whose key also appears under an endorsement, so the tab lists only
            // the inspections that belong to the application itself. For example, with application
            // inspections 10 and 11 and one endorsement holding 11, only 10 stays.
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (licApp != null)
            {
                // Matches are collected first and removed in a second loop, so licApp.Inspections
                // is never changed while the foreach over it is still running.
                ArrayList removeList = new ArrayList();  //UI-308744
                foreach (IInspection i in licApp.Inspections)
                {
                    foreach (IEndorsement endorsement in licApp.Endorsements)
                    {
                        // Set on a match so the endorsement loop can stop as well. Each inspection
                        // is then added to removeList at most once, even when several endorsements
                        // share its key.
                        bool found = false;  //UI-308744
                        foreach (IInspection inspection in endorsement.Inspections)
                        {
                            if (i.InspectionKey == inspection.InspectionKey)
                            {
                                removeList.Add(i);
                                found = true;  //UI-308744
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                }
                foreach (IInspection i in removeList)
                {
                    licApp.Inspections.Remove(i);
                }
            }
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabInspections.ascx");
            AddTabId("Inspections", (string)keys[0], "Rule_swpInspections");
            result += SetAccessOnInspectionsArea();

            return result;
        }
        /// <summary>
        /// Shows the Conditions tab. It strips endorsement-level conditions from the application's
        /// list in the same two-pass way as Rule_swpInspections, with ConditionKey as the matching
        /// key.
        /// </summary>
        public Result Rule_swpConditions(params object[] keys)
        {
            Result result = Result.Success;
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Conditions"); //UI-338709

            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (licApp != null)
            {
                ArrayList removeList = new ArrayList();
                foreach (ICondition c in licApp.Conditions)
                {
                    foreach (IEndorsement endorsement in licApp.Endorsements)
                    {
                        // Stops the endorsement loop after the first match, so a condition shared
                        // by several endorsements is queued for removal only once.
                        bool found = false;
                        foreach (ICondition condition in endorsement.Conditions)
                        {
                            if (c.ConditionKey == condition.ConditionKey)
                            {
                                removeList.Add(c);
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                }
                foreach (ICondition c in removeList)
                {
                    licApp.Conditions.Remove(c);
                }
            }

            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabConditions.ascx");
            AddTabId("Conditions", (string)keys[0], "Rule_swpConditions");
            result += SetAccessOnConditionsArea();
            return result;
        }
        /// <summary>
        /// Shows the Professional Licenses tab, using the usual order of steps: clear the
        /// parent-tab flag, save the tab name, fill the tab, register it and apply access.
        /// </summary>
        public Result Rule_swpProfLicense(params object[] keys)
        {
            Result result = Result.Success;
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Professional Licenses");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabProfessionalLicense.ascx");
            AddTabId("Professional Licenses", (string)keys[0], "Rule_swpProfLicense");
            result += SetAccessOnProfLicenseArea();
            return result;
        }
        /// <summary>
        /// Shows the Endorsements tab. The access result is added to the fill result, so a failure
        /// in either one surfaces in the returned Result.
        /// </summary>
        public Result Rule_swpEndorsements(params object[] keys)
        {
            Result result = Result.Success;
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Endorsements");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabEndorsements.ascx");
            AddTabId("Endorsements", (string)keys[0], "Rule_swpEndorsements");
            result += SetAccessOnEndorsementsArea();
            return result;
        }
        /// <summary>
        /// Shows the License Details tab. Unlike most rules here, it saves "CurrentTab" only after
        /// FillTab has returned.
        /// </summary>
        public Result Rule_swpLicenseDetails(params object[] keys)
        {
            Result result = Result.Success;
            ClearStateValue("BoolOnParentTab");

            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicApplicationViewerDetails.ascx");

            SaveStateValue("CurrentTab", "License Details");
            AddTabId("License Details", (string)keys[0], "Rule_swpLicenseDetails");
            result += SetAccessOnLicenseDetailsArea();
            return result;
        }
        /// <summary>
        /// Shows the Attachments tab. Area access is applied only when FillTab succeeded, and its
        /// result replaces the fill result instead of being added to it.
        /// </summary>
        public Result Rule_swpAttachments(params object[] keys)
        {
            Result result = Result.Success;
            ClearStateValue("BoolOnParentTab");

            SaveStateValue("CurrentTab", "Attachments");  //UI-338709, but now moves it before the Fill of the tab
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabAttachments.ascx");

            AddTabId("Attachments", (string)keys[0], "Rule_swpAttachments");

            if (result.IsSuccess)
            {
                result = SetAccessOnAttachmentArea();
            }

            return result;
        }
        /// <summary>
        /// Shows the job description tab, which is the default tab. It is the only rule here that
        /// sets "BoolOnParentTab" to true instead of clearing it. It stores m_defaultTabID as both
        /// the current tab and the registered tab id, and then sets the parent and child grid
        /// titles after access has been applied.
        /// </summary>
        public Result Rule_swpJobDescription(params object[] keys)
        {
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            Result result = Result.Success;

            SaveStateValue("BoolOnParentTab", true);
            SaveStateValue("CurrentTab", m_defaultTabID);


            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabJobDesc.ascx");

            AddTabId(m_defaultTabID, (string)keys[0], "Rule_swpJobDescription");

            result += SetAccessOnJobDescriptionArea();
            SetParentChildGridTitles();
            return result;
        }
        /// <summary>
        /// Shows the Valuations tab with the standard sequence of clear, save, fill, register and
        /// apply access.
        /// </summary>
        public Result Rule_swpValuations(params object[] keys)
        {
            Result result = Result.Success;
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Valuations");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabValuation.ascx");
            AddTabId("Valuations", (string)keys[0], "Rule_swpValuations");
            result += SetAccessOnValuationsArea();
            return result;
        }
        /*
		 * Check Bond Tab Access on Load
		 */
        public Result Rule_swpBonds(params object[] keys)
        {
            Result result = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Bonds");

            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabBonds.ascx");
            AddTabId("Bonds", (string)keys[0], "Rule_swpBonds");
            result += SetAccessOnBondsArea();
            return result;
        }
        /// <summary>
        /// Shows the tab saved and registered as "Sites", loading the property control.
        /// Linked-location review runs after registration and before access is applied, and both
        /// results are added to the fill result.
        /// </summary>
        public Result Rule_swpProperty(params object[] keys)
        {
            Result result = Result.Success;
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Sites");

            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabProperty.ascx");

            AddTabId("Sites", (string)keys[0], "Rule_swpProperty");
            result += OnReviewLinkedLocations();
            result += SetAccessOnSitesArea();

            return result;
        }
        /// <summary>
        /// Shows the Employees tab, filled from the employees control and registered under the name
        /// "Employees".
        /// </summary>
        public Result Rule_swpEmployees(params object[] keys)
        {
            Result result = Result.Success;
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Employees");

            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabEmployees.ascx");
            AddTabId("Employees", (string)keys[0], "Rule_swpEmployees");
            AddTabId("Employees", (string)keys[0], "Rule_swpEmployees");
            result += SetAccessOnEmployeesArea();
            return result;
        }
        /*
         * Check Logs Tab Access on Load
        */
        public Result Rule_swpLogs(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Logs");

            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerLogs.ascx");
            AddTabId("Logs", (string)keys[0], "Rule_swpLogs");
            result += SetAccessOnLogsArea();
            return result;
        }
        /// <summary>
        /// Shows the Related Records tab. The related applications grid is set up right after the
        /// control is loaded and before the tab is registered and access is applied.
        /// </summary>
        public Result Rule_swpRelatedRecords(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Related Records");

            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabRelatedRecords.ascx");
            SetupRelatedApplicationsGrid();
            AddTabId("Related Records", (string)keys[0], "Rule_swpRelatedRecords");

            result += SetAccessOnRelatedRecordsArea();

            return result;
        }

        #region Bonds
        //sets the current control on the applet to the value selected
        private string SourceId
        {
            get
            {
                // Returns the control id saved by OnBondPopup, or an empty string when no value is
                // stored.
                return (GetStateValue("SourceId") != null) ? (string)GetStateValue("SourceId") : "";
            }
            set
            {
                // An empty value removes the state entry instead of storing "", which is how
                // OnBondPopupReturn resets it after use.
                if (value.Length > 0)
                {
                    SaveStateValue("SourceId", value);
                }
                else
                {
                    ClearStateValue("SourceId");
                }
            }

        }
        //opens a child applet
        public Result OnBondPopup()
        {
            // Saves the id of the control that raised the event before the bond lookup opens, so
            // that OnBondPopupReturn can write the chosen key back into that same control.
            Result result = Result.Success;
            SourceId = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.BondLookupApplet", new EventDelegate(
                            OnBondPopupReturn), true, true);
            return result;
        }
        //on the ok function from the child applet: send control
        //back the selected value
        public Result OnBondPopupReturn(params object[] obj)
        {
            // Acts only when the lookup returns an int key as its first value. Any other return,
            // such as an empty array, leaves the control and SourceId unchanged.
            Result result = Result.Success;
            if ((obj.Length > 0) && (obj[0] is int))
            {
                int key = (int)obj[0];
                SetControlValue(SourceId, key);
                SourceId = "";
            }
            return result;
        }

        //Handle Inspections
        public Result OnRecordInspectionResults()
        {
            // Opens the single-record results applet when one inspection row is selected and the
            // group applet, given the whole key array, when several are selected. If nothing is
            // selected, a message box is shown and Success is returned.
            Result result = Result.Success;

            int[] inspectionKeys = GetMultipleInspectionKeys();
            if (inspectionKeys != null)
            {
                if (inspectionKeys.Length == 1)
                {
                    result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet", new EventDelegate(OnUpdateInspectionGrid), inspectionKeys[0]);
                }
                else
                {
                    result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultGroupApplet", new EventDelegate(OnUpdateInspectionGrid), inspectionKeys);
                }
            }
            else
            {
                OpenMessageBox(LoadLocalString("NoRowsSelectedInGrid"));
            }
            return result;
        }


        public Result OnUpdateInspectionGrid(params object[] vals)
        {
            // Runs only when the child applet passes true as its first value, and a non-bool value
            // there throws on the cast. It clears the grid selections, reloads the application's
            // Inspections collection so the grid sees the new results, and refreshes the grid. The
            // whole application is then reloaded only if the refresh succeeded.
            Result result = Result.Success;
            if ((vals.Length > 0) && (bool)vals[0])
            {
                if (result.IsSuccess)
                {
                    GridState gs = (GridState)GetControlValContaining(GetDecoratedName("gInspections"));
                    if (gs != null)
                    {
                        result = gs.ClearSelections();
                        ILicenseApplication l = (ILicenseApplication)this.CompList.GetByID(m_APPL);
                        l.Inspections.Load();
                        result = gs.Refresh(true);
                    }
                }
                if (result.IsSuccess)
                    result += OnApplicationReload();
            }
            return result;
        }

        private int[] GetMultipleInspectionKeys()
        {
            // Returns null when the grid cannot be found or has no selected rows, and callers
            // treat null as "nothing selected". Otherwise the array holds one slot for each
            // selected row.
            int[] keyList = null;
            int keyCount = 0;
            string id = GetDecoratedName("gInspections");
            if (id != null)
            {
                GridState gs = GetControlValue(id) as GridState;

                if ((gs != null) && (gs.SelectedRows.Count > 0))
                {
                    keyList = new int[gs.SelectedRows.Count];
                    // loop through to get the key
                    foreach (GridState.GridRow row in gs.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            // Takes the first cell bound to "InspectionKey" in each row. A row
                            // without such a cell leaves its slot at 0, and a value that is not
                            // numeric makes int.Parse throw.
                            if (cell.Column.ID != null && cell.Column.Bind.CompareTo("InspectionKey") == 0)
                            {
                                keyList[keyCount] = int.Parse(cell.Value.ToString());
                                keyCount++;
                                break;
                            }
                        }
                    }
                }
            }
            return keyList;
        }

//Handle Reviews
public Result OnRecordReviewResults()
{
    // Works the same way as OnRecordInspectionResults, but for the reviews grid. One key opens the
    // single-review applet and several keys open the group applet.
    Result result = Result.Success;

    int[] reviewKeys = GetMultipleReviewKeys();
    if (reviewKeys != null)
    {
        if (reviewKeys.Length == 1)
        {
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseReviewRecordResultApplet", new EventDelegate(OnUpdateReviewGrid), reviewKeys[0]);
        }
        else
        {
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseReviewRecordResultGroupApplet", new EventDelegate(OnUpdateReviewGrid), reviewKeys);
        }
    }
    else
    {
        OpenMessageBox(LoadLocalString("NoRowsSelectedInGrid"));
    }
    return result;
}


public Result OnUpdateReviewGrid(params object[] vals)
{
    Result result = Result.Success;
    // On a true first value, clears the review grid selections, reloads the application's Reviews
    // collection, refreshes the grid and then reloads the application if the refresh succeeded.
    if ((vals.Length > 0) && (bool)vals[0])
    {
        if (result.IsSuccess)
        {
            GridState gs = (GridState)GetControlValContaining(GetDecoratedName("gReviews"));
            if (gs != null)
            {
                result = gs.ClearSelections();
                ILicenseApplication l = (ILicenseApplication)this.CompList.GetByID(m_APPL);
                l.Reviews.Load();
                result = gs.Refresh(true);
            }
        }
        if (result.IsSuccess)
            result += OnApplicationReload();
    }
    return result;
}

private int[] GetMultipleReviewKeys()
{
    // Mirrors GetMultipleInspectionKeys for the "gReviews" grid and reads the column bound to
    // "ReviewKey". It returns null when no row is selected.
    int[] keyList = null;
    int keyCount = 0;
    string id = GetDecoratedName("gReviews");


    if (id != null)
    {
        GridState gs = GetControlValue(id) as GridState;

        if ((gs != null) && (gs.SelectedRows.Count > 0))
        {
            keyList = new int[gs.SelectedRows.Count];
            // loop through to get the key
            foreach (GridState.GridRow row in gs.SelectedRows)
            {
                foreach (GridState.GridCell cell in row.Cells)
                {
                    // Uses the first matching cell in each row, and an unparsable value throws
                    // from int.Parse.
                    if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ReviewKey") == 0)
                    {
                        keyList[keyCount] = int.Parse(cell.Value.ToString());
                        keyCount++;
                        break;
                    }
                }
            }
        }
    }
    return keyList;
}

public Result OnRemoveBond()
        {
            // Deletes each bond application whose key the bonds grid reports as deleted. One
            // component is reused for all of them, with its key reset and reloaded for each.
            Result result = Result.Success;
            GridState gv = (GridState)GetControlValueContaining("grBonds");
            if (gv != null)
            {
                IBondApplication bondApp = (IBondApplication)NewComponent("Welririx.CDR.BondApplication");
                IApplication app = (IApplication)CompList.GetByID(m_COMPID_Application);

                if (bondApp != null)
                {
                    foreach (int key in gv.DeletedKeys)
                    {
                        bondApp.BondApplicationKey = key;
                        bondApp.LoadByKey();
                        result = bondApp.DeleteBondApplication();
                        // When the delete reports ApplicationInUse, the localized
                        // "ApplicationUsedByTransaction" text is shown. The result of loading that
                        // string then replaces the delete result, so the returned value reflects
                        // only the last key handled.
                        if (result.Code == (long)ApplicationAppletBase.ResultCodesApplet.ApplicationInUse)
                        {
                            string localCode = "ApplicationUsedByTransaction";
                            result = LoadLocalString(ref localCode, localCode);
                            if (result.IsSuccess)
                                OpenMessageBox(localCode);
                        }
                    }
                }

                // Reloads the application component after the deletions, then refreshes the grid
                // so it shows the current bond list.
                if (app != null)
                {
                    app.LoadByKey();
                }
                gv.Refresh(true);
            }
            return result;
        }

        public Result InitBonds(int apKey)
        {
            // Points the shared application component at apKey and loads it. If CompList has no
            // such component, an error Result with ComponentIsNull is returned instead.
            Result result = Result.Success;
            IApplication app = (IApplication)CompList.GetByID(m_COMPID_Application);
            if (app != null)
            {
                app.ApplicationKey = apKey;
                app.LoadByKey();
            }
            else
            {
                result = new Result(this, (long)ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "Application was null from CompList.");
            }
            return result;
        }

        public Result UpdateDetailsGrid(params object[] val)
        {
            // Callback for the detail editing applet. It refreshes the license details grid when
            // that grid is found and always returns Success.
            Result result = Result.Success;
            GridState gs = FindGridState("gridLicenseDetails");
            if (gs != null)
            {
                gs.Refresh(true);
            }
            return result;
        }
        public Result OnAddDetail()
        {
            // The active source id is stored in the session under SessionPopupSource before the
            // popup opens. The popup receives the license type key, the current status code and
            // true, and DetailPopupClosed handles its return.
            Result result = Result.Success;
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (licApp != null)
            {
                //Save the Active Source ID
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                //Open applet
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationDetailsPopupApplet", new EventDelegate(DetailPopupClosed), licApp.LicenseType.LicenseTypeKey, licApp.BusinessLicenseStatus.Code, true);
            }
            return result;
        }

        protected override Result DeleteGridRows(GridState gs)
        {
            Result result = Result.Success;
            // Only grids whose id contains "gridLicenseDetails" get the per-detail access checks.
            // Any other grid goes straight to the base deletion.
            if (gs.ID.IndexOf("gridLicenseDetails") != -1)
            {
                //execute something custom for deleting the the gridLicenseDetails
                foreach (int key in gs.DeletedKeys)
                {
                    ILicenseDetail detail = (ILicenseDetail)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
                    detail.LicenseDetailKey = key;
                    result = detail.LoadByKey();
                    if (result.IsSuccess)
                    {
                        // Access ids 0 and 1 are refused outright, and the user gets the same
                        // validation message as for a failed access check.
                        int accessID = detail.LicenseDetailType.AccessItem.AccessId;
                        if ((accessID != 0) && (accessID != 1))
                        {
                            IList<string> ar;
                            Result access = this.CurrentUser.GetAccessPath(accessID, out ar);
                            if (access.IsSuccess)
                            {
                                // Builds the delete right from the detail type's access path by
                                // replacing its last element with "Delete". For example, a path
                                // ending in "Edit" becomes the same path ending in "Delete".
                                int lastElement = ar.Count - 1;
                                ar.RemoveAt(lastElement);
                                ar.Add("Delete");
                                if (this.CurrentUser.HasAccess(ar))
                                {
                                    // Check status level that the user can do this delete on
                                    if (this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", "License Detail", "Delete", "Status", detail.LicenseApplication.BusinessLicenseStatus.Code))
                                    {
                                        result += base.DeleteGridRows(gs);
                                    }
                                    else
                                        SetValidationMessage(gs.ID, "User does not have access to delete " + detail.LicenseDetailType.Description + " license details.");
                                }
                                else
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + detail.LicenseDetailType.Description + " license details.");
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                            SetValidationMessage(gs.ID, "User does not have access to delete " + detail.LicenseDetailType.Description + " license details.");
                    }
                }
                // The grid is refreshed after all deleted keys have been processed, including
                // those that were refused.
                gs.Refresh(true);
            }
            else
            {
                result = base.DeleteGridRows(gs);
            }
            return result;
        }
        public Result DetailZoomClosed(params object[] val)
        {
            // Reloads the application's license details from storage after the zoom popup closes.
            // The application is reloaded only if that load succeeded.
            Result result = Result.Success;
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (licApp != null)
            {
                result = licApp.LicenseDetails.Load();
                if (result.IsSuccess)
                {
                    result += OnApplicationReload(null);
                }
            }
            return result;
        }

        public Result DetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            GridState gs = FindGridState("gridLicenseDetails");

            // Expects the chosen detail type key as a non-empty string in val[2]. A shorter array,
            // or an empty value there, returns Success without adding anything.
            if ((gs != null) && (val.Length > 2) && val[2].ToString().Length > 0)
            {
                bool exists = false;
                int key = 0;
                key = Int32.Parse(val[2].ToString());

                ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

                // A detail type may appear only once for an application. If a detail with key 15
                // already exists, returning 15 again adds nothing.
                foreach (ILicenseDetail d in licApp.LicenseDetails)
                {
                    if (d.LicenseDetailType.LicenseDetailTypeKey == key)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    // A new detail is tied to the chosen type and to this license. It is added to
                    // the in-memory list and the grid is refreshed only when AddApplicationDetail
                    // succeeds.
                    ILicenseDetail detail = (ILicenseDetail)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
                    detail.LicenseDetailType.LicenseDetailTypeKey = key;
                    detail.LicenseApplication.LicenseKey = licApp.LicenseKey;
                    result = detail.AddApplicationDetail();
                    if (result.IsSuccess)
                    {
                        licApp.LicenseDetails.Add(detail);
                        gs.Refresh(true);
                    }
                }
            }
            return result;
        }

        public Result OnEditDetail()
        {
            // Passes the license application component itself to the detail applet, and
            // UpdateDetailsGrid refreshes the grid when that applet returns.
            Result result = Result.Success;
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (licApp != null)
            {
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicApplicationDetailApplet", new EventDelegate(UpdateDetailsGrid), licApp);
            }
            return result;
        }

        public Result OnFeeAddRow()
        {

            Result result = Result.Success;
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            // The fee applet opens only for a license whose key is greater than
            // ApplicationConstants.EmptyKey. Otherwise nothing happens and Success is returned.
            if ((licApp != null) && (licApp.LicenseKey > ApplicationConstants.EmptyKey))
            {
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeCreateApplet", new EventDelegate(OnFeeCreateReturn), licApp.LicenseKey);
            }

            return result;
        }
        public Result OnFeeCreateReturn(params object[] keys)
        {
            Result result = Result.Success;
            string status = "";

            // A null or empty return, or a first value equal to "Close", ends here without
            // reloading.
            if ((keys == null) || (keys.Length == 0))
            {
                return result;
            }

            status = keys[0].ToString();

            if (status.CompareTo("Close") == 0)
            {
                return result;
            }

            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
            // Reloads the application only when the license has an application key greater than 1.
            if ((licApp != null) && (licApp.Application.ApplicationKey > 1))
            {
                ReloadApplication();
            }

            return result;

        }
        public Result OngEventLogRowAdd()
        {
            // Clears the shared event log component so the modal opens with an empty entry. It
            // then sets "IsAddNotUpdate" to true, which tells OnClickSaveEventLog to add a new log
            // instead of updating one.
            Result result = Result.Success;
            ILog eventlog;

            eventlog = (ILog)CompList.GetByID(m_COMPID_EventLog);
            if (eventlog != null)
            {
                result += eventlog.Clear();
                SaveStateValue("IsAddNotUpdate", true);
                result += OpenModalWindow(PagePath + "/BusinessLicenseInformationViewerEventLogGridUpdate.aspx", 620, 436, "Event Log");
            }
            return result;
        }
        public Result OngEventLogRowChange(params object[] obj)
        {
            // obj[0] must be the log key as an int. The component is cleared, loaded with that
            // key, and then the modal opens in update mode with the flag set to false. Each step
            // runs only if the ones before it succeeded.
            Result result = Result.Success;
            ILog eventlog;
            eventlog = (ILog)CompList.GetByID(m_COMPID_EventLog);

            if (eventlog != null)
            {
                result += eventlog.Clear();
                if (result.IsSuccess)
                {
                    eventlog.LogKey = (int)obj[0];
                    result += eventlog.Load();
                }

                if (result.IsSuccess)
                {
                    SaveStateValue("IsAddNotUpdate", false);
                    result += OpenModalWindow(PagePath + "/BusinessLicenseInformationViewerEventLogGridUpdate.aspx", 620, 436, "Event Log");
                }
            }

            return result;
        }
        public Result OnClickSaveEventLog(params object[] obj)
        {
            Result result = Result.Success;
            // Nothing is saved unless the page controls validate and the add or update flag is
            // present in state.
            if (ValidatePageControls())
            {
                ILog eventlog = (ILog)CompList.GetByID(m_COMPID_EventLog);
                if (eventlog != null)
                {
                    ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
                    if ((app != null) && (GetStateValue("IsAddNotUpdate") != null))
                    {
                        // The flag is true when OngEventLogRowAdd opened the modal, which leads to
                        // AddEventLog. It is false when OngEventLogRowChange opened it, which
                        // leads to UpdateEventLog.
                        bool isUpdateNotAdd = (bool)GetStateValue("IsAddNotUpdate");

                        if (!isUpdateNotAdd)
                            result += UpdateEventLog(eventlog, app);
                        else
                            result += AddEventLog(eventlog, app);

                        // After a successful save, the application advances to its next state.
                        // Only when that also succeeds is the flag cleared and the modal closed
                        // with the name "UpdateEventLogGrid", the method below.
                        if (result.IsSuccess)
                        {
                            //start - UI-297511
                            result += app.ProcessNextState();
                            //end - UI-297511
                            if (result.IsSuccess)
                            {
                                ClearStateValue("IsAddNotUpdate");
                                CloseModalView("UpdateEventLogGrid");
                            }
                        }
                    }
                }
            }
            return result;
        }
        public Result UpdateEventLogGrid(params object[] obj)
        {
            // Reloads the license application, then refreshes the event log grid, then reloads the
            // application view. Each step runs only if the previous one succeeded.
            Result result = Result.Success;

            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app != null)
            {
                result += app.LoadByKey();
                if (result.IsSuccess)
                {
                    GridState gs = (GridState)GetControlValueContaining("gEventLog");
                    if (gs != null)
                    {
                        result += gs.Refresh(true);
                        if (result.IsSuccess)
                        {
                            result += ReloadApplication();
                        }
                    }
                }
            }
            return result;
        }
        public Result AddEventLog(ILog eventlog, ILicenseApplication app)
        {
            // Links the new log to this license's key before AddLog, so the entry is stored
            // against the right application.
            Result result = Result.Success;
            eventlog.LicenseApplication.LicenseKey = app.LicenseKey;
            result += eventlog.AddLog();
            return result;
        }
        public Result UpdateEventLog(ILog eventlog, ILicenseApplication app)
        {
            // Saves the loaded log through UpdateLog. The application parameter is not read here.
            Result result = Result.Success;
            result += eventlog.UpdateLog();
            return result;
        }
        #endregion
    }

}
