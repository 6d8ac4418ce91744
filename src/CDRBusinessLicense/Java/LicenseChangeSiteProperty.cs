/*
 * Drives the change-sites screen for one business license. It loads the license application into a
 * component list and lets the user pick a primary site, which is an address or, when asset support
 * is available, an asset. The user also keeps a grid of associated sites. Saving deletes stored
 * associated rows that were removed, then updates the license inside a transaction. All view data
 * lives in applet state values and a navigation stack of page names, and the top entry decides
 * which of three pages InitialLoad prepares. A separate billing-account flow (options modal,
 * supervisor check, final prompt) ends in OnFinalBillingAccountChangePrompt, which runs the same
 * site update together with a billing transfer under a license transaction.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Welririx.CDR;
using Welririx.Property;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;
using Welririx.AssetManagement.Roadway;
using Welririx.Search;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Keeps its per-view data in applet state rather than in fields, so each property below reads
    /// and writes through GetStateValue and SaveStateValue, and CleanUpStateSettings must clear the
    /// same keys.
    /// </summary>
    public class LicenseChangeSitePropertyApplet : CDRChangeSiteAppletBase
    {
        // Constants.
        private const string m_CDRLICENSE = "LicenseApplication";
        /// <summary>
        /// Component-list IDs: the license application is stored under the key above and the
        /// supervisor approval component under this one; every method fetches them by these IDs.
        /// </summary>
        private const string m_SUPOVR = "SupervisorApproval";
        private const string m_PAGENAV = "PageNav";

        /// <summary>
        /// Server license name checked by HasAsset; the asset site option appears only when the
        /// server holds it and the template enables assets.
        /// </summary>
        private const string m_Asset = "Asset Management";

        #region Session string
        /// <summary>
        /// The session key is built from the view's instance ID, so two open instances don't share
        /// a popup source; BldgApplicationsPopup writes it and PopupClosed reads and removes it.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }
        #endregion

        #region AppStates

        /// <summary>
        /// The kind of primary site in use: "address", "asset", or "blank" when a constraint hides
        /// the choice. SwapInfoControl, OnAssetIDChanged and the save path branch on this string.
        /// </summary>
        protected string PrimarySite
        {
            get
            {
                return (string)GetStateValue("PrimarySite");
            }
            set
            {
                SaveStateValue("PrimarySite", value);
            }
        }
        
        /// <summary>
        /// Missing state reads as false for this flag and the two below, so a fresh view has no
        /// site constraints until InitialLoadCheckConstraints sets them.
        /// </summary>
        protected bool PrimarySiteRequired
        {
            get
            {
                return GetStateValue("PrimarySiteRequired") == null ? false : (bool)GetStateValue("PrimarySiteRequired");
            }
            set 
            {
                SaveStateValue("PrimarySiteRequired", value);
            }
        }

        protected bool AssociatedSiteRequired
        {
            get
            {
                return GetStateValue("AssociatedSiteRequired") == null ? false : (bool)GetStateValue("AssociatedSiteRequired");
            }
            set
            {
                SaveStateValue("AssociatedSiteRequired", value);
            }
        }

        protected bool PrimarySiteDisplayOnly
        {
            get
            {
                return GetStateValue("PrimarySiteDisplayOnly") == null ? false : (bool)GetStateValue("PrimarySiteDisplayOnly");
            }
            set
            {
                SaveStateValue("PrimarySiteDisplayOnly", value);
            }
        }

        /// <summary>
        /// Computed once per view. It is true only when the business-license template shows assets
        /// and the asset server license is purchased, and the result is cached in state so later
        /// reads skip the template load. InitialLoad can force it to true for a license that
        /// already has an asset.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                if (null == GetStateValue("HasAsset"))
                {
                    Result res = Result.Success;

                    ITemplateSetup template = NewComponent<ITemplateSetup>();
                    template.CDRProductFamily = CDRProductFamily.BusinessLicense;

                    template.LoadByKey();

                    bool pHasAsset = template.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);

                    SaveStateValue("HasAsset", pHasAsset);
                    return pHasAsset;
                }
                else
                {
                    return (bool)GetStateValue("HasAsset");
                }
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Set by InitialLoad when the license already has an asset but asset support is otherwise
        /// off. The asset stays visible but locked, and OnSelectSiteRule then restores the saved
        /// asset instead of taking a new one.
        /// </summary>
        protected bool DisableAssetControl
        {
            get
            {
                if (GetStateValue<bool?>("DisableAssetControl") != null)
                {
                    return GetStateValue<bool>("DisableAssetControl");
                }
                return false;
            }
            set
            {
                SaveStateValue("DisableAssetControl", value);
            }
        }

        /// <summary>
        /// Snapshot of the license's asset placement (asset key, linear range, floor and room)
        /// taken by InitialLoad. It is created empty and saved on first access, and later reads
        /// return what is held under the OriginalAsset key.
        /// </summary>
        protected IAssociatedProperty OriginalAsset
        {
            get
            {
                if (GetStateValue("OriginalAsset") == null)
                {
                    Result res = Result.Success;
                    IAssociatedProperty pProp = NewComponent<IAssociatedProperty>();
                    SaveStateValue("OriginalAsset", pProp);
                    return pProp;
                }
                else
                    return GetStateValue("OriginalAsset") as IAssociatedProperty;
            }
        }

        #endregion

        #region Common Methods
        /// <summary>
        /// Clears any earlier supervisor approval and resets the transfer type before opening the
        /// account options modal, so a retried change starts without old approval data. The page
        /// name is pushed so InitialLoad recognises the modal when it loads.
        /// </summary>
        protected override void ChangeAccount()
        {
            ISupervisorApproval oSuperApp = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

            if (oSuperApp != null)
            {
                ((IReadOnlyComponent)oSuperApp).Clear();
            }

            ChangeAccountTransferType = BillingAccountChangeTransferType.None;

            string title = "Account Change Options";
            LoadLocalString(ref title, "LicenseBillAcctChngOptionPageTitle");
            OpenModalWindow(this.PagePath + "/LicenseBillAcctChngOptionPage.aspx", // URL
                            450,
                            425,
                            title);
            AddCurrentPage("LicenseBillAcctChngOptionPage.aspx");
        }

        /// <summary>
        /// Finds the first child delegate whose moniker matches exactly and reads its PrimaryKey
        /// property. When no child matches or the property is null, the key stays 1. The method
        /// always returns Success, so a caller learns of a miss only from the value 1.
        /// </summary>
        private Result GetPrimaryKey(string sMoniker, out int nPrimaryKey)
        {
            int nKey = 1;
            Result oRes = Result.Success;

            if (this.ChildDelegates.Count > 0)
            {
                foreach (VisualDelegate vdele in this.ChildDelegates)
                {
                    if (vdele != null && vdele.Moniker.CompareTo(sMoniker) == 0)
                    {
                        object oValue = GetDelegateProperty(vdele, "PrimaryKey");
                        if (oValue == null)
                            break;

                        nKey = (int)oValue; 
                        break;
                    }
                }
            }
            
            nPrimaryKey = nKey;

            return oRes;
        }

        /// <summary>
        /// Clears every state key this class writes, plus the session popup entry, after the base
        /// cleanup. A new state property needs a matching ClearStateValue here.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("PrimarySite");
            ClearStateValue("PrimarySiteRequired");
            ClearStateValue("AssociatedSiteRequired");
            ClearStateValue("PrimarySiteDisplayOnly");
            VContext.Session.Remove(SessionPopupSource);

            ClearStateValue("PageNav");

            ClearStateValue("HasAsset");
            ClearStateValue("DisableAssetControl");
            ClearStateValue("OriginalAsset");
        }

        /// <summary>
        /// MainComponent is set before the base call, and a new empty navigation stack replaces any
        /// old one. The component list is then emptied and refilled with a fresh license
        /// application and, when absent, a supervisor approval component. Any exception goes to an
        /// error box and the last result is returned.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;
            try
            {
                MainComponent = m_CDRLICENSE;

                Stack pageNav = new Stack();

                if (pageNav != null)
                {
                    SaveStateValue("PageNav", pageNav);
                }

                res = base.SetDefaultValues();

                if (CompList != null)
                    CompList.Clear();

                CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", Context.CurrentUser), m_CDRLICENSE);

                if(CompList.GetByID(m_SUPOVR) == null)
                {
                    ISupervisorApproval oSupApproval = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.SupervisorApproval", null, base.CurrentUser);
                    if(oSupApproval != null)
                        CompList.Add(oSupApproval, m_SUPOVR);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return res;
        }

        /// <summary>
        /// objKey must be a boxed int license key; it is loaded into the license component added by
        /// SetDefaultValues. A failed load is turned into an exception so the same error box
        /// handles it. Only on success is the change-sites window opened and its page pushed onto
        /// the navigation stack.
        /// </summary>
        public override Result InitView(object objKey)
        {
            Result res = Result.Success;

            try
            {
                int nLicenseKey = (int)objKey;
                ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
                oApp.LicenseKey = nLicenseKey;
                res = oApp.LoadByKey();

                if (res.IsSuccess)
                {
                    res = this.OpenWindow(this.PagePath + "/LicenseChangeSiteProperty.aspx",
                                          985,
                                          666);
                    AddCurrentPage("LicenseChangeSiteProperty.aspx");
                }
                else
                    throw new Exception(res.Description);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return res;
        }

        /// <summary>
        /// Applies the site flags held in state to the address and asset child controls, and only
        /// when the main page is on top of the navigation stack. Required wins: display-only is
        /// applied only when PrimarySiteRequired is false. The asset lock from DisableAssetControl
        /// is applied last and only if the base load succeeded.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result res = Result.Success;

            res = base.InitialLoad(id);

            string sPage = GetCurrentPage();

            if (sPage.CompareTo("LicenseChangeSiteProperty.aspx") == 0)
            {
                if (PrimarySiteRequired)
                {
                    AddressControl oAddCtrl = (AddressControl)this.FindControl(this.GetDecoratedName("uccLicApplicationAddress"));
                    if (oAddCtrl != null)
                    {
                        oAddCtrl.Required = true;
                    }

                    AssetControl assetCtrl = (AssetControl)FindControl(this.GetDecoratedName("AssetControl1"));
                    if (assetCtrl != null)
                    {
                        assetCtrl.AssetRequired = true;
                    }
                }
                else
                {
                    if (PrimarySiteDisplayOnly)
                    {
                        AddressControl oAddCtrl = (AddressControl)this.FindControl(this.GetDecoratedName("uccLicApplicationAddress"));
                        if (oAddCtrl != null)
                        {
                            oAddCtrl.Type = AddressControl.ControlType.DisplayOnly;
                        }

                        AssetControl assetCtrl = (AssetControl)FindControl(this.GetDecoratedName("AssetControl1"));
                        if (assetCtrl != null)
                        {
                            assetCtrl.AssetControlEnabled = false;
                        }
                    }
                }

                if (res.IsSuccess)
                {
                    if (DisableAssetControl)
                    {
                        AssetControl assetCtrl = (AssetControl)FindControl(this.GetDecoratedName("AssetControl1"));
                        if (assetCtrl != null)
                            assetCtrl.AssetControlEnabled = false;

                        // Shows a localized note explaining why the asset control is locked.
                        Label asset = (Label)FindControl("lbAssetDisable");
                        if (asset != null)
                            asset.Text = LoadLocalString("AssetIsCurrentlyDisabled");
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Prepares whichever page is on top of the navigation stack. For the main page it works
        /// out the primary site from the loaded license, adds the asset option to the site
        /// drop-down, and applies access rights. It then refreshes the grids, applies milestone
        /// constraints and swaps in the matching info control.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = base.InitialLoad();

            string sPage = GetCurrentPage();

            if (sPage.CompareTo("LicenseChangeSiteProperty.aspx") == 0)
            {
                #region LicenseChangeSiteProperty.aspx
                ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

                if (oLicApp != null)
                {
                    int nPrimarySiteCount = 0;
                    // Keys 0 and 1 count as no site here. AddressKey 57 with AssetKey 1 gives a
                    // count of 1 and PrimarySite "address". AddressKey 57 with AssetKey 12 gives a
                    // count of 2 and PrimarySite "asset", until the check below resets it.
                    PrimarySite = "address";

                    if (oLicApp.Address.AddressKey != 0 && oLicApp.Address.AddressKey != 1)
                    {
                        ++nPrimarySiteCount;
                        PrimarySite = "address";
                    }

                    if (oLicApp.Asset.AssetKey != 0 && oLicApp.Asset.AssetKey != 1)
                    {
                        ++nPrimarySiteCount;
                        PrimarySite = "asset";

                        // The asset placement is copied so that OnSelectSiteRule can put it back
                        // when the user switches away and back while the asset control is locked.
                        OriginalAsset.Asset.AssetKey = oLicApp.Asset.AssetKey;
                        OriginalAsset.LinearFromFeet = oLicApp.LinearFromFeet;
                        OriginalAsset.LinearFromMeters = oLicApp.LinearFromMeters;
                        OriginalAsset.LinearToFeet = oLicApp.LinearToFeet;
                        OriginalAsset.LinearToMeters = oLicApp.LinearToMeters;
                        OriginalAsset.BuildingFloor.FloorDetailKey = oLicApp.BuildingFloor.FloorDetailKey;
                        OriginalAsset.BuildingRoom.RoomDetailKey = oLicApp.BuildingRoom.RoomDetailKey;

                        // A license that already has an asset keeps it visible even when asset
                        // support is off, but DisableAssetControl locks it against change.
                        if (!HasAsset)
                        {
                            HasAsset = true;
                            DisableAssetControl = true;
                        }
                    }

                    // The "asset" item is added to the drop-down here at run time, only when
                    // assets are available, so SwapInfoControl can select it by value.
                    if (HasAsset)
                    {
                        DropDownBox ddbSiteType = (DropDownBox)FindControl("ddbSiteType");
                        DropDownItem ddiAsset = new DropDownItem();
                        if (ddbSiteType != null && ddiAsset != null)
                        {
                            ddiAsset.ID = "ddiAsset";
                            ddiAsset.Value = "asset";
                            ddiAsset.Text = "Asset";
                            ddiAsset.Image = "";
                            ddbSiteType.AddItem(ddiAsset);
                        }
                    }

                    // An address and an asset both set breaks the single-primary rule. The address
                    // is dropped and PrimarySite returns to "address", leaving the user to pick
                    // again; the asset key itself is not cleared here.
                    if (nPrimarySiteCount > 1)
                    {
                        OpenMessageBox("This application has more than one primary location set. Clearing all primary locations. Set a new primary location.");
                        oLicApp.Address = null;
                        PrimarySite = "address";
                    }

                    SetControlValueContaining("ebApNumber", oLicApp.LicenseNumber);
                }
                
                res += SetAccess();

                res += LoadSitesGrids();

                // Constraints depend on the license's milestone, so they are looked up only when
                // the process state key is above 1.
                if (oLicApp.ProcessState.ProcessStateKey > 1)
                {
                    #region check if license process state is <> NEW
                    res += InitialLoadCheckConstraints();
                    #endregion
                }

                #region Set the info
                res += SwapInfoControl();
                #endregion                

                #endregion LicenseChangeSiteProperty.aspx
            }
            else if (sPage.CompareTo("LicenseBillAcctChngOptionPage.aspx") == 0)
            {
                // The English text is the default passed by reference to LoadLocalString under the
                // resource key, then placed in the modal's label.
                string msg = "Changing the primary site will also change the associated account.  ";
                this.LoadLocalString(ref msg, "BillAcctChangePromptMessage");
                this.SetControlValue("Label12", msg);
            }
            else if (sPage.CompareTo("LicensePrimaryChkBillAcctChng.aspx") == 0)
            {
                // On the supervisor check page, when the chosen transfer needs no approval, the
                // approval group and its fields are hidden and made optional so page validation
                // doesn't demand a supervisor name. The comments group is then moved into the
                // freed position.
                if (!TransferRequiresApproval())
                {
                    GroupBox gbSupApp = (GroupBox)this.FindControl( "gbSupApproval" );

                    if( gbSupApp != null )
                    {
                        gbSupApp.Visible = false;
                        EditBox ebsupusername = (EditBox)this.FindControl( "ebsupusername" );

                        if ( ebsupusername != null )
                        {
                            ebsupusername.Visible = false;
                            ebsupusername.Required = false;
                            ebsupusername.Enabled = false;
                        }

                        EditBox ebsuppassword = (EditBox)this.FindControl( "ebSupPassword" );

                        if ( ebsuppassword != null )
                        {
                            ebsuppassword.Visible = false;
                            ebsuppassword.Enabled = false;
                        }
                    }

                    GroupBox gbComment = (GroupBox)this.FindControl( "gbComments" );

                    if( gbComment != null )
                    {
                        gbComment.Style["Top"] = gbSupApp.Style["Top"];
                        gbComment.Style["Left"] = gbSupApp.Style["Left"];
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Navigation stack entries are page file names; the top one is what GetCurrentPage returns
        /// and what InitialLoad branches on.
        /// </summary>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            Stack stkPageNav = (Stack)GetStateValue("PageNav");
            if (stkPageNav != null)
                stkPageNav.Push(sCurrentPageUrl);
        }

        /// <summary>
        /// Pops the current page and returns the one now on top without removing it. It needs at
        /// least two entries, because Stack.Pop and Stack.Peek throw InvalidOperationException on
        /// an empty stack. It returns "" only when the stack is missing from state.
        /// </summary>
        private string GetPreviousPage()
        {
            string sPage = "";
            Stack stkPageNav = (Stack)GetStateValue("PageNav");

            if (stkPageNav != null)
            {
                stkPageNav.Pop();
                sPage = (string)stkPageNav.Peek();
            }

            return sPage;
        }

        /// <summary>
        /// Peeks without popping, so repeated loads of the same page see the same name; a present
        /// but empty stack makes Peek throw InvalidOperationException.
        /// </summary>
        private string GetCurrentPage()
        {
            string sPage = "";
            Stack stkPageNav = (Stack)GetStateValue("PageNav");

            if (stkPageNav != null)
                sPage = (string)stkPageNav.Peek();
         
            return sPage;
        }

        /// <summary>
        /// Refreshes the gAddressesGrid state if that control holds one, otherwise every GridState
        /// among the view's control values. The returned result stays NoDataFound in both branches.
        /// </summary>
        public Result RefreshCurrentGrid()
        {
            Result res = Result.NoDataFound;

            object obj = GetControlValue("gAddressesGrid");
            if (obj is GridState)
            {
                ((GridState)obj).Refresh(true);
            }
            else
            {
                IDictionaryEnumerator ide = VContext.ControlValues.GetEnumerator();

                if (ide != null)
                    while (ide.MoveNext())
                    {
                        if (ide.Value is GridState)
                        {
                            GridState gState = ide.Value as GridState; 
                            gState.Refresh(true);
                        }
                    }
            }

            return res;
        }

        /// <summary>
        /// Empties the component list before closing without a result, so no edits held in the
        /// in-memory license survive the cancel.
        /// </summary>
        public void OnBldgChangeSitePropertyCancel()
        {
            CompList.Clear();
            this.CloseView(false);
        }

        /// <summary>
        /// Save goes ahead only when page controls validate and the child applets return a success
        /// of Information severity. It rejects a primary site that is also an associated site and
        /// enforces the associated-site constraint. It then runs the address child's validation and
        /// rebuilds linked locations. Last, it writes the sites through ProcessSiteUpdate, checking
        /// for an account change first when billing is licensed.
        /// </summary>
        public Result OnLicenseChangeSitePropertySave()
        {
            Result res = Result.Success;

            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (ValidatePageControls() && res.IsSuccess)
            {
                res = ValidateChildApplets();
                if (res.IsSuccess && res.Severity == ResultSeverity.Information)
                {
                    if (oLicApp != null)
                    {
                        #region validate dup address case
                        // Set to false when any associated site equals the primary. The break
                        // inside each case leaves only the switch, so the loop keeps running, but
                        // once false the flag stays false.
                        bool bCheckDup = true;

                        foreach (IAssociatedProperty oAssocProp in oLicApp.AssociatedProperties)
                        {
                            ApplicationSiteOption assocType = oAssocProp.Type;
                            switch (assocType)
                            {
                                case ApplicationSiteOption.Address:
                                    {
                                        #region Validate for duplicates - Address
                                        if (oAssocProp.Address.AddressKey == oLicApp.Address.AddressKey)
                                        {
                                            bCheckDup = false;
                                            break;
                                        }
                                        #endregion
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    {
                                        // An asset association matches only when asset, floor,
                                        // room and all four linear values agree. Distances are
                                        // compared after rounding to four decimals, so 12.34567
                                        // and 12.34571 (both 12.3457) count as equal.
                                        if (((IBaseAsset)oAssocProp.Asset).AssetKey == ((IBaseAsset)oLicApp.Asset).AssetKey
                                            && oAssocProp.BuildingFloor.FloorDetailKey == oLicApp.BuildingFloor.FloorDetailKey
                                            && oAssocProp.BuildingRoom.RoomDetailKey == oLicApp.BuildingRoom.RoomDetailKey
                                            && Math.Round(oAssocProp.LinearFromFeet, 4) == Math.Round(oLicApp.LinearFromFeet, 4)
                                            && Math.Round(oAssocProp.LinearFromMeters, 4) == Math.Round(oLicApp.LinearFromMeters, 4)
                                            && Math.Round(oAssocProp.LinearToFeet, 4) == Math.Round(oLicApp.LinearToFeet, 4)
                                            && Math.Round(oAssocProp.LinearToMeters, 4) == Math.Round(oLicApp.LinearToMeters, 4))
                                        {
                                            bCheckDup = false;
                                            break;
                                        }
                                        break;
                                    }
                            }
                        }

                        if (!bCheckDup)
                        {
                            res = new Result(2290974L, ResultSeverity.Error, "Duplicate Site");
                        }
                        #endregion

                        #region Check Constraint
                        // Applies only when a milestone constraint set AssociatedSiteRequired.
                        // Linked locations don't count: a license with three linked rows and no
                        // user-added rows has a count of 0 and fails with "Site Constraint Error".
                        bool bCheckConstraint = true;

                        if (AssociatedSiteRequired && res.IsSuccess)
                        {
                            int nAssetCount = 0;

                            foreach (IAssociatedProperty oAssocProp in oLicApp.AssociatedProperties)
                            {
                                if (!oAssocProp.isLinkedLocation)
                                    ++nAssetCount;
                            }

                            if (nAssetCount <= 0)
                                bCheckConstraint = false;
                        }

                        if (!bCheckConstraint)
                        {
                            res = new Result(2290975L, ResultSeverity.Error, "Site Constraint Error");
                        }
                        #endregion

                        if (res.IsSuccess)
                        {
                            if (bCheckDup)
                            {
                                #region check address
                                // Runs the address child's OnValidate. Any severity other than
                                // Information ends the save here, returning Success with nothing
                                // written.
                                res = CheckAddress();
                                if (res.Severity != ResultSeverity.Information)
                                    return Result.Success;

                                if (res.IsSuccess)
                                    res = FillLinkedLocation();
                                if (!res.IsSuccess)
                                {
                                    new Result(2290973L, ResultSeverity.Error, "Linked Site Error");
                                }

                                if (res.IsSuccess)
                                {
                                    // Defaults to 1 when the address child isn't found, the value
                                    // the key > 1 checks treat as no address.
                                    int nAddKey = 1;

                                    if (PrimarySite.Equals("address"))
                                    {

                                        // Location is saved here and put back after the
                                        // linked-location refill and grid reload, so the license
                                        // keeps its Location value through the refill.
                                        string sLoc = oLicApp.Location;

                                        // The address key comes from the address child applet
                                        // rather than from the license, so the saved primary
                                        // address is whatever that child currently holds.
                                        GetPrimaryKey("Welririx.Property.AddressFullApplet", out nAddKey);

                                        oLicApp.Address.AddressKey = nAddKey;

                                        res = FillLinkedLocation(ApplicationSiteOption.Address, nAddKey);
                                        res += LoadSitesGrids();

                                        oLicApp.Location = sLoc;
                                    }
                                    else
                                    {
                                        // For an asset or blank primary, the address is cleared
                                        // and its key set to 1, which the key > 1 checks treat as
                                        // unset.
                                        res = ((IReadOnlyComponent)oLicApp.Address).Clear();
                                        oLicApp.Address.AddressKey = 1;
                                    }

                                    if (res.IsSuccess)
                                    {
                                        // With the billing server license, HasAccountChanged runs
                                        // first. If it succeeds with code 2290988, neither the
                                        // site update nor the account-key update runs here. The
                                        // billing-account methods at the end of the class hold the
                                        // path that calls ProcessSiteUpdate together with a
                                        // billing transfer. Without billing, the sites are updated
                                        // directly.
                                        if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                                        {
                                            res = base.HasAccountChanged(oLicApp, (short)oLicApp.LicenseType.AccountTypeConfiguration);
                                            if (res.IsSuccess && res.Code != 2290988L)
                                            {
                                                res = ProcessSiteUpdate(oLicApp, true);
                                                if (res.IsSuccess)
                                                {
                                                    res = base.UpdateAccountKey(oLicApp as ICommonApplication);
                                                }
                                            }
                                        }
                                        else
                                            res = ProcessSiteUpdate(oLicApp, true);
                                    }
                                }
                                #endregion check address
                            }
                            else
                            {
                                // failed check constraint or validate dup address
                                return res;
                            }
                        }
                        else
                        {
                            // failed check constraint or validate dup address
                            return res;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Loads the stored associated sites for the license and deletes those whose key no longer
        /// appears in the in-memory collection. It then writes the license with
        /// ProcessCollectionsRecursively set, all under the "Update Sites" transaction on the
        /// loaded collection. For example, stored keys 3, 5 and 8 against in-memory keys 3, 8 and 9
        /// delete 5 and leave 9 to UpdateLicense. On a failed update the grids are refreshed and
        /// the transaction rolled back.
        /// </summary>
        private Result ProcessSiteUpdate(ILicenseApplication licenseApplication, bool closeView)
        {
            Result res = Result.Success;

            IAssociatedPropertyCollection oOriginalAssocProps = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.BusinessLicense.AssociatedPropertyCollection");

            if (oOriginalAssocProps != null)
            {
                oOriginalAssocProps.LicenseApplication = licenseApplication.LicenseKey;
                res = oOriginalAssocProps.Load();

                if (res.IsSuccess) //OK: We successfully loaded the list before updating...so we are safe to delete out of it...
                {
                    oOriginalAssocProps.BeginTransaction("Update Sites");

                    // Deletion results are accumulated with +=, so one failed load or delete makes
                    // res fail and the license update below is skipped.
                    foreach (IAssociatedProperty oOrigProp in oOriginalAssocProps)
                    {
                        bool bDeleteProp = true;

                        foreach (IAssociatedProperty oModProp in licenseApplication.AssociatedProperties)
                        {
                            if (oOrigProp.AssociatedPropertyKey == oModProp.AssociatedPropertyKey) //OK: do not delete it, since it still exists
                            {
                                bDeleteProp = false;
                                break;
                            }
                        }

                        if (bDeleteProp)
                        {
                            // Each deletion uses a freshly created component loaded by the stored
                            // key, not the item being enumerated.
                            IAssociatedProperty oAssocProp = (IAssociatedProperty)NewComponent("Welririx.CDR.BusinessLicense.AssociatedProperty");

                            if (oAssocProp != null)
                            {
                                oAssocProp.AssociatedPropertyKey = oOrigProp.AssociatedPropertyKey;
                                res += oAssocProp.LoadByKey();
                                if (res.IsSuccess)
                                {
                                    res += oAssocProp.DeleteAssociatedProperty();
                                }
                            }
                            else
                            {
                                OpenMessageBox("Cannot create AssociatedProperty component.");
                            }
                        }
                    }

                    //Now start processing...
                    if (res.IsSuccess)
                    {
                        if (res.IsSuccess)
                        {
                            licenseApplication.ProcessCollectionsRecursively = true;
                            res = licenseApplication.UpdateLicense();
                            if (res.IsSuccess)
                            {
                                oOriginalAssocProps.CommitTransaction("Update Sites");

                                int nKey = licenseApplication.LicenseKey;
                                string sLicenseNum = licenseApplication.LicenseNumber;

                                // closeView is false when OnFinalBillingAccountChangePrompt calls
                                // this; that method commits its own license transaction and closes
                                // the view itself after the billing transfer.
                                if (closeView)
                                {
                                    this.CloseView(                              
                                                nKey,
                                                null,
                                                true,
                                                true,
                                                nKey,
                                                "Successfully changed sites for License #",
                                                sLicenseNum,
                                                "",
                                                "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet",
                                                nKey
                                                );
                                }
                            }
                            else
                            {
                                LoadSitesGrids();
                                oOriginalAssocProps.RollBackTransaction("Update Sites");
                            }
                        }
                        else
                        {
                            #region reload the grid to reflect the new changes
                            LoadSitesGrids();
                            #endregion reload the grid to reflect the new changes
                            oOriginalAssocProps.RollBackTransaction("Update Sites");
                        }
                    }
                    else
                    {
                        #region reload the grid to reflect the new changes
                        LoadSitesGrids();
                        #endregion reload the grid to reflect the new changes
                        oOriginalAssocProps.RollBackTransaction("Update Sites");
                    }
                }
                else
                {
                    oOriginalAssocProps.RollBackTransaction("Update Sites");
                }
            }
            else
            {
                OpenMessageBox("Cannot create AssociatedProperty collection component.");
            }

            return res;
        }
        #endregion

        /// <summary>
        /// Remembers which control raised the popup (VContext.SourceID) under the instance session
        /// key, so PopupClosed can write the selection back into that control.
        /// </summary>
        public Result BldgApplicationsPopup()
        {
            Result res = Result.Success;
            object[] param = { true };

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            res = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", PopupClosed, param);

            return res;
        }

        /// <summary>
        /// Acts only when the popup returned a GridState and the source entry is still in session.
        /// The entry is removed before use, so a second close does nothing. The selected key is
        /// written into the remembered control as a string; with no selection the entry is still
        /// removed and Success is returned.
        /// </summary>
        public Result PopupClosed( params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState
                && VContext.Session[SessionPopupSource] != null)
            {
                string sKey = (string)(VContext.Session[SessionPopupSource]);
                VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;
                if (gs.SelectedKey != null)
                {
                    #region Open selected by default
                    foreach (GridState.GridRow gr in gs.SelectedRows)
                    {
                        foreach (GridState.GridCell gc in gr.Cells)
                        {
                            if (((System.Web.UI.Control)gc.Column).ID != null && gc.Column.Bind.CompareTo("LicenseApplication.LicenseKey") == 0)
                            {
                                int nBuldAppKey = 0;
                                nBuldAppKey = int.Parse(gc.Value.ToString());
                                break;
                            }
                        }
                    }
                    #endregion

                    return SetControlValue(sKey, Converter.CastToString(gs.SelectedKey));
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Control names are matched by containment, so decorated names of the grLinkSite and
        /// grAssocProp grids are found; a missing grid is skipped.
        /// </summary>
        public Result LoadSitesGrids()
        {
            Result res = Result.Success;

            GridState oAddGrid = (GridState)GetControlValueContaining("grLinkSite");
            GridState oParcGrid = (GridState)GetControlValueContaining("grAssocProp");

            if (oAddGrid != null)
            {
                oAddGrid.Refresh(true);
            }
            if (oParcGrid != null)
            {
                oParcGrid.Refresh(true);
            }

            return res;
        }

        /// <summary>
        /// Removes every linked-location row from the license's associated sites and keeps
        /// user-added rows. Matching rows are gathered into a separate collection first and removed
        /// in a second loop, so the license collection is not changed while it is being enumerated.
        /// res holds only the last Remove result.
        /// </summary>
        public Result ClearLinkedLocation()
        {
            Result res = Result.Success;

            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicApp != null)
            {
                IAssociatedPropertyCollection lassocs = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.BusinessLicense.AssociatedPropertyCollection", CurrentUser);

                foreach (IAssociatedProperty oAssocProp in oLicApp.AssociatedProperties)
                {
                    if (oAssocProp.isLinkedLocation)
                    {
                        ((IComponentCollection)lassocs).Add(oAssocProp);
                    }
                }

                foreach (IAssociatedProperty oProp in lassocs)
                {
                    res = ((IComponentCollection)oLicApp.AssociatedProperties).Remove(oProp);
                }
            }

            LoadSitesGrids();

            return res;
        }

        /// <summary>
        /// Picks the primary to rebuild linked locations from: the address if its key is above 1,
        /// otherwise the asset, otherwise linked rows are only cleared. For example, AddressKey 1
        /// with AssetKey 42 rebuilds from asset 42.
        /// </summary>
        private Result FillLinkedLocation()
        {
            Result res = Result.Success;

            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicApp != null)
            {
                if (oLicApp.Address.AddressKey > 1)
                    res = FillLinkedLocation(ApplicationSiteOption.Address, oLicApp.Address.AddressKey);
                else if (oLicApp.Asset.AssetKey > 1)
                    res = FillLinkedLocation(ApplicationSiteOption.Asset, oLicApp.Asset.AssetKey);
                else
                    res = ClearLinkedLocation();
            }

            return res;
        }

        /// <summary>
        /// A key of 0 or 1 leaves the primary key unchanged, but linked rows are still cleared and
        /// refilled from whatever primary the license holds. Old linked rows are cleared before
        /// FillLinkedProperties, and the refill is skipped if clearing fails.
        /// </summary>
        public Result FillLinkedLocation(ApplicationSiteOption type, int key)
        {
            Result res = Result.Success;

            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicApp != null)
            {
                if (key > 1)
                {
                    switch (type)
                    {
                        case ApplicationSiteOption.Address:
                            oLicApp.Address.AddressKey = key;
                            break;

                        case ApplicationSiteOption.Asset:
                            oLicApp.Asset.AssetKey = key;
                            break;
                    }
                }

                res = ClearLinkedLocation();

                if (res.IsSuccess)
                    res = oLicApp.FillLinkedProperties();
            }

            return res;
        }

        /// <summary>
        /// Without the address child the check passes with a plain Success.
        /// </summary>
        private Result CheckAddress()
        {
            Result res = Result.Success;

            VisualDelegate oDelegate = this.FindChild("Welririx.Property.AddressFullApplet");
            if (oDelegate != null)
            {
                return CallChildApplet(oDelegate, "OnValidate");
            }

            return res;
        }

        public void PropertyIDPopupSearch()
        {

        }

        /// <summary>
        /// Handles a change of the site-type drop-down. Linked rows are cleared first, then the
        /// side not chosen is cleared in both the child applet and the license. Choosing "address"
        /// wipes the asset, floor, room and linear range. Any other value, including "blank", is
        /// treated as asset and clears the address.
        /// </summary>
        public void OnSelectSiteRule()
        {
            string sSelected = (string)GetControlValue("ddbSiteType");

            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicApp != null)
            {
                ClearLinkedLocation();

                if (sSelected == "address")
                {
                    ClearChildAsset();
                    this.PrimarySite = "address";

                    oLicApp.Asset.Clear();
                    oLicApp.BuildingFloor.Clear();
                    oLicApp.BuildingRoom.Clear();

                    oLicApp.LinearFromFeet = 0.0;
                    oLicApp.LinearFromMeters = 0.0;
                    oLicApp.LinearToFeet = 0.0;
                    oLicApp.LinearToMeters = 0.0;
                }
                else
                {
                    ClearChildAddress();
                    this.PrimarySite = "asset";

                    ((IReadOnlyComponent)oLicApp.Address).Clear();

                    // With a locked asset control the user cannot pick a new asset, so the
                    // snapshot from InitialLoad is restored and linked rows are rebuilt from it.
                    if (DisableAssetControl)
                    {
                        oLicApp.Asset.AssetKey = OriginalAsset.Asset.AssetKey;
                        oLicApp.LinearFromFeet = OriginalAsset.LinearFromFeet;
                        oLicApp.LinearFromMeters = OriginalAsset.LinearFromMeters;
                        oLicApp.LinearToFeet = OriginalAsset.LinearToFeet;
                        oLicApp.LinearToMeters = OriginalAsset.LinearToMeters;
                        oLicApp.BuildingFloor.FloorDetailKey = OriginalAsset.BuildingFloor.FloorDetailKey;
                        oLicApp.BuildingRoom.RoomDetailKey = OriginalAsset.BuildingRoom.RoomDetailKey;

                        //Make sure the linked location are syncronized with this new asset...
                        FillLinkedLocation();
                        LoadSitesGrids();
                    }
                }

                SwapInfoControl();
            }
            else
            {
                OpenMessageBox("Unable to get LicenseApplication from the CompList.");
            }
        }

        /// <summary>
        /// Passes false to the child's ClearAddress; without the child the call does nothing and
        /// returns Success.
        /// </summary>
        private Result ClearChildAddress()
        {
            Result res = Result.Success;

            VisualDelegate oDelegate = this.FindChild("Welririx.Property.AddressFullApplet");
            if (oDelegate != null)
            {
                return CallChildApplet(oDelegate, "ClearAddress", new object[] { false });
            }

            return res;
        }

        /// <summary>
        /// Applet IDs are collected first and removed afterwards, so ChildDelegates is not changed
        /// while it is enumerated. Matching is by substring, so every asset-control child is
        /// removed, not just the first.
        /// </summary>
        private void ClearChildAsset()
        {
            ArrayList t = new ArrayList();
            foreach (VisualDelegate vd in ChildDelegates)
            {
                if (vd.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
                {
                    t.Add(vd.AppletID);
                }
            }

            foreach (object o in t)
                RemoveChild((string)o);
        }

        /// <summary>
        /// Swaps the info panel to match PrimarySite. For "blank" no swap happens, but the
        /// drop-down is still set to the current value.
        /// </summary>
        private Result SwapInfoControl()
        {
            Result oRes = Result.Success;

            if (PrimarySite == "address")
                oRes = SwapView("ctlInfo", base.PagePath + "/InfoAddress.ascx");
            else if (PrimarySite == "asset")
                oRes = SwapView("ctlInfo", Utilities.UrlCombine(base.PagePath, "InfoAsset.ascx"));

            SetControlValue("ddbSiteType", PrimarySite);

            return oRes;
        }

        /// <summary>
        /// Starts the add-associated-site flow and adds its result onto Success.
        /// </summary>
        public Result Continue()
        {
            Result res = Result.Success;

            res += OnAssocPropAdd();

            return res;
        }

        public Result RefreshAssocPropGrid()
        {
            Result res = Result.NoDataFound;

            res = LoadSitesGrids();

            return res;
        }

        /// <summary>
        /// Removes from the license every key the grid reports as deleted, then refreshes. Only the
        /// in-memory collection changes here; ProcessSiteUpdate deletes the stored rows at save
        /// time.
        /// </summary>
        public Result OnAssocPropDelete()
        {
            Result res = Result.Success;

            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicApp != null)
            {
                GridState dataGridState = (GridState)GetControlValueContaining("grAssocProp");

                if (dataGridState != null)
                {
                    foreach (int id in dataGridState.DeletedKeys)
                    {
                        oLicApp.AssociatedProperties.RemoveByKey(id);
                    }
                }
                else
                {
                    OpenMessageBox("Could not get GridState.");
                }
            }
            else
            {
                OpenMessageBox("Could not get License Application from CompList.");
            }

            RefreshAssocPropGrid();

            return res;
        }

        /// <summary>
        /// Returns true only when the site is not already an associated site (isAssocPropADuplicate
        /// returns NoDataFound) and is not identical to the primary site. Each rejection shows its
        /// localized message. The asset comparison uses the same four-decimal rounding as the save
        /// check.
        /// </summary>
        private bool ValidateAssociatedSite(IAssociatedProperty oProp)
        {
            Result res = Result.Success;

            bool bRes = false;

            string sAssocLinked = "AssocLinked";
            string sAssocAsPrimary = "AssocAsPrimary";

            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicApp != null)
            {
                if (oLicApp.isAssocPropADuplicate(oProp).IsNoDataFound)
                {
                    bool bAssocAsPrimary = false;

                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            {
                                if (oLicApp.Address.AddressKey == oProp.Address.AddressKey)
                                {
                                    bAssocAsPrimary = true;
                                }
                                break;
                            }

                        case ApplicationSiteOption.Asset:
                            {
                                if (((IBaseAsset)oLicApp.Asset).AssetKey == ((IBaseAsset)oProp.Asset).AssetKey
                                    && oLicApp.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey
                                    && oLicApp.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey
                                    && Math.Round(oLicApp.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4)
                                    && Math.Round(oLicApp.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4)
                                    && Math.Round(oLicApp.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4)
                                    && Math.Round(oLicApp.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4))
                                {
                                    bAssocAsPrimary = true;
                                }
                                break;
                            }
                    }

                    if (!bAssocAsPrimary)
                    {
                        bRes = true;
                    }

                    else
                    {
                        OpenMessageBox(LoadLocalString(sAssocAsPrimary));
                    }
                }
                else
                {
                    OpenMessageBox(LoadLocalString(sAssocLinked));
                }
            }

            return bRes;
        }

        /// <summary>
        /// obj[0] is the grid key of the row to edit. A copy is sent to the selection popup, so the
        /// row in the license stays untouched unless OnAssocChangeClosed accepts the edited copy.
        /// </summary>
        public Result OnAssocPropChange(params object[] obj)
        {
            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            Result res = Result.Success;

            res = ValidateChildApplets();

            if (res.IsSuccess && oLicApp != null)
            {
                IAssociatedProperty oComp = NewComponent<IAssociatedProperty>();
                res = oLicApp.AssociatedProperties.FindByKey(obj[0], ref oComp);

                IAssociatedProperty oCopyComp = NewComponent<IAssociatedProperty>();
                res += oCopyComp.CopyFrom(oComp);

                res += CallChildApplet("Welririx.CDR.BusinessLicense.LicenseAssociatedPropertySelectApplet",
                            OnAssocChangeClosed,
                            oCopyComp);
            }

            return res;
        }

        /// <summary>
        /// Validates the edited copy, then copies its fields one by one onto the existing row with
        /// the same key, so the row keeps its place in the collection. Parcel, property, address
        /// and asset are copied as keys only.
        /// </summary>
        public Result OnAssocChangeClosed(params object[] obj)
        {
            Result res = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oNewProp = (IAssociatedProperty)obj[0];

                if (oNewProp != null)
                {
                    ILicenseApplication oLicApp = (ILicenseApplication) CompList.GetByID(m_CDRLICENSE);

                    if (oLicApp != null)
                    {
                        if (ValidateAssociatedSite(oNewProp))
                        {
                            IAssociatedProperty oProp = NewComponent<IAssociatedProperty>();
                            res = oLicApp.AssociatedProperties.FindByKey(oNewProp.AssociatedPropertyKey, ref oProp);

                            oProp.Type = oNewProp.Type;
                            oProp.SiteRelationship = oNewProp.SiteRelationship;
                            oProp.SiteStatus = oNewProp.SiteStatus;
                            oProp.StartDateTime = oNewProp.StartDateTime;
                            oProp.EndDateTime = oNewProp.EndDateTime;
                            oProp.Comments = oNewProp.Comments;

                            oProp.Address.AddressKey = oNewProp.Address.AddressKey;

                            oProp.Asset.AssetKey = oNewProp.Asset.AssetKey;

                            oProp.Property.PropertyKey = oNewProp.Property.PropertyKey;
                            oProp.Parcel.ParcelKey = oNewProp.Parcel.ParcelKey;

                            oProp.BuildingFloor = oNewProp.BuildingFloor; ;
                            oProp.BuildingRoom = oNewProp.BuildingRoom;
                            oProp.LinearFromFeet = oNewProp.LinearFromFeet;
                            oProp.LinearToFeet = oNewProp.LinearToFeet;
                            oProp.LinearFromMeters = oNewProp.LinearFromMeters;
                            oProp.LinearToMeters = oNewProp.LinearToMeters;

                            res += RefreshAssocPropGrid();
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// A warning from child validation blocks the popup even though it counts as success.
        /// </summary>
        public Result OnAssocPropAdd()
        {
            Result res = Result.Success;

            res = ValidateChildApplets();

            if (res.IsSuccess && res.Severity != ResultSeverity.Warning)
            {
                res = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseAssociatedPropertySelectApplet",
                                OnAssocPopupClosed, null);
            }

            return res;
        }

        /// <summary>
        /// Accepts the popup's site only when the key for its chosen type is above 1; an Address
        /// type with AddressKey 1 is ignored. Accepted sites get the next free key and are marked
        /// user-added (not linked) before validation, so ClearLinkedLocation won't remove them
        /// later.
        /// </summary>
        public Result OnAssocPopupClosed(params object[] obj)
        {
            Result res = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];

                if (oProp != null)
                {
                    if ((oProp.Type == ApplicationSiteOption.Address && oProp.Address.AddressKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Asset && oProp.Asset.AssetKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Parcel && oProp.Parcel.ParcelKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Property && oProp.Property.PropertyKey > 1))
                    {
                        ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

                        if (oLicApp != null)
                        {
                            oProp.AssociatedPropertyKey = oLicApp.AssociatedProperties.NextAvailableKey;
                            oProp.isLinkedLocation = false;

                            if (ValidateAssociatedSite(oProp))
                            {
                                oLicApp.AssociatedProperties.Add(oProp);
                                res = RefreshAssocPropGrid();
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Each grid right is checked with two paths, one under the license type and one under the
        /// current status code, both passed to a single HaveAccRight call. The map drawer button is
        /// enabled only when both the type-level and the status-level View Map checks pass.
        /// </summary>
        protected Result SetAccess()
        {
            Result res = Result.Success;

            ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oApp != null)
            {
                string sLicTyp = oApp.LicenseType.LicenseType;

                Grid com = (Grid)FindControl(this.GetDecoratedName("grAssocProp"));

                if (com != null)
                {
                    #region Grid permission checking
                    com.CanAdd = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicTyp + "/License/View License/Action Menu/Change Sites/Associated Sites/Add",
                                                         "CDR/Business License/Status Codes/License/View License/Action Menu/Change Sites/Associated Sites/Add/Status/" + oApp.BusinessLicenseStatus.Code);

                    com.CanDelete = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicTyp + "/License/View License/Action Menu/Change Sites/Associated Sites/Delete",
                                                        "CDR/Business License/Status Codes/License/View License/Action Menu/Change Sites/Associated Sites/Delete/Status/" + oApp.BusinessLicenseStatus.Code);

                    com.CanEdit = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicTyp + "/License/View License/Action Menu/Change Sites/Associated Sites/Update",
                                                        "CDR/Business License/Status Codes/License/View License/Action Menu/Change Sites/Associated Sites/Update/Status/" + oApp.BusinessLicenseStatus.Code);

                    com.Visible = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicTyp + "/License/View License/Action Menu/Change Sites/Associated Sites/View",
                                                        "CDR/Business License/Status Codes/License/View License/Action Menu/Change Sites/Associated Sites/View/Status/" + oApp.BusinessLicenseStatus.Code);
                    #endregion
                }

                bool canAccessMapDrawer;
                if (CurrentUser.HasAccess("CDR", "Business License", "Application Types", oApp.LicenseType.LicenseType, "License", "View License", "Action Menu", "Change Sites", "View Map"))
                    canAccessMapDrawer = CurrentUser.HasAccess("CDR", "Business License", "Status Codes", "License", "View License", "Action Menu", "Change Sites", "View Map", "View", "Status", oApp.BusinessLicenseStatus.Code);
                else
                    canAccessMapDrawer = false;

                res += Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", !canAccessMapDrawer));
            }

            return res;
        }

        /// <summary>
        /// Linked locations follow the primary site, so a new asset ID triggers a rebuild only when
        /// the asset is the primary. A warning from child validation blocks it.
        /// </summary>
        public Result OnAssetIDChanged()
        {
            Result res = Result.Success;

            res = ValidateChildApplets();

            if(res.IsSuccess && res.Severity != ResultSeverity.Warning)
            {
                if (PrimarySite == "asset")
                {
                    res = FillLinkedLocation();
                    if (res.IsSuccess)
                    {
                        res = LoadSitesGrids();
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// The asset popup's selected grid key becomes the primary asset, and linked rows are
        /// rebuilt from it before the grids reload.
        /// </summary>
        public Result OnAssetPopupClosed(params object[] val)
        {
            Result res = Result.Success;

            if (val.Length > 0 && val[0] is GridState)
            {
                res = FillLinkedLocation(ApplicationSiteOption.Asset, Converter.CastToInt(((GridState)val[0]).SelectedKey));

                if (res.IsSuccess)
                {
                    res = LoadSitesGrids();
                }
            }

            return res;
        }

        public Result OnAddressPopupClosed(int key)
        {
            Result res = Result.Success;

            res = FillLinkedLocation(ApplicationSiteOption.Address, key);

            if (res.IsSuccess)
            {
                res = LoadSitesGrids();
            }

            return res;
        }

        /// <summary>
        /// Opens the read-only viewer that fits the site type of the row whose key is obj[0]. An
        /// asset with both linear ends at or below zero opens the plain asset viewer. Any positive
        /// end opens the roadway viewer with the range, for example 0 to 150 feet.
        /// </summary>
        public Result OnLocationInfoViewer(params object[] obj)
        {
            Result res = Result.Success;

            if (obj != null && obj.Length >= 1)
            {
                int nKey = (int)obj[0];

                ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

                if (oLicApp != null)
                {
                    foreach (IAssociatedProperty oProp in oLicApp.AssociatedProperties)
                    {
                        if (oProp.AssociatedPropertyKey == nKey)
                        {
                            switch (oProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    res = CallChildApplet("Welririx.Property.AddressViewerApplet", null, oProp.Address.AddressKey, true);
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    res = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, oProp.Parcel.ParcelKey, true);
                                    break;
                                case ApplicationSiteOption.Property:
                                    res = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, oProp.Property.PropertyKey, true);
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if (oProp.LinearFromFeet <= 0 && oProp.LinearToFeet <= 0)
                                        res = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, oProp.Asset.AssetKey, true);
                                    else
                                        res = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, oProp.Asset.AssetKey, oProp.LinearFromFeet, oProp.LinearToFeet, true, true);
                                    break;
                            }

                            break;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns whether the user holds the Change Sites View right for the given status code.
        /// </summary>
        protected bool IsLicenseActive(string Status)
        {
            return CurrentUser.HaveAccRight("CDR/Business License/Status Codes/License/View License/Action Menu/Change Sites/View/Status/" + Status);
        } 

        /// <summary>
        /// Loads two milestone constraints for the license's process state, first for the primary
        /// site and then for associated sites, reusing the same component after Clear. Their
        /// settings become state flags and control changes. The settings AssociatedSite and
        /// DoesNotApplyToState switch the matching requirement flag off.
        /// </summary>
        private Result InitialLoadCheckConstraints()
        {
            Result res = Result.Success;

            ILicenseApplication oLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicApp != null && oLicApp.ProcessState.ProcessStateKey > 1)
            {
                #region Constraint 3 LockOnPrimarySite
                IConstraint oPrimSiteConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Constraint", null, base.CurrentUser);

                if (oPrimSiteConstraint != null)
                {
                    DBOperativeCollection oParams = new DBOperativeCollection();
                    oParams.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.Equals, CDRConstraintControlEnum.PrimarySite));
                    oParams.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.Equals, oLicApp.ProcessState.ProcessStateKey));

                    res = oPrimSiteConstraint.Load(oParams);
                    if (res.IsSuccess && !res.IsNoDataFound)
                    {
                        if (oPrimSiteConstraint.Setting != CDRConstraintsEnum.AssociatedSite &&
                            oPrimSiteConstraint.Setting != CDRConstraintsEnum.DoesNotApplyToState)
                        {
                            Grid grLinkSite = (Grid)FindControl("grLinkSite");
                            DropDownBox ddbPrimarySite = (DropDownBox)FindControl(this.GetDecoratedName("ddbSiteType"));

                            if (grLinkSite != null && ddbPrimarySite != null)
                            {
                                // PrimarySite makes the site required, PrimarySiteDisplayOnly
                                // locks the drop-down, and NotApplicableToParcel hides the
                                // drop-down and its grid and sets PrimarySite to "blank".
                                // InitialLoad(string) and the save path read these flags later.
                                switch (oPrimSiteConstraint.Setting)
                                {
                                    case CDRConstraintsEnum.PrimarySite:
                                        PrimarySiteRequired = true;	
                                        ddbPrimarySite.Required = true;										
                                        break;
                                    case CDRConstraintsEnum.PrimarySiteDisplayOnly:
                                        PrimarySiteDisplayOnly = true;
                                        ddbPrimarySite.Enabled = false;
                                        break;
                                    case CDRConstraintsEnum.NotApplicableToParcel:
                                        ddbPrimarySite.IsVisible = false;
                                        PrimarySite = "blank";
                                        grLinkSite.Visible = false;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            PrimarySiteRequired = false;
                        }
                    }
                #endregion

                    #region Constraint 4 LockOnAssociatedSite
                    oParams = new DBOperativeCollection();
                    res = oPrimSiteConstraint.Clear();
                    oParams.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.Equals, CDRConstraintControlEnum.AssociatedSite));
                    oParams.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.Equals, oLicApp.ProcessState.ProcessStateKey));

                    res += oPrimSiteConstraint.Load(oParams);
                    if (res.IsSuccess && !res.IsNoDataFound)
                    {
                        if (oPrimSiteConstraint.Setting != CDRConstraintsEnum.AssociatedSite &&
                            oPrimSiteConstraint.Setting != CDRConstraintsEnum.DoesNotApplyToState)
                        {
                            Grid grAssocGrid = (Grid)FindControl("grAssocProp");
                            GroupBox gbAssocSites = (GroupBox)FindControl("gbAssocSites");

                            if (grAssocGrid != null && gbAssocSites != null)
                            {
                                // The same setting values applied to the associated-site grid:
                                // required, read-only, or hidden together with its group box.
                                switch (oPrimSiteConstraint.Setting)
                                {
                                    case CDRConstraintsEnum.PrimarySite:
                                        AssociatedSiteRequired = true;	
                                        break;
                                    case CDRConstraintsEnum.PrimarySiteDisplayOnly:
                                        grAssocGrid.Enabled = false;
                                        break;
                                    case CDRConstraintsEnum.NotApplicableToParcel:
                                        grAssocGrid.Visible = false;
                                        gbAssocSites.Visible = false;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            AssociatedSiteRequired = false;
                        }
                    }
                    #endregion
                }
            }

            return res;
        }
		#region Billing Account Change Methods
        /// <summary>
        /// Opens the supervisor check modal and pushes its page so InitialLoad prepares it on load.
        /// </summary>
        public void OpenChangeBillAccountApproval()
        {
            string title = "Change Associated Account";
            LoadLocalString(ref title, "LicensePrimaryChkBillAcctChngTitle");
            OpenModalWindow(this.PagePath + "/LicensePrimaryChkBillAcctChng.aspx", // URL
                            650,
                            616,
                            title);
            AddCurrentPage("LicensePrimaryChkBillAcctChng.aspx");
        }

		// Purpose    : Checks that the supervisor may approve the Billing
		//              Account change
		// Algorithm  : Checks that a user name has been entered, that it
		//              belongs to a supervisor and that the password is
		//              correct, then checks for the "Change Billing Account"
		//              privilege
		// Returns    : true when the Billing Account change is approved
		private bool HasBillingAccountChangeBeenApproved()
		{
            bool bRet = true;
            Result res = Result.Success;

            ISupervisorApproval oSA = (ISupervisorApproval)this.CompList.GetByID(m_SUPOVR);

			if( ValidatePageControls() )
			{
				if( oSA != null )
                    {
                        // A name made of one space counts as empty, as does a zero-length name.
                        if (((IAccessUserBase)((ISupervisorApprovalBase)oSA).Supervisor).UserName.Length > 0 && ((IAccessUserBase)((ISupervisorApprovalBase)oSA).Supervisor).UserName.CompareTo(" ") != 0)
                        {
                            res = ((IReadOnlyComponent)((ISupervisorApprovalBase)oSA).Supervisor).Load();
                            if (res.IsSuccess && !res.IsNoDataFound)
                            {
                                if (!((IEmployeeBase)((IAccessUserBase)((ISupervisorApprovalBase)oSA).Supervisor).Employee).IsSupervisor)
                                {
                                    string sMsg = "This user name does not belong to a supervisor";
                                    this.LoadLocalString(ref sMsg, "BillAcctChangeApprovalInvalidSupervisor");
                                    this.SetValidationMessage("ebSupUserName", sMsg);
                                    bRet = false;
                                }
                                else
                                {
                                    // Reset to false so approval becomes true only after password
                                    // verification below.
                                    bRet = false;
                                    // The password is checked against a separately loaded access
                                    // user with the same user name, and the privilege check runs
                                    // on that user too.
                                    IAccessUser oUser = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, base.CurrentUser);

                                    if (oUser != null)
                                    {
                                        string sPass = "";
                                        sPass = (string)this.GetControlValue("ebSupPassword");

                                        ((IAccessUserBase)oUser).UserName = ((IAccessUserBase)((ISupervisorApprovalBase)oSA).Supervisor).UserName;
                                        ((IReadOnlyComponent)oUser).Load();

                                        // ComparePassword overwrites bVerified through ref; the
                                        // flag is read only when the compare itself succeeded.
                                        bool bVerified = true;
                                        res += oUser.ComparePassword(sPass, ref bVerified);
                                        if (res.IsSuccess)
                                        {
                                            if(bVerified)
                                            {
                                                bRet = true;
                                                if (!oUser.HaveAccRight("CDR/Building/Supervisor Approval/CDR Billing/Change Billing Account"))
                                                {
                                                    string sMsg = "This user does not have sufficient privileges to change the associated Billing Account.";
                                                    this.LoadLocalString(ref sMsg, "BillAcctChangeApprovalNoPermission");
                                                    this.OpenMessageBox(sMsg, Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.Warning);
                                                    bRet = false;
                                                }
                                            }
                                            else
                                            {
                                                string sMsg = "Invalid Password";
                                                this.LoadLocalString(ref sMsg, "BillAcctChangeApprovalInvalidPassword");
                                                this.SetValidationMessage("ebSupPassword", sMsg);
                                                bRet = false;
                                            }
                                        }
                                    }                                  
                                }
                            }
                            else
                            {
                                string sMsg = "User name is required";
                                this.LoadLocalString(ref sMsg, "BillAcctChangeApprovalUserNameRequired");
                                this.SetValidationMessage("ebSupUserName", sMsg);
                                bRet = false;
                            }
                        }
                        else
                        {
                            string sMsg = "User name is required";
                            this.LoadLocalString(ref sMsg, "BillAcctChangeApprovalUserNameRequired");
                            this.SetValidationMessage("ebSupUserName", sMsg);
                            bRet = false;
                        }
                    }
                    else
                    {
                        bRet = false;
                    }
				}
				else
				{
					bRet = false;
				}

			return bRet;
		}

		//this one launches the final prompt if the change account approval transfer types required the supervisor approval to go through
		//else it just goes straight to the prompt dialogs asking about transfer account
		public void OnPrimaryCheckAndBillingAccountChangeOk()
		{
			bool res = false;	
	
			if (TransferRequiresApproval())
			{
				res = HasBillingAccountChangeBeenApproved();
			}
			else
			{
				res = true;
			}

			// CloseModalView is given the name of OpenFinalBillingAccountChangePrompt. When
			// approval failed nothing closes, and the validation messages stay on the page.
			if(res)
				this.CloseModalView("OpenFinalBillingAccountChangePrompt");
		}

		public void OnPrimaryCheckAndBillingAccountChangeCancel()
		{
			Result res = Result.Success;
			this.CloseView(false);
		}

		/// <summary>
		/// Chooses the confirmation text by transfer type; a None transfer leaves the message
		/// empty. The OnFinalBillingAccountChangePrompt callback does the actual work.
		/// </summary>
		public void OpenFinalBillingAccountChangePrompt()
		{
			string promptMsg = "";
			switch (ChangeAccountTransferType)
			{
				case BillingAccountChangeTransferType.All:
					promptMsg = "You are about to change the account associated with this license. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
					this.LoadLocalString(ref promptMsg, "BillAcctChangeWithTransferConfirmPromptMsg");
					break;
				case BillingAccountChangeTransferType.Original:
					promptMsg = "You are about to change the account associated with this license. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
					this.LoadLocalString(ref promptMsg, "BillAcctChangeConfirmPromptMsg");
					break;
				case BillingAccountChangeTransferType.Unbilled:
					promptMsg = "You are about to change the account associated with this license. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
					promptMsg = this.LoadLocalString("BillAcctChangeMoveUnpdBalConfirmPromptMsg");
					break;
			}
			
			OpenMessageBox(promptMsg, CmdShowMessageBox.MessageBoxType.Warning, this.OnFinalBillingAccountChangePrompt, CmdShowMessageBox.MessageBoxButton.Ok | CmdShowMessageBox.MessageBoxButton.Cancel);
		}

		/// <summary>
		/// On Ok, the site update and the billing transfer run inside one license transaction named
		/// LicChangePrimarySiteAccount and commit only if both succeed. ProcessSiteUpdate gets
		/// closeView false, so the view closes here after the commit.
		/// </summary>
		public Result OnFinalBillingAccountChangePrompt(params object[] obj)
		{
			Result res = Result.Success;

			ILicenseApplication oLic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			ISupervisorApproval oSA = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
			// obj[0] is the pressed message-box button. Only the text "Ok" goes on; anything else
			// returns Success with no change.
			if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
			{
				try
				{
					if(res.IsSuccess)
					{
						if (oLic != null)
						{
							string sName = "LicChangePrimarySiteAccount";
							res = oLic.BeginTransaction(sName);
							if (res.IsSuccess)
							{
                                res += ProcessSiteUpdate(oLic, false);

                                if (res.IsSuccess)
                                    res += oLic.ProcessBillingAccountTransfer(oSA, ChangeAccountTransferType);
                                
                                if (res.IsSuccess)
									res += oLic.CommitTransaction(sName);
								else
									res += oLic.RollBackTransaction(sName);

								if (res.IsSuccess)
								{
									// Pops the modal's page from navigation; the page beneath is
									// pushed again, so it stays on top for the next load.
									string sPage = GetPreviousPage();
									if (sPage.Length > 0)
										AddCurrentPage(sPage);

									this.CloseView(oLic.LicenseKey,
												   null,
												   true,
												   true,
												   oLic.LicenseKey,
												   "Successfully changed sites for License #",
												   oLic.LicenseNumber,
                                                   "",
                                                   "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet",
                                                   oLic.LicenseKey
												   );
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					OpenErrorBox(e);
				}
			}
			
			return res;
		}
		#endregion Billing Account Change Methods

        #region Asset Control Methods
        /// <summary>
        /// Turns each selected map component into an associated-site row of the matching type and
        /// hands it to OnAssocPopupClosed. Map picks therefore get the same key, duplicate and
        /// primary checks as popup picks. Assets are typed only when HasAsset is true; otherwise
        /// the row is passed on with no type or key set and is added only if OnAssocPopupClosed's
        /// key test passes.
        /// </summary>
        public Result OnSelectFromMapDrawer(ComponentList complist)
        {
            Result res = Result.Success;

            IDictionaryEnumerator enumCL = (IDictionaryEnumerator)complist.GetEnumerator();
            if (enumCL != null)
            {
                while (enumCL.MoveNext())
                {
                    object[] Params = new object[1];
                    IComponent comp = enumCL.Value as IComponent;
                    IAssociatedProperty AccessArea = NewComponent<IAssociatedProperty>();

                    if (comp != null)
                    {
                        if (comp is IAddress)
                        {
                            AccessArea.Address.AddressKey = ((IAddress)comp).AddressKey;
                            AccessArea.Type = ApplicationSiteOption.Address;
                        }
                        else if (comp is IParcel)
                        {
                            AccessArea.Parcel.ParcelKey = ((IParcel)comp).ParcelKey;
                            AccessArea.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (comp is IPropertyInformation)
                        {
                            AccessArea.Property.PropertyKey = ((IPropertyInformation)comp).PropertyKey;
                            AccessArea.Type = ApplicationSiteOption.Property;
                        }
                        else if (comp is IBaseAsset)
                        {
                            if (HasAsset)
                            {
                                AccessArea.Asset.AssetKey = ((IBaseAsset)comp).AssetKey;
                                AccessArea.Type = ApplicationSiteOption.Asset;
                            }
                        }

                        Params[0] = AccessArea;
                        OnAssocPopupClosed(Params);
                    }
                    else
                    {
                        OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Removes associated rows whose type and key match any component selected on the map.
        /// Matching rows go into a separate collection before removal, so the license collection is
        /// not changed during its own enumeration. The grid is refreshed after each component.
        /// </summary>
        public Result OnRemoveFromMapDrawer(ComponentList complist)
        {
            Result res = Result.Success;

            ILicenseApplication AccessArea = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            IDictionaryEnumerator enumCL = (IDictionaryEnumerator)complist.GetEnumerator();
            ILicenseApplicationCollection List = (ILicenseApplicationCollection)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplicationCollection");

            if (enumCL != null)
            {
                while (enumCL.MoveNext())
                {
                    IComponent comp = enumCL.Value as IComponent;

                    if (comp != null)
                    {
                        foreach (IAssociatedProperty oData in AccessArea.AssociatedProperties)
                        {
                            switch (oData.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    {
                                        if (comp is IAddress && oData.Address.AddressKey == ((IAddress)comp).AddressKey)
                                        {
                                            ((IComponentCollection)List).Add(oData);
                                        }
                                        break;
                                    }
                                case ApplicationSiteOption.Parcel:
                                    {
                                        if (comp is IParcel && oData.Parcel.ParcelKey == ((IParcel)comp).ParcelKey)
                                        {
                                            ((IComponentCollection)List).Add(oData);
                                        }
                                        break;
                                    }
                                case ApplicationSiteOption.Property:
                                    {
                                        if (comp is IPropertyInformation && oData.Property.PropertyKey == ((IPropertyInformation)comp).PropertyKey)
                                        {
                                            ((IComponentCollection)List).Add(oData);
                                        }
                                        break;
                                    }
                                case ApplicationSiteOption.Asset:
                                    {
                                        if (comp is IBaseAsset && oData.Asset.AssetKey == ((IBaseAsset)comp).AssetKey)
                                        {
                                            ((IComponentCollection)List).Add(oData);
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to get BuildingApplication from the CompList.");
                    }

                    foreach (IAssociatedProperty data in List)
                    {
                        ((IComponentCollection)AccessArea.AssociatedProperties).Remove(data);
                    }

                    res = RefreshAssocPropGrid();
                }
            }

            return res;
        }

        /// <summary>
        /// Sets the primary site from a map pick; the component must be loaded and have an int
        /// primary key above 1. The drop-down is set before OnSelectSiteRule runs, because that
        /// method reads it to decide which side to clear. Linked rows and grids are then rebuilt.
        /// Other component types leave the drop-down as it was.
        /// </summary>
        public Result OnMapDrawerSetLocation(IComponent SelectedComp)
        {
            Result res = Result.Success;

            ILicenseApplication AccessArea = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (AccessArea == null)
            {
                OpenMessageBox("Unable to get Application from the CompList.");
                return res;
            }

            if (SelectedComp != null &&
                ((IReadOnlyComponent)SelectedComp).IsLoaded &&
                SelectedComp.PrimaryKey is int &&
                Converter.CastToInt(SelectedComp.PrimaryKey) > 1)
            {
                if (SelectedComp is IAddress)
                {
                    SetControlValue("ddbSiteType", "address");
                    AccessArea.Address.AddressKey = ((IAddress)SelectedComp).AddressKey;
                }
                else if (SelectedComp is IBaseAsset)
                {
                    if (HasAsset)
                    {
                        SetControlValue("ddbSiteType", "asset");
                        AccessArea.Asset.AssetKey = ((IBaseAsset)SelectedComp).AssetKey;
                    }
                }

                OnSelectSiteRule();
                FillLinkedLocation();
                LoadSitesGrids();
            }

            return res;
        }
        #endregion
    }
}
