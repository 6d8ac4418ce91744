/*
 * Lists license applications in a grid whose client id ends in "gBldgAPInfoExternal", loaded
 * either by address key or by contractor id. InitViewEx and DMTabBldgAppAddr both reuse the
 * LicenseApplication component registered under "BldgAppl" in SetDefaultValues, attach an address
 * key to it and pass it to the address overload of LoadAPGrid. DMTabBldgAppContractor instead
 * builds a fresh LicenseContact each call and uses the contractor overload. Both overloads load a
 * DataSetPager, pass it through FilterOpenLicenses to drop rows whose status the user may not
 * view, then push the first table into a Grid control or a GridState of that id.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Applet that lists license applications by address or by contractor.
	/// </summary>
    public class LicenseAPInfoExternalApplet : ContainedVisualApplet
	{
        /// <summary>
        /// Threshold for loading by address: only keys greater than 1 trigger a load, and
        /// DMTabBldgAppAddr falls back to this value when no key is passed, so a missing key leaves
        /// the grid empty.
        /// </summary>
        private const int LOAD_BY_ADDRKEY = 1;

        #region Applet Events

        ////////////////////////////////////////////////////////////
        #region Set Default values of the APPLET      ///
        
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/LicenseAPInfoExternal.ascx";
            }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            if (result.IsSuccess)
            {
                 // InitViewEx and DMTabBldgAppAddr fetch this component back by the "BldgAppl" id,
                 // so the id must stay in step with those lookups.
                 CompList.Add("Welririx.CDR.BusinessLicense.LicenseApplication", "BldgAppl");

            }

            return result;
        }

        #endregion

        ///////////////////////////////////////////////////
        #region Retrive and Save Session State Settings

        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();

            return result;
        }

        /// <summary>
        /// Save certain applet properties using Session State
        /// that persists across multiple server invocations/page views.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }
        #endregion

        ///////////////////////////////////////////////////
        #region Virtual Methods

        // To Load the data to the controls on the page. Init is really load.
        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Result result = Result.Success;
            string gridId = "";
            result = base.InitViewEx(key, ucc);

            if (result.IsSuccess)
            {
                ILicenseApplication permit;
                IAddress address;

                // Find the aplclass Grid
                if (ucc.Controls.Count > 0)
                {
                    // Only the container's children and their children are searched; the grid is
                    // matched by the end of its ClientID because ASP.NET prefixes that id with its
                    // naming containers.
                    foreach (Control child in ucc.Controls)
                    {
                        foreach (Control child2 in child.Controls)
                        {
                            Grid grid;
                            if (child2 != null)
                            {
                                grid = child2 as Grid;
                                if (grid != null && grid.ClientID.Length > 0 && grid.ClientID.EndsWith("gBldgAPInfoExternal"))
                                {
                                    gridId = grid.ClientID;
                                    grid.UseBindForId = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                //force the loading to be initited from address key even though there is permit key
                if (key != null && key is int ) 
                {
                    // A key of 1 or less, including 0 and negatives, skips loading; for example
                    // key 1052 loads the applications at address key 1052, while key 1 leaves the
                    // grid as it is.
                    if (((int) key) > LOAD_BY_ADDRKEY )
                    {
                        permit = (ILicenseApplication) CompList.GetByID(@"BldgAppl");
                        // The shared component is cleared before a new address is attached, since
                        // the same "BldgAppl" instance serves every load.
                        permit.Clear();

                        address = (IAddress) NewComponent("Welririx.Property.Address", CurrentUser);
                        if(address!=null)
                        {
                            address.AddressKey = (int)key;
                            permit.Address = address;

                            // gridId stays empty when no matching grid was found, in which case
                            // nothing is loaded and the result from the base call is returned.
                            if(gridId.Length>0)
                            {
                                result += LoadAPGrid(permit, gridId);
                            }

                        }
                    }
                }
            }
            
            return result;
        }

		public override Result OnValidate() 
		{
			Result result = Result.Success;
			result= base.OnValidate ();
			return result;
		}

        /// <summary>
        /// Removes, in place, every row whose non-empty LICSTATUS the current user has no access
        /// right for; the right's name is the fixed prefix followed by the status, so status A is
        /// checked as ".../View/Status/A". Rows with a null or empty status are kept. If the status
        /// codes component is null, fails to load or finds no data, nothing is removed.
        /// </summary>
        protected void FilterOpenLicenses(ref DataSetPager LookupData)
        {
            Result result = Result.Success;
            int cnt = 0;
            ArrayList filterRecord = new ArrayList();
            DataTablePager filteredTable = new DataTablePager(LookupData.Tables[0].DataTable);

            // get status codes
            IStatusCodeCollection statusCodes = (IStatusCodeCollection)this.NewComponent("Welririx.CDR.BusinessLicense.StatusCodeCollection", this.CurrentUser);

            if (statusCodes != null)
            {
                //reconcile status code access rights
                result = statusCodes.Load();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    string bihStatus;
                    string statusAccRName;
                    // Rows are only collected during the loop and removed afterwards, because
                    // removing rows from a collection while enumerating it with foreach throws
                    // InvalidOperationException.
                    foreach (DataRow dr in LookupData.Tables[0].Rows)
                    {
                        bihStatus = "";
                        if (dr["LICSTATUS"] != DBNull.Value)
                        {
                            bihStatus = (string)dr["LICSTATUS"];
                        }
                        if (bihStatus.Length > 0)
                        {
                            statusAccRName = "CDR/Business License/Status Codes/License/View License/View/Status/";
                            statusAccRName += bihStatus;
                            if (CurrentUser.HaveAccRight(statusAccRName))
                            {
                                filteredTable.DataTable.ImportRow(dr);
                            }
                            else filterRecord.Add(dr);
                        }

                    }
                }
            }

            //remove all non displayable items from original
            cnt = filterRecord.Count - 1;
            // Removal runs from the last collected row back to the first; with no collected rows
            // cnt starts at -1 and the loop does not run.
            for (; cnt >= 0; cnt--)
            {
                LookupData.Tables[0].Rows.Remove((DataRow)filterRecord[cnt]);
            }


        }
		/// <summary>
		/// Loads by the address key set on paramAP; on failure the result is returned without
		/// touching any grid. On success the filtered first table goes to a Grid found by that id,
		/// or, if no such control exists, to the GridState stored under the id. A result with no
		/// tables adds nothing.
		/// </summary>
		private Result LoadAPGrid(ILicenseApplication paramAP,  string strGridID)
		{
			Result result = Result.Success;
			DataSetPager gridData;
			result = paramAP.LoadAPInfoByAddressKey(out gridData);

			if (result.IsSuccess)
			{

                FilterOpenLicenses(ref gridData);

                // We may have been passed in either a grid ID or an Actual Grid control so check for that case
                Grid grid = (Grid)FindControl(strGridID);

                if (grid != null)
                {
                    if (gridData.Tables.Count > 0)
                    {
                        DataTablePager detail = gridData.Tables[0];
                        grid.AddData(detail);
                    }

                }
                else // Changed to support both grid control and grid state ID
                {
                    GridState state = (GridState)GetControlValue(strGridID);
                    if (state != null)
                    {
                        if (gridData.Tables.Count > 0)
                        {
                            DataTablePager detail = gridData.Tables[0];
                            state.AddData(detail);
                        }
                    }
                }
            }
			return result;
		}

        /// <summary>
        /// Same flow as the address overload, but the rows come from the contractor id set on
        /// paramAPL.Contact.Identity.
        /// </summary>
        private Result LoadAPGrid(ILicenseContact paramAPL, string strGridID)
        {
            Result result = Result.Success;
            DataSetPager gridData;
            result = paramAPL.LoadLicenseInfoByContractorID(out gridData);

            if (result.IsSuccess)
            {

                
                FilterOpenLicenses(ref gridData);

                // We may have been passed in either a grid ID or an Actual Grid control so check for that case
                Grid grid = (Grid)FindControl(strGridID);

                if (grid != null)
                {
                    if (gridData.Tables.Count > 0)
                    {
                        DataTablePager detail = gridData.Tables[0];
                        grid.AddData(detail);
                    }

                }
                else // Changed to support both grid control and grid state ID
                {
                    GridState state = (GridState)GetControlValue(strGridID);
                    if (state != null)
                    {
                        if (gridData.Tables.Count > 0)
                        {
                            DataTablePager detail = gridData.Tables[0];
                            state.AddData(detail);
                        }
                    }
                }
            }
            return result;
        }

        #endregion

		//////////////////////////////////////////////////
        #region DM Macros

        /// <summary>
        /// The following DM methods are invoked from within the page you want to swap, not the HTML  of the current page.
        /// An invocation of one of these methods will cause the subpage to swap in the master page.
        /// </summary>


        public Result DMTabBldgAppAddr(params object[] keys)
        {

            // keys[0] is the tab strip id and keys[1], when present, the address key as a boxed
            // int.
            string tabStripID = (string)keys[0];
            CmdFillTab cmdFillMenu = new CmdFillTab(this.VContext.SourceID, tabStripID, this.PagePath + "/LicenseAPInfoExternal.ascx", false, "");
            Result result = this.Page.AddCommand(cmdFillMenu);
            Grid gAPGrid = null;

            int addrKey;
            if(keys.Length>1)
	        {
                addrKey = (int)keys[1];
        	}
	        else
	        {
                addrKey = LOAD_BY_ADDRKEY;
	        }

            if (result.IsSuccess)
            {
                // The queued tab fill command must preload its child controls before FindControl
                // can return the grid from the swapped-in page.
                result = cmdFillMenu.PreloadChildControls();
            }

            if (result.IsSuccess)
            {
                gAPGrid = (Grid)FindControl("gBldgAPInfoExternal");
            }

            if (gAPGrid != null)
            {
                gAPGrid.UseBindForId = true;

                if (addrKey > LOAD_BY_ADDRKEY)
                {
                    // If no component is registered under "BldgAppl", it is added here so the
                    // address load can still run.
                    ILicenseApplication permit = (ILicenseApplication)CompList.GetByID("BldgAppl");

                    if (permit == null)
                    {
                        CompList.Add("Welririx.CDR.BusinessLicense.LicenseApplication" , "BldgAppl");
                        permit = (ILicenseApplication)CompList.GetByID("BldgAppl");
                    }

                    if (permit != null)
                    {
                        permit.Clear();

                        // An existing address object on the component is reused with the new key;
                        // otherwise a new Address component is created and attached.
                        if (permit.Address == null)
                        {
                            IAddress address = (IAddress)NewComponent("Welririx.Property.Address", CurrentUser);
                            address.AddressKey = addrKey;
                            permit.Address = address;
                        }
                        else
                        {
                            permit.Address.AddressKey = addrKey;
                        }

                        if (gAPGrid.ClientID.Length > 0)
                        {
                            // The grid result is combined with the earlier success, so a failed
                            // load still shows up in the returned result.
                            result += LoadAPGrid(permit, gAPGrid.ClientID);
                        }
                    }
                }
            }

            return result;
        }

        public Result DMTabBldgAppContractor(params object[] keys)
        {
            // keys[0] is the tab strip id and keys[1], when present, the contractor id as a
            // string; a single space stands for no contractor.
            string tabStripID = (string)keys[0];
            CmdFillTab cmdFillMenu = new CmdFillTab(this.VContext.SourceID, tabStripID, this.PagePath + "/LicenseAPInfoExternal.ascx", false, "");
            Result result = this.Page.AddCommand(cmdFillMenu);
            Grid gAPGrid = null;

            string contractorId = "";
            if (keys != null && keys.Length > 1)
            {
                contractorId = (string)keys[1];
            }
            else
            {
                contractorId = " ";
            }

            if (result.IsSuccess)
            {
                result = cmdFillMenu.PreloadChildControls();
            }

            if (result.IsSuccess)
            {
                gAPGrid = (Grid)FindControl("gBldgAPInfoExternal");
            }

            if (gAPGrid != null)
            {
                gAPGrid.UseBindForId = true;
                // Both an empty id and the single-space placeholder skip loading, leaving the grid
                // without data.
                if (contractorId.Length > 0 && contractorId.CompareTo(" ") != 0)
                {
                    ILicenseContact appl = (ILicenseContact)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseContact", null, CurrentUser);

                    if (appl != null)
                    {
                        appl.Contact.Identity.ContractorId = contractorId;

                        if (gAPGrid.ClientID.Length > 0)
                        {
                            // Assigning replaces the earlier result, which is already a success
                            // here, because the grid is only looked up after PreloadChildControls
                            // succeeded.
                            result = LoadAPGrid(appl, gAPGrid.ClientID);
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #endregion
    }
}
