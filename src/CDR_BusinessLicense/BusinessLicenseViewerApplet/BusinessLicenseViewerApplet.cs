/*
 * Drives the viewer page for a single business license application. The license is held as a
 * component in the applet's component list under the id "LicenseApplication" and can be loaded by
 * numeric key or by license number before the viewer window opens. Tab swaps load user controls
 * through FillTab. Action-menu handlers open child applets with the license key and route their
 * return through delegates such as OnLicenseReload and OnFeeCreateReturn, which reload the
 * component and refresh grids located in the shared ControlValues collection. Popups record the
 * requesting control id in session, and access rights built from the license type decide which
 * tabs, action commands and grid operations the user gets.
 */
#region Using Directives

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Resources;
using Welririx.CDR;
using Welririx.CDR.BusinessLicense;
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using TypeDescriptor = System.ComponentModel.TypeDescriptor;

#endregion
namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// This is the BusinessLicenseViewerApplet in Assembly CDR.BusinessLicenseApplet. 
    /// </summary>
    public class BusinessLicenseViewerApplet : Welririx.UI.Web.InfoViewerApplet
    {
        /// <summary>
        /// Starts empty and is filled only by SetDefaultValues, and only when the template setup
        /// loads successfully. PageUrl and the parameterless InitView both read it, so InitView
        /// must run after the defaults have been set up.
        /// </summary>
        private string m_PageURL = "";
        /// <summary>
        /// Set in the same step as m_PageURL, from the same PagePath, and exposed only through the
        /// PropertyTabURL property.
        /// </summary>
        private string m_PropertyTabURL = "";
        /// <summary>
        /// Component-list id of the license application. Nearly every handler fetches the license
        /// with CompList.GetByID using this id, so it must match the id used when SetDefaultValues
        /// adds the component.
        /// </summary>
        private const string m_APPL = "LicenseApplication";
        /// <summary>
        /// Label for the template setup component; SetDefaultValues creates and loads that
        /// component directly and does not store it under this id.
        /// </summary>
        private const string m_TMPL = "TemplateSetup";
        /// <summary>
        /// Action flag passed to GetGridCellData. A value of 1 reads the grid's AddedRows; any
        /// other value, including m_nActionUpd, reads UpdatedRows.
        /// </summary>
        private const int m_nActionAdd = 1;
        /// <summary>
        /// Selects the update path in DoAddOrUpdateCondition, where the existing condition is
        /// loaded by key before fields are copied onto it.
        /// </summary>
        private const int m_nActionUpd = 2;
        /// <summary>
        /// State-bag key, not a value. The bool stored under it is reset to false in
        /// SetDefaultValues and set to true when ConditionPopupClosed writes a popup-chosen
        /// condition type key into the conditions grid.
        /// </summary>
        private string m_KeyFromPopup = "KeyFromPopup";
        private const string m_Relationship = "ParentChildRelationship";
        private const string m_IsAddNotUpdate = "IsAddNotUpdate";
        /// <summary>
        /// State key that Rule_swpParentChild sets to true before loading the parent/child tab; it
        /// stays set until CleanUpStateSettings clears it.
        /// </summary>
        private const string m_OnParentTab = "BoolOnParentTab";
        /// <summary>
        /// Component-list id under which SetDefaultValues registers the LicenseContact component,
        /// and only when creating that component returns non-null.
        /// </summary>
        private const string m_LicenseContact = "LicenseContact";
        /// <summary>
        /// State key for the Stack of page URLs that AddCurrentPage pushes onto.
        /// </summary>
        private const string m_PAGENAV = "PageNav";

        /// <summary>
        /// Page to navigate to
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return m_PageURL;
            }
        }

        protected string PropertyTabURL
        {
            get
            {
                return m_PropertyTabURL;
            }
        }

        /// <summary>
        /// Session key scoped to this applet instance, so two viewers open in one session do not
        /// overwrite each other's popup source. For instance id "A12" the key is "A12_SOURCE".
        /// OnAddDetail, LicenseConditionTypePopup and BusinessLicensesPopup write the requesting
        /// control's SourceID here; ConditionPopupClosed and PopupClosed read it and remove it, and
        /// CleanUpStateSettings removes any leftover.
        /// </summary>
        protected string SessionPopupSource { get { return this.VContext.InstanceId + "_SOURCE"; } }
        
        /// <summary>
        /// Cache of the license type whose access rules were last applied. SetAccessFromLicenseType
        /// compares against it so that tabs, commands and grids are reconfigured only when the type
        /// changes.
        /// </summary>
        protected string CurrentLicenseType
        {
            // When nothing is stored yet the getter yields an empty string, not null, so on the
            // first access pass any real license type differs from it and the rules are applied.
            get { return this.GetStateValue("CurrentLicenseType") != null ? (string)this.GetStateValue("CurrentLicenseType") : ""; }
            set { this.SaveStateValue("CurrentLicenseType", value); }
        }

        /// <summary>
        /// Opens the viewer in an 800 by 636 window at m_PageURL and returns the result of
        /// OpenWindow.
        /// </summary>
        public override Result InitView()
        {
            Result r = Result.Success;
            r = OpenWindow(m_PageURL, 800, 636);
            return r;
        }

        /// <summary>
        /// Runs the first load of the page. It binds this applet to its own tab pages, eagerly
        /// loads the job description tab, and, only on the viewer page itself, runs the base load
        /// followed by the license-type access rules.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // The flag is set before anything else so that InitialLoad(string), if it runs during
            // this pass, skips its own grid-access setup; SetAccessFromLicenseType below then
            // covers access in a single pass.
            this.SaveStateValue("InOriginalInitialLoad", true);

            // When the page is not a BusinessLicenseViewer the tab binding loop is skipped
            // entirely and only the view-page check below runs.
            BusinessLicenseViewer p = this.VContext.Page as BusinessLicenseViewer;
            if (p != null)
            {
                // The pane is looked up by the id "tpApplInfo", and each of its child controls is
                // handled as a TabPage.
                TabPane tp = (TabPane)p.FindControl("tpApplInfo");
                foreach (System.Web.UI.Control ctrl in tp.Controls)
                {
                    TabPage tb = ctrl as TabPage;
                    // Only tab pages whose moniker names this applet are tied to this instance
                    // through AppletId. Of those, only the tab whose method is
                    // Rule_swpJobDescription gets its content now; the other tabs are filled later
                    // by the matching Rule_swp* handler when the user swaps to them.
                    if (tb.Moniker == "Welririx.CDR.BusinessLicense.BusinessLicenseViewerApplet")
                    {
                        tb.AppletId = this.VContext.InstanceId;
                        switch (tb.Method)
                        {
                            case "Rule_swpJobDescription":
                                result = tb.LoadContent(this.PagePath + "/LicenseApplViewerTabJobDesc.ascx");
                                break;
                        }
                    }
                }
            }

            // Please DONT Remove this comparison of ViewPage if they dont have the license Viewer as their default page, goto sleep when we call initialLoad we set
            // the page to Welririx.CDR.BusinessLicense.LicenseApplicationViewer.aspx.
            if (this.Page.ViewPage.IndexOf("BusinessLicenseViewer.aspx") != -1)
            {
                // Plain assignment, so a tab-content result from the loop above is replaced by the
                // base load result. The access setup that follows is added onto that result.
                result = base.InitialLoad();
                // Set application access control.
                result += SetAccessFromLicenseType();
            }
            // Clearing the flag lets later calls of InitialLoad(string), such as those made by tab
            // loads, apply the grid access rules again.
            this.ClearStateValue("InOriginalInitialLoad");
            return result;
        }

        /// <summary>
        /// Load for a specific id. After the base load it reapplies grid access to Grid controls,
        /// unless the call happens inside the outer InitialLoad pass, which is detected by the
        /// presence of the InOriginalInitialLoad state value.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result result = Result.Success;
            result += base.InitialLoad(id);

            if (this.GetStateValue("InOriginalInitialLoad") == null)
            {
                result += SetAccessOnTabSwap();
            }
            return result;
        }

        /// <summary>
        /// Initialize the Web page.
        /// </summary>
        /// <param name="objKey">Internal application identifier</param>
        /// <returns>Result</returns>
        public override Result InitView(object objKey)
        {
            Result r = Result.Success;
            // Sets up the info viewer with the key and the license component id before the
            // component is fetched from CompList.
            base.InitInfoViewer(objKey, m_APPL);

            // objKey must be a boxed int; any other runtime type raises InvalidCastException on
            // this unboxing cast.
            int nLicenseKey = (int)objKey;
            ILicenseApplication license = (ILicenseApplication)base.CompList.GetByID(m_APPL);
            license.LicenseKey = nLicenseKey;
            // Loads the license by its numeric key, and then opens the viewer window through the
            // parameterless InitView.
            r = license.LoadByKey();
            r = this.InitView();
            return r;
        }

        /// <summary>  
        /// Initialize the Web page.
        /// </summary>
        /// <param name="sAPNo">License Number</param>
        /// <returns>Result</returns>
        public Result InitView(string sAPNo)
        {
            // Loads the license by its number instead of its numeric key: the number is assigned
            // to PrimaryKey and LoadByID is used, and only the window-open result is returned.
            Result r = Result.Success;
            IComponent license = base.CompList.GetByID(m_APPL);
            license.PrimaryKey = sAPNo;
            license.LoadByID();
            r = this.InitView();
            return r;
        }

        /// <summary>
        /// set up the defaults for this applet
        /// </summary>
        /// <returns>Result</returns>
        protected override Result SetDefaultValues()
        {
            // Rebuilds the component list from scratch: the license application and a license
            // contact are added, then the business-license template setup is loaded to decide the
            // page URLs. Nothing here runs when the base defaults fail, and a failed template load
            // is passed back out through r.
            Result r = base.SetDefaultValues();

            if (r.IsSuccess)
            {
                // Resets the popup-key flag to false at the start of each session of this applet.
                this.SaveStateValue(this.m_KeyFromPopup, false);

                if (base.CompList != null)
                    base.CompList.Clear();
                base.CompList.Add("Welririx.CDR.BusinessLicense.LicenseApplication", m_APPL);
                // The contact is created through ServerApplication with the current user and is
                // registered only when creation returns an object.
                ILicenseContact contact = (ILicenseContact)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseContact", null, base.CurrentUser);
                if (contact != null)
                    base.CompList.Add(contact, m_LicenseContact);

                // get Template URL
                ITemplateSetup oTmpl = (ITemplateSetup)base.NewComponent("Welririx.CDR.TemplateSetup", Context.CurrentUser);
                if (oTmpl != null)
                {
                    // The template is keyed by the business license product family before
                    // LoadByKey is called.
                    oTmpl.PrimaryKey = CDRProductFamily.BusinessLicense;
                    r = oTmpl.LoadByKey();
                    if (r.IsSuccess)
                    {
                        // Both URLs are set only on a successful template load; otherwise
                        // m_PageURL keeps its empty value.
                        m_PageURL = this.PagePath + "/BusinessLicenseViewer.aspx";
                        m_PropertyTabURL = this.PagePath + "/LicenseApplViewerTabProperty.ascx";
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Removes every state value this applet writes, plus the session popup source entry, after
        /// the base cleanup has run.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue(this.m_KeyFromPopup);
            this.ClearStateValue("CurrentLicenseType");
            this.ClearStateValue("InOriginalInitialLoad");
            this.ClearStateValue(m_OnParentTab);
            this.ClearStateValue(m_IsAddNotUpdate);
            this.VContext.Session.Remove(this.SessionPopupSource);
        }

        /// <summary>
        /// Loads the contacts user control into the tab named by keys[0], then refreshes the
        /// applicants grid. The grid control is used when it is reachable from this applet;
        /// otherwise the grid's GridState is found in ControlValues by name suffix and refreshed
        /// instead.
        /// </summary>
        public Result Rule_swpContacts(params object[] keys)
        {
            Result r = Result.Success;
            // keys[0] must be a string naming the tab; VContext.SourceID identifies the control
            // that raised the swap.
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseApplViewerTabContacts.ascx");
            Grid g = (Grid)this.FindControl("gApplicants");
            if (g != null)
            {
                // Refresh(true) on a live Grid goes through its State, the same GridState object
                // the fallback branch reaches through ControlValues.
                g.State.Refresh(true);
            }
            else
            {
                string gridName = this.GetGridName("gApplicants");
                GridState gs = (GridState)this.GetControlValue(gridName);
                if (gs != null)
                {
                    gs.Refresh(true);
                }
            }
            return r;
        }

        public Result Rule_swpFees(params object[] keys)
        {
            Result r = Result.Success;
            // Like the other tab-swap handlers, this only passes the tab id and the user control
            // path to FillTab and returns FillTab's result.
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseApplViewerTabFees.ascx");
            return r;
        }

        public Result Rule_swpStatus(params object[] keys)
        {
            Result r = Result.Success;
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseApplViewerTabStatus.ascx");
            return r;
        }

        public Result Rule_swpActivities(params object[] keys)
        {
            Result r = Result.Success;
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseApplViewerTabActivities.ascx");
            return r;
        }

        public Result Rule_swpSupplementary(params object[] keys)
        {
            Result r = Result.Success;
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseApplViewerTabMisc.ascx");
            return r;
        }

        public Result Rule_swpLicenseDetails(params object[] keys)
        {
            Result r = Result.Success;
            // The details tab uses LicenseViewerDetails.ascx, whose name does not follow the
            // LicenseApplViewerTab prefix used by the other tabs.
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseViewerDetails.ascx");
            return r;
        }

        public Result Rule_swpAttachments(params object[] keys)
        {
            Result r = Result.Success;
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseApplViewerTabAttachments.ascx");
            return r;
        }

        public Result Rule_swpParentChild(params object[] keys)
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            // The parent-tab flag is stored before the tab is filled and stays true until
            // CleanUpStateSettings clears it.
            this.SaveStateValue(m_OnParentTab, true);
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseApplViewerTabParentChild.ascx");
            return r;
        }

        /// <summary>
        /// Event handler for Grid Update events. Appropriately calls child applet UpdateLicenseDetails.
        /// </summary>
        /// <param name="VarStuff"></param>
        /// <returns></returns>
        public Result UpdateDetailsGrid(params object[] val)
        {
            // Return delegate of LicenseDetailApplet. The returned values are ignored; the details
            // grid is located by FindGridState and refreshed, and when it cannot be found nothing
            // happens and Success is returned.
            Result r = Result.Success;
            // Refresh grid to reflect newly selected details
            // get the gridState and refresh
            GridState gs = this.FindGridState("gridLicenseDetails");
            if (gs != null)
                gs.Refresh(true);
            return r;
        }

        /// <summary>
        /// Call LicenseApplicationDetailsPopupApplet
        /// All required license details for the selected LicenseType are displayed on the popup.
        /// </summary>
        public Result OnAddDetail()
        {
            // Opens the details popup with the license type key and true. The current SourceID is
            // stored in session first so the popup's return can be tied to this control.
            Result r = Result.Success;
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null)
            {
                this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
                // lic.LicenseType must be populated, since its LicenseTypeKey is read here.
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationDetailsPopupApplet", new EventDelegate(DetailPopupClosed), lic.LicenseType.LicenseTypeKey,  true);
            }
            return r;
        }

        /// <summary>
        /// After user selects items for additional license details and returns from LicenseApplicationDetailsPopupApplet,
        /// this event handler executes.
        /// The selected license detail type is added to the application unless it is already there.
        /// </summary>
        /// <param name="Val">String returned from the popup as the result of rule.</param>
        /// <returns>Result</returns>
        public Result DetailPopupClosed(params object[] val)
        {
            // Return delegate of the details popup. It needs at least three values, with val[2]
            // holding a non-empty detail type key. The detail is added only when the grid is found
            // and the license does not already hold that type. Example: val[2] = "37" with no
            // existing detail of type 37 creates a detail of type 37 linked to the license key,
            // persists it, appends it and refreshes the grid.
            Result r = Result.Success;
            // get the gridState and refresh
            GridState gs = this.FindGridState("gridLicenseDetails");
            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
            {
                bool bAlreadyThere = false;
                int nLicDetailTypeKey = 0;
                // int.Parse raises FormatException when val[2] is not an integer string.
                nLicDetailTypeKey = (int.Parse(val[2].ToString()));
                ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);
                
                // Duplicate check against the details already in memory, compared by detail type
                // key only.
                foreach (ILicenseDetail det in oApp.LicenseDetails)
                {
                    if (det.LicenseDetailType.LicenseDetailTypeKey == nLicDetailTypeKey)
                    {
                        bAlreadyThere = true;
                        break;
                    }
                }

                //...(Not)add existing license detail back to this application.  
                if (!bAlreadyThere)
                {
                    ILicenseDetail licDet = (ILicenseDetail)base.NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
                    licDet.LicenseDetailType.LicenseDetailTypeKey = nLicDetailTypeKey;
                    licDet.LicenseApplication.LicenseKey = oApp.LicenseKey;
                    // AddApplicationDetail persists the new detail; its result becomes the
                    // delegate's result.
                    r = licDet.AddApplicationDetail();

                    if (r.IsSuccess)
                    {
                        // The in-memory collection and the grid change only after the store call
                        // succeeds, so the grid does not show a detail that failed to save.
                        oApp.LicenseDetails.Add(licDet);
                        gs.Refresh(true);
                    }

                }

            }
            return r;
        }

        /// <summary>
        /// Call LicenseDetailApplet, passing LicenseApplication.
        /// Used when user wants to update the selected license detail.
        /// </summary>
        public Result OnEditDetail()
        {
            // Unlike the other child calls, this one hands the whole license object to
            // LicenseDetailApplet rather than its key, and UpdateDetailsGrid refreshes the grid
            // when it returns.
            Result r = Result.Success;
            ILicenseApplication lic = (ILicenseApplication)this.CompList.GetByID(m_APPL);
            if (lic != null)
                r = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseDetailApplet", new EventDelegate(UpdateDetailsGrid), new object[] { lic });
            return r;
        }

        /// <summary>
        /// Call LicenseFeeCreateApplet to add LicenseFee to this LicenseApplication.
        /// </summary>
        public Result OnFeeAddRow()
        {
            // The fee applet opens only for a license key greater than 1; keys 0 or 1 leave the
            // method returning Success without opening anything.
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app != null && app.LicenseKey > 1)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeCreateApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Event Delegate - executes when the user has either successfully created
        /// fee for this application or closed the dialog.  Reloads license if FeeCreate was cancelled.
        /// </summary>
        /// <param name="keys">Result from applet.</param>
        /// <returns>Result</returns>
        public Result OnFeeCreateReturn(params object[] keys)
        {
            // Shared return delegate of the fee applets. No values, or a first value whose text is
            // exactly "Close", means the license is left alone. Any other first value reloads the
            // license, but only when its Application.ApplicationKey is greater than 1.
            Result res = Result.Success;
            if (keys == null || keys.Length == 0)
            {
                return res;
            }
            else
            {
                string sResult = string.Empty;
                // keys[0] is converted with ToString, so any returned type works as long as the
                // value itself is non-null.
                sResult = keys[0].ToString();
                if (sResult.CompareTo("Close") == 0)
                {
                    return res;
                }
                else
                {
                    ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
                    if (app != null && app.Application.ApplicationKey > 1)
                    {
                        ReloadLicense();
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Builds a condition from the single added (flag 1) or updated (flag 2) row of the
        /// gConditions grid and saves it through AddCondition or UpdateCondition on the license.
        /// Each field is read by its bind name through GetGridCellData. Date conversion failures
        /// turn r into error 1004 carrying the exception text, and later field copies and the save
        /// are gated on r.IsSuccess.
        /// </summary>
        private Result DoAddOrUpdateCondition(int nAction)
        {
            Result r = Result.Success;
            IConditionType oConType = (IConditionType)base.NewComponent("Welririx.CDR.BusinessLicense.ConditionType");
            ICondition oCon = (ICondition)base.NewComponent("Welririx.CDR.BusinessLicense.Condition");
            string gridName = "gConditions";
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app != null)
            {
                string sColVal = GetGridCellData("ConditionType.ConditionTypeKey", gridName, nAction);
                int nColVal = 0;
                // Int32 conversion of the condition type key cell; the result is assigned to the
                // condition's type further down.
                nColVal = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sColVal);
                string sVal;

                if (nAction == m_nActionUpd)
                {
                    sVal = GetGridCellData("ConditionKey", gridName, nAction);
                    // On update the stored condition is loaded first, so fields not copied below
                    // keep their saved values.
                    oCon.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sVal);
                    oCon.LoadByKey();
                }
                else
                    oCon.License = app;

                oCon.ConditionType.Code = GetGridCellData("ConditionType.Code", gridName, nAction);
                oCon.ConditionType.ConditionTypeKey = nColVal;
                oCon.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code", gridName, nAction);
                sVal = GetGridCellData("ApprovedDateTime", gridName, nAction);
                try
                {
                    // A bad date string lands in the catch, which records the error result instead
                    // of letting the exception escape.
                    oCon.ApprovedDateTime = (System.DateTime)TypeDescriptor.GetConverter(typeof(System.DateTime)).ConvertFromString(sVal);
                }
                catch (System.Exception ex)
                {
                    r = new Result(1004, ResultSeverity.Error, ex.ToString());
                }
                if (r.IsSuccess)
                    oCon.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", gridName, nAction);
                if (r.IsSuccess)
                    oCon.AppliedBy.EmployeeID = GetGridCellData("AppliedBy.EmployeeID", gridName, nAction);
                if (r.IsSuccess)
                {
                    sVal = GetGridCellData("AppliedDateTime", gridName, nAction);
                    try
                    {
                        oCon.AppliedDateTime = (System.DateTime)TypeDescriptor.GetConverter(typeof(System.DateTime)).ConvertFromString(sVal);
                    }
                    catch (System.Exception ex)
                    {
                        r = new Result(1004, ResultSeverity.Error, ex.ToString());
                    }
                }
                string sBool = GetGridCellData("IsSupervisorRequired", gridName, nAction);
                // Only the exact text "Y" gives true; "N", an empty string or any other value
                // gives false. This copy is not gated on r.
                oCon.IsSupervisorRequired = (sBool.ToString() == "Y" ? true : false);
                if (r.IsSuccess)
                    oCon.AssignedTo.EmployeeID = GetGridCellData("AssignedTo.EmployeeID", gridName, nAction);

                if (r.IsSuccess)
                    oCon.Comments = GetGridCellData("Comments", gridName, nAction);

                if (nAction == m_nActionUpd)
                {
                    // The key is read and assigned again just before the update call, so the
                    // update targets the row's condition key.
                    sVal = GetGridCellData("ConditionKey", gridName, nAction);
                    // update
                    oCon.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sVal);
                    if (r.IsSuccess)
                        r = app.UpdateCondition(oCon);
                }
                else
                {
                    // add new entry if there were no errors
                    if (r.IsSuccess)
                    {
                        r = app.AddCondition(oCon);
                    }
                }

                // The license reloads whenever its key is greater than 1, whether or not the save
                // succeeded, so the grids reflect whatever is now stored.
                if (app.LicenseKey > 1)
                {
                    ReloadLicense();
                }
            }
            return r;
        }

        /// <summary>
        /// Opens the condition applet in add mode with the add flag, the license key and "Add";
        /// LoadCondition handles the return. Exceptions are shown in an error box and the method
        /// still returns Success.
        /// </summary>
        public Result OnConditionAdd()
        {
            Result r = Result.Success;
            try
            {

                ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_APPL);
                if (app != null)
                    r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionApplet", new EventDelegate(LoadCondition), m_nActionAdd, app.LicenseKey, "Add");

            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return r;
        }

        /// <summary>
        /// Return delegate of the condition applet. keys[0] must be a boxed bool; when it is true
        /// the license's conditions are reloaded and the conditions GridState is refreshed. False
        /// leaves everything unchanged.
        /// </summary>
        public Result LoadCondition(params object[] keys)
        {
            Result r = Result.Success;
            bool bIsFinished = (bool)keys[0];
            if (bIsFinished)
            {
                // The GridState is found by a partial id match, so it is found whatever container
                // prefix the grid id has.
                GridState gs = (GridState)this.GetControlValueContaining("gConditions");
                if (gs != null)
                {
                    // load license
                    ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_APPL);
                    app.Conditions.Load();
                    gs.Refresh(true);
                }

            }
            return r;
        }

        /// <summary>
        /// Update counterpart of OnConditionAdd: the condition key takes the place of the action
        /// flag and "Update" replaces "Add".
        /// </summary>
        public Result OnConditionChange(object key)
        {
            Result r = Result.Success;
            try
            {
                ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_APPL);
                if (app != null)
                    r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionApplet", new EventDelegate(LoadCondition), key, app.LicenseKey, "Update");
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return r;
        }

        /// <summary>
        /// Deletes a condition selected for deletion in the conditions grid. Exactly one deleted
        /// key is acted on: for keys {"42"} condition 42 is deleted, while with two or more keys
        /// nothing is deleted. A key that fails to convert gives error 1004.
        /// </summary>
        public Result OnConditionDelete()
        {
            Result r = Result.Success;
            ICondition oCon = (ICondition)this.NewComponent("Welririx.CDR.BusinessLicense.Condition");
            ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_APPL);
            string gridName = GetGridName("gConditions");
            object value = this.GetControlValue(gridName);
            if (value is GridState)
            {
                System.Collections.ArrayList deletedKeys = ((GridState)value).DeletedKeys;
                if (deletedKeys.Count == 1)
                {
                    string sKey = deletedKeys[0].ToString();
                    try
                    {
                        oCon.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sKey);
                    }
                    catch (System.Exception ex)
                    {
                        r = new Result(1004, ResultSeverity.Error, ex.ToString());
                    }
                    // A condition key of 1 or less is never passed to DeleteCondition.
                    if (r.IsSuccess && oCon.ConditionKey > 1)
                    {
                        r = app.DeleteCondition(oCon);
                    }
                }
                // The reload depends only on the grid value being a GridState and the license key,
                // not on whether a delete happened.
                if (app != null && app.LicenseKey > 1)
                {
                    ReloadLicense();
                }
            }
            return r;
        }

        /// <summary>
        /// Calls the condition type popup applet
        /// </summary>
        /// <returns>result</returns>
        public Result LicenseConditionTypePopup()
        {
            // Opens the condition type popup with args[0] = true and args[1] = the license type
            // key. The license is loaded first when IsLoaded is false, so the type key is
            // available. When the license is missing, args[1] stays null.
            Result r = Result.Success;
            object[] args = new object[2];
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            args[0] = true;
            if (app != null)
            {
                if (!app.IsLoaded)
                    app.LoadByKey();
                args[1] = app.LicenseType.LicenseTypeKey;
            }
            // The source control is recorded in session before the popup opens, so
            // ConditionPopupClosed knows which control receives the chosen code.
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            r = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionTypePopupApplet", new EventDelegate(ConditionPopupClosed), args);
            return r;
        }

        /// <summary>
        /// Delegation to accept data from condition type popup window.
        /// Will fetch condition code and condition type from license.
        /// </summary>
        /// <param name="info">all returned data from applet</param>
        /// <returns>result</returns>
        public Result ConditionPopupClosed(params object[] info)
        {
            // Return delegate of the condition type popup. For each selected row, a cell bound to
            // ConditionType.ConditionTypeKey with a value greater than 1 is written into the
            // editor record of the conditions grid and the popup-key flag is set. A cell bound to
            // ConditionType.Code is written to the control saved in session. Success is always
            // returned.
            GridState grid = FindGridState("gConditions");
            // Nothing happens unless the popup returned a GridState and the session still holds a
            // source; a second delegate call after removal is therefore ignored.
            if (info != null && info.Length > 0 && info[0] is GridState && this.VContext.Session[this.SessionPopupSource] != null)
            {
                string sValue = (string)this.VContext.Session[this.SessionPopupSource];
                // The session entry is removed before use, so a later popup cannot pick up a stale
                // source id.
                this.VContext.Session.Remove(this.SessionPopupSource);
                GridState gridPopupState = info[0] as GridState;
                if (gridPopupState != null && gridPopupState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in gridPopupState.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)
                                {
                                    // get the CT record and set the code to the new popup value
                                    int nKeyVal = int.Parse(cell.Value.ToString());
                                    if (nKeyVal > 1 && grid != null)
                                    {
                                        // The key is written into the column at index 10 of the
                                        // conditions grid's editor record; keys of 1 or less are
                                        // not written.
                                        grid.SetCellValue("_EDITOR_RECORD_", grid.Columns[10], nKeyVal);
                                        this.SaveStateValue(this.m_KeyFromPopup, true);
                                    }
                                }
                                else if (cell.Column.Bind.CompareTo("ConditionType.Code") == 0)
                                {
                                    SetControlValue(sValue, cell.Value.ToString());
                                }
                            }
                        } //foreach
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Call LicenseChangeAPInfoApplet
        /// </summary>
        /// <returns>result</returns>
        public void OnChangeAPInfo()
        {
            // Opens the change applet for the license key and reloads through OnLicenseReload when
            // it returns. This method returns nothing, so failures of CallChildApplet are not
            // reported to the caller; the other Change handlers follow the same pattern.
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeAPInfoApplet", new EventDelegate(OnLicenseReload), app.LicenseKey);
            }
        }

        /// <summary>
        /// Call LicenseChangeSitePropertyApplet
        /// </summary>
        /// <returns>result</returns>
        public void OnChangeSitePropertyInfo()
        {
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeSitePropertyApplet", new EventDelegate(OnLicenseReload), app.LicenseKey);
            }
        }


        /// <summary>
        /// Call LicenseChangeApplicantsApplet
        /// </summary>
        /// <returns>result</returns>
        public void OnChangeApplicants()
        {

            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                // Besides the key, the applicants change applet receives the caller tag
                // "LICENSEAPPLICATIONVIEWER".
                CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeApplicantsApplet", new EventDelegate(OnLicenseReload), app.LicenseKey, "LICENSEAPPLICATIONVIEWER");
            }
        }

        /// <summary>
        /// Call LicenseChangeStatusStateApplet
        /// </summary>
        /// <returns>result</returns>
        public void OnChangeStatusState()
        {
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeStatusStateApplet", new EventDelegate(OnLicenseReload), app.LicenseKey);
            }

        }

        /// <summary>
        /// Call LicenseChangeContractorLicenseApplet
        /// </summary>
        /// <returns>result</returns>
        public void OnChangeContractorLicense()
        {

            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeContractorLicenseApplet", new EventDelegate(OnLicenseReload), app.LicenseKey);
            }
        }


        /// <summary>
        /// Call LicenseFeePayApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicensePayFee()
        {
            // Like the other fee actions below, this passes the license key to its fee applet and
            // sends the return to OnFeeCreateReturn, which reloads the license unless the applet
            // answers "Close".
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeePayApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Call LicenseFeeRefundApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseRefundFee()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeRefundApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Call LicenseFeeRecalculateApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseRecalculateFee()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeRecalculateApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Call LicenseFeeConfirmApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseConfirmPayment()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeConfirmApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Call LicenseFeeWaiveApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseWaiveFee()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeWaiveApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Call LicenseFeeTransferOverpaymentApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseTransferOverpayment()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                // The overpayment applets open only when TotalOverpayments is above zero. At 0.00
                // a message box appears instead; at 12.50 the transfer applet opens.
                if (app.Application.TotalOverpayments > 0.0M)
                {
                    r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeTransferOverpaymentApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
                }
                else
                {
                    OpenMessageBox("Overpayment balance is $0.00");
                }
            }
            return r;
        }

        /// <summary>
        /// Call LicenseFeeRefundPaymentApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseRefundOverpayment()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                // Same zero-balance guard as OnLicenseTransferOverpayment, leading to the
                // refund-overpayment applet.
                if (app.Application.TotalOverpayments > 0.0M)
                {
                    r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeRefundOverpaymentApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
                }
                else
                {
                    OpenMessageBox("Overpayment balance is $0.00");
                }
            }
            return r;
        }

        /// <summary>
        /// Call CreateLicenseReviewApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnCreateReview()
        {
            Result r = Result.Success;
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null && lic.LicenseKey > 1)
            {
                // Review and inspection creation receive the license number rather than the
                // numeric key; the child's return goes to OnLicenseReload.
                CallChildApplet("Welririx.CDR.BusinessLicense.CreateLicenseReviewApplet", new EventDelegate(OnLicenseReload), lic.LicenseNumber);
            }

            return r;
        }

        /// <summary>
        /// Call CreateLicenseInspectionApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnCreateInspection()
        {
            Result r = Result.Success;
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null && lic.LicenseKey > 1)
            {
                CallChildApplet("Welririx.CDR.BusinessLicense.CreateLicenseInspectionApplet", new EventDelegate(OnLicenseReload), lic.LicenseNumber);
            }

            return r;
        }

        /// <summary>
        /// Call LicenseFeeReverseApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseReversePayment()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeReverseApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Call LicenseFeeVoidApplet
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseVoidPayment()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeVoidApplet", new EventDelegate(OnFeeCreateReturn), app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Call LicenseCheckLicenseStatusApplet when tool icon clicked
        /// Call LicenseCheckLicenseStatusApplet without a message when app first 
        /// displays to indicate status (will replace red/green icon)
        /// </summary>
        /// <returns>result</returns>
        public Result OnCheckStatus()
        {
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app.LicenseKey > 1)
            {
                // The check-status applet receives true followed by the license key, and its reply
                // reaches OnLicenseReload, which can open the status display.
                r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseCheckLicenseStatusApplet",
                                    new EventDelegate(OnLicenseReload),
                                    true,
                                    app.LicenseKey);
            }
            return r;
        }

        /// <summary>
        /// Event delegation - reloads license when other applet returns false (change or cancel actions).
        /// </summary>
        /// <returns>result</returns>
        public Result OnLicenseReload(params object[] keys)
        {
            // Common return delegate for the change and check-status applets. No values reload the
            // license. An int first value becomes the license key and the license reloads. With
            // more than two values, the status applet opens with keys[2] through keys[9], so such
            // a reply must carry at least ten values or indexing fails.
            Result r = Result.Success;
            if (keys == null || keys.Length == 0) return ReloadLicense();   // a change that hands back nothing (the applicants change)
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (keys != null && keys.Length > 0 && app != null)
            {
                if (keys[0] != null)
                {
                    if (keys[0] is System.Int32)
                    {
                        // The returned key replaces the license key before the reload, so a child
                        // applet can switch the viewer to a different license.
                        app.LicenseKey = (int)keys[0];
                        ReloadLicense();
                    }

                    // When CheckStatus returns open LicenseStatusApplet with corresponding colorcode
                    // and color to indicate.
                    if (keys.Length > 2)
                    {
                        r = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationStatusApplet", null,
                                            keys[2], keys[3], keys[4],
                                            keys[5], keys[6], keys[7],
                                            keys[8], keys[9]);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Used to parse the key from popup. This is used to get original license type key (before option page was
        /// implemented.
        /// </summary>
        /// <param name="key">Data from popup.</param>
        /// <returns>Should return an integer for the license type key.</returns>
        private static int ParseKey(object key)
        {
            // A string key is parsed with int.Parse, and any other key is unboxed as int. Example:
            // "15" gives 15 and a boxed 15 gives 15, while a boxed long raises
            // InvalidCastException.
            int nLProjNbr = 0;
            if (key.GetType() == typeof(string))
            {
                nLProjNbr = int.Parse((string)key);
            }
            else if (key.GetType() == typeof(int))
            {
                nLProjNbr = (int)key;
            }
            else
            {
                nLProjNbr = (int)key;
            }

            return nLProjNbr;
        }

        /// <summary>
        /// IMPORTANT:
        /// Use this method to get data from grid for ADD or UPDATE.
        /// Do not use other methods.
        /// You can directly call this method as many times as required for your purpose.
        /// </summary>
        /// <param name="sBind">Bind expression from Grid</param>
        /// <param name="sGridName">Name of the grid</param>
        /// <param name="nActionFlag">flag to indicate whether data is required for ADD or UPDATE</param>
        /// <returns></returns>
        private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
        {
            // Returns the text of one cell of the single added (flag 1) or updated row of the
            // named grid, chosen by bind expression. Example: flag 2, one updated row with
            // Comments = "ok" gives "ok". The result is an empty string when the grid name is
            // empty, no GridState is found, the row collection holds other than exactly one row,
            // or no cell has that bind.
            string sValue = "";
            string gridName = "";
            if (sGridName != null && sGridName.Length > 0)
            {
                if (sGridName != null)
                {
                    // The short grid name is mapped to the full ControlValues key by suffix match.
                    gridName = GetGridName(sGridName);
                }
                if (gridName.Length > 0)
                {
                    GridState gs = this.GetControlValue(gridName) as GridState;
                    if (gs != null)
                    {
                        GridState.GridRowCollection gscol = null;
                        if (nActionFlag == m_nActionAdd)
                        {
                            gscol = gs.AddedRows;
                        }
                        else
                        {
                            gscol = gs.UpdatedRows;
                        }
                        // Exactly one row is required; with two added rows the method returns an
                        // empty string rather than picking one.
                        if (gscol.Count == 1)
                        {
                            foreach (GridState.GridCell cell in gscol[0].Cells)
                            {
                                // Cells whose column has no ID are skipped; the first cell with a
                                // matching bind wins.
                                if (cell.Column.ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo(sBind) == 0)
                                    {
                                        sValue = cell.Value.ToString();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return sValue;
        }

        /// <summary>
        /// Use this method only to retrieve the actual grid name on the page.
        /// </summary>
        /// <param name="sName">Name of the grid</param>
        /// <returns>Name of the grid on the page</returns>
        private string GetGridName(string sName)
        {
            // Returns the first ControlValues key that ends with sName, or an empty string when
            // none does. Matching is a plain suffix test: "ctl00_tab3_gStatus" and "xgStatus" both
            // match "gStatus". When several keys match, the dictionary's enumeration order decides
            // which one is returned.
            string gridName = "";
            string sEnum;
            IDictionaryEnumerator ide = this.VContext.ControlValues.GetEnumerator();
            if (ide != null)
            {
                while (ide.MoveNext())
                {
                    sEnum = ide.Key.ToString();
                    if (sEnum.EndsWith(sName))
                    {
                        gridName = sEnum;
                        break;
                    }
                }
            }
            return gridName;
        }

        /// <summary>
        /// Reloads GateState objects of data in each tab
        /// For example: after Update, Delete rows in parent/child, license detail, 
        /// status, contact ... side bar is updated properly.
        /// </summary>
        private Result SetBoundDataUpdateForGrids()
        {
            // Refreshes the GridState of twelve named grids, looking each one up by name suffix in
            // ControlValues. A grid whose value is null is skipped. The method always returns
            // Success.
            Result r = Result.Success;

            string gridName = GetGridName("gApplicants");
            GridState gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gInspections");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gReviews");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gConditions");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gAddressesGrid");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gParcelsGrid");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gStatus");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gFees");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gFeeTransactions");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gFeePayments");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gContractorLicenses");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            gridName = GetGridName("gRequiredLicenses");
            gs = (GridState)this.GetControlValue(gridName);
            if (gs != null)
            {
                gs.Refresh(true);
            }

            return r;
        }

        /// <summary>
        /// Retrieved license details key before clearing license component and
        /// plugged it into component after clearing to reload tabs and fields
        /// Calls ToChildApplet() to propagate Primary key change to applets' controls.
        /// </summary>
        private Result ReloadLicense()
        {
            // Refreshes the grids, then reloads the license in place and pushes the reloaded key
            // to child applets through ToChildApplets. The key is captured before Clear and
            // written back after it, so the reload targets the same record. Each later step runs
            // only if the previous one succeeded.
            Result r = Result.Success;
            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (app != null)
            {
                // Grids are refreshed first, before the component is cleared and loaded again; the
                // result of this step is not checked.
                SetBoundDataUpdateForGrids();
                int nLicenseKey = app.LicenseKey;
                r = app.Clear();
                if (r.IsSuccess)
                {
                    app.LicenseKey = nLicenseKey;
                    r += app.LoadByKey();
                }
                if (r.IsSuccess)
                {
                    r = ToChildApplets();
                }

            }
            return r;
        }

        /// <summary>
        /// Search for Gridstate in the controlvalues collection. This is useful
        /// for getting the gridState irrespective of where ever it is (when applet is
        /// loaded by some other applet, the client id may change).
        /// </summary>
        /// <param name="sGridID">UniqueID of the grid</param>
        /// <returns>GridState object associated with this grid</returns>
        private GridState FindGridState(string sGridID)
        {
            // start with client id part of operator because client id changes with containment changes.
            string sGridIDWithCID = "_" + sGridID;
            // Finds a GridState whose ControlValues key equals the id or contains "_" plus the id.
            // For "gConditions" this accepts "ctl00_gConditions" and also any longer key that
            // contains that text. Only a value whose runtime type name is exactly
            // Welririx.UI.Web.Controls.GridState is returned; when nothing matches the result is
            // null.
            System.Collections.IDictionaryEnumerator idEnum =
                this.VContext.ControlValues.GetEnumerator();

            while (idEnum.MoveNext())
            {
                if (idEnum.Key.ToString() == sGridID ||
                    idEnum.Key.ToString().IndexOf(sGridIDWithCID) != -1)
                {
                    if (idEnum.Value.GetType().FullName ==
                        "Welririx.UI.Web.Controls.GridState")
                        return (GridState)idEnum.Value;
                }
            }

            return null;

        }


        /// <summary>
        /// Overrides base-classes method to setup the access control for the Applet.  This enables
        /// the users to see only the tabs and specific tab controls that they have access for.
        /// </summary>
        /// <param name="val">Val[0] - Not Used, val[1] = True if on Parent tab</param>
        /// <returns>Result</returns>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            // Base paging runs first; access rules are reapplied afterwards because the next
            // record may have a different license type. They change only when the type differs
            // from CurrentLicenseType.
            Result r = base.InfoNextButtonClicked(val, windowClosed);
            if (GetStateValue(m_OnParentTab) != null)
            {
                bool onParentTab = (bool)GetStateValue(m_OnParentTab);
            }
            r += SetAccessFromLicenseType();
            return r;
        }

        /// <summary>
        /// Overrides base-classes method to setup the access control for the Applet.  This enables
        /// the users to see only the tabs and specific tab controls that they have access for.
        /// </summary>
        /// <param name="val">Val[0] - Not Used, val[1] = True if on Parent tab</param>
        /// <returns>Result</returns>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            // Mirror of InfoNextButtonClicked for backward paging, with the same access refresh
            // afterwards.
            Result r = base.InfoPreviousButtonClicked(val, windowClosed);
            if (GetStateValue(m_OnParentTab) != null)
            {
                bool onParentTab = (bool)GetStateValue(m_OnParentTab);
            }
            r += SetAccessFromLicenseType();
            return r;
        }

        /// <summary>
        /// Overrides base-classes method to check the users access to delete an
        /// existing gridState entry for the btRemoveRow command. 
        /// </summary>
        /// <param name="gs"></param>
        /// <returns>Result</returns>
        protected override Result DeleteGridRows(GridState gs)
        {
            // For the license details grid, each deleted key is checked against the detail type's
            // access item. Access ids 0 and 1 are refused. Other ids are resolved to an access
            // path, the last segment is cut off and "/Delete" appended, and the base deletion runs
            // when the user holds that right. Other grids go straight to the base deletion.
            Result r = Result.Success;
            // Check for deleting a License Detail.
            if (gs.ID.IndexOf("gridLicenseDetails") != -1)
            {
                // Each deleted key is unboxed as int, so the grid must carry integer keys.
                foreach (int pkDeleted in gs.DeletedKeys)
                {

                    ILicenseDetail licDet = (ILicenseDetail)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
                    licDet.LicenseDetailKey = pkDeleted;
                    r = licDet.LoadByKey();
                    if (r.IsSuccess)
                    {
                        int acclDetailId = licDet.LicenseDetailType.AccessItem.AccessId;
                        if (acclDetailId != 0 && acclDetailId != 1)
                        {
                            string path = "";
                            Result acR = CurrentUser.GetAccPath(acclDetailId, ref path);
                            if (acR.IsSuccess)
                            {
                                // Example: a path "A/B/View" loses "/View" and becomes "A/B", and
                                // the right checked is then "A/B/Delete".
                                int idx = path.LastIndexOf("/");
                                path = path.Remove(idx, (path.Length - idx));
                                if (CurrentUser.HaveAccRight(path + "/Delete"))
                                {
                                    r += base.DeleteGridRows(gs);
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, ("User does not have access to delete " + licDet.LicenseDetailType.Description + " license details."));
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, ("User does not have access to delete " + licDet.LicenseDetailType.Description + " license details."));
                        }
                    }
                }
                // Refreshed after all keys are processed, so refused rows reappear with their
                // validation message.
                gs.Refresh(true);
            }
            else
            {
                r = base.DeleteGridRows(gs);
            }
            return r;
        }

        #region LicenseLookup Method

        /// <summary>
        /// Calls the license search screem
        /// </summary>
        /// <returns>result</returns>
        public Result BusinessLicensesPopup()
        {
            // Records the requesting control in session, then opens the license search popup;
            // PopupClosed writes the chosen license key into that control.
            Result r = Result.Success;
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;
            r = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(PopupClosed), true);
            
            return r;
        }

        /// <summary>
        /// Delegation to accept data from popup window.  Four controls, the UniqueID is
        /// stored in the session state (SessionPopupSource) the result is used to refresh our
        /// control values.
        /// </summary>
        /// <param name="info">databag returned from applet</param>
        /// <returns>result</returns>
        public Result PopupClosed(params object[] info)
        {
            // The control id is taken from session and its entry removed. When the popup returned
            // a GridState, its SelectedKey is written to that control as a string and
            // SetControlValue's result is returned; otherwise Success is returned.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                string sControlID = (string)this.VContext.Session[this.SessionPopupSource];
                this.VContext.Session.Remove(this.SessionPopupSource);
                GridState g = info[0] as GridState;
                if (g != null)
                    return SetControlValue(sControlID, Welririx.Core.Converter.CastToString(g.SelectedKey));
            }
            return Result.Success;
        }

        #endregion

        #region Access Control Methods

        /// <summary>
        /// Setup the access control for components in the LicenseApplication.
        /// </summary>
        /// <param name="license">Current application</param>
        /// <returns>Result</returns>
        private Result SetAccessFromLicenseType()
        {
            // Applies tab, action-command and grid access for the license's type, but only when
            // that type differs from the one cached in CurrentLicenseType. Example: the cache
            // holds "" and the type is "Retail", so access is applied and "Retail" is cached; a
            // second call with "Retail" does nothing.
            Result r = Result.Success;
            ILicenseApplication lic = (ILicenseApplication)base.CompList.GetByID(m_APPL);
            if (lic != null)
            {
                string licType = lic.LicenseType.LicenseType;
                if (CurrentLicenseType == null || CurrentLicenseType != licType)
                {
                    CurrentLicenseType = licType;
                    r += SetAccessActionButtonItems(licType);
                    r += SetAccessGridItems(licType);
                    r += SetAccessOnTabPanes(licType);

                    // The map control's enabled state follows the View Map right for this license
                    // type.
                    bool bAcc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licType + "/License/View License/View Map");

                    // The attribute name is "Enabled" through the base call on the view page and
                    // "enabled" otherwise.
                    if (base.InViewPage)
                    {
                        base.SetControlAttribute("MapDrawer1", "Enabled", bAcc);
                    }

                    else
                        SetControlAttribute("MapDrawer1", "enabled", bAcc);

                    // Setup check status button read/write on tools.
                    bAcc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licType + "/License/View License/View License");
                    // NOTE: This must always be enabled.
                    r += base.Page.AddCommand(new CmdSetInternalButtonDisabled("btCheckStatus", false));
                }
            }
            return r;
        }

        /// <summary>
        /// Only run this method when all tabs are loaded and you want to setup
        /// the security access for grids.
        /// If you do this with OnLoad() method then not all the grids will be
        /// setup and you will end up causing the applet/grids to reload.
        /// For example the Details Grid shows and bypasses the access level only
        /// to have the grid disabled on the Viewer.
        /// </summary>
        /// <returns>Result</returns>
        private Result SetAccessOnTabSwap()
        {
            // Tab-swap variant of the access setup: it applies only the grid rules, to Grid
            // controls found in the control tree, because right after a tab load the controls
            // exist there. It runs every time, whether or not the license type has changed.
            Result r = Result.Success;
            ILicenseApplication lic = (ILicenseApplication)base.CompList.GetByID(m_APPL);
            if (lic != null)
            {
                string licType = lic.LicenseType.LicenseType;
                r += SetAccessGridItemsInOnLoad(licType);
            }
            return r;
        }


        /// <summary>
        /// Setup the access control for 13 action button items
        /// </summary>
        /// <param name="licenseType">Current License Type</param>
        /// <returns>Result</returns>
        private Result SetAccessActionButtonItems(string licenseType)
        {
            // Thirteen commands of the btAction button are each shown or hidden by one access path
            // under the license type's Action Menu node. The individual command results are summed
            // into r.
            Result r = Result.Success;
            bool acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Change Appl Type and Property/Change Appl Type and Property");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeLicenseInfo", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Change Applicants/Change Applicants");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicants", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Change Appl Status and State");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeStatusState", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Pay Fee");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcPayFee", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Recalculate Fee");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcRecalcFee", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Refund Fee");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcRefundFee", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Waive Fee");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcWaiveFee", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Confirm Payment");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcConfirmPayment", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Reverse Payment");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcReversePayment", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Void Payment");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcVoidPayment", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Transfer Overpayment");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcXferOverpayment", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Refund Overpayment");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcRefundOverpayment", acc));

            acc = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/Action Menu/Create Review");
            r += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcCreateReview", acc));

            return r;
        }

        /// <summary>
        /// Setup the access control for grids within the LicenseApplication.
        /// </summary>
        /// <param name="licenseType">Current License Type</param>
        /// <returns>Result</returns>
        private Result SetAccessGridItems(string licenseType)
        {
            // Configures grids through their GridState values in ControlValues. For each grid
            // found it sets CanAdd, CanDelete and CanEdit from access paths and shows or hides the
            // wrapper named with the "_Outer" suffix. Grids that are absent are skipped.
            Result r = Result.Success;

            GridState grid = (GridState)this.GetControlValueContaining("grParents");
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Parents/Add");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Parents/Delete");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Parents/Update");
                r += base.ShowControl(GetDecoratedName("grParents") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Parents/View Parents"));
            }

            grid = (GridState)this.GetControlValueContaining("grChildren");
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Children/Add");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Children/Delete");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Children/Update");
                r += base.ShowControl(GetDecoratedName("grChildren") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Children/View Children"));
            }

            // On LicenseViewerApplet and this applet we can only delete fee payments.
            // On BLImposeLicenseFeeApplet and BLFeeCollectionApplet we can only add fee payments.
            grid = (GridState)this.GetControlValueContaining("gFeePayments");
            if (grid != null)
            {
                // The fee payment and fee transaction grids only have their visibility set; their
                // add, delete and edit flags are left as they are.
                r += base.ShowControl(GetDecoratedName("gFeePayments") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/View Fee Payments/View Fee Payments"));
            }

            grid = (GridState)this.GetControlValueContaining("gFeeTransactions");
            if (grid != null)
            {
                r += base.ShowControl(GetDecoratedName("gFeeTransactions") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/View Fee Transactions/View Fee Transactions"));
            }

            // On this applet we can add and delete fees.
            grid = (GridState)this.GetControlValueContaining("gFees");
            if (grid != null)
            {
                // For the fees grid only CanAdd is set from access, besides its visibility.
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Add");
                r += base.ShowControl(GetDecoratedName("gFees") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/View Fees"));
            }

            grid = (GridState)this.GetControlValueContaining("gConditions");
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Conditions/Add");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Conditions/Update");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Conditions/Delete");
                r += base.ShowControl(GetDecoratedName("gConditions") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Conditions/View Conditions"));
            }

            grid = (GridState)this.GetControlValueContaining("gReviews");
            if (grid != null)
            {
                r += base.ShowControl(GetDecoratedName("gReviews") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Reviews/View Reviews"));
            }

            // On this applet and the BLViewOrEditLicenseInfoApplet we can add, remove and edit employees.
            grid = (GridState)this.GetControlValueContaining("gEmployees");
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Employees/Add");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Employees/Delete");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Employees/Update");
                r += base.ShowControl(GetDecoratedName("gEmployees") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Employees/View Employees"));
            }

            grid = (GridState)this.GetControlValueContaining("gEventLog");
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Log/Add");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Log/Delete");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Log/Update");
                r += base.ShowControl(GetDecoratedName("gEventLog") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Log/View Log"));
            }

            grid = (GridState)this.GetControlValueContaining("gApplicants");
            if (grid != null)
            {
                // Visibility of the applicants grid is tied to the View Professional Licenses
                // path.
                r += base.ShowControl(GetDecoratedName("gApplicants") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Professional Licenses/View Professional Licenses/View Professional Licenses"));
            }
            return r;
        }

        /// <summary>
        /// Setup the access control for grids within the LicenseApplication.
        /// </summary>
        /// <param name="licenseType">Current License Type</param>
        /// <returns>Result</returns>
        private Result SetAccessGridItemsInOnLoad(string licenseType)
        {
            // Same rules and paths as SetAccessGridItems, applied to Grid controls located with
            // FindControl and the decorated name instead of to GridState values. Used from
            // InitialLoad(string) once the tab controls exist.
            Result r = Result.Success;

            Grid grid = (Grid)this.FindControl(GetDecoratedName("grParents"));
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Parents/Add");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Parents/Delete");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Parents/Update");
                r += base.ShowControl(GetDecoratedName("grParents") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Parents/View Parents"));
            }

            grid = (Grid)this.FindControl(GetDecoratedName("grChildren"));
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Children/Add");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Children/Delete");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Children/Update");
                r += base.ShowControl(GetDecoratedName("grChildren") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Related Records/View Children/View Children"));
            }

            // On LicenseViewerApplet and this applet we can only delete fee payments.
            // On BLImposeLicenseFeeApplet and BLFeeCollectionApplet we can only add fee payments.
            grid = (Grid)this.FindControl(GetDecoratedName("gFeePayments"));
            if (grid != null)
            {
                r += base.ShowControl(GetDecoratedName("gFeePayments") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/View Fee Payments/View Fee Payments"));
            }

            grid = (Grid)this.FindControl(GetDecoratedName("gFeeTransactions"));
            if (grid != null)
            {
                r += base.ShowControl(GetDecoratedName("gFeeTransactions") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/View Fee Transactions/View Fee Transactions"));
            }

            // On this applet we can add and delete fees.
            grid = (Grid)this.FindControl(GetDecoratedName("gFees"));
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Add");
                r += base.ShowControl(GetDecoratedName("gFees") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/View Fees"));
            }

            grid = (Grid)this.FindControl(GetDecoratedName("gConditions"));
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Conditions/Add");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Conditions/Update");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Conditions/Delete");
                r += base.ShowControl(GetDecoratedName("gConditions") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Conditions/View Conditions"));
            }

            grid = (Grid)this.FindControl(GetDecoratedName("gReviews"));
            if (grid != null)
            {
                r += base.ShowControl(GetDecoratedName("gReviews") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Reviews/View Reviews"));
            }

            // On this applet and the BLViewOrEditLicenseInfoApplet we can add, remove and edit employees.
            grid = (Grid)this.FindControl(GetDecoratedName("gEmployees"));
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Employees/Add");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Employees/Delete");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Employees/Update");
                r += base.ShowControl(GetDecoratedName("gEmployees") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Employees/View Employees"));
            }

            grid = (Grid)this.FindControl(GetDecoratedName("gEventLog"));
            if (grid != null)
            {
                grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Log/Add");
                grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Log/Delete");
                grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Log/Update");
                r += base.ShowControl(GetDecoratedName("gEventLog") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Log/View Log"));
            }

            grid = (Grid)this.FindControl(GetDecoratedName("gApplicants"));
            if (grid != null)
            {
                r += base.ShowControl(GetDecoratedName("gApplicants") + "_Outer", base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Professional Licenses/View Professional Licenses/View Professional Licenses"));
            }
            return r;
        }


        /// <summary>
        /// Setup the access control for TabPanes within the LicenseApplication.
        /// </summary>
        /// <param name="licenseType">Current License Type</param>
        /// <returns>Result</returns>
        private Result SetAccessOnTabPanes(string licenseType)
        {
            // Shows or hides eight tab pages of the tpApplInfo pane, one access path each; the
            // page ids are used exactly as named. The fees tab checks the plain "View Fees" node
            // rather than a repeated leaf.
            Result r = Result.Success;

            bool nAccessLevel = true;

            nAccessLevel = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Additional Contacts/View Additional Contacts");
            r += base.Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplViewer9", nAccessLevel));

            nAccessLevel = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View License Details/View License Details");
            r += base.Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplViewer8", nAccessLevel));

            nAccessLevel = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Attachments/View Attachments");
            r += base.Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplViewer7", nAccessLevel));

            nAccessLevel = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Supplementary/View Supplementary");
            r += base.Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplViewer6", nAccessLevel));

            nAccessLevel = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Activities/View Activities");
            r += base.Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplViewer5", nAccessLevel));

            nAccessLevel = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Status History/View Status History");
            r += base.Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplViewer4", nAccessLevel));

            nAccessLevel = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees");
            r += base.Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgFees", nAccessLevel));

            nAccessLevel = base.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/License/View License/View License Information/View License Information");
            r += base.Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplViewer1", nAccessLevel));

            return r;
        }
        #endregion

        #region Setup DataTable Functions (Not in Use)
        /// <summary>
        /// This method is not currently in use.
        /// </summary>
        private void SetupGridData(DataTable TempTable)
        {
            // Setup column headings for datatable
            TempTable.Columns.Add("ColAPLKey", Type.GetType("System.Int32"));
            // Defines 26 columns: the two key columns are Int32, the effective and expire columns
            // are DateTime, and the remaining 22 are strings.
            TempTable.Columns.Add("ColApplicantType", Type.GetType("System.String"));
            TempTable.Columns.Add("ColCapacity", Type.GetType("System.String"));
            TempTable.Columns.Add("ColContact", Type.GetType("System.String"));
            TempTable.Columns.Add("ColFirstName", Type.GetType("System.String"));
            TempTable.Columns.Add("ColLastName", Type.GetType("System.String"));
            TempTable.Columns.Add("ColMI", Type.GetType("System.String"));
            TempTable.Columns.Add("ColCompany", Type.GetType("System.String"));
            TempTable.Columns.Add("ColPosition", Type.GetType("System.String"));
            TempTable.Columns.Add("ColForeign", Type.GetType("System.String"));
            TempTable.Columns.Add("ColDayPhone", Type.GetType("System.String"));
            TempTable.Columns.Add("ColEvePhone", Type.GetType("System.String"));
            TempTable.Columns.Add("ColFax", Type.GetType("System.String"));
            TempTable.Columns.Add("ColPager", Type.GetType("System.String"));
            TempTable.Columns.Add("ColPIN", Type.GetType("System.String"));
            TempTable.Columns.Add("ColEmail", Type.GetType("System.String"));
            TempTable.Columns.Add("ColMobile", Type.GetType("System.String"));
            TempTable.Columns.Add("ColAddress", Type.GetType("System.String"));
            TempTable.Columns.Add("ColAddress2", Type.GetType("System.String"));
            TempTable.Columns.Add("ColCity", Type.GetType("System.String"));
            TempTable.Columns.Add("ColState", Type.GetType("System.String"));
            TempTable.Columns.Add("ColZIP", Type.GetType("System.String"));
            TempTable.Columns.Add("ColContractor", Type.GetType("System.String"));
            TempTable.Columns.Add("ColEffective", Type.GetType("System.DateTime"));
            TempTable.Columns.Add("ColExpire", Type.GetType("System.DateTime"));
            TempTable.Columns.Add("ColContactKey", Type.GetType("System.Int32"));
        }
        /// <summary>
        /// This method is not currently in use.
        /// </summary>
        private void MakeKey()
        {
            // Contacts are numbered from 2 upward in collection order; three contacts receive 2, 3
            // and 4.
            int nKeyGen = 1;    // Key 1 is reserved for primary contact here.
            ILicenseApplication license = (ILicenseApplication)this.CompList.GetByID(m_APPL);
            if (license != null)
            {
                foreach (ILicenseContact con in license.LicenseContacts)
                {
                    nKeyGen = nKeyGen + 1;
                    con.ApplicantKey = nKeyGen;
                }
            }
        }

        #endregion

        /// <summary>
        /// Method to get current page on top of stack and add to stack.
        /// This method is not being called because we are not sure what
        /// the correct way to go back to the previous page is.
        /// </summary>
        /// <param name="sCurrentPageUrl">returns current page</param>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            // The URL is pushed only when a Stack is already stored under the PageNav key; no
            // Stack is created here.
            Stack sPreviousPage = (Stack)GetStateValue(m_PAGENAV);
            if (sPreviousPage != null)
            {
                sPreviousPage.Push(sCurrentPageUrl);
            }
        }
    }
}
