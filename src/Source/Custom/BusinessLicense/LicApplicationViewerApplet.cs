/*
 * Handles user actions on a business license application viewer. Each handler fetches the license
 * application component from CompList by m_APPL and usually acts only when it exists and its
 * LicenseKey is above 1. It then either edits the license's conditions and payments directly or
 * opens a child applet, passing keys in an object array. Most child applets get
 * OnApplicationReload as their close callback; it reloads the license by key, removes activities
 * linked to the license's endorsements from its loaded inspection, review and condition lists, and
 * redraws the view. The condition-type popup and the address viewer both store the opening client
 * ID in the session entry named by SessionPopupSource. The remaining helpers set group box titles
 * and button states, either by queuing page commands or by changing controls directly.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;

using Welririx.CDR.CDRCommon;
using Welririx.CDR.BusinessLicense;
using Welririx.Property;


namespace Welririx.CDR.BusinessLicense
{
    public partial class LicApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Builds a condition from the current gConditions grid row and saves it on the license.
        /// When nAction is 2, it loads the existing condition by the row's ConditionKey and updates
        /// it; any other value attaches the license and adds a new condition. Every cell is read
        /// through GetGridCellData with nAction as its third argument. ReloadApplication runs
        /// whenever the license key is above 1, whether or not the save succeeded.
        /// </summary>
        private Result DoAddOrUpdateCondition(int nAction)
        {
            // Steps guarded by IsSuccess run only while this stays a success, so the first date
            // conversion failure stops the later guarded steps and the save.
            Result objResult = Result.Success;

            // Create a new condition type
            IConditionType objConditionType = (IConditionType)NewComponent("Welririx.CDR.BusinessLicense.ConditionType");

            // Create a new condition
            ICondition objNewCondition = (ICondition)NewComponent("Welririx.CDR.BusinessLicense.Condition");

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                string sGridID = "gConditions";

                // Get data from the Condition Type grid
                string sCondTypeKey = GetGridCellData("ConditionType.ConditionTypeKey", sGridID, nAction);
                // The condition type key is converted before the condition is loaded or changed.
                // This call is outside any try, so an empty or non-numeric key escapes as an
                // exception rather than a Result.
                int nCondTypeKey = (int)System.ComponentModel.TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sCondTypeKey);
                // if this is an update get the key since we need to load the object from the database
                if (nAction == 2)
                {
                    string sCondKey = GetGridCellData("ConditionKey", sGridID, nAction);

                    // Loading by key before the grid values are copied means that any field not
                    // assigned below keeps its stored value.
                    objNewCondition.ConditionKey = (int)System.ComponentModel.TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sCondKey);
                    // We need to load the singleton and the component
                    objNewCondition.LoadByKey();
                }
                else
                {
                    // For a new condition we have to set the license first
                    objNewCondition.License = licApp;
                }

                // Both the type code and the converted type key come from the same grid row.
                objNewCondition.ConditionType.Code = GetGridCellData("ConditionType.Code", sGridID, nAction);
                objNewCondition.ConditionType.ConditionTypeKey = nCondTypeKey;

                objNewCondition.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code", sGridID, nAction);

                // Get the GridCells that are DateTime objects and verify that they have valid values
                string sApprDate = GetGridCellData("ApprovedDateTime", sGridID, nAction);
                try
                {
                    // The converter reads the text in the current culture's date format. An empty
                    // string gives DateTime.MinValue rather than an exception.
                    objNewCondition.ApprovedDateTime = (DateTime)System.ComponentModel.TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sApprDate);
                }
                catch (Exception ex)
                {
                    // Code 1004 with Fatal severity marks a conversion failure and carries the
                    // exception's message and the exception itself.
                    objResult = new Result(1004L, ResultSeverity.Fatal, ex.Message, ex);
                }

                if (objResult.IsSuccess)
                {
                    objNewCondition.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", sGridID, nAction);
                    objNewCondition.AppliedBy.EmployeeID = GetGridCellData("AppliedBy.EmployeeID", sGridID, nAction);
                }

                if (objResult.IsSuccess)
                {
                    string sApplDate = GetGridCellData("AppliedDateTime", sGridID, nAction);
                    try
                    {
                        objNewCondition.AppliedDateTime = (DateTime)System.ComponentModel.TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sApplDate);
                    }
                    catch (Exception ex)
                    {
                        objResult = new Result(1004L, ResultSeverity.Fatal, ex.Message, ex);
                    }
                }

                string sSupVisor = GetGridCellData("IsSupervisorRequired", sGridID, nAction);
                // Only the exact string "Y" gives true; "y", "N" or an empty value all give false.
                // Unlike its neighbours, this assignment is not guarded by IsSuccess.
                objNewCondition.IsSupervisorRequired = sSupVisor.ToString() == "Y" ? true : false;

                if (objResult.IsSuccess)
                {
                    objNewCondition.AssignedTo.EmployeeID = GetGridCellData("AssignedTo.EmployeeID", sGridID, nAction);
                }

                if (objResult.IsSuccess)
                {
                    objNewCondition.Comments = GetGridCellData("Comments", sGridID, nAction);
                }

                // Add/Update the condition to the BusinessLicense
                if (nAction == 2)
                {
                    // For an update, the row's key is read and set again just before the save, so
                    // UpdateCondition receives the key shown in the grid.
                    string sCondKey = GetGridCellData("ConditionKey", sGridID, nAction);

                    objNewCondition.ConditionKey = (int)System.ComponentModel.TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sCondKey);
                    if (objResult.IsSuccess)
                        objResult = licApp.UpdateCondition(objNewCondition);
                }
                else
                {
                    if (objResult.IsSuccess)
                        objResult = licApp.AddCondition(objNewCondition);
                }

                // Keys of 1 or less count as not yet saved, so the reload is skipped for them.
                if (licApp.LicenseKey > 1)
                {
                    ReloadApplication();
                }
            } // licence application exists

            return objResult;
        }

        /// <summary>
        /// Opens the condition editor in add mode, passing 1 as the condition key, followed by the
        /// license key and the mode text. OnApplicationReload runs when the editor closes. An
        /// exception is shown in an error box, and the method returns the Result held at that
        /// point.
        /// </summary>
        public Result OnConditionAdd()
        {
            Result objResult = Result.Success;
            try
            {
                ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
                if (licApp != null)
                {
                    objResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionApplet", new EventDelegate(OnApplicationReload), new object[] { 1, licApp.LicenseKey, "Add" });
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return objResult;
        }

        /// <summary>
        /// Works like the add case, but passes the caller's key through unchanged and uses "Update"
        /// as the mode. OnMultiCondApprv calls it with a boxed int when exactly one row is
        /// selected.
        /// </summary>
        public Result OnConditionChange(object key)
        {
            Result objResult = Result.Success;
            try
            {
                ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

                if (licApp != null)
                {
                    objResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionApplet", new EventDelegate(OnApplicationReload), new object[] { key, licApp.LicenseKey, "Update" });
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return objResult;
        }

        /// <summary>
        /// Deletes the one condition recorded in GridState.DeletedKeys of the gConditions grid.
        /// With zero or several deleted keys nothing is deleted, but the reload below still runs. A
        /// key that fails to convert gives a Fatal 1004 result, and keys of 1 or less are never
        /// passed to DeleteCondition.
        /// </summary>
        public Result OnConditionDelete()
        {
            Result objResult = Result.Success;
            ICondition objNewCondition = (ICondition)NewComponent("Welririx.CDR.BusinessLicense.Condition");
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
            object controlValue = GetControlValue(GetGridName("gConditions"));

            // A control value that is not a GridState skips both the delete and the reload, and
            // the method returns Success.
            if (controlValue is GridState)
            {
                GridState gs = (GridState)controlValue;
                ArrayList deletedKeys = gs.DeletedKeys;

                if (deletedKeys.Count == 1)
                {
                    string strKey = deletedKeys[0].ToString();
                    try
                    {
                        objNewCondition.ConditionKey = (int)System.ComponentModel.TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strKey);
                    }
                    catch (Exception ex)
                    {
                        objResult = new Result(1004L, ResultSeverity.Fatal, ex.Message, ex);
                    }

                    if (objResult.IsSuccess)
                    {
                        // Delete the condition from the BusinessLicense
                        if (objNewCondition.ConditionKey > 1)
                            objResult = licApp.DeleteCondition(objNewCondition);
                    }
                }
                
                // The reload re-reads the license so the grid shows the stored conditions; it runs
                // even when the delete returned an error.
                if (licApp != null)
                {
                    if (licApp.LicenseKey > 1)
                    {
                        OnApplicationReload();
                    }
                }
            }

            return objResult;
        }

        /// <summary>
        /// Collects the primary-column keys of the selected condition rows, skipping empty ones,
        /// and picks a path by how many it found. For example, three selected rows where one key is
        /// empty give two keys, which opens the multi-approval applet with the key list and license
        /// key and then refreshes the grid. A single key goes to OnConditionChange, and no keys
        /// shows a message.
        /// </summary>
        public Result OnMultiCondApprv()
        {
            Result objResult = Result.Success;
            ArrayList daLicCond = new ArrayList();

            // A null control value skips the loop, leaves the list empty and leads to the
            // no-selection message.
            GridState gs = (GridState)GetControlValueContaining("gConditions");
            if (gs != null)
            {
                foreach (GridState.GridRow aRow in gs.SelectedRows)
                {
                    var sKey = aRow.Cells[gs.PrimaryColumn].Value.ToString();

                    if (sKey.Length > 0)
                    {
                        // int.Parse throws on a key that is non-empty but not numeric.
                        int nKey = int.Parse(sKey);
                        daLicCond.Add(nKey);
                    }
                }
            }

            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (daLicCond.Count > 1)
            {
                if (licApp != null)
                {
                    if (daLicCond.Count > 0)
                    {
                        objResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionMultiApprovalApplet", new EventDelegate(OnApplicationReload), new object[] { daLicCond, licApp.LicenseKey });
                    }
                    // The grid is refreshed in this handler, separately from OnApplicationReload,
                    // which runs when the child applet closes.
                    gs.Refresh(true);
                }
            }
            else if (daLicCond.Count == 1)
            {
                objResult = OnConditionChange(daLicCond[0]);
            }
            else
            {
                OpenMessageBox("At least one condition must be selected.");
            }

            return objResult;
        }

        #region Condition Type Popup Applet

        /// <summary>
        /// Opens the condition-type picker. The first parameter is true, and the second holds the
        /// license type key; the license is loaded first if needed so that LicenseType is filled.
        /// If the license is missing, the second parameter stays null.
        /// </summary>
        public Result LicConditionTypePopup()
        {
            Result objResult = Result.Success;
            object[] parms = new object[2];
            parms[0] = true; // Show the Add condition type button
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (licApp != null)
            {
                if (!licApp.IsLoaded)
                {
                    licApp.LoadByKey();
                }
                parms[1] = licApp.LicenseType.LicenseTypeKey;
            }

            // Stores the client ID of the opening control so that ConditionPopupClosed can write
            // the chosen code back into it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            objResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionTypePopupApplet", new EventDelegate(ConditionPopupClosed), parms);
            return objResult;
        }

        /// <summary>
        /// Close callback of the condition-type picker, and it always returns Success. It acts only
        /// when info[0] is a GridState and the session still holds the source client ID. It removes
        /// that entry at once, so a later close without a new popup changes nothing.
        /// </summary>
        public Result ConditionPopupClosed(params object[] info)
        {
            GridState gs = FindGridState("gConditions");

            if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {
                string SourceClient = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                GridState gsCondTypePopUp = info[0] as GridState;
                if ((gsCondTypePopUp != null) && (gsCondTypePopUp.SelectedRows.Count > 0))
                {
                    foreach (GridState.GridRow row in gsCondTypePopUp.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)
                                {
                                    // int.Parse throws on an empty or non-numeric cell.
                                    int nKey = int.Parse(cell.Value.ToString());
                                    if ((nKey > 1) && (gs != null))
                                    {
                                        // A type key above 1 is written into column 10 of the
                                        // editor record of the gConditions grid. The saved
                                        // m_KeyFromPopup flag marks that the value came from the
                                        // popup.
                                        gs.SetCellValue("_EDITOR_RECORD_", gs.Columns[10], nKey);
                                        SaveStateValue(m_KeyFromPopup, true);
                                    }
                                }

                                if (cell.Column.Bind.CompareTo("ConditionType.Code") == 0)
                                {
                                    // The chosen code goes into the control recorded in the
                                    // session before the popup opened.
                                    SetControlValue(SourceClient, cell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }

        #endregion Condition Type Popup Applet

        /// <summary>
        /// Opens the notifications applet with the license number and no close callback. A missing
        /// or unsaved license leaves the result as Success.
        /// </summary>
        public Result OnGenerateNotification()
        {
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                if (licApp.LicenseKey > 1)
                {
                    objResult = CallChildApplet("Welririx.GIS.LicNotificationsApplet", null, new object[] { licApp.LicenseNumber });
                }
            }

            return objResult;
        }

        /// <summary>
        /// This is the OnChangeAddress event that is fired when the user used the "Change Address"
        /// functionality on the Business License Application.
        /// </summary>
        /// <returns>Result</returns>
        public Result UpdateAddress(params object[] obj)
        {
            // Close callback of the change-site-property applet opened by OnChangeAddress; the
            // arguments in obj are not read. Results are combined with +=, so the location grids
            // and address applets are refreshed even when reloading the license fails.
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                objResult += licApp.LoadByKey();
            }

            objResult += RefreshAssociatedLocations();
            objResult += RefreshLinkedLocations();
            objResult += ReloadAddressApplets();
            
            return objResult;
        }

        /// <summary>
        /// Unlike the other handlers, a missing license returns an Error result with code 1 instead
        /// of Success. An unsaved license with key 1 or less still returns Success without opening
        /// anything.
        /// </summary>
        public Result OnChangeAddress()
        {
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                if (licApp.LicenseKey > 1)
                {
                    objResult = CallChildApplet(
                        "Welririx.CDR.BusinessLicense.LicenseChangeSitePropertyApplet",
                        new EventDelegate(UpdateAddress),
                        new object[] { licApp.LicenseKey });
                }
            }
            else
            {
                objResult = new Result(this, 1L, ResultSeverity.Error, "License Application came from CompList as null.");
            }

            return objResult;
        }

        /// <summary>
        /// Calls the Business License Deposit Application Applet showing all deposit payments associated to the current Business License.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnViewAllDeposits()
        {
            // Opens the deposits applet with the license key and no close callback, so nothing is
            // reloaded afterwards.
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                // 1 is an invalid key
                if (licApp.LicenseKey > 1)
                {
                    objResult = CallChildApplet(
                        "Welririx.CDR.BusinessLicense.LicenseViewDepositsApplet",
                        null,
                        new object[] { licApp.LicenseKey });
                }
            }

            return objResult;
        }

        /// <summary>
        /// This will reverse the last payment submitted for this Business License Application.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnReverseLastPayment()
        {
            // Opens the reverse applet only when the highest-keyed payment is Paid; any other
            // status shows the localized ReversePaidStatusPaymentOnly message. If no payment key
            // is above 1, it returns Success and does nothing. UpdateFees runs when the reverse
            // applet closes.
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                // 1 is an invalid key
                if (licApp.LicenseKey > 1)
                {
                    bool bReverse;
                    bool bVoid;
                    // bVoid is filled here but only bReverse is read in this method.
                    int nLastPaymentKey = GetLastPayment(licApp, out bReverse, out bVoid);

                    if (nLastPaymentKey > 1)
                    {
                        if (bReverse)
                        {
                            objResult = CallChildApplet(
                                "Welririx.CDR.BusinessLicense.LicenseFeeReverseApplet",
                                new EventDelegate(UpdateFees),
                                new object[] { licApp.LicenseKey, nLastPaymentKey });
                        }
                        else
                        {
                            objResult = DisplayMessage("ReversePaidStatusPaymentOnly");
                        }
                    }
                }
            }

            return objResult;
        }

        /// <summary>
        /// Finds the payment with the highest PaymentKey and reports, for that payment only,
        /// whether it is Awaiting (bVoid) or Paid (bReverse). For example, payments keyed 5 (Paid)
        /// and 9 (Awaiting) return 9 with bVoid true and bReverse false. A null list or no payments
        /// returns 0 with both flags false.
        /// </summary>
        private int GetLastPayment(ILicenseApplication licAppl, out bool bReverse, out bool bVoid)
        {
            int nLastPaymentKey = 0;
            bReverse = false;
            bVoid = false;

            if (licAppl != null)
            {
                if (licAppl.Application.FeePayments != null)
                {
                    foreach (IFeePayment objFeePayment in licAppl.Application.FeePayments)
                    {
                        // Both flags are rewritten each time a strictly higher key is found, so
                        // earlier payments never affect them. Of two equal keys, the first one
                        // seen is kept.
                        if (nLastPaymentKey < objFeePayment.PaymentKey) // latest here implies maximum payment key
                        {
                            nLastPaymentKey = objFeePayment.PaymentKey;
                            if (objFeePayment.PaymentStatus == PaymentStatus.Awaiting)
                            {
                                bVoid = true;
                            }
                            else
                            {
                                bVoid = false;
                            }

                            if (objFeePayment.PaymentStatus == PaymentStatus.Paid)
                            {
                                bReverse = true;
                            }
                            else
                            {
                                bReverse = false;
                            }
                        }
                    }
                }
            }

            return nLastPaymentKey;
        }

        /// <summary>
        /// Voids the highest-keyed payment only when it is Awaiting; any other status shows the
        /// localized VoidAwaitingStatusPaymentOnly message. A last key of 1 or less does nothing
        /// and returns Success.
        /// </summary>
        public Result OnVoidLastPayment()
        {
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licAppl = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licAppl != null)
            {
                // 1 is an invalid key
                if (licAppl.LicenseKey > 1)
                {
                    bool bReverse;
                    bool bVoid;
                    int nLastPaymentKey = GetLastPayment(licAppl, out bReverse, out bVoid);

                    if (nLastPaymentKey > 1)
                    {
                        if (bVoid)
                        {
                            objResult = VoidLastPayment(licAppl, nLastPaymentKey);
                        }
                        else
                        {
                            objResult = DisplayMessage("VoidAwaitingStatusPaymentOnly");
                        }
                    }
                }
            }

            return objResult;
        }

        /// <summary>
        /// Creates a FeePayment component through ServerApplication with the current user, sets
        /// only its PaymentKey, and hands it to the license's VoidPayment.
        /// </summary>
        private Result VoidLastPayment(ILicenseApplication licAppl, int nLastPaymentKey)
        {
            Result objResult = Result.Success;
            IFeePayment objFeePayment = (IFeePayment)ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);

            if (licAppl != null && objFeePayment != null)
            {
                objFeePayment.PaymentKey = nLastPaymentKey;

                if (objFeePayment.PaymentKey > 1)
                {
                    objResult = licAppl.VoidPayment(objFeePayment);
                    if (objResult.IsSuccess)
                    {
                        // The fees view is refreshed through the base UpdateFees, and only after a
                        // successful void.
                        base.UpdateFees(new object[] { true });
                    }
                }
            }

            return objResult;
        }
        #region EVENTS

        /// <summary>
        /// These change handlers return nothing and do not read the CallChildApplet result. Each
        /// opens its applet with the license key only when that key is above 1, and reloads the
        /// license through OnApplicationReload when the applet closes.
        /// </summary>
        public void OnChangeAPInfo()
        {
            // Retrieve the Component
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (lic != null)
            {
                if (lic.LicenseKey > 1)
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeAPInfoApplet",
                        new EventDelegate(OnApplicationReload), new object[] { lic.LicenseKey });
                }
            }
        }

        public void OnChangeSitePropertyInfo()
        {
            // Retrieve the Component
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (lic != null)
            {
                if (lic.LicenseKey > 1)
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeSitePropertyApplet",
                        new EventDelegate(OnApplicationReload), new object[] { lic.LicenseKey });
                }
            }
        }

        public void OnChangeApplicants()
        {
            // Retrieve the Component
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (lic != null)
            {
                if (lic.LicenseKey > 1)
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeApplicantsApplet",
                        new EventDelegate(OnApplicationReload), new object[] { lic.LicenseKey, "LICAPPLICATIONVIEWER" });
                }
            }
        }

        public void OnChangeStatusState()
        {
            // Retrieve the Component
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null)
            {
                if (lic.LicenseKey > 1)
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeStatusStateApplet",
                        new EventDelegate(OnApplicationReload), new object[] { lic.LicenseKey });
                }
            }
        }

        public void OnChangeContractorLicense()
        {

            // Retrieve the Component
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null)
            {
                if (lic.LicenseKey > 1)
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.LicChangeContractorLicenseApplet",
                        new EventDelegate(OnApplicationReload), new object[] { lic.LicenseKey });
                }
            }
        }

        /// <summary>
        /// The review and inspection creators receive the license number, not the key. Both methods
        /// return Success whatever the child applet call returns.
        /// </summary>
        public Result OnCreateReview()
        {
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                if (licApp.LicenseKey > 1)
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.CreateLicenseReviewApplet",
                        new EventDelegate(OnApplicationReload), new object[] { licApp.LicenseNumber });
                }
            }

            return objResult;
        }

        public Result OnCreateInspection()
        {
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                if (licApp.LicenseKey > 1)
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.CreateLicenseInspectionApplet",
                        new EventDelegate(OnApplicationReload), new object[] { licApp.LicenseNumber });
                }
            }

            return objResult;
        }

        public Result OnCheckStatus()
        {
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                if (licApp.LicenseKey > 1)
                {
                    // Unlike the change handlers, this one returns the child applet call's result,
                    // passing true ahead of the license key.
                    objResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseCheckLicenseStatusApplet",
                        new EventDelegate(OnApplicationReload), new object[] { true, licApp.LicenseKey });
                }
            }

            return objResult;
        }

        /// <summary>
        /// Close callback for most child applets. A keys[0] of false first reloads the associated
        /// properties, and an int first sets that license key and runs ProcessNextState. The
        /// license is then cleared and reloaded. Activities tied to its endorsements are removed
        /// from the loaded lists, and DisplayInfo redraws the view. A failure at any step skips all
        /// later steps.
        /// </summary>
        public override Result OnApplicationReload(params object[] keys)
        {
            Result objResult = Result.Success;
            ILicenseApplication AppComponent = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (keys != null && keys.Length > 0 && AppComponent != null && keys[0] != null)
            {
                // A keys[0] of true, or any value that is neither a bool nor an int, skips this
                // block and goes straight to the full reload.
                if (keys[0] is bool && !((bool)keys[0]))
                {
                    objResult += AppComponent.AssociatedProperties.Clear();
                    AppComponent.AssociatedProperties.LicenseApplication = AppComponent.LicenseKey;
                    // The associated properties are cleared, pointed at the current license key
                    // and loaded again, with each result added to the total.
                    objResult += AppComponent.AssociatedProperties.Load();
                }
                else if (keys[0] is int)
                {
                    // The key is set before ProcessNextState, and the reload below uses whatever
                    // LicenseKey holds after that call.
                    AppComponent.LicenseKey = (int)keys[0];
                    objResult = AppComponent.ProcessNextState();
                }
            }

            if (objResult.IsSuccess && AppComponent != null)
            {
                // The key is saved before Clear and restored after it, so LoadByKey reloads the
                // same license. If Clear fails, the component is left cleared and the later steps
                // are skipped.
                int nAPCurrKey = AppComponent.LicenseKey;
                objResult = AppComponent.Clear();

                if (objResult.IsSuccess)
                {
                    AppComponent.LicenseKey = nAPCurrKey;
                    objResult += AppComponent.LoadByKey();
                }
            }

            if (objResult.IsSuccess)
            {
                ArrayList arRequestorEndorsementNotRequiredInspKeys = new ArrayList();
                ArrayList arRequestorEndorsementNotRequiredReviewKeys = new ArrayList();
                ArrayList arRequestorEndorsementNotRequiredCondKeys = new ArrayList();

                IEndorsementActivityCollection objInspAndReviews = (IEndorsementActivityCollection)NewComponent("Welririx.CDR.BusinessLicense.EndorsementActivityCollection");
                IInspection objInspection = (IInspection)NewComponent("Welririx.CDR.BusinessLicense.Inspection");
                IReview objReview = (IReview)NewComponent("Welririx.CDR.BusinessLicense.Review");
                ICondition objCondition = (ICondition)NewComponent("Welririx.CDR.BusinessLicense.Condition");

                if (objInspAndReviews != null && objInspection != null && objReview != null && objCondition != null)
                {
                    // Selects endorsement activities whose endorsement belongs to this license
                    // key.
                    DBOperativeCollection dBOperativeCollection = new DBOperativeCollection();
                    dBOperativeCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
                        "EndorsementActivity.Endorsement.LicenseApplication.LicenseKey", ComparisonOperator.Equal,
                        AppComponent.LicenseKey));

                    objResult = objInspAndReviews.Load(dBOperativeCollection);

                    // An empty load skips the removal loops.
                    if (objResult.IsSuccess && !objResult.IsNoDataFound)
                    {
                        foreach (IEndorsementActivity insAndRev in objInspAndReviews)
                        {
                            // Activity keys are sorted by type: In with inspections, Rv with
                            // reviews and Nt with conditions. Any other type is ignored.
                            if (insAndRev.ActivityType == EndorsementActivityType.In)
                            {
                                arRequestorEndorsementNotRequiredInspKeys.Add(insAndRev.ActivityKey);
                            }
                            else if (insAndRev.ActivityType == EndorsementActivityType.Rv)
                            {
                                arRequestorEndorsementNotRequiredReviewKeys.Add(insAndRev.ActivityKey);
                            }
                            else if (insAndRev.ActivityType == EndorsementActivityType.Nt)
                            {
                                arRequestorEndorsementNotRequiredCondKeys.Add(insAndRev.ActivityKey);
                            }
                        }

                        foreach (int inspKey in arRequestorEndorsementNotRequiredInspKeys)
                        {
                            // The same inspection, review and condition objects are cleared and
                            // reused for every key, so values from the previous key do not carry
                            // into the next load. Each loaded object is then removed from the
                            // license's matching collection.
                            objInspection.Clear();
                            objInspection.InspectionKey = inspKey;
                            objInspection.LoadByKey();
                            AppComponent.Inspections.Remove(objInspection);
                        }

                        foreach (int reviewKey in arRequestorEndorsementNotRequiredReviewKeys)
                        {
                            objReview.Clear();
                            objReview.ReviewKey = reviewKey;
                            objReview.LoadByKey();
                            AppComponent.Reviews.Remove(objReview);
                        }

                        foreach (int condKey in arRequestorEndorsementNotRequiredCondKeys)
                        {
                            objCondition.Clear();
                            objCondition.ConditionKey = condKey;
                            objCondition.LoadByKey();
                            AppComponent.Conditions.Remove(objCondition);
                        }
                    }
                }
            }

            if (objResult.IsSuccess)
            {
                // DisplayInfo runs only when every earlier step succeeded.
                objResult = DisplayInfo();
            }

            return objResult;
        }

        /// <summary>
        /// Reloads each child applet whose moniker is the contact info applet, using the primary
        /// applicant's contact key read from CompList by m_COMPID_PRIMARYAPPLICANT. The results of
        /// the calls are combined. Nothing happens when the license or the contact is missing.
        /// </summary>
        private Result ReloadApplicantsApplets()
        {
            Result objResult = Result.Success;

            // Retrieve the Component
            ILicenseApplication AppComponent = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (AppComponent != null)
            {
                if (objResult.IsSuccess)
                {
                    IContact objContact = (IContact)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);

                    if (objContact != null)
                    {
                        foreach (VisualDelegate vd in ChildDelegates)
                        {
                            if (vd.Moniker == "Welririx.Resources.ContactInfoApplet")
                            {
                                objResult += CallChildApplet(vd, "LoadPrimaryKey", new object[] { objContact.ContactKey });
                            }
                        }
                    }
                }
            }
            return objResult;
        }

        /// <summary>
        /// Opens the address viewer for the license's address, loading the license first if needed.
        /// It returns Success without opening anything when the license is missing or the address
        /// key is 1 or less.
        /// </summary>
        public Result OnAddressInfoViewer()
        {
            var objResult = Result.Success;

            ILicenseApplication componentQuerier = (ILicenseApplication)this.CompList.GetByID(m_APPL);
            if (componentQuerier == null)
            {
                return objResult;
            }

            if (!componentQuerier.IsLoaded)
            {
                componentQuerier.LoadByKey();
            }

            var addressKey = componentQuerier.Address.AddressKey;
            if (addressKey <= 1)
            {
                return objResult;
            }

            // The source client ID is stored the same way as for the condition-type popup, under
            // SessionPopupSource.
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

            objResult = this.CallChildApplet("Welririx.Property.AddressViewerApplet", null, new object[] { addressKey, true });
            return objResult;
        }

        /// <summary>
        /// Accepts a string, parsed with Int32.Parse, or a boxed int. Any other value goes through
        /// an unboxing cast, which succeeds only for a boxed int.
        /// </summary>
        private static int ParseKey(object key)
        {
            int lKey;
            if (key.GetType() == typeof(string))
            {
                lKey = Int32.Parse((string)key);
            }
            else if (key.GetType() == typeof(int))
            {
                lKey = (int)key;
            }
            else
            {
                lKey = (int)key;
            }
            return lKey;
        }

        #endregion EVENTS

        // Searching Related Method
        private Result SetSearchText(int count)
        {
            // Sets the GBSearch group title from the NumRecsFound local string, with count filling
            // its first placeholder. For example, a template of "{0} found" with a count of 12
            // gives "12 found". A missing or empty string is passed on unformatted.
            Result result = Result.Success;

            // Retrieve the Local String
            string txtSearch = null;
            result += LoadLocalString(ref txtSearch, "NumRecsFound");

            // Set the text of the group title
            if (txtSearch != null && txtSearch.Length > 0)
                txtSearch = String.Format(txtSearch, count);

            // The title change is sent as a page command rather than by changing the control.
            CmdSetGroupTitle cmd = new CmdSetGroupTitle("GBSearch", txtSearch);
            result += Page.AddCommand(cmd);
            return result;
        }

        private Result SetBlankGBTitle(string sInfoText, bool bFromSwap)
        {
            Result objResult = Result.Success;

            // When bFromSwap is false, a page command is queued against the client ID held in
            // GBInformationID. When it is true, the title is set on the GBInformation control
            // directly and its ClientID is recorded, and the command path then uses that ID. The
            // method returns Success in both cases and does not check the result of AddCommand.
            if (!bFromSwap)
            {
                CmdSetGroupTitle cmd = new CmdSetGroupTitle(this.GBInformationID, sInfoText);
                Page.AddCommand(cmd);
            }
            else
            {
                Control ctrl = (Control)this.FindControl("GBInformation");
                GroupBox groupBoxInfo = ctrl as GroupBox;
                if (groupBoxInfo != null)
                {
                    groupBoxInfo.GroupBoxTitle = sInfoText;
                    this.GBInformationID = groupBoxInfo.ClientID;
                }
            }

            return objResult;
        }

        /// <summary>
        /// Gives the previous and next buttons the same disabled state and combines both command
        /// results.
        /// </summary>
        private Result DisableNextAndPreviousButton(bool Disable)
        {
            Result objResult = Result.Success;
            objResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CTRLID_Previous, Disable));
            objResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CTRLID_Next, Disable));

            return objResult;
        }

        /// <summary>
        /// Set the groupbox title for the Information group with the license number.
        /// </summary>
        /// <param name="bFromInitialLoad">
        /// TRUE to set the title on the group box control directly and remember its client ID.
        /// FALSE to send a command that updates the group title on the page.
        /// </param>
        /// <returns></returns>
        private Result SetViewerTitle(bool bFromInitialLoad)
        {
            Result objResult = Result.Success;
            ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (licApp != null)
            {
                // Retrieve the Local String
                string txtGBTitle = null;

                // The GBInfoTitle string is formatted with the license number in its first
                // placeholder. A missing string leaves the title null.
                objResult += LoadLocalString(ref txtGBTitle, "GBInfoTitle");

                // Format the string to display information
                if (txtGBTitle != null && txtGBTitle.Length > 0)
                {
                    txtGBTitle = String.Format(txtGBTitle, licApp.LicenseNumber);
                }
                if (bFromInitialLoad)
                {
                    Control ctrl = (Control)this.FindControl("GBInformation");
                    GroupBox groupBoxInfo = ctrl as GroupBox;
                    if (groupBoxInfo != null)
                    {
                        groupBoxInfo.GroupBoxTitle = txtGBTitle;
                        this.GBInformationID = groupBoxInfo.ClientID;
                    }
                }
                else
                {
                    // This command builds the client ID from uccHeaderDecoratedID plus
                    // "GBInformation" rather than using the stored GBInformationID.
                    objResult += Page.AddCommand(new CmdSetGroupTitle(uccHeaderDecoratedID + "GBInformation", txtGBTitle));
                }
            }

            return objResult;
        }

        /// <summary>
        /// Retrieve and Update Linked and Associated Property Grids
        /// </summary>
        public Result OnReviewLinkedLocations()
        {
            // Linked locations are refreshed first, and their result replaces the initial Success;
            // the associated-grid result is then added to it.
            Result objResult = Result.Success;
            objResult = RefreshLinkedLocations();
            objResult += RefreshAssociatedLocations();

            return objResult;
        }

        private Result RefreshAssociatedLocations()
        {
            // Refreshes the grid state found by GetControlValueContaining with "grAssocProp". It
            // returns Success even when no grid is found.
            Result objResult = Result.Success;

            var objAssocControl = (GridState)GetControlValueContaining("grAssocProp");
            if (objAssocControl != null)
            {
                objAssocControl.Refresh(true);
            }

            return objResult;
        }
    }
}
