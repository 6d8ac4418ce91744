/*
 * Shows one business license application, held in the shared component list under m_APPL, and lets
 * the user search for applications and step through the results. Each tab is shown only if the
 * user holds two rights: one path built from the license type and one from the status code.
 * Process-state constraints can then hide tabs, fields and actions further. SetAccessOnTabPanes
 * either builds a TabPane's pages through AddInfoViewerTab or sends show/hide commands to tabs
 * that already exist. OnSearchApplications loads the first match into the m_APPL component and
 * sets CurrentlyViewedApplicationIndex; OnViewPrevious and OnViewNext then step through the same
 * collection and use ViewDisabled to swap between the blank and full views.
 */
#region NameSpaces

using System;
using System.Web;


using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

#endregion

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Business License application viewer applet
    /// </summary>
    public partial class LicApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        #region Private Methods

        /// <summary>
        /// Loads the application if it is not loaded yet, then works out one visibility flag per
        /// tab. Tabs change only when the load succeeds, returns data and the license type is not
        /// empty; otherwise the load result comes back with no tab changes. A non-null tp gets
        /// freshly built pages; a null tp means the tabs already exist and are toggled by commands.
        /// </summary>
        private Result SetAccessOnTabPanes(TabPane tp)
        {
            // Starts as Success, so an application that is already loaded goes straight to the
            // rights checks.
            Result res = Result.Success;            
            ILicenseApplication lic_app = (ILicenseApplication)CompList.GetByID(m_APPL);

            // Loads only when needed, and the load result decides whether any tab work happens at
            // all.
            if (!lic_app.IsLoaded)
            {
                res = lic_app.LoadByKey();
            }

            // NoDataFound counts as success, so it must be excluded here or the code would read
            // the fields of an empty application.
            if (res.IsSuccess && !res.IsNoDataFound)
            {
                string sLicType = lic_app.LicenseType.LicenseType;
                if (sLicType.Length > 0)
                {

                    // Example: with license type "Retail" and status code "A", the type path ends
                    // in ".../Application Types/Retail/License/View License/View License
                    // Details/View License Details" and the status path ends in
                    // ".../View/Status/A".
                    bool bApplicationDetailTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View License Details/View License Details",
                        "CDR/Business License/Status Codes/License/View License/View License Details/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool bEndorsementsTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Endorsements/View Endorsements",
                       "CDR/Business License/Status Codes/License/View License/View Endorsements/View/Status/" + lic_app.BusinessLicenseStatus.Code);
                    //license app NOT at Pending constraint
                    if (bEndorsementsTab && lic_app.ProcessState.ProcessStateKey > 1)
                    {
                        // The constraint can only narrow access: HIDE turns the endorsements tab
                        // off, and any other value leaves the rights-based flag as it is.
                        CDRConstraintsEnum ePriaryApplAccess = GetConstraint(lic_app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LICENSE_VIEW_ENDORSEMENTS_TAB);
                        if (ePriaryApplAccess == CDRConstraintsEnum.HIDE)
                        {
                            bEndorsementsTab = false;
                        }
                    }

                    bool bReviewTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Reviews/View Reviews",
                      "CDR/Business License/Status Codes/License/View License/View Reviews/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool bInspectionTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Inspections/View Inspections",
                        "CDR/Business License/Status Codes/License/View License/View Inspections/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool bConditionsTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Conditions/View Conditions",
                      "CDR/Business License/Status Codes/License/View License/View Conditions/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool bFeesTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Fees/View Fees",
                       "CDR/Business License/Status Codes/License/View License/View Fees/View Fees/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool bApplicantsTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Applicants/View Applicants",
                      "CDR/Business License/Status Codes/License/View License/View Applicants/View/Status/" + lic_app.BusinessLicenseStatus.Code);
                    //license app NOT at Pending constraint
                    if (bApplicantsTab && lic_app.ProcessState.ProcessStateKey > 1)
                    {
                        // Hiding the applicants tab takes two HIDE constraints: the select-primary
                        // box and the manual-add box. When the select box is READONLY and the
                        // manual-add box is also READONLY, the tab stays visible but the
                        // change-applicants action is hidden. Example: select HIDE with manual
                        // READONLY changes nothing.
                        CDRConstraintsEnum ePriaryApplAccess = GetConstraint(lic_app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LICENSE_SELECT_PRIMARY_APPLICANT_BOX);
                        if (ePriaryApplAccess == CDRConstraintsEnum.HIDE)
                        {
                            //further check add primary applicant on Applicant tab
                            ePriaryApplAccess = GetConstraint(lic_app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LICENSE_MANUALLY_ADD_PRIMARY_APPLICANT_BOX);
                            if (ePriaryApplAccess == CDRConstraintsEnum.HIDE)
                            {
                                bApplicantsTab = false;
                                // Along with the hidden tab, the mcChangeApplicants command on the
                                // btAction button is hidden so the user cannot reach applicants
                                // another way.
                                res = Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicants", false));
                            }
                        }
                        else if (ePriaryApplAccess == CDRConstraintsEnum.READONLY)
                        {
                            //further check add primary applicant on Applicant tab
                            ePriaryApplAccess = GetConstraint(lic_app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LICENSE_MANUALLY_ADD_PRIMARY_APPLICANT_BOX);
                            if (ePriaryApplAccess == CDRConstraintsEnum.READONLY)
                            {
                                //disable change primary applicant option
                                res = Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicants", false));
                            }
                        }
                    }
                    bool bSiteTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Site Property/View Site Property",
                       "CDR/Business License/Status Codes/License/View License/View Site Property/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool bEmployeesTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Employees/View Employees",
                       "CDR/Business License/Status Codes/License/View License/View Employees/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool bRelatedRecordTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Related Records/View Related Records",
                       "CDR/Business License/Status Codes/License/View License/View Related Records/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool blogsTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Logs/View Logs",
                      "CDR/Business License/Status Codes/License/View License/View Logs/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    bool bAttachmentsTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Attachments/View Attachments",
                      "CDR/Business License/Status Codes/License/View License/View Attachments/View/Status/" + lic_app.BusinessLicenseStatus.Code);

                    // The Professional Licenses tab is shown if either right pair is granted:
                    // required licenses or associated licenses.
                    bool bProfLicenseTab = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Professional Licenses/View Required Licenses/View Required Licenses",
                      "CDR/Business License/Status Codes/License/View License/View Professional Licenses/View Required Licenses/View/Status/" + lic_app.BusinessLicenseStatus.Code)
                      || CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/View License/View Professional Licenses/View Associated Licenses/View Associated Licenses",
                      "CDR/Business License/Status Codes/License/View License/View Professional Licenses/View Associated Licenses/Status/" + lic_app.BusinessLicenseStatus.Code);

                    // The order of these calls sets the tab order on the pane. The first tab is
                    // always shown and is titled m_defaultTabID.
                    if (tp != null)
                    {
                        res += AddInfoViewerTab(tp, "tpgApplViewer1", m_defaultTabID, "Rule_swpJobDescription", "CDR/15x13_ApplicationInformation.gif", true);
                        res += AddInfoViewerTab(tp, "tpgApplDetails", "License Details", "Rule_swpLicenseDetails", "CDR/15x13_ApplicationDetails.gif", bApplicationDetailTab);
                        res += AddInfoViewerTab(tp, "tpgEndorsements", "Endorsements", "Rule_swpEndorsements", "CDR/15x13_Endorsements.gif", bEndorsementsTab);
                        res += AddInfoViewerTab(tp, "tpgReviews", "Reviews", "Rule_swpReviews", "CDR/15x13_BulildingReview.gif", bReviewTab);
                        res += AddInfoViewerTab(tp, "tpgInspections", "Inspections", "Rule_swpInspections", "CDR/15x13_BuildingInspection.gif", bInspectionTab);
                        res += AddInfoViewerTab(tp, "tpgConditions", "Conditions", "Rule_swpConditions", "CDR/15x13_Conditions.gif", bConditionsTab);
                        res += AddInfoViewerTab(tp, "tpgProfLicense", "Professional Licenses", "Rule_swpProfLicense", "CDR/15x13_ProfessionalLicenses.gif", bProfLicenseTab);
                        res += AddInfoViewerTab(tp, "tpgFees", "Fees", "Rule_swpFees", "CDR/15x13_Fees.gif", bFeesTab);
                        res += AddInfoViewerTab(tp, "tpgApplicants", "Applicants", "Rule_swpApplicants", "CDR/15x13_Applicants.gif", bApplicantsTab);
                        res += AddInfoViewerTab(tp, "tpgSites", "Sites", "Rule_swpProperty", "CDR/15x13_SiteProperty.gif", bSiteTab);
                        res += AddInfoViewerTab(tp, "tpgEmployees", "Employees", "Rule_swpEmployees", "CDR/15x13_Employee.gif", bEmployeesTab);
                        res += AddInfoViewerTab(tp, "tpgRelatedRecords", "Related Records", "Rule_swpRelatedRecords", "CDR/15x13_ParentChildren.gif", bRelatedRecordTab);
                        res += AddInfoViewerTab(tp, "tpgLogs", "Logs", "Rule_swpLogs", "CDR/15x13_Log.gif", blogsTab);
                        res += AddInfoViewerTab(tp, "tpgAttachments", "Attachments", "Rule_swpAttachments", "CDR/15x13_Attachments.gif", bAttachmentsTab);
                        
                        //Job Description
                        res += SetAccessOnJobDescriptionArea();
                    }
                    else
                    {
                        // With UseDefaultTab cleared, a later rebuild through AddInfoViewerTab
                        // selects the tab whose title is stored in the tpApplInfo control, not the
                        // default tab.
                        UseDefaultTab = false;



                        // Commands find each tab by its title, so these titles must match the ones
                        // passed to AddInfoViewerTab in the other branch.
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", m_defaultTabID, true);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "License Details", bApplicationDetailTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Endorsements", bEndorsementsTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Reviews", bReviewTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Inspections", bInspectionTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Conditions", bConditionsTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Professional Licenses", bProfLicenseTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Fees", bFeesTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Applicants", bApplicantsTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Sites", bSiteTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Employees", bEmployeesTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Related Records", bRelatedRecordTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Logs", blogsTab);
                        res += AddShowTabCmd(TabDecorator + "tpApplInfo", "Attachments", bAttachmentsTab);
                        // Previous/next access is set only on this command path, where the tabs
                        // already exist.
                        res += SetAccessOnNextPrevious();
                    }

                }
            }
            return res;
        }

        /// <summary>
        /// Adds one page whose content comes from the named Method on this applet instance, found
        /// through the Moniker. The page becomes current if its title equals the last selected tab,
        /// or the default tab when UseDefaultTab is set. Hidden pages are still added and are then
        /// hidden by command, so visible pages need no command. The method always returns Success.
        /// </summary>
        private Result AddInfoViewerTab(TabPane tp, string id, string title, string method, string icon, bool bShow)
        {
            Result res = Result.Success;

            TabPage tpg = new TabPage(id);
            
            // The same string serves as both the control id and the TabId.
            tpg.TabId = id;
            tpg.Title = title;            
            tpg.Icon = icon;
            tpg.AppletId = Context.InstanceId;
            tpg.Method = method;
            // The moniker is the full type name as a string, so it must be changed if this class
            // is renamed or moved.
            tpg.Moniker = "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet";

            tp.Pages.Add(tpg);

            // The tpApplInfo control stores the title of the selected tab, not its id, which is
            // why the comparison below uses the title. Example: a stored value of "Fees" makes
            // tpgFees current.
            string lastTab = GetControlValue<string>(TabDecorator + "tpApplInfo");
            if (UseDefaultTab)
            {
                lastTab = m_defaultTabID;
            }

            if (lastTab == title)
            {
                tp.Current = tpg;
            }

            // Only a false flag sends a command, and the result of AddCommand is not added to res.
            if (!bShow)
            {
                Page.AddCommand(new CmdShowTab(TabDecorator + "tpApplInfo", title, bShow));
            }
            return res;
        }



        /// <summary>
        /// Applies process-state constraints to the header edit boxes. It does this only when the
        /// application exists, its state key is above 1, and the loading page is the header.
        /// MANDATORY sets Required, HIDE sets Visible to false, and OFF or any other value leaves
        /// the box unchanged. The method always returns Success.
        /// </summary>
        private Result InitialLoadCheckConstraints(string loadingPage)
        {
            Result res = Result.Success;

            ILicenseApplication lic_app = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (lic_app != null && lic_app.ProcessState.ProcessStateKey > 1) // for add, do not check //license app NOT at Pending constraint
            {
                #region License Application Information
                // Only an exact match on this view name applies the rules; every other page gets
                // no changes.
                if (loadingPage == "LicApplicationViewerHeader")
                {
                    //address TB
                    CDRConstraintsEnum eAddr = GetConstraint(lic_app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LICENSE_ADDRESS_BOX);
                    if (eAddr != CDRConstraintsEnum.OFF)
                    {
                        // A mandatory address makes both the address and asset boxes required and
                        // leaves the location box as it is; HIDE below hides all three.
                        if (eAddr == CDRConstraintsEnum.MANDATORY)
                        {
                            // FindControl can return null when the box is not on the loaded view,
                            // so every lookup is checked before use.
                            EditBox ebAddress = (EditBox)FindControl(GetDecoratedName("ebAddress"));
                            if (ebAddress != null)
                            {
                                ebAddress.Required = true;
                            }

                            EditBox ebAsset = (EditBox)FindControl(GetDecoratedName("ebAsset"));
                            if (ebAsset != null)
                            {
                                ebAsset.Required = true;
                            }
                        }
                        else if (eAddr == CDRConstraintsEnum.HIDE)
                        {
                            EditBox ebAddress = (EditBox)FindControl(GetDecoratedName("ebAddress"));
                            if (ebAddress != null)
                            {
                                ebAddress.Visible = false;
                            }

                            EditBox ebLocation = (EditBox)FindControl(GetDecoratedName("ebLocation"));
                            if (ebLocation != null)
                            {
                                ebLocation.Visible = false;
                            }

                            EditBox ebAsset = (EditBox)FindControl(GetDecoratedName("ebAsset"));
                            if (ebAsset != null)
                            {
                                ebAsset.Visible = false;
                            }
                        }
                    }
                    // The same variable is reused for the primary applicant constraint.
                    eAddr = GetConstraint(lic_app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LICENSE_MANUALLY_ADD_PRIMARY_APPLICANT_BOX);
                    if (eAddr != CDRConstraintsEnum.OFF)
                    {
                        // MANDATORY makes only the first-name box required, while HIDE hides both
                        // the first-name and the last-name boxes.
                        if (eAddr == CDRConstraintsEnum.MANDATORY)
                        {
                            EditBox ebPrimaryAppl = (EditBox)FindControl(GetDecoratedName("ebPrimaryAppl"));
                            if (ebPrimaryAppl != null)
                            {
                                ebPrimaryAppl.Required = true;
                            }
                        }
                        else if (eAddr == CDRConstraintsEnum.HIDE)
                        {
                            EditBox ebPrimaryAppl = (EditBox)FindControl(GetDecoratedName("ebPrimaryAppl"));
                            if (ebPrimaryAppl != null)
                            {
                                ebPrimaryAppl.Visible = false;
                            }

                            EditBox ebPrimaryApplLastName = (EditBox)FindControl(GetDecoratedName("ebPrimaryApplLastName"));
                            if (ebPrimaryApplLastName != null)
                            {
                                ebPrimaryApplLastName.Visible = false;
                            }                        
                        }
                    }
                }

                #endregion                
            }
            return res;
        }       
        #endregion

        #region Public Methods

        /// <summary>
        /// Opens a child viewer for the application's asset. Nothing opens unless the asset key is
        /// above 1. Example: LinearFromFeet 0 and LinearToFeet 250 open the roadway viewer with the
        /// key, 0, 250 and true, while 0 and 0 open the plain asset viewer with the key only. A
        /// null application or no asset returns Success without opening anything.
        /// </summary>
        public Result OnAssetInfoViewer()        
        {
            Result result = Result.Success;
            int lnAssetKey;

            ILicenseApplication obj = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (obj != null)
            {
                if (!obj.IsLoaded)
                {
                    obj.LoadByKey();
                }
                
                lnAssetKey = obj.Asset.AssetKey;

                if (lnAssetKey > 1)
                {
                    if (obj.LinearFromFeet <= 0 && obj.LinearToFeet <= 0 )
                    {
                        result = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, new object[1] { obj.Asset.AssetKey });
                    }
                    else
                    {
                        result = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, new object[4] { obj.Asset.AssetKey, obj.LinearFromFeet, obj.LinearToFeet, true });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the billing account viewer when the application's Account is above 1 and otherwise
        /// shows a "No Account Available" box. A null component gives a SevereError result. This
        /// handler does not load the application first.
        /// </summary>
        public Result OnManageAccount()
        {
            Result result = Result.Success;

            ILicenseApplication obj = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (obj != null)
            {
                if (obj.Application.Account > 1)
                {
                    result = CallChildApplet("Welririx.Billing.AccountInformationViewerApplet", null, new object[1]{obj.Application.Account});
                }
                else
                {
                    OpenMessageBox("No Account Available", CmdShowMessageBox.MessageBoxType.OK);
                }
            }
            else
            {
                result = new Result(this, Result.GEN_UNHANDLED_EXCPT, ResultSeverity.SevereError, "Application came from CompList as null.");
            }
            return result;
        }

        /// <summary>
        /// Runs a search and shows the first match. Search values come from the
        /// m_COMPID_LICapp_Search component and from the address search child applet. Results fill
        /// the m_COMPID_LICapp_SearchColl collection, and the first one is loaded into the shared
        /// m_APPL component that the other handlers read.
        /// </summary>
        public Result OnSearchApplications()
        {
            Result res = Result.Success;
            ILicenseApplication objSearch = (ILicenseApplication)CompList.GetByID(m_COMPID_LICapp_Search);
            ILicenseApplication obj = (ILicenseApplication)CompList.GetByID(m_APPL);
            ILicenseApplicationCollection objColl = (ILicenseApplicationCollection)CompList.GetByID(m_COMPID_LICapp_SearchColl);            
            // The viewed application is cleared before any search runs, even when the search
            // components are missing and no search takes place.
            if (obj != null) obj.Clear();
            if (objColl != null && objSearch != null && obj != null )
            {
                
                DBOperativeCollection opPK = new DBOperativeCollection();
                DBOperativeCollection opTreeProp = new DBOperativeCollection();
                // opPK passes m_APPL as a common-id operative to the load, alongside the criteria
                // collections.
                opPK.Add(new IDOperativeByCommonID("CDR.BusinessLicense", m_APPL));
                
                // A null or empty field adds no criterion. Example: a BusinessName of "Ac" adds
                // BeginWith "Ac" on LicenseApplication.BusinessName.
                if (objSearch.BusinessName != null && objSearch.BusinessName.Length >0)
                {
                    opTreeProp.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.BusinessName", ComparisonOperator.BeginWith, objSearch.BusinessName));
                }
                if (objSearch.LicenseNumber != null && objSearch.LicenseNumber.Length > 0)
                {
                    opTreeProp.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseNumber", ComparisonOperator.BeginWith, objSearch.LicenseNumber));
                }
                // When the address search applet is not a child, both address collections stay
                // empty and only the name and number criteria apply.
                VisualDelegate visDelAddr = FindChild("Welririx.Property.AddressSearchApplet");

                VisualApplet objAddrApplet=null;
                DBOperativeCollection opAssocAddrTidman = new DBOperativeCollection();
                DBOperativeCollection opAssocAddrTree = new DBOperativeCollection();
                if (visDelAddr != null && opAssocAddrTidman != null && opAssocAddrTree != null)
                {
                    DBOperativeCollection opTreeAssocAddr = new DBOperativeCollection();
                    // Each step runs only while res is still Success. Both GetSearchParams calls
                    // read the same current control values but fill different collections:
                    // associated-property addresses and the application's own address.
                    if (res.IsSuccess)
                        res = VisualApplet.GetAppletInstance(out objAddrApplet, new VisualContext(null, Page, null, visDelAddr.AppletID, visDelAddr.Moniker, VContext.Data));
                    if (objAddrApplet != null && res.IsSuccess)
                        res = objAddrApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Address", null, opAssocAddrTidman, null, false);
                    if (objAddrApplet != null && res.IsSuccess)
                        res = objAddrApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.BusinessLicense", "LicenseApplication.Address", null, opAssocAddrTree, null, false);
                    // The linked-location filter "Y" is added only when associated-property
                    // address criteria were actually gathered.
                    if (opAssocAddrTidman.Count > 0)
                    {
                        opAssocAddrTidman.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
                    }
                }
                // Without at least one criterion the search does not run and the NeedSearchParams
                // message is shown instead.
                if (opTreeProp.Count > 0 || opAssocAddrTree.Count > 0 || opAssocAddrTidman.Count > 0)
                {               
                    res = objColl.LoadByLinkedAssociatedAddress(opPK, opTreeProp, opAssocAddrTree, opAssocAddrTidman, 101);

                    if (res.IsSuccess)
                    {
                        if (objColl.Count > 0)
                        {
                            // Resets navigation to the first result, and the later previous and
                            // next moves count from here.
                            CurrentlyViewedApplicationIndex = 0;
                            obj.LicenseKey = (int)objColl[0].PrimaryKey;
                            res += obj.LoadByKey();

                            // The account number is set only when the CDR Billing server license
                            // has been purchased.
                            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                            {
                                res += SetAccountNumber(obj.Application.Account);
                            }

                            // Passing false enables the previous and next buttons, so they work
                            // only when there is more than one result.
                            if (objColl.Count > 1)
                            {
                                DisableNextAndPreviousButton(false);
                            }
                            else
                            {
                                DisableNextAndPreviousButton(true);
                            }                            

                            bool hasViewAccess = false;
                            // Whole-license view access uses the same pair pattern as the tabs: a
                            // type path plus a status path.
                            hasViewAccess = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + obj.LicenseType.LicenseType + "/License/View License/View License",
                                "CDR/Business License/Status Codes/License/View License/View/Status/" + obj.BusinessLicenseStatus.Code);

                            // HasViewAccess must be set before SetNavBarButtonAccess runs, because
                            // the navigation bar access is computed after it.
                            HasViewAccess = hasViewAccess;
                            SetNavBarButtonAccess().Assert();

                            // Without the view right, the data is cleared and the blank view is
                            // shown, with a title built from the license number. ViewDisabled
                            // records this so that previous and next know to swap the full view
                            // back in.
                            if (!hasViewAccess)
                            {                               
                                string Tmp_Str = null;
                                res += LoadLocalString(ref Tmp_Str, "GBInfoTitle");
                                // The template is formatted only when it loaded and is not empty;
                                // otherwise it goes to SetBlankGBTitle as it is.
                                if (Tmp_Str != null && Tmp_Str.Length > 0)
                                    Tmp_Str = string.Format(Tmp_Str, obj.LicenseNumber);

                                res += obj.Clear();
                                res += this.SwapView(m_UCCID_InformationUCC, PagePath + "/LicenseInformationViewerBlankGB.ascx");
                                res += SetBlankGBTitle(Tmp_Str,true);
                                //re_calculate to disable auto calculation
                                ViewDisabled = true;
                            }
                            else
                            {
                                //retain to default (no Page no scrolling) place if users have Search rights, has advanced search.
                                res += CollapseSearchGB();

                                // The full view is swapped in only if every step so far succeeded,
                                // because res is cumulative here.
                                if (res.IsSuccess)
                                {
                                    res += this.SwapView(m_UCCID_InformationUCC, PagePath + "/LicenseInformationViewerSwap.ascx");
                                    res += SetViewerTitle(false);
                                    //re_calculate to disable auto calculation
                                    ViewDisabled = false;
                                }
                            }

                        }
                        else
                        {                          
                            // With no results, navigation is disabled and the blank view shows "No
                            // record found." Exceptions in this block are swallowed so that
                            // SetSearchText below still runs.
                            try
                            {
                                res += DisableNextAndPreviousButton(true);

                                res += this.SwapView(m_UCCID_InformationUCC, PagePath + "/LicenseInformationViewerBlankGB.ascx");

                                Welririx.UI.Web.Controls.Label lbl = (Welririx.UI.Web.Controls.Label)FindControl(GetDecoratedName("labelNoAccess"));
                                if (lbl != null)
                                {
                                    lbl.Text = "No record found.";
                                }
                            }
                            catch(Exception) { }
                            
                        }
                        // The result count goes to SetSearchText even when it is zero.
                        res += SetSearchText(objColl.Count);
                    }
                }
                else
                {
                    //search params needed
                    res += DisplayMessage("NeedSearchParams");                    
                }
            }
            return res;
        }

        /// <summary>
        /// Steps back one result. The index is decremented before indexing, so index 2 loads
        /// objColl[1] and leaves the index at 1. At index 0 the FirstRecord message is shown and
        /// nothing loads.
        /// </summary>
        public Result OnViewPrevious()
        {
            Result res = Result.Success;
            if (CurrentlyViewedApplicationIndex > 0)
            {
                ILicenseApplication obj = (ILicenseApplication)CompList.GetByID(m_APPL);
                ILicenseApplicationCollection objColl = (ILicenseApplicationCollection)CompList.GetByID(m_COMPID_LICapp_SearchColl);
                if (obj != null && objColl != null)
                {
                    // The index moves before the load, so it stays moved even if the load fails.
                    obj.LicenseKey = (int)objColl[--CurrentlyViewedApplicationIndex].PrimaryKey;
                    res = obj.LoadByKey();

                    bool hasViewAccess = false;
                    hasViewAccess = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + obj.LicenseType.LicenseType + "/License/View License/View License",
                        "CDR/Business License/Status Codes/License/View License/View/Status/" + obj.BusinessLicenseStatus.Code);

                    HasViewAccess = hasViewAccess;
                    SetNavBarButtonAccess().Assert();

                    string Tmp_Str;
                    // Without access, the blank view is swapped in only if it is not already
                    // showing; otherwise just the title is refreshed, with false as the second
                    // argument.
                    if (!hasViewAccess)
                    {
                        Tmp_Str = null;
                        res += LoadLocalString(ref Tmp_Str, "GBInfoTitle");
                        if (Tmp_Str != null && Tmp_Str.Length > 0)
                            Tmp_Str = string.Format(Tmp_Str, obj.LicenseNumber);

                        res += obj.Clear();
                        if (!ViewDisabled)
                        {                            
                            res += this.SwapView(m_UCCID_InformationUCC, PagePath + "/LicenseInformationViewerBlankGB.ascx");
                            res += SetBlankGBTitle(Tmp_Str, true);
                            //re_calculate to disable auto calculation
                            ViewDisabled = true;                            
                        }
                        else
                            res += SetBlankGBTitle(Tmp_Str, false);    
                    }
                    else
                    {
                        // When the blank view was showing, the full view is swapped back in.
                        // Otherwise the header and tab-page controls are reloaded in place and
                        // WasLastShown is set. The header text and title are refreshed in both
                        // cases.
                        if (ViewDisabled)
                        {
                            res += this.SwapView(m_UCCID_InformationUCC, PagePath + "/LicenseInformationViewerSwap.ascx");
                            //re_calculate to disable auto calculation
                            ViewDisabled = false;
                        }
                        else
                        {
                            res += this.SwapView(uccHeaderDecoratedID + "uccHeader", PagePath + "/LicApplicationViewerHeader.ascx");
                            res += this.SwapView(uccHeaderDecoratedID + "uccTabPages", PagePath + "/LicApplicationViewerTabPages.ascx");
                            WasLastShown = true;
                        }
                        if (res.IsSuccess)
                        {
                            res += SetHeaderAreaText();
                            res += SetViewerTitle(false);
                        }
                    }
                }
            }
            else
            {
                res += DisplayMessage("FirstRecord");
            }
            return res;
        }

        /// <summary>
        /// Mirror of OnViewPrevious going forward. The bound is Count - 1: with 3 results, index 1
        /// moves to 2, and index 2 gives LastRecord. An empty collection also gives LastRecord,
        /// because 0 is not less than -1. A missing component returns Success without doing
        /// anything.
        /// </summary>
        public Result OnViewNext()
        {
            ILicenseApplication obj = (ILicenseApplication)CompList.GetByID(m_APPL);
            ILicenseApplicationCollection objColl = (ILicenseApplicationCollection)CompList.GetByID(m_COMPID_LICapp_SearchColl);

            Result res = Result.Success;
            if (obj != null && objColl != null )
            {
                if (CurrentlyViewedApplicationIndex < objColl.Count - 1)
                {
                    // The index is incremented before indexing, so the new index always points at
                    // the application that was just loaded.
                    obj.LicenseKey = (int)objColl[++CurrentlyViewedApplicationIndex].PrimaryKey;
                    res = obj.LoadByKey();

                    bool hasViewAccess = false;
                    hasViewAccess = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + obj.LicenseType.LicenseType + "/License/View License/View License",
                        "CDR/Business License/Status Codes/License/View License/View/Status/" + obj.BusinessLicenseStatus.Code);

                    HasViewAccess = hasViewAccess;
                    SetNavBarButtonAccess().Assert();

                    string Tmp_Str;
                    if (!hasViewAccess)
                    {
                        Tmp_Str = null;
                        res += LoadLocalString(ref Tmp_Str, "GBInfoTitle");
                        if (Tmp_Str != null && Tmp_Str.Length > 0)
                            Tmp_Str = string.Format(Tmp_Str, obj.LicenseNumber);

                        res += obj.Clear();
                        // ViewDisabled prevents swapping in the blank view a second time when
                        // consecutive results are all denied.
                        if (!ViewDisabled)
                        {                            
                            res += this.SwapView(m_UCCID_InformationUCC, PagePath + "/LicenseInformationViewerBlankGB.ascx");
                            res += SetBlankGBTitle(Tmp_Str, true);
                            //re_calculate to disable auto calculation
                            ViewDisabled = true;
                        }
                        else
                            res += SetBlankGBTitle(Tmp_Str, false);
                    }
                    else
                    {
                        // When access returns after a denied result, the full view is restored and
                        // the flag is cleared, matching the logic in OnViewPrevious.
                        if (ViewDisabled)
                        {
                            res += this.SwapView(m_UCCID_InformationUCC, PagePath + "/LicenseInformationViewerSwap.ascx");
                            //re_calculate to disable auto calculation
                            ViewDisabled = false;
                        }
                        else
                        {
                            res += this.SwapView(uccHeaderDecoratedID + "uccHeader", PagePath + "/LicApplicationViewerHeader.ascx");
                            res += this.SwapView(uccHeaderDecoratedID + "uccTabPages", PagePath + "/LicApplicationViewerTabPages.ascx");
                            WasLastShown = true;
                        }
                        if (res.IsSuccess)
                        {
                            res += SetHeaderAreaText();
                            res += SetViewerTitle(false);
                        }
                    }
                }
                else
                {
                    res += DisplayMessage("LastRecord");
                }
            }
            return res;
        }
        #endregion        
    }
}
