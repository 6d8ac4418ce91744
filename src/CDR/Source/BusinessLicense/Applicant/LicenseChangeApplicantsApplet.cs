/*
 * Runs the screens for changing a license's applicants. It edits one applicant on a single
 * license, adds, removes or replaces a contact across a list of license keys, and drives the
 * billing-account change and supervisor approval prompts that can follow. Shared data lives in two
 * places: the component list (CompList), which holds the application, contact, licensee,
 * supervisor approval and failed-applications collection under fixed ids, and state values, which
 * hold a page navigation stack, ChangeMode, ChangeType and MultiKeys. SetDefaultValues builds
 * these objects first. An InitView overload then loads data, opens a window and pushes its page
 * name, and InitialLoad reads the top of the stack to set up whichever page is loading. Saves go
 * through OnLicApplicantEditSave, which branches on ChangeMode, and confirmation pop-ups come back
 * through handlers such as OnFinalBillingAccountChangePrompt.
 */
namespace Welririx.CDR.BusinessLicense
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.Logging;
    using Welririx.Resources;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    /// <summary>
    /// Applet behind the license applicant pages. It builds on CDRChangeApplicantsAppletBase and
    /// overrides its hooks for defaults, loading, validation and primary-holder checks. The
    /// base-class handlers are reached through the thin On... wrappers below.
    /// </summary>
    public class LicenseChangeApplicantsApplet : CDRChangeApplicantsAppletBase
    {
        /// <summary>
        /// CompList id for the license application. SetDefaultValues also assigns it to
        /// ApplicationComponentId, so the base class looks up the same object.
        /// </summary>
        private const string m_APLIC = "LicenseApplication";
        /// <summary>
        /// CompList id for the contact being edited. It is also assigned to ApplicantComponentId,
        /// so base-class handlers such as OnCheckApplicantCancel work on this same contact.
        /// </summary>
        private const string m_APPL = "LicenseContact";
        /// <summary>
        /// CompList id for the license's primary applicant. InitView(object, string) adds it, and
        /// OnLicenseeEditSave and OnApplicantGridReload read it back.
        /// </summary>
        private const string m_LICENSEE = "Licensee";
        /// <summary>
        /// State key for the Stack of page names. AddCurrentPage pushes onto it, GetCurrentPage
        /// peeks at it, and the cancel and final-prompt handlers clear it.
        /// </summary>
        private const string m_PAGENAV = "PageNav";
        /// <summary>
        /// CompList id for the supervisor approval component. The approval check fills it in, and
        /// it is passed into the billing account transfer.
        /// </summary>
        private const string m_SUPOVR = "SupervisorApproval";
        /// <summary>
        /// Grid column id passed to ShowHideRespAccountHolderGridColumn when the license has CDR
        /// billing.
        /// </summary>
        private const string RespAcctHolderGridColumnId = "gcRespAccountHolder";
        private const string PrimaryApplicantGridColumnId = "";

        /// <summary>
        /// Kept as a state value rather than a field. InitView(bool, int, int) sets it,
        /// SetDefaultValues resets it to false, and CloseModalOrView reads it to choose which kind
        /// of close to perform.
        /// </summary>
        private bool IsModal
        {
            get
            {
                return GetStateValue<bool>("IsModal");
            }
            set
            {
                SaveStateValue("IsModal", value);
            }
        }

        #region Protected Methods

        /// <summary>
        /// Handles a non-holder applicant becoming primary while the current primary holds the
        /// responsible account. When the applicant already has a stored link (key above 1), that
        /// link is copied into a fresh link marked not licensee. The stored link is then replaced
        /// in ContactLinks by the edited applicant plus the copy. The base check runs afterwards
        /// either way.
        /// </summary>
        protected override Result CheckOtherPrimaryAccountHolders(ICommonApplication application, ICommonApplicant applicant)
        {
            Result result = Result.Success;

            ICommonApplicant currentPrimary = null;
            // If this lookup fails or finds no primary, the swap block below is skipped entirely.
            result = application.GetPrimaryApplicant(ref currentPrimary);

            // All five conditions must hold. The applicant is marked primary but not responsible
            // account holder, the existing primary is the holder, and the applicant key is above
            // 1, meaning it is a stored record rather than a new one.
            if (result.IsSuccess &&
                currentPrimary != null &&
                applicant.IsPrimary &&
                applicant.IsRespAccountHolder == false &&
                currentPrimary.IsRespAccountHolder &&
                (int)applicant.PrimaryKey > 1)
            {
                // The using block disposes only the loaded copy. newContactLink is created outside
                // it because it is handed to ContactLinks and must outlive the block.
                using (ILicenseContact oldLicensee = NewComponent<ILicenseContact>())
                {
                    oldLicensee.ApplicantKey = (int) applicant.PrimaryKey;

                    result = oldLicensee.LoadByKey();

                    // A lookup that succeeds but finds no row skips the swap, because there is
                    // nothing to copy.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        ILicenseContact newContactLink = NewComponent<ILicenseContact>();
                        result = newContactLink.CopyFrom(oldLicensee);

                        // Set after CopyFrom so the copied licensee flag does not survive. The
                        // copy stays as an ordinary contact link.
                        newContactLink.IsLicensee = false;

                        if (result.IsSuccess)
                        {
                            // The stored link is removed by key before the edited applicant and
                            // its copy are added, so the collection does not hold both the old and
                            // new entries for that key.
                            application.ContactLinks.RemoveByKey(oldLicensee.ApplicantKey);
                        }

                        if (result.IsSuccess)
                        {
                            result = application.ContactLinks.Add(applicant);
                        }

                        if (result.IsSuccess)
                        {
                            result = application.ContactLinks.Add(newContactLink);
                        }
                    }
                }
            }

            // This base call replaces whatever result the swap produced, so the value returned is
            // the base check's result.
            result = base.CheckOtherPrimaryAccountHolders(application, applicant);

            return result;

        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Opens the account change options page in a 450 by 425 modal. CheckBeforeAddOrUpdate
        /// (code 2290988) and the multi-license save both call it when an account change needs the
        /// user's input.
        /// </summary>
        public override Result ChangeAccount()
        {
            Result result = Result.Success;

            // English default title. LoadLocalString takes it by reference together with the
            // resource key.
            string sTitle = "Account Change Options";
            LoadLocalString(ref sTitle, "LicenseBillAcctChngOptionPageTitle");

            // Pushed before the window opens, so the navigation stack's top names this page.
            AddCurrentPage("LicenseBillAcctChngOptionPage.aspx");
            result = OpenModalWindow(PagePath + "/LicenseBillAcctChngOptionPage.aspx", 450, 425, sTitle);

            return result;
        }

        /// <summary>
        /// Forwards to the base-class handler for the responsible account holder check's Yes
        /// button.
        /// </summary>
        public Result OnRespAccountCheckYesClick()
        {
            return RespAccountCheckYesClickHandler();
        }

        /// <summary>
        /// No button of the responsible account holder check. The edited contact goes to the base
        /// overload, and on success the window is closed and cancelled. Exceptions become a Result
        /// with code -1 and Exception severity instead of propagating.
        /// </summary>
        public Result OnRespAccountCheckNoClick()
        {
            Result result = Result.Success;
            try
            {
                result = OnRespAccountCheckNoClick(CompList.GetById<ICommonApplicant>(m_APPL));

                if (result.IsSuccess)
                    result = CloseAndCancel();
            }
            catch (Exception e)
            {
                result = new Result(-1, ResultSeverity.Exception, e);
            }
            return result;
        }

        /// <summary>
        /// OK on the change-applicant check page is handled entirely by the base class.
        /// </summary>
        public override Result OnCheckApplicantOk()
        {
            return CheckApplicantOkHandler();
        }

        /// <summary>
        /// Cancel passes the edited contact, looked up by its CompList id, to the base overload.
        /// </summary>
        public override Result OnCheckApplicantCancel()
        {
            return OnCheckApplicantCancel(CompList.GetById<ICommonApplicant>(m_APPL));
        }

        /// <summary>
        /// Yes on the primary applicant check goes straight to the base handler.
        /// </summary>
        public Result OnPrimaryCheckYesClick()
        {
            return PrimaryCheckYesClickHandler();
        }

        /// <summary>
        /// Same pattern as OnRespAccountCheckNoClick: base overload with the edited contact, then
        /// CloseAndCancel on success. Exceptions are turned into a -1 Exception result.
        /// </summary>
        public Result OnPrimaryCheckNoClick()
        {
            Result result = Result.Success;
            try
            {
                result = OnPrimaryCheckNoClick(CompList.GetById<ICommonApplicant>(m_APPL));

                if (result.IsSuccess)
                    result = CloseAndCancel();
            }
            catch (Exception e)
            {
                result = new Result(-1, ResultSeverity.Exception, e);
            }
            return result;
        }

        #endregion Public Methods

        /// <summary>
        /// Clears every state key this class writes, after the base cleanup, so a later session on
        /// this applet starts without a stale stack, mode, change type or key list.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_PAGENAV);
            ClearStateValue("Finish");
            ClearStateValue("CurrentSwap");
            ClearStateValue("MultiKeys");
            ClearStateValue("ChangeMode");
            ClearStateValue("ChangeType");
            ClearStateValue("IsModal");
        }

        #region

        /// <summary>
        /// Sets the default values for the horizontal bar and components.
        /// </summary>
        /// <returns>one of Result values</returns>
        protected override Result SetDefaultValues()
        {
            // Must run before any InitView. It gives the base class the component ids, starts an
            // empty navigation stack and rebuilds the component list.
            Result result = Result.Success;
            try
            {
                result = base.SetDefaultValues();

                // Defaults to non-modal. Only InitView(bool, int, int) turns it on.
                IsModal = false;

                ApplicationComponentId = m_APLIC;
                ApplicantComponentId = m_APPL;

                // A new empty stack replaces any earlier one, so GetCurrentPage returns "" until
                // an InitView pushes a page.
                Stack m_pgnav = new Stack();
                if (m_pgnav != null)
                {
                    SaveStateValue(m_PAGENAV, m_pgnav);
                }

                if (CompList != null)
                {
                    // Everything from a previous use of the applet is dropped, including the
                    // licensee and any failed applications.
                    CompList.Clear();
                }

                // The application is always created anew. The other three components below are
                // only added when nothing is stored under their id.
                ILicenseApplication application = NewComponent<ILicenseApplication>();
                CompList.Add(application, m_APLIC);

                if (CompList.GetByID(m_APPL) == null)
                {
                    ILicenseContact objContactCur = (ILicenseContact)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseContact", null, CurrentUser);
                    if (objContactCur != null)
                    {
                        CompList.Add(objContactCur, m_APPL);
                    }
                }

                if (CompList.GetByID(m_SUPOVR) == null)
                {
                    ISupervisorApproval objSuper = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.SupervisorApproval", null, CurrentUser);
                    if (objSuper != null)
                    {
                        CompList.Add(objSuper, m_SUPOVR);
                    }
                }

                if (CompList.GetByID("FailedApplications") == null)
                {
                    ILicenseApplicationCollection objLicenseAppCollection = (ILicenseApplicationCollection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplicationCollection", null, CurrentUser);
                    if (objLicenseAppCollection != null)
                    {
                        CompList.Add(objLicenseAppCollection, "FailedApplications");
                    }
                }

            }
            catch (Exception e)
            {
                // Exceptions are shown in an error box and do not change the returned result,
                // which stays whatever the base call gave.
                OpenErrorBox(e);
            }
            return result;
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // Results are combined with +=, so later steps add to the base result instead of
            // overwriting it.
            result += base.InitialLoad();
            // Removes the blank entry from the contact type drop-down on every page this applet
            // loads.
            result += Page.AddCommand(
                new Welririx.UI.Web.Controls.CmdRemoveDropDownSelection(
                    GetDecoratedName("ddbLicenseContactType")));

            if (result.IsSuccess)
            {
                // The page is identified by the last name pushed with AddCurrentPage. An empty
                // stack gives "", which matches none of the branches.
                string sCurrentPageUrl = GetCurrentPage();

                // Single-license applicant page. It sets grid rights and constraints and then
                // decides which contact applet fills UccLicenseContact.
                if (sCurrentPageUrl.CompareTo("LicenseChangeApplicants.aspx") == 0)
                {
                    // Single Applicant Models
                    if (result.IsSuccess)
                    {
                        string sMoniker = "Welririx.Resources.ContactControlApplet";
                        string sBind = "Licensee.Contact.ContactKey";
                        // Controls whether the licensee contact container is swapped below. A
                        // Prohibit licensee constraint turns it off.
                        bool bCbLicansee = true;

                        sMoniker = "Welririx.Resources.ContactControlApplet";
                        sBind = "Licensee.Contact.ContactKey";

                        Grid grid = (Grid)FindControl("gApplicants");

                        ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_APLIC);
                        // Only a license with a key above 1 is loaded. Otherwise the grid keeps
                        // its defaults and no constraints are read.
                        if (license != null && license.LicenseKey > 1)
                        {
                            result = license.LoadByKey();
                            if (grid != null && result.IsSuccess && !result.IsNoDataFound)
                            {
                                string typeCode = license.LicenseType.LicenseType;
                                // Add, delete and edit on the grid are each checked with two
                                // rights paths: one built from the license type code and one from
                                // the current status code.
                                grid.CanAdd = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + typeCode + "/License/View License/View Applicants/View Professional Licenses/Add",
                                    "CDR/Business License/Status Codes/License/View License/View Applicants/View Professional Licenses/Add/Status/" + license.BusinessLicenseStatus.Code);
                                grid.CanDelete = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + typeCode + "/License/View License/View Applicants/View Professional Licenses/Delete",
                                    "CDR/Business License/Status Codes/License/View License/View Applicants/View Professional Licenses/Delete/Status/" + license.BusinessLicenseStatus.Code);
                                grid.CanEdit = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + typeCode + "/License/View License/View Applicants/View Professional Licenses/Update",
                                    "CDR/Business License/Status Codes/License/View License/View Applicants/View Professional Licenses/Update/Status/" + license.BusinessLicenseStatus.Code);

                                // Milestone constraints are only looked up once the license has a
                                // process state key above 1.
                                if (license.ProcessState.ProcessStateKey > 1)
                                {
                                    IConstraint objConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Constraint", null, CurrentUser);
                                    if (objConstraint != null)
                                    {
                                        DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();
                                        // The first query matches the applicants constraint for
                                        // the license's current milestone.
                                        dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                                        "Constraint.ConstraintControlType",
                                        ComparisonOperator.Eq,
                                        CDRConstraintControlEnum.ACDRConstraintControlEnum_CM_Applicants));

                                        dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                                        "Constraint.Milestone.ProcessStateKey",
                                        ComparisonOperator.Eq,
                                        license.ProcessState.ProcessStateKey));

                                        result = objConstraint.Load(dbOperativeCollection);
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            // Prohibit hides the applicant grid completely, while
                                            // Restrict leaves it visible but disabled.
                                            if (objConstraint.Setting == CDRConstraintsEnum.ACDRConstraintsEnum_CM_Prohibit)
                                            {
                                                grid.Visible = false;
                                            }
                                            else if (objConstraint.Setting == CDRConstraintsEnum.ACDRConstraintsEnum_CM_Restrict)
                                            {
                                                grid.Enabled = false;
                                            }
                                        }

                                        // Both the filter list and the constraint are cleared, so
                                        // the second load filters only on the licensee control
                                        // type and the same milestone.
                                        dbOperativeCollection.Clear();
                                        objConstraint.Clear();

                                        dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                                        "Constraint.ConstraintControlType",
                                        ComparisonOperator.Eq,
                                        CDRConstraintControlEnum.ACDRConstraintControlEnum_CM_Licensee));

                                        dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                                        "Constraint.Milestone.ProcessStateKey",
                                        ComparisonOperator.Eq,
                                        license.ProcessState.ProcessStateKey));

                                        result = objConstraint.Load(dbOperativeCollection);
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            Grid gApplicants = FindControl<Grid>("gApplicants");
                                            if (gApplicants != null)
                                            {
                                                // Under both Prohibit and Restrict the grid is
                                                // rebound to the additional contacts only.
                                                if (objConstraint.Setting == CDRConstraintsEnum.ACDRConstraintsEnum_CM_Prohibit)
                                                {
                                                    gApplicants.Bind = "LicenseApplication.AdditionalContacts";
                                                }
                                                else if (objConstraint.Setting == CDRConstraintsEnum.ACDRConstraintsEnum_CM_Restrict)
                                                {
                                                    gApplicants.Bind = "LicenseApplication.AdditionalContacts";
                                                }
                                            }

                                            UserControlContainer ucLicenseContact = (UserControlContainer)FindControl(GetDecoratedName("UccLicenseContact"));
                                            if (ucLicenseContact != null)
                                            {
                                                if (objConstraint.Setting == CDRConstraintsEnum.ACDRConstraintsEnum_CM_Prohibit)
                                                {
                                                    // Prohibit keeps the existing licensee container
                                                    // unchanged, because ChangeContainerChild is
                                                    // skipped.
                                                    bCbLicansee = false;
                                                }
                                                else if (objConstraint.Setting == CDRConstraintsEnum.ACDRConstraintsEnum_CM_Restrict)
                                                {
                                                    // Restrict shows the licensee through
                                                    // ContactInfoApplet instead of the editable contact
                                                    // control. The applicant grid is moved to a fixed
                                                    // absolute position below it.
                                                    sMoniker = "Welririx.Resources.ContactInfoApplet";
                                                    Grid agrid = (Grid)FindControl(GetDecoratedName("gApplicants"));
                                                    agrid.Attributes.Add("style", "LEFT: 0px;TOP: 460px;POSITION: absolute;");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (bCbLicansee)
                        {
                            // Puts the chosen applet into UccLicenseContact, bound to the
                            // licensee's contact key.
                            result = ChangeContainerChild(
                                "UccLicenseContact",
                                null,
                                sMoniker,
                                sBind,
                                false,
                                // async
                                true,
                                // IsLicensed
                                false);
                        }

                        // Only on billing licenses: the responsible account holder grid column and
                        // checkbox are shown or hidden according to the license's application
                        // type. This uses the grid found above.
                        if (HasCDRBillingLicense)
                        {
                            // Set visibility for Responsible Account Holder checkbox for Grid in flow 2
                            result += ShowHideRespAccountHolderGridColumn(grid.State, ((ICommonApplication)license).CommonApplicationType, Texts.SELECT, RespAcctHolderGridColumnId);
                            // Set visibility and enable/disable for Responsible Account Holder checkbox in flow 3
                            result += SetRespAccountHolderCheckBoxProperties(((ICommonApplication)license).CommonApplicationType, "cbRespAccountHolder");
                        }

                        result += Page.AddCommand(
                            new Welririx.UI.Web.Controls.CmdRemoveDropDownSelection(
                                GetDecoratedName("ddbApplicantType")));
                    }
                }
                else if (sCurrentPageUrl.CompareTo("LicenseApplicantEdit.aspx") == 0
                    || sCurrentPageUrl.CompareTo("LicenseChangeMultiApplicant.aspx") == 0)
                {
                    ILicenseApplication license = CompList.GetById<ILicenseApplication>(m_APLIC);

                    string sMoniker = "";
                    string sBind = "";
                    ILicenseContact objContactCur = (ILicenseContact)CompList.GetByID(m_APPL);
                    if (objContactCur != null)
                    {
                        // add the AppletSwipe
                        sMoniker = "Welririx.Resources.ContactControlApplet";
                        sBind = "LicenseContact.Contact.ContactKey";

                        // Any existing contact control applet with the same bind is removed first,
                        // so only one copy stays under the container.
                        DeleteChildApplet(sMoniker, sBind);

                        // Add or change ContactControlApplet
                        result = AddChildAppletEx(
                            null,
                            sMoniker,
                            "uccLicenseContactSwap",
                            sBind,
                            true,
                            // async
                            false);
                        // IsLicensed			

                        this.SaveStateValue("CurrentSwap", (objContactCur).ContactType);
                        if (result.IsSuccess)
                        {
                            // Tells the new child applet whether the contact is licensed.
                            OnSelectApplicantType();
                        }

                        IsClean = false;
                        // On the multi-license page, Add becomes the default change type. It is
                        // also saved to state, so OnSelectChangeType has an old value to compare
                        // against.
                        if (sCurrentPageUrl == "LicenseChangeMultiApplicant.aspx")
                        {
                            DropDownBox ddbChangeType = (DropDownBox)FindControl("ddbChangeType");
                            if (ddbChangeType != null)
                            {
                                ddbChangeType.DefaultValue = "Add";
                                SaveStateValue("ChangeType", "Add");
                            }

                            result += SetRespAccountHolderCheckBoxProperties(objContactCur.CommonApplication.CommonApplicationType, "cbRespAccountHolder");
                        }
                        else if (license != null)
                        {
                            // On the single edit page the contact is attached to the loaded
                            // license, and the checkbox settings follow that license's type.
                            objContactCur.LicenseApplication = license;
                            result = SetRespAccountHolderCheckBoxProperties(license.CommonApplicationType, "cbRespAccountHolder");
                        }

                        result += Page.AddCommand(
                            new Welririx.UI.Web.Controls.CmdRemoveDropDownSelection(
                                GetDecoratedName("ddbApplicantType")));
                    }
                }
                else if (sCurrentPageUrl.CompareTo("LicensePrimaryChkBillAcctChng.aspx") == 0 && !TransferRequiresApproval())
                {
                    GroupBox objGB = (GroupBox)FindControl("gbSupApproval");
                    if (objGB != null)
                    {
                        objGB.Visible = false;
                        EditBox objTxt = (EditBox)FindControl("ebsupusername");
                        if (objTxt != null)
                        {
                            objTxt.Visible = false;
                            objTxt.Required = false;
                            objTxt.Enabled = false;
                        }
                        EditBox objPassTxt = (EditBox)FindControl("ebSupPassword");
                        if (objPassTxt != null)
                        {
                            objPassTxt.Visible = false;
                            objPassTxt.Enabled = false;
                        }
                    }

                    GroupBox gbComments = (GroupBox)FindControl("gbComments");
                    if (gbComments != null)
                    {
                        // The comments group is moved to where the hidden supervisor group sat.
                        gbComments.Style["Top"] = objGB.Style["Top"];
                        gbComments.Style["Left"] = objGB.Style["Left"];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Entry for adding or editing one applicant. Its arguments match those that
        /// OnApplicantRowAdd and OnApplicantRowChange pass to CallChildApplet. With applicantKey
        /// above 1 the stored contact is loaded. Otherwise, for example with the 1 passed by
        /// OnApplicantRowAdd, the license is loaded and a new individual contact is attached to it.
        /// The edit page then opens through the two-argument overload.
        /// </summary>
        public Result InitView(bool modal, int licenseKey, int applicantKey)
        {
            Result result = Result.Success;

            // Set first, so CloseModalOrView later closes this view as a modal.
            IsModal = modal;

            ILicenseContact objContactCur = (ILicenseContact)CompList.GetByID(m_APPL);
            ILicenseApplication application = (ILicenseApplication)CompList.GetByID(m_APLIC);
            if (objContactCur != null && application != null)
            {
                if (applicantKey > 1)
                {
                    objContactCur.ApplicantKey = applicantKey;
                    result = objContactCur.LoadByKey();
                }
                else
                {
                    application.LicenseKey = licenseKey;
                    result = application.LoadByKey();

                    objContactCur.LicenseApplication = application;
                    objContactCur.ContactType = OtherContactType.ContactOnlyIndividual;
                }
            }

            if (result.IsSuccess)
            {
                // Runs only when the load above succeeded, or when the contact or application
                // component was missing and nothing was loaded.
                result = InitView(licenseKey, "LicenseApplicantEdit.aspx");
            }
            return result;
        }

        /// <summary>
        /// Loads the license given by objKey, which must be a boxed int, and opens one of two
        /// pages. LicenseApplicantEdit.aspx opens as an 800 by 636 modal; any other value opens
        /// LicenseChangeApplicants.aspx as a normal window. The page name is pushed for
        /// InitialLoad, the mode becomes Single and the primary applicant is stored as the
        /// licensee.
        /// </summary>
        public Result InitView(object objKey, string page)
        {
            Result retVal = Result.Success;
            try
            {
                ILicenseApplication objAppl = (ILicenseApplication)CompList.GetByID(m_APLIC);
                ILicenseContact objContact = (ILicenseContact)CompList.GetByID(m_APPL);

                objAppl.LicenseKey = (int)objKey;
                // On failure the else branch throws the description, and the catch shows it in an
                // error box while the failed result is still returned.
                retVal = objAppl.LoadByKey();

                if (retVal.IsSuccess)
                {
                    string strTitle;
                    if (page == "LicenseApplicantEdit.aspx")
                    {
                        strTitle = "License Applicant";

                        if (retVal.IsSuccess && (strTitle != null) && (strTitle.Length > 0))
                        {
                            retVal = OpenModalWindow(PagePath + "/LicenseApplicantEdit.aspx", 800, 636, strTitle);
                        }

                        AddCurrentPage("LicenseApplicantEdit.aspx");
                    }
                    else
                    {
                        retVal = OpenWindow(PagePath + "/LicenseChangeApplicants.aspx", 800, 636);

                        AddCurrentPage("LicenseChangeApplicants.aspx");
                    }

                    // Single mode makes OnLicApplicantEditSave run the one-license path.
                    SaveStateValue("ChangeMode", "Single");

                    ICommonApplicant objLicensee = null;
                    // This result is not checked. A license without a primary simply gets no
                    // Licensee entry, and OnLicenseeEditSave and OnApplicantGridReload then do
                    // nothing.
                    objAppl.GetPrimaryApplicant(ref objLicensee);
                    if (objLicensee != null)
                    {
                        CompList.Add(objLicensee, m_LICENSEE);
                    }
                }
                else
                {
                    throw (new Exception(retVal.Description));
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return retVal;
        }

        /// <summary>
        /// Multi-license entry. oKeys holds the license keys to change. It opens
        /// LicenseChangeMultiApplicant.aspx, prepares the edited contact as a new non-licensee
        /// individual, and saves the keys under MultiKeys in Multiple mode, which
        /// UpdateMultipleApplications and RemoveDisplayOnlyApplications read later.
        /// </summary>
        public Result InitView(ArrayList oKeys)
        {
            Result retVal = Result.Success;

            retVal = OpenWindow(PagePath + "/LicenseChangeMultiApplicant.aspx", 800, 636);

            ILicenseContact objContactCur = (ILicenseContact)CompList.GetByID(m_APPL);
            if (objContactCur != null)
            {
                objContactCur.ContactType = OtherContactType.ContactOnlyIndividual;
                SaveStateValue("CurrentSwap", "AddContact");

                objContactCur.IsLicensee = false;
                // Sets the responsible account holder option on the contact's license type to
                // None.
                objContactCur.LicenseApplication.LicenseType.RespAccountHolder = CDRRespAccountHolder.ACDRRespAccountHolder_CM_None;
            }

            AddCurrentPage("LicenseChangeMultiApplicant.aspx");
            SaveStateValue("MultiKeys", oKeys);
            SaveStateValue("ChangeMode", "Multiple");

            return retVal;
        }

        /// <summary>
        /// Closes according to IsModal: a modal view for the path set up by InitView(bool, int,
        /// int), otherwise the plain view.
        /// </summary>
        protected Result CloseModalOrView()
        {
            Result result = Result.Success;

            if (IsModal)
            {
                result = CloseModalView();
            }
            else
            {
                result = CloseView();
            }

            return result;
        }


        /// <summary>
        /// Sets IsLicensed on the contact control child to true only when the contact type is
        /// Licensed, and false for every other type. If either the child or the contact is missing,
        /// nothing happens and Success is returned.
        /// </summary>
        public Result OnSelectApplicantType()
        {
            Result result = Result.Success;
            bool isLicensed = false;

            ILicenseContact objContactCur = (ILicenseContact)CompList.GetByID(m_APPL);
            VisualDelegate dlgt = FindChild("Welririx.Resources.ContactControlApplet");
            if (dlgt != null && objContactCur != null)
            {
                if (objContactCur.ContactType == OtherContactType.Licensed)
                    isLicensed = true;

                SetDelegateProperty(dlgt, "IsLicensed", isLicensed);
            }
            return result;
        }

        /// <summary>
        /// Before continuing, copies the primary key chosen in the contact control child into the
        /// component property it is bound to, LicenseContact.Contact.ContactKey. Only the first
        /// child matching both moniker and bind is used. Errors go to an error box while the result
        /// stays Success.
        /// </summary>
        protected override Result CheckContinue()
        {
            Result result = Result.Success;

            string sMoniker = "";
            string sBind = "";
            try
            {
                ILicenseContact objContactCur = (ILicenseContact)CompList.GetByID(m_APPL);
                if (objContactCur != null)
                {
                    //  add the AppletSwipe
                    sMoniker = "Welririx.Resources.ContactControlApplet";
                    sBind = "LicenseContact.Contact.ContactKey";

                    if (ChildDelegates.Count > 0)
                    {
                        foreach (VisualDelegate objDlgt in ChildDelegates)
                        {
                            if (objDlgt != null && objDlgt.Moniker.CompareTo(sMoniker) == 0 && objDlgt.Bind.CompareTo(sBind) == 0)
                            {
                                GetDelegateProperty(objDlgt, "PrimaryKey");
                                if (objDlgt.Bind != null && objDlgt.Bind.Length > 0)
                                {
                                    SetComponentProperty(objDlgt.Bind, GetDelegateProperty(objDlgt, "PrimaryKey"));
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Closes the view, passing false.
        /// </summary>
        public Result OnApplicantModalClose()
        {
            return CloseView(false);
        }

        public void OnApplicantCancel()
        {
        }

        /// <summary>
        /// Handles a grid delete. Only the first deleted key is examined. Deleting the licensee is
        /// refused with warning 2290980 and the grid is refreshed so the row comes back. Any other
        /// contact goes to DeleteApplicants.
        /// </summary>
        public Result OnDeleteApplicant()
        {
            Result result = Result.Success;

            ILicenseApplication license = CompList.GetById<ILicenseApplication>(m_APLIC);
            GridState gstest = GetControlValContaining<GridState>("gApplicants");

            if (gstest != null)
            {
                if (gstest.DeletedKeys.Count > 0)
                {
                    ILicenseContact deletedContact = null;

                    // If the key is not found in LicenseContacts, deletedContact stays null and no
                    // delete happens.
                    result = license.LicenseContacts.FindByKey(gstest.DeletedKeys[0], ref deletedContact);
                    if (result.IsSuccess && deletedContact != null)
                    {
                        if (deletedContact.IsLicensee)
                        {
                            result = new Result(2290980, ResultSeverity.Warning, "No Licensee");
                            gstest.Refresh(true);
                        }
                        else
                        {
                            result = DeleteApplicants(license.LicenseContacts, "gApplicants");
                        }
                    }
                }
            }

            // Any failure or warning, including the licensee refusal, is shown as a message built
            // by GetValidationMessage.
            if (!result.IsSuccess || result.Severity == ResultSeverity.Warning)
                result = OpenMessageBox(GetValidationMessage(license as ICommonApplication, result));

            return result;
        }

        /// <summary>
        /// Cancel on the change-applicants window. The component list and navigation stack are
        /// emptied before closing, so nothing carries over to the next open.
        /// </summary>
        public void OnTradeChangeApplicantsCancel()
        {
            #region
            CompList.Clear();

            Stack mPgNav = GetStateValue<Stack>(m_PAGENAV);
            if (mPgNav != null)
            {
                mPgNav.Clear();
            }
            #endregion

            CloseView();
        }

        /// <summary>
        /// Reload callback that OnApplicantRowAdd and OnApplicantRowChange pass to CallChildApplet.
        /// It reloads the license and the licensee, adding the two results together, and refreshes
        /// the applicant grid. If the grid state, license or licensee is missing, nothing is
        /// reloaded.
        /// </summary>
        public Result OnApplicantGridReload(params object[] keys)
        {
            Result result = Result.Success;

            ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_APLIC);
            ILicenseContact license_contact = CompList.GetById<ILicenseContact>(m_LICENSEE);
            GridState gsApplicants = (GridState)GetControlValueContaining("gApplicants");

            if (gsApplicants != null && license != null && license_contact != null)
            {
                result = license.LoadByKey();
                result += license_contact.LoadByKey();

                gsApplicants.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Save on the multi-license page. The drop-down picks the action: Add and Remove make the
        /// contact non-primary, Replace makes it primary, and any other value leaves the action as
        /// Change. The shared failed-applications collection is made to exist and is emptied, so
        /// only this run's failures are reported.
        /// </summary>
        public Result OnChangeMultipleApplicants()
        {
            Result result = Result.Success;

            ICommonApplicant objAppl = CompList.GetById<ICommonApplicant>(m_APPL);
            ArrayList oApplications = GetStateValue<ArrayList>("MultiKeys");

            this.ApplicantChangeAction = CDRApplicantChangeAction.Change;

            switch (GetControlValue<string>("ddbChangeType"))
            {
                case "Add":
                    this.ApplicantChangeAction = CDRApplicantChangeAction.Add;
                    objAppl.IsPrimary = false;
                    break;

                case "Remove":
                    this.ApplicantChangeAction = CDRApplicantChangeAction.Remove;
                    objAppl.IsPrimary = false;
                    break;

                case "Replace":
                    this.ApplicantChangeAction = CDRApplicantChangeAction.Replace;
                    objAppl.IsPrimary = true;
                    break;
            }

            ILicenseApplicationCollection failedApplications = CompList.GetById<ILicenseApplicationCollection>("FailedApplications");
            if (failedApplications == null)
            {
                failedApplications = NewComponent<ILicenseApplicationCollection>();
                CompList.Add(failedApplications, "FailedApplications");
            }

            failedApplications.Clear();

            result = OnLicApplicantEditSave();

            return result;
        }

        /// <summary>
        /// Save when the licensee itself is edited. The contact control child is removed, the
        /// children are validated, and the licensee's data is copied into the edited contact. The
        /// contact is flagged so it is written even when unchanged. The normal save path then runs.
        /// </summary>
        public Result OnLicenseeEditSave()
        {
            Result result = Result.Success;

            string sVisualMoniker = "Welririx.Resources.ContactControlApplet";
            string sBind = "LicenseContact.Contact.ContactKey";
            DeleteChildApplet(sVisualMoniker, sBind);

            ICommonApplication license = CompList.GetById<ICommonApplication>(m_APLIC);
            ILicenseContact licensee = CompList.GetById<ILicenseContact>(m_LICENSEE);
            ILicenseContact license_contact = CompList.GetById<ILicenseContact>(m_APPL);

            result = ValidateChildApplets();

            if (result.IsSuccess && license != null && licensee != null && license_contact != null)
            {
                ICommonApplicant oldLicensee = null;

                result = license.GetPrimaryApplicant(ref oldLicensee);

                if (result.IsSuccess && oldLicensee != null)
                {
                    // Copies the licensee into the edited contact component, so the save below
                    // works on the licensee's values.
                    license_contact.CopyFrom(licensee);
                    license_contact.BatchFlags |= ComponentBatchFlags.UpdateEvenIfClean;

                    if (oldLicensee.Contact.ContactKey != licensee.Contact.ContactKey && licensee.IsRespAccountHolder)
                    {
                        // A different contact that holds the responsible account gets ApplicantKey
                        // 1, the value the code uses for a contact not yet stored. It is then
                        // saved as an added link instead of overwriting the old primary's record.
                        license_contact.ApplicantKey = 1;
                    }
                }

                if (result.IsSuccess)
                    result = OnLicApplicantEditSave();
            }

            return result;
        }

        /// <summary>
        /// Common save entry. Page validation, saving ChangeType and contact validation all come
        /// first. Only a result with exactly Success severity continues, so warnings also stop the
        /// save. ChangeMode then picks the single-license path or
        /// ChangeApplicantInfoForApplications; an unset mode does nothing.
        /// </summary>
        public Result OnLicApplicantEditSave()
        {
            Result result = Result.Success;

            if (ValidatePageControls())
            {
                string ChangeType = (string)GetControlValue("ddbChangeType");
                if (ChangeType != null)
                {
                    SaveStateValue("ChangeType", ChangeType);
                }

                result = CallContactOnClose();

                if (result.IsSuccess && result.Severity == ResultSeverity.Success)
                {
                    try
                    {
                        string mode = (string)GetStateValue("ChangeMode");

                        if (mode != null)
                        {
                            if (mode.CompareTo("Single") == 0)
                            {
                                // A confirmation pop-up in CheckBeforeAddOrUpdate returns code
                                // 2290971. The save then waits for the pop-up's handlers instead
                                // of writing now.
                                result = CheckBeforeAddOrUpdate();

                                if (result.IsSuccess)
                                {
                                    SaveStateValue("Finish", false);

                                    if (HasCDRBillingLicense)
                                    {
                                        if (result.Code != 2290971L)
                                        {
                                            result = AddOrUpdateApplicantInfo();

                                            if (result.IsSuccess)
                                            {
                                                result = CloseModalOrView();
                                            }
                                        }
                                        // else the user has been prompted so don't do anything here because code will come back with the
                                        // call to ForceBillingAccountTransfer.aspx so we can call AddOrUpdateApplicantInfo then to finish off the
                                        // BillingAccount transfer by calling ProcessBillingAccountTransfer on the license.  This is only done if
                                        // the license HasCDRBillingLicense
                                    }
                                    else
                                    {
                                        // Single applicant change may result in a change in the Billing Account being
                                        // associated with the application, if this is the case then this is handled
                                        // in AddOrUpdateApplicantInfo().  However if the applicant is being changed and
                                        // the license does not HasCDRBillingLicense then the information must be added/updated AFTER
                                        // the information has been inserted into the contact link information otherwise changing the
                                        // applicant will fail authentication.
                                        result = AddOrUpdateApplicantInfo();

                                        if (result.IsSuccess)
                                        {
                                            result = CloseModalOrView();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                result = ChangeApplicantInfoForApplications();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        OpenErrorBox(e);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Saves the applicant and closes through CloseModalOrView. The isModal argument is not
        /// read; the stored IsModal flag decides how the view closes.
        /// </summary>
        public Result OnCloseAndReload(bool isModal)
        {
            Result result = Result.Success;

            result = AddOrUpdateApplicantInfo();

            if (result.IsSuccess)
            {
                result = CloseModalOrView();
            }

            return result;
        }

        #region

        /// <summary>
        /// Called before AddOrUpdate is called.  This is basically a continuation of the 
        /// AddOrUpdate method but has been seperated out to allow for addition checks that
        /// would prevent the addition or update of the applicant.
        /// 
        /// This was put in place for Billing Account transfer associated to applications
        /// where if the primary applicant was changed it would be possible to define a new 
        /// Billing Account in a narrow (moveLeft) applet and cause all the functionality
        /// to use this new Billing Account until application insert or maybe a refresh of 
        /// the page.  This serves to allow a check to be put in place that will prevent
        /// the page giving the user this check.
        /// </summary>
        /// <returns></returns>
        protected override Result CheckBeforeAddOrUpdate()
        {
            Result result = Result.Success;

            ICommonApplicant oLicContact = CompList.GetById<ICommonApplicant>(m_APPL);
            ICommonApplication license = CompList.GetById<ICommonApplication>(m_APLIC);

            // Cleared on every call, so a URL left from an earlier check cannot open a pop-up
            // again.
            this._ChangeApplicantURL = "";

            this.ApplicantChangeAction = ((int)oLicContact.PrimaryKey > 1) ? CDRApplicantChangeAction.Replace : CDRApplicantChangeAction.Add;

            if (ValidatePageControls())
            {
                result = ValidateChildApplets();
                if (!result.IsSuccess || result.Severity == ResultSeverity.Error)
                {
                    // Child applet validation failures are reported with the same 2290971 code
                    // that the pop-ups use, so the save stops the same way.
                    return new Result(2290971L, ResultSeverity.Error, "ValidateChildApplet failed");
                }

                // The license is reloaded so the applicant validation compares against stored
                // data.
                if (result.IsSuccess)
                    result = license.LoadByKey();

                if (result.IsSuccess)
                    result = CDRUtils.ValidateApplicants(license, license.CommonApplicationType, oLicContact, ApplicantChangeAction);

                if (result.IsSuccess)
                {
                    string outputWindowTitle = string.Empty;

                    switch (result.Code)
                    {
                        case 2290981:
                            // The last segment of PagePath is replaced by the common applet
                            // folder. For example, a PagePath of Web/License gives
                            // Web/CDRCommonApplet/ChangeApplicantCheck.aspx.
                            this._ChangeApplicantURL = Regex.Replace(PagePath, "([^/]+)$", "CDRCommonApplet/ChangeApplicantCheck.aspx");
                            outputWindowTitle = GetConfirmApplicantChangeWindowTitle(2290981);
                            break;

                        case 2290982L:
                            this._ChangeApplicantURL = Regex.Replace(PagePath, "([^/]+)$", "CDRCommonApplet/RespAccountHolderCheck.aspx");
                            outputWindowTitle = GetConfirmApplicantChangeWindowTitle(2290982);
                            break;

                        // Code 2290983 opens the local primary check page only for a billing
                        // license where the contact holds the responsible account. Otherwise the
                        // code is reset to Success and no prompt appears.
                        case 2290983L:
                            // Just in case a multiple license CDRUtils.ValidateApplicants is used elsewhere you should check if the license
                            // HasCDRBillingLicense and if so ensure you only popup this check when the contact is set to IsRespAccountHolder.
                            if (this.HasCDRBillingLicense && oLicContact.IsRespAccountHolder)
                            {
                                this._ChangeApplicantURL = PagePath + "/LicensePrimaryCheck.aspx";
                                outputWindowTitle = GetConfirmApplicantChangeWindowTitle(2290983);
                            }
                            else
                            {
                                result = Result.Success;
                            }
                            break;

                        // On a billing license, code 2290988 opens the account change options page
                        // and turns a successful open into the 2290971 prompt code. Without
                        // billing it is treated as Success.
                        case 2290988L:
                            if (this.HasCDRBillingLicense)
                            {
                                result = ChangeAccount();
                                if (result.IsSuccess)
                                {
                                    result = new Result(2290971L, ResultSeverity.Error, "Prompt User");
                                }
                            }
                            else
                            {
                                result = Result.Success;
                            }
                            break;

                        // Any other success code is treated as plain Success, so callers never see
                        // it as a signal.
                        default:
                            result = Result.Success;
                            break;
                    }

                    //	Pop-up a window
                    if (_ChangeApplicantURL.Length > 0)
                    {
                        // The pop-up page is pushed, so InitialLoad for that page finds it on top
                        // of the stack.
                        AddCurrentPage(_ChangeApplicantURL);
                        result = OpenModalWindow(_ChangeApplicantURL, 600, 236, outputWindowTitle);
                        if (result.IsSuccess)
                        {
                            result = new Result(2290971L, ResultSeverity.Error, "Prompt User");
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Loads a localised message by resource id and shows it only when the text is non-empty.
        /// The load result is returned even when nothing was shown.
        /// </summary>
        private Result DisplayMessage(string sMsgID)
        {
            Result result = Result.Success;
            string txtMsg = null;

            if (ServerApplication.Strings != null)
            {
                result = ServerApplication.Strings.LoadLocalString(ref txtMsg, this, sMsgID);
            }

            if (result.IsSuccess &&
                (txtMsg != null) && (txtMsg.Length > 0))
            {
                OpenMessageBox(txtMsg);
            }

            return result;
        }

        /// <summary>
        /// Grid row add. It opens this same applet type as a child with OnApplicantGridReload as
        /// the callback, then passes modal true, the license key and an applicant key of 1, which
        /// the InitView with those arguments treats as a new contact.
        /// </summary>
        public Result OnApplicantRowAdd()
        {
            Result result = Result.Success;
            try
            {
                ILicenseApplication objApp = CompList.GetById<ILicenseApplication>(m_APLIC);

                if (objApp != null)
                {
                    result = CallChildApplet(
                      "Welririx.CDR.BusinessLicense.LicenseChangeApplicantsApplet",
                      new EventDelegate(OnApplicantGridReload),
                      true,
                      objApp.LicenseKey,
                      /* 1 is the default ContactK <= 1 value for new ILicenseContact */1);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Grid row change. key must be a boxed int. The contact is loaded from it only when the
        /// application is already loaded. The child applet then receives the contact's own license
        /// key and applicant key, and OnApplicantGridReload is called back when it closes.
        /// </summary>
        public Result OnApplicantRowChange(object key)
        {
            Result result = Result.Success;
            try
            {
                ILicenseApplication objApp = (ILicenseApplication)CompList.GetByID(m_APLIC);
                ILicenseContact objAppl = (ILicenseContact)CompList.GetByID(m_APPL);

                if (objAppl != null && objApp != null)
                {
                    if (objApp.IsLoaded)
                    {
                        objAppl.ApplicantKey = (int)key;
                        result = objAppl.LoadByKey();
                    }

                    if (result.IsSuccess)
                    {
                        result = CallChildApplet(
                            "Welririx.CDR.BusinessLicense.LicenseChangeApplicantsApplet",
                            new EventDelegate(OnApplicantGridReload),
                            true,
                            objAppl.LicenseApplication.LicenseKey,
                            objAppl.ApplicantKey);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Pushes a page name. Before SetDefaultValues has stored a stack, this does nothing.
        /// </summary>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            Stack mPgNav = (Stack)GetStateValue(m_PAGENAV);
            if (mPgNav != null)
            {
                mPgNav.Push(sCurrentPageUrl);
            }
        }

        /// <summary>
        /// Returns the most recently pushed page without popping it, or "" when there is no stack
        /// or it is empty.
        /// </summary>
        private string GetCurrentPage()
        {
            string sUrl = "";
            Stack mPgNav = (Stack)GetStateValue(m_PAGENAV);
            if (mPgNav != null && mPgNav.Count > 0)
            {
                sUrl = (string)(mPgNav.Peek());
            }
            return sUrl;
        }

        /// <summary>
        /// Validates the edited contact only when it exists in the component list. Without it, the
        /// method returns Success.
        /// </summary>
        private Result CallContactOnClose()
        {
            Result result = Result.Success;

            ILicenseContact objAppl = (ILicenseContact)CompList.GetByID(m_APPL);
            if (objAppl != null)
            {
                result += ValidateContact();
            }

            return result;
        }

        /// <summary>
        /// Loads the contact selected in the applicant grid into the edited contact component, but
        /// only for keys above 1. With no selection it shows a prompt and returns NoDataFound.
        /// </summary>
        private Result GetApplicantDataFromGrid()
        {
            Result result = Result.Success;

            GridState state = GetControlValue("gApplicants") as GridState;

            if (state != null && state.SelectedKey != null)
            {
                int applicantK = 0;
                applicantK = (int)state.SelectedKey;

                ILicenseContact objAppl = (ILicenseContact)CompList.GetByID(m_APPL);
                if (objAppl != null && applicantK > 1)
                {
                    objAppl.ApplicantKey = applicantK;
                    result = objAppl.LoadByKey();
                }
            }
            else
            {
                OpenMessageBox("Select a row from the grid.");
                result = Result.NoDataFound;
            }
            return result;
        }

        /// <summary>
        /// Deletes the contact for the first deleted grid key. Only keys above 1 are looked up. The
        /// record is deleted first, and it is removed from the in-memory collection only when that
        /// delete succeeds.
        /// </summary>
        private Result DeleteApplicantDataFromGrid()
        {
            Result result = Result.Success;

            GridState state = GetControlValue("gApplicants") as GridState;

            if (state != null && state.DeletedKeys != null)
            {
                int applicantK = 0;
                applicantK = (int)state.DeletedKeys[0];

                if (applicantK > 1)
                {
                    ILicenseApplication objAppl = (ILicenseApplication)CompList.GetByID(m_APLIC);
                    if (objAppl != null)
                    {
                        foreach (ILicenseContact objLicContact in objAppl.LicenseContacts)
                        {
                            if (objLicContact.ApplicantKey == applicantK)
                            {
                                result = objLicContact.DeleteLicenseContact();

                                if (!result.IsSuccess)
                                    break;

                                objAppl.LicenseContacts.Remove(objLicContact);
                                // The loop stops right after Remove, so enumeration never
                                // continues over the changed collection.
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                OpenMessageBox("Select a row from the grid.");
                result = Result.NoDataFound;
            }
            return result;
        }

        /// <summary>
        /// The result is inverted compared with its name: Success means a duplicate was found, and
        /// NoDataFound means none was. A duplicate has the same contact key, which must be above 1,
        /// and the same trimmed capacity code. For example, contact 40 with capacity OWN matches an
        /// existing link for contact 40 with capacity "OWN ".
        /// </summary>
        private Result CheckForDuplicates(ILicenseContact objCur, string sMode)
        {
            Result result = Result.NoDataFound;
            ILicenseApplication objAppl = (ILicenseApplication)CompList.GetByID(m_APLIC);
            if (objAppl != null)
            {
                foreach (ILicenseContact objTmp in objAppl.LicenseContacts)
                {
                    if (sMode == "Add")
                    {
                        string capacity = ((IComponentCode)objCur.Capacity).Code.Trim();
                        string otherContactCapacity = ((IComponentCode)objTmp.Capacity).Code.Trim();

                        if (objCur.Contact.ContactKey > 1 && capacity == otherContactCapacity
                            && objCur.Contact.ContactKey == objTmp.Contact.ContactKey)
                        {
                            result = Result.Success;
                            break;
                        }
                    }
                    else
                    {
                        string capacity = ((IComponentCode)objCur.Capacity).Code.Trim();
                        string otherContactCapacity = ((IComponentCode)objTmp.Capacity).Code.Trim();

                        if (objCur.Contact.ContactKey > 1 && capacity == otherContactCapacity
                            && objCur.Contact.ContactKey == objTmp.Contact.ContactKey
                            && objCur.ApplicantKey != objTmp.ApplicantKey)
                        {
                            result = Result.Success;
                            break;
                        }
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Matching delegates are gathered first and removed in a second loop, so ChildDelegates is
        /// not changed while it is being enumerated. Every match is removed, not just the first.
        /// </summary>
        private Result DeleteChildApplet(string sMoniker, string sBind)
        {
            Result result = Result.Success;

            VisualDelegateCollection objDlgtColl = new VisualDelegateCollection();

            // Find child delegates
            foreach (VisualDelegate objDlgt in ChildDelegates)
            {
                if (objDlgt != null && objDlgt.Moniker.CompareTo(sMoniker) == 0 && objDlgt.Bind.CompareTo(sBind) == 0)
                {
                    objDlgtColl.Add(objDlgt);
                }
            }

            // Remove child delegates
            foreach (VisualDelegate objDlgt in objDlgtColl)
            {
                RemoveChild(objDlgt.AppletID);
            }

            return result;
        }

        /// <summary>
        /// Multi-license save once validation has passed. It works from the MultiKeys list and the
        /// shared failed-applications collection. The failure list is shown when it is not empty;
        /// otherwise the view closes with Save. The Change action does nothing.
        /// </summary>
        private Result ChangeApplicantInfoForApplications()
        {
            Result result = Result.Success;

            ICommonApplicant objLicContact = (ICommonApplicant)CompList.GetByID(m_APPL);
            ILicenseApplicationCollection failedApplications = CompList.GetById<ILicenseApplicationCollection>("FailedApplications");

            if (objLicContact != null && failedApplications != null)
            {
                ArrayList oApplications = GetStateValue<ArrayList>("MultiKeys");
                switch (base.ApplicantChangeAction)
                {
                    case CDRApplicantChangeAction.Add:
                    case CDRApplicantChangeAction.Replace:
                        // the code assigned as a result of the result being success
                        // changes the behaviour when updating the applications.
                        // make sure result success contains the value you want
                        // by default it is Result.NoDataFound which is suitable
                        // for Change and Replace but not for add.
                        result = IsApprovalNeeded<ILicenseApplication>(objLicContact, oApplications, base.ApplicantChangeAction);

                        if (!result.IsSuccess)
                            break;

                        // This code means account input is needed first, so the options page opens
                        // and no application is updated yet.
                        if (result.Code == 2290971L)
                        {
                            result = ChangeAccount();
                        }
                        else
                        {
                            result = UpdateMultipleApplications(failedApplications);

                            if (failedApplications.Count > 0)
                            {
                                result = ShowFailedApplications();
                            }
                            else
                            {
                                CloseView(true, "Save");
                            }
                        }
                        break;

                    case CDRApplicantChangeAction.Remove:
                        // Remove goes through the base helper, which records failures in the same
                        // collection.
                        result = RemoveApplicants<ILicenseApplication>(objLicContact, oApplications, failedApplications);

                        if (failedApplications.Count > 0)
                        {
                            result = ShowFailedApplications();
                        }
                        else
                        {
                            CloseView(true, "Save");
                        }
                        break;

                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Drops license keys whose current milestone has a Restrict or Prohibit applicants
        /// constraint, and lists their license numbers in one message. Each key is loaded into the
        /// shared application component, which replaces its contents. The returned result is that
        /// of the last load or constraint query.
        /// </summary>
        private Result RemoveDisplayOnlyApplications(ref ArrayList oApplications)
        {
            Result result = Result.Success;
            ArrayList oExistingApplications = new ArrayList();

            string impactedLicenses = "";

            for (int i = 0; i < oApplications.Count; i++)
            {
                ILicenseApplication application = (ILicenseApplication)CompList.GetByID(m_APLIC);
                if (application != null)
                {
                    application.LicenseKey = Converter.CastToInt(oApplications[i]);
                    result = application.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound && application.ProcessState.ProcessStateKey > 1)
                    {
                        IConstraint objConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Constraint", null, CurrentUser);
                        if (objConstraint != null)
                        {
                            DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();
                            dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                                "Constraint.ConstraintControlType",
                                ComparisonOperator.Eq,
                                CDRConstraintControlEnum.ACDRConstraintControlEnum_CM_Applicants));

                            dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                                "Constraint.Milestone.ProcessStateKey",
                                ComparisonOperator.Eq,
                                application.ProcessState.ProcessStateKey));

                            result = objConstraint.Load(dbOperativeCollection);
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                if (objConstraint.Setting == CDRConstraintsEnum.ACDRConstraintsEnum_CM_Restrict ||
                                    objConstraint.Setting == CDRConstraintsEnum.ACDRConstraintsEnum_CM_Prohibit)
                                {
                                    // Keys are collected here and removed after the loop, so the
                                    // indexed loop over oApplications is not disturbed.
                                    oExistingApplications.Add(application.LicenseKey);
                                    impactedLicenses += application.LicenseNumber;
                                    impactedLicenses += "\n";
                                }
                            }
                        }
                    }
                }
            }

            // ArrayList.Remove compares boxed ints by value. For example, keys 10, 11 and 12 with
            // 11 constrained leave 10 and 12.
            foreach (int existingApplication in oExistingApplications)
            {
                oApplications.Remove(existingApplication);

            }

            if (oExistingApplications.Count > 0)
            {
                OpenMessageBox("Constraints doesn't allow the following license(s) to be updated: \n" + impactedLicenses);
            }

            return result;
        }

        /// <summary>
        /// Reacts to a change of the change-type drop-down. On billing licenses it resets the
        /// primary and responsible flags and shows the responsible checkbox except for Remove. The
        /// detail controls are enabled on the first selection or whenever Replace is entered or
        /// left.
        /// </summary>
        public void OnSelectChangeType()
        {
            string newType = (string)GetControlValue("ddbChangeType");
            string oldType = (string)GetStateValue("ChangeType");

            bool isEnabled = false;

            ICommonApplication license = CompList.GetById<ICommonApplication>(m_APLIC);
            ICommonApplicant applicantObj = CompList.GetById<ICommonApplicant>(m_APPL);

            if (HasCDRBillingLicense)
            {

                switch (GetControlValue<string>("ddbChangeType"))
                {
                    case "Add":
                        applicantObj.IsPrimary = false;
                        applicantObj.IsRespAccountHolder = false;
                        SetControlAttribute(GetDecoratedName("cbRespAccountHolder"), "visible", "true");
                        break;

                    case "Remove":
                        applicantObj.IsPrimary = false;
                        applicantObj.IsRespAccountHolder = false;
                        SetControlAttribute(GetDecoratedName("cbRespAccountHolder"), "visible", "false");
                        break;

                    case "Replace":
                        applicantObj.IsPrimary = true;
                        applicantObj.IsRespAccountHolder = false;
                        SetControlAttribute(GetDecoratedName("cbRespAccountHolder"), "visible", "true");
                        break;
                }

            }

            if (newType != null)
            {
                SaveStateValue("ChangeType", newType);
                // Moving between Add and Remove changes nothing here. For example, Add to Replace
                // clears the fields and enables the controls, while Add to Remove leaves them
                // untouched.
                if (oldType == null || (
                    (oldType.CompareTo("Replace") == 0 && (newType.CompareTo("Add") == 0 || newType.CompareTo("Remove") == 0)) ||
                    (newType.CompareTo("Replace") == 0 && (oldType.CompareTo("Add") == 0 || oldType.CompareTo("Remove") == 0))))
                {
                    // Entering Replace blanks capacity, both dates and the comments. Both branches
                    // enable the controls.
                    if (newType.CompareTo("Replace") == 0)
                    {
                        isEnabled = true;
                        SetControlValue("ebCapacityType", NullDefault.StringDefault);
                        SetControlValue("ebEffectiveDate", NullDefault.DateTimeDefault);
                        SetControlValue("ebExpireDate", NullDefault.DateTimeDefault);
                        SetControlValue("PropOwnerEditComments", NullDefault.StringDefault);
                    }
                    else
                    {
                        isEnabled = true;
                    }

                    EnableControl("ddbLicenseContactType", isEnabled);
                    EnableControl("ebCapacityType", isEnabled);
                    EnableControl("ebEffectiveDate", isEnabled);
                    EnableControl("ebExpireDate", isEnabled);
                    EnableControl("PropOwnerEditComments", isEnabled);
                }
            }
        }

        /// <summary>
        /// Opens the billing account change page in a 650 by 616 modal and then pushes its name for
        /// InitialLoad.
        /// </summary>
        public void OpenChangeBillAccountApproval()
        {
            string sTitle = "Change Associated Account";
            LoadLocalString(ref sTitle, "LicensePrimaryChkBillAcctChngTitle");
            OpenModalWindow(PagePath + "/LicensePrimaryChkBillAcctChng.aspx", 650, 616, sTitle);
            AddCurrentPage("LicensePrimaryChkBillAcctChng.aspx");
        }

        /// <summary>
        /// Returns true only when the page validates, the approval component exists, a non-blank
        /// user name is given, that user loads as a supervisor employee, the typed password
        /// matches, and the user holds the billing account change right. Each failure clears the
        /// flag and sets a field message or shows an error box.
        /// </summary>
        private bool HasBillingAccountChangeBeenApproved()
        {

            bool bResult = true;
            Result result = Result.Success;
            ISupervisorApproval objApprover = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

            if (ValidatePageControls())
            {
                if (objApprover != null)
                {
                    // A single space is treated like an empty user name.
                    if (objApprover.Supervisor.UserName.Length > 0 && objApprover.Supervisor.UserName.CompareTo(" ") != 0)
                    {
                        result = objApprover.Supervisor.Load();
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (!objApprover.Supervisor.Employee.IsSupervisor)
                            {
                                string Msg = "This user name does not belong to a supervisor";
                                LoadLocalString(ref Msg, "BillAcctChangeApprovalInvalidSupervisor");
                                SetValidationMessage("ebSupUserName", Msg);
                                bResult = false;
                            }
                            else
                            {
                                IAccessUser objUser = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
                                if (objUser != null)
                                {
                                    string strPassword = "";
                                    strPassword = (string)GetControlValue("ebSupPassword");

                                    objUser.UserName = objApprover.Supervisor.UserName;
                                    objUser.Load();
                                    bool compare = true;

                                    // compare starts as true, and the password check is trusted
                                    // only when the call itself succeeds. A failed call clears the
                                    // flag regardless of compare.
                                    result += objUser.ComparePassword(strPassword, ref compare);

                                    if (!result.IsSuccess)
                                        bResult = false;

                                    if (result.IsSuccess)
                                    {
                                        if (compare == true)
                                        {
                                            if (!objUser.HaveAccRight("CDR/Business License/Supervisor Approval/CDR Billing/Change Billing Account"))
                                            {
                                                string Msg = "This user does not have sufficient privileges to change the associated Billing Account";
                                                LoadLocalString(ref Msg, "BillAcctChangeApprovalNoPermission");
                                                OpenMessageBox(Msg, CmdShowMessageBox.MessageBoxType.Error);
                                                bResult = false;
                                            }
                                        }
                                        else
                                        {
                                            string Msg = "Invalid Password";
                                            LoadLocalString(ref Msg, "BillAcctChangeApprovalInvalidPassword");
                                            SetValidationMessage("ebSupPassword", Msg);
                                            bResult = false;
                                        }
                                    }
                                }
                                else
                                    bResult = false;
                            }
                        }
                        else
                        {
                            string Msg = "User name is required";
                            LoadLocalString(ref Msg, "BillAcctChangeApprovalUserNameRequired");
                            SetValidationMessage("ebSupUserName", Msg);
                            bResult = false;
                        }
                    }
                    else
                    {
                        string Msg = "User name is required";
                        LoadLocalString(ref Msg, "BillAcctChangeApprovalUserNameRequired");
                        SetValidationMessage("ebSupUserName", Msg);
                        bResult = false;
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            else
            {
                bResult = false;
            }

            return bResult;

        }

        /// <summary>
        /// OK on the billing change page. Approval is checked only when the transfer requires it.
        /// Once approved, the modal closes and OpenFinalBillingAccountChangePrompt is passed by
        /// name to CloseModalView.
        /// </summary>
        public void OnPrimaryCheckAndBillingAccountChangeOk()
        {
            //	on OK Button
            bool bApprovalGranted = false;
            if (TransferRequiresApproval())
            {
                bApprovalGranted = HasBillingAccountChangeBeenApproved();
            }
            else
            {
                bApprovalGranted = true;
            }

            if (bApprovalGranted)
                CloseModalView("OpenFinalBillingAccountChangePrompt");
        }

        public void OnPrimaryCheckAndBillingAccountChangeCancel()
        {
            CloseView(false);
        }

        /// <summary>
        /// Chooses the final confirmation text from ChangeMode and the transfer type, and hooks the
        /// single or multiple handler to the OK/Cancel box. The text that shows is the one returned
        /// by LoadLocalString for the resource key, which replaces the English literal. Without a
        /// mode no box opens. A transfer type other than the three listed leaves the text empty.
        /// </summary>
        public void OpenFinalBillingAccountChangePrompt()
        {
            string outputMsg = "";

            string mode = (string)GetStateValue("ChangeMode");
            if (mode != null)
            {
                if (mode.CompareTo("Single") == 0)
                {
                    switch (this.ChangeAccountTransferType)
                    {
                        case BillingAccountChangeTransferType.AllTransactions:
                            outputMsg = "You are about to change the account associated with this license. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            outputMsg = LoadLocalString("SingleBillAcctChangeWithTransferConfirmPromptMsg");
                            break;
                        case BillingAccountChangeTransferType.Standard:
                            outputMsg = "You are about to change the account associated with this license. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
                            outputMsg = LoadLocalString("SingleBillAcctChangeConfirmPromptMsg");
                            break;
                        case BillingAccountChangeTransferType.UnpaidBalances:
                            outputMsg = "You are about to change the account associated with this license. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            outputMsg = LoadLocalString("SingleBillAcctChangeMoveUnpdBalConfirmPromptMsg");
                            break;
                    }
                    OpenMessageBox(outputMsg, CmdShowMessageBox.MessageBoxType.Error, new EventDelegate(OnFinalBillingAccountChangePrompt), CmdShowMessageBox.MessageBoxButton.Ok | CmdShowMessageBox.MessageBoxButton.Cancel);
                }
                else
                {
                    switch (this.ChangeAccountTransferType)
                    {
                        case BillingAccountChangeTransferType.AllTransactions:
                            outputMsg = "You are about to change the account associated with the selected licenses. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            outputMsg = LoadLocalString("MultipleBillAcctChangeWithTransferConfirmPromptMsg");
                            break;
                        case BillingAccountChangeTransferType.Standard:
                            outputMsg = "You are about to change the account associated with the selected licenses. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
                            outputMsg = LoadLocalString("MultipleBillAcctChangeConfirmPromptMsg");
                            break;
                        case BillingAccountChangeTransferType.UnpaidBalances:
                            outputMsg = "You are about to change the account associated with the selected licenses. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            outputMsg = LoadLocalString("MultipleBillAcctChangeMoveUnpdBalConfirmPromptMsg");
                            break;
                    }
                    OpenMessageBox(outputMsg, CmdShowMessageBox.MessageBoxType.Error, new EventDelegate(OnFinalBillingAccountChangePromptMultiple), CmdShowMessageBox.MessageBoxButton.Ok | CmdShowMessageBox.MessageBoxButton.Cancel);
                }
            }
        }

        /// <summary>
        /// Performs the single-license account change once the user confirms. Only a first argument
        /// of Ok proceeds. Inside one named transaction, the contact links are written and the
        /// billing account transfer runs, then the transaction is committed or rolled back.
        /// Exceptions show an error box and return -1.
        /// </summary>
        public Result OnFinalBillingAccountChangePrompt(params object[] obj)
        {
            Result result = Result.Success;
            ILicenseApplication application = (ILicenseApplication)CompList.GetByID(m_APLIC);

            ISupervisorApproval approvalObject = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {
                try
                {
                    if (result.IsSuccess && application != null)
                    {
                        string TransactionName = "ChangePrimaryApplicantAccount";
                        result = application.BeginTransaction(TransactionName);

                        if (result.IsSuccess)
                        {
                            result = AddOrUpdateContactLinkInformation();

                            if (result.IsSuccess)
                            {
                                result += application.ProcessBillingAccountTransfer(approvalObject, this.ChangeAccountTransferType);
                            }

                            if (result.IsSuccess)
                            {
                                result += application.CommitTransaction(TransactionName);
                            }
                            else
                            {
                                result += application.RollBackTransaction(TransactionName);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    this.OpenErrorBox(e);
                    result = new Result(-1, ResultSeverity.Exception, e);
                }

                // Only a call with exactly one argument, as from the message box, clears the stack
                // and closes. UpdateMultipleApplications passes Ok and true, so the view stays
                // open during its loop.
                if (result.IsSuccess && obj.Length == 1)
                {
                    Stack mPgNav = GetStateValue<Stack>(m_PAGENAV);
                    if (mPgNav != null)
                    {
                        mPgNav.Clear();
                    }

                    result = this.CloseModalOrView();
                }
            }

            return result;
        }

        /// <summary>
        /// Order matters: contact links are written first, then the account key is updated from
        /// them, then the application is saved. The first failure stops the remaining steps.
        /// </summary>
        public Result AddOrUpdateApplicantInfo()
        {
            Result result = Result.Success;

            result = AddOrUpdateContactLinkInformation();

            if (result.IsSuccess)
            {
                ICommonApplication objLicAppl = CompList.GetById<ICommonApplication>(m_APLIC);

                result = UpdateAccountKey(objLicAppl);

                if (result.IsSuccess)
                    result = objLicAppl.Update();
            }

            return result;
        }

        /// <summary>
        /// Applies the edited contact to each license key in MultiKeys. Each license gets its own
        /// transaction and is added to failedApplications when it fails to load, validate or save.
        /// The returned result is that of the last license processed.
        /// </summary>
        private Result UpdateMultipleApplications(IComponentCollection failedApplications)
        {
            Result result = Result.Success;
            ArrayList oApplications = GetStateValue<ArrayList>("MultiKeys");

            ISupervisorApproval approvalObject = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

            ICommonApplication application = CompList.GetById<ILicenseApplication>(m_APLIC) as ICommonApplication;
            if (application == null)
                CompList.Add(m_APLIC);

            ICommonApplicant licContactT = CompList.GetById<ICommonApplicant>(m_APPL);

            ICommonApplicant newContact = NewComponent<ILicenseContact>() as ICommonApplicant;
            newContact.CopyFrom(licContactT);

            // The contact's original holder flag is kept, so one license's Invoicee rule does not
            // carry over to the next license.
            bool keepRespAcctHolder = licContactT.IsRespAccountHolder;

            foreach (object applPk in oApplications)
            {
                // remove the old ICommonApplication
                CompList.RemoveByID(m_APLIC);

                // add a new ICommonApplication object
                application = NewComponent<ILicenseApplication>() as ICommonApplication;
                CompList.Add(application, m_APLIC);
                application.PrimaryKey = applPk;

                result = application.LoadByKey();

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    result = ValidateApplicant(application, licContactT);
                }

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    result = application.BeginTransaction("MultiLicenseUpdate");

                    ICommonApplicant licenseeBeforeChange = null;

                    // For Replace, the current primary is captured before the change, so it can be
                    // deleted afterwards when it does not hold the responsible account.
                    if (ApplicantChangeAction == CDRApplicantChangeAction.Replace)
                        result += application.GetPrimaryApplicant(ref licenseeBeforeChange);

                    // Becomes true when this license type makes the Invoicee the responsible
                    // holder and the contact is primary; otherwise the original flag returns. For
                    // example, an original false becomes true for an Invoicee license and false
                    // again for the next license.
                    licContactT.IsRespAccountHolder = (application.CommonApplicationType.RespAccountHolder == CDRRespAccountHolder.ACDRRespAccountHolder_CM_Invoicee &&
                        licContactT.IsPrimary) ? true : keepRespAcctHolder;

                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        licContactT.CommonApplication = application;
                        // PrimaryKey 1 makes the same contact object save as a new link on each
                        // license.
                        licContactT.PrimaryKey = 1;

                        if (HasCDRBillingLicense && licContactT.IsRespAccountHolder)
                        {
                            if (licContactT.IsRespAccountHolder)
                                result = CDRUtils.SetRespAccountHolder(application, licContactT, application.CommonApplicationType.AccountType);
                            
                            if (result.IsSuccess)
                            {
                                // A license with no fees changes account directly. One with fees
                                // goes through the transfer path with the two-argument call, which
                                // does not close the view.
                                if (application.Application.Fees.Count == 0)
                                {
                                    result = ChangeAccountAndUpdate(application, licContactT);
                                }
                                else
                                {
                                    result = OnFinalBillingAccountChangePrompt("Ok", true);
                                    if (result.IsSuccess)
                                    {
                                        approvalObject.SupervisorApprovalKey = 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a billing holder change the applicant is saved normally, and
                            // a replaced primary that is not the holder is then deleted.
                            result = AddOrUpdateApplicantInfo();
                            if (result.IsSuccess && licenseeBeforeChange != null && !licenseeBeforeChange.IsRespAccountHolder)
                                result = licenseeBeforeChange.Delete();
                        }
                    }

                    if (result.IsSuccess)
                    {
                        result = application.CommitTransaction("MultiLicenseUpdate");
                    }
                    else
                    {
                        result += application.RollBackTransaction("MultiLicenseUpdate");
                    }

                    if (!result.IsSuccess)
                    {
                        // A failed commit or rollback also counts as a failure for this license.
                        failedApplications.Add(application);
                    }

                }
                else
                {
                    failedApplications.Add(application);
                }
            }

            return result;
        }

        /// <summary>
        /// Handler for the multi-license confirmation box. Only Ok runs the updates. After either
        /// button it shows the failure list when it is not empty, otherwise it closes the view with
        /// Save.
        /// </summary>
        public Result OnFinalBillingAccountChangePromptMultiple(params object[] obj)
        {
            Result result = Result.Success;

            ILicenseApplicationCollection failedApplications = CompList.GetById<ILicenseApplicationCollection>("FailedApplications");

            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {
                result = UpdateMultipleApplications(failedApplications);
            }

            if (failedApplications.Count > 0)
            {
                result = ShowFailedApplications();
            }
            else
            {
                CloseView(true, "Save");
            }

            return result;
        }

        /// <summary>
        /// Updates the licensee across the MultiKeys licenses. Constrained licenses are filtered
        /// out first, each remaining key is loaded into a new component, and UpdateLicensee runs on
        /// the whole collection. Failures are copied into the shared collection and shown. The view
        /// closes with Save unless failures are shown, including when there is nothing to update.
        /// </summary>
        private Result UpdateLicenseeInfoForApplications()
        {
            Result result = Result.Success;

            ILicenseApplicationCollection objLicenses = (ILicenseApplicationCollection)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplicationCollection");
            ILicenseApplicationCollection failedApplications = NewComponent<ILicenseApplicationCollection>();

            ILicenseContact objContactCur = (ILicenseContact)CompList.GetByID(m_APPL);

            ISupervisorApproval approvalObject = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
            bool closeView = true;

            ArrayList oApplications = new ArrayList();

            if (oApplications != null && objLicenses != null && failedApplications != null && objContactCur != null && approvalObject != null)
            {
                failedApplications.Clear();

                oApplications = (ArrayList)GetStateValue("MultiKeys");

                if (oApplications.Count > 0)
                {

                    result = RemoveDisplayOnlyApplications(ref oApplications);

                    if (result.IsSuccess && oApplications.Count > 0)
                    {
                        // Add each to the business license collection and update the licensee for them.
                        foreach (int oApplication in oApplications)
                        {
                            ILicenseApplication application = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
                            if (application != null)
                            {
                                application.LicenseKey = oApplication;
                                // The load result is ignored, so a license that fails to load is
                                // still added to the collection.
                                application.LoadByKey();
                                objLicenses.Add(application);
                            }
                        }

                        if (objLicenses.Count > 0)
                        {
                            objLicenses.UpdateLicensee(objContactCur.Contact, approvalObject, ChangeAccountTransferType, ref failedApplications);
                        }


                        ILicenseApplicationCollection applications = CompList.GetById<ILicenseApplicationCollection>("FailedApplications");

                        if (applications != null)
                        {
                            foreach (ILicenseApplication application in failedApplications)
                            {
                                applications.Add(application);
                            }
                        }


                        if (applications.Count > 0)
                        {
                            closeView = false;

                            result = ShowFailedApplications();
                        }
                    }
                }
            }

            if (closeView)
                CloseView(true, "Save");

            return result;
        }

        /// <summary>
        /// Pushes the failed-applications page and opens it in a 650 by 616 modal. It always
        /// returns Success, whatever the open returns.
        /// </summary>
        private Result ShowFailedApplications()
        {
            Result result = Result.Success;

            string sTitle = "Failed Applications";
            LoadLocalString(ref sTitle, "LicenseChangeApplicantsFailedApplicationsTitle");

            AddCurrentPage("LicenseChangeApplicantsFailedApplications.aspx");
            OpenModalWindow(PagePath + "/LicenseChangeApplicantsFailedApplications.aspx", 650, 616, sTitle);

            return result;
        }

        /// <summary>
        /// Closes the view, passing true.
        /// </summary>
        public void OnCloseMultipleApplications()
        {
            CloseView(true);
        }

        /// <summary>
        /// Closes the failed-applications modal, passing OnCloseMultipleApplications by name to
        /// CloseModalView.
        /// </summary>
        public void OnCloseFailedApplications()
        {
            CloseModalView("OnCloseMultipleApplications");
        }

        /// <summary>
        /// Closes the modal with the same follow-up only when the box returns Ok. Any other button
        /// leaves it open.
        /// </summary>
        public Result OnCantDeletePrimaryApplicantMessageOK(params object[] obj)
        {
            Result result = Result.Success;

            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {
                CloseModalView("OnCloseMultipleApplications");
            }

            return result;
        }

        #endregion
    }
}
