/*
 * Runs the start-license page: it opens child popup applets for the license category and for
 * endorsements, copies and resets the license application components held in CompList, and clears
 * its session keys when the process ends. A stack stored under m_PAGENAV records page navigation.
 * "DetailCollection", "TabPageState" and the DATAMINERFLAG state values pass data between the
 * clear and save handlers. OnSaveClick runs page validation, the primary applicant, an agency
 * custom validation event, child applet validation, associated sites, linked locations and three
 * tab constraint checks in that order, and returns at the first step that blocks. Only after all
 * of them does it add the start details and the business license, then redirect to the after-save
 * page.
 */
namespace Welririx.CDR.BusinessLicense
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Welririx.Resources;
    using Welririx.CDR;
    using Welririx.Core.GenericLedger;

    /// <summary>
    /// Applet that handles Create New License event
    /// </summary>
    public partial class BusinessLicenseApplet : global::Welririx.CDR.CDRStartApplicationAppletBase, global::Welririx.CDR.ILocationBasedStartProcess
    {
        /// <summary>
        /// Stores the current settings for the state in session
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            // Nothing is added to the base restore, so the base result, including any failure it
            // reports, reaches the caller unchanged.
            Result result = base.RetrieveStateSettings();
            return result;
        }
        /// <summary>
        /// Saves the current settings for the state in session
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            // The final flag is passed to the base unchanged.
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Clears out active state
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first. The keys below are then removed so that a new
            // start-license process does not pick up tab, validation or constraint values from the
            // previous one.
            base.CleanUpStateSettings();

            //Session Cleanup
            this.ClearStateValue("IsDetailTabClicked");
            this.ClearStateValue("SiteTabDecorator");
            this.ClearStateValue("ContactTabDecorator");
            this.ClearStateValue("TabPageState");
            this.ClearStateValue("TabPageState");
            this.ClearStateValue(DATAMINERFLAG);
            this.ClearStateValue("NextTab");
            this.ClearStateValue("ValidateType");
            this.ClearStateValue("LastAPType");
            this.ClearStateValue(m_PAGENAV);
            this.ClearStateValue("CurrentSwap");
            this.ClearStateValue("CurrentAction");
            this.ClearStateValue("DetailCollection");
            this.ClearStateValue("CurrentLicType");
            this.ClearStateValue("LoadAgency");

            // The popup source is kept in the session itself rather than through the applet state
            // helpers, so it is removed from the session directly.
            VContext.Session.Remove(SessionPopupSource);


            //Constraints Cleanup
            this.ClearStateValue("PrimarySiteRequired");
            this.ClearStateValue("PrimarySiteNoShow");
            this.ClearStateValue("AssocSitesRequired");
            this.ClearStateValue("AssocSitesDisplayOnly");
            this.ClearStateValue("EndorsementRequired");
            this.ClearStateValue("LicenseCategoryRequired");
            this.ClearStateValue("TypeOfBusinessRequired");
            this.ClearStateValue("BusinessNameRequired");
            this.ClearStateValue("DBANameRequired");
            this.ClearStateValue("PriorityRequired");
            this.ClearStateValue("LicenseCategoryDisplayOnly");
            this.ClearStateValue("TypeOfBusinessDisplayOnly");
            this.ClearStateValue("BusinessNameDisplayOnly");
            this.ClearStateValue("DBANameDisplayOnly");
            this.ClearStateValue("PriorityDisplayOnly");
            this.ClearStateValue("LicenseCategoryNoShow");
            this.ClearStateValue("TypeOfBusinessNoShow");
            this.ClearStateValue("BusinessNameNoShow");
            this.ClearStateValue("DBANameNoShow");
            this.ClearStateValue("PriorityNoShow");
            this.ClearStateValue("LicenseTypeKey");
            this.ClearStateValue("LicenseContactAvailable");
            this.ClearStateValue("AdditionalApplicantsRequired");
            this.ClearStateValue(m_BULKADDGRIDFLAG);
            this.ClearStateValue("htPropKeys");
            this.ClearStateValue("isGroup");
            this.ClearStateValue("groupAddPending");

            //Constraint Hashtables
            this.ClearStateValue(m_CurrentTab);
            this.ClearStateValue(m_ValidationInProgress);
            this.ClearStateValue(m_PrimaryFromEntry);
            this.ClearStateValue(m_ValidationErrorList);
            this.ClearStateValue(m_LicenseTypeChange);
            this.ClearStateValue(m_FinishTypeChangeTab);
            this.ClearStateValue("ebLicenseType");
            this.ClearStateValue("TypeOfBussinessRequired");
            this.ClearStateValue("IsPopup");
            this.ClearStateValue("HasAsset");
            this.ClearStateValue("PrimarySite");
            this.ClearStateValue("Param");
        }
        /// <summary>
        /// Add the Current Page path to the stack stored in session.
        /// </summary>
        /// <param name="sCurrentPageUrl">Current URL#?AppletParamter=</param>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            // The stack exists only if it was stored earlier under m_PAGENAV. When it is missing
            // or was set to null (as OnHomeClick does), the push is skipped and no history is
            // recorded.
            Stack stPages = (Stack)GetStateValue(m_PAGENAV);
            if (stPages != null)
            {
                stPages.Push(sCurrentPageUrl);//Save the current URL aspx so we can get back there.
            }
        }
        /// <summary>
        /// Returns the popped value from the stack.
        /// </summary>
        private string GetPreviousPage()
        {
            // Pops the current page and returns the new top without removing it, so that page
            // becomes current. With [A, B] and B on top, B is removed, A is returned, and the
            // stack is [A]. With a single entry, the stack ends empty and "" is returned; a
            // missing or empty stack also gives "".
            string sGoBackTo = "";
            Stack stPages = (Stack)GetStateValue(m_PAGENAV);
            if (stPages != null && stPages.Count > 0)
            {
                stPages.Pop();
                if (stPages.Count > 0)
                {
                    sGoBackTo = (string)(stPages.Peek());
                }
            }
            return sGoBackTo;
        }
        /// <summary>
        /// Get the current page state, not in the stack.
        /// </summary>
        private string GetCurrentPage()
        {
            // Reads the top of the navigation stack without removing it. A missing or empty stack
            // gives "".
            string sCurrent = "";
            Stack stPages = (Stack)GetStateValue(m_PAGENAV);
            if (stPages != null && stPages.Count > 0)
            {
                sCurrent = (string)(stPages.Peek());
            }
            return sCurrent;
        }
        /// <summary>
        /// Builds a new detail collection holding a copy of each detail, in the same order as the
        /// source. For details whose type names a class, their enhanced-component children are then
        /// copied onto the matching copy by position. The copy is stored under "DetailCollection"
        /// only when the final result is a success.
        /// </summary>
        private Result CopyDetails(ILicenseDetailCollection details)
        {
            Result result = Result.Success;
            AgencyPageExtensionColl AgencyProcs = null;
            ILicenseDetailCollection DetailsCopy = null;
            // Collects the class name of each detail type that has one. Several details of the
            // same type add the same name more than once.
            ArrayList DetailTypeNames = new ArrayList();

            DetailsCopy =
            (ILicenseDetailCollection)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetailCollection");
            if (DetailsCopy != null)
            {//DetailsCopy
                if (result.IsSuccess)
                {//IsSuccess
                    foreach (ILicenseDetail detail in details)
                    {
                        ILicenseDetail detailCopy =
                            (ILicenseDetail)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
                        if (detailCopy != null)
                        {//detailCopy
                            // A failed CopyFrom or Add ends the copy loop early and leaves the
                            // rest of the details uncopied. The failing result then skips the
                            // extension step and the state save.
                            result = detailCopy.CopyFrom(detail);
                            if (!result.IsSuccess)
                            {//result.IsSuccess
                                break;
                            }//result.IsSuccess

                            // Add the new detail to the detail copy collection
                            result = DetailsCopy.Add(detailCopy);
                            if (!result.IsSuccess)
                            {
                                break;
                            }

                            // See if we have overrides to the base class
                            if (detail.LicenseDetailType.ClassName.Length > 0)
                            {
                                DetailTypeNames.Add(detail.LicenseDetailType.ClassName);
                            }
                        }
                        else
                        {
                            // A detail component that cannot be created is reported as
                            // DetailNotCreated with serious severity.
                            result = new Result((long)Results.DetailNotCreated,
                                                ResultSeverity.Serious,
                                                DetailCreateErrorMsg);
                        }
                    }
                }//IsSuccess
            }//DetailsCopy
            else
            {
                // When even the collection cannot be created, no detail is copied and nothing is
                // saved to state.
                result = new Result((long)Results.DetailCollNotCreated,
                                                ResultSeverity.Serious,
                                                DetailCollectionCreateErrorMsg);
            }
            if (result.IsSuccess)
            {
                // IsSuccess
                // Now that we know all our overrides, add them to the children of
                // the detail classes we just copied
                result = ServerApplication.GetPageExtensionCollection(DetailTypeNames, out AgencyProcs);

                if (AgencyProcs != null && result.IsSuccess)
                {	// result
                    // j is the position of the current detail, so details[j] and DetailsCopy[j]
                    // name the same entry because the copy loop added them in order. It advances
                    // for every detail, including those without a class name, to keep the two
                    // collections aligned.
                    int j = 0;	// Iterate over each detail so that we can match up 
                    foreach (ILicenseDetail detail in details)
                    {
                        if (detail.LicenseDetailType.ClassName.Length > 0)
                        {	// ClassName
                            // The source detail is read by position as a Component to reach its
                            // Children. A detail that is not a Component is reported as
                            // ParentNotCorrect.
                            Component agency = details[j] as Component;
                            if (agency != null)
                            {	// agency
                                foreach (DictionaryEntry pair in agency.Children)
                                {	// Children
                                    // Only children that implement IEnhancedComponent are copied;
                                    // any other child is skipped.
                                    if (pair.Value is IEnhancedComponent)
                                    {
                                        IEnhancedComponent comA = (IEnhancedComponent)pair.Value;
                                        // A new instance of the child's class is made from its
                                        // moniker name. It is given the same parent and child
                                        // property links before CopyFrom fills in its data.
                                        IEnhancedComponent comB =
                                            NewComponent(comA.MonikerName) as IEnhancedComponent;

                                        if (comB != null)
                                        {	// comB
                                            comB.ParentProperty = comA.ParentProperty;
                                            comB.ChildProperty = comA.ChildProperty;
                                            // When CopyFrom fails, the copied child is not
                                            // attached to the copied detail.
                                            result = comB.CopyFrom(comA);
                                            if (result.IsSuccess)
                                            {
                                                Component copyParent = DetailsCopy[j] as Component;
                                                if (copyParent != null)
                                                {
                                                    copyParent.Children.Add(comB);
                                                }
                                                else
                                                {
                                                    result = new Result((long)Results.DetailNotCorrect,
                                                                        ResultSeverity.Serious,
                                                                        DetailCastErrorMsg);
                                                }
                                            }
                                        }	// comB
                                        else
                                        {
                                            result = new Result((long)Results.AgencyNotCreated,
                                                                        ResultSeverity.Serious,
                                                                        AgencyCreateErrorMsg);
                                        }
                                    }
                                } // Children
                            }	// agency
                            else
                            {
                                result = new Result((long)Results.ParentNotCorrect,
                                                        ResultSeverity.Serious,
                                                        ParentCastErrorMsg);
                            }
                        }	// ClassName
                        //move to next detail
                        ++j;
                    }
                }	// result
            }// IsSuccess
            if (result.IsSuccess)
            {
                // On failure the previously stored "DetailCollection" stays as it was.
                SaveStateValue("DetailCollection", DetailsCopy);
            }
            return result;
        }//CopyDetails

        #region Window Events

        /// <summary>
        /// Event Handler for License Category that calls the filter code popup applet
        /// </summary>
        public Result OnLicenseCategoryPopup()
        {
            Result result = Result.Success;
            // The current license type and the category text are passed, together with the
            // LicenseProcess filter group, as the popup's arguments. OnLicCatPopupClosed receives
            // what the popup returns.
            string selectedLicType = (string)GetControlValue("ebLicenseType");
            string selectedLicCategory = (string)GetControlValueContaining("ebLicenseCategory");
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFilterCodePopupApplet",
                                      new EventDelegate(OnLicCatPopupClosed),
                                      new object[] { CDRFilterCodeGroupType.LicenseProcess, 
                                                     selectedLicType,
                                                     selectedLicCategory });
            return result;
        }
        /// <summary>
        /// Event Handler for License Category Popup with after calling the popup
        /// to updated the returned data.
        /// </summary>
        /// <param name="val">The popup value, license category</param>
        public Result OnLicCatPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            // Only the first returned value is used and written into the category box. A null or
            // empty array leaves the control unchanged and still returns success.
            if (val != null && val.Length >= 1)
            {
                result = SetControlValue(GetDecoratedName("ebLicenseCategory"),
                                         val[0].ToString());
            }
            return result;
        }

        /// <summary>
        /// Event Handler for Edit clicked in the Endorsements Grid
        /// </summary>
        /// <param name="iKey">Index of the selected Endorsement</param>
        public Result OnEndorsementUpdate(int iKey)
        {
            Result result = Result.Success;
            object o = new object();

            IEndorsement endorse = null;

            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            // The loop does not stop at a match, so if several endorsements share the key, the
            // last one is used. With no match, no popup opens and success is returned.
            foreach (IEndorsement endo in lic.Endorsements)
            {
                if (endo.EndorsementKey == iKey)
                {
                    endorse = endo;
                }
            }

            if (endorse != null)
            {
                // The license and the chosen endorsement are passed to the endorsement applet.
                // Closing it calls EndorsementAddOnPopupClosed, which refreshes the grid.
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseEndorsementApplet",
                                          new EventDelegate(EndorsementAddOnPopupClosed),
                                          new object[]{lic
                                                   ,endorse});
            }
            return result;
        }

        /// <summary>
        /// Event Handler invokes the endorsementapplet to look at endorsements
        /// </summary>
        public Result OnAddEndorsement()
        {
            Result result = Result.Success;
            object o = new object();
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            if (lic != null)
            {
                // When the license is not found, a plain object is passed in its place, so the
                // applet call still happens.
                o = lic;
            }

            // The arguments are the license, the action "Add", 0 and true, in that order. Edits
            // use the two-argument form in OnEndorsementUpdate instead.
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseEndorsementApplet",
                                         new EventDelegate(EndorsementAddOnPopupClosed),
                                         new object[]{o,
                                                        "Add",
                                                        0,
                                                        true});
            return result;
        }

        /// <summary>
        /// Ignores whatever the popup returns. It only refreshes the endorsements grid so that
        /// changes made in the popup are shown; a missing grid state is skipped.
        /// </summary>
        public Result EndorsementAddOnPopupClosed(params object[] info)
        {
            Result result = Result.Success;
            GridState gs = (GridState)GetControlValue(GetDecoratedName("gEndorsements"));
            if (gs != null)
            {
                gs.Refresh(true);
            }
            return result;
        }

        /// <summary>
        /// Event Handler for Delete in the Endorsements Grid
        /// </summary>
        public Result OnDeleteEndorsement()
        {
            Result result = Result.Success;
            GridState gs = (GridState)GetControlValue(GetDecoratedName("gEndorsements"));
            // Only the first deleted key is acted on. With DeletedKeys [7, 9], only the
            // endorsement with key 7 is removed. The loop breaks right after Remove, so
            // enumeration of the changed collection does not go on.
            if (gs != null && gs.DeletedKeys != null)
            {
                int iKey = 0;

                iKey = (int)gs.DeletedKeys[0];

                ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
                if (lic != null)
                {
                    foreach (IEndorsement endo in lic.Endorsements)
                    {
                        if (endo != null && endo.EndorsementKey == iKey)
                        {
                            result = lic.Endorsements.Remove(endo);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Event Handler for Assoc Licenses add button
        /// </summary>
        public Result AddAnLicense()
        {
            Result result = Result.Success;

            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            if (lic != null)
            {
                // The current details are copied into the "DetailCollection" state value before
                // the license is added.
                result = CopyDetails(lic.LicenseDetails);
                IStatusCodeLinkCollection statusColl = (IStatusCodeLinkCollection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.StatusCodeLinkCollection", null, CurrentUser);
                if (statusColl != null)
                {
                    // IsSuccess
                    // Look up the "Active" status of the license type.
                    DBOperativeCollection dboColl = new DBOperativeCollection();
                    dboColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                                                          "StatusCodeLink.StatusCode",
                                                          ComparisonOperator.Equal,
                                                          "Active"));
                    dboColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                                                          "StatusCodeLink.LicenseTypeKey",
                                                          ComparisonOperator.Equal,
                                                          lic.LicenseType.LicenseTypeKey));
                    result = statusColl.Load(dboColl);
                    // A missing Active status counts as a successful load with no data. It only
                    // shows a message, and the license is still added.
                    if (result.IsSuccess && result.IsNoDataFound)
                    {
                        OpenMessageBox("Default status \"Active\" is not available in " + lic.LicenseType.LicenseType + " type.");
                    }
                    result = lic.AddBusinessLicense();
                    // An InitialMilestoneFailed result still leads to the after-save page, the
                    // same as a success. The block below then explains the milestone failure in a
                    // message box.
                    if (result.IsSuccess || (!result.IsSuccess && result.Code == (long)Results.InitialMilestoneFailed))
                    {
                        string redirectTo = "/LicenseApplicationAfterSave.aspx";

                        // The view switches to the after-save page, and its name is pushed onto
                        // the navigation stack so GetCurrentPage reports it.
                        SetViewPage(PagePath + redirectTo, false);

                        AddCurrentPage("LicenseApplicationAfterSave.aspx");
                    }
                    if (!result.IsSuccess && result.Code == (long)Results.InitialMilestoneFailed)
                    {
                        OpenMessageBox("License Create - Initial Milestone Failed: " + result.Description);
                    }
                }// IsSuccess

            }
            return result;
        }
        #endregion
        /// <summary>
        /// Clears the primary contact component. Only if clearing succeeds are its defaults
        /// restored: a mailing address contact type with IsLicensee set. A missing component
        /// returns success.
        /// </summary>
        public Result ClearPrimaryApplicant()
        {
            Result result = Result.Success;

            ILicenseContact primaryContact = this.CompList.GetById<ILicenseContact>(m_COMPID_PRIMARY);
            if (primaryContact != null)
            {
                result = primaryContact.Clear();
                if (result.IsSuccess)
                {
                    primaryContact.ContactType = OtherContactType.MailingAddress;
                    primaryContact.IsLicensee = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears the license, but the returned result comes only from clearing the primary
        /// applicant; the license Clear result is not kept.
        /// </summary>
        private Result ClearAllComponents()
        {
            Result result = Result.Success;
            // Clear out the License
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            if (lic != null)
            {
                lic.Clear();
            }
            result = this.ClearPrimaryApplicant();

            return result;
        }

        protected bool ValidatePageControls()
        {
            // The base validation runs first. Its outcome is combined with bValid at the end, so a
            // base failure makes the method return false even when every local check passes.
            bool bSuccess = base.ValidatePageControls();
            Result result = Result.Success;
            bool bValid = true;

            // Now validate some of the local controls
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            if (lic != null)
            {
                // Validate license type is not expired
                ILicenseType licType = (ILicenseType)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseType", null, CurrentUser);
                if (licType != null)
                {
                    licType.LicenseType = lic.LicenseType.LicenseType;
                    // Results are accumulated with +=. A type that is not found is still a success
                    // flagged NoDataFound, which skips the expiry and access checks but not the
                    // Save button update below.
                    result += licType.LoadByID();
                    if (result.IsSuccess)
                    {
                        if (!result.IsNoDataFound)
                        {
                            DateTime dtExpire = licType.ExpireDate;
                            DateTime dtToday = DateTime.Now;
                            // An empty expiry date means the type never expires. An expiry date
                            // equal to today's date already counts as expired, because the
                            // comparison is >=.
                            if (!Component.IsEmptyValue(dtExpire.Date)
                                && dtToday.Date >= dtExpire.Date)
                            {
                                // License type has expired
                                string sInvalid = "Expired License Type";
                                SetValidationMessage(GetDecoratedName("ebLicenseType"), sInvalid);
                                bValid = false;
                            }
                            else if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", lic.LicenseType.LicenseType, "License", "Start License", "Start License" }))
                            {
                                result += lic.LicenseType.LoadByID();
                            }
                            else
                            {
                                string AccessText = "";
                                // Without access, a localized message is set on the license type
                                // box when it loads, and validation fails either way.
                                result += LoadLocalString(ref AccessText, "NoAccessLicType");
                                if (result.IsSuccess)
                                {
                                    result += SetValidationMessage(GetDecoratedName("ebLicenseType"), AccessText);
                                }
                                bValid = false;
                            }
                        }//IsNoDataFound
                        // Enable the Save button only for a valid, loaded license type
                        if ((licType.IsLoaded) && (licType.LicenseTypeKey > 1) && (bValid != false))
                        {
                            result += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "true"));
                        }
                        else
                        {
                            result += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "false"));
                        }

                        // Validate TypeOfBusiness
                        if (TypeOfBussinessRequired && ValidationType == "Save")
                        {
                            if (lic.TypeOfBusiness == LicenseBusinessType.Blank)
                            {
                                string invalidtypeofbusiness = LoadLocalString("ReqdTypeOfBusiness");
                                SetValidationMessage(GetDecoratedName("ddTypeOfBusiness"), invalidtypeofbusiness);
                                bValid = false;
                            }
                        }
                    }//result.IsSuccess
                    else
                    {
                        // A failed type load throws instead of returning false. OnSaveClick does
                        // not catch it, so the exception leaves that handler.
                        throw new Exception(result.Description);
                    }
                }
                // && binds tighter than ||. The category is therefore checked when the validation
                // type is neither "Tab" nor "TypeChange", or when the current tab is
                // "tpgApplJobDescription" and the type is not "TypeChange". For example, "Tab" on
                // the job description tab is checked, while "TypeChange" never is.
                if (ValidationType != "Tab" && ValidationType != "TypeChange" || (string)GetStateValue(m_CurrentTab) == "tpgApplJobDescription" && ValidationType != "TypeChange")
                {
                    // Validate license category
                    string applicationType = lic.LicenseType.LicenseType;

                    // A blank category is not validated. A non-blank one must be a valid
                    // LicenseProcess filter code for the application type.
                    if ((lic.LicenseCategory.Code.Trim() != "") && (!CDRUtils.ValidateFilterCode(CDRProductFamily.CDR, CDRFilterCodeGroupType.LicenseProcess, applicationType, lic.LicenseCategory.Code, CurrentUser)))
                    {
                        // License Category Invalid
                        string sInvalid = "Invalid License Category";
                        SetValidationMessage(GetDecoratedName("ebLicenseCategory"), sInvalid);
                        bValid = false;
                    }
                }
            }
            // Only the local result counts when the base validation succeeded
            if (bSuccess) { return bValid; }
            else { return false; }
        }
        /// <summary>
        /// Invoked when the Clear Button is Pressed.
        /// </summary>
        public Result OnClearClick()
        {
            // Resets the license, its child collections, the applicant, the site information and
            // the tab state to a blank start. Any exception is shown in an error box and success
            // is returned, so the caller never sees a failure from the catch.
            Result result = Result.Success;
            try
            {
                this.IsDetailTabClicked = false;
                ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
                ILicenseDetailCollection applicantType = (ILicenseDetailCollection)GetStateValue("DetailCollection");
                result = ClearPrimaryApplicant();
                result = SetControlValue(GetDecoratedName("ebLicenseType"), "");
                result = licApp.Clear();
                licApp.LicenseKey = 1;
                result += licApp.ClearAgencyChildren();
                if (applicantType != null)
                {
                    result += applicantType.Clear();
                }

                result += licApp.AssociatedSites.Clear();
                result += licApp.LinkedSites.Clear();
                result += licApp.Endorsements.Clear();
                result += licApp.LicenseContacts.Clear();

                SaveStateValue(DATAMINERFLAG, false);
                ArrayList agencyAppKeys = new ArrayList();
                // Asset control child IDs are collected first and removed in a second loop. This
                // avoids changing ChildDelegates while it is being enumerated.
                foreach (VisualDelegate del in ChildDelegates)
                {
                    if (del.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
                    {
                        agencyAppKeys.Add(del.AppletID);
                    }
                }
                foreach (object s in agencyAppKeys)
                {
                    this.RemoveChild((string)s);
                }

                // Site tab constraints are reapplied only when the sites tab is the current one.
                if ((string)GetStateValue(m_CurrentTab) == "tpgApplSites")
                {
                    ApplyConstraintOnSiteTab();
                }

                //reset tab page state
                TabPageState tabPageState = (TabPageState)GetStateValue("TabPageState");
                // The tab pages are reset, a show-tab command with false is sent for the Details
                // tab, and the active tab is then set from the cleared license.
                tabPageState.ResetTabPages();
                result += this.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", false));
                result += SetActiveTab(licApp);
                // The flag is set to false again after the tab switch, so the data miners run on
                // the next save.
                SaveStateValue(DATAMINERFLAG, false);


                licApp.Licensee.ContactKey = 1;
                VisualDelegate contactApplet = FindChild("Welririx.Resources.ContactControlApplet");
                if (contactApplet != null)
                {
                    // The contact child applet, when present, is asked to load contact 0.
                    result += CallChildApplet(contactApplet, "LoadContact", new object[] { 0 });
                }
                bool isConstraint = false;//True : Constraints
                // Passing false applies the applicant tab in its non-constraint mode, as the
                // flag's comment states.
                result += ApplyConstraintOnApplicantTab(isConstraint);

                GridState gswap = (GridState)GetControlValContaining("gLicApplicantGrid");

                if (gswap != null)
                {
                    gswap.Refresh(true);
                }
                // clear out address and rural address related components
                result += ClearAllSiteInformation();

                LicenseTypeChange(licApp);

                // Save stays disabled after a clear until ValidatePageControls enables it for a
                // valid, loaded license type.
                result += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "false"));

                this.PerformToWindow = true;

            }
            catch (Exception ex)
            {
                // The result is reset to success after the error box is shown.
                OpenErrorBox(ex);
                result = Result.Success;
            }

            return result;
        }

        /// <summary>
        /// Invoked when the AP Status popup is closed.
        /// </summary>
        public void OnAPStatusClose()
        {
            // Closing the AP status popup acts exactly like pressing Home.
            OnHomeClick();
        }

        /// <summary>
        /// Invoked when the Home Button is Pressed.
        /// </summary>
        public void OnHomeClick()
        {
            // Clear out the Server Component List
            if (CompList != null)
            {
                // Clearing CompList and nulling the navigation stack means no license or page
                // history remains. Later AddCurrentPage calls do nothing until a new stack is
                // stored.
                CompList.Clear();
            }
            this.SaveStateValue(m_PAGENAV, null);
            this.ReturnToHomePage();
        }

        /// <summary>
        /// Invoked when the Save Button is Pressed.
        /// </summary>
        public Result OnSaveClick()
        {
            Result result = Result.Success;
            bool canSave = true; //False : Constraints
            // ValidationType is set before validation so that the Save-only checks in
            // ValidatePageControls run.
            ValidationType = "Save";
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            // A failed validation returns the untouched success result; its messages are already
            // set on the controls.
            if (!ValidatePageControls()) { return result; }

            // The primary applicant is set before the later checks, and again after the linked
            // locations are filled.
            result = SetPrimaryApplicant();//For Minimizing the Error while saving
            if (!result.IsSuccess) { return result; };

            #region Bug-4104:Review Details Message is not shown when saving the License
            //***************************Bug4104*********************

            if (!IsDetailTabClicked)
            {
                List<ILicenseDetailType> detailTypes = new List<ILicenseDetailType>();
                bool ShowMessage = false;


                // When the Details tab has not been clicked, each detail type shown at start is
                // checked. It is considered if its add-on state is initial or blank, it is
                // effective, and its handler key is above 1. The first whose condition formula
                // returns true stops the save with a review message. A failed call or a non-bool
                // return counts as false.
                foreach (ILicenseDetailType detailType in lic.LicenseType.LicenseDetailTypes)
                {
                    if (detailType.IsShownInStartApplication)
                    {
                        if (detailType.AddOnProcessState.IsInitialProcessState || detailType.AddOnProcessState.Code.Trim() == "")
                        {
                            if (detailType.IsEffective && detailType.AddOnConditionFormula.HandlerKey > 1)
                            {
                                bool valid = false;
                                object retValue = null;
                                result = ServerApplication.InvokeSpecificEvent(detailType.AddOnConditionFormula.HandlerKey,
                                                                                 (IUserInfo)CurrentUser.UserInfo,
                                                                                 ref retValue,
                                new object[] { lic });

                                if (result.IsSuccess)
                                {
                                    if ((retValue != null) && (retValue.GetType() == typeof(bool)))
                                    {
                                        valid = (bool)retValue;
                                    }
                                }

                                if (valid)
                                {
                                    ShowMessage = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (ShowMessage)
                {
                    result = OpenMessageBox("Review details before saving");
                    return result;
                }
            }
            //***************************Bug4104*********************
            #endregion

            object retVal = null;

            // license agency custom event.
            result = ServerApplication.InvokeAllAgencyEvents("Welririx.CDR.BusinessLicense.LicenseApplication", "CustomValidate",
                                                              CurrentUser, ref retVal,
                                                              new object[] { lic });

            // The agency event must succeed with Information severity. A success that carries
            // warning or higher severity also stops the save, and that result is returned.
            if (!result.IsSuccess || result.Severity != ResultSeverity.Information)
            {
                return result;
            }

            //ValidateChildApplets:Begin

            result = ValidateChildApplets();
            // A warning from child applet validation stops the save, as a failure does.
            if (!result.IsSuccess || result.Severity == ResultSeverity.Warning) { return result; }

            //ValidateChildApplets:End
            bool bInvalid = false;
            // Perform associated site validation
            foreach (IAssociatedProperty assocProp in lic.AssociatedProperties)
            {
                // Validate Each Associated Site
                if (!ValidateAssociatedSite(assocProp))
                {
                    bInvalid = true;
                    break;
                }
            }
            if (bInvalid)
            {
                return result;
            }

            // Fill the LinkedLocationCollection
            result = FillLinkedLocation();
            if (result.IsSuccess)
            {
                result = this.SetPrimaryApplicant();
            }
            if (!result.IsSuccess)
            {
                return result;
            }

            // Three hashtables are shared by the three tab checks. They then go to the errors
            // applet together.
            Hashtable[] Constraints = new Hashtable[3]{
                                                             (Hashtable)new Hashtable(),
                                                             (Hashtable)new Hashtable(),
                                                             (Hashtable)new Hashtable()
                                                             };

            // Each check runs even after an earlier one fails, so the hashtables collect the
            // problems of every tab at once.
            if (!CheckConstraintOnSiteTab(Constraints, lic, ref result))
            {
                canSave = false;
            }
            if (!CheckConstraintOnApplicantTab(Constraints, lic, ref result))
            {
                canSave = false;
            }
            if (!CheckConstraintOnJobDecsriptionTab(Constraints, lic, ref result))
            {
                canSave = false;
            }
            // The errors popup opens only while the result is still a success. If a check set an
            // error result, the later steps are skipped and that error is returned.
            if (!canSave && result.IsSuccess)
            {
                result = CallChildApplet("Welririx.CDR.BusinessLicense.StartLicErrorsApplet",
                                         null,
                                         new object[] { "Address", Constraints });
                return result;
            }
            // run the GIS data miners once for the primary site
            if (result.IsSuccess && !(bool)GetStateValue(DATAMINERFLAG) && IsPrimarySiteValid(lic) && HasStartDetails(lic))
            {
                SaveStateValue(DATAMINERFLAG, true);
                Result milError = ((IComponent)lic).ProcessesDataMiners("Welririx.CDR.BusinessLicense.BusinessLicenseApplet:BeforeWorkbench", "GIS");
                if (!milError.IsSuccess)
                {
                    OpenErrorBox(milError);
                    result = Result.Success;
                }
            }

            TabPageState tabPageState = (TabPageState)GetStateValue("TabPageState");

            // At this point, we should add the Details
            if (tabPageState != null && !tabPageState.DetailsIsLoaded && HasStartDetails(lic))
            {
                result = lic.AddStartLicenseDetails();
                object[] swParam = new object[1] { "tpgApplDetails" };
                result += Welririx.UI.Web.VisualApplet.CallEventProc(this.VContext, "Rule_swpDetails", null, swParam);
            }
            if (result.IsSuccess)
            {
                // The application key is set to 0 before the business license is added.
                lic.Application.ApplicationKey = 0;
                result = lic.AddBusinessLicense();
                if (result.IsSuccess)
                {
                    // IsSuccess
                    string redirectTo = "/LicenseApplicationAfterSave.aspx";
                    // On success, the after-save page is pushed onto the navigation stack and the
                    // view switches to it.
                    AddCurrentPage("LicenseApplicationAfterSave.aspx");
                    SetViewPage(PagePath + redirectTo, false);
                }
                // An InitialMilestoneFailed result only shows a message here; unlike in
                // AddAnLicense, it does not redirect.
                if (!result.IsSuccess && result.Code == (long)Results.InitialMilestoneFailed)
                {
                    OpenMessageBox("License Create - Initial Milestone Failed: " + result.Description);
                }
                //ACA#4151-- Start
                else if (!result.IsSuccess)
                {
                    // Missing number generator setups are reported with a localized error message.
                    // Any other failure is returned without a message.
                    if ((result.Code == (long)Core.Results.NumberGenSetupNotFound) ||
                        (result.Code == (long)Core.Results.NoDefaultNumberGenSetup))
                    {
                        result = OpenMessageBox(ServerApplication.Strings.LoadLocalString("AcctGenNumberSetup", this), CmdShowMessageBox.MessageBoxType.Error);
                    }
                }

                //ACA#4151-- End
            }
            return result;
        }
    }
}
