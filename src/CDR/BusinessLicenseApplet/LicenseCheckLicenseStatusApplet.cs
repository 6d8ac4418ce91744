using System;
using System.Data;
using System.Web.UI;
using System.Collections;

using Welririx.CDR.CodeEnforcement;
using Welririx.Core ;
using Welririx.UI.Web ;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense            //BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseCheckLicenseStatusApplet.
	/// </summary>
	public class LicenseCheckLicenseStatusApplet : Welririx.UI.Web.ChildVisualApplet
	{
        /// <summary>
        /// Vertical step of 400 that the GridTop getter adds after each read, so grids stacked in
        /// one load do not overlap. The sub-grid builders also use it as a column width, so
        /// changing it moves the grids and also widens or narrows the condition, endorsement and
        /// fee sub-grid columns that use it.
        /// </summary>
        const int m_GridSpacing = 400;
		/// <summary>
		/// Numbered from 0 by C#'s implicit increment, so GridStateIsNull is 0 and
		/// ComponentFromCompListIsNull is 1.
		/// </summary>
		public enum CustomResultCodes
		{
			GridStateIsNull = 0,
			ComponentFromCompListIsNull
		}

		/// <summary>
		/// Keys for values kept between requests through SaveStateValue and GetStateValue.
		/// CleanUpStateSettings clears each of these keys, so any new key added here should be
		/// cleared there as well.
		/// </summary>
		private const string m_GridTop = "GridTop";
		private const string m_CurrentMilestone = "CurrentMS";
        private const string m_ShowGrid = "ShowGrid";
		private const string m_ShowAllFlag = "ShowAll";
        /// <summary>
        /// Single id for the license application in the component list. SetDefaultValues registers
        /// the component under it, GetMainBusObjPageCollection maps the page to it, and every
        /// CompList.GetByID call in this class looks it up by this id.
        /// </summary>
        private const string m_Lic = "LicenseApplication";

		public LicenseCheckLicenseStatusApplet()
		{
		}

		/// <summary>
		/// Kept in applet state rather than in a field, so it survives between requests. The getter
		/// unboxes straight to bool, so a value must have been saved first; InitialLoad and
		/// OnShowAllChecked do this before the flag is read.
		/// </summary>
		public bool ShowAllFlag
		{
			get { return (bool)GetStateValue(m_ShowAllFlag);}
			set { SaveStateValue(m_ShowAllFlag, value); }
		}

		/// <summary>
		/// Reading this property changes it: each get returns the stored top and then stores top
		/// plus m_GridSpacing. After GridTop = 0, three reads return 0, 400 and 800 and leave 1200
		/// stored. Use the setter to restart the stack, and do not read the property just to
		/// inspect it, because every read uses up a slot.
		/// </summary>
		public int GridTop
		{
			get 
			{
				int nextGridTop = (int)GetStateValue(m_GridTop);
				SaveStateValue(m_GridTop, nextGridTop + m_GridSpacing);
				return nextGridTop;
			}
			set { SaveStateValue(m_GridTop, value); }
		}

		/// <summary>
		/// Calls the base first, then removes every state key this applet writes, plus StatusData.
		/// A later load therefore starts with no saved grid top, show flags, milestone key or check
		/// box value.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("StatusData");
			ClearStateValue(m_GridTop);
            ClearStateValue(m_ShowGrid);
			ClearStateValue(m_CurrentMilestone);
			ClearStateValue(m_ShowAllFlag);
		}

		/// <summary>
		/// Rebuilds the component list so that it holds a fresh license application under m_Lic.
		/// The base class's result is returned. An exception is shown through OpenErrorBox instead
		/// of being rethrown, and retVal keeps whatever value it had before the throw.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result retVal = Result.Success;

			try
			{
				retVal = base.SetDefaultValues();

                // Clearing first means that a later GetByID(m_Lic) finds the component added below
                // and nothing left over from an earlier setup.
                if (CompList != null)
                {
                    CompList.Clear();
                }

				CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", Context.CurrentUser), m_Lic);
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return retVal;
		}

        /// <summary>
        /// Starting business object component
        /// </summary>
        /// <param name="BusObjColl"></param>
        /// <returns></returns>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            // Ties LicenseCheckLicenseStatus.aspx to the license application component type and to
            // the same m_Lic id that SetDefaultValues registers, so the page and this applet work
            // on one shared component.
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("LicenseCheckLicenseStatus.aspx", "Welririx.CDR.BusinessLicense.LicenseApplication", m_Lic));
            return Result.Success;
        }

        /// <summary>
        /// the internal status codes of the checks performed for this process state
        /// </summary>
        void CheckBeforeAdd(ArrayList statusCodes, String newCode)
        {
            // Appends newCode only when no equal string is already in the list, so the list holds
            // each code once. The comparison is string ==, which is ordinal and case-sensitive, so
            // "Open" and "open" are both kept. The loop visits every element even after a match,
            // so each call takes time linear in the length of the list.
            Boolean blnIsNew = true;
            foreach (String strCode in statusCodes)
            {
                if (strCode == newCode)
                {
                    blnIsNew = false;
                }
            }

            if (blnIsNew)
            {
                statusCodes.Add(newCode);
            }
        }

        /// <summary>
        /// Collects the distinct CaseInfoStatus values from every case check of every status check
        /// in the application's current process state. LoadStatusGrid passes the result to
        /// CheckLicenseStatus. The list comes back empty when the user lacks the Code Enforcement
        /// license, when the status code component cannot be created, or when the process state key
        /// is 1 or less.
        /// </summary>
        protected ArrayList GetStatusCheckStatusCodes(ILicenseApplication objAppl)
        {
            Result result = Result.Success;

            ArrayList returnStrings = new ArrayList();

            if (CurrentUser.HasLicense("CDR Code Enforcement"))
            {
                // Only the null test below reads this component, so in this method it acts purely
                // as a condition for running the loops.
                IStatusCodeCollection statuses = (IStatusCodeCollection)NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection", CurrentUser);

                // For example, a process state key of 0 or 1 skips the loops and returns an empty
                // list, while a key of 2 walks all its checks.
                if (statuses != null && objAppl.ProcessState.ProcessStateKey > 1)
                {
                    foreach (IProcessStateStatusCheck check in objAppl.ProcessState.ProcessStateStatusChecks)
                    {
                        // The nested loops feed every case status through CheckBeforeAdd, so a
                        // status shared by several checks appears once, in the order it is first
                        // met.
                        foreach (IProcessStateCaseStatusCheck checkCase in check.ProcessStateCaseStatusChecks)
                        {
                            CheckBeforeAdd(returnStrings, checkCase.CaseInfoStatus);
                        }
                    }
                }
            }
            return returnStrings;
        }
		/// <summary>
		/// Runs once per child control id; only uccStatusGrids, the view that SwapView inserts,
		/// starts grid loading. The order of the steps matters. GridTop is reset to 0 so the first
		/// grid drawn sits at the top. The process state key is saved under CurrentMS so the zoom
		/// delegates can later detect a change. ShowGrids must store the show flags before
		/// LoadStatusGrid reads them.
		/// </summary>
		protected override Result InitialLoad(string id)
		{
			Result result = Result.Success;

            result = base.InitialLoad(id);

            if (id == "uccStatusGrids" && result.IsSuccess)
            {               
                this.GridTop = 0;

                if (result.IsSuccess)
                {
                    ILicenseApplication objLicenseApplication = (ILicenseApplication)CompList.GetByID(m_Lic);

                    if (objLicenseApplication != null)
                    {
                        // The check box value is unboxed straight to bool, so cbShowAll must exist
                        // on this view and return a boolean.
                        this.ShowAllFlag = (bool)GetControlValue("cbShowAll");
                        // This is the only place in this class that writes CurrentMS. Each zoom
                        // delegate compares the reloaded process state key with this value.
                        this.SaveStateValue(m_CurrentMilestone, objLicenseApplication.ProcessState.ProcessStateKey);
                        result = ShowGrids(objLicenseApplication);
                        // The grids load only when ShowGrids succeeded; otherwise ShowGrids'
                        // failed result is returned unchanged. LicenseGridFlags.All makes every
                        // loader run.
                        result = result.IsSuccess ? LoadStatusGrid(ShowAllFlag, LicenseGridFlags.All) : result;
                    }
                }
            }

			return result;
		}

        /// <summary>
        /// Runs when the applet itself loads. It processes the license's next state, works out
        /// which grids apply to the state it ends in, and swaps the grid view into uccStatusGrids.
        /// InitialLoad(string) fills the grids when it is called with that id.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result retVal = Result.Success;
            retVal += base.InitialLoad();

            // The component comes from the list that SetDefaultValues built, under the m_Lic id.
            ILicenseApplication objLicenseApplication = (ILicenseApplication)CompList.GetByID(m_Lic);

            // Attempt the license milestone process
            retVal += objLicenseApplication.ProcessNextState();

            if (objLicenseApplication != null)
            {
                // The check box is read here as well as in InitialLoad(string), so ShowAllFlag
                // holds a value before any grid code reads it.
                this.ShowAllFlag = (bool)GetControlValue("cbShowAll");
                // This is an assignment, not +=, so from here on the kept result starts from
                // ShowGrids' result, and the SwapView result below is combined into it. ShowGrids
                // runs after ProcessNextState, so the show flags match the process state the
                // license moved into.
                retVal = ShowGrids(objLicenseApplication);

                // Swap view after determine whether we should show grids or not
                retVal += this.SwapView("uccStatusGrids", this.PagePath + "/LicenseStatusGrids.ascx");
            }

            return retVal;
        }

		/// <summary>
		/// Loads the license whose key is objKey, then shows the status page, either as an 800 by
		/// 636 window when bModal is true or as the current view otherwise. objKey must be a boxed
		/// int; any other type makes the cast throw, and that exception ends in OpenErrorBox just
		/// like a failed load does.
		/// </summary>
		public Result InitView(Boolean bModal, Object objKey)
		{
			Result retVal = Result.Success;

			try
			{
				ILicenseApplication objLicenseApplication = (ILicenseApplication)CompList.GetByID(m_Lic);
                objLicenseApplication.LicenseKey = (int)objKey;
				// LoadByKey uses the LicenseKey set on the line above, so that assignment must
				// come first.
				retVal = objLicenseApplication.LoadByKey();

				if (retVal.IsSuccess)
				{
                    if (bModal)
					{
                        retVal = OpenWindow(this.PagePath + "/LicenseCheckLicenseStatus.aspx", 800, 636);
					}
                    else
					{
                        SetViewPage(this.PagePath + "/LicenseCheckLicenseStatus.aspx");
					}
				}
                else
                {
                    // Turning a failed load into an exception sends it to the same error box as
                    // unexpected errors. retVal still holds the failed load result when the method
                    // returns. If the exception came before the load, the method returns Success.
                    throw new Exception(retVal.Description);
                }
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return retVal;
		}

        /// <summary>
        /// Required Field Grid Load
        /// </summary>
        /// <param name="dtStatus"></param>
        /// <returns></returns>
        public Result LoadRequiredFieldsStatusGrid(DataTable dtStatus)
        {
            // Shows the rows of the status table whose index 3 reads exactly Required, in one flat
            // grid with no sub-grid. This grid has no show flag of its own; LoadGridWithStyle
            // calls it whenever flags is All or RequiredFields.
            Result retVal = Result.Success;
            DataTable dtGrid = new DataTable();
            DataTable dtChild = new DataTable();

            // Initilize sub-grid and main grid data
            retVal += InitilizeDatatable(ref dtGrid, ref dtChild, "Required");

            foreach (DataRow dr in dtStatus.Rows)
            {
                if (dr[3].ToString() == "Required")
                {
                    // Unlike the other loaders, the first value is taken from index 3, so
                    // gcStatusRF holds the same text as gcItemStatusRF. Eleven values are given
                    // for twelve columns, so gcInspRevTypeRF receives no value here.
                    dtGrid.Rows.Add(new object[] {           
                                  dr[3],                    //gcStatus
                                  dr[1],                    //gcTitle
                                  dr[2],					//gcItemDescription
                                  dr[3],					//gcItemStatus
                                  dr[4],					//gcType
                                  dr[5],					//gcKey 
                                  dr[6],                   //gcDPDesc 
                                  dr[7],                    //gcProcessStateKey 	
                                  dr[8],                    //gcAssignedTo	
                                  dr[9],                    //gcDueDate
                                  dr[10]});                   //gcSop
                }
            }

            // The cast assumes any control found under this id is a Grid. When none is found, the
            // code falls back to the GridState lookup further down.
            Grid objgreqStatus = (Grid)this.FindControl("gRequiredStatus");

            // A Grid with no rows is removed from the gbStatus group box, so it neither shows on
            // screen nor takes a GridTop slot.
            if (objgreqStatus != null && dtGrid.Rows.Count == 0)
            {
                GroupBox objG = (GroupBox)this.FindControl("gbStatus");

                if (objG != null)
                {
                    objG.Controls.Remove(objgreqStatus);
                }
            }
            else
            {
                if (dtGrid.Rows.Count > 0)
                {
                    if (objgreqStatus != null)
                    {
                        // SetGridTop advances the shared GridTop, so this grid sits below every
                        // grid already placed in the same load; required fields come last in
                        // LoadGridWithStyle.
                        this.SetGridTop(objgreqStatus);
                        objgreqStatus.AddData(dtGrid);
                        // Cells here are keyed by ItemArray[2], the item description, while the
                        // other loaders key cells by the process state key at index 7. Every
                        // listed row gets a red gcStatusRF cell, whatever its value.
                        for (int i = 0; i < dtGrid.Rows.Count; i++)
                        {
                            //Set Title Column as red text by default
                            objgreqStatus.State.SetCellForeground(dtGrid.Rows[i].ItemArray[2].ToString(),
                                                                  "gcStatusRF",
                                                                  System.Drawing.Color.Red);
                        }

                    }
                    else
                    {
                        //UCC GS for title bar
                        Welririx.UI.Web.Controls.GridState objG = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gRequiredStatus");

                        // When no Grid control is found, the grid is reached through its
                        // GridState, found by partial name match on gRequiredStatus. That state
                        // must be refreshed after adding data, and no cell colours are set on this
                        // path.
                        if (objG != null)
                        {
                            objG.AddData(dtGrid);
                            objG.Refresh(true);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Open Case Grid load
        /// </summary>
        /// <param name="dtStatus"></param>
        /// <param name="bShowGrid"></param>
        /// <returns></returns>
        public Result LoadOpenCaseStatusGrid(DataTable dtStatus, Boolean bShowGrid)
        {
            // Shows the rows whose type at index 4 is exactly Open Case. The key at index 5 is
            // compared as text: "0" makes a master row, and anything else, including an empty or
            // null value, makes a detail row for the sub-grid. For example, a row with key 0
            // becomes a master line, while a row with key 57 goes into dtChild. bShowGrid comes
            // from the OpenCases flag that ShowGrids set.
            Result retVal = Result.Success;
            DataTable dtGrid = new DataTable();            
            DataTable dtChild = new DataTable();   
                
            // Initilize sub-grid and main grid data
            retVal += InitilizeDatatable(ref dtGrid, ref dtChild, "Open Case");

            foreach (DataRow dr in dtStatus.Rows)
            {
                if (dr[4].ToString() == "Open Case")
                {
                    // Child
                    if (dr[5].ToString() != "0")
                    {
                       // Detail rows pass the due date through IsMinDate, so an empty date or the
                       // text of the minimum DateTime shows as a blank cell; master rows keep the
                       // raw value.
                       dtChild.Rows.Add(new object[] {           
										  dr[0],                    //gcStatus
										  dr[1],                    //gcTitle
										  dr[2],					//gcItemDescription
										  dr[3],					//gcItemStatus
										  dr[4],					//gcType
										  dr[5],					//gcKey 
										  dr[6],                    //gcDPDesc 
										  dr[7],                    //gcProcessStateKey 	
										  dr[8],                    //gcAssignedTo	
										  IsMinDate(dr[9].ToString()),   //gcDueDate
										  dr[10]});					//gcSop
                    }
                    // Master
                    else
                    {
                        dtGrid.Rows.Add(new object[] {           
                                  dr[0],                    //gcStatus
                                  dr[1],                    //gcTitle
                                  dr[2],					//gcItemDescription
                                  dr[3],					//gcItemStatus
                                  dr[4],					//gcType
                                  dr[5],					//gcKey 
                                  dr[6],                   //gcDPDesc 
                                  dr[7],                    //gcProcessStateKey 	
                                  dr[8],                    //gcAssignedTo	
                                  dr[9],                    //gcDueDate
                                  dr[10]});                   //gcSop
                    }
                }
            }

            // The lookup uses the plain control id; the column ids built later carry the OC suffix
            // from InitilizeDatatable.
            Grid objgStatus = (Grid)this.FindControl("gOpenCaseStatus");

            // When ShowGrids did not flag this grid, the Grid is removed from gbStatus. If only a
            // GridState exists, nothing is removed and nothing is filled.
            if (objgStatus != null && bShowGrid == false)
            {
                GroupBox objG = (GroupBox)this.FindControl("gbStatus");

                if (objG != null)
                {
                    objG.Controls.Remove(objgStatus);
                }
            }

            // The grid is filled only when there is at least one master row. Detail rows that have
            // no master row at all are not shown.
            if (dtGrid.Rows.Count > 0 && bShowGrid != false)
            {
                object objStatusGrid = null;
                Welririx.UI.Web.Controls.GridState objGridState = null;

                // The Grid and GridState paths share the code below through objGridState, which
                // for a Grid is the grid's State. objStatusGrid carries whichever object was
                // found, so LoadOpenCaseSubGrids can tell the two kinds apart.
                if (objgStatus != null)
                {
                    this.SetGridTop(objgStatus);
                    objGridState = objgStatus.State;
                    objStatusGrid = objgStatus;
                }
                else
                {
                    //UCC GS for title bar
                    objGridState = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gOpenCaseStatus");
                    objStatusGrid = objGridState;
                }

                // A GridState that cannot be found leaves both references null, so nothing below
                // runs and the result stays as it was.
                if (objStatusGrid != null)
                {
                    retVal += LoadOpenCaseSubGrids(objStatusGrid, dtGrid, dtChild);
                   
                    // Each master row's gcStatusOC cell is keyed by its process state key
                    // (ItemArray[7]). The cell turns black only for the exact text Successful; any
                    // other status, including an empty one, is painted red.
                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        if (dtGrid.Rows[i].ItemArray[0].ToString() != "Successful")
                        {
                            //Set Title Column as red text if task was unsuccessfuly
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                   "gcStatusOC",
                                                                   System.Drawing.Color.Red);
                        }
                        else
                        {
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                  "gcStatusOC",
                                                                  System.Drawing.Color.Black);
                        }
                    } 
                    // One refresh after all colours are set pushes the data and the styling out
                    // together.
                    objGridState.Refresh(true);
                }
            }
            else if (bShowGrid)
            {
                // Reached when the grid is flagged but has no master rows. A Grid receives the
                // empty table; a GridState is cleared and refreshed so rows from an earlier load
                // do not stay on screen.
                if (objgStatus != null)
                {
                    objgStatus.AddData(dtGrid);
                }
                else
                {
                    //UCC GS for title bar
                   Welririx.UI.Web.Controls.GridState objG = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gOpenCaseStatus");

                    if (objG != null)
                    {
                        objG.ClearData();
                        objG.Refresh(true);
                    }
                }
            }
            
            return retVal;
        }

        public Result LoadOpenCaseSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            // Fills the master grid and attaches the detail rows as a sub-grid when there are any.
            // A Grid gets its sub-grid columns built here; a GridState only receives the data and
            // the sub data source. An empty master table, or an object of any other type, does
            // nothing and returns Success.
            Result retVal = Result.Success;
            Grid objgGrid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (objgGrid != null)
                {
                    #region Setup GridSubColumn ....
                    // add data 
                    objgGrid.AddData(dtMaster);
                    // The whole grid's text defaults to red. The caller then sets each master
                    // row's status cell to black or red.
                    objgGrid.ForeColor = System.Drawing.Color.Red;

                    // check if link columns grid is available 
                    if (dtChild.Rows.Count > 0)
                    {
                        // The bind column's PrimaryColumn is gcProcessStateKeyOC, a column that
                        // both the master and child tables have.
                        GridSubColumnBind colViews = new GridSubColumnBind();

                        // build Sub links for grid
                        colViews.PrimaryColumn = "gcProcessStateKeyOC";
                        objgGrid.Columns.Add(colViews);

                        // The detail table is set as the grid's sub data source only when it has
                        // rows; the GridState path always sets it.
                        objgGrid.SubDataSource = dtChild;

                        // PrimaryColumn for Key       															
                        GridColumn colKey = new GridColumn("gcKeyOC", "Number", "gcKeyOC");
                        colKey.DataType = DataType.String;             // string is default data type
                        // The key stays hidden but is still available to the zoom on the
                        // description column through ZoomColumn.
                        colKey.HideAlways = true;
                        colViews.Columns.Add(colKey);

                        GridColumn colType = new GridColumn("gcItemDescriptionOC", "Number", "gcItemDescriptionOC");
                        colType.Width = 500;
                        // The description column's zoom uses gcKeyOC as its key and
                        // CaseViewerApplet as its target, and names ZoomOpenCaseDelegate as a
                        // string. The compiler will not catch a rename of that method, so this
                        // text must be changed along with it.
                        colType.ZoomColumn = "gcKeyOC";
                        colType.ZoomDelegate = "ZoomOpenCaseDelegate";
                        colType.Zoom = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
                        colViews.Columns.Add(colType);

                        GridColumn colStatus = new GridColumn("gcItemStatusOC", "Status", "gcItemStatusOC");
                        colStatus.Width = 400;
                        colViews.Columns.Add(colStatus);

                        GridColumn colPSK = new GridColumn("gcProcessStateKeyOC", "gcProcessStateKey", "gcProcessStateKeyOC");
                        colPSK.HideAlways = true;
                        colViews.Columns.Add(colPSK);

                        // The style column is added only after every sub column is in place.
                        colViews.AddStyleColumn();
                    }
                    #endregion
                    // now put detail rows into the grid
                    foreach (DataRow dr in dtChild.Rows)
                    {
                        // A detail row is black only when its gcStatusOC text is exactly
                        // Successful; every other value turns red. Open case rows, unlike fee,
                        // inspection and review rows, do not also accept Passed.
                        objgGrid.SetRowForeground(dr, dr["gcStatusOC"].ToString() == "Successful" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                }
                else
                {
                    // The GridState path builds no sub columns. It refreshes before setting row
                    // colours and relies on the columns that state already has.
                    GridState objGridState = oGrid as GridState;
                    if (objGridState != null)
                    {
                        objGridState.AddData(dtMaster);
                        objGridState.SubDataSource = dtChild;
                        objGridState.Refresh(true);

                        foreach (DataRow dr in dtChild.Rows)
                        {
                            objGridState.SetRowForeground(dr, dr["gcStatusOC"].ToString() == "Successful" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }
            }

            return retVal;
        }

        public Result ZoomOpenCaseDelegate()
        {
            // Used by name as the zoom delegate of the open case sub-grid. It reloads the license
            // with all its collections. If the process state key still equals the one saved in
            // CurrentMS, only the open case grid is reloaded; otherwise the grid view is swapped
            // in again and the new status code, process state code and comments are written to
            // ebStatus, ebProcessState and hcComments.
            Result retVal = Result.Success;
            int LicenseKey = 1;

            // The delegate works on the same shared component as the rest of the applet, so
            // reloading it changes what every later grid load sees.
            ILicenseApplication objAppl = (ILicenseApplication)this.CompList.GetByID(m_Lic);

            if (objAppl != null)
            {
                // Save License information key 
                LicenseKey = objAppl.LicenseKey;
                // Clear all read only fields
                objAppl.Clear();
                // Process all collections
                objAppl.ProcessCollectionsRecursively = true;
                // Restore license information key for a reload
                objAppl.LicenseKey = LicenseKey;
                // Load data from database
                retVal = objAppl.LoadByKey();

                // A failed load or a no-data result skips the display update and leaves the grids
                // as they were.
                if (retVal.IsSuccess && !retVal.IsNoDataFound)
                {
                    // CurrentMS is saved only by InitialLoad(string), so that method must have run
                    // in this session before a zoom arrives, or the unboxing fails.
                    Int32 CurrentMilestoneKey = (int)this.GetStateValue(m_CurrentMilestone);

                    if (CurrentMilestoneKey == objAppl.ProcessState.ProcessStateKey)
                    {
                        // When the state has not moved, a full view swap is not needed; only the
                        // open case rows are read again.
                        retVal = LoadStatusGrid(this.ShowAllFlag, LicenseGridFlags.OpenCases);
                    }
                    else
                    {
                        retVal += this.SwapView("uccStatusGrids", this.PagePath + "/LicenseStatusGrids.ascx");
                        // GetDecoratedName turns the short control names into the ids actually
                        // used on the page; writing them here shows the new state without
                        // reloading the page.
                        this.SetControlValue(this.GetDecoratedName("ebStatus"), objAppl.BusinessLicenseStatus.Code);
                        this.SetControlValue(this.GetDecoratedName("ebProcessState"), objAppl.ProcessState.Code);
                        this.SetControlValue(this.GetDecoratedName("hcComments"), objAppl.ProcessState.Comments);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Condition Grid Load
        /// </summary>
        /// <param name="dtStatus"></param>
        /// <param name="bShowGrid"></param>
        /// <returns></returns>
        public Result LoadConditionStatusGrid(DataTable dtStatus, Boolean bShowGrid)
        {
            // Selects the rows whose type equals the name of StatusConditionPass or
            // StatusConditionFail, as given by the enum's ToString, so passed and failed
            // conditions share one grid. The key column splits master rows (key "0") from detail
            // rows, and columns carry the C suffix. Detail rows here keep the raw due date; only
            // the open case, inspection and review loaders blank it through IsMinDate.
            Result retVal = Result.Success;
            DataTable dtGrid = new DataTable();
            DataTable dtChild = new DataTable();

            // Initilize sub-grid and main grid data
            retVal += InitilizeDatatable(ref dtGrid, ref dtChild, "Condition");

            for (int i = 0; i < dtStatus.Rows.Count; i++)
            {
                if (dtStatus.Rows[i][4].ToString() == LicenseProcessStateCheckType.StatusConditionPass.ToString() ||
                    dtStatus.Rows[i][4].ToString() == LicenseProcessStateCheckType.StatusConditionFail.ToString())
                {
                    if (dtStatus.Rows[i][5].ToString() != "0")
                    {
                        dtChild.Rows.Add(new object[] {           
										  dtStatus.Rows[i][0],     //gcStatus
										  dtStatus.Rows[i][1],     //gcTitle
										  dtStatus.Rows[i][2],	   //gcItemDescription
										  dtStatus.Rows[i][3],	   //gcItemStatus
										  dtStatus.Rows[i][4],	   //gcType
										  dtStatus.Rows[i][5],	   //gcKey
										  dtStatus.Rows[i][6],     //gcDPDesc 
										  dtStatus.Rows[i][7],     //gcProcessStateKey
										  dtStatus.Rows[i][8],     //gcAssignedTo	
										  dtStatus.Rows[i][9],     //gcDueDate
										  dtStatus.Rows[i][10]});  //gcSop
                    }
                    else
                    {
                        dtGrid.Rows.Add(new object[] {           
                                  dtStatus.Rows[i][0],     //gcStatus
                                  dtStatus.Rows[i][1],     //gcTitle
                                  dtStatus.Rows[i][2],	   //gcItemDescription
                                  dtStatus.Rows[i][3],	   //gcItemStatus
                                  dtStatus.Rows[i][4],	   //gcType
                                  dtStatus.Rows[i][5],	   //gcKey 
                                  dtStatus.Rows[i][6],     //gcDPDesc 
                                  dtStatus.Rows[i][7],     //gcProcessStateKey
                                  dtStatus.Rows[i][8],     //gcAssignedTo	
                                  dtStatus.Rows[i][9],     //gcDueDate
                                  dtStatus.Rows[i][10]});  //gcSop
                    }
                }
            }
            // The Grid found under gCondStatus is removed when its flag is off, and it is filled
            // or emptied when the flag is on, following the same branches as the open case loader.
            Grid objgCondtStatus = (Grid)this.FindControl("gCondStatus");

            if (objgCondtStatus != null && bShowGrid == false)
            {
                GroupBox objG = (GroupBox)this.FindControl("gbStatus");

                if (objG != null)
                {
                    objG.Controls.Remove(objgCondtStatus);
                }
            }

            if (dtGrid.Rows.Count > 0 && bShowGrid != false)
            {
                object objStatusGrid = null;
                Welririx.UI.Web.Controls.GridState objGridState = null;

                if (objgCondtStatus != null)
                {
                    this.SetGridTop(objgCondtStatus);
                    objGridState = objgCondtStatus.State;
                    objStatusGrid = objgCondtStatus;
                }
                else
                {
                    //UCC GS for title bar
                    objGridState = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gCondStatus");
                    objStatusGrid = objGridState;
                }

                // Status cells use the gcStatusC column id and are keyed by process state key;
                // only the exact text Successful is black.
                if (objStatusGrid != null)
                {
                    retVal += LoadConditionSubGrids(objStatusGrid, dtGrid, dtChild);
                   
                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        if (dtGrid.Rows[i].ItemArray[0].ToString() != "Successful")
                        {
                            //Set Title Column as red text if task was unsuccessfuly
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                   "gcStatusC",
                                                                   System.Drawing.Color.Red);
                        }
                        else
                        {
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                  "gcStatusC",
                                                                  System.Drawing.Color.Black);
                        }
                    }
                    objGridState.Refresh(true);
                }
            }
            else if (bShowGrid)
            {
                // Flagged but with no master rows: a Grid receives the empty table, and a
                // GridState is cleared and refreshed.
                if (objgCondtStatus != null)
                {
                    objgCondtStatus.AddData(dtGrid);
                }
                else
                {
                    //UCC GS for title bar
                    GridState objG = (GridState)this.GetControlValueContaining("gCondStatus");

                    if (objG != null)
                    {
                        objG.ClearData();
                        objG.Refresh(true);
                    }
                }
            }

            return retVal;
        }

        public Result LoadConditionSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            // Builds the condition sub-grid like the open case one, with four differences: no zoom
            // column, a bind column set to HideAlways, descriptions rendered through the HTML
            // editor, and no red default colour for the whole grid. Both visible sub columns take
            // m_GridSpacing, 400, as their width.
            Result retVal = Result.Success;
            Grid objgGrid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (objgGrid != null)
                {
                    #region Setup GridSubColumn ....
                    // add data 
                    objgGrid.AddData(dtMaster);

                    // check if link columns grid is available 
                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind colViews = new GridSubColumnBind();

                        // build Sub links for grid
                        colViews.PrimaryColumn = "gcProcessStateKeyC";


                        objgGrid.Columns.Add(colViews);

                        // HideAlways is set on the bind column after it has been added to the
                        // grid's column list.
                        colViews.HideAlways = true;

                        objgGrid.SubDataSource = dtChild;

                        GridColumn colCF = new GridColumn("gcItemDescriptionC", "Description", "gcItemDescriptionC");
                        colCF.Width = m_GridSpacing;
                        // UseHTMLEditor is set on the description column only; the status column
                        // shows plain text.
                        colCF.UseHTMLEditor = true;
                        colViews.Columns.Add(colCF);

                        GridColumn colCV = new GridColumn("gcItemStatusC", "Status", "gcItemStatusC");
                        colCV.Width = m_GridSpacing;
                        colViews.Columns.Add(colCV);

                        GridColumn colPSK = new GridColumn("gcProcessStateKeyC", "gcProcessStateKeyC", "gcProcessStateKeyC");
                        colPSK.HideAlways = true;
                        colViews.Columns.Add(colPSK);

                        colViews.AddStyleColumn();
                    }
                    #endregion
                    // now put detail rows into the grid
                    foreach (DataRow dr in dtChild.Rows)
                    {
                        // Same colour rule as the open case detail rows: only Successful is black.
                        objgGrid.SetRowForeground(dr, dr["gcStatusC"].ToString() == "Successful" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                }
                else
                {
                    GridState objGridState = oGrid as GridState;
                    if (objGridState != null)
                    {
                        objGridState.AddData(dtMaster);
                        objGridState.SubDataSource = dtChild;
                        objGridState.Refresh(true);

                        foreach (DataRow dr in dtChild.Rows)
                        {
                            objGridState.SetRowForeground(dr, dr["gcStatusC"].ToString() == "Successful" ? System.Drawing.Color.Black : System.Drawing.Color.Red);

                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Endorsement Grid Load
        /// </summary>
        /// <param name="dtStatus"></param>
        /// <param name="bShowGrid"></param>
        /// <returns></returns>
        public Result LoadEndorsementStatusGrid(DataTable dtStatus, Boolean bShowGrid)
        {
            // Selects rows whose type equals StatusEndorsement's name. Endorsement rows carry a
            // twelfth value, the inspection or review type at index 11, into both tables. Any
            // matching row therefore needs a status table with at least twelve columns, or the
            // DataRow indexer throws.
            Result retVal = Result.Success;
            DataTable dtGrid = new DataTable();
            DataTable dtChild = new DataTable();

            // Initilize sub-grid and main grid data
            retVal += InitilizeDatatable(ref dtGrid, ref dtChild, "Endorsement");

            for (int i = 0; i < dtStatus.Rows.Count; i++)
            {
                if (dtStatus.Rows[i][4].ToString() == LicenseProcessStateCheckType.StatusEndorsement.ToString())
                {
                    // The key is compared as text, so only "0" marks a master row; detail rows go
                    // to the sub-grid.
                    if (dtStatus.Rows[i][5].ToString() != "0")
                    {
                        dtChild.Rows.Add(new object[] {           
										  dtStatus.Rows[i][0],     //gcStatus
										  dtStatus.Rows[i][1],     //gcTitle
										  dtStatus.Rows[i][2],	   //gcItemDescription
										  dtStatus.Rows[i][3],	   //gcItemStatus
										  dtStatus.Rows[i][4],	   //gcType
										  dtStatus.Rows[i][5],     //gcKey
                                          dtStatus.Rows[i][6],     //gcDPDesc ,
                                          dtStatus.Rows[i][7],     //gcProcessStateKey
										  dtStatus.Rows[i][8],     //gcAssignedTo	
										  dtStatus.Rows[i][9],     //gcDueDate
										  dtStatus.Rows[i][10],	   //gcSOP 
										  dtStatus.Rows[i][11]});  //gcInspRevType
                    }
                    else
                    {
                        dtGrid.Rows.Add(new object[] {           
                                  dtStatus.Rows[i][0],     //gcStatus
                                  dtStatus.Rows[i][1],     //gcTitle
                                  dtStatus.Rows[i][2],	   //gcItemDescription
                                  dtStatus.Rows[i][3],	   //gcItemStatus
                                  dtStatus.Rows[i][4],	   //gcType
                                  dtStatus.Rows[i][5],     //gcKey 
                                  dtStatus.Rows[i][6],     //gcDPDesc
                                  dtStatus.Rows[i][7],     //gcProcessStateKey
                                  dtStatus.Rows[i][8],     //gcAssignedTo	
                                  dtStatus.Rows[i][9],     //gcDueDate
                                  dtStatus.Rows[i][10],	   //gcSOP 
                                  dtStatus.Rows[i][11]});  //gcInspRevType
                    }
                }
            }

            // Shown and hidden the same way as the other typed grids; the flag comes from
            // grids.Endorsements.
            Grid objgEndrStatus = (Grid)this.FindControl("gEndorsementStatus");

            if (objgEndrStatus != null && bShowGrid == false)
            {
                GroupBox objG = (GroupBox)this.FindControl("gbStatus");

                if (objG != null)
                {
                    objG.Controls.Remove(objgEndrStatus);
                }                
            }

            if (dtGrid.Rows.Count > 0 && bShowGrid != false)
            {
                object objStatusGrid = null;
                Welririx.UI.Web.Controls.GridState objGridState = null;

                if (objgEndrStatus != null)
                {
                    this.SetGridTop(objgEndrStatus);
                    objGridState = objgEndrStatus.State;
                    objStatusGrid = objgEndrStatus;
                }
                else
                {
                    //UCC GS for title bar
                    objGridState = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gEndorsementStatus");
                    objStatusGrid = objGridState;
                }

                if (objStatusGrid != null)
                {
                    retVal += LoadEndorsementSubGrids(objStatusGrid, dtGrid, dtChild);

                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        // Status cells use gcStatusE and the shared colour rule: black for
                        // Successful, red for anything else.
                        if (dtGrid.Rows[i].ItemArray[0].ToString() != "Successful")
                        {
                            //Set Title Column as red text if task was unsuccessfuly
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                   "gcStatusE",
                                                                   System.Drawing.Color.Red);
                        }
                        else
                        {
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                               "gcStatusE",
                                                               System.Drawing.Color.Black);
                        }
                    }
                    objGridState.Refresh(true);
                }
            }
            else if (bShowGrid)
            {
                if (objgEndrStatus != null)
                {
                    objgEndrStatus.AddData(dtGrid);
                }
                else
                {
                    //UCC GS for title bar
                    GridState objG = (GridState)this.GetControlValueContaining("gEndorsementStatus");

                    if (objG != null)
                    {
                        objG.ClearData();
                        objG.Refresh(true);
                    }
                }
            }

            return retVal;
        }

        public Result LoadEndorsementSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            // Unlike the open case sub-grid, the zoom sits on the visible key column gcKeyE, opens
            // EndorsementInformationViewerApplet and names ZoomEndorsementDelegate as a string. A
            // Type column shows gcInspRevTypeE, and the description and status columns are each
            // m_GridSpacing wide.
            Result retVal = Result.Success;
            Grid objgGrid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (objgGrid != null)
                {
                    #region Setup GridSubColumn ....
                    // add data 
                    objgGrid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind colViews = new GridSubColumnBind();

                        // build Sub links for grid
                        colViews.PrimaryColumn = "gcProcessStateKeyE";

                        objgGrid.Columns.Add(colViews);

                        // The bind column is hidden, as in the condition and fee sub-grids; the
                        // open case, inspection and review sub-grids leave it visible.
                        colViews.HideAlways = true;

                        objgGrid.SubDataSource = dtChild;

                        GridColumn colKey = new GridColumn("gcKeyE", "Number", "gcKeyE");
                        colKey.ZoomColumn = "gcKeyE";
                        colKey.ZoomDelegate = "ZoomEndorsementDelegate";
                        colKey.Zoom = "Welririx.CDR.BusinessLicense.EndorsementInformationViewerApplet";
                        colKey.DataType = DataType.String;             // string is default data type
                        colViews.Columns.Add(colKey);

                        GridColumn colType = new GridColumn("gcInspRevTypeE", "Type", "gcInspRevTypeE");
                        colType.Width = 100;
                        colViews.Columns.Add(colType);

                        GridColumn colCF = new GridColumn("gcItemDescriptionE", "Description", "gcItemDescriptionE");
                        colCF.Width = m_GridSpacing;
                        colCF.UseHTMLEditor = true;
                        colViews.Columns.Add(colCF);

                        GridColumn colCV = new GridColumn("gcItemStatusE", "Status", "gcItemStatusE");
                        colCV.Width = m_GridSpacing;
                        colViews.Columns.Add(colCV);

                        GridColumn colPSK = new GridColumn("gcProcessStateKeyE", "gcProcessStateKeyE", "gcProcessStateKeyE");
                        colPSK.HideAlways = true;
                        colViews.Columns.Add(colPSK);

                        colViews.AddStyleColumn();
                    }

                    #endregion Setup GridSubColumn ....

                    // now put detail rows into the grid
                    foreach (DataRow dr in dtChild.Rows)
                    {
                        objgGrid.SetRowForeground(dr, dr["gcStatusE"].ToString() == "Successful" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                }
                else
                {
                    GridState objGridState = oGrid as GridState;
                    if (objGridState != null)
                    {
                        objGridState.AddData(dtMaster);
                        objGridState.SubDataSource = dtChild;
                        objGridState.Refresh(true);

                        foreach (DataRow dr in dtChild.Rows)
                        {
                            // Endorsement detail rows are black only for Successful; Passed is not
                            // accepted here, unlike in the fee, inspection and review sub-grids.
                            objGridState.SetRowForeground(dr, dr["gcStatusE"].ToString() == "Successful" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }
            }

            return retVal;
        }

        public Result ZoomEndorsementDelegate()
        {
            // Reloads the license like ZoomOpenCaseDelegate, but also calls ProcessNextState after
            // a successful load, so returning from an endorsement can move the license on. If
            // LicenseKey is then 1 or less, the saved key is restored and the license is loaded
            // again. For example, a saved key of 812 and a key of 0 after processing lead to a
            // reload of license 812. The milestone comparison then decides between reloading the
            // endorsement grid and swapping the view.
            Result retVal = Result.Success;
            int LicenseKey = 1;

            ILicenseApplication objAppl = (ILicenseApplication)this.CompList.GetByID(m_Lic);

            if (objAppl != null)
            {
                // Save License information key 
                LicenseKey = objAppl.LicenseKey;
                // Clear all read only fields
                objAppl.Clear();
                // Process all collections
                objAppl.ProcessCollectionsRecursively = true;
                // Restore license information key for a reload
                objAppl.LicenseKey = LicenseKey;
                // Load data from database
                retVal = objAppl.LoadByKey();

                if (retVal.IsSuccess && !retVal.IsNoDataFound)
                {
                    //Need to triggger the next level of business lcope in order to function properly
                    retVal += objAppl.ProcessNextState();
                }
                //So that we add go back to the correct license information account, reload the original license information
                if (retVal.IsSuccess && objAppl.LicenseKey <= 1)
                {
                    // LicenseKey here is the local copy taken before Clear, not the property's
                    // current value.
                    objAppl.LicenseKey = LicenseKey;
                    retVal += objAppl.LoadByKey();
                }

                // A failed ProcessNextState or reload skips the display update. If
                // ProcessNextState moved the license to another process state, the key no longer
                // equals CurrentMS and the view is swapped instead.
                if (retVal.IsSuccess && !retVal.IsNoDataFound)
                {
                        Int32 CurrentMilestoneKey = (int)this.GetStateValue(m_CurrentMilestone);

                        if (CurrentMilestoneKey == objAppl.ProcessState.ProcessStateKey)
                        {
                            // Only the endorsement grid is read again when the state is unchanged.
                            retVal = LoadStatusGrid(this.ShowAllFlag, LicenseGridFlags.Endorsements);
                        }
                        else
                        {
                            retVal += this.SwapView("uccStatusGrids", this.PagePath + "/LicenseStatusGrids.ascx");
                            this.SetControlValue(this.GetDecoratedName("ebStatus"), objAppl.BusinessLicenseStatus.Code);
                            this.SetControlValue(this.GetDecoratedName("ebProcessState"), objAppl.ProcessState.Code);
                            this.SetControlValue(this.GetDecoratedName("hcComments"), objAppl.ProcessState.Comments);
                        }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Misc Grid Load
        /// </summary>
        /// <param name="dtStatus"></param>
        /// <param name="bShowGrid"></param>
        /// <returns></returns>
        public Result LoadMiscellaneousStatusGrid(DataTable dtStatus, Boolean bShowGrid)
        {
            // Shows rows typed Formula or Next Renewal Date, compared as literal text rather than
            // as enum names, in one flat grid with the M suffix. Every matching row goes to the
            // master table whatever its key, and gcDPDesc, gcAssignedTo and gcDueDate are written
            // as empty strings.
            Result retVal = Result.Success;
            DataTable dtGrid = new DataTable();
            DataTable dtChild = new DataTable(); ;

            // Initilize sub-grid and main grid data
            retVal += InitilizeDatatable(ref dtGrid, ref dtChild, "Formula");

            for (int i = 0; i < dtStatus.Rows.Count; i++)
            {
                // The two literals must match the exact type text in the status table, including
                // case and spacing.
                if (dtStatus.Rows[i][4].ToString() == "Formula" ||
                    dtStatus.Rows[i][4].ToString() == "Next Renewal Date")
                {
                    dtGrid.Rows.Add(new object[] {           
                                  dtStatus.Rows[i][0],     //gcStatus
                                  dtStatus.Rows[i][1],     //gcTitle
                                  dtStatus.Rows[i][2],	   //gcItemDescription
                                  dtStatus.Rows[i][3],	   //gcItemStatus
                                  dtStatus.Rows[i][4],	   //gcType
                                  dtStatus.Rows[i][5],     //gcKey
                                  "",                      //gcDPDesc
                                  dtStatus.Rows[i][7],     //gcProcessStateKey
                                  "",                      //gcAssignedTo	
                                  "",                      //gcDueDate
                                  dtStatus.Rows[i][10]});  //gcSop
                }
            }

            // The show flag for this grid comes from grids.Miscellaneous, which ShowGrids also
            // sets when the current milestone is not valid.
            Grid objgMiscStatus = (Grid)this.FindControl("gMiscStatus");

            if (objgMiscStatus != null && bShowGrid == false)
            {
                GroupBox objG = (GroupBox)this.FindControl("gbStatus");

                if (objG != null)
                {
                    objG.Controls.Remove(objgMiscStatus);
                }
            }

            //Update code for UCC
            if (dtGrid.Rows.Count > 0 && bShowGrid != false)
            { 
                // The Grid path positions the grid and colours each status cell by process state
                // key. The GridState path only adds data and refreshes, without setting colours.
                if (objgMiscStatus != null)
                {
                    this.SetGridTop(objgMiscStatus);
                    objgMiscStatus.AddData(dtGrid);
                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        //Set Errors as red text
                        if (dtGrid.Rows[i].ItemArray[0].ToString() != "Successful")
                        {
                            objgMiscStatus.State.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                   "gcStatusM",
                                                                   System.Drawing.Color.Red);
                        }
                        else
                        {
                            objgMiscStatus.State.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                              "gcStatusM",
                                                              System.Drawing.Color.Black);
                        }

                    }
                }
                else
                {
                    //UCC GS for title bar
                    Welririx.UI.Web.Controls.GridState objG = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gMiscStatus");

                    if (objG != null)
                    {
                        objG.AddData(dtGrid);
                        objG.Refresh(true);
                    }
                }

            }
            else if (bShowGrid)
            {
                //Update code for UCC
                if (objgMiscStatus != null)
                {
                    // Flagged but empty: a Grid receives the empty table, and a GridState is
                    // cleared so that earlier rows go away.
                    objgMiscStatus.AddData(dtGrid);
                }
                else
                {
                    //UCC GS for title bar
                    Welririx.UI.Web.Controls.GridState objG = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gMiscStatus");

                    if (objG != null)
                    {
                        objG.ClearData();
                        objG.Refresh(true);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Fee Grid Load
        /// </summary>
        /// <param name="dtStatus"></param>
        /// <param name="bShowGrid"></param>
        /// <returns></returns>
        public Result LoadFeeStatusGrid(DataTable dtStatus, Boolean bShowGrid)
        {
            // Selects rows typed StatusFeePass; no fee fail type is matched, unlike the condition
            // grid. The master and detail split and the colouring follow the same pattern, with
            // the suffix Fee, so cell ids read gcStatusFee.
            Result retVal = Result.Success;
            DataTable dtGrid = new DataTable();
            DataTable dtChild = new DataTable();

            // Initilize sub-grid and main grid data
            retVal += InitilizeDatatable(ref dtGrid, ref dtChild, "Fee");


            for (int i = 0; i < dtStatus.Rows.Count; i++)
            {
                if (dtStatus.Rows[i][4].ToString() == LicenseProcessStateCheckType.StatusFeePass.ToString())
                {
                    // As in the other typed loaders, only the text "0" at index 5 marks a master
                    // row.
                    if (dtStatus.Rows[i][5].ToString() != "0")
                    {
                        dtChild.Rows.Add(new object[] {           
										  dtStatus.Rows[i][0],     //gcStatus
										  dtStatus.Rows[i][1],     //gcTitle
										  dtStatus.Rows[i][2],	   //gcItemDescription
										  dtStatus.Rows[i][3],	   //gcItemStatus
										  dtStatus.Rows[i][4],	   //gcType
										  dtStatus.Rows[i][5],     //gcKey
                                          dtStatus.Rows[i][6],     //gcDPDesc ,
                                          dtStatus.Rows[i][7],     //gcProcessStateKey
										  dtStatus.Rows[i][8],     //gcAssignedTo	
										  dtStatus.Rows[i][9],     //gcDueDate
										  dtStatus.Rows[i][10]});  //gcSop	
                    }
                    else
                    {
                        dtGrid.Rows.Add(new object[] {           
                                  dtStatus.Rows[i][0],     //gcStatus
                                  dtStatus.Rows[i][1],     //gcTitle
                                  dtStatus.Rows[i][2],	   //gcItemDescription
                                  dtStatus.Rows[i][3],	   //gcItemStatus
                                  dtStatus.Rows[i][4],	   //gcType
                                  dtStatus.Rows[i][5],     //gcKey 
                                  dtStatus.Rows[i][6],     //gcDPDesc
                                  dtStatus.Rows[i][7],     //gcProcessStateKey
                                  dtStatus.Rows[i][8],     //gcAssignedTo	
                                  dtStatus.Rows[i][9],     //gcDueDate
                                  dtStatus.Rows[i][10]});  //gcSop 
                    }
                }
            }

            Grid objgFeeStatus = (Grid)this.FindControl("gFeeStatus");

            if (objgFeeStatus != null && bShowGrid == false)
            {
                GroupBox objG = (GroupBox)this.FindControl("gbStatus");

                if (objG != null)
                {
                    objG.Controls.Remove(objgFeeStatus);
                }
            }

            // The grid is filled only when grids.Fees is set and at least one master fee row
            // exists.
            if (dtGrid.Rows.Count > 0 && bShowGrid != false)
            {
                object objStatusGrid = null;
                Welririx.UI.Web.Controls.GridState objGridState = null;

                if (objgFeeStatus != null)
                {
                    this.SetGridTop(objgFeeStatus);
                    objGridState = objgFeeStatus.State;
                    objStatusGrid = objgFeeStatus;
                }
                else
                {
                    //UCC GS for title bar
                    objGridState = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gFeeStatus");
                    objStatusGrid = objGridState;
                }   

                if (objStatusGrid != null)
                {
                    // The sub-grid loader adds the master data, so the colour loop that follows
                    // works on rows already in the grid.
                    retVal += LoadFeeSubGrids(objStatusGrid, dtGrid, dtChild);
                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        if (dtGrid.Rows[i].ItemArray[0].ToString() != "Successful")
                        {
                            //Set Title Column as red text if task was unsuccessfuly
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                   "gcStatusFee",
                                                                   System.Drawing.Color.Red);
                        }
                        else
                        {
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                               "gcStatusFee",
                                                               System.Drawing.Color.Black);
                        }
                    }
                    objGridState.Refresh(true);
                }
            }
            else if (bShowGrid)
            {
                if (objgFeeStatus != null)
                {
                    objgFeeStatus.AddData(dtGrid);
                }
                else
                {
                    //UCC GS for title bar
                    Welririx.UI.Web.Controls.GridState objG = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gFeeStatus");

                    if (objG != null)
                    {
                        objG.ClearData();
                        objG.Refresh(true);
                    }
                }
            }


            return retVal;
        }

        public Result LoadFeeSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            // Fee detail rows count as passed when their status is Successful or Passed, so both
            // print in black. The description and status columns are both 400 wide, one from a
            // literal and one from m_GridSpacing, so changing the constant widens only the status
            // column.
            Result retVal = Result.Success;
            Grid objgGrid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (objgGrid != null)
                {
                    #region Setup GridSubColumn ....
                    // add data 
                    objgGrid.AddData(dtMaster);

                    // check if link columns grid is available 
                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind colViews = new GridSubColumnBind();

                        // build Sub links for grid
                        colViews.PrimaryColumn = "gcProcessStateKeyFee";
                        objgGrid.Columns.Add(colViews);

                        // The bind column is hidden after it has been added, as in the condition
                        // sub-grid.
                        colViews.HideAlways = true;                       

                        objgGrid.SubDataSource = dtChild;

                        GridColumn colCF = new GridColumn("gcItemDescriptionFee", "Description", "gcItemDescriptionFee");
                        colCF.Width = 400;
                        colViews.Columns.Add(colCF);

                        GridColumn colCV = new GridColumn("gcItemStatusFee", "Status", "gcItemStatusFee");
                        colCV.Width = m_GridSpacing;
                        colViews.Columns.Add(colCV);

                        GridColumn colPSK = new GridColumn("gcProcessStateKeyFee", "gcProcessStateKeyFee", "gcProcessStateKeyFee");
                        colPSK.HideAlways = true;
                        colViews.Columns.Add(colPSK);

                        colViews.AddStyleColumn();
                    }
                    #endregion
                    // now put detail rows into the grid
                    foreach (DataRow dr in dtChild.Rows)
                    {
                        // Either of the two accepted texts gives black; every other value,
                        // including an empty one, gives red.
                        objgGrid.SetRowForeground(dr, dr["gcStatusFee"].ToString() == "Successful" || dr["gcStatusFee"].ToString() == "Passed" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }

                }
                else
                {
                    GridState objGridState = oGrid as GridState;
                    if (objGridState != null)
                    {
                        objGridState.AddData(dtMaster);
                        objGridState.SubDataSource = dtChild;
                        objGridState.Refresh(true);

                        foreach (DataRow dr in dtChild.Rows)
                        {
                            objGridState.SetRowForeground(dr, dr["gcStatusFee"].ToString() == "Successful" || dr["gcStatusFee"].ToString() == "Passed" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Inspection Grid Load
        /// </summary>
        /// <param name="dtStatus"></param>
        /// <param name="bShowGrid"></param>
        /// <returns></returns>
        public Result LoadInspectionStatusGrid(DataTable dtStatus, Boolean bShowGrid)
        {
            // Selects rows typed StatusInspectionPass. Detail rows carry fourteen values,
            // including the series number at index 12 and the partial flag at index 13, and so
            // fill every child column; master rows carry twelve. Whenever a detail row is present,
            // the status table must therefore have at least fourteen columns.
            Result retVal = Result.Success;
            DataTable dtGrid = new DataTable();
            DataTable dtChild = new DataTable();

            // Initilize sub-grid and main grid data
            retVal += InitilizeDatatable(ref dtGrid, ref dtChild, "Inspection");

            for (int i = 0; i < dtStatus.Rows.Count; i++)
            {
                if (dtStatus.Rows[i][4].ToString() == LicenseProcessStateCheckType.StatusInspectionPass.ToString())
                {
                    // Key "0" makes a master row. Other keys become detail rows, whose due dates
                    // go through IsMinDate.
                    if (dtStatus.Rows[i][5].ToString() != "0")
                    {
                        dtChild.Rows.Add(new object[] {           
										  dtStatus.Rows[i][0],     //gcStatus
										  dtStatus.Rows[i][1],     //gcTitle
										  dtStatus.Rows[i][2],	   //gcItemDescription
										  dtStatus.Rows[i][3],	   //gcItemStatus
										  dtStatus.Rows[i][4],	   //gcType
										  dtStatus.Rows[i][5],     //gcKey
                                          dtStatus.Rows[i][6],     //gcDPDesc ,
                                          dtStatus.Rows[i][7],     //gcProcessStateKey
										  dtStatus.Rows[i][8],     //gcAssignedTo	
										  IsMinDate(dtStatus.Rows[i][9].ToString()),     //gcDueDate
										  dtStatus.Rows[i][10],	   //gcSOP 
										  dtStatus.Rows[i][11],	   //gcInspRevType
										  dtStatus.Rows[i][12],    //gcSeriesNum
										  dtStatus.Rows[i][13]});  //gcIsPartial
                    }
                    else
                    {
                        dtGrid.Rows.Add(new object[] {           
                                  dtStatus.Rows[i][0],     //gcStatus
                                  dtStatus.Rows[i][1],     //gcTitle
                                  dtStatus.Rows[i][2],	   //gcItemDescription
                                  dtStatus.Rows[i][3],	   //gcItemStatus
                                  dtStatus.Rows[i][4],	   //gcType
                                  dtStatus.Rows[i][5],     //gcKey 
                                  dtStatus.Rows[i][6],     //gcDPDesc
                                  dtStatus.Rows[i][7],     //gcProcessStateKey
                                  dtStatus.Rows[i][8],     //gcAssignedTo	
                                  dtStatus.Rows[i][9],     //gcDueDate
                                  dtStatus.Rows[i][10],	   //gcSOP 
                                  dtStatus.Rows[i][11]});  //gcInspRevType
                    }
                }
            }

            // Looked up as a Grid first and as a GridState under gInspStatus second, like every
            // other typed grid.
            Grid objgInspStatus = (Grid)this.FindControl("gInspStatus");
            
            if (objgInspStatus != null && bShowGrid == false)
            {
                GroupBox objG = (GroupBox)this.FindControl("gbStatus");

                if (objG != null)
                {
                    objG.Controls.Remove(objgInspStatus);
                }
            }

            if (dtGrid.Rows.Count > 0 && bShowGrid != false)
            {
                object objStatusGrid = null;
                Welririx.UI.Web.Controls.GridState objGridState = null;

                if (objgInspStatus != null)
                {
                    this.SetGridTop(objgInspStatus);
                    objGridState = objgInspStatus.State;
                    objStatusGrid = objgInspStatus;
                }
                else
                {
                    //UCC GS for title bar
                    objGridState = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gInspStatus");
                    objStatusGrid = objGridState;
                }

                if (objStatusGrid != null)
                {
                    // The inspection sub-grid builds the largest set of columns; see
                    // LoadInspectionSubGrids.
                    retVal += LoadInspectionSubGrids(objStatusGrid, dtGrid, dtChild);
                   
                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        if (dtGrid.Rows[i].ItemArray[0].ToString() != "Successful")
                        {
                            //Set Title Column as red text if task was unsuccessfuly
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                   "gcStatusI",
                                                                   System.Drawing.Color.Red);
                        }
                        else
                        {
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                               "gcStatusI",
                                                               System.Drawing.Color.Black);
                        }
                    }
                    objGridState.Refresh(true);
                }
            }
            else if (bShowGrid)
            {
                if (objgInspStatus != null)
                {
                    objgInspStatus.AddData(dtGrid);
                }
                else
                {
                    //UCC GS for title bar
                    GridState objG = (GridState)this.GetControlValueContaining("gInspStatus");

                    if (objG != null)
                    {
                        objG.ClearData();
                        objG.Refresh(true);
                    }
                }
            }

            return retVal;
        }

        public Result LoadInspectionSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            // Builds the widest sub-grid. The key gcKeyI can be zoomed, opening
            // LicenseInspectionViewerApplet through ZoomInspectionDelegate. Then come type, series
            // number, HTML description, assignee, scheduled date, partial flag and status, plus
            // the hidden process state key. Detail rows are black for Successful or Passed.
            Result retVal = Result.Success;
            Grid objgGrid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (objgGrid != null)
                {
                    #region Setup GridSubColumn ....
                    // add data 
                    objgGrid.AddData(dtMaster);
                    // As in the open case grid, the whole grid's text starts red, and the caller
                    // sets the master status cells afterwards.
                    objgGrid.ForeColor = System.Drawing.Color.Red;

                    // check if link columns grid is available 
                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind colViews = new GridSubColumnBind();

                        // build Sub links for grid
                        colViews.PrimaryColumn = "gcProcessStateKeyI";
                        objgGrid.Columns.Add(colViews);

                        objgGrid.SubDataSource = dtChild;

                        // PrimaryColumn for Key       															
                        GridColumn colKey = new GridColumn("gcKeyI", "Number", "gcKeyI");
                        colKey.ZoomColumn = "gcKeyI";
                        colKey.ZoomDelegate = "ZoomInspectionDelegate";
                        colKey.Zoom = "Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet";
                        colKey.DataType = DataType.String;             // string is default data type
                        colViews.Columns.Add(colKey);

                        GridColumn colType = new GridColumn("gcInspRevTypeI", "Type", "gcInspRevTypeI");
                        colType.Width = 100;
                        colViews.Columns.Add(colType);

                        // The series number and partial columns read the two extra values that
                        // only detail rows carry, at indexes 12 and 13 of the source rows.
                        GridColumn colNum = new GridColumn("gcSeriesNumI", "#", "gcSeriesNumI");
                        colNum.Width = 30;
                        colViews.Columns.Add(colNum);

                        GridColumn colDsc = new GridColumn("gcItemDescriptionI", "Description", "gcItemDescriptionI");
                        colDsc.Width = 200;
                        colDsc.UseHTMLEditor = true;
                        colViews.Columns.Add(colDsc);

                        GridColumn colUsr = new GridColumn("gcAssignedToI", "Assigned To", "gcAssignedToI");
                        colUsr.Width = 100;
                        colViews.Columns.Add(colUsr);

                        // The date column is headed Scheduled and given no width, so it takes the
                        // grid's default.
                        GridColumn colDate = new GridColumn("gcDueDateI", "Scheduled", "gcDueDateI");
                        colViews.Columns.Add(colDate);

                        GridColumn colIsPar = new GridColumn("gcIsPartialI", "Partial", "gcIsPartialI");
                        colIsPar.Width = 50;
                        colViews.Columns.Add(colIsPar);

                        GridColumn colCV = new GridColumn("gcItemStatusI", "Status", "gcItemStatusI");
                        colCV.Width = 100;                        
                        colViews.Columns.Add(colCV);                       

                        GridColumn colPSK = new GridColumn("gcProcessStateKeyI", "gcProcessStateKeyI", "gcProcessStateKeyI");
                        colPSK.HideAlways = true;
                        colViews.Columns.Add(colPSK);

                        colViews.AddStyleColumn();
                    }
                    #endregion
                    // now put detail rows into the grid
                    foreach (DataRow dr in dtChild.Rows)
                    {
                        // Inspection detail rows accept Successful or Passed as black, as fee and
                        // review rows do.
                        objgGrid.SetRowForeground(dr, dr["gcStatusI"].ToString() == "Successful" || dr["gcStatusI"].ToString() == "Passed" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                }
                else
                {
                    GridState objGridState = oGrid as GridState;
                    if (objGridState != null)
                    {
                        objGridState.AddData(dtMaster);
                        objGridState.SubDataSource = dtChild;
                        objGridState.Refresh(true);

                        foreach (DataRow dr in dtChild.Rows)
                        {
                            objGridState.SetRowForeground(dr, dr["gcStatusI"].ToString() == "Successful" || dr["gcStatusI"].ToString() == "Passed" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }
            }
            return retVal;
        }

        public Result ZoomInspectionDelegate()
        {
            // Follows the same reload-and-compare flow as ZoomOpenCaseDelegate, with no
            // ProcessNextState call. A matching milestone reloads only the inspection grid through
            // LicenseGridFlags.Inspections, whose value is 6.
            Result retVal = Result.Success;
            int LicenseKey = 1;

            ILicenseApplication objAppl = (ILicenseApplication)this.CompList.GetByID(m_Lic);

            if (objAppl != null)
            {
                // Save License information key 
                LicenseKey = objAppl.LicenseKey;
                // Clear all read only fields
                objAppl.Clear();
                // Process all collections
                objAppl.ProcessCollectionsRecursively = true;
                // Restore license information key for a reload
                objAppl.LicenseKey = LicenseKey;
                // Load data from database
                retVal = objAppl.LoadByKey();

                if (retVal.IsSuccess && !retVal.IsNoDataFound)
                {
                    Int32 CurrentMilestoneKey = (int)this.GetStateValue(m_CurrentMilestone);

                    // If the process state changed since InitialLoad(string) saved CurrentMS, the
                    // whole grid view is swapped in instead of reloading one grid.
                    if (CurrentMilestoneKey == objAppl.ProcessState.ProcessStateKey)
                    {
                        retVal = LoadStatusGrid(this.ShowAllFlag, LicenseGridFlags.Inspections);
                    }
                    else
                    {
                        retVal += this.SwapView("uccStatusGrids", this.PagePath + "/LicenseStatusGrids.ascx");
                        this.SetControlValue(this.GetDecoratedName("ebStatus"), objAppl.BusinessLicenseStatus.Code);
                        this.SetControlValue(this.GetDecoratedName("ebProcessState"), objAppl.ProcessState.Code);
                        this.SetControlValue(this.GetDecoratedName("hcComments"), objAppl.ProcessState.Comments);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Review Grid Load
        /// </summary>
        /// <param name="dtStatus"></param>
        /// <param name="bShowGrid"></param>
        /// <returns></returns>
        public Result LoadReviewStatusGrid(DataTable dtStatus, Boolean bShowGrid)
        {
            // Selects rows typed StatusReviewPass and splits them exactly like the inspection
            // loader, with fourteen values per detail row and twelve per master row, using the R
            // suffix. The control id grevStatus is also the grid that DecorateGrid styles.
            Result retVal = Result.Success;
            DataTable dtGrid = new DataTable();
            DataTable dtChild = new DataTable();

            // Initilize sub-grid and main grid data
            retVal += InitilizeDatatable(ref dtGrid, ref dtChild, "Review");


            for (int i = 0; i < dtStatus.Rows.Count; i++)
            {
                if (dtStatus.Rows[i][4].ToString() == LicenseProcessStateCheckType.StatusReviewPass.ToString())
                {
                    if (dtStatus.Rows[i][5].ToString() != "0")
                    {
                        dtChild.Rows.Add(new object[] {           
										  dtStatus.Rows[i][0],     //gcStatus
										  dtStatus.Rows[i][1],     //gcTitle
										  dtStatus.Rows[i][2],	   //gcItemDescription
										  dtStatus.Rows[i][3],	   //gcItemStatus
										  dtStatus.Rows[i][4],	   //gcType
										  dtStatus.Rows[i][5],     //gcKey
										  dtStatus.Rows[i][6],     //gcDPDesc
                                          dtStatus.Rows[i][7],     //gcProcessStateKey
										  dtStatus.Rows[i][8],     //gcAssignedTo	
										  IsMinDate(dtStatus.Rows[i][9].ToString()),     //gcDueDate										 
										  dtStatus.Rows[i][10],	   //gcSOP 
										  dtStatus.Rows[i][11],	   //gcInspRevType
										  dtStatus.Rows[i][12],    //gcSeriesNum
										  dtStatus.Rows[i][13]});  //gcIsPartial
                    }
                    else
                    {
                        dtGrid.Rows.Add(new object[] {           
                                  dtStatus.Rows[i][0],     //gcStatus
                                  dtStatus.Rows[i][1],     //gcTitle
                                  dtStatus.Rows[i][2],	   //gcItemDescription
                                  dtStatus.Rows[i][3],	   //gcItemStatus
                                  dtStatus.Rows[i][4],	   //gcType
                                  dtStatus.Rows[i][5],     //gcKey 
                                  dtStatus.Rows[i][6],     //gcDPDesc
                                  dtStatus.Rows[i][7],     //gcProcessStateKey
                                  dtStatus.Rows[i][8],     //gcAssignedTo	
                                  dtStatus.Rows[i][9],     //gcDueDate
                                  dtStatus.Rows[i][10],	   //gcSOP 
                                  dtStatus.Rows[i][11]});  //gcInspRevType
                    }
                }
            }

            // A Grid found under grevStatus is removed from gbStatus when grids.Reviews is false.
            Grid objgrevStatus = (Grid)this.FindControl("grevStatus");

            if (objgrevStatus != null && bShowGrid == false)
            {
                GroupBox objG = (GroupBox)this.FindControl("gbStatus");

                if (objG != null)
                {
                    objG.Controls.Remove(objgrevStatus);
                }
            }

            if (dtGrid.Rows.Count > 0 && bShowGrid != false)
            {
                object objStatusGrid = null;
                Welririx.UI.Web.Controls.GridState objGridState = null;

                if (objgrevStatus != null)
                {
                    this.SetGridTop(objgrevStatus);
                    objGridState = objgrevStatus.State;
                    objStatusGrid = objgrevStatus;
                }
                else
                {
                    //UCC GS for title bar
                    objGridState = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("grevStatus");
                    objStatusGrid = objGridState;
                }

                if (objStatusGrid != null)
                {
                    // Reviews are the first grid that LoadGridWithStyle loads, so when shown as a
                    // Grid this one takes the top slot.
                    retVal += LoadReviewSubGrids(objStatusGrid, dtGrid, dtChild);
                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        if (dtGrid.Rows[i].ItemArray[0].ToString() != "Successful")
                        {
                            //Set Title Column as red text if task was unsuccessfuly
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                                   "gcStatusR",
                                                                   System.Drawing.Color.Red);
                        }
                        else
                        {
                            objGridState.SetCellForeground(dtGrid.Rows[i].ItemArray[7].ToString(),
                                                               "gcStatusR",
                                                               System.Drawing.Color.Black);
                        }
                    }
                    objGridState.Refresh(true);
                }
            }
            else if (bShowGrid)
            {
                if (objgrevStatus != null)
                {
                    objgrevStatus.AddData(dtGrid);
                }
                else
                {
                    //UCC GS for title bar
                    GridState objG = (GridState)this.GetControlValueContaining("grevStatus");

                    if (objG != null)
                    {
                        objG.ClearData();
                        objG.Refresh(true);
                    }
                }
            }

            return retVal;
        }

        public Result LoadReviewSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            // Uses the same column set as the inspection sub-grid, except that there is no partial
            // column, the date is headed Due Date, and the zoom opens LicenseReviewViewerApplet
            // through ZoomReviewDelegate.
            Result retVal = Result.Success;
            Grid objgGrid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (objgGrid != null)
                {
                    #region Setup GridSubColumn ....

                    // add data 
                    objgGrid.AddData(dtMaster);
                    objgGrid.ForeColor = System.Drawing.Color.Red;

                    // check if link columns grid is available 
                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind colViews = new GridSubColumnBind();

                        // build Sub links for grid
                        colViews.PrimaryColumn = "gcProcessStateKeyR";
                        objgGrid.Columns.Add(colViews);

                        // The detail rows become the sub data source here, after the bind column
                        // has been added to the grid.
                        objgGrid.SubDataSource = dtChild;

                        // PrimaryColumn for Key       															

                        GridColumn colKey = new GridColumn("gcKeyR", "Number", "gcKeyR");
                        colKey.ZoomColumn = "gcKeyR";
                        colKey.ZoomDelegate = "ZoomReviewDelegate";
                        colKey.Zoom = "Welririx.CDR.BusinessLicense.LicenseReviewViewerApplet";
                        colKey.DataType = DataType.String;        //string is default data type
                        colViews.Columns.Add(colKey);



                        GridColumn colType = new GridColumn("gcInspRevTypeR", "Type", "gcInspRevTypeR");
                        colType.Width = 100;
                        colViews.Columns.Add(colType);

                        GridColumn colNum = new GridColumn("gcSeriesNumR", "#", "gcSeriesNumR");
                        colNum.Width = 30;
                        colViews.Columns.Add(colNum);

                        GridColumn colDsc = new GridColumn("gcItemDescriptionR", "Description", "gcItemDescriptionR");
                        colDsc.Width = 200;
                        colDsc.UseHTMLEditor = true;
                        colViews.Columns.Add(colDsc);

                        GridColumn colUsr = new GridColumn("gcAssignedToR", "Assigned To", "gcAssignedToR");
                        colUsr.Width = 100;
                        colViews.Columns.Add(colUsr);

                        GridColumn colDate = new GridColumn("gcDueDateR", "Due Date", "gcDueDateR");
                        colViews.Columns.Add(colDate);

                        GridColumn colCV = new GridColumn("gcItemStatusR", "Status", "gcItemStatusR");
                        colCV.Width = 100;

                        colViews.Columns.Add(colCV);

                        GridColumn colPSK = new GridColumn("gcProcessStateKeyR", "gcProcessStateKeyR", "gcProcessStateKeyR");
                        colPSK.HideAlways = true;
                        colViews.Columns.Add(colPSK);

                        colViews.AddStyleColumn();
                    }

                    // now put detail rows into the grid
                    foreach (DataRow dr in dtChild.Rows)
                    {
                        // Review detail rows accept Successful or Passed as black text.
                        objgGrid.SetRowForeground(dr, dr["gcStatusR"].ToString() == "Successful" || dr["gcStatusR"].ToString() == "Passed" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                #endregion
                }
                else
                {
                    GridState objGridState = oGrid as GridState;
                    if (objGridState != null)
                    {
                        objGridState.AddData(dtMaster);
                        objGridState.SubDataSource = dtChild;
                        objGridState.Refresh(true);

                        foreach (DataRow dr in dtChild.Rows)
                        {
                            objGridState.SetRowForeground(dr, dr["gcStatusR"].ToString() == "Successful" || dr["gcStatusR"].ToString() == "Passed" ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }
            }
            return retVal;
        }

        public Result ZoomReviewDelegate()
        {
            // Follows the same reload-and-compare flow as the open case and inspection zooms. A
            // matching milestone reloads only the review grid; a changed one swaps the view and
            // writes the new status, process state code and comments.
            Result retVal = Result.Success;
            int LicenseKey = 1;

            ILicenseApplication objAppl = (ILicenseApplication)this.CompList.GetByID(m_Lic);

            if (objAppl != null)
            {
                // Save License information key 
                LicenseKey = objAppl.LicenseKey;
                // Clear all read only fields
                objAppl.Clear();
                // Process all collections
                objAppl.ProcessCollectionsRecursively = true;
                // Restore license information key for a reload
                objAppl.LicenseKey = LicenseKey;
                // Load data from database
                retVal = objAppl.LoadByKey();

                if (retVal.IsSuccess && !retVal.IsNoDataFound)
                {
                    Int32 CurrentMilestoneKey = (int)this.GetStateValue(m_CurrentMilestone);

                    if (CurrentMilestoneKey == objAppl.ProcessState.ProcessStateKey)
                    {
                        // The result of this reload replaces the load result, so a success here
                        // hides nothing earlier, because only successful loads reach this point.
                        retVal = LoadStatusGrid(this.ShowAllFlag, LicenseGridFlags.Reviews);
                    }
                    else
                    {
                        retVal += this.SwapView("uccStatusGrids", this.PagePath + "/LicenseStatusGrids.ascx");
                        this.SetControlValue(this.GetDecoratedName("ebStatus"), objAppl.BusinessLicenseStatus.Code);
                        this.SetControlValue(this.GetDecoratedName("ebProcessState"), objAppl.ProcessState.Code);
                        this.SetControlValue(this.GetDecoratedName("hcComments"), objAppl.ProcessState.Comments);
                    }
                }
            }
            return retVal;
        }

		public Result OnShowAllChecked() 
		{
			// Saves the current cbShowAll value and swaps the grid view back into uccStatusGrids,
			// the control id that InitialLoad(string) acts on. That method reads the box again and
			// passes it to CheckLicenseStatus through LoadStatusGrid.
			Result retVal = Result.Success;

            this.ShowAllFlag = (bool)this.GetControlValue("cbShowAll");
            retVal += this.SwapView("uccStatusGrids", this.PagePath + "/LicenseStatusGrids.ascx");

			return retVal;
		}



        /// <summary>
        /// Chooses which loaders LoadGridWithStyle runs. Values are compared with ==, not as bit
        /// tests, so only a single named member or All selects anything. All, 8191, runs every
        /// loader, while a combination such as Reviews | Fees, 68, matches no branch and loads no
        /// grid. Inspections is 6 rather than a single bit.
        /// </summary>
        public enum LicenseGridFlags
        {

            Conditions    = 1 << 0,
            Endorsements  = 1 << 1,
            Fees          = 1 << 2,
            Inspections   = 6,
            Miscellaneous = 1 << 3,
            OpenCases     = 1 << 4,
            RequiredFields= 1 << 5,
            Reviews       = 1 << 6,
            All           = 8191 //all grids are loaded
        }

        /// <summary>
        /// Represents the set of grids to be shown on the screen
        /// </summary>
        public struct ShowLicenseGrid
        {
            /// <summary>
            /// One flag per grid, all false by default. ShowGrids fills them and saves the struct
            /// under ShowGrid, and LoadGridWithStyle passes each flag to its loader as bShowGrid.
            /// </summary>
            public bool Conditions;
            public bool Endorsements;
            public bool Fees;
            public bool Inspections;
            public bool Miscellaneous;
            public bool OpenCases;
            public bool RequiredFields;
            public bool Reviews;
        }

        /// <summary>
        /// Set variables for showing grids
        /// Show grids if:
        /// Current Milestone key of license matches the current milestone key
        /// Else check license process states for status checks that were added during the license process
        /// </summary>
        /// <param name="oLic"></param>
        /// <returns>"Success" on completion</returns>
        private Result ShowGrids(ILicenseApplication oLic)
        {
            // An invalid current milestone shows only the miscellaneous grid. Otherwise the status
            // checks of the license's current process state are loaded, and each effective check
            // turns on the grid for its type; checks that are not effective are ignored. For
            // example, effective checks of types StatusFeePass and StatusConditionFail turn on
            // Fees and Conditions and leave every other flag off.
            Result retVal = Result.Success;
            ShowLicenseGrid grids = new ShowLicenseGrid();

            //If current milestone is not valid, show only the miscellaneous grid
            if(!oLic.IsCurrentMilestoneValid())
            {
                grids.Miscellaneous = true;
            }
            else
            {
                // The collection is created with a null second argument and the current user. If
                // it cannot be created, no flags are set and Success is returned.
                IProcessStateStatusCheckCollection col = (IProcessStateStatusCheckCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.ProcessStateStatusCheckCollection", null, CurrentUser);

                if (col != null)
                {
                    // The collection is filtered by the license's current process state key before
                    // Load, so only that state's checks are read.
                    col.ProcessState = oLic.ProcessState.ProcessStateKey;
                    retVal = col.Load();

                    // A no-data result is excluded as well as a failure, so a state with no checks
                    // leaves every flag false, and the loaders then remove their grids.
                    if (retVal.IsSuccess && retVal != Result.NoDataFound)
                    {
                        foreach (IProcessStateStatusCheck check in col)
                        {
                            // Only effective checks count; a check that exists but is not
                            // effective turns on nothing.
                            if (check.IsEffective)
                            {
                                if (check.CheckType == LicenseProcessStateCheckType.CaseInformation)
                                {
                                    grids.OpenCases = true;
                                }
                                if (check.CheckType == LicenseProcessStateCheckType.StatusEndorsement)
                                {
                                    grids.Endorsements = true;
                                }
                                if (check.CheckType == LicenseProcessStateCheckType.StatusConditionPass || check.CheckType == LicenseProcessStateCheckType.StatusConditionFail)
                                {
                                    grids.Conditions = true;
                                }
                                if (check.CheckType == LicenseProcessStateCheckType.StatusFeePass)
                                {
                                    grids.Fees = true;
                                }
                                if (check.CheckType == LicenseProcessStateCheckType.StatusInspectionPass)
                                {
                                    grids.Inspections = true;
                                }
                                if (check.CheckType == LicenseProcessStateCheckType.StatusReviewPass)
                                {
                                    grids.Reviews = true;
                                }
                                // The miscellaneous grid turns on for any effective check whose
                                // formula handler key is above 1, whatever its type, and for the
                                // renewal date formula type. One check can therefore turn on two
                                // grids: a StatusFeePass check with handler key 3 sets both Fees
                                // and Miscellaneous.
                                if (check.CheckFormula.HandlerKey > 1 || check.CheckType == LicenseProcessStateCheckType.RenewalDateFormula)
                                {
                                    grids.Miscellaneous = true;
                                }
                            }
                        }
                    }
                }
            }

            // Saved even after a failed or empty load, so later reads always find a struct.
            // LoadGridWithStyle reads it back on this request and on later ones, such as the zoom
            // delegates.
            this.SaveStateValue(m_ShowGrid, grids);

            return retVal;
        }

		private void SetGridTop(Grid grid)
		{
			// Each call reads GridTop and so moves the next grid down by 400. The top is written
			// into the Style collection as a bare number, for example 0, then 400, then 800.
			grid.Style["Top"] = this.GridTop.ToString();
		}

        private Result LoadStatusGrid(Boolean bShowAll, LicenseGridFlags flags)
        {
            // Asks the license application for the status table, which CheckLicenseStatus fills
            // through the ref argument, passing the show-all flag and the Code Enforcement status
            // codes. The table then goes to LoadGridWithStyle with the title-colour flag set. A
            // missing license component or a null table leaves the result at Success and loads
            // nothing.
            Result retVal = Result.Success;
            ILicenseApplication objAppl = (ILicenseApplication)this.CompList.GetByID(m_Lic);

            if (objAppl != null)
            {
                DataTable dtStatus = new DataTable();

                // The status codes are built again on every call, so each load reflects the
                // current process state's case checks.
                objAppl.CheckLicenseStatus(bShowAll, ref dtStatus,GetStatusCheckStatusCodes(objAppl));
                if (dtStatus != null)
                {
                    retVal = LoadGridWithStyle(dtStatus, true, flags);
                }
             
            }
            return retVal;
        }

        private Result LoadGridWithStyle(DataTable dtStatus, Boolean bColorTitleBackGround, LicenseGridFlags flags)
        {
            // Calls each loader whose flag matches, in a fixed order: reviews, conditions,
            // endorsements, fees, inspections, miscellaneous, open cases, required fields. Each
            // shown Grid takes the next GridTop slot, so this order is also the top-to-bottom
            // order on screen. With All, when only reviews and fees have master rows and both are
            // Grid controls, reviews sit at 0 and fees at 400.
            Result retVal = Result.Success;
            // ShowGrids must have saved this struct earlier; if the state holds nothing, the cast
            // to the struct type fails.
            ShowLicenseGrid grids = (ShowLicenseGrid)this.GetStateValue(m_ShowGrid);

            if (flags == LicenseGridFlags.Reviews || flags == LicenseGridFlags.All)
            {
                // Each loader call assigns retVal, so the method returns the result of the last
                // loader that ran; with All, that is the required fields loader.
                retVal = LoadReviewStatusGrid(dtStatus, grids.Reviews);
            }
            if(flags == LicenseGridFlags.Conditions || flags == LicenseGridFlags.All)
            {
                retVal = LoadConditionStatusGrid(dtStatus, grids.Conditions);
            }
            if(flags == LicenseGridFlags.Endorsements || flags == LicenseGridFlags.All)
            {
                retVal = LoadEndorsementStatusGrid(dtStatus, grids.Endorsements);
            }
            if(flags == LicenseGridFlags.Fees || flags == LicenseGridFlags.All)
            {
                retVal = LoadFeeStatusGrid(dtStatus, grids.Fees);
            }
            if(flags == LicenseGridFlags.Inspections || flags == LicenseGridFlags.All)
            {
                retVal = LoadInspectionStatusGrid(dtStatus, grids.Inspections);
            }
            if (flags == LicenseGridFlags.Miscellaneous || flags == LicenseGridFlags.All)
            {
                retVal = LoadMiscellaneousStatusGrid(dtStatus, grids.Miscellaneous);
            }
            //only load the open case grid if the user has the Code Enforcement license
            if (CurrentUser.HasLicense("CDR Code Enforcement"))
            {
                // The open case grid is loaded only for users with the Code Enforcement license,
                // matching the gate in GetStatusCheckStatusCodes.
                if (flags == LicenseGridFlags.OpenCases || flags == LicenseGridFlags.All)
                {
                    retVal = LoadOpenCaseStatusGrid(dtStatus, grids.OpenCases);
                }
            }
            else
            {
                Grid objgeffStatus = (Grid)this.FindControl("gOpenCaseStatus");
                if (objgeffStatus != null)
                {
                    // Without the license, the open case Grid is hidden rather than removed,
                    // whatever flags asked for.
                    objgeffStatus.Visible = false;
                }
            }
            if(flags == LicenseGridFlags.RequiredFields || flags == LicenseGridFlags.All)
            {
                // The required fields grid has no show flag; it loads whenever flags is All or
                // RequiredFields, and it removes itself when it has no rows.
                retVal = LoadRequiredFieldsStatusGrid(dtStatus);
            }
            return retVal;
        }

        public Result DecorateGrid(DataTable dtChild)
        {
            // Styles the rows of the grevStatus grid from a table whose columns are read by
            // position. If index 1 is Y, the row gets background colour 240, 238, 230 and row
            // style (true, false, false). Otherwise, if index 0 is Failed, the row's text turns
            // red. In both cases, if index 3 contains Pending after its first character, the
            // gcItemStatus cell turns red.
            Result retVal = Result.Success;
            Boolean blnTraffic = true;
            Grid objgGrid = (Grid)this.FindControl("grevStatus");
            int intCounter = 0;

            if (objgGrid != null)
            {
                foreach (DataRow dr in dtChild.Rows)
                {
                    String strCompKey = "";

                    // Rows are addressed by position: the third table row becomes _AUTOKEY_2. The
                    // table's row order must therefore match the grid's row order.
                    strCompKey = "_AUTOKEY_" + intCounter.ToString();

                    if (strCompKey != null && strCompKey.Length > 0)
                    {
                        // Only the exact text Y gets the background and row style; any other value
                        // falls through to the Failed test.
                        if (dr[1].ToString() == "Y")
                        {
                            if (blnTraffic)
                            {
                                retVal = objgGrid.SetRowBackground(strCompKey, System.Drawing.Color.FromArgb(240, 238, 230));
                            }

                            if (retVal.IsSuccess)
                            {
                                retVal = objgGrid.SetRowStyle(strCompKey, true, false, false);
                            }
                        }
                        else if (dr[0].ToString() == "Failed")
                        {
                            retVal = objgGrid.SetRowForeground(strCompKey, System.Drawing.Color.Red);
                        }

                        // IndexOf greater than 0 excludes a match at the very start: Awaiting
                        // Pending matches, but Pending on its own does not. This step runs only
                        // while retVal is successful, and retVal can carry a result over from an
                        // earlier row when the current row is neither Y nor Failed.
                        if (retVal.IsSuccess && dr[3].ToString().IndexOf("Pending") > 0)
                        {
                            retVal = objgGrid.SetCellForeground(strCompKey, "gcItemStatus", System.Drawing.Color.Red);
                        }
                    }
                    // The counter advances for every row, styled or not, so the keys stay in step
                    // with row positions.
                    intCounter++;
                }
            }
            return retVal;
        }

        public Result InitilizeDatatable(ref DataTable dtMaster, ref DataTable dtChild, String StatusType)
        {
            // Builds empty master and child tables whose column names end in a suffix chosen from
            // StatusType. The suffix keeps ids such as gcStatusOC and gcStatusFee distinct across
            // the grids on one page. An unknown StatusType leaves the suffix empty and gives plain
            // names such as gcStatus. Whatever tables the caller passed in are replaced.
            String strSuffix = "";

            //Sets the column suffix for the current grid's DataTable
            switch (StatusType)
            {
                // Each case string must match the argument its loader passes exactly; for example,
                // the miscellaneous loader passes Formula and gets M.
                case "Endorsement":
                    strSuffix = "E";
                    break;
                case "Review":
                    strSuffix = "R";
                    break;
                case "Inspection":
                    strSuffix = "I";
                    break;
                case "Fee":
                    strSuffix = "Fee";
                    break;
                case "Condition":
                    strSuffix = "C";
                    break;
                case "Formula":
                    strSuffix = "M";
                    break;
                case "Open Case":
                    strSuffix = "OC";
                    break;
                case "Required":
                    strSuffix = "RF";
                    break;
            }

            Result retVal = Result.Success;

            DataTable gcStatus = new DataTable();
            DataTable gcChStatus = new DataTable();


            // The column order matters because the loaders add rows as positional arrays: index 5
            // must stay gcKey and index 7 gcProcessStateKey, the index cells are coloured by.
            // gcKey and gcProcessStateKey are int columns, so a value that cannot be converted to
            // int makes Rows.Add throw.
            gcStatus.Columns.Add("gcStatus" + strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcTitle" + strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcItemDescription" + strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcItemStatus" + strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcType" + strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcKey" + strSuffix, typeof(int));
            gcStatus.Columns.Add("gcDPDesc" + strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcProcessStateKey" + strSuffix, typeof(int));
            gcStatus.Columns.Add("gcAssignedTo" + strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcDueDate"+strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcSop"+strSuffix, typeof(System.String));
            gcStatus.Columns.Add("gcInspRevType"+strSuffix, typeof(System.String));

            // Copy gives the caller a separate table with the same schema and no rows.
            dtMaster = gcStatus.Copy();

            // The child table repeats the twelve master columns and adds gcSeriesNum and
            // gcIsPartial, fourteen columns in all; the inspection and review detail rows fill all
            // of them.
            gcChStatus.Columns.Add("gcStatus"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcTitle"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcItemDescription"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcItemStatus"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcType"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcKey"+strSuffix, typeof(int));
            gcChStatus.Columns.Add("gcDPDesc"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcProcessStateKey"+strSuffix, typeof(int));
            gcChStatus.Columns.Add("gcAssignedTo"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcDueDate"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcSop"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcInspRevType"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcSeriesNum"+strSuffix, typeof(System.String));
            gcChStatus.Columns.Add("gcIsPartial"+strSuffix, typeof(System.String));

            dtChild = gcChStatus.Copy();


            return retVal;
        }
        private String IsMinDate(String date)
        {
            // Returns the text unchanged unless it is empty or appears anywhere inside the default
            // string of DateTime.MinValue; in those cases it returns an empty string, so minimum
            // dates show as blank cells. The test is a substring search, so short fragments of
            // that string also come back empty.
            String retVal = "";
            // MinValue.ToString() uses the current culture's format, so the text compared against
            // depends on the server's culture settings. A source value that is a DateTime is
            // turned into text the same way, so the two formats line up.
            String minDate = System.DateTime.MinValue.ToString();

            Int32 dateLeng = date.Length;

            if (dateLeng > 0)
            {
                if (minDate.IndexOf(date) == -1)
                {
                    retVal = date;
                }
            }

            return retVal;
        }
	}
}
