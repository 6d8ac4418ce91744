/*
 * Moves endorsements from one business license to another. InitView loads the target license by
 * number, keeps its type key and number in state and opens TransferEndorsement.aspx.
 * OnSourceLicensePopUp opens a license picker; its callback OnPopupReturn puts the picked number
 * into the shared LicenseApplication component and calls OnLoadEndorsements, which checks the
 * license type, lists the source's endorsements without Created or Pending ones and records
 * SourceLicenseNumber. OnSaveTransferEndorsement reloads both licenses from state and transfers
 * the endorsements of the selected grid rows in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.CDR.Address;
using Welririx.UI.Web.Controls;
using Welririx.CDR.BusinessLicense;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    public class LicenseTransferEndorsementApplet : ChildVisualApplet
    {
        /// <summary>
        /// IDs of the components SetDefaultValues registers in CompList. The LicenseApplication
        /// component is reused for both target and source lookups, so each method sets
        /// LicenseNumber and calls Load before reading it.
        /// </summary>
        private const string m_License = "LicenseApplication";
        private const string m_Endorsement = "Endorsement";
        private const string m_EndorsementCollection = "EndorsementCollection";
        /// <summary>
        /// State key of the Stack of page names that AddCurrentPage pushes onto.
        /// </summary>
        private const string m_PageNav = "PageNav";

        /// <summary>
        /// Clears the four state keys this applet writes, so a later run starts without a stale
        /// source or target license.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("LicenseTypeKey");
            this.ClearStateValue(m_PageNav);
            this.ClearStateValue("SourceLicenseNumber");
            this.ClearStateValue("LicenseNumber");
        }

        /// <summary>
        /// objLicenseNumber is the target license number. With a null number or no
        /// LicenseApplication component, nothing opens and Success is returned. An exception raised
        /// before the window opens is shown in an error box and also leaves the result Success.
        /// </summary>
        public override Welririx.Core.Result InitView(object objLicenseNumber)
        {
            Result status = Result.Success;
            try
            {
                ILicenseApplication iLicenseApplication = (ILicenseApplication)CompList.GetByID(m_License);

                if (iLicenseApplication != null && objLicenseNumber != null)
                {
                    // The cast throws InvalidCastException, caught below, if the argument isn't a
                    // string.
                    iLicenseApplication.LicenseNumber = (string)objLicenseNumber;

                    iLicenseApplication.Load();

                    // OnLoadEndorsements compares LicenseTypeKey with the chosen source's type.
                    // OnSaveTransferEndorsement and OnSourceLicensePopUp find the target again
                    // through LicenseNumber.
                    SaveStateValue("LicenseTypeKey", iLicenseApplication.LicenseType.LicenseTypeKey);
                    SaveStateValue("LicenseNumber", (string)objLicenseNumber);    

                    // Cleared after its values are saved, so the shared component is empty when
                    // the page opens; later methods reload it by number.
                    iLicenseApplication.Clear();

                    if (status.IsSuccess)
                    {
                        status = OpenWindow(PagePath + "/TransferEndorsement.aspx", 800, 636);
                        // Pushes the page name onto the Stack created in SetDefaultValues; if no
                        // stack is stored, the push is skipped.
                        AddCurrentPage("TransferEndorsement.aspx");
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return status;
        }

        /// <summary>
        /// Runs the base defaults first, then stores a new empty page Stack. It then replaces
        /// whatever CompList held with fresh LicenseApplication, Endorsement and
        /// EndorsementCollection components for the current user.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result status = Result.Success;
            try
            {


                status = base.SetDefaultValues();
                System.Collections.Stack goBackStack = new System.Collections.Stack();
                if (goBackStack != null)
                {
                    SaveStateValue(m_PageNav, goBackStack);
                }

                if (CompList != null)
                {
                    CompList.Clear();
                }
                CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", Context.CurrentUser), m_License);
                CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.Endorsement", Context.CurrentUser), m_Endorsement);
                CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.EndorsementCollection", Context.CurrentUser), m_EndorsementCollection);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return status;
        }

        private void AddCurrentPage(string sCurrentPageUrl) 
        {
            System.Collections.Stack goBackStack = (System.Collections.Stack)GetStateValue(m_PageNav);
            if (goBackStack != null)
            {
                goBackStack.Push(sCurrentPageUrl);
            }
        }

        /// <summary>
        /// Pops the current page and returns the one below it, which is left on top. Example: for a
        /// stack of TransferEndorsement.aspx with X on top, X is removed and
        /// TransferEndorsement.aspx is returned. With fewer than two entries, Pop or Peek throws
        /// InvalidOperationException; an empty string comes back only when no stack is stored.
        /// </summary>
        private string GetPreviousPage()
        {
            string sPreviousPageUrl = "";
            System.Collections.Stack goBackStack = (System.Collections.Stack)GetStateValue(m_PageNav);
            if (goBackStack != null)
            {
                goBackStack.Pop();
                sPreviousPageUrl = (string)goBackStack.Peek();
            }
            return sPreviousPageUrl;
        }

        /// <summary>
        /// Returns the top page without removing it; an empty stack makes Peek throw
        /// InvalidOperationException.
        /// </summary>
        private string GetCurrentPage()
        {
            string sCurrentPageUrl = "";
            System.Collections.Stack goBackStack = (System.Collections.Stack)GetStateValue(m_PageNav);
            if (goBackStack != null)
            {
                sCurrentPageUrl = (string)goBackStack.Peek();
            }
            return sCurrentPageUrl;
        }

        /// <summary>
        /// Expects the shared LicenseApplication's LicenseNumber to hold the source license number,
        /// as OnPopupReturn sets it. Nothing happens unless the page controls validate.
        /// </summary>
        public Welririx.Core.Result OnLoadEndorsements()
        {
            Result status = Result.Success;
            try
            {

                if (ValidatePageControls())
                {
                    IEndorsementCollection iEndorsementCollection = (IEndorsementCollection)CompList.GetByID(m_EndorsementCollection);
                    // Emptied before the lookup, so a failed or mismatched lookup leaves no
                    // endorsements from an earlier source.
                    iEndorsementCollection.Clear();

                    GridState gsEndorsements = (GridState)this.GetControlValue("gEndorsements");
                    gsEndorsements.Refresh(true); 
                    ILicenseApplication iLicenseApplication = (ILicenseApplication)CompList.GetByID(m_License);
                    iLicenseApplication.Load();

                    // The code treats a LicenseKey of 0 after Load as no license found for the
                    // number, and shows the NoLicenseFound message.
                    if (iLicenseApplication.LicenseKey != 0)
                    {
                        // When no target type key is stored, nothing is loaded and no message is
                        // shown.
                        if (GetStateValue("LicenseTypeKey") != null)
                        {
                            int iTempLicenseTypeKey = (int)GetStateValue("LicenseTypeKey");

                            // Endorsements are listed only when the source has the same license
                            // type as the target saved by InitView.
                            if (iTempLicenseTypeKey == iLicenseApplication.LicenseType.LicenseTypeKey)
                            {

                                // Saved for OnSaveTransferEndorsement, which reloads the source by
                                // this number.
                                SaveStateValue("SourceLicenseNumber", iLicenseApplication.LicenseNumber);

                                iEndorsementCollection.LicenseApplication = iLicenseApplication.LicenseKey;
                                iEndorsementCollection.Load();

                                // Keys of Created and Pending endorsements are collected first and
                                // removed after the loop, so the collection isn't changed while it
                                // is being enumerated. Endorsements in all other statuses stay
                                // listed.
                                ArrayList arrEndorsementDelete = new ArrayList();
                                foreach (IEndorsement endorsement in iEndorsementCollection)
                                {

                                    if ((endorsement.Status == LicenseEndorsementStatus.Created) || (endorsement.Status == LicenseEndorsementStatus.Pending))
                                    {
                                        arrEndorsementDelete.Add(endorsement.EndorsementKey);
                                    }
                                }

                                for (int i = 0; i < arrEndorsementDelete.Count; i++)
                                {
                                    iEndorsementCollection.RemoveByKey((int)arrEndorsementDelete[i]);
                                }

                                gsEndorsements.Refresh(true);
                            }
                            else
                            {
                                string strMessage = null;
                                // LoadLocalString's result is added to status, and the message box
                                // is shown either way.
                                status += ServerApplication.Strings.LoadLocalString(ref strMessage, this, "NoLicenseFound");
                                base.OpenMessageBox(strMessage);
                            }
                        }

                    }
                    else
                    {
                        string strMessage = null;
                        status += ServerApplication.Strings.LoadLocalString(ref strMessage, this, "NoLicenseFound");
                        base.OpenMessageBox(strMessage);
                    }
                    // Reset after both branches, so the shared component no longer carries the
                    // source license's key.
                    iLicenseApplication.LicenseKey = 0;
                }
            }
            catch (Exception e)
            {
                base.OpenErrorBox(e);
            }
            return status;
        }

        /// <summary>
        /// Needs LicenseNumber from InitView and SourceLicenseNumber from OnLoadEndorsements in
        /// state. The source is loaded into a new component, so it doesn't overwrite the target
        /// held in the shared LicenseApplication component.
        /// </summary>
        public Welririx.Core.Result OnSaveTransferEndorsement()
        {
            Result status = Result.Success;

            try
            {
                string m_sLicenseNumber = (string)GetStateValue("LicenseNumber");
               ILicenseApplication iLicenseApplicationSource = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", Context.CurrentUser);  //source lic  
               ILicenseApplication iLicenseApplicationTarget = (ILicenseApplication)CompList.GetByID(m_License);  
               IEndorsementCollection iEndorsementCollection = (IEndorsementCollection)CompList.GetByID(m_EndorsementCollection);           
               IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);     
               // Emptied so the collection holds only the endorsements picked from the grid, not
               // the source list OnLoadEndorsements loaded.
               iEndorsementCollection.Clear();
               iLicenseApplicationTarget.LicenseNumber = m_sLicenseNumber;
               iLicenseApplicationTarget.Load();

               string m_sSourceLicenseNumber = (string)GetStateValue("SourceLicenseNumber");
               iLicenseApplicationSource.LicenseNumber = m_sSourceLicenseNumber;
               iLicenseApplicationSource.Load();

               if (iLicenseApplicationSource != null && iLicenseApplicationTarget != null && iEndorsementCollection != null && iEndorsement != null)
               {   
                    GridState gsEndorsements = (GridState)GetControlValue("gEndorsements");
                    if (gsEndorsements != null)
                    {
                        // In each selected row, the cell bound to EndorsementKey supplies a key;
                        // that endorsement is loaded into a new component and added, and break
                        // stops at the first such cell. Example: selected rows with keys 12 and 15
                        // add two endorsements.
                        foreach (GridState.GridRow gridrow in gsEndorsements.SelectedRows)
                        {
                            foreach (GridState.GridCell gridcell in gridrow.Cells)
                            {
                                if (gridcell.Column.ID != null && gridcell.Column.Bind == "EndorsementKey")
                                {
                                    iEndorsement = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement", Context.CurrentUser);
                                    iEndorsement.EndorsementKey = (int)gridcell.Value;
                                    iEndorsement.LoadByKey();
                                    iEndorsementCollection.Add(iEndorsement);
                                    break;
                                }
                            }
                        }

                        // A commit follows only when both BeginTransaction and
                        // TransferEndorsements succeed, after which the view closes. A failed
                        // transfer is rolled back. A failed BeginTransaction returns its Result
                        // with nothing transferred.
                        status = iEndorsementCollection.BeginTransaction("OnSaveTransferEndorsement");
                        { 
                            if (status.IsSuccess)
                            {   
                                status = iEndorsementCollection.TransferEndorsements(iLicenseApplicationSource, iLicenseApplicationTarget);
                                if (status.IsSuccess)
                                {
                                    iEndorsementCollection.CommitTransaction("OnSaveTransferEndorsement");   
                                    status += CloseView("TransferEndorsements");
                                }
                                else
                                    iEndorsementCollection.RollBackTransaction("OnSaveTransferEndorsement");
                            }   
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return status;
        }

        /// <summary>
        /// Reloads the target from the LicenseNumber state value and opens the picker only when its
        /// LicenseKey is above 1. The target's LicenseTypeKey is passed to the child applet, and
        /// OnPopupReturn receives the choice.
        /// </summary>
        public Welririx.Core.Result OnSourceLicensePopUp()
        {
            Result status = Result.Success;

            ILicenseApplication iLicenseAppSource = (ILicenseApplication)CompList.GetByID(m_License);
            iLicenseAppSource.LicenseNumber = (string)GetStateValue("LicenseNumber");
            iLicenseAppSource.Load();
            if (iLicenseAppSource != null && iLicenseAppSource.LicenseKey > 1)
                status = CallChildApplet("Welririx.CDR.BusinessLicense.TransferEndorsementLicensePopupApplet", new EventDelegate(OnPopupReturn), new object[] { iLicenseAppSource.LicenseType.LicenseTypeKey } );

            // Cleared afterward, so the shared component holds no license until the popup returns.
            iLicenseAppSource.Clear();
            return status;
        }

        /// <summary>
        /// Returns Success unchanged when the popup gives no keys. Otherwise keys[0] must be a
        /// GridState. Its SelectedKey, as a string, is written into the control named by
        /// VContext.SourceID and used as the source license number.
        /// </summary>
        public Result OnPopupReturn(params object[] keys)
        {
            Result status = Result.Success;

            if (keys == null || keys.Length <= 0)
                return status;

            ILicenseApplication iLicenseAppSource = (ILicenseApplication)CompList.GetByID(m_License);

            GridState selectedGridRow = (GridState)keys[0];

            status = SetControlValue(VContext.SourceID, selectedGridRow.SelectedKey.ToString());
            if (status.IsSuccess)
            {                  
                    iLicenseAppSource.LicenseNumber = selectedGridRow.SelectedKey.ToString();
                    // Reads the LicenseNumber set just above; its Result is not added to status.
                    OnLoadEndorsements();
            }
            return status;
        }

    }
}
