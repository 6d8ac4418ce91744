/*
 * Runs a modal dialog where the user picks the site tied to a business license application: an
 * address, property, parcel or, when asset management applies, an asset. InitView stores the mode
 * and the primary-site flag in applet state, opens the modal page, and uses the business license
 * template setup and the user's server licenses to decide whether the asset choice is offered.
 * InitialLoad then fills the site-type dropdown and loads the matching info view through
 * SwapInfoControl, which reads the siteType state value. OnSelectSiteTypeRule handles dropdown
 * changes by resetting the other site kinds on the shared associated property component.
 * OnSiteSelect checks that component and hands it back to the caller as the modal closes.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.CDR.Common;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.AssetManagement.Building;
namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Every setting that must survive between requests (mode, primary flag, site type, asset
    /// flags, saved asset values) is kept through GetStateValue/SaveStateValue and removed again in
    /// CleanUpStateSettings.
    /// </summary>
    public class LicenseAssociatedPropertySelectApplet : ChildVisualApplet
    {
        #region Constants

        /// <summary>
        /// Component list ID of the license application component added in SetDefaultValues.
        /// </summary>
        const string m_CDRLICENSE = "BusinessLicense";
        /// <summary>
        /// Component list ID of the associated property component that the dialog edits and finally
        /// passes to CloseModalView.
        /// </summary>
        const string m_CDRLICENSEASSOCPROP = "AssociatedProperty";
        /// <summary>
        /// Server license name checked in InitView(bool) before any asset option is offered.
        /// </summary>
        private const string m_Asset = "Asset Management";

        #endregion


        #region Enums

        /// <summary>
        /// Update is set only by InitView(IAssociatedProperty), when an existing associated
        /// property is handed in; Select is used otherwise.
        /// </summary>
        enum UpdateMode
        {
            Update = 0,
            Select = 1
        }
        
        #endregion


        #region Constructor

        public LicenseAssociatedPropertySelectApplet()
            : base()
        {
        }

        #endregion


        #region Properties

        /// <summary>
        /// With no stored value the mode reads as Select, so a fresh dialog is a new selection
        /// until InitView(IAssociatedProperty) switches it.
        /// </summary>
        UpdateMode Mode
        {
            get
            { if (GetStateValue<UpdateMode?>("Mode") == null)
                    return UpdateMode.Select;
              else
                    return GetStateValue<UpdateMode>("Mode");
            }
            set
            { SaveStateValue("Mode", value);
            }
        }

        /// <summary>
        /// True when the dialog was opened for the primary site; defaults to false when nothing is
        /// stored. A primary site gets no Property or Parcel items and has its extra fields hidden.
        /// </summary>
        bool IsPrimary
        {
            get
            {
                if (GetStateValue<bool?>("IsPrimary") == null)
                    return false;
                else
                    return GetStateValue<bool>("IsPrimary");
            }
            set
            { SaveStateValue("IsPrimary", value); // Store this bool value in applet state
            }
        }

        /// <summary>
        /// Holds the lowercase value of the chosen dropdown item ("address", "property", "parcel"
        /// or "asset"); SwapInfoControl picks the view from it and writes it back into the
        /// dropdown.
        /// </summary>
        protected string siteType
        {
            get
            {
                return (string)GetStateValue("siteType");
            }
            set
            {
                SaveStateValue("siteType", value);
            }
        }

        /// <summary>
        /// Decides whether InitialLoad adds the Asset dropdown item; set in InitView(bool), false
        /// when nothing is stored.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                return GetStateValue<bool?>("HasAsset") ?? false;
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Set when an asset site is updated while the template hides the asset control;
        /// InitialLoad(string) then disables that control and OnSelectSiteTypeRule restores the
        /// saved asset values.
        /// </summary>
        protected bool DisableAssetControl
        {
            get
            {
                if (GetStateValue<bool?>("DisableAssetControl") == null)
                    return false;
                else
                    return GetStateValue<bool>("DisableAssetControl");
            }
            set
            { SaveStateValue("DisableAssetControl", value); // Store this bool value in applet state
            }
        }

        /// <summary>
        /// On first read a new associated property component is created and stored in state; later
        /// reads return that stored object. Values InitView copies into it therefore remain
        /// available to OnSelectSiteTypeRule on later requests.
        /// </summary>
        protected IAssociatedProperty OriginalAsset
        {
            get
            {
                if (GetStateValue("OriginalAsset") == null)
                {
                    Result oResult = Result.Success;
                    IAssociatedProperty oAsset = NewComponent<IAssociatedProperty>();

                    SaveStateValue("OriginalAsset", oAsset);
                    return oAsset;
                }
                else
                    return (GetStateValue("OriginalAsset") as IAssociatedProperty);
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// CompList.Clear runs before the GetByID checks, so both lookups find nothing here and
        /// fresh license application and associated property components are created every time. The
        /// application loads its collections recursively and does not auto-load.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;
            oResult += base.SetDefaultValues();

            CompList.Clear();
            if (CompList.GetByID(m_CDRLICENSE) == null)
            {
                ILicenseApplication appBase = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, CurrentUser);
                if (appBase != null)
                {
                    appBase.ProcessCollectionsRecursively = true;
                    appBase.Application.ProcessCollectionsRecursively = true;
                    appBase.AutoLoad = false;
                    CompList.Add(appBase, m_CDRLICENSE);
                }
            }

            if (CompList.GetByID(m_CDRLICENSEASSOCPROP) == null)
            {
                IAssociatedProperty license = (IAssociatedProperty)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.AssociatedProperty", null, CurrentUser);

                if (license != null)
                {
                    // A new associated property starts as an Address site, matching the "address"
                    // default that InitialLoad gives siteType.
                    license.Type = ApplicationSiteOption.Address;
                    CompList.Add(license, m_CDRLICENSEASSOCPROP);
                }
            }
            return oResult;
        }

        /// <summary>
        /// Only acts when DisableAssetControl is set: the asset control, looked up by its decorated
        /// name, is disabled and lbAssetDisable shows a localized notice. Missing controls are
        /// skipped.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result oResult = Result.Success;
            if (DisableAssetControl)
            {
                AssetControl ctlAsset = (AssetControl)FindControl(this.GetDecoratedName("AssetControl1"));
                if (ctlAsset != null)
                {
                    ctlAsset.AssetControlEnabled = false;
                }

                Welririx.UI.Web.Controls.Label lbl = (Welririx.UI.Web.Controls.Label)FindControl("lbAssetDisable");
                if (lbl != null)
                {
                    lbl.Text = LoadLocalString("AssetIsCurrentlyDisabled");
                }
            }

            return oResult;
        }

        /// <summary>
        /// siteType is reset to "address" first. Only a non-primary dialog in Update mode maps the
        /// component's Type to another value, so the dropdown and info view open on the existing
        /// site kind. An Address type, or any type not listed, keeps "address".
        /// </summary>
        protected override Result InitialLoad()
        {
            Result df = Result.Success;
            SetViewTabTitle("Select an Associated Site");
            siteType = "address";
            if (IsPrimary == false)
            {
                if (Mode == UpdateMode.Update)
                {
                    IAssociatedProperty oAssocProperty = CompList.GetById<IAssociatedProperty>(m_CDRLICENSEASSOCPROP);
                    switch (oAssocProperty.Type)
                    {
                        case ApplicationSiteOption.Asset:
                            siteType = "asset";
                            break;
                        case ApplicationSiteOption.Parcel:
                            siteType = "parcel";
                            break;
                        case ApplicationSiteOption.Property:
                            siteType = "property";
                            break;
                    }
                }
            }

            df += base.InitialLoad();

            DropDownBox oDDB = (DropDownBox)FindControl("ddbSiteType");

            // Property and Parcel items are added only for associated (non-primary) sites, and the
            // Asset item only when HasAsset is set.
            if (IsPrimary == false)
            {
                DropDownItem ddiProperty = new DropDownItem();
                if ((oDDB != null) && (ddiProperty != null))
                {
                    ddiProperty.ID = "ddiProperty";
                    ddiProperty.Value = "property";
                    ddiProperty.Text = "Property";
                    ddiProperty.Image = "";
                    oDDB.AddItem(ddiProperty);
                }
                DropDownItem ddiParcel = new DropDownItem();
                if (oDDB != null && ddiParcel != null)
                {
                    ddiParcel.ID = "ddiParcel";
                    ddiParcel.Value = "parcel";
                    ddiParcel.Text = "Parcel";
                    ddiParcel.Image = "";
                    oDDB.AddItem(ddiParcel);
                }
            }
            
            if (HasAsset == true)
            {
                DropDownItem ddiAsset = new DropDownItem();
                if (oDDB != null && ddiAsset != null)
                {
                    ddiAsset.ID = "ddiAsset";
                    ddiAsset.Value = "asset";
                    ddiAsset.Text = "Asset";
                    ddiAsset.Image = "";
                    oDDB.AddItem(ddiAsset);
                }
            }
            // Loads the info view for the current siteType and sets the dropdown to it; its result
            // is added to df.
            df += SwapInfoControl();

            // For a primary site, and only when every earlier step succeeded, the result of
            // HideExtraFields replaces df.
            if (df.IsSuccess && IsPrimary)
            {
                df = HideExtraFields();
            }

            return df;
        }

        /// <summary>
        /// Opens the dialog as an associated (non-primary) site in whatever mode is currently
        /// stored.
        /// </summary>
        public override Result InitView()
        {
            Result oResult = InitView(false);
            return oResult;
        }

        /// <summary>
        /// The caller's component replaces the working one under the same ID, so every later step
        /// edits the caller's object. Mode is set before InitView(false) because the title and the
        /// asset checks there read it.
        /// </summary>
        public Result InitView(IAssociatedProperty oAssociatedProperty)
        {
            CompList.RemoveByID(m_CDRLICENSEASSOCPROP);
            CompList.Add(oAssociatedProperty, m_CDRLICENSEASSOCPROP);
            Mode = UpdateMode.Update;

            Result oResult = InitView(false);

            return oResult;
        }

        /// <summary>
        /// Stores the primary flag and chooses a localized title: SelectPrimary or SelectAssociated
        /// in Select mode, UpdateAssociated otherwise. The modal page opens 985 wide, and 291 high
        /// for a primary site or 503 otherwise. After it opens, the business license template setup
        /// is loaded to decide the asset settings.
        /// </summary>
        public Result InitView(bool primarySite)
        {
            Result df = Result.Success;
            IsPrimary = primarySite;
            string sTitle = "";
            if (Mode == UpdateMode.Select)
            {
                sTitle = primarySite ? LoadLocalString("SelectPrimary") : LoadLocalString("SelectAssociated");
            }
            else
            {
                sTitle = LoadLocalString("UpdateAssociated");
            }
            int iHeight = 503;
            if (primarySite == true)
            {
                iHeight = 291;
            }
            df = OpenModalWindow(PagePath + "/LicenseAssociatedPropertySelect.aspx", 985, iHeight, sTitle);
            if (df.IsSuccess)
            {
                ITemplateSetup oTemplateSetup = NewComponent<ITemplateSetup>();
                oTemplateSetup.CDRProductFamily = CDRProductFamily.BusinessLicense;
                df = oTemplateSetup.LoadByKey();
                if (df.IsSuccess)
                {
                    // HasAsset is reset on every call. It becomes true only when the user holds
                    // the asset management server license and the template shows assets, or, in
                    // Update mode, when the existing site is already an asset.
                    this.HasAsset = false;

                    if (CurrentUser.HasPurchasedServerLicense(m_Asset))
                    {
                        if (oTemplateSetup.ShowAsset)
                        {
                            this.HasAsset = true;
                        }
                        else if (this.Mode == UpdateMode.Update)
                        {
                            // If template is not set to show asset control and update mode is set to update and associated site type is asset
                            // We need the Asset control to display so it does not wipe out the reference to the asset. (The layout for Asset on this applet though is the same as Address
                            // so if a update mode is used it will display the address controls and wipe out the old asset references).
                            IAssociatedProperty assocProperty = CompList.GetById<IAssociatedProperty>(m_CDRLICENSEASSOCPROP);
                            if (assocProperty.Type == ApplicationSiteOption.Asset)
                            {
                                this.HasAsset = true;
                                this.DisableAssetControl = true;

                                IAssociatedProperty oAssocProperty = CompList.GetById<IAssociatedProperty>(m_CDRLICENSEASSOCPROP);

                                // The current asset key, the four linear measures and the floor
                                // and room keys are copied into OriginalAsset.
                                // OnSelectSiteTypeRule can then put them back if the user leaves
                                // the Asset type and returns to it while the control is disabled.
                                this.OriginalAsset.Asset.AssetKey = oAssocProperty.Asset.AssetKey;
                                this.OriginalAsset.LinearFromFeet = oAssocProperty.LinearFromFeet;
                                this.OriginalAsset.LinearFromMeters = oAssocProperty.LinearFromMeters;
                                this.OriginalAsset.LinearToFeet = oAssocProperty.LinearToFeet;
                                this.OriginalAsset.LinearToMeters = oAssocProperty.LinearToMeters;
                                this.OriginalAsset.BuildingFloor.FloorDetailKey = oAssocProperty.BuildingFloor.FloorDetailKey;
                                this.OriginalAsset.BuildingRoom.RoomDetailKey = oAssocProperty.BuildingRoom.RoomDetailKey;
                            }
                        }
                    }
                }
            }
            return df;
        }


        /// <summary>
        /// Clears every state value the properties above use, so the next opening starts at the
        /// defaults: Select mode, not primary, no asset, and a fresh OriginalAsset.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("siteType");
            ClearStateValue("HasAsset");
            ClearStateValue("Mode");
            ClearStateValue("IsPrimary");
            ClearStateValue("DisableAssetControl");
            ClearStateValue("OriginalAsset");
        }

        #endregion


        #region Rule Methods

        /// <summary>
        /// Reads the dropdown, sets the component's Type and the siteType state, then resets the
        /// data of the other site kinds so only the chosen kind's data remains. A value matching no
        /// branch changes nothing, but the view is still swapped.
        /// </summary>
        public void OnSelectSiteTypeRule()
        {
            IAssociatedProperty compProperty = (IAssociatedProperty)CompList.GetByID(m_CDRLICENSEASSOCPROP);
            string siteType = (string)GetControlValue("ddbSiteType");
            // Address keeps its address and resets parcel, property, asset, floor and room, and
            // sets all four linear measures to zero.
            if (siteType == "address")
            {
                compProperty.Type = ApplicationSiteOption.Address;
                this.siteType = "address";
                if (compProperty != null)
                {
                    compProperty.Parcel.Clear();
                    compProperty.Property.Clear();
                    compProperty.Asset.Clear();
                    compProperty.BuildingFloor.Clear();
                    compProperty.BuildingRoom.Clear();
                    compProperty.LinearFromFeet = 0;
                    compProperty.LinearFromMeters = 0;
                    compProperty.LinearToFeet = 0;
                    compProperty.LinearToMeters = 0;
                }
            }
            else if (siteType == "parcel")
            {
                compProperty.Type = ApplicationSiteOption.Parcel;
                this.siteType = "parcel";
                if (compProperty != null)
                {
                    // Clearing the component's address alone is not enough; the child address
                    // applet is also told to clear what it is showing.
                    compProperty.Address.Clear();
                    this.ClearChildAddress();
                    compProperty.Property.Clear();
                    compProperty.Asset.Clear();
                    compProperty.BuildingFloor.Clear();
                    compProperty.BuildingRoom.Clear();
                    compProperty.LinearFromFeet = 0;
                    compProperty.LinearFromMeters = 0;
                    compProperty.LinearToFeet = 0;
                    compProperty.LinearToMeters = 0;
                }
            }
            else if (siteType == "property")
            {
                compProperty.Type = ApplicationSiteOption.Property;
                this.siteType = "property";
                if (compProperty != null)
                {
                    compProperty.Parcel.Clear();
                    compProperty.Address.Clear();
                    this.ClearChildAddress();
                    compProperty.Asset.Clear();
                    compProperty.BuildingFloor.Clear();
                    compProperty.BuildingRoom.Clear();
                    compProperty.LinearFromFeet = 0;
                    compProperty.LinearFromMeters = 0;
                    compProperty.LinearToFeet = 0;
                    compProperty.LinearToMeters = 0;
                }
            }
            else if (siteType == "asset")
            {
                // Asset keeps its own floor, room and linear values instead of resetting them.
                // Example: update an asset site with the control disabled, switch to address
                // (which zeroes them), then back to asset; the values come back from
                // OriginalAsset.
                compProperty.Type = ApplicationSiteOption.Asset;
                this.siteType = "asset";
                if (compProperty != null)
                {
                    compProperty.Parcel.Clear();
                    compProperty.Address.Clear();
                    this.ClearChildAddress();
                    compProperty.Property.Clear();

                    if (this.DisableAssetControl)
                    {
                        compProperty.Asset.AssetKey = this.OriginalAsset.Asset.AssetKey;
                        compProperty.LinearFromFeet = this.OriginalAsset.LinearFromFeet;
                        compProperty.LinearFromMeters = this.OriginalAsset.LinearFromMeters;
                        compProperty.LinearToFeet = this.OriginalAsset.LinearToFeet;
                        compProperty.LinearToMeters = this.OriginalAsset.LinearToMeters;
                        compProperty.BuildingFloor.FloorDetailKey = this.OriginalAsset.BuildingFloor.FloorDetailKey;
                        compProperty.BuildingRoom.RoomDetailKey = this.OriginalAsset.BuildingRoom.RoomDetailKey;
                    }
                }
            }

            SwapInfoControl();
        }

        /// <summary>
        /// Asks the child address applet, if one is present, to run ClearAddress; with no such
        /// child the result is Success.
        /// </summary>
        Result ClearChildAddress()
        {
            Result oResult = Result.Success;

            VisualDelegate oDelegate = FindChild("Welririx.Property.AddressFullApplet");  // AddressApplet
            if (oDelegate != null)
            {
                oResult = CallChildApplet(oDelegate, "ClearAddress", false);
            }
            return oResult;
        }

        /// <summary>
        /// Loads into ctlInfo the user control for the current siteType. An unmatched value leaves
        /// the view as it is and returns Success, and the dropdown is set to siteType in every
        /// case.
        /// </summary>
        Result SwapInfoControl()
        {
            Result df = Result.Success;

            if (siteType == "property")
            {
                df = this.SwapView("ctlInfo", (this.PagePath + "/LicenseSelectProperty.ascx"));
            }
            else if (siteType == "address")
            {
                df = this.SwapView("ctlInfo", (this.PagePath + "/LicenseSelectAddress.ascx"));
            }
            else if (siteType == "parcel")
            {
                df = this.SwapView("ctlInfo", (this.PagePath + "/LicenseSelectParcel.ascx"));
            }
            else if (siteType == "asset")
            {
                df = this.SwapView("ctlInfo", (this.PagePath + "/LicenseSelectAsset.ascx"));
            }
            SetControlValue("ddbSiteType", siteType);

            return df;
        }

        /// <summary>
        /// Child applet validation runs only for address and asset; parcel and property are checked
        /// by their IDs below. The per-type check runs only if that validation passed, the
        /// component exists, the page controls are valid and the severity is not Error.
        /// </summary>
        public Result OnSiteSelect()
        {
            Result oResult = Result.Success;

            // Kept as the message if the component's Type matches none of the four cases.
            string validationMessage = "Site Required";

            string sSiteType = (string)GetControlValue("ddbSiteType");
            if (sSiteType.Equals("address") || sSiteType.Equals("asset"))
            {
                oResult = ValidateChildApplets();
            }

            Result oRes = Result.Success;
            IAssociatedProperty sSel = (IAssociatedProperty)CompList.GetByID(m_CDRLICENSEASSOCPROP);

            if (oResult.IsSuccess && sSel != null && ValidatePageControls() && oResult.Severity != ResultSeverity.Error)
            {
                bool bSelected = false;
                switch (sSel.Type)
                {
                    case ApplicationSiteOption.Address:
                        // Key values of 1 or below count as not selected: an AddressKey of 0 or 1
                        // shows AddressRequired.
                        if (sSel.Address.AddressKey > 1)
                        {
                            bSelected = true;
                            sSel.Parcel.Clear();
                            sSel.Property.Clear();
                            sSel.Asset.Clear();
                            sSel.BuildingFloor.Clear();
                            sSel.BuildingRoom.Clear();
                            sSel.LinearFromFeet = 0;
                            sSel.LinearFromMeters = 0;
                            sSel.LinearToFeet = 0;
                            sSel.LinearToMeters = 0;
                        }
                        else
                        {
                            validationMessage = LoadLocalString("AddressRequired");
                        }
                        break;
                    // An asset site keeps its floor, room and linear values, since they describe a
                    // place on the asset.
                    case ApplicationSiteOption.Asset:
                        if (sSel.Asset.AssetKey > 1)
                        {
                            bSelected = true;
                            sSel.Parcel.Clear();
                            sSel.Property.Clear();
                            sSel.Address.Clear();
                        }
                        else
                        {
                            validationMessage = LoadLocalString("AssetRequired");
                        }
                        break;
                    case ApplicationSiteOption.Parcel:
                        // Parcel and property are chosen by ID text, and an ID made only of blanks
                        // counts as empty after Trim.
                        if (sSel.Parcel.ParcelID.Trim().Length > 0)
                        {
                            bSelected = true;
                            sSel.Property.Clear();
                            sSel.Address.Clear();
                            sSel.Asset.Clear();
                            sSel.BuildingFloor.Clear();
                            sSel.BuildingRoom.Clear();
                            sSel.LinearFromFeet = 0;
                            sSel.LinearFromMeters = 0;
                            sSel.LinearToFeet = 0;
                            sSel.LinearToMeters = 0;
                        }
                        else
                        {
                            validationMessage = LoadLocalString("ParcelRequired");
                        }
                        break;
                    case ApplicationSiteOption.Property:
                        if (sSel.Property.PropertyID.Trim().Length > 0)
                        {
                            bSelected = true;
                            sSel.Parcel.Clear();
                            sSel.Address.Clear();
                            sSel.Asset.Clear();
                            sSel.BuildingFloor.Clear();
                            sSel.BuildingRoom.Clear();
                            sSel.LinearFromFeet = 0;
                            sSel.LinearFromMeters = 0;
                            sSel.LinearToFeet = 0;
                            sSel.LinearToMeters = 0;
                        }
                        else
                        {
                            validationMessage = LoadLocalString("PropertyRequired");
                        }
                        break;
                }
                // Only a valid choice closes the modal and passes back the component. Otherwise
                // the message is attached to the dropdown, and oRes is still Success, so the
                // dialog stays open.
                if (bSelected == true)
                {
                    oRes = this.CloseModalView(true, sSel);
                }
                else
                {
                    SetValidationMessage("ddbSiteType", validationMessage);
                }
            }
            return oRes;
        }

        /// <summary>
        /// Closes the modal with a null payload, so the caller gets no site.
        /// </summary>
        public Result OnSiteClosed()
        {
            return this.CloseModalView(true, null);
        }

        /// <summary>
        /// Opens the property search popup as a child; when it closes, PropertyIDPopupClosed is
        /// called with its result.
        /// </summary>
        public Result PropertyIDPopupSearch()
        {
            Result df = Result.Success;
            df = this.CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new Welririx.UI.Web.Events.EventDelegate(this.PropertyIDPopupClosed), true);

            return df;
        }

        /// <summary>
        /// Acts only when the first argument is a GridState. If no rows are selected it returns
        /// NoDataFound; any other argument returns Success and changes nothing.
        /// </summary>
        public Result PropertyIDPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;

            if (val != null && val.Length > 0 && val[0] is Welririx.UI.Web.Controls.GridState)
            {
                Welririx.UI.Web.Controls.GridState gsGrid = (val[0] as Welririx.UI.Web.Controls.GridState);
                IAssociatedProperty sSel = (IAssociatedProperty)CompList.GetByID(m_CDRLICENSEASSOCPROP);

                if (gsGrid == null)
                {
                    return Result.NoDataFound;
                }

                if (gsGrid.SelectedRows.Count <= 0)
                {
                    return Result.NoDataFound;
                }
                else
                {
                    // In each selected row, the cell bound to PropertyInformation.PropertyKey is
                    // parsed, and a key above 1 is written to the component. The break ends only
                    // the cell loop, so with several selected rows the last qualifying row wins.
                    foreach (Welririx.UI.Web.Controls.GridState.GridRow oRow in gsGrid.SelectedRows)
                    {
                        foreach (Welririx.UI.Web.Controls.GridState.GridCell oCell in oRow.Cells)
                        {
                            if (oCell.Column.ID != null)
                            {
                                if (oCell.Column.Bind.CompareTo("PropertyInformation.PropertyKey") == 0)
                                {
                                    int iProperyKey = int.Parse(oCell.Value.ToString());
                                    if (iProperyKey > 1)
                                    {
                                        sSel.Property.PropertyKey = iProperyKey;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Used for primary sites. Page validation is turned off on the Save button, GroupBox1 is
        /// shrunk to 38, ctlInfo is moved up to 37px, and the comment, relationship, status, start
        /// and end controls are hidden. Any control not found is skipped.
        /// </summary>
        Result HideExtraFields()
        {
            Result oResult = Result.Success;
            Welririx.UI.Web.Controls.Button oButton = (Welririx.UI.Web.Controls.Button)FindControl<Welririx.UI.Web.Controls.Button>("btnSave");
            if (oButton != null)
            {
                // This prevents the validation from checking the relationship type, status, start date, and end date.
                oButton.ValidatesPageControls = false;

            }
            Welririx.UI.Web.Controls.GroupBox oGroupBox1 = (Welririx.UI.Web.Controls.GroupBox)FindControl<Welririx.UI.Web.Controls.GroupBox>("GroupBox1");
            if (oGroupBox1 != null)
            {
                oGroupBox1.Height = 38;
            }
            Welririx.UI.Web.Controls.Label oLabelCommentsControl = (Welririx.UI.Web.Controls.Label)FindControl<Welririx.UI.Web.Controls.Label>("labelComments");
            if (oLabelCommentsControl != null)
            {
                oLabelCommentsControl.Visible = false;
            }
            UserControlContainer oCtlInfo = (UserControlContainer)FindControl<UserControlContainer>("ctlInfo");
            if (oCtlInfo != null)
            {
                oCtlInfo.Style.Remove("TOP");
                oCtlInfo.Style.Add("TOP", "37px");
            }
            HTMLComments oCommentsControl = (HTMLComments)FindControl<HTMLComments>("htmlComments");
            if (oCommentsControl != null)
            {
                oCommentsControl.Visible = false;
            }
            EditBox oRelationshipControl = (EditBox)FindControl<EditBox>("ebRelationship");
            if (oRelationshipControl != null)
            {
                oRelationshipControl.Visible = false;
            }
            EditBox oStatusControl = (EditBox)FindControl<EditBox>("ebStatus");
            if (oStatusControl != null)
            {
                oStatusControl.Visible = false;
            }
            EditBox oStartControl = (EditBox)FindControl<EditBox>("ebStart");
            if (oStartControl != null)
            {
                oStartControl.Visible = false;
            }
            EditBox oEndControl = (EditBox)FindControl<EditBox>("ebEnd");
            if (oEndControl != null)
            {
                oEndControl.Visible = false;
            }
            return oResult;
        }

        #endregion
    }
}
