/*
 * Sets up, for the current user and the loaded license, what each area of a business license
 * application viewer lets that user see and do. Each area method fetches the license application
 * from CompList by m_APPL and reads its license type name and status code. It then asks
 * CurrentUser for rights under two paths: one built under the license type and one under the
 * status code. The answers set grid add, edit and delete flags, grid or wrapper visibility, and
 * action-link attributes. The job description and applicants areas also read per-process-state
 * constraints through GetConstraint, which falls back to Optional, and some areas re-position a
 * grid with an inline absolute style when a neighbouring control is not shown.
 */
using System;
using System.Linq;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.BusinessLicense;

namespace Welririx.CDR.BusinessLicense
{
    public partial class LicApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        #region Protected

        /// <summary>
        /// Applies add, update, delete and view rights to the conditions grid and picks the approve
        /// label's handler. It then pins the grid near the top of its area. CanEdit must be
        /// assigned before the label is handled, because the label's InfoViewer attribute is chosen
        /// from it.
        /// </summary>
        private Result SetAccessOnConditionsArea()
        {

            Result result = Result.Success;
            // Starts empty rather than null, so the null check below is false only when
            // LicenseType.LicenseType itself returns null.
            string licenseType = "";
            bool hasViewPermission;
            // Constant false, so the repositioning branch at the end of this method runs on every
            // call.
            const bool showImage = false;

            // Each area method starts with this same lookup of the current application by m_APPL.
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null)
            {
                licenseType = lic.LicenseType.LicenseType;
            }

            if (licenseType != null)
            {
                Label approveLabel = (Label)FindControl(GetDecoratedName("lbApprove"));

                Grid applicationConditionsGrid = (Grid)FindControl(GetDecoratedName("gConditions"));

                if (applicationConditionsGrid != null)
                {
                    // Each right is checked against two paths passed together, one keyed by the
                    // license type name and one by the current status code. For example, license
                    // type Vendor with status code A gives .../Application
                    // Types/Vendor/License/View License/View Conditions/Add and .../View
                    // Conditions/Add/Status/A.
                    applicationConditionsGrid.CanAdd = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Conditions/Add",
                        "CDR/Business License/Status Codes/License/View License/View Conditions/Add/Status/" + lic.BusinessLicenseStatus.Code);
                    applicationConditionsGrid.CanEdit = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Conditions/Update",
                        "CDR/Business License/Status Codes/License/View License/View Conditions/Update/Status/" + lic.BusinessLicenseStatus.Code);

                    // Only allow the approve link to show when the grid can be edited.
                    if (approveLabel != null)
                    {
                        // When editing is denied, the InfoViewer attribute is set to an empty
                        // string, so the label carries no handler. Otherwise it is pointed at
                        // OnMultiCondApprv, tying approval to the same Update right as grid
                        // editing.
                        if (applicationConditionsGrid.CanEdit == false)
                        {
                            SetControlAttribute(GetDecoratedName("lbApprove"), "InfoViewer", "");
                        }
                        else
                        {
                            SetControlAttribute(GetDecoratedName("lbApprove"), "InfoViewer", "OnMultiCondApprv");
                        }
                    }

                    applicationConditionsGrid.CanDelete = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Conditions/Delete",
                        "CDR/Business License/Status Codes/License/View License/View Conditions/Delete/Status/" + lic.BusinessLicenseStatus.Code);

                    // Can only view the grid if allowed.
                    hasViewPermission = CurrentUser.HaveAccRight(
                                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Conditions/View Conditions",
                                        "CDR/Business License/Status Codes/License/View License/View Conditions/View/Status/" + lic.BusinessLicenseStatus.Code);
                    // Visibility comes from a separate View Conditions right, so a user can hold
                    // add or edit rights on the grid and still not see it.
                    applicationConditionsGrid.Visible = hasViewPermission;
                }

                // Set the top of the area based on whether image is being shown.
                if (showImage == false)
                {
                    // Image is not being shown, need to push the grid up.

                    // set the grid's position
                    applicationConditionsGrid = (Grid)FindControl(GetDecoratedName("gConditions"));
                    // The grid is fetched again and given an inline style that places it 0px from
                    // the left and 35px from the top with absolute positioning, closing the space
                    // an image would otherwise take.
                    applicationConditionsGrid.Attributes.Add("style", "LEFT: 0px; TOP: 35px; POSITION: absolute;");

                }
            }

            return result;
        }


        /// <summary>
        /// Configures the Required and Associated professional license grids. It then moves the
        /// Associated grid up when the Required grid is not shown.
        /// </summary>
        private Result SetAccessOnProfLicenseArea()
        {

            Result result = Result.Success;
            string licenseType = "";
            bool hasViewPermission;
            // Stays false when the Required grid is not found, which also triggers the layout
            // shift at the end of the method.
            bool isRequiredVisible = false;

            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null)
            {
                licenseType = lic.LicenseType.LicenseType;
            }

            if (licenseType != null)
            {

                #region -----Professional Licenses: 'Required' section-----

                Grid bizLicReqGrid = (Grid)FindControl(GetDecoratedName("gRequiredLicenses"));

                if (bizLicReqGrid != null)
                {
                    // The Required grid gets add, update and delete rights, each under the View
                    // Required Licenses path for both the type and the status key.
                    bizLicReqGrid.CanAdd = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Professional Licenses/View Required Licenses/Add",
                        "CDR/Business License/Status Codes/License/View License/View Professional Licenses/View Required Licenses/Add/Status/" + lic.BusinessLicenseStatus.Code);
                    bizLicReqGrid.CanEdit = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Professional Licenses/View Required Licenses/Update",
                        "CDR/Business License/Status Codes/License/View License/View Professional Licenses/View Required Licenses/Update/Status/" + lic.BusinessLicenseStatus.Code);
                    bizLicReqGrid.CanDelete = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Professional Licenses/View Required Licenses/Delete",
                        "CDR/Business License/Status Codes/License/View License/View Professional Licenses/View Required Licenses/Delete/Status/" + lic.BusinessLicenseStatus.Code);

                    // Need to track visible property for the different locations.
                    hasViewPermission = CurrentUser.HaveAccRight(
                                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Professional Licenses/View Required Licenses/View Required Licenses",
                                        "CDR/Business License/Status Codes/License/View License/View Professional Licenses/View Required Licenses/View/Status/" + lic.BusinessLicenseStatus.Code);
                    bizLicReqGrid.Visible = hasViewPermission;
                    // Recorded so the layout step can tell whether the Required grid occupies its
                    // space; it mirrors the grid's Visible value.
                    isRequiredVisible = hasViewPermission;
                }

                #endregion -----Professional Licenses: 'Required' section-----


                #region -----Professional Licenses: 'Associated' section-----

                Grid bizLicContractorGrid = (Grid)FindControl(GetDecoratedName("gContractorLicenses"));

                if (bizLicContractorGrid != null)
                {
                    // Only apply view permissions so far to grid.
                    hasViewPermission = CurrentUser.HaveAccRight(
                                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Professional Licenses/View Associated Licenses/View Associated Licenses",
                                        "CDR/Business License/Status Codes/License/View License/View Professional Licenses/View Associated Licenses/Status/" + lic.BusinessLicenseStatus.Code);
                    bizLicContractorGrid.Visible = hasViewPermission;
                }

                #endregion -----Professional Licenses: 'Associated' section-----


                #region Clean-up area layout
                // Make adjustments if the required licenses are not being shown.


                // set the left side content
                if (isRequiredVisible == false)
                {
                    // Required licenses are not being shown, need to push the left side up.

                    // set the grid's position
                    bizLicContractorGrid = (Grid)FindControl(GetDecoratedName("gContractorLicenses"));
                    // With the Required grid hidden or absent, the Associated grid is placed 8px
                    // from the left and 10px from the top in absolute position, taking the space
                    // the Required grid would use.
                    bizLicContractorGrid.Attributes.Add("style", "LEFT: 8px;TOP: 10px;POSITION: absolute;");

                }
                #endregion Clean-up area layout
            }

            return result;
        }


        /// <summary>
        /// Overrides the base fee-area setup. It enables or disables each fee action link by its
        /// right and sets the fee grid's add and adjust flags. It hides the confirm-payment link
        /// when the business license template has automatic confirmation on. It shows the
        /// transaction, deposit and payment grids only when both view checks succeed.
        /// </summary>
        protected override Result SetAccessOnFeesArea()
        {
            Result result = Result.Success;

            string licenseType = "";
            bool permission;

            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null)
            {
                licenseType = lic.LicenseType.LicenseType;
            }

            if (licenseType != null)
            {
                // Every fee link follows this pattern: the right is checked, and the boolean is
                // passed to SetControlAttribute together with the InfoViewerEnabled and
                // InfoViewerEnable names for that link's decorated id.
                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Pay Fees",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Pay Fees/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelActFeesPayFeesLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Refund Fees",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Refund Fees/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelActFeesRefundFeeLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                // The grid flags are set only when the grid is found; the link settings before and
                // after do not depend on it.
                Grid feesGrid = (Grid)FindControl("gAllFees");
                if (feesGrid != null)
                {
                    // Both array-form checks must succeed. For example, a user holding the
                    // type-path Add right but lacking the status-path Add right gets CanAdd false.
                    // The status path here lists View Fees twice.
                    feesGrid.CanAdd = CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", licenseType, "License", "View License", "View Fees", "Add" })
                                        && CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Fees", "View Fees", "Add", "Status", lic.BusinessLicenseStatus.Code });
                    // Row editing in the fee grid is governed by the Adjust Fees right rather than
                    // an Update right as in the other grids, and CanDelete is not set here.
                    feesGrid.CanEdit = CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", licenseType, "License", "View License", "View Fees", "Adjust Fees" })
                                        && CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Fees", "Adjust Fees", "Status", lic.BusinessLicenseStatus.Code });
                }

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Refund Overpayment",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Refund Overpayment/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelActFeesRefundOverpaymentLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Transfer Overpayment",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Transfer Overpayment/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelActFeesTransferOverpaymentLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Recalculate Fees",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Recalculate Fees/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelMaintRecalcFeeLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Waive Fees",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Waive Fees/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelMaintWaiveFeeLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Refund Deposits",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Refund Deposits/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelActFeesRefundDepositsLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Clear Deposits",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Clear Deposits/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelActFeesClearDepositsLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Reverse Payment",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Reverse Payment/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelReverseLastPaymentLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Void Payment",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Void Payment/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelVoidLastPaymentLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                // Nothing has been added to result yet, so this check passes on every call that
                // reaches it; the template lookup always runs.
                if (result.IsSuccess)
                {
                    // Check if automatic confirmation is being use - If it is remove this option from the UI
                    ITemplateSetup templateSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, this.CurrentUser);
                    if (templateSetup != null)
                    {
                        templateSetup.PrimaryKey = CDRProductFamily.BusinessLicense;
                        result += templateSetup.LoadByKey();
                        // A failed load or a load that finds no row leaves the confirm link as it
                        // is.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (templateSetup.IsAutomaticConfirmationOn == true)
                            {
                                // The hide is queued as a page command. The enabled attribute set
                                // just below still follows the Confirm Payment right, so hiding
                                // and enabling are independent of each other.
                                result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("labelConfirmPaymentLink"), "Visible", false));
                            }
                        }
                    }
                }
                permission = CurrentUser.HaveAccRight(
                    "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Fees/Confirm Payment",
                    "CDR/Business License/Status Codes/License/View License/View Fees/Confirm Payment/Status/" + lic.BusinessLicenseStatus.Code);
                SetControlAttribute(
                    GetDecoratedName("labelConfirmPaymentLink"),
                    "InfoViewerEnabled",
                    "InfoViewerEnable",
                    permission);

                //
                // Fees Transactions
                //

                bool showTrans = false;
                // Each of the three grids below starts hidden and becomes visible only when both
                // the license-type and status-code view checks succeed. A grid that is not found
                // is skipped.
                Grid dataGrid = (Grid)FindControl(GetDecoratedName("gFeeTransactions"));
                if (dataGrid != null)
                {
                    // The status check is nested, so it is evaluated only after the type check
                    // succeeds.
                    if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", licenseType, "License", "View License", "View Fees", "View Fee Transactions", "View Fee Transactions" }))
                    {
                        if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Fees", "View Fee Transactions", "View", "Status", lic.BusinessLicenseStatus.Code }))
                        {
                                showTrans = true;
                        }
                    }
                    dataGrid.Visible = showTrans;
                }

                //
                // Deposit Accounts
                //

                bool showDeposits = false;
                // The same dataGrid variable is reused for each grid, so each section looks its
                // grid up afresh before testing it.
                dataGrid = (Grid)FindControl(GetDecoratedName("gDepositAccts"));
                if (dataGrid != null)
                {
                    if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", licenseType, "License", "View License", "View Fees", "View Fee Deposits", "View Fee Deposits" }))
                    {
                        // This status path has no View segment before Status, unlike the
                        // transaction and payment paths.
                        if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Fees", "View Fee Deposits", "Status", lic.BusinessLicenseStatus.Code }))
                        {
                                showDeposits = true;
                        }
                    }
                    dataGrid.Visible = showDeposits;
                }

                //
                // Fees Payment
                //

                bool showPayments = false;
                dataGrid = (Grid)FindControl(GetDecoratedName("gFeePayments"));
                if (dataGrid != null)
                {
                    if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", licenseType, "License", "View License", "View Fees", "View Fee Payments", "View Fee Payments" }))
                    {
                        if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Fees", "View Fee Payments", "View", "Status", lic.BusinessLicenseStatus.Code }))
                        {
                                showPayments = true;
                        }
                    }
                    dataGrid.Visible = showPayments;
                }

                // Returns the accumulated result, which includes the template load outcome. The
                // final return below is reached only when the license type name is null.
                return result;
            }

            return result;
        }

        /// <summary>
        /// Sets add and delete rights on the bonds grid and shows or hides its wrapper by the View
        /// Bonds right; CanEdit is not set here.
        /// </summary>
        private Result SetAccessOnBondsArea()
        {
            Result result = Result.Success;
            string licenseType = "";

            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null)
            {
                licenseType = lic.LicenseType.LicenseType;
            }

            if (licenseType != null)
            {
                Grid bondsGrid = (Grid)FindControl(GetDecoratedName("grBonds"));

                if (bondsGrid != null)
                {
                    bondsGrid.CanAdd = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Bonds/Add",
                        "CDR/Business License/Status Codes/License/View License/View Bonds/Add/Status/" + lic.BusinessLicenseStatus.Code);
                    bondsGrid.CanDelete = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Bonds/Delete",
                        "CDR/Business License/Status Codes/License/View License/View Bonds/Delete/Status/" + lic.BusinessLicenseStatus.Code);
                    // Visibility is applied to the wrapper control named with an _Outer suffix
                    // rather than to the grid itself, and ShowControl's outcome is folded into
                    // result.
                    result += ShowControl(GetDecoratedName("grBonds") + "_Outer",
                        CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Bonds/View Bonds",
                        "CDR/Business License/Status Codes/License/View License/View Bonds/View/Status/" + lic.BusinessLicenseStatus.Code));
                }
            }
            return result;
        }


        /// <summary>
        /// Follows the bonds pattern for the valuation grid, with the Update right also mapped to
        /// CanEdit and visibility applied to the _Outer wrapper.
        /// </summary>
        private Result SetAccessOnValuationsArea()
        {
            Result result = Result.Success;
            string licenseType = "";

            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            if (lic != null)
            {
                licenseType = lic.LicenseType.LicenseType;
            }

            if (licenseType != null)
            {
                Grid grid = (Grid)FindControl(GetDecoratedName("GDLicValuation0"));
                if (grid != null)
                {
                    grid.CanAdd = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Valuations/Add",
                        "CDR/Business License/Status Codes/License/View License/View Valuations/Add/Status/" + lic.BusinessLicenseStatus.Code);
                    grid.CanDelete = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Valuations/Delete",
                        "CDR/Business License/Status Codes/License/View License/View Valuations/Delete/Status/" + lic.BusinessLicenseStatus.Code);
                    grid.CanEdit = CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Valuations/Update",
                        "CDR/Business License/Status Codes/License/View License/View Valuations/Update/Status/" + lic.BusinessLicenseStatus.Code);
                    result += ShowControl(GetDecoratedName("GDLicValuation0") + "_Outer",
                        CurrentUser.HaveAccRight(
                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Valuations/View Valuations",
                        "CDR/Business License/Status Codes/License/View License/View Valuations/View/Status/" + lic.BusinessLicenseStatus.Code));
                }
            }
            return result;
        }



        /// <summary>
        /// Gets the constraint.
        /// </summary>
        /// <param name="milestoneKey">The milestone key.</param>
        /// <param name="control">The control type.</param>
        /// <returns>The constraint value (required, optional or hidden).</returns>
        private CDRConstraintsEnum GetConstraint(int milestoneKey, CDRConstraintControlEnum control)
        {
            // Optional is the fallback when no constraint entry matches the control, so an
            // unconfigured field keeps its designed state.
            CDRConstraintsEnum constraint = CDRConstraintsEnum.Optional;
            // Constraints are fetched for the given process-state key, and the first entry whose
            // control type matches is used; any later duplicate is ignored. Example: if a state's
            // entries are Priority=Hide and Category=Required, asking for JobDescCategory returns
            // Required.
            IConstraint constraintAccess = GetConstraints<IConstraintCollection>(milestoneKey).Cast<IConstraint>().FirstOrDefault(x => x.ConstraintControlType == control);
            if (constraintAccess != null)
            {
                constraint = constraintAccess.Setting;
            }
            return constraint;
        }

        /// <summary>
        /// Sets the access on job description area.
        /// </summary>
        /// <returns>The result</returns>
        private Result SetAccessOnJobDescriptionArea()
        {
            Result result = Result.Success;

            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            // Constraints apply only once the process-state key is above New; in the New state
            // each field keeps its designed visibility and required flag.
            if (lic != null && lic.ProcessState.ProcessStateKey > (int)CDRProcessStateEnum.New)
            {
                CDRConstraintsEnum constraint;

                // Each field follows one rule: Hide clears Visible, Required sets Required, and
                // Optional changes nothing. The process-state key is used as the milestone key for
                // the lookup, and a control that is not found is skipped.
                constraint = GetConstraint(lic.ProcessState.ProcessStateKey, CDRConstraintControlEnum.JobDescPriority);
                if (constraint == CDRConstraintsEnum.Hide)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("PriorityEditBox"));
                    if (eb != null)
                        eb.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.Required)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("PriorityEditBox"));
                    if (eb != null)
                        eb.Required = true;
                }

                constraint = GetConstraint(lic.ProcessState.ProcessStateKey, CDRConstraintControlEnum.JobDescCategory);
                if (constraint == CDRConstraintsEnum.Hide)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebLicenseCategory"));
                    if (eb != null)
                        eb.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.Required)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebLicenseCategory"));
                    if (eb != null)
                        eb.Required = true;
                }

                constraint = GetConstraint(lic.ProcessState.ProcessStateKey, CDRConstraintControlEnum.JobDescTypeOfBusiness);
                if (constraint == CDRConstraintsEnum.Hide)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebTypeOfBusiness"));
                    if (eb != null)
                        eb.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.Required)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebTypeOfBusiness"));
                    if (eb != null)
                        eb.Required = true;
                }

                constraint = GetConstraint(lic.ProcessState.ProcessStateKey, CDRConstraintControlEnum.JobDescBusinessName);
                if (constraint == CDRConstraintsEnum.Hide)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebBusinessName"));
                    if (eb != null)
                        eb.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.Required)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebBusinessName"));
                    if (eb != null)
                        eb.Required = true;
                }

                constraint = GetConstraint(lic.ProcessState.ProcessStateKey, CDRConstraintControlEnum.JobDescDBAName);
                if (constraint == CDRConstraintsEnum.Hide)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebDBAName"));
                    if (eb != null)
                        eb.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.Required)
                {
                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebDBAName"));
                    if (eb != null)
                        eb.Required = true;
                }

                constraint = GetConstraint(lic.ProcessState.ProcessStateKey, CDRConstraintControlEnum.JobDescComments);
                if (constraint == CDRConstraintsEnum.Hide)
                {
                    // The comments editor and its label are hidden together, and only when both
                    // are found; if either is missing, neither is hidden. When the field is
                    // Required, only the editor is flagged and the label is left alone.
                    HTMLComments eb = (HTMLComments)FindControl(GetDecoratedName("ebComments"));
                    Label l = (Label)FindControl(GetDecoratedName("lblComments"));
                    if (eb != null && l != null)
                    {
                        eb.Visible = false;
                        l.Visible = false;
                    }
                }
                else if (constraint == CDRConstraintsEnum.Required)
                {
                    HTMLComments eb = (HTMLComments)FindControl(GetDecoratedName("ebComments"));
                    if (eb != null)
                        eb.Required = true;
                }

            }

            return result;
        }


        /// <summary>
        /// Sets the access on applicants.
        /// </summary>		
        /// <returns>The result.</returns>
        private Result SetAccessOnApplicantsArea()
        {
            Result result = Result.Success;
            string licenseType = "";
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
            // Cleared only when the primary applicant block is hidden by its constraint. The
            // applicants grid is then pinned to the top-left at the end of the method.
            bool contactsGridShow = true;
            if (lic != null)
            {
                licenseType = lic.LicenseType.LicenseType;
                if (licenseType != null)
                {
                    // In the New state no constraints are read, and the applicants grid wrapper
                    // follows the View Applicants right alone.
                    if (lic.ProcessState.ProcessStateKey > (int)CDRProcessStateEnum.New)
                    {
                        UserControlContainer primaryApplicant = (UserControlContainer)FindControl(GetDecoratedName("uccPrimaryApplicant"));

                        CDRConstraintsEnum constraint;

                        if (primaryApplicant != null)
                        {
                            // The primary applicant constraint can only hide the container;
                            // Required and Optional leave it as designed.
                            constraint = GetConstraint(lic.ProcessState.ProcessStateKey, CDRConstraintControlEnum.JobDescPrimaryApplicant);
                            if (constraint == CDRConstraintsEnum.Hide)
                            {
                                primaryApplicant.Visible = false;
                                contactsGridShow = false;
                            }
                        }

                        Grid contractors = (Grid)FindControl(GetDecoratedName("gLicApplicants"));
                        if (contractors != null)
                        {
                            constraint = GetConstraint(lic.ProcessState.ProcessStateKey, CDRConstraintControlEnum.JobDescProfessionalLics);
                            // With Hide configured, the grid itself is hidden and the View
                            // Applicants right is not consulted. Otherwise its _Outer wrapper is
                            // shown or hidden by that right, with the outcome folded into result.
                            if (constraint == CDRConstraintsEnum.Hide)
                            {
                                contractors.Visible = false;
                            }
                            else
                            {
                                {
                                    result += ShowControl(GetDecoratedName("gLicApplicants") + "_Outer",
                                        CurrentUser.HaveAccRight(
                                                                "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Applicants/View Applicants",
                                                                "CDR/Business License/Status Codes/License/View License/View Applicants/View/Status/" + lic.BusinessLicenseStatus.Code));
                                }
                            }
                        }
                    }
                    else
                    {
                        {
                            result += ShowControl(GetDecoratedName("gLicApplicants") + "_Outer",
                                CurrentUser.HaveAccRight(
                                                        "CDR/Business License/Application Types/" + licenseType + "/License/View License/View Applicants/View Applicants",
                                                        "CDR/Business License/Status Codes/License/View License/View Applicants/View/Status/" + lic.BusinessLicenseStatus.Code));
                        }
                    }
                }
                    // Runs for any found license when the billing license flag is set, whatever
                    // the license type name. The application's CommonApplicationType and the
                    // column id are passed to ShowHideRespAccountHolderGridColumn, and its outcome
                    // is folded into result.
                    if (this.HasCDRBillingLicense == true)
                    {
                        var grid = base.FindControl<Grid>("gLicApplicants");
                        if (grid != null)
                        {
                            result += ShowHideRespAccountHolderGridColumn(grid, (lic as ICommonApplication).CommonApplicationType, null, LicApplicationViewerApplet.RespAcctHolderGridColumnId);
                        }
                    }

                // Also runs when the applicants grid was hidden by its own constraint. It only
                // sets an inline style that places the grid at 0px left and 0px top with absolute
                // positioning.
                if (contactsGridShow == false)
                {
                    Grid contractors = (Grid)FindControl(GetDecoratedName("gLicApplicants"));
                    if (contractors != null)
                    {
                        contractors.Attributes.Add("style", "LEFT: 0px;TOP: 0px;POSITION: absolute;");
                    }
                }
            }
            // Carries any outcome folded in from ShowControl or the column helper. When no license
            // is found, nothing is changed and Success is returned.
            return result;
        }
        #endregion Protected
    }
}
