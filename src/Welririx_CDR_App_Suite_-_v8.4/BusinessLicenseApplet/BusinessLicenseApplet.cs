/*
 * Manages the sites linked to a business license application and applies constraints to the
 * application's tabs based on the license type. Adding or changing a site opens a selection popup,
 * and its close callback checks the result with ValidateAssociatedSite. The site then goes into
 * the license's AssociatedProperties collection, and the sites grids are reloaded.
 * GetConstraintSetting reads one Constraint record for a control type and license type. The
 * ApplyConstraintOn methods turn that setting into control attributes, and the CheckConstraintOn
 * methods add rows to a shared set of three validation hashtables. Every method works on the
 * license component that CompList holds under m_CDRLICENSE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Services;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using ServerControls;
using Welririx.UI.Web.Controls;
using System.Linq;

namespace Welririx.CDR.BusinessLicense
{
    public partial class BusinessLicenseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region Events
        #region Associated Properties Events

        /// <summary>
        /// Returns true only when the license reports no duplicate for the site and the site does
        /// not match the license's primary location. In every other case it shows a localized
        /// message and returns false. Parcel and Property sites have no case in the switch, so they
        /// are never treated as the primary location.
        /// </summary>
        private bool ValidateAssociatedSite(IAssociatedProperty oProp)
        {
            Result oResult = Result.Success;
            bool assignLoc = false;
            string assoc = "AssocLinked";
            string assocDuplicate = "AssocAsPrimary";

            // A missing license component skips every check, and the method returns false without
            // showing a message.
            ILicenseApplication oLicense = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicense != null)
            {
                // A NoDataFound answer from the duplicate check is what lets the site go on; any
                // other answer means the site is already linked.
                if (oLicense.isAssocPropADuplicate(oProp).IsNoDataFound)
                {
                    bool isPrimaryLocation = false;
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            if (oLicense.Address.AddressKey == oProp.Address.AddressKey)
                            {
                                isPrimaryLocation = true;
                            }
                            break;
                        // A linear site matches the primary location only when the asset, floor,
                        // room and all four measurements agree. For example, 12.34561 and 12.34564
                        // feet both round to 12.3456, so they count as equal.
                        case ApplicationSiteOption.LinearAsset:
                            if (oLicense.Asset.AssetKey == oProp.Asset.AssetKey &&
                                oLicense.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey &&
                                oLicense.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey &&
                                Math.Round(oLicense.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4) &&
                                Math.Round(oLicense.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4) &&
                                Math.Round(oLicense.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4) &&
                                Math.Round(oLicense.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4))
                            {
                                isPrimaryLocation = true;
                            }
                            break;
                    }                    

                    if (!isPrimaryLocation)
                    {
                        assignLoc = true;
                    }
                    else
                    {
                        OpenMessageBox(LoadLocalString(assocDuplicate));
                    }
                }
                else
                {
                    OpenMessageBox(LoadLocalString(assoc)); //Message about locations linked together
                }
            }            
            return assignLoc;
        }

        /// <summary>
        /// OnAssocPropChange, goes to Add AssocProp screen with the record to be edited.
        /// </summary>
        /// <param name="obj">Key of the associated property to edit.</param>
        /// <returns>Result</returns>
        public Result OnAssocPropChange(params object[] obj)
        {

            // Both the license lookup and the validation run first; the popup opens only if
            // validation has no error severity and the license exists.
            ILicenseApplication oLicense = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            Result oRes = Result.Success;
            // ValidationType and Param are assigned first so they are already set when
            // ValidateChildApplets runs.
            ValidationType = "ChangeAssocProp";
            Param = obj;
            oRes = ValidateChildApplets();

            //Validate the call to the popup frame.
            if (oRes.IsSuccess && oRes.Severity != ResultSeverity.Error && oLicense != null)
            {
                IAssociatedProperty oProp = NewComponent<IAssociatedProperty>();
                // obj[0] is the key of the grid row being edited. FindByKey fills oProp by
                // reference and its result replaces the validation result.
                oRes = oLicense.AssociatedProperties.FindByKey(obj[0], ref oProp);
                // The popup receives a separate component filled by CopyFrom, so the entry in the
                // collection is not touched until OnAssocChangeClosed replaces it.
                IAssociatedProperty oSwap = NewComponent<IAssociatedProperty>();
                oRes += oSwap.CopyFrom(oProp);

                oRes += CallChildApplet("Welririx.CDR.BusinessLicense.LicenseAssociatedPropertySelectApplet", OnAssocChangeClosed, oSwap);

            }

            return oRes;
        }

        /// <summary>
        /// OnAssocChangeClosed, Edits the chosen Associated Property and refreshes the selectors.
        /// </summary>
        /// <param name="obj">The edited Associated Property</param>
        /// <returns>Result</returns>
        public Result OnAssocChangeClosed(params object[] obj)
        {
            // An empty argument array, a null property, a missing license or a failed site check
            // all return Success without changing the collection.
            Result oResult = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oNew = (IAssociatedProperty)obj[0];
                if (oNew != null)
                {
                    ILicenseApplication oLicense = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
                    if (oLicense != null)
                    { 
                        // The edited site goes through the same duplicate and primary-location
                        // checks as a new one before it replaces the old entry.
                        if (ValidateAssociatedSite(oNew))
                        {
                            IAssociatedProperty oProp = NewComponent<IAssociatedProperty>();
                            // The replacement is keyed on AssociatedPropertyKey: the entry with
                            // that key is removed, then the edited object is added. The key
                            // therefore has to survive the edit for the old entry to be the one
                            // removed.
                            oResult = oLicense.AssociatedProperties.RemoveByKey(oNew.AssociatedPropertyKey);
                            oResult += oLicense.AssociatedProperties.Add(oNew);
                            oResult += RefreshAssocPropGrid();
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// OnAssocPropAdd, Goes to the Add screen for an Associated Property.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnAssocPropAdd()
        {
            Result oRes = Result.Success;
            ValidationType = "AddAssocProp";
            // Only validation gates the popup here; the license is looked up later, in the close
            // callback.
            oRes = ValidateChildApplets();

            //Validate the call to the popup frame.
            if (oRes.IsSuccess && oRes.Severity != ResultSeverity.Error)
            {
                // Passing null opens the selector with no existing site, and OnAssocPopupClosed
                // receives whatever is selected.
                oRes = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseAssociatedPropertySelectApplet", OnAssocPopupClosed, null);

            }
            return oRes;
        }

        /// <summary>
        /// OnAssocPopupClosed, Adds an Associated Property and refreshes the selectors
        /// </summary>
        /// <param name="obj">List of Params, this one will only have one value</param>
        /// <returns>Result</returns>
        public Result OnAssocPopupClosed(params object[] obj)
        {
            Result oResult = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oPropertySelector = (IAssociatedProperty)obj[0];
                if (oPropertySelector != null)
                {
                    //Final Validation that something was selected from the popup.
                    if ((oPropertySelector.Type == ApplicationSiteOption.Address
                        && oPropertySelector.Address.AddressKey > 1)
                        || (oPropertySelector.Type == ApplicationSiteOption.LinearAsset
                        && oPropertySelector.Asset.AssetKey > 1)
                        || (oPropertySelector.Type == ApplicationSiteOption.Parcel
                        && oPropertySelector.Parcel.ParcelKey > 1)
                        || (oPropertySelector.Type == ApplicationSiteOption.Property
                        && oPropertySelector.Property.PropertyKey > 1))
                    {

                        ILicenseApplication oLicense = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
                        if (oLicense != null)
                        {

                            // The new site gets the next free key in the collection before
                            // validation. It is also marked as not linked, because it was picked
                            // by hand in the popup.
                            oPropertySelector.AssociatedPropertyKey = oLicense.AssociatedProperties.NextAvailableKey;
                            oPropertySelector.isLinkedLocation = false;

                            if (ValidateAssociatedSite(oPropertySelector))
                            {
                                oLicense.AssociatedProperties.Add(oPropertySelector);
                                oResult = RefreshAssocPropGrid();
                            }
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Deletes an Associated Property from the collection, And automatically updates it in the database.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnAssocPropDelete()
        {
            Result oResult = Result.Success;
            ILicenseApplication oLicense = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (oLicense != null)
            {
                // GridState carries the keys the user marked for deletion in the grid whose id
                // contains "grAssocProp".
                GridState oState = (GridState)GetControlValueContaining("grAssocProp");

                if (oState != null)
                {
                    // CheckInDatabase decides whether the license is already stored. That decides
                    // between deleting rows in the database and only removing entries in memory.
                    oLicense.CheckInDatabase();

                    if (oLicense.IsLoaded)
                    {

                        // Each marked key is deleted through a fresh AssociatedProperty component.
                        // oResult keeps only the result of the last delete.
                        foreach (int asssocPropKey in oState.DeletedKeys)
                        {
                            IAssociatedProperty oProp = (IAssociatedProperty)NewComponent("Welririx.CDR.BusinessLicense.AssociatedProperty");
                            oProp.AssociatedPropertyKey = asssocPropKey;
                            oResult = oProp.DeleteAssociatedProperty();
                            //Clear and reload the collection to reflect the change.
                            //This is just to ensure the association is really removed on the server collection object.
                            if (oResult.IsSuccess)
                            {
                                // After each successful delete, the collection is cleared and
                                // reloaded for this license's key. For three marked keys it can
                                // reload up to three times.
                                oLicense.AssociatedProperties.Clear();
                                oLicense.AssociatedProperties.LicenseApplication = oLicense.LicenseKey;
                                oLicense.AssociatedProperties.Load();
                            }
                        }
                    }
                    else
                    {
                        // A license that is not stored yet only has in-memory sites, so removing
                        // them from the collection is enough.
                        foreach (int assocPropKey in oState.DeletedKeys)
                        {
                            oLicense.AssociatedProperties.RemoveByKey(assocPropKey);
                        }
                    }
                }
                else
                {
                    DisplayMessage("MsgNoGridState");
                }
            }
            else
            {
                DisplayMessage("MsgNoCompListComp");
            }
            // The grid is refreshed on every path, including the paths that only show a message.
            RefreshAssocPropGrid();
            return oResult;
        }

        /// <summary>
        /// RefreshAssocPropGrid, Updated the Associated Property Grid.
        /// </summary>
        /// <returns>Result</returns>
        public Result RefreshAssocPropGrid()
        {
            // The starting NoDataFound value is always replaced by the result of LoadSitesGrids.
            Result oResult = Result.NoDataFound;
            oResult = LoadSitesGrids();
            return oResult;
        }
        #endregion

        #region Add Process Events

        /// <summary>
        /// This event calls any Agency Defined custom validate events,
        /// This event is fired in the background and will validate all child applets, unless a specific applet-owned validate
        /// is being called.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnNextFromLicenseWB()
        {
            Result oRes = Result.Success;
            // The Details Tab row is added only when page controls fail and a validation pass is
            // running, so background calls outside a pass leave the list alone.
            if (ValidatePageControls() == false && ValidationInProgress)
            {
                //There are some required field issues.  Let's throw one in for the Details Tab.
                Hashtable[] ValidationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);

                // The three hashtables are parallel: [0] holds the error kind, [1] the tab or
                // message, [2] a description, all under the same integer key. The new key is the
                // current count of [0]; with two rows already present, this row uses key 2.
                int intNdxInt = ValidationErrorList[0].Count;

                ValidationErrorList[0].Add(intNdxInt, eValidationErrors.ValueError);
                ValidationErrorList[1].Add(intNdxInt, "Details Tab");
                ValidationErrorList[2].Add(intNdxInt, "");

            }

            ILicenseApplication License = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

            if (License != null)
            {
                object ReturnedAgencyObject = null;
                // Every agency-defined CustomValidate handler for the license type runs against
                // the license. Its result becomes the method's return value whenever the license
                // exists.
                oRes = ServerApplication.InvokeAllAgencyEvents("Welririx.CDR.BusinessLicense.LicenseApplication", "CustomValidate", CurrentUser, ref ReturnedAgencyObject, License);

                // A failed agency check is logged as an AgencyError row with the returned
                // description, but only during a validation pass.
                if (!oRes.IsSuccess && ValidationInProgress)
                {
                    Hashtable[] ValidationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);

                    int intNdxInt = ValidationErrorList[0].Count;

                    ValidationErrorList[0].Add(intNdxInt, eValidationErrors.AgencyError);
                    ValidationErrorList[1].Add(intNdxInt, "Details");
                    ValidationErrorList[2].Add(intNdxInt++, oRes.Description);

                }
            }

            return oRes;
        }

        /// <summary>
        /// Writes one row across all three parallel hashtables under the same key. Hashtable.Add
        /// throws if a table already holds that key, so callers must pass an unused index.
        /// </summary>
        private void AddToValidationList(Hashtable[] ValidationErrorList, int ndx, eValidationErrors error, string msg, string desc)
        {
            ValidationErrorList[0].Add(ndx, error);
            ValidationErrorList[1].Add(ndx, msg);
            ValidationErrorList[2].Add(ndx, desc);
        }

        /// <summary>
        /// Adds one ConstraintError row for each required field that is Enabled for this license
        /// type but is empty, or None for the business type. Returns false if any row was added.
        /// Each check adds its constraint lookup result to res, so the caller gets the combined
        /// lookup result.
        /// </summary>
        private bool CheckConstraintOnJobDecsriptionTab(Hashtable[] ValidationErrorList, ILicenseApplication oLicense, ref Result res)
        {
            bool blnRetVal = true;
            CDRConstraintsEnum setting = CDRConstraintsEnum.VisibleDisabled;
            // Rows start at the current count and go up by one for each error. With three existing
            // rows and a missing category and business name, the new rows use keys 3 and 4.
            int ndx = ValidationErrorList[0].Count;

            //Check License Category
            res = res + GetConstraintSetting(CDRConstraintControlEnum.LicenseCategory, out setting);
            // The check depends on the combined res being successful, so an earlier lookup that
            // did not succeed can also stop the later checks, depending on how Result addition
            // combines.
            if (res.IsSuccess && setting == CDRConstraintsEnum.Enabled && oLicense.LicenseCategory.Code.Length <= 0)
            {
                string errmsg = "License Category is required";
                if (ValidationErrorList != null)
                {
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, errmsg, "");
                    blnRetVal = false;
                }
            }

            //Check TypeOfBusiness
            res = res + GetConstraintSetting(CDRConstraintControlEnum.TypeOfBusiness, out setting);
            // For the business type, "missing" means the enum value None rather than an empty
            // string.
            if (res.IsSuccess && setting == CDRConstraintsEnum.Enabled && oLicense.TypeOfBusiness == LicenseBusinessType.None)
            {
                string errmsg = "Type of Business can't be None";
                if (ValidationErrorList != null)
                {
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, errmsg, "");
                    blnRetVal = false;
                }
            }

            //Check Business Name
            res = res + GetConstraintSetting(CDRConstraintControlEnum.BusinessName, out setting);
            if (res.IsSuccess && setting == CDRConstraintsEnum.Enabled && oLicense.BusinessName.Length <= 0)
            {
                string errmsg = "Business Name is required";
                if (ValidationErrorList != null)
                {
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, errmsg, "");
                    blnRetVal = false;
                }
            }

            //Check DBAName
            res = res + GetConstraintSetting(CDRConstraintControlEnum.DBAName, out setting);
            if (res.IsSuccess && setting == CDRConstraintsEnum.Enabled && oLicense.DBAName.Length <= 0)
            {
                string errmsg = "DBA Name is required";
                if (ValidationErrorList != null)
                {
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, errmsg, "");
                    blnRetVal = false;
                }
            }

            //Check Priority
            res = res + GetConstraintSetting(CDRConstraintControlEnum.Priority, out setting);
            if (res.IsSuccess && setting == CDRConstraintsEnum.Enabled && oLicense.Priority.Code.Length <= 0)
            {
                string errmsg = "Priority is required";

                if (ValidationErrorList != null)
                {
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, errmsg, "");
                    blnRetVal = false;
                }

            }

            // Check Comments
            res = res + GetConstraintSetting(CDRConstraintControlEnum.Description, out setting);
            if (res.IsSuccess && setting == CDRConstraintsEnum.Enabled && oLicense.Comments.Length <= 0)
            {
                string errmsg = "Comments are required";
                if (ValidationErrorList != null)
                {
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, errmsg, "");
                    blnRetVal = false;
                }
            }

            return blnRetVal;
        }

        /// <summary>
        /// Applies two separate rules. With the CDR Billing server license, at least one contact
        /// must be a responsible account holder. When the Applicant constraint is Enabled, at least
        /// one license contact must exist.
        /// </summary>
        private bool CheckConstraintOnApplicantTab(Hashtable[] ValidationErrorList, ILicenseApplication oLicense, ref Result res)
        {
            bool blnRetVal = true;
            CDRConstraintsEnum setting = CDRConstraintsEnum.VisibleDisabled;            
            int ndx = ValidationErrorList[0].Count;

            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                ILicenseContact applicant = null;
                //Check if there's atleast one responsible account holder
                applicant = oLicense.LicenseContacts.Cast<ILicenseContact>().FirstOrDefault(x => x.IsRespAccountHolder == true);
                if (applicant == null)
                {
                    string strDescription = LoadLocalString("AccountHolderRequired", this.GetType().BaseType);
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, strDescription, "");
                    blnRetVal = false;
                }
            }


            //Check Additional Applicants
            res = res + GetConstraintSetting(CDRConstraintControlEnum.Applicant, out setting);
            if (res.IsSuccess && setting == CDRConstraintsEnum.Enabled && oLicense.LicenseContacts.Count <= 0)
            {
                string errmsg = "";
                // The localized "ReqdApplicant" text is used when it exists; the English fallback
                // is used only when the lookup returns NoDataFound.
                Result res1 = LoadLocalString(ref errmsg, "ReqdApplicant");
                if (res1.IsNoDataFound)
                {
                    errmsg = "Additional applicant is required";
                }

                // ndx is not advanced here because this is the last row this method can add.
                AddToValidationList(ValidationErrorList, ndx, eValidationErrors.ConstraintError, errmsg, "");
                blnRetVal = false;
            }

            return blnRetVal;
        }

        private bool CheckConstraintOnSiteTab(Hashtable[] ValidationErrorList, ILicenseApplication oLicense, ref Result res)
        {
            bool blnRetVal = true;
            CDRConstraintsEnum setting = CDRConstraintsEnum.VisibleDisabled;
            CDRConstraintsEnum assocSetting = CDRConstraintsEnum.VisibleDisabled;

            int ndx = ValidationErrorList[0].Count;
            //Check Primary Site
            res = res + GetConstraintSetting(CDRConstraintControlEnum.PrimarySite, out setting);
            if (res.IsSuccess && setting == CDRConstraintsEnum.Enabled)
            {
                //Check PrimarySite
                if ((oLicense.Address.AddressKey <= 1) && (oLicense.Asset.AssetKey <= 1))
                {
                    string errmsg = "";
                    Result resLocal = LoadLocalString(ref errmsg, "ReqdPrimarySite");
                    if (resLocal.IsNoDataFound)
                    {
                        errmsg = "Primary Site is required";
                    }

                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.PrimarySiteError, errmsg, "");
                    blnRetVal = false;
                }

            }

            // The associated-site rule is checked separately from the primary-site rule, so both
            // rows can be added in one pass.
            res = res + GetConstraintSetting(CDRConstraintControlEnum.AssociatedSite, out assocSetting);
            if (res.IsSuccess && assocSetting == CDRConstraintsEnum.Enabled)
            {
                if (oLicense.AssociatedSites.Count <= 0)
                {
                    string errmsg = "";
                    Result res1 = LoadLocalString(ref errmsg, "ReqdAssocSite");
                    if (res1.IsNoDataFound)
                    {
                        errmsg = "Associated Site is required";
                    }

                    // The index was already advanced if a primary-site row was added, so the two
                    // rows never share a key.
                    AddToValidationList(ValidationErrorList, ndx, eValidationErrors.AssociatedSiteError, errmsg, "");
                    blnRetVal = false;
                }
            }

            return blnRetVal;
        }

        private Result LoadApplicantsGrid()
        {
            Result res = Result.Success;
            ICommonApplication oLicense = CompList.GetById<ICommonApplication>(m_CDRLICENSE);
            if (oLicense != null)
            {
                // The application type is loaded first because it is what decides whether the
                // responsible account holder column is shown in the applicants grid.
                res += oLicense.CommonApplicationType.Load();
                res += ShowHideRespAccountHolderGridColumn("gLicApplicantGrid", 
                                oLicense.CommonApplicationType, string.Empty, RespAcctHolderGridColumnId);
            }

            return res;
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Looks up the Constraint record matching both the control type and the license's type
        /// key. If the license is missing, its type key is 1 or less, or no record is found, the
        /// setting stays VisibleDisabled. With no lookup the result stays Success; with no record
        /// it is whatever Load returned.
        /// </summary>
        private Result GetConstraintSetting(CDRConstraintControlEnum ctl, out CDRConstraintsEnum setting)
        {
            Result res = Result.Success;
            setting = CDRConstraintsEnum.VisibleDisabled;

            ILicenseApplication oLicense = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Constraint", null, CurrentUser);

            // A license type key of 1 or less counts as no type chosen, so no query runs and the
            // setting stays at its default.
            if (oConstraint != null && oLicense != null && oLicense.LicenseType.LicenseTypeKey > 1)
            {
                DBOperativeCollection dbc = new DBOperativeCollection();
                dbc.Add(new IDOperativeByCommonID("CDR.BusinessLicense", 
                    "Constraint.ConstraintControlType", ComparisonOperator.Equals, ctl));
                dbc.Add(new IDOperativeByCommonID("CDR.BusinessLicense", 
                    "Constraint.LicenseTypeKey.LicenseTypeKey", ComparisonOperator.Equals, oLicense.LicenseType.LicenseTypeKey));

                res = oConstraint.Load(dbc);
                if (res.IsSuccess && !res.IsNoDataFound)
                {
                    // The setting is used only from a successful load that found a record.
                    setting = oConstraint.Setting;
                }
            }

            return res;
        }

        /// <summary>
        /// Only a Disabled setting blocks add, edit and delete in the endorsements grid. Every
        /// other value, including InvisibleDisabled and the default VisibleDisabled, allows all
        /// three.
        /// </summary>
        private Result ApplyConstraintOnEndorsementsTab()
        {
            Result res = Result.Success;
            CDRConstraintsEnum setting = CDRConstraintsEnum.VisibleDisabled;

            res = GetConstraintSetting(CDRConstraintControlEnum.Endorsements, out setting);

            if (GetDecoratedName("gEndorsements") != null)
            {
                // The stored GridState is changed when it exists; otherwise the Grid control found
                // by id is changed directly.
                GridState gridState = (GridState)GetControlValue(GetDecoratedName("gEndorsements"));

                if (gridState != null)
                {
                    switch (setting)
                    {
                        case CDRConstraintsEnum.Disabled:
                            {
                                gridState.CanAdd = false;
                                gridState.CanEdit = false;
                                gridState.CanDelete = false;
                            }
                            break;
                        default:
                            {
                                gridState.CanAdd = true;
                                gridState.CanEdit = true;
                                gridState.CanDelete = true;
                            }
                            break;
                    }
                }
                else
                {
                    Grid grid = (Grid)FindControl("gEndorsements");
                    if (grid != null)
                    {
                        switch (setting)
                        {
                            case CDRConstraintsEnum.Disabled:
                                {
                                    grid.CanAdd = false;
                                    grid.CanEdit = false;
                                    grid.CanDelete = false;
                                }
                                break;
                            default:
                                {
                                    grid.CanAdd = true;
                                    grid.CanEdit = true;
                                    grid.CanDelete = true;
                                }
                                break;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Applies the constraint for each information field to its control, and adds each lookup
        /// and control result to res. The business type setting also updates
        /// TypeOfBussinessRequired, which is true only for Enabled.
        /// </summary>
        private Result ApplyConstraintOnLicenseInformationTab()
        {
            Result res = Result.Success;
            CDRConstraintsEnum setting = CDRConstraintsEnum.VisibleDisabled;
            ILicenseApplication oLicense;
            //License Category
            res += GetConstraintSetting(CDRConstraintControlEnum.LicenseCategory, out setting);
            res += SetEditBoxConstraint(GetDecoratedName("ebLicenseCategory"), setting);

            //Business Name
            res += GetConstraintSetting(CDRConstraintControlEnum.BusinessName, out setting);
            res += SetEditBoxConstraint(GetDecoratedName("ebBusinessName"), setting);

            //DBAName
            res += GetConstraintSetting(CDRConstraintControlEnum.DBAName, out setting);
            res += SetEditBoxConstraint(GetDecoratedName("ebDBAName"), setting);

            //Priority
            res += GetConstraintSetting(CDRConstraintControlEnum.Priority, out setting);
            res += SetEditBoxConstraint(GetDecoratedName("PriorityEditBox"), setting);

            //Type of Business
            res += GetConstraintSetting(CDRConstraintControlEnum.TypeOfBusiness, out setting);
            res += SetDropDownBoxConstraint(GetDecoratedName("ddTypeOfBusiness"), setting);
            TypeOfBussinessRequired = (setting == CDRConstraintsEnum.Enabled) ? true : false;

            // Applicant Comments            
            res += GetConstraintSetting(CDRConstraintControlEnum.Description, out setting);
            // Enabled makes the comments field required. Disabled keeps it visible but locked and
            // empty. InvisibleDisabled hides the whole comments group box. Any other value leaves
            // it optional and editable.
            switch (setting)
            {
                case CDRConstraintsEnum.Enabled:
                    {
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Required", true);
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Enabled", true);
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Visible", true);
                        break;
                    }
                case CDRConstraintsEnum.Disabled:
                    {
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Required", false);
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Enabled", false);
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Visible", true);
                        SetControlValue(GetDecoratedName(CommentsTitle), "");
                        break;
                    }
                case CDRConstraintsEnum.InvisibleDisabled:
                    {
                        SetControlAttribute(GetDecoratedName("gbComments"), "Visible", false);

                        // The hidden case also clears Comments on the license component itself,
                        // because with the box hidden no control would clear it.
                        oLicense = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
                        if (oLicense != null)
                            oLicense.Comments = "";
                        break;
                    }
                default:
                    {
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Required", false);
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Enabled", true);
                        SetControlAttribute(GetDecoratedName(CommentsTitle), "Visible", true);
                        break;
                    }
            }

            return res;
        }

        /// <summary>
        /// Adds or configures the contact child applet according to the Applicant constraint, then
        /// updates the responsible account holder checkbox and reloads the applicants grid.
        /// hasTypeChanged is passed on to the checkbox setup.
        /// </summary>
        private Result ApplyConstraintOnApplicantTab(bool hasTypeChanged = false)
        {
            Result res = Result.Success;
            CDRConstraintsEnum setting = CDRConstraintsEnum.VisibleDisabled;
            string strContactApplet = "Welririx.Resources.ContactControlApplet";
            string strPropertyName = "Licensee.Contact.ContactKey";

            res = GetConstraintSetting(CDRConstraintControlEnum.Applicant, out setting);

            if (res.IsSuccess)
            {
                // The contact applet is looked up first because the handling differs: if it is
                // absent it is added or replaced with a blank view, and if present it is called.
                VisualDelegate oContactApplet = FindChild(strContactApplet);

                //Hide contact control if it is not defined in the constraints
                if (oContactApplet == null)
                {
                    switch (setting)
                    {
                        case CDRConstraintsEnum.Enabled:
                            // Assigning with = here replaces the constraint lookup result with the
                            // result of adding the child applet.
                            res = AddChildAppletEx(null, strContactApplet, ContactTabDecorator + "uccLicenseContact", strPropertyName, true, false);
                            break;
                        case CDRConstraintsEnum.InvisibleDisabled:
                            res += SwapView(ContactTabDecorator + "uccLicenseContact", this.PagePath + "/LicApplicationBlank.ascx");
                            break;
                        default:
                            res = AddChildAppletEx(null, strContactApplet, ContactTabDecorator + "uccLicenseContact", strPropertyName, true, false);
                            break;
                    }
                }
                else
                {
                    switch (setting)
                    {
                        case CDRConstraintsEnum.Enabled:
                            res += CallChildApplet(oContactApplet, "SetRequired", true);
                            break;
                        case CDRConstraintsEnum.InvisibleDisabled:
                            //LoadContact(0) will set the validation flag to false for the Contact Control to disable validation.
                            res = CallChildApplet(oContactApplet, "LoadContact", 0);
                            res += SwapView(ContactTabDecorator + "uccLicenseContact", this.PagePath + "/LicApplicationBlank.ascx");
                            break;
                        default:
                            // For any other setting the contact is required only when the CDR
                            // Billing server license has been purchased.
                            res += CallChildApplet(oContactApplet, "SetRequired", CurrentUser.HasPurchasedServerLicense("CDR Billing"));
                            break;
                    }
                }
            }


            // The child is looked up again because it may have just been added above. IsLicensed
            // is set to false on it whenever it exists.
            VisualDelegate oLicApplicant = FindChild(strContactApplet);
            if (oLicApplicant != null)
            {
                res += SetDelegateProperty(oLicApplicant, "IsLicensed", false);
            }

            // Show/Hide Responsible Account Holder column based on license category.
            ICommonApplication oLicense = CompList.GetById<ICommonApplication>(m_CDRLICENSE);
            ICommonApplicant oCrntApplicant = CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARY);

            if (oLicense != null && oCrntApplicant != null)
            {
                // The applicant is linked to the license before the checkbox setup, so that setup
                // sees the current application.
                oCrntApplicant.CommonApplication = oLicense;
                res += SetRespAccountHolderCheckBoxProperties(oLicense.CommonApplicationType, 
                    oCrntApplicant, RespAcctHolderCBCtrlId, hasTypeChanged);
            }
            else
            {
                // A missing license or applicant adds an error result instead of stopping, and the
                // applicants grid is still loaded afterwards.
                res += (new Result(-1, ResultCodesApplet.NULLComponent,
                                        ResultSeverity.Error, "License and/or Licensee component is null in OnSelectApplicantsTab()"));
            }

            res += LoadApplicantsGrid();

            return res;
        }

        /// <summary>
        /// Sets required, enabled and visible state for a drop-down. The Disabled and
        /// InvisibleDisabled cases reset its value to "None". VisibleDisabled and any other value
        /// have no case and leave the control unchanged. The method always returns Success.
        /// </summary>
        private Result SetDropDownBoxConstraint(string ctlId, CDRConstraintsEnum setting)
        {
            Result res = Result.Success;

            switch (setting)
            {
                case CDRConstraintsEnum.Enabled:
                    SetControlAttribute(ctlId, "Required", true);
                    EnableControl(ctlId, true);
                    SetControlAttribute(ctlId, "Visible", true);
                    break;
                case CDRConstraintsEnum.Disabled:
                    SetControlAttribute(ctlId, "Required", false);
                    EnableControl(ctlId, false);
                    SetControlAttribute(ctlId, "Visible", true);
                    SetControlValue(ctlId, "None");
                    break;
                case CDRConstraintsEnum.InvisibleDisabled:
                    SetControlAttribute(ctlId, "Visible", false);
                    SetControlValue(ctlId, "None");
                    break;
            }

            return res;
        }

        /// <summary>
        /// Works the same way as the drop-down version, except that the Disabled and
        /// InvisibleDisabled cases clear the edit box to an empty string. A setting of
        /// VisibleDisabled leaves the control unchanged, and the method always returns Success.
        /// </summary>
        private Result SetEditBoxConstraint(string ctlId, CDRConstraintsEnum setting)
        {
            Result res = Result.Success;

            switch (setting)
            {
                case CDRConstraintsEnum.Enabled:
                    SetControlAttribute(ctlId, "Required", true);
                    EnableControl(ctlId, true);
                    SetControlAttribute(ctlId, "Visible", true);
                    break;
                case CDRConstraintsEnum.Disabled:
                    SetControlAttribute(ctlId, "Required", false);
                    EnableControl(ctlId, false);
                    SetControlAttribute(ctlId, "Visible", true);
                    SetControlValue(ctlId, "");
                    break;
                case CDRConstraintsEnum.InvisibleDisabled:
                    SetControlAttribute(ctlId, "Visible", false);
                    SetControlValue(ctlId, "");
                    break;
            }
            return res;
        }

        #endregion
    }
}
