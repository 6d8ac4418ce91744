using System;
using System.Collections;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Core.Server;
using Welririx.UI.Web.Strings;
using Welririx.UI.Web.Controls;
using Welririx.Core.Utility;
using Welririx.UI.Web.Events;
using Welririx.ExceptionHandling;
using System.Collections.Generic;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Applet that creates, edits and deletes the endorsements of a license.
	/// </summary>
	public class CreateEndorsementApplet : Welririx.UI.Web.ChildVisualApplet
	{
        /// <summary>
        /// These are component ids. They match the first segment of the Bind paths on the
        /// endorsement pages, such as LicenseApplication.Endorsements. Renaming one breaks those
        /// bindings and every GetByID lookup below.
        /// </summary>
        private const string m_Endorsement = "Endorsement";
        private const string m_License = "LicenseApplication";
        private const string m_Endorsements = "EndorsementColl";

        ///<summary>
        ///CreateEndorsementApplet Constructor
        ///</summary>
		public CreateEndorsementApplet() 
		{ 

		}
	
        /// <summary>
        /// Called after the form is first created on the Server.
        /// </summary>
        /// <returns>Returns a Result object that can reflect a failure from this method</returns>
        protected override Result SetDefaultValues() 
        {
            Result rReturn = Result.Success;

            // Set the base (in case it does something like allocate the component list and create the form tracking)
            rReturn = base.SetDefaultValues();

            if (CompList != null) 
            {
                // A component list was created in the base.  Clear the list because
                //  we'll be setting the list differently.
                CompList.Clear();
            }
            // Adding happens after the clear, so the list ends up holding exactly these three
            // components, whatever the base added.
            CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.Endorsement"), m_Endorsement);
            CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.EndorsementCollection"), m_Endorsements);
            CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication"), m_License);
                
            // Return our result
            return rReturn;
            
        }

        /// <summary>
        /// Set any state settings that are used by the whole PageContainer.
        /// </summary>
        /// <returns>Returns a Result object that can reflect a failure from this method</returns>
        protected override Result RetrieveStateSettings() 
        {
            Result rResult = base.RetrieveStateSettings();

            return rResult;

        }

        /// <summary>
        /// Override should be used if there are any state settings that need saved.
        /// </summary>
        protected override void SaveStateSettings(bool final) 
        {
            base.SaveStateSettings (final);
        }

        /// <summary>
        /// If any state values were saved, these should be called in this function
        /// when the applet is completed.
        /// </summary>
        protected override void CleanUpStateSettings() 
        {
            // Call Base
            base.CleanUpStateSettings ();

            // Now clean up any state variables used in this PageContainer
            ClearStateValue("EndrTypeID");            
            // InitView writes CurrentPage and InitialLoad reads it to choose its setup branch.
            ClearStateValue("CurrentPage");
            ClearStateValue("CurrentAction");
            ClearStateValue("KeepPrevComp");
        }

        /// <summary>
        /// When the form is restored up on the browser the applet is
        /// restored from the Session and then this method is called 
        /// to initialize controls.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result rResult = Result.Success;

            // Perform base call first.
            rResult = base.InitialLoad();
            if(rResult.IsSuccess)
            {
                // Each branch handles one page name. Any other name gets no extra setup beyond the
                // base call.
                string sCurrentPage =  (string)GetStateValue("CurrentPage");

                if(sCurrentPage.CompareTo("CreateEndorsementDetail.aspx") == 0)
                {
                    ShowDetailPage();
                }
                else if(sCurrentPage.CompareTo("LicenseStdOperatingProcedures.aspx") == 0)
                {
                    // The SOP box shows the endorsement type's procedure. If the page has no
                    // spbStdOpProc control, nothing is set.
                    IEndorsement iEndr = (IEndorsement)CompList.GetByID(m_Endorsement);

                    SubProcessBox spb = (SubProcessBox)FindControl("spbStdOpProc");
                    if(spb != null)
                    {
                        spb.Inner = iEndr.EndorsementType.StandardOperatingProcedure;
                    }
                }
                else if(sCurrentPage.CompareTo("CreateMultiEndorsements.aspx") == 0)
                {
                    ILicenseApplication iLicense = (ILicenseApplication)CompList.GetByID(m_License);
                    
                    if(iLicense != null ) 
                    {
                        // Both right paths include the license's type and its current status code.
                        // The single result controls adding, editing and deleting together.
                        bool bHasRight = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + iLicense.LicenseType.LicenseType + "/License/View License/Action Menu/Create Endorsement", "CDR/Business License/Status Codes/License/View License/Action Menu/Create Endorsement/Status/" + iLicense.BusinessLicenseStatus.Code);
                        
                        Grid grdEndrs = (Grid)FindControl("gEndorsements");
                        if(grdEndrs != null )
                        {
                            
                            grdEndrs.State.CanAdd = bHasRight;
                            grdEndrs.State.CanEdit = bHasRight;
                            grdEndrs.State.CanDelete = bHasRight;
                        }
                    }
                }
            }
            // Return the result.
            return rResult;
        }

        /// <summary>
        /// Initialize and shows the endorsement management thro modalview.
        /// if any child endrs are added to endrs coll. it will deleted and then reloaded
        /// the child endrs coll.
        /// then endors modalview is loaded and endrs coll is set for this applet
        /// </summary>
        /// <param name="oLicKey">Key value for LicenseApplication</param>       
        /// <returns>Returns result object, the default is Result.Success</returns>
        public override Result InitView(object oLicKey)
        {
            Result rResult = Result.Success;
            string sWindowTitle = "";

            ILicenseApplication iLicense = (ILicenseApplication)CompList.GetByID(m_License);
            IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);

            IEndorsementCollection iEndorsements = (IEndorsementCollection)CompList.GetByID(m_Endorsements);
            // If any of the three components is missing, no license is loaded. The window still
            // opens, because rResult stays Success.
            if (iLicense != null && iEndorsement!= null && iEndorsements != null)
            {

                // oLicKey must be a boxed int. Null or any other type makes this cast throw.
                iLicense.LicenseKey = (int)oLicKey;
                rResult = iLicense.LoadByKey();

                //set parent component to endorsement object
                if (rResult.IsSuccess)
                    iEndorsement.LicenseApplication = iLicense;
                
                // The collection is cleared even when loading the license failed.
                iEndorsements.Clear();
            }

            // Opens the endorsements window
            if (rResult.IsSuccess)
            {
                rResult = base.LoadLocalString(ref sWindowTitle, "EndorsementTitle");
                if (rResult.IsSuccess)
                {
                    rResult = base.OpenModalWindow(PagePath + "/" + "CreateMultiEndorsements.aspx", 800, 636, sWindowTitle);
                    if (rResult.IsSuccess)
                    {
                        // The page name is saved only after the window opened. InitialLoad
                        // therefore applies the grid rights only for a page that was actually
                        // shown.
                        SaveStateValue("CurrentPage", "CreateMultiEndorsements.aspx");
                    }
                }                    
            }
            return rResult;
        }
        
        /// <summary>
        /// Saves all endorsements in grid to db (new or modified entries) and loads final lic.
        /// </summary>
        public Result OnSaveAllEndorsements()
        {
            Result rResult = Result.Success;

            ILicenseApplication iLicense = (ILicenseApplication)CompList.GetByID(m_License);
            if (iLicense != null)
            {
                // Keys below 1000 mark endorsements that are not yet stored, and these are added.
                // Keys of 1000 or more are updated. Results accumulate, and the loop stops at the
                // first failure, leaving the later endorsements unsaved.
                foreach (IEndorsement iEndorsement in iLicense.Endorsements)
                {
                    //process every modified endr
                    if (iEndorsement.EndorsementKey < 1000)
                    {
                        //new entry
                        rResult += iEndorsement.Add(false);
                    }
                    else
                    {
                        rResult += iEndorsement.Update();
                    }
                    if (rResult.HasFailed)
                        break;
                }
                if (rResult.IsSuccess)
                {
                    // ProcessNextState runs only after every endorsement was saved and the reload
                    // succeeded.
                    rResult += iLicense.LoadByKey();   //reload to get process codes set
                    if (rResult.IsSuccess)
                        rResult += iLicense.ProcessNextState();
                }
                // The modal view closes only when every step succeeded. On failure it stays open.
                if (rResult.IsSuccess)
                    rResult += CloseModalView(true);
            }
            return rResult;
        }
        /// <summary>
        /// start adding a child endorsement
        /// </summary>
        public Result OnAddEndorsement()
        {
            Result rResult = Result.Success;

            ILicenseApplication iLicense = (ILicenseApplication)CompList.GetByID(m_License);
            // The license is loaded on demand before it is handed to the child applet.
            if (iLicense != null)
                if (!iLicense.IsLoaded)
                    iLicense.LoadByKey();

            // The arguments are the license, the mode "Add" and key 0. ReloadEndorsements is
            // passed as the callback that refreshes the grid.
            rResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseEndorsementApplet", new EventDelegate(ReloadEndorsements), new object[] { iLicense, "Add", 0 });
            return rResult;
        }
        /// <summary>
        /// start edit child assoc endorsement  
        /// </summary>
        /// <param name="key">key of the endorsement to edit</param>
        public Result OnChangeEndorsement(object key)
        {
            Result rResult = Result.Success;
            ILicenseApplication iLicense = (ILicenseApplication)CompList.GetByID(m_License);
            if (iLicense != null)
                if (!iLicense.IsLoaded)
                    iLicense.LoadByKey();

            // This opens the same child applet as OnAddEndorsement, in "Update" mode with the key
            // of the chosen row.
            rResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseEndorsementApplet", new EventDelegate(ReloadEndorsements), new object[] { iLicense, "Update", key });
            return rResult;
        }
        /// <summary>
        /// Deletes sel endorsement from provaded endrs collection.
        /// if already exist in db (key >= 1000) it will be deleted
        /// </summary>
        public Result OnDeleteEndorsement()
        {
            Result rResult = Result.Success;

            GridState gsArgs = (GridState)GetControlValue("gEndorsements");

            if (gsArgs != null && gsArgs.DeletedKeys != null)
            {
                int iKey = 0;
                // Only the first deleted key is handled in each call.
                iKey = (int)gsArgs.DeletedKeys[0];

                ILicenseApplication iLicense = (ILicenseApplication)CompList.GetByID(m_License);
                if (iLicense != null)
                {
                    foreach (IEndorsement iEndorsement in iLicense.Endorsements)
                    {
                        if (iEndorsement != null && iEndorsement.EndorsementKey == iKey)
                        {
                            // Only stored endorsements (key 1000 or more) are deleted from the
                            // database. New ones are just removed from the collection. Removal
                            // happens only if that delete succeeded.
                            if (iEndorsement.EndorsementKey >= 1000)
                                rResult = iEndorsement.DeleteEndorsement();
                            if (rResult.IsSuccess)
                                rResult = iLicense.Endorsements.Remove(iEndorsement);
                            // The loop stops at the first match, which also avoids going on
                            // enumerating a collection that was just changed.
                            break;
                        }
                    }
                }
            }
            return rResult;
        }
        /// <summary>
        /// Refreshes grid with provided endorsements coll
        /// </summary>
        public Result ReloadEndorsements(params object[] keys)
        {
            Result rResult = Result.Success;
            GridState gsGrid = (GridState) GetControlValue("gEndorsements");
            // The grid is refreshed from its bound collection. The keys passed in are not used.
            if (gsGrid != null)
                gsGrid.Refresh(true);
           return rResult;
        }
        
        #region helpers

        /// <summary>
        /// Adds the detail page extension of the endorsement type to the page.
        /// </summary>
        private Result ShowDetailPage()
        {
            Result rResult = Result.Success;

            IEndorsement iEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);

            // An endorsement type with an empty DetailPageName adds no extension.
            if (iEndorsement != null && iEndorsement.EndorsementType.DetailPageName.Length > 0)
            {
                AgencyPageExtensionColl apxCollection = null;
                ArrayList arPageXtn = new ArrayList();
                ArrayList arPageParents = new ArrayList();

                //This method call will take one or more extension names and try to return the persisted object.
                arPageXtn.Add(iEndorsement.EndorsementType.DetailPageName);

                // This list runs parallel to the name list, so entry i is the parent for extension
                // i.
                arPageParents.Add(iEndorsement);
                
                rResult = ServerApplication.GetPageExtensionCollection(arPageXtn, out apxCollection);
                if (rResult.IsSuccess && apxCollection != null)
                {
                    //need to modify extensions collection to contain proper parent components.
                    //because extensions collection returns default parent copies that may create 
                    //problems when page is submitted since state will be lost.
                    //this code will extend parent component with right values.
                    int i = 0;
                    // Extensions are matched to parents by position. The collection must therefore
                    // come back in request order, with one entry per requested name.
                    foreach (AgencyPageExtension pgXtn in apxCollection)
                    {
                        pgXtn.ParentComponent = (IComponent)arPageParents[i];
                        i++;
                    }

                    //Another way of calling out other than use the robo-support code	
                    Welririx.UI.Web.Controls.Page pThisPage = this.Page as Welririx.UI.Web.Controls.Page;
                    // The extensions are added under the name CreateEndorsementDetail.aspx, the
                    // same page name InitialLoad checks before calling this method.
                    rResult = ServerControlUtils.AddPageExtensionCollection(apxCollection, "CreateEndorsementDetail.aspx", pThisPage.Form);                    
                }
            }

            return rResult;
        }
        #endregion
    }
}
