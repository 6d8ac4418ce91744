/*
 * Drives a modal wizard for adding or editing a license endorsement on a business license
 * application. An InitView overload registers the application (and, for updates, a copy of the
 * chosen endorsement) in CompList and opens CreateEndorsement.aspx. The framework's InitialLoad
 * then builds whichever page the "CurrentPage" state value names. User events from that page
 * choose the endorsement type, move to an optional detail page or the standard operating
 * procedures popup, and save. Saving checks access rights and the address child applet, then puts
 * the endorsement into the application's in-memory collection or writes it straight to the
 * database. Flags such as CurrentAction, IsCreate, KeepPrevComp and bAddToDataBase are kept in
 * applet state between requests and cleared in CleanUpStateSettings.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Util;
using Welririx.CDR.BusinessLicense;

namespace Welririx.CDR.BusinessLicense
{
    public class LicenseEndorsementApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// CompList ID for the license application that owns the endorsement; DisableButtons and
        /// the save path read it back under this ID.
        /// </summary>
        private const string m_LicenseApp = "LicenseApplication";
        /// <summary>
        /// CompList ID of the working endorsement that the pages bind to and that OnSave stores.
        /// </summary>
        private const string m_Endorsement = "Endorsement";
        /// <summary>
        /// CompList ID for the endorsement collection loaded during an "Add" when a license
        /// application key greater than 1 is supplied.
        /// </summary>
        private const string m_Endorsements = "EndorsementColl";

        public LicenseEndorsementApplet() : base()
        {
        }

        /// <summary>
        /// Session key built from the view instance id, so each applet instance gets its own entry;
        /// CleanUpStateSettings removes it.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return this.VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Set only by the five-argument InitView. When true, an "Add" save writes the endorsement
        /// to the database at once instead of into the application's collection. Reads as false
        /// while unset.
        /// </summary>
        protected bool AddToDataBase
        {
            get
            {
                if (GetStateValue("bAddToDataBase") == null)
                    return false;
                else
                    return (bool)GetStateValue("bAddToDataBase");
            }
            set { this.SaveStateValue("bAddToDataBase", value); }
        }

        /// <summary>
        /// Chooses which of btnEndrSave and btnEndrFinish DisableButtons enables and which it
        /// hides. The three-argument InitView sets it from the key, and it reads as true while
        /// unset.
        /// </summary>
        protected bool bShowSaveNotFinish
        {
            get
            {
                if (GetStateValue("bShowSaveNotFinish") == null)
                    return true;
                else
                    return (bool)GetStateValue("bShowSaveNotFinish");
            }
            set { this.SaveStateValue("bShowSaveNotFinish", value); }
        }

        /// <summary>
        /// Set to true by the five-argument InitView. Reads as false while unset.
        /// </summary>
        protected bool InfoViewerCreate
        {
            get
            {
                if (GetStateValue("InfoViewerCreate") == null)
                    return false;
                else
                    return (bool)GetStateValue("InfoViewerCreate");
            }
            set { this.SaveStateValue("InfoViewerCreate", value); }
        }

        //-------------------------------------------------------------------------

        protected override void CleanUpStateSettings()
        {
            // Clears every state key this applet writes, plus its session entry, so a later use of
            // the same instance starts without stale wizard flags.
            base.CleanUpStateSettings();
            this.VContext.Session.Remove(this.SessionPopupSource);
            this.ClearStateValue("CurrentAction");
            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("EndrTypeID");
            this.ClearStateValue("KeepPrevComp");
            this.ClearStateValue("IsCreate");
            this.ClearStateValue("bAddToDataBase");
            this.ClearStateValue("InfoViewerCreate");
            this.ClearStateValue("bShowSaveNotFinish");
        }

        /// <summary>
        /// Opens the wizard in Update mode for an endorsement the caller already holds. Both
        /// components are registered directly, with no copy. The modal window opens only when the
        /// localized "EndorsementTitle" loads as a non-empty string; otherwise the load result is
        /// returned and nothing opens. Exceptions are shown in an error box rather than thrown.
        /// </summary>
        public Result InitView(ILicenseApplication license, IEndorsement endorsement)
        {
            Result oResult = Result.Success;
            String sEndorseTitle = "";

            try
            {
                this.CompList.Add(license, LicenseEndorsementApplet.m_LicenseApp);
                this.CompList.Add(endorsement, LicenseEndorsementApplet.m_Endorsement);
                this.SaveStateValue("CurrentAction", "Update");
                // KeepPrevComp false tells ShowDetailPage to remove the endorsement's existing
                // detail child component when the detail page is built.
                this.SaveStateValue("KeepPrevComp", false);
                this.SaveStateValue("CurrentPage", "CreateEndorsement.aspx");

                oResult = LoadLocalString(ref sEndorseTitle, "EndorsementTitle");

                if (oResult.IsSuccess && (sEndorseTitle != null) && (sEndorseTitle.Length > 0))
                {
                    oResult = OpenModalWindow(this.PagePath + "/CreateEndorsement.aspx", 736, 736, sEndorseTitle);
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return (oResult);
        }

        /// <summary>
        /// Main entry point; the other InitView overloads end here. For "Add", iKey is a license
        /// application key used to load its endorsement collection. For "Update", it is the key of
        /// the endorsement to copy from the application's collection. Any other action only sets
        /// the page and opens the window.
        /// </summary>
        public Result InitView(Object parameters, string sAction, int iKey)
        {
            Result oResult = Result.Success;
            String sEndorseTitle = "";

            // Keys of 1 or less count as unset in this class. With iKey 0 the flag becomes false,
            // so DisableButtons toggles btnEndrFinish and hides btnEndrSave. With iKey 5 it
            // becomes true, so btnEndrSave is toggled and btnEndrFinish hidden.
            if (iKey <= 1)
            {
                bShowSaveNotFinish = false;
            }
            else
            {
                bShowSaveNotFinish = true;
            }
            try
            {
                // Expects parameters to be an ILicenseApplication; a null leaves any application
                // already in CompList in place.
                ILicenseApplication license = (ILicenseApplication)parameters;
                IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);

                if (license != null)
                {
                    this.CompList.Add(license, m_LicenseApp);
                }
                if (sAction == "Add")
                {
                    this.SaveStateValue("CurrentAction", "Add");
                    this.SaveStateValue("KeepPrevComp", false);

                    // The collection is registered only when its Load succeeds. A failed load
                    // leaves CompList without m_Endorsements and passes the failure on through
                    // oResult until the title load below replaces it.
                    if (iKey > 1)
                    {
                        IEndorsementCollection collect = (IEndorsementCollection)this.NewComponent("Welririx.CDR.BusinessLicense.EndorsementCollection", this.CurrentUser);
                        if (collect != null)
                        {
                            collect.LicenseApplication = iKey;
                            oResult += collect.Load();
                            if (oResult.IsSuccess)
                            {
                                this.CompList.Add(collect, LicenseEndorsementApplet.m_Endorsements);
                            }
                        }
                    }
                }
                else if (sAction == "Update")
                {
                    this.SaveStateValue("CurrentAction", "Update");
                    this.SaveStateValue("KeepPrevComp", false);
                    // Copies the matching endorsement from the application's collection into the
                    // working endorsement, which SetDefaultValues registered.
                    GetEndorsementToUpdate(iKey);
                }
                this.SaveStateValue("CurrentPage", "CreateEndorsement.aspx");

                // Same title check as the two-component overload: the window opens only for a
                // non-empty localized title.
                oResult = LoadLocalString(ref sEndorseTitle, "EndorsementTitle");

                if (oResult.IsSuccess && (sEndorseTitle != null) && (sEndorseTitle.Length > 0))
                {
                    oResult = OpenModalWindow(this.PagePath + "/CreateEndorsement.aspx", 736, 736, sEndorseTitle);
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return (oResult);
        }

        //-------------------------------------------------------------------------
        // For hand over updatable endorsement from account view to endorsement view.
        //  -  bAddToDataBase - flag if add to database.
        public Result InitView(Object parameters, string sAction, int iKey, bool IsCreate, bool bAddToDataBase)
        {
            AddToDataBase = bAddToDataBase;
            InfoViewerCreate = true;
            return InitView(parameters, sAction, iKey, IsCreate);
        }

        /// <summary>
        /// Records IsCreate in state. OnEndorsementTypeChange uses it to choose the access-right
        /// check, and DisableButtons uses it to choose which buttons to hide.
        /// </summary>
        public Result InitView(Object parameters, string sAction, int iKey, bool IsCreate)
        {
            this.SaveStateValue("IsCreate", IsCreate);
            return InitView(parameters, sAction, iKey);
        }

        //-------------------------------------------------------------------------

        protected override Result RetrieveStateSettings()
        {
            Result oResult = base.RetrieveStateSettings();

            return (oResult);
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Runs after the base load and builds the page recorded in "CurrentPage". DisableButtons
        /// runs first on every page, so button states always follow the current endorsement type.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result oResult = Result.Success;

            oResult = base.InitialLoad();

            if (oResult.IsSuccess)
            {
                DisableButtons();

                String sPage = (String)this.GetStateValue("CurrentPage");

                if (sPage == "CreateEndorsementDetail.aspx")
                {
                    ShowDetailPage();
                }
                else if (sPage == "LicenseStdOperatingProcedures.aspx")
                {
                    // On the procedures popup, the sub-process box shows the current endorsement
                    // type's standard operating procedure text.
                    IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);
                    if (endorsement != null)
                    {
                        Welririx.UI.Web.Controls.Page pg = this.Page;
                        SubProcessBox spbStdOpProc = (SubProcessBox)this.FindControl("spbStdOpProc");
                        if (spbStdOpProc != null)
                        {
                            spbStdOpProc.Inner = endorsement.EndorsementType.StandardOperatingProcedure;
                        }
                    }
                }
                else if (sPage == "CreateEndorsement.aspx")
                {
                    // In Add mode btnEndrSave starts disabled; otherwise btnEndrFinish does.
                    // DisableButtons has already queued its own command for the same button, and
                    // this later one is queued after it. Assumes CurrentAction was set by an
                    // InitView, since a null value would fail on ToUpper.
                    if ((((String)(this.GetStateValue("CurrentAction"))).ToUpper()) == "ADD")
                        Page.AddCommand(new CmdSetActionButtonAttribute("btnEndrSave", true, "enabled", "false"));
                    else
                        Page.AddCommand(new CmdSetActionButtonAttribute("btnEndrFinish", true, "enabled", "false"));

                    DropDownBox ddbEndrStatus = (DropDownBox)this.FindControl("ddbEndrStatus");
                    DropDownItem ddi_Pending = new DropDownItem();
                    DropDownItem ddi_Issued = new DropDownItem();
                    DropDownItem ddi_Withdraw = new DropDownItem();

                    // The status list is filled with the enum names Pending, Issued and Withdrawn
                    // as both text and value, with IDs ddi_0 to ddi_2. Index 0 is selected, so a
                    // new endorsement starts as Pending.
                    if (ddbEndrStatus != null && ddi_Pending != null && ddi_Issued != null && ddi_Withdraw != null)
                    {
                        ddi_Pending.ID = "ddi_0";
                        ddi_Pending.Text = LicenseEndorsementStatus.Pending.ToString();
                        ddi_Pending.Value = LicenseEndorsementStatus.Pending.ToString();
                        ddbEndrStatus.AddItem(ddi_Pending);
                        ddi_Issued.ID = "ddi_1";
                        ddi_Issued.Text = LicenseEndorsementStatus.Issued.ToString();
                        ddi_Issued.Value = LicenseEndorsementStatus.Issued.ToString();
                        ddbEndrStatus.AddItem(ddi_Issued);
                        ddi_Withdraw.ID = "ddi_2";
                        ddi_Withdraw.Text = LicenseEndorsementStatus.Withdrawn.ToString();
                        ddi_Withdraw.Value = LicenseEndorsementStatus.Withdrawn.ToString();
                        ddbEndrStatus.AddItem(ddi_Withdraw);
                        ddbEndrStatus.SelectedIndex = 0;
                    }
                }
            }
            return (oResult);
        }

        /// <summary>
        /// Registers a fresh Endorsement component by its type name under m_Endorsement. InitView
        /// and every later handler read the working endorsement from here. Exceptions go to an
        /// error box, and the result is still Success.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;

            try
            {
                base.SetDefaultValues();
                this.CompList.Add("Welririx.CDR.BusinessLicense.Endorsement", m_Endorsement);
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return (oResult);
        }

        //-------------------------------------------------------------------------

        public Result OnEndorsementDetailPrevious()
        {
            Result oResult = Result.Success;

            SetViewPage(this.PagePath + "/CreateEndorsement.aspx");
            this.SaveStateValue("CurrentPage", "CreateEndorsement.aspx");
            this.SaveStateValue("KeepPrevComp", true);

            return (oResult);
        }

        /// <summary>
        /// Moves to the detail page only when the page controls validate and both the endorsement
        /// and the application are registered; otherwise it stays put and still reports Success.
        /// </summary>
        public Result OnEndorsementNext()
        {
            Result oResult = Result.Success;

            if (this.ValidatePageControls())
            {
                IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);
                ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_LicenseApp);

                if (endorsement != null && app != null)
                {
                    String sEndrType = endorsement.EndorsementType.Code;
                    String sAppType = app.LicenseType.LicenseType;
                    bool bIsCreate = false;

                    if (this.GetStateValue("IsCreate") != null)
                        bIsCreate = (bool)this.GetStateValue("IsCreate");

                    SetViewPage(this.PagePath + "/CreateEndorsementDetail.aspx");
                    this.SaveStateValue("CurrentPage", "CreateEndorsementDetail.aspx");
                }
            }
            return (oResult);
        }

        /// <summary>
        /// Saves and then closes the modal, but only when the save result is a success.
        /// </summary>
        public Result OnFinishEndorsementSave()
        {
            Result oResult = Result.Success;


            oResult = OnSave();

            if (oResult.IsSuccess)
            {
                oResult += CloseModalView();
            }
            return (oResult);
        }

        public Result OnEndorsementSave()
        {
            Result oResult = Result.Success;

            oResult = OnSave();
            return (oResult);
        }

        /// <summary>
        /// Checks access for the chosen type on the application's license type, then stores the
        /// endorsement. In Add mode it goes into the application's collection or the database. In
        /// Update mode it replaces the collection entry with the same key. On success keys are
        /// renumbered and the modal is closed. Without the application or the endorsement nothing
        /// happens and Success is returned.
        /// </summary>
        public Result OnSave()
        {
            Result oResult = Result.Success;
            string sAction = (String)this.GetStateValue("CurrentAction");
            IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);
            ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_LicenseApp);
            bool bIsCreate = false;
            bool bFoundDup = false;

            if (this.GetStateValue("IsCreate") != null)
                bIsCreate = (bool)this.GetStateValue("IsCreate");

            if (endorsement != null && app != null)
            {
                string sEndrType = endorsement.EndorsementType.Code;
                string sAppType = app.LicenseType.LicenseType;
                bool bSecurityCheck = false;

                // An application that is not yet loaded is checked only against the type-level
                // create right. A loaded one also passes a second right path built from its
                // current license status code.
                if (!app.IsLoaded)
                {
                    bSecurityCheck = (this.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sAppType + "/Endorsement/" + sEndrType + "/Create Endorsement/Create Endorsement"));
                }
                else
                {
                    bSecurityCheck = (this.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sAppType + "/Endorsement/" + sEndrType + "/Create Endorsement/Create Endorsement", "CDR/Business License/Status Codes/Endorsement/Create Endorsement/Create/Status/" + app.BusinessLicenseStatus.Code));
                }
                if (bSecurityCheck)
                {
                    // Links the endorsement to its owning application's key before it is validated
                    // and stored.
                    endorsement.LicenseApplication.LicenseKey = app.LicenseKey;

                    this.CheckDuplicateEndorsement(out bFoundDup);

                    if (!bFoundDup)
                    {
                        // The address child applet validates itself here. Saving continues only
                        // when that result succeeds with a severity of Information or Warning.
                        oResult = this.CheckAddress();
                        if (oResult.IsSuccess && (oResult.Severity == ResultSeverity.Information || oResult.Severity == ResultSeverity.Warning))
                        {
                            int nAddressKey = 0;
                            // GetPrimaryKey returns 1 when no address child or key is found.
                            // Example: no address applet gives 1, the test below fails, and the
                            // endorsement's existing address key is kept.
                            GetPrimaryKey("Welririx.Property.AddressFullApplet", out nAddressKey);
                            if (nAddressKey > 1)
                            {
                                endorsement.Address.AddressKey = nAddressKey;
                            }
                            if (oResult.IsSuccess)
                            {
                                if (sAction.ToUpper() == "ADD")
                                {
                                    // Without the database flag the endorsement is only added to
                                    // the application's in-memory collection, which is saved along
                                    // with the application.
                                    if (!this.AddToDataBase)
                                    {
                                        oResult = app.Endorsements.Add(endorsement);
                                    }
                                    else
                                    {
                                        // The direct database write closes the modal and returns
                                        // at once, so MakeKey is skipped for this path.
                                        oResult = endorsement.Add(true);
                                        if (oResult.IsSuccess)
                                        {
                                            oResult = this.CloseModalView();
                                        }
                                        return oResult;
                                    }
                                }
                                else
								{
									// Update replaces the entry: the old one with the same
									// EndorsementKey is removed, then the edited working copy is
									// added.
									oResult = RemoveEndorsementFromCollection(endorsement.EndorsementKey);
									if (oResult.IsSuccess)
									{
										oResult = app.Endorsements.Add(endorsement);
									}
								}
							}
                            if (oResult.IsSuccess)
                            {
                                // Renumbers the collection's keys below 1000 after every
                                // successful in-memory add or update.
                                MakeKey();
                            }
                            if (oResult.IsSuccess)
                            {
                                oResult += this.CloseModalView();
                            }
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Insufficient Access");
                }
            }
            return (oResult);
        }

        /// <summary>
        /// Runs when the endorsement type changes. It repeats the access check, this time choosing
        /// the check by the IsCreate flag instead of by whether the application is loaded, and
        /// confirms that the type exists for the application's license type. It then refreshes the
        /// buttons and sets btnSOP. Without the endorsement or the application no command is sent.
        /// </summary>
        public Result OnEndorsementTypeChange()
        {
            Result oResult = Result.Success;
            IEndorsement endorsement = null;
            ILicenseApplication app = null;

            endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);
            app = (ILicenseApplication)this.CompList.GetByID(m_LicenseApp);
            if (endorsement != null && app != null)
            {
                string sEndrType = endorsement.EndorsementType.Code;
                string sAppType = app.LicenseType.LicenseType;
                bool bIsCreate = false;
                bool bSecurityCheck = false;

                if (this.GetStateValue("IsCreate") != null)
                    bIsCreate = (bool)this.GetStateValue("IsCreate");
                if (bIsCreate)
                {
                    bSecurityCheck = (this.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sAppType + "/Endorsement/" + sEndrType + "/Create Endorsement/Create Endorsement"));
                }
                else
                {
                    bSecurityCheck = (this.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sAppType + "/Endorsement/" + sEndrType + "/Create Endorsement/Create Endorsement", "CDR/Business License/Status Codes/Endorsement/Create Endorsement/Create/Status/" + app.BusinessLicenseStatus.Code));
                }
                bool bButtonNextDisabled = true;
                if (bSecurityCheck)
                {
                    // A separate type component keyed by the chosen code plus the application's
                    // license type key is loaded. A NoDataFound result means the type does not
                    // belong to this license type, and the buttons are left as they were.
                    IEndorsementType et = (IEndorsementType)this.NewComponent("Welririx.CDR.BusinessLicense.EndorsementType", this.CurrentUser);
                    oResult += endorsement.EndorsementType.LoadByID();
                    et.Code = endorsement.EndorsementType.Code;
                    et.LicenseType.LicenseTypeKey = app.LicenseType.LicenseTypeKey;
                    oResult += et.LoadByID();
                    if (oResult.IsSuccess && oResult.Code != Result.NoDataFound.Code)
                    {
                        oResult = DisableButtons();
                        if (endorsement.EndorsementType.StandardOperatingProcedure.Length != 0)
                            bButtonNextDisabled = false;
                    }
                }
                // Queued after DisableButtons, so this decides btnSOP's final state: disabled
                // unless access was granted, the type matched, and its procedure text is
                // non-empty. For example, a failed access check always leaves btnSOP disabled.
                oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnSOP", bButtonNextDisabled));
            }

            return (oResult);
        }

        public Result OnEndorsementTypePopup()
        {
            Result oResult = Result.Success;
            ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_LicenseApp);

            // The ID of the control that raised the popup is saved so EndorsementTypePopupClosed
            // can write the chosen code back into that same control after the round trip.
            this.SaveStateValue("EndrTypeID", this.VContext.SourceID);
            // Opens the type picker filtered by the application's license type key and current
            // status code, with EndorsementTypePopupClosed as the callback. Expects the
            // application to be registered in CompList.
            oResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseEndorsementPopupApplet", new EventDelegate(EndorsementTypePopupClosed), true, app.LicenseType.LicenseTypeKey, true, app.BusinessLicenseStatus.Code);

            return (oResult);
        }

        /// <summary>
        /// Callback for the type picker. info[0] must be a GridState, and the EndrTypeID state
        /// value must be set; otherwise nothing changes. For each selected row, the key column sets
        /// the endorsement's type key and the code column fills the original control. The type is
        /// then reloaded and the buttons refreshed.
        /// </summary>
        public Result EndorsementTypePopupClosed(params object[] info)
        {
            Result oResult = Result.Success;

            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                string sID = (string)this.GetStateValue("EndrTypeID");

                if (sID != null)
                {
                    GridState resultGrid = info[0] as GridState;
                    IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);

                    if (resultGrid != null && resultGrid.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in resultGrid.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo("EndorsementType.EndorsementTypeKey") == 0)
                                    {
                                        // int.Parse throws on a non-numeric cell. Keys of 1 or
                                        // less are ignored, so the endorsement keeps its previous
                                        // type key.
                                        int num = int.Parse(cell.Value.ToString());
                                        if (num > 1)
                                        {
                                            if (endorsement != null)
                                            {
                                                endorsement.EndorsementType.EndorsementTypeKey = num;
                                            }
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("EndorsementType.Code") == 0 )
                                    {
                                        oResult = SetControlValue(sID, cell.Value.ToString());
                                    }
                                }
                            }

                            // Reloads the full type by key only when a real key (greater than 1)
                            // is set, so the detail page name and procedure text used by
                            // DisableButtons are current.
                            if (oResult.IsSuccess && endorsement != null && endorsement.EndorsementType.EndorsementTypeKey > 1)
                            {
                                oResult = endorsement.EndorsementType.LoadByKey();
                                if (oResult.IsSuccess && oResult.Code != Result.NoDataFound.Code)
                                {
                                    oResult = DisableButtons();
                                }
                            }
                        }
                    }
                }
            }

            return (oResult);
        }
        /// <summary>
        /// Opens the procedures popup at 600 by 436. CurrentPage is updated only when the window
        /// opens, so InitialLoad fills spbStdOpProc only for a popup that actually opened.
        /// </summary>
        public Result OpenSOP()
        {
            Result oResult = Result.Success;

            try
            {
                oResult = this.OpenModalWindow(this.PagePath + "/LicenseStdOperatingProcedures.aspx", 600, 436, "Standard Operating Procedures");
                if (oResult.IsSuccess)
                {
                    this.SaveStateValue("CurrentPage", "LicenseStdOperatingProcedures.aspx");
                }
            }
            catch (Exception exept)
            {
                this.OpenErrorBox(exept);
            }
            return (oResult);
        }

        //-------------------------------------------------------------------------

        private Result CopyDetailData(IEndorsement oSourceEndr)
        {
            Result oResult = Result.Success;

            IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);

            if (endorsement != null && endorsement.EndorsementType.DetailPageName.Length > 0)
            {
                oResult = endorsement.CopyEndorsementDetail(oSourceEndr);
            }

            return (oResult);
        }

        /// <summary>
        /// Builds the detail page named by the endorsement type's DetailPageName through the
        /// server's page-extension collection, using its first entry. The endorsement becomes the
        /// extension's parent, and an IEnhancedComponent child of the endorsement becomes its
        /// child; with several such children the last one enumerated is used.
        /// </summary>
        private Result ShowDetailPage()
        {
            Result oResult = Result.Success;

            IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);
            if (endorsement != null && endorsement.EndorsementType.DetailPageName.Length > 0)
            {
                AgencyPageExtensionColl oColl = null;

                ArrayList list1 = new ArrayList();
                list1.Add(endorsement.EndorsementType.DetailPageName);
                oResult = ServerApplication.GetPageExtensionCollection(list1, out oColl);
                if (oResult.IsSuccess && (oColl != null))
                {
                    AgencyPageExtension oExtDetailPage = oColl[0];

                    if (oExtDetailPage != null)
                    {
                        Component objComp = endorsement as Component;
                        if (objComp != null)
                        {
                            foreach (DictionaryEntry de in objComp.Children)
                            {
                                if (de.Value is IEnhancedComponent)
                                {
                                    IEnhancedComponent cmp = (IEnhancedComponent)de.Value;
                                    oExtDetailPage.ChildComponent = cmp;
                                }
                            }
                        }

                        oExtDetailPage.ParentComponent = endorsement;
                        Welririx.UI.Web.Controls.Page oPage = this.Page as Welririx.UI.Web.Controls.Page;
                        // KeepPrevComp must already be in state (every InitView and
                        // OnEndorsementDetailPrevious set it), since unboxing a missing value
                        // would throw.
                        bool bKeepPrevComp = (bool)this.GetStateValue("KeepPrevComp");

                        if (oPage != null)
                        {
                            // On a first visit (KeepPrevComp false) the endorsement is asked to
                            // drop that child from its Children, and the extension is then added
                            // to the form. Coming back through OnEndorsementDetailPrevious skips
                            // this removal.
                            if (!bKeepPrevComp)
                            {
                                Component cmpEndorsement = endorsement as Component;
                                if (cmpEndorsement != null && oExtDetailPage.ParentComponent != null && oExtDetailPage.ChildComponent != null)
                                {
                                    cmpEndorsement.Children.Remove(oExtDetailPage.ChildComponent);
                                }
                            }

                            if (oResult.IsSuccess)
                                oResult = ServerControlUtils.AddPageExtension(oExtDetailPage, oPage.Form, "CreateEndorsementDetail.aspx");
                        }
                    }
                }
            }
            return (oResult);
        }

        /// <summary>
        /// Queues client commands that enable or disable the wizard buttons from the current
        /// endorsement type, then hides buttons on the navigation bar. Expects an endorsement under
        /// m_Endorsement, which SetDefaultValues registers. Results of the queued commands are
        /// summed into the return value.
        /// </summary>
        private Result DisableButtons()
        {
            Result oResult = Result.Success;
            IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);

            // btnEndrNext is enabled only when the type names a detail page that is neither empty
            // nor a single space.
            if (endorsement.EndorsementType.DetailPageName.Length > 0
                && endorsement.EndorsementType.DetailPageName.CompareTo(" ") != 0)
            {
                oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnEndrNext", false));
            }
            else
            {
                oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnEndrNext", true));
            }

            // Whichever of Save or Finish is in play is enabled only once a real type key (greater
            // than 1) is chosen.
            if (bShowSaveNotFinish)
            {
                if (endorsement.EndorsementType.EndorsementTypeKey > 1)
                {
                    oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnEndrSave", false));
                }
                else
                {
                    oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnEndrSave", true));
                }
            }
            else
            {
                if (endorsement.EndorsementType.EndorsementTypeKey > 1)
                {
                    oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnEndrFinish", false));
                }
                else
                {
                    oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnEndrFinish", true));
                }
            }
            if (oResult.IsSuccess)
            {
                bool bDisable = true;
                string sSOP = endorsement.EndorsementType.StandardOperatingProcedure;
                // btnSOP is enabled only when the procedure text is non-blank after trimming.
                if (sSOP != null && sSOP.Trim() != "")
                {
                    bDisable = false;
                }
                oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnSOP", bDisable));
            }
            if (oResult.IsSuccess)
            {
                // Both flags are in state only after the five- and four-argument InitView
                // overloads ran. The counter then decides how many buttons are hidden. When not
                // creating it starts at 1, so only btnEndrFinish is hidden. When creating it
                // starts at 0, so btnEndrFinish and btnEndrNext are both hidden, and the second
                // one found ends the loop. Nothing is hidden unless AddToDataBase is true.
                if ((this.GetStateValue("bAddToDataBase") != null) && (this.GetStateValue("IsCreate") != null))
                {
                    int nButtonNumber = 0;
                    bool bCreate = (bool)this.GetStateValue("IsCreate");
                    if (!bCreate)
                    {
                        nButtonNumber++;
                    }
                    if (this.AddToDataBase)
                    {
                        NavigationBar nbCreateEndorsement = (NavigationBar)this.FindControl("NBCreateEndorsement");
                        if (nbCreateEndorsement != null)
                        {
                            foreach (Welririx.UI.Web.Controls.Button btn in nbCreateEndorsement.Items)
                            {
                                if (btn.ID == "btnEndrFinish")
                                {
                                    btn.Visible = false;
                                    if (nButtonNumber == 1)
                                        break;
                                    nButtonNumber++;
                                }
                                if (bCreate && btn.ID == "btnEndrNext")
                                {
                                    btn.Visible = false;
                                    if (nButtonNumber == 1)
                                        break;
                                    nButtonNumber++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    NavigationBar nbCreateEndorsement = (NavigationBar)this.FindControl("NBCreateEndorsement");
                    if (nbCreateEndorsement != null)
                    {
                        // Hides the button opposite to the one DisableButtons toggled: Finish when
                        // bShowSaveNotFinish is true, Save otherwise.
                        string sButtonID = "";

                        if (this.bShowSaveNotFinish)
                        {
                            sButtonID = "btnEndrFinish";
                        }
                        else
                        {
                            sButtonID = "btnEndrSave";
                        }
                        foreach (Welririx.UI.Web.Controls.Button btn in nbCreateEndorsement.Items)
                        {
                            if (btn.ID == sButtonID)
                            {
                                btn.Visible = false;
                                break;
                            }
                        }
                    }
                }
            }
            return (oResult);
        }

        /// <summary>
        /// Gives the collection's entries with keys below 1000 consecutive keys starting at 2, in
        /// enumeration order; keys of 1000 or more are left alone. Example: keys 5, 1200, 3 become
        /// 2, 1200, 3. Expects the application in CompList.
        /// </summary>
        private void MakeKey()
        {
            int nKey = 1;
            ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_LicenseApp);
            if (app.Endorsements != null)
            {
                foreach (IEndorsement endrs in app.Endorsements)
                {
                    if (endrs.EndorsementKey >= 1000) continue;
                    nKey++;
                    endrs.EndorsementKey = nKey;
                }
            }
        }

        private Result CheckDuplicateEndorsement(out bool bFoundDup)
        {
            Result oResult = Result.Success;
            bFoundDup = false;
            return (oResult);
        }

        /// <summary>
        /// Treats two endorsements as duplicates when their type codes match ignoring case and o is
        /// not Rejected. In "ADD" mode any such match counts. In "UPDATE" mode a match counts only
        /// when the keys differ, so an endorsement is not flagged against its own stored copy. A
        /// null action never matches.
        /// </summary>
        private bool CheckEndorsement(string sAction, IEndorsement o, IEndorsement oEndr)
        {
            bool bDupEndorsement = false;

            if (o.EndorsementType.Code.ToUpper() == oEndr.EndorsementType.Code.ToUpper() && o.Status != LicenseEndorsementStatus.Rejected)
            {
                if (sAction != null && sAction.ToUpper() == "ADD")
                {
                    bDupEndorsement = true;
                }
                else if (sAction != null && sAction.ToUpper() == "UPDATE" && o.EndorsementKey != oEndr.EndorsementKey)
                {
                    bDupEndorsement = true;
                }
            }
            return (bDupEndorsement);
        }

        /// <summary>
        /// Finds the first collection entry whose key equals nKey and copies it into the working
        /// endorsement, then copies its detail data. No match, or a null collection, returns
        /// Success and leaves the working copy unchanged.
        /// </summary>
        private Result GetEndorsementToUpdate(int nKey)
        {
            Result oResult = Result.Success;

            ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_LicenseApp);
            IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);

            if (app.Endorsements != null)
            {
                foreach (IEndorsement endr in app.Endorsements)
                {
                    if (endr != null && endr.EndorsementKey == nKey)
                    {
                        oResult = endorsement.CopyFrom(endr);
                        if (oResult.IsSuccess)
                        {
                            // After the copy, a blank or single-space type code means the type was
                            // not carried over, so the source's type object is assigned directly.
                            if (endorsement.EndorsementType.Code.Length == 0 || endorsement.EndorsementType.Code == " ")
                            {
                                endorsement.EndorsementType = endr.EndorsementType;
                            }
                        }
                        if (!oResult.IsSuccess)
                        {
                            break;
                        }
                        oResult = this.CopyDetailData(endr);
                        break;
                    }
                }
            }
            return (oResult);
        }

        /// <summary>
        /// Removes the first collection entry with the given key; no match leaves the collection
        /// unchanged and still returns Success.
        /// </summary>
        private Result RemoveEndorsementFromCollection(int nKey)
        {
            Result oResult = Result.Success;

            ILicenseApplication app = (ILicenseApplication)this.CompList.GetByID(m_LicenseApp);
            IEndorsement endorsement = (IEndorsement)this.CompList.GetByID(m_Endorsement);

            if (app.Endorsements != null)
            {
                foreach (IEndorsement endr in app.Endorsements)
                {
                    if (endr != null && endr.EndorsementKey == nKey)
                    {
                        app.Endorsements.Remove(endr);
                        // Leaves the loop right after removing, so enumeration does not continue
                        // over the changed collection.
                        break;
                    }
                }
            }
            return (oResult);
        }

        /// <summary>
        /// Delegates validation to the address child applet when one exists; without it Success is
        /// returned, which OnSave accepts only if its severity is Information or Warning.
        /// </summary>
        private Result CheckAddress()
        {
            Result oResult = Result.Success;

            VisualDelegate oChild = this.FindChild("Welririx.Property.AddressFullApplet");

            if (oChild != null)
            {
                return CallChildApplet(oChild, "OnValidate");
            }
            return oResult;
        }

        /// <summary>
        /// Reads the PrimaryKey property of the first child delegate whose moniker matches exactly.
        /// The result is 1 when there are no children, no match, or a null property. The property
        /// value is cast straight to int.
        /// </summary>
        private Result GetPrimaryKey(string sMoniker, out int nPrimaryKey)
        {
            int nAddressKey = 1;
            Result oResult = Result.Success;

            if (this.ChildDelegates.Count > 0)
            {
                foreach (VisualDelegate vd in this.ChildDelegates)
                {
                    if (vd != null)
                    {
                        if (vd.Moniker.CompareTo(sMoniker) == 0)
                        {
                            object subprimarykey = GetDelegateProperty(vd, "PrimaryKey");
                            if (subprimarykey == null)
                                break;
                            else
                            {
                                nAddressKey = (int)subprimarykey;
                                break;
                            }
                        }
                    }
                }
            }
            nPrimaryKey = nAddressKey;
            return (oResult);
        }
    }
}
