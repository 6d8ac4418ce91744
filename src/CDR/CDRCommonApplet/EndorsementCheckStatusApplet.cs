/*
 * Shows, for one endorsement, grouped status grids for the checks its current process state
 * requires: conditions, fees, inspections, reviews, open cases, other endorsements and
 * miscellaneous formula items. InitialLoad() swaps in the grids view. InitialLoad for
 * "uccStatusGrids" then records the current process state key and lets ShowGrids decide which
 * categories apply, storing those flags in page state. Next, LoadStatusGrid fetches one status
 * table from the endorsement and LoadGridWithStyle hands it to one loader per category. Each
 * loader splits rows into master and child tables shaped by InitializeDatatable, places its grid
 * with SetGridTop and colours status cells. Zoom delegates reload the endorsement and either
 * refresh one category or rebuild the view when the process state has moved on.
 */
using System;
using System.Collections;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.CDR.CodeEnforcement;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Keeps one Endorsement business component in CompList under the ID m_Endorsement, and every
	/// loader and zoom delegate looks it up there, so SetDefaultValues has to have registered it
	/// first. Page state holds the show-all flag, the running grid top, the saved process state key
	/// and the ShowEndorsementGrid flags; CleanUpStateSettings clears all four.
	/// </summary>
	public class EndorsementCheckStatusApplet : ChildVisualApplet
	{

		public enum CustomResultCodes
		{
			GridStateIsNull = 0,							//grid not found
			ComponentFromCompListIsNull = 1,			// Component Null
		}
		//constants
		private const int m_GridSpacing = 400;
		/// <summary>
		/// Keys for values saved in page state. m_Endorsement differs: it is the component ID in
		/// CompList, and it is also the type text matched in status rows and the StatusType passed
		/// to InitializeDatatable.
		/// </summary>
		private const string m_GridTop = "GridTop";
		private const string m_CurrentMilestone = "CurrentMS";
		private const string m_ShowGrid = "ShowGrid";
		private const string m_Endorsement = "Endorsement";
		private const string m_ShowAllFlag = "ShowAll";
		/// <summary>
		/// Selects which category loaders LoadGridWithStyle runs. That method compares with ==
		/// rather than testing bits, so only a single member or All selects anything; a combined
		/// value such as Fees | Reviews matches no branch and loads nothing.
		/// </summary>
		public enum EndorsementGridFlags
		{
			Conditions = 1,
			Fees = 2,
			Inspections = 4,
			Miscellaneous = 8,
			OpenCases = 0x10,
			Reviews = 0x20,
			Endorsements = 0x40,
			All = 0x1FFF,
		}

		/// <summary>
		/// One flag per category saying whether its grid is shown. ShowGrids fills it from the
		/// process state's checks and saves it under m_ShowGrid, and LoadGridWithStyle reads it
		/// back and passes each flag to its loader as bShowGrid.
		/// </summary>
		public struct ShowEndorsementGrid
		{
			public bool Conditions;
			public bool Fees;
			public bool Inspections;
			public bool Miscellaneous;
			public bool OpenCases;
			public bool Reviews;
			public bool Endorsements;
		}

		/// <summary>
		/// Column positions in the status table returned by CheckEndorsementStatus and in the
		/// tables from InitializeDatatable, which adds columns in this same order. The loaders
		/// index rows with literals that match these: 4 is the type, 5 the key and 7 the process
		/// state key.
		/// </summary>
		private const int colStatus = 0;
		private const int colTitle = 1;
		private const int colItemDescription = 2;
		private const int colItemStatus = 3;
		private const int colType = 4;
		private const int colKey = 5;
		private const int colDPDesc = 6;
		private const int colProcessStateKey = 7;
		private const int colAssignedTo = 8;
		private const int colDueDate = 9;
		private const int colSOP = 10;
		private const int colItemType = 11;


		//constructor
		public EndorsementCheckStatusApplet() : base()
		{
		}

		/// <summary>
		/// Passed on to CheckEndorsementStatus through LoadStatusGrid. InitialLoad() sets it to
		/// false and OnShowAllChecked sets it from the checkbox. The getter unboxes the stored
		/// value, so a value must be saved before the first read.
		/// </summary>
		public bool ShowAllFlag
		{
			get
			{
				return (bool)GetStateValue(m_ShowAllFlag);
			}

			set
			{
				SaveStateValue(m_ShowAllFlag, value);
			}
		}

		/// <summary>
		/// Reading this property also advances it: the getter returns the stored top and saves top
		/// plus m_GridSpacing. After GridTop = 0, three grids placed by SetGridTop get tops 0, 400
		/// and 800, so each read positions the next grid below the previous one.
		/// </summary>
		public int GridTop
		{
			get
			{
				int val = (int)GetStateValue(m_GridTop);
				SaveStateValue(m_GridTop, val + m_GridSpacing);
				return val;
			}
			set
			{
				SaveStateValue(m_GridTop, value);
			}
		}

		/// <summary>
		/// Clears the applet's own state keys after the base cleanup. m_Endorsement is not cleared
		/// because it names a component rather than a state value.
		/// </summary>
		protected override void	CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(m_ShowGrid);
			ClearStateValue(m_CurrentMilestone);
			ClearStateValue(m_GridTop);
			ClearStateValue(m_ShowAllFlag);
		}

		protected override Result	SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
				// Clearing first means a repeated call replaces the Endorsement component instead
				// of adding a second one under the same ID, so later GetByID lookups find a single
				// fresh instance.
				if (CompList != null) CompList.Clear();
				CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.Endorsement"), m_Endorsement);
			}
			catch(Exception e)
			{
				// An exception only shows the error box. result still holds the base result, so
				// the caller sees success unless the base call itself failed.
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Adds newCode only when no entry in the list has the same string form, so the list holds
		/// each code once in first-seen order. For example, adding "Open" to ["Open", "Closed"]
		/// leaves the list unchanged. The scan is linear and runs to the end even after a match.
		/// </summary>
		private void CheckBeforeAdd(ArrayList statusCodes, string newCode)
		{
			bool bAdd = true;
			foreach (object obj in statusCodes)
			{
				if (obj.ToString() == newCode)
				{
					bAdd = false;
				}
			}
			if (bAdd)
			{
				statusCodes.Add(newCode);
			}
		}

		/// <summary>
		/// Collects the distinct case status values named by the case status checks of the
		/// endorsement's current process state. The list comes back empty when the user lacks the
		/// "CDR Code Enforcement" license, when the status code collection cannot be created, or
		/// when the process state key is 1 or less.
		/// </summary>
		protected ArrayList	GetStatusCheckStatusCodes(IEndorsement oEndorse)
		{
			Result result	=	Result.Success;
			ArrayList statusCheckStatusCodes = new ArrayList();
			if (CurrentUser.HasLicense("CDR Code Enforcement"))
			{
				IStatusCodeCollection oCodes = (IStatusCodeCollection) NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection", CurrentUser);
				if (oCodes != null)
				{
					if (oEndorse.ProcessState.ProcessStateKey > 1)
					{
						foreach (IProcessStateStatusCheck oCheck in oEndorse.ProcessState.ProcessStateStatusChecks)
						{
							foreach (IProcessStateCaseStatusCheck oCaseCheck in oCheck.ProcessStateCaseStatusChecks)
							{
								CheckBeforeAdd(statusCheckStatusCodes, oCaseCheck.CaseInfoStatus);
							}
						}
					}
				}
			}
			return statusCheckStatusCodes;
		}

		protected override Result	InitialLoad(string id)
		{
			Result result = Result.Success;
			result = base.InitialLoad(id);
			// Acts only for the grids view; for any other id, the base result is returned
			// unchanged.
			if (id == "uccStatusGrids" && result.IsSuccess)
			{
				// Reset before any loader runs, because each SetGridTop call reads and advances
				// this value; without the reset, grids would start below where the previous load
				// ended.
				GridTop = 0;
				if (result.IsSuccess)
				{
					IEndorsement oEndorse = (IEndorsement)CompList.GetByID(m_Endorsement);
					if (oEndorse != null)
					{
						// Saved so the zoom delegates can tell later whether the endorsement's
						// process state changed after this load.
						SaveStateValue(m_CurrentMilestone, oEndorse.ProcessState.ProcessStateKey);
						// ShowGrids must run before LoadStatusGrid, because LoadGridWithStyle
						// casts the flags that ShowGrids saves under m_ShowGrid.
						result = ShowGrids(oEndorse);
						if (result.IsSuccess)
						{
							result = LoadStatusGrid(ShowAllFlag, EndorsementGridFlags.All);
						}
					}
				}
			}
			return result;
		}

		protected	override	Result		InitialLoad()
		{
			Result r = Result.Success;
			r += base.InitialLoad();
			// Gives ShowAllFlag a value before the grids view is swapped in, so later reads of the
			// flag find a stored bool.
			ShowAllFlag = false;
			r += SwapView("uccStatusGrids", PagePath + "/EndorsementStatusGrids.ascx");
			return r;	
		}		
		
		/// <summary>
		/// Loads the endorsement whose key arrives in objKey, which must box an int. On success it
		/// shows EndorsementCheckStatus.aspx, either in an 800 by 636 window when bModal is true or
		/// as the current view page. A failed load is rethrown as an exception so it reaches the
		/// error box, and the failed result is still returned.
		/// </summary>
		public Result InitView(bool bModal,	Object objKey)	
		{
			Result					result				= Result.Success;
			
			try
			{
				IEndorsement oEndorse = (IEndorsement)CompList.GetByID(m_Endorsement);
				oEndorse.EndorsementKey = (int)objKey;
				result = oEndorse.LoadByKey();
				
				if (result.IsSuccess)
				{
					if (bModal)
						result = OpenWindow(PagePath + "/EndorsementCheckStatus.aspx", 800, 636);
					else
						SetViewPage(PagePath + "/EndorsementCheckStatus.aspx");
				}
				else
				{
					throw new Exception(result.Description);
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}


		/// <summary>
		/// Builds the open case grid from the shared status table. Rows of type "Open Case" are
		/// split by key: key "0" goes to dtMaster and any other key goes to dtChild, so a row with
		/// key 37 becomes a sub-row. When bShowGrid is false, the grid control is removed from the
		/// gbStatus group box. Otherwise, if there are master rows, the grid or its GridState is
		/// filled and each master status cell is coloured.
		/// </summary>
		public Result	LoadOpenCaseStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result		result = Result.Success;
			DataTable dtMaster = new DataTable();
			DataTable dtChild = new DataTable();
			result += InitializeDatatable(ref dtMaster, ref dtChild, "Open Case");
			foreach (DataRow row in dtStatus.Rows)
			{
				// The key is compared in string form, so only a key whose text is exactly "0"
				// lands in the master table.
				if ((row[4].ToString() == "Open Case") && (row[5].ToString() != "0"))
				{
					// Item 10 is the SOP value; IsMinDate blanks it when it is empty or a minimum
					// date, before the row reaches the sub-grid.
					dtChild.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], IsMinDate(row[colSOP].ToString()), row[colItemType]});
				}
				else
				{
					if (row[4].ToString() == "Open Case")
						dtMaster.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
			}

			Grid oGrid = (Grid)FindControl("gOpenCaseStatus");
			if(oGrid != null)
			{
				if (!bShowGrid)
				{
					GroupBox gbStatus = (GroupBox)FindControl("gbStatus");

					if (gbStatus != null) 
					{
						gbStatus.Controls.Remove(oGrid);
					}
				}
			}

			// With no master rows nothing is drawn, even if child rows exist, since sub-rows
			// attach to master rows through the process state key column.
			if (dtMaster.Rows.Count > 0)
			{
				if (bShowGrid)
				{
					object grid = null;
					GridState state = null;
					if (oGrid != null)
					{
						// Places this grid below the previous one and advances GridTop for the
						// next grid.
						SetGridTop(oGrid);
						state = oGrid.State;
						grid = (object) oGrid;
					}
					else
					{
						// When FindControl finds no grid, the GridState fetched by name serves
						// both as the data target and as the object used for cell colouring.
						state = (GridState)GetControlValueContaining("gOpenCaseStatus");
						grid = (object) state;
					}
					if (grid != null)
					{
						result += LoadOpenCaseSubGrids(grid, dtMaster, dtChild);
						for (int i = 0; i < dtMaster.Rows.Count; i++)
						{
							// Master status cells turn red unless the status in item 0 is
							// "Successful" or "Passed". The row is addressed by the process state
							// key text in item 7.
							if ((dtMaster.Rows[i].ItemArray[0].ToString() != "Successful") && (dtMaster.Rows[i].ItemArray[0].ToString() != "Passed"))
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusOC", System.Drawing.Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusOC", System.Drawing.Color.Black);
							}
						}
						// Refreshed once, after the data is loaded and every master cell is
						// coloured.
						state.Refresh(true);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Accepts either a Grid or a GridState as oGrid. For a Grid, it adds the master rows and,
		/// when child rows exist, attaches a sub-column bind that defines the sub-grid columns. For
		/// a GridState, it only sets the data and sub-source and then refreshes. In both cases
		/// child rows are black only when their status is exactly "Successful".
		/// </summary>
		public Result	LoadOpenCaseSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
		{
			Result result	=	Result.Success;

			Grid grid = oGrid as Grid;
			if (dtMaster.Rows.Count > 0)
			{
				if (grid != null)
				{
					grid.AddData(dtMaster);
					if (dtChild.Rows.Count > 0)
					{
						GridSubColumnBind bind = new GridSubColumnBind();
						grid.Columns.Add(bind);

						// PrimaryColumn names the column that joins each child row to its master
						// row. It must match the column InitializeDatatable creates with the OC
						// suffix, which is also added hidden below.
						bind.PrimaryColumn = "gcProcessStateKeyOC";
						grid.SubDataSource = dtChild;
						GridColumn gcKeyOC = new GridColumn("gcKeyOC", "Number", "gcKeyOC");
						gcKeyOC.ZoomColumn = "gcKeyOC";
						// ZoomDelegate holds the name of a method on this class, so renaming
						// ZoomOpenCaseDelegate means changing this string as well.
						gcKeyOC.ZoomDelegate = "ZoomOpenCaseDelegate";
						gcKeyOC.Zoom = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
						gcKeyOC.DataType = DataType.Number;
						gcKeyOC.Width = 200;
						bind.Columns.Add(gcKeyOC);
						GridColumn gcItemDescriptionOC = new GridColumn("gcItemDescriptionOC", "Description", "gcItemDescriptionOC");
						// With integer arithmetic, m_GridSpacing * 3 / 4 is 400 * 3 / 4 = 300.
						gcItemDescriptionOC.Width = m_GridSpacing*3/4;
						bind.Columns.Add(gcItemDescriptionOC);
						GridColumn gcItemStatusOC = new GridColumn("gcItemStatusOC", "Status", "gcItemStatusOC");
						gcItemStatusOC.Width = m_GridSpacing*3/4;
						bind.Columns.Add(gcItemStatusOC);
						GridColumn gcProcessStateKeyOC = new GridColumn("gcProcessStateKeyOC", "gcProcessStateKey", "gcProcessStateKeyOC");
						gcProcessStateKeyOC.HideAlways = true;
						bind.Columns.Add(gcProcessStateKeyOC);
						bind.AddStyleColumn();
					}
					foreach (DataRow row in dtChild.Rows)
					{
						grid.SetRowForeground(row, (row["gcStatusOC"].ToString() == "Successful")
							? System.Drawing.Color.Black 
							: System.Drawing.Color.Red);
					}
				}
				else
				{
					GridState STATE = oGrid as GridState;
					if (STATE != null)
					{

						STATE.AddData(dtMaster);
						STATE.SubDataSource = dtChild;
						STATE.Refresh(true);

						foreach (DataRow row in dtChild.Rows)
						{
							STATE.SetRowForeground(row, (row["gcStatusOC"].ToString() == "Successful")
								? System.Drawing.Color.Black 
								: System.Drawing.Color.Red);
						}
					}
				}
			}

			return result;
		}



		/// <summary>
		/// Called by name after a zoom from the open case sub-grid. It reloads the endorsement with
		/// collections processed recursively and compares its process state key with the one saved
		/// by InitialLoad(id). If the keys match, only the open case grid is rebuilt. If the state
		/// has moved on, the whole grids view is swapped in again and the status, process state
		/// code and comments controls are filled from the reloaded endorsement.
		/// </summary>
		public Result ZoomOpenCaseDelegate()
		{
			Result result = Result.Success;
			int currMilestone = 1;
			IEndorsement oEndorse = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (oEndorse != null )
			{
				// currMilestone holds the endorsement key so it can be restored after Clear; the
				// initial value of 1 is replaced whenever the component exists.
				currMilestone = oEndorse.EndorsementKey;
				oEndorse.Clear();
				oEndorse.ProcessCollectionsRecursively = true;
				oEndorse.EndorsementKey = currMilestone;
				result = oEndorse.LoadByKey();
				// A failed reload or one that finds no data leaves the grids untouched and returns
				// that result.
				if ((result.IsSuccess) && (!result.IsNoDataFound))
				{
					int msKey = (int)GetStateValue(m_CurrentMilestone);
					if( msKey == oEndorse.ProcessState.ProcessStateKey)
					{
						result = LoadStatusGrid(ShowAllFlag, EndorsementGridFlags.OpenCases);
					}
					else	//Not current milestone
					{
						result += SwapView("uccStatusGrids", PagePath + "/EndorsementStatusGrids.ascx");
						SetControlValue(GetDecoratedName("ddbEndorsementStatus"), oEndorse.Status);
						SetControlValue(GetDecoratedName("ebEndorsementProcessState"), oEndorse.ProcessState.Code);
						SetControlValue(GetDecoratedName("hcComments"), oEndorse.ProcessState.Comments);
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Same master/child split, removal and colouring as the open case loader, applied to rows
		/// of type "Condition". Child SOP values are copied unchanged instead of being passed
		/// through IsMinDate.
		/// </summary>
		public Result	LoadConditionStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result		result = Result.Success;
			DataTable dtMaster = new DataTable();
			DataTable dtChild = new DataTable();
			result += InitializeDatatable(ref dtMaster, ref dtChild, "Condition");
			foreach (DataRow row in dtStatus.Rows)
			{
				if ((row[4].ToString() == "Condition") && (row[5].ToString() != "0"))
				{
					dtChild.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
				else
				{
					if (row[4].ToString() == "Condition")
						dtMaster.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
			}

			Grid oGrid = (Grid)FindControl("gCondStatus");
			if(oGrid != null)
			{
				if (!bShowGrid)
				{
					GroupBox gbStatus = (GroupBox)FindControl("gbStatus");

					if (gbStatus != null) 
					{
						gbStatus.Controls.Remove(oGrid);
					}
				}
			}			

			if (dtMaster.Rows.Count > 0)
			{
				if (bShowGrid)
				{
					object grid = null;
					GridState state = null;
					if (oGrid != null)
					{
						SetGridTop(oGrid);
						state = oGrid.State;
						grid = (object) oGrid;
					}
					else
					{
						state = (GridState)GetControlValueContaining("gCondStatus");
						grid = (object) state;
					}
					if (grid != null)
					{
						result += LoadConditionSubGrids(grid, dtMaster, dtChild);
						for (int i = 0; i < dtMaster.Rows.Count; i++)
						{
							if ((dtMaster.Rows[i].ItemArray[0].ToString() != "Successful") && (dtMaster.Rows[i].ItemArray[0].ToString() != "Passed"))
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusC", System.Drawing.Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusC", System.Drawing.Color.Black);
							}
						}
						state.Refresh(true);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Like the open case sub-grid builder, but HideAlways is set on the bind and on the key,
		/// raw status and process state key columns. The description column uses the HTML editor,
		/// description and item status are each m_GridSpacing wide, and no zoom delegate is set.
		/// </summary>
		public Result	LoadConditionSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
		{
			Result result	=	Result.Success;
			Grid grid = oGrid as Grid;
			if (dtMaster.Rows.Count > 0)
			{
				if (grid != null)
				{
					grid.AddData(dtMaster);
					if (dtChild.Rows.Count > 0)
					{
						GridSubColumnBind bind = new GridSubColumnBind();
						grid.Columns.Add(bind);

						bind.PrimaryColumn = "gcProcessStateKeyC";
						bind.HideAlways = true;
						grid.SubDataSource = dtChild;
						GridColumn gcKeyC = new GridColumn("gcKeyC", "Number", "gcKeyC");
						gcKeyC.HideAlways = true;
						gcKeyC.ZoomColumn = "gcKeyC";
						gcKeyC.DataType = DataType.Number;
						bind.Columns.Add(gcKeyC);
						GridColumn gcItemDescriptionC = new GridColumn("gcItemDescriptionC", "Description", "gcItemDescriptionC");
						gcItemDescriptionC.Width = m_GridSpacing;
						gcItemDescriptionC.UseHTMLEditor = true;
						bind.Columns.Add(gcItemDescriptionC);
						GridColumn gcStatusC = new GridColumn("gcStatusC", "Status", "gcStatusC");
						gcStatusC.HideAlways = true;
						bind.Columns.Add(gcStatusC);
						GridColumn gcItemStatusC = new GridColumn("gcItemStatusC", "Status", "gcItemStatusC");
						gcItemStatusC.Width = m_GridSpacing;
						bind.Columns.Add(gcItemStatusC);
						GridColumn gcProcessStateKeyC = new GridColumn("gcProcessStateKeyC", "ProcessStateKey", "gcProcessStateKeyC");
						gcProcessStateKeyC.HideAlways = true;
						bind.Columns.Add(gcProcessStateKeyC);
						bind.AddStyleColumn();
					}
					foreach (DataRow row in dtChild.Rows)
					{
						grid.SetRowForeground(row, (row["gcStatusC"].ToString() == "Successful")
							? System.Drawing.Color.Black 
							: System.Drawing.Color.Red);
					}
				}
				else
				{
					GridState STATE = oGrid as GridState;
					if (STATE != null)
					{

						STATE.AddData(dtMaster);
						STATE.SubDataSource = dtChild;
						STATE.Refresh(true);

						foreach (DataRow row in dtChild.Rows)
						{
							STATE.SetRowForeground(row, (row["gcStatusC"].ToString() == "Successful")
								? System.Drawing.Color.Black 
								: System.Drawing.Color.Red);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Fee rows follow the same split and colouring as conditions, with SOP values copied
		/// unchanged and master status cells addressed in the gcStatusFee column.
		/// </summary>
		public Result	LoadFeeStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result		result = Result.Success;
			DataTable dtMaster = new DataTable();
			DataTable dtChild = new DataTable();
			result += InitializeDatatable(ref dtMaster, ref dtChild, "Fee");
			foreach (DataRow row in dtStatus.Rows)
			{
				if ((row[4].ToString() == "Fee") && (row[5].ToString() != "0"))
				{
					dtChild.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
				else
				{
					if (row[4].ToString() == "Fee")
						dtMaster.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
			}

			Grid oGrid = (Grid)FindControl("gFeeStatus");
			if(oGrid != null)
			{
				if (!bShowGrid)
				{
					GroupBox gbStatus = (GroupBox)FindControl("gbStatus");

					if (gbStatus != null) 
					{
						gbStatus.Controls.Remove(oGrid);
					}
				}
			}
			if (dtMaster.Rows.Count > 0)
			{
				if (bShowGrid)
				{
					object grid = null;
					GridState state = null;
					if (oGrid != null)
					{
						SetGridTop(oGrid);
						state = oGrid.State;
						grid = (object) oGrid;
					}
					else
					{
						state = (GridState)GetControlValueContaining("gFeeStatus");
						grid = (object) state;
					}
					if (grid != null)
					{
						result += LoadFeeSubGrids(grid, dtMaster, dtChild);
						for (int i = 0; i < dtMaster.Rows.Count; i++)
						{
							if ((dtMaster.Rows[i].ItemArray[0].ToString() != "Successful") && (dtMaster.Rows[i].ItemArray[0].ToString() != "Passed"))
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusFee", System.Drawing.Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusFee", System.Drawing.Color.Black);
							}
						}
						state.Refresh(true);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Builds the fee sub-grid with HideAlways set on the bind, the key and the type column.
		/// The description width is assigned twice, and the later 400px Unit is the value that
		/// remains.
		/// </summary>
		public Result	LoadFeeSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
		{
			Result result	=	Result.Success;
			Grid grid = oGrid as Grid;
			if (dtMaster.Rows.Count > 0)
			{
				if (grid != null)
				{
					grid.AddData(dtMaster);
					if (dtChild.Rows.Count > 0)
					{
						GridSubColumnBind bind = new GridSubColumnBind();
						grid.Columns.Add(bind);
						bind.HideAlways = true;

						bind.PrimaryColumn = "gcProcessStateKeyFee";
						grid.SubDataSource = dtChild;
						GridColumn gcKeyFee = new GridColumn("gcKeyFee", "Number", "gcKeyFee");
						gcKeyFee.HideAlways = true;
						gcKeyFee.ZoomColumn = "gcKeyFee";
						gcKeyFee.DataType = DataType.Number;
						bind.Columns.Add(gcKeyFee);
						GridColumn gcTypeFee = new GridColumn("gcTypeFee", "Type", "gcTypeFee");
						gcTypeFee.HideAlways = true;
						gcTypeFee.Width = 100;
						bind.Columns.Add(gcTypeFee);
						GridColumn gcItemDescriptionFee = new GridColumn("gcItemDescriptionFee", "Description", "gcItemDescriptionFee");
						gcItemDescriptionFee.Width = 700;
						gcItemDescriptionFee.Width = System.Web.UI.WebControls.Unit.Parse("400px");
						bind.Columns.Add(gcItemDescriptionFee);
						GridColumn gcItemStatusFee = new GridColumn("gcItemStatusFee", "Status", "gcItemStatusFee");
						gcItemStatusFee.Width = m_GridSpacing;
						bind.Columns.Add(gcItemStatusFee);
						GridColumn gcProcessStateKeyFee = new GridColumn("gcProcessStateKeyFee", "gcProcessStateKeyFee", "gcProcessStateKeyFee");
						gcProcessStateKeyFee.HideAlways = true;
						bind.Columns.Add(gcProcessStateKeyFee);
						bind.AddStyleColumn();
					}
					foreach (DataRow row in dtChild.Rows)
					{
						grid.SetRowForeground(row, (row["gcStatusFee"].ToString() == "Successful")
							? System.Drawing.Color.Black 
							: System.Drawing.Color.Red);
					}
				}
				else
				{
					GridState STATE = oGrid as GridState;
					if (STATE != null)
					{
						STATE.AddData(dtMaster);
						STATE.SubDataSource = dtChild;
						STATE.Refresh(true);

						foreach (DataRow row in dtChild.Rows)
						{
							STATE.SetRowForeground(row, (row["gcStatusFee"].ToString() == "Successful")
								? System.Drawing.Color.Black 
								: System.Drawing.Color.Red);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Same as the open case loader but for rows of type "Review", including IsMinDate on child
		/// SOP values, so empty or minimum due dates show blank.
		/// </summary>
		public Result	LoadReviewStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result		result = Result.Success;
			DataTable dtMaster = new DataTable();
			DataTable dtChild = new DataTable();
			result += InitializeDatatable(ref dtMaster, ref dtChild, "Review");
			foreach (DataRow row in dtStatus.Rows)
			{
				if ((row[4].ToString() == "Review") && (row[5].ToString() != "0"))
				{
					dtChild.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], IsMinDate(row[colSOP].ToString()), row[colItemType]});
				}
				else
				{
					if (row[4].ToString() == "Review")
						dtMaster.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
			}

			Grid oGrid = (Grid)FindControl("gRevStatus");
			if(oGrid != null)
			{
				if (!bShowGrid)
				{
					GroupBox gbStatus = (GroupBox)FindControl("gbStatus");

					if (gbStatus != null) 
					{
						gbStatus.Controls.Remove(oGrid);
					}
				}
			}

			if (dtMaster.Rows.Count > 0)
			{
				if (bShowGrid)
				{
					object grid = null;
					GridState state = null;
					if (oGrid != null)
					{
						SetGridTop(oGrid);
						state = oGrid.State;
						grid = (object) oGrid;
					}
					else
					{
						state = (GridState)GetControlValueContaining("gRevStatus");
						grid = (object) state;
					}
					if (grid != null)
					{
						result += LoadReviewSubGrids(grid, dtMaster, dtChild);
						for (int i = 0; i < dtMaster.Rows.Count; i++)
						{
							if ((dtMaster.Rows[i].ItemArray[0].ToString() != "Successful") && (dtMaster.Rows[i].ItemArray[0].ToString() != "Passed"))
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusR", System.Drawing.Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusR", System.Drawing.Color.Black);
							}
						}
						state.Refresh(true);
					}
				}
			}
			else if (bShowGrid && oGrid != null) oGrid.AddData(dtMaster);	// nothing left to show after a zoom: the grid is emptied
			return result;
		}

		/// <summary>
		/// After adding the master rows this also sets the grid's default foreground to red, before
		/// any per-row colour is applied. The sub-grid shows type, description, assignee, due date
		/// and status, and its Number column zooms through ZoomReviewDelegate.
		/// </summary>
		public Result	LoadReviewSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
		{
			Result result	=	Result.Success;
			Grid grid = oGrid as Grid;
			if (dtMaster.Rows.Count > 0)
			{
				if (grid != null)
				{
					grid.AddData(dtMaster);
					grid.ForeColor = System.Drawing.Color.Red;
					if (dtChild.Rows.Count > 0)
					{
						GridSubColumnBind bind = new GridSubColumnBind();
						grid.Columns.Add(bind);

						bind.PrimaryColumn = "gcProcessStateKeyR";
						grid.SubDataSource = dtChild;
						GridColumn gcKeyR = new GridColumn("gcKeyR", "Number", "gcKeyR");
						gcKeyR.ZoomColumn = "gcKeyR";
						gcKeyR.ZoomDelegate = "ZoomReviewDelegate";
						gcKeyR.Zoom = "Welririx.CDR.BusinessLicense.LicenseReviewViewerApplet";
						gcKeyR.DataType = DataType.Number;
						bind.Columns.Add(gcKeyR);
						GridColumn gcItemTypeR = new GridColumn("gcItemTypeR", "Type", "gcItemTypeR");
						gcItemTypeR.Width = 200;
						bind.Columns.Add(gcItemTypeR);
						GridColumn gcItemDescriptionR = new GridColumn("gcItemDescriptionR", "Description", "gcItemDescriptionR");
						gcItemDescriptionR.Width = 200;
						gcItemDescriptionR.UseHTMLEditor = true;
						bind.Columns.Add(gcItemDescriptionR);
						GridColumn gcAssignedToR = new GridColumn("gcAssignedToR", "Assigned To", "gcAssignedToR");
						gcAssignedToR.Width = 100;
						bind.Columns.Add(gcAssignedToR);
						GridColumn gcDueDateR = new GridColumn("gcDueDateR", "Due Date", "gcDueDateR");
						bind.Columns.Add(gcDueDateR);
						GridColumn gcItemStatusR = new GridColumn("gcItemStatusR", "Status", "gcItemStatusR");
						gcItemStatusR.Width = 100;
						bind.Columns.Add(gcItemStatusR);
						GridColumn gcProcessStateKeyR = new GridColumn("gcProcessStateKeyR", "gcProcessStateKeyR", "gcProcessStateKeyR");
						gcProcessStateKeyR.HideAlways = true;
						bind.Columns.Add(gcProcessStateKeyR);
						bind.AddStyleColumn();
					}
					foreach (DataRow row in dtChild.Rows)
					{
						grid.SetRowForeground(row, (row["gcStatusR"].ToString() == "Successful")
							? System.Drawing.Color.Black 
							: System.Drawing.Color.Red);
					}
				}
				else
				{
					GridState STATE = oGrid as GridState;
					if (STATE != null)
					{
						STATE.AddData(dtMaster);
						STATE.SubDataSource = dtChild;
						STATE.Refresh(true);

						foreach (DataRow row in dtChild.Rows)
						{
							STATE.SetRowForeground(row, (row["gcStatusR"].ToString() == "Successful")
								? System.Drawing.Color.Black 
								: System.Drawing.Color.Red);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Same reload and process-state comparison as ZoomOpenCaseDelegate; when the state is
		/// unchanged, only the review grid is rebuilt.
		/// </summary>
		public Result ZoomReviewDelegate()
		{
			Result result = Result.Success;
			int currMilestone = 1;
			IEndorsement oEndorse = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (oEndorse != null )
			{
				currMilestone = oEndorse.EndorsementKey;
				oEndorse.Clear();
				oEndorse.ProcessCollectionsRecursively = true;
				oEndorse.EndorsementKey = currMilestone;
				result = oEndorse.LoadByKey();
				if ((result.IsSuccess) && (!result.IsNoDataFound))
				{
					int msKey = (int)GetStateValue(m_CurrentMilestone);
					if( msKey == oEndorse.ProcessState.ProcessStateKey)
					{
						result = LoadStatusGrid(ShowAllFlag, EndorsementGridFlags.Reviews);
					}
					else	//Not current milestone
					{
						result += SwapView("uccStatusGrids", PagePath + "/EndorsementStatusGrids.ascx");
						SetControlValue(GetDecoratedName("ddbEndorsementStatus"), oEndorse.Status);
						SetControlValue(GetDecoratedName("ebEndorsementProcessState"), oEndorse.ProcessState.Code);
						SetControlValue(GetDecoratedName("hcComments"), oEndorse.ProcessState.Comments);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same as the open case loader for rows of type "Inspection", with IsMinDate applied to
		/// child SOP values and master status cells in gcStatusI.
		/// </summary>
		public Result	LoadInspectionStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result		result = Result.Success;
			DataTable dtMaster = new DataTable();
			DataTable dtChild = new DataTable();
			result += InitializeDatatable(ref dtMaster, ref dtChild, "Inspection");
			foreach (DataRow row in dtStatus.Rows)
			{
				if ((row[4].ToString() == "Inspection") && (row[5].ToString() != "0"))
				{
					dtChild.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], IsMinDate(row[colSOP].ToString()), row[colItemType]});
				}
				else
				{
					if (row[4].ToString() == "Inspection")
						dtMaster.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
			}

			Grid oGrid = (Grid)FindControl("gInspStatus");
			if(oGrid != null)
			{
				if (!bShowGrid)
				{
					GroupBox gbStatus = (GroupBox)FindControl("gbStatus");

					if (gbStatus != null) 
					{
						gbStatus.Controls.Remove(oGrid);
					}
				}
			}


			if (dtMaster.Rows.Count > 0)
			{
				if (bShowGrid)
				{
					object grid = null;
					GridState state = null;
					if (oGrid != null)
					{
						SetGridTop(oGrid);
						state = oGrid.State;
						grid = (object) oGrid;
					}
					else
					{
						state = (GridState)GetControlValueContaining("gInspStatus");
						grid = (object) state;
					}
					if (grid != null)
					{
						result += LoadInspectionsSubGrids(grid, dtMaster, dtChild);
						for (int i = 0; i < dtMaster.Rows.Count; i++)
						{
							if ((dtMaster.Rows[i].ItemArray[0].ToString() != "Successful") && (dtMaster.Rows[i].ItemArray[0].ToString() != "Passed"))
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusI", System.Drawing.Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusI", System.Drawing.Color.Black);
							}
						}
						state.Refresh(true);
					}
				}
			}
			else if (bShowGrid && oGrid != null) oGrid.AddData(dtMaster);	// nothing left to show after a zoom: the grid is emptied
			return result;
		}

		/// <summary>
		/// Sub-grid for inspections: the due date column is headed "Scheduled", and the Number
		/// column zooms through ZoomInspectionDelegate into the inspection viewer applet.
		/// </summary>
		public Result	LoadInspectionsSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
		{
			Result result	=	Result.Success;
			Grid grid = oGrid as Grid;
			if (dtMaster.Rows.Count > 0)
			{
				if (grid != null)
				{
					grid.AddData(dtMaster);
					if (dtChild.Rows.Count > 0)
					{
						GridSubColumnBind bind = new GridSubColumnBind();
						grid.Columns.Add(bind);

						bind.PrimaryColumn = "gcProcessStateKeyI";
						grid.SubDataSource = dtChild;
						GridColumn gcKeyI = new GridColumn("gcKeyI", "Number", "gcKeyI");
						gcKeyI.ZoomColumn = "gcKeyI";
						gcKeyI.ZoomDelegate = "ZoomInspectionDelegate";
						gcKeyI.Zoom = "Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet";
						gcKeyI.DataType = DataType.Number;
						bind.Columns.Add(gcKeyI);
						GridColumn gcItemTypeI = new GridColumn("gcItemTypeI", "Type", "gcItemTypeI");
						gcItemTypeI.Width = 200;
						bind.Columns.Add(gcItemTypeI);
						GridColumn gcItemDescriptionI = new GridColumn("gcItemDescriptionI", "Description", "gcItemDescriptionI");
						gcItemDescriptionI.Width = 200;
						gcItemDescriptionI.UseHTMLEditor = true;
						bind.Columns.Add(gcItemDescriptionI);
						GridColumn gcAssignedToI = new GridColumn("gcAssignedToI", "Assigned To", "gcAssignedToI");
						gcAssignedToI.Width = 100;
						bind.Columns.Add(gcAssignedToI);
						GridColumn gcDueDateI = new GridColumn("gcDueDateI", "Scheduled", "gcDueDateI");
						gcDueDateI.Width = 100;
						bind.Columns.Add(gcDueDateI);
						GridColumn gcItemStatusI = new GridColumn("gcItemStatusI", "Status", "gcItemStatusI");
						gcItemStatusI.Width = 100;
						bind.Columns.Add(gcItemStatusI);
						GridColumn gcProcessStateKeyI = new GridColumn("gcProcessStateKeyI", "gcProcessStateKeyI", "gcProcessStateKeyI");
						gcProcessStateKeyI.HideAlways = true;
						bind.Columns.Add(gcProcessStateKeyI);
						bind.AddStyleColumn();
					}
					foreach (DataRow row in dtChild.Rows)
					{
						grid.SetRowForeground(row, (row["gcStatusI"].ToString() == "Successful")
							? System.Drawing.Color.Black 
							: System.Drawing.Color.Red);
					}
				}
				else
				{
					GridState STATE = oGrid as GridState;
					if (STATE != null)
					{

						STATE.AddData(dtMaster);
						STATE.SubDataSource = dtChild;
						STATE.Refresh(true);

						foreach (DataRow row in dtChild.Rows)
						{
							STATE.SetRowForeground(row, (row["gcStatusI"].ToString() == "Successful")
								? System.Drawing.Color.Black 
								: System.Drawing.Color.Red);
						}
					}
				}
			}

			return result;
		}



		/// <summary>
		/// Same reload and comparison as the other zoom delegates; when the process state is
		/// unchanged, only the inspection grid is rebuilt.
		/// </summary>
		public Result ZoomInspectionDelegate()
		{
			Result result = Result.Success;
			int currMilestone = 1;
			IEndorsement oEndorse = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (oEndorse != null )
			{
				currMilestone = oEndorse.EndorsementKey;
				oEndorse.Clear();
				oEndorse.ProcessCollectionsRecursively = true;
				oEndorse.EndorsementKey = currMilestone;
				result = oEndorse.LoadByKey();
				if ((result.IsSuccess) && (!result.IsNoDataFound))
				{
					int msKey = (int)GetStateValue(m_CurrentMilestone);
					if( msKey == oEndorse.ProcessState.ProcessStateKey)
					{
						result = LoadStatusGrid(ShowAllFlag, EndorsementGridFlags.Inspections);
					}
					else	//Not current milestone
					{
						result += SwapView("uccStatusGrids", PagePath + "/EndorsementStatusGrids.ascx");
						SetControlValue(GetDecoratedName("ddbEndorsementStatus"), oEndorse.Status);
						SetControlValue(GetDecoratedName("ebEndorsementProcessState"), oEndorse.ProcessState.Code);
						SetControlValue(GetDecoratedName("hcComments"), oEndorse.ProcessState.Comments);
					}
				}
			}
			return result;
		}

		public Result	LoadEndorsementStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result		result = Result.Success;
			DataTable dtMaster = new DataTable();
			DataTable dtChild = new DataTable();
			// m_Endorsement doubles as the StatusType, which InitializeDatatable maps to the
			// suffix E; it is also the type text that rows must carry.
			result += InitializeDatatable(ref dtMaster, ref dtChild, m_Endorsement);
			foreach (DataRow row in dtStatus.Rows)
			{
				if ((row[4].ToString() == m_Endorsement) && (row[5].ToString() != "0"))
				{
					dtChild.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
				else
				{
					if (row[4].ToString() == m_Endorsement)
						dtMaster.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
			}

			Grid oGrid = (Grid)FindControl("gEndrStatus");
			if(oGrid != null)
			{
				if (!bShowGrid)
				{
					GroupBox gbStatus = (GroupBox)FindControl("gbStatus");

					if (gbStatus != null) 
					{
						gbStatus.Controls.Remove(oGrid);
					}
				}
			}

			if (dtMaster.Rows.Count > 0)
			{
				if (bShowGrid)
				{
					object grid = null;
					GridState state = null;
					if (oGrid != null)
					{
						SetGridTop(oGrid);
						state = oGrid.State;
						grid = (object) oGrid;
					}
					else
					{
						state = (GridState)GetControlValueContaining("gEndrStatus");
						grid = (object) state;
					}
					if (grid != null)
					{
						result += LoadEndorsementSubGrids(grid, dtMaster, dtChild);
						for (int i = 0; i < dtMaster.Rows.Count; i++)
						{
							if ((dtMaster.Rows[i].ItemArray[0].ToString() != "Successful") && (dtMaster.Rows[i].ItemArray[0].ToString() != "Passed"))
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusE", System.Drawing.Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusE", System.Drawing.Color.Black);
							}
						}
						state.Refresh(true);
					}
				}
			}
			else if (bShowGrid && oGrid != null) oGrid.AddData(dtMaster);	// nothing left to show after a zoom: the grid is emptied
			return result;
		}

		/// <summary>
		/// Sub-grid for endorsements: HideAlways is set on the raw status and process state key
		/// columns, and the Number column zooms through ZoomEndorsementDelegate.
		/// </summary>
		public Result	LoadEndorsementSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
		{
			Result result	=	Result.Success;
			Grid grid = oGrid as Grid;
			if (dtMaster.Rows.Count > 0)
			{
				if (grid != null)
				{
					grid.AddData(dtMaster);
					if (dtChild.Rows.Count > 0)
					{
						GridSubColumnBind bind = new GridSubColumnBind();
						grid.Columns.Add(bind);

						bind.PrimaryColumn = "gcProcessStateKeyE";
						grid.SubDataSource = dtChild;
						GridColumn gcKeyE = new GridColumn("gcKeyE", "Number", "gcKeyE");
						gcKeyE.ZoomColumn = "gcKeyE";
						gcKeyE.ZoomDelegate = "ZoomEndorsementDelegate";
						gcKeyE.Zoom = "Welririx.CDR.BusinessLicense.EndorsementInformationViewerApplet";
						gcKeyE.DataType = DataType.Number;
						bind.Columns.Add(gcKeyE);
						GridColumn gcItemTypeE = new GridColumn("gcItemTypeE", "Type", "gcItemTypeE");
						gcItemTypeE.Width = 200;
						bind.Columns.Add(gcItemTypeE);
						GridColumn gcItemDescriptionE = new GridColumn("gcItemDescriptionE", "Description", "gcItemDescriptionE");
						gcItemDescriptionE.Width = 300;
						gcItemDescriptionE.UseHTMLEditor = true;
						bind.Columns.Add(gcItemDescriptionE);
						GridColumn gcStatusE = new GridColumn("gcStatusE", "Status", "gcStatusE");
						gcStatusE.HideAlways = true;
						bind.Columns.Add(gcStatusE);
						GridColumn gcItemStatusE = new GridColumn("gcItemStatusE", "Status", "gcItemStatusE");
						gcItemStatusE.Width = m_GridSpacing;
						bind.Columns.Add(gcItemStatusE);
						GridColumn gcProcessStateKeyE = new GridColumn("gcProcessStateKeyE", "gcProcessStateKeyFee", "gcProcessStateKeyE");
						gcProcessStateKeyE.HideAlways = true;
						bind.Columns.Add(gcProcessStateKeyE);
						bind.AddStyleColumn();
					}
					foreach (DataRow row in dtChild.Rows)
					{
						grid.SetRowForeground(row, (row["gcStatusE"].ToString() == "Successful")
							? System.Drawing.Color.Black 
							: System.Drawing.Color.Red);
					}
				}
				else
				{
					GridState STATE = oGrid as GridState;
					if (STATE != null)
					{

						STATE.AddData(dtMaster);
						STATE.SubDataSource = dtChild;
						STATE.Refresh(true);

						foreach (DataRow row in dtChild.Rows)
						{
							STATE.SetRowForeground(row, (row["gcStatusE"].ToString() == "Successful")
								? System.Drawing.Color.Black 
								: System.Drawing.Color.Red);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Same reload and comparison as the other zoom delegates; when the process state is
		/// unchanged, only the endorsement grid is rebuilt.
		/// </summary>
		public Result ZoomEndorsementDelegate()
		{
			Result result = Result.Success;
			int currMilestone = 1;
			IEndorsement oEndorse = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (oEndorse != null )
			{
				currMilestone = oEndorse.EndorsementKey;
				oEndorse.Clear();
				oEndorse.ProcessCollectionsRecursively = true;
				oEndorse.EndorsementKey = currMilestone;
				result = oEndorse.LoadByKey();
				if ((result.IsSuccess) && (!result.IsNoDataFound))
				{
					int msKey = (int)GetStateValue(m_CurrentMilestone);
					if( msKey == oEndorse.ProcessState.ProcessStateKey)
					{
						result = LoadStatusGrid(ShowAllFlag, EndorsementGridFlags.Endorsements);
					}
					else	//Not current milestone
					{
						result += SwapView("uccStatusGrids", PagePath + "/EndorsementStatusGrids.ascx");
						SetControlValue(GetDecoratedName("ddbEndorsementStatus"), oEndorse.Status);
						SetControlValue(GetDecoratedName("ebEndorsementProcessState"), oEndorse.ProcessState.Code);
						SetControlValue(GetDecoratedName("hcComments"), oEndorse.ProcessState.Comments);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Gathers rows of type "Formula", "Next Renewal Date" or "Check Endorsement Formula" into
		/// a flat master table, whatever their key, so this grid has no sub-rows. When the grid
		/// control exists, it is placed, filled, given a red default foreground and then coloured
		/// per cell. With only the GridState, the data is added and refreshed without per-cell
		/// colours.
		/// </summary>
		public Result	LoadMiscellaneousStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result		result = Result.Success;
			DataTable dtMaster = new DataTable();
			DataTable dtChild = new DataTable();
			result += InitializeDatatable(ref dtMaster, ref dtChild, "Misc");
			foreach (DataRow row in dtStatus.Rows)
			{
				if ( (row[4].ToString() == "Formula") 
					|| ( row[4].ToString() == "Next Renewal Date" ) 
					|| ( row[4].ToString() == "Check Endorsement Formula")
                    )
				{
					dtMaster.Rows.Add(new object[] { row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[colSOP], row[colItemType]});
				}
			}

			Grid oGrid = (Grid)FindControl("gMiscStatus");
			if(oGrid != null)
			{
				if (!bShowGrid)
				{
					GroupBox gbStatus = (GroupBox)FindControl("gbStatus");

					if (gbStatus != null) 
					{
						gbStatus.Controls.Remove(oGrid);
					}
				}
			}
			
			if (dtMaster.Rows.Count > 0)
			{
				if (bShowGrid)
				{
					if (oGrid != null)
					{
						SetGridTop(oGrid);
						oGrid.AddData(dtMaster);
						oGrid.ForeColor = System.Drawing.Color.Red;
						for (int i = 0; i < dtMaster.Rows.Count; i++)
						{
							if ((dtMaster.Rows[i].ItemArray[0].ToString() != "Successful") && (dtMaster.Rows[i].ItemArray[0].ToString() != "Passed"))
							{
								oGrid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusM", System.Drawing.Color.Red);
							}
							else
							{
								oGrid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusM", System.Drawing.Color.Black);
							}
						}
						oGrid.State.Refresh(true);
					}
					else
					{
						GridState state = (GridState)GetControlValueContaining("gMiscStatus");
						if (state != null)
						{
							state.AddData(dtMaster);
							state.Refresh(true);
						}
					}
				}
			}
			return result;
		}




		//event handler for 'Show All' checkbox
		public Result OnShowAllChecked()
		{
			Result result = Result.Success;
			// Stores the checkbox value before the grids view is swapped in again, so any later
			// status load reads the new setting.
			ShowAllFlag = (bool)GetControlValue("cbShowAll");
			result += SwapView("uccStatusGrids", PagePath + "/EndorsementStatusGrids.ascx");
			return result;
		}

		/// <summary>
		/// Decides which category grids apply to the endorsement's current process state by loading
		/// its status checks and setting one flag per check type. Both condition check types map to
		/// Conditions, and both endorsement check types map to Endorsements. A check whose formula
		/// handler key is above 1, or whose type matches none of the named types, turns on
		/// Miscellaneous.
		/// </summary>
		private Result ShowGrids(IEndorsement oEndorse)
		{
			Result		result = Result.Success;
			ShowEndorsementGrid status;
			// Every field is assigned, because a struct local must be fully assigned before it is
			// saved; each category stays off unless some check names it.
			status.Conditions = false;
			status.Fees = false;
			status.Inspections = false;
			status.Miscellaneous = false;
			status.OpenCases = false;
			status.Reviews = false;
			status.Endorsements = false;

			IProcessStateStatusCheckCollection checks = (IProcessStateStatusCheckCollection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.ProcessStateStatusCheckCollection", null, CurrentUser);
			if (checks != null)
			{
				// Limits the loaded checks to those of the endorsement's current process state
				// key.
				checks.ProcessState = oEndorse.ProcessState.ProcessStateKey;
				result =	checks.Load();
				// A failed load or a NoDataFound result skips the loop, yet the all-false flags
				// are still saved below, so every grid is hidden.
				if (	result.IsSuccess 
					&& result != Result.NoDataFound
					) 
				{
					bool bCheckTypeOthers;
					foreach (IProcessStateStatusCheck check in checks)
					{
						// Reset for each check, so Miscellaneous is turned on by a check that
						// matched none of the named types or that has a formula handler key above
						// 1.
						bCheckTypeOthers	=	false;
						if (check.CheckType	==	ProcessStateChecks.CheckOpenCase) 
						{
							status.OpenCases	=	true;
							bCheckTypeOthers	=	true;
						}
						if (	(check.CheckType	==	ProcessStateChecks.CheckConditions) 
							||	(check.CheckType	==	ProcessStateChecks.CheckConditionsStatus)
							) 
						{
							status.Conditions	=	true;
							bCheckTypeOthers	=	true;
						}
						if (check.CheckType	==	ProcessStateChecks.CheckFees) 
						{
							status.Fees =	true;
							bCheckTypeOthers	=	true;
						}
						if (check.CheckType	==	ProcessStateChecks.CheckInspections) 
						{
							status.Inspections =	true;
							bCheckTypeOthers	=	true;
						}
						if (check.CheckType	==	ProcessStateChecks.CheckReviews) 
						{
							status.Reviews =	true;
							bCheckTypeOthers	=	true;
						}
						if (	(check.CheckType	==	ProcessStateChecks.CheckEndorsements)
							|| (check.CheckType	==	ProcessStateChecks.CheckEndorsementStatus)
							) 
						{
							status.Endorsements =	true;
							bCheckTypeOthers	=	true;
						}
						// One check can turn on two grids: a fee check with a formula handler key
						// of 2 sets both Fees and Miscellaneous.
						if (check.CheckFormula.HandlerKey > 1) 
						{
							status.Miscellaneous	=	true;
							bCheckTypeOthers		=	true;
						}
						if (bCheckTypeOthers != true) 
						{
							status.Miscellaneous	=	true;
						}
					}
				}
				SaveStateValue(m_ShowGrid, status);
			}
			return result;
		}

		/// <summary>
		/// Asks the endorsement for its status table, honouring bShowAll, and passes it on to
		/// LoadGridWithStyle. When CheckEndorsementStatus returns false, the endorsement is asked
		/// to move to its next process state. The process state code box is then updated whenever
		/// the component exists.
		/// </summary>
		private Result	LoadStatusGrid(bool bShowAll, EndorsementGridFlags flags)
		{
			Result		result = Result.Success;
			IEndorsement oEndorse = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (oEndorse != null )
			{
				DataTable dtStatus = new DataTable();
				// dtStatus is passed by ref and may be replaced by the call, so it is checked for
				// null afterwards.
				bool bResult = oEndorse.CheckEndorsementStatus(bShowAll, ref dtStatus);
				if (dtStatus != null) 
				{
					// An empty table with flags All loads nothing, while an empty table with flags
					// Reviews still calls the review loader, which can then empty that grid.
					if (dtStatus.Rows.Count > 0 || flags != EndorsementGridFlags.All)
					{
						result = LoadGridWithStyle(dtStatus, true, flags);
					}
				}
				if (!bResult) 
				{
					// Runs after the grids are filled from the table checked against the current
					// state; its result is added to the load result.
					result	+= oEndorse.ProcessNextState(true);
				}
				// Set after any state change, so the box shows the code of the state the
				// endorsement is now in.
				SetControlValueContaining("ebEndorsementProcessState", oEndorse.ProcessState.Code);
			}
			return result;
		}

		/// <summary>
		/// Calls each category loader whose flag matches, passing the show flag saved by ShowGrids.
		/// On a full load, the call order sets the vertical order of the grids, because each loader
		/// that places a grid advances GridTop. The open case grid loads only for users with the
		/// "CDR Code Enforcement" license; for other users its control is removed from gbStatus
		/// whatever the flags are.
		/// </summary>
		private Result	LoadGridWithStyle(DataTable dtStatus, bool bColorTitleBackGround, EndorsementGridFlags flags)
		{
			Result result = Result.Success;
			// The cast needs the struct that ShowGrids saved under m_ShowGrid.
			ShowEndorsementGrid status = (ShowEndorsementGrid)GetStateValue(m_ShowGrid);
			if ((flags == EndorsementGridFlags.Inspections) || (flags == EndorsementGridFlags.All))
			{
				result = LoadInspectionStatusGrid(dtStatus, status.Inspections);
			}
			if ((flags == EndorsementGridFlags.Reviews) || (flags == EndorsementGridFlags.All))
			{
				result = LoadReviewStatusGrid(dtStatus, status.Reviews);
			}
			if ((flags == EndorsementGridFlags.Fees) || (flags == EndorsementGridFlags.All))
			{
				result = LoadFeeStatusGrid(dtStatus, status.Fees);
			}
			if ((flags == EndorsementGridFlags.Conditions) || (flags == EndorsementGridFlags.All))
			{
				result = LoadConditionStatusGrid(dtStatus, status.Conditions);
			}
			if (CurrentUser.HasLicense("CDR Code Enforcement"))
			{
				if ((flags == EndorsementGridFlags.OpenCases) || (flags == EndorsementGridFlags.All))
				{
					result = LoadOpenCaseStatusGrid(dtStatus, status.OpenCases);
				}
			}
			else
			{
				Grid oGrid = (Grid) FindControl("gOpenCaseStatus");
				if (oGrid != null)
				{
					GroupBox gbStatus = (GroupBox) FindControl("gbStatus");
					if (gbStatus != null)
					{
						gbStatus.Controls.Remove(oGrid);
					}
				}
			}
			if ((flags == EndorsementGridFlags.Endorsements) || (flags == EndorsementGridFlags.All))
			{
				result = LoadEndorsementStatusGrid(dtStatus, status.Endorsements);
			}
			if ((flags == EndorsementGridFlags.Miscellaneous) || (flags == EndorsementGridFlags.All))
			{
				result = LoadMiscellaneousStatusGrid(dtStatus, status.Miscellaneous);
			}
			return result;
		}

		/// <summary>
		/// Styles rows of the review grid, addressing them by generated ids "_AUTOKEY_0",
		/// "_AUTOKEY_1" and so on in dtChild's row order, so dtChild must list rows in the grid's
		/// order. Rows with "Y" in item 1 get a background and a row style, and rows whose item 0
		/// is "Failed" turn red. An item status with "Pending" after its first character turns the
		/// gcItemStatus cell red.
		/// </summary>
		public Result DecorateGrid(DataTable dtChild)
		{
			Result r = Result.Success;
			bool bFirst = true;
			Grid grd = (Grid)FindControl("gRevStatus");
			int i = 0;
			if (grd != null)
			{
				string sRow;
				foreach (DataRow dr in dtChild.Rows)
				{
					sRow = "";
					sRow = "_AUTOKEY_"+i.ToString();
					if (sRow!=null && sRow.Length>0)
					{
						if (dr[1].ToString() == "Y")
						{
							if (bFirst)
							{ 
								r = grd.SetRowBackground(sRow, System.Drawing.Color.FromArgb(240, 238, 230));
							}
							// SetRowStyle and the Pending check run only while r is a success, and
							// the last styling result is what the method returns.
							if (r.IsSuccess)
							{
								r = grd.SetRowStyle(sRow, true, false, false);
							}
						}
						else if (dr[0].ToString() == "Failed")
						{
							r = grd.SetRowForeground(sRow, System.Drawing.Color.Red);
						}
						if (r.IsSuccess && dr[3].ToString().IndexOf("Pending") > 0)
						{
							r = grd.SetCellForeground(sRow, "gcItemStatus", System.Drawing.Color.Red);
						}
					}
					// i counts every row, styled or not, so each generated id stays aligned with
					// the row's position in dtChild.
					i++;
				}
			}
			return r;
		}


		/// <summary>
		/// Builds empty master and child tables with the same twelve columns in the order of the
		/// col constants, each name ending in a suffix chosen from StatusType. For example,
		/// "Review" gives R, so the columns include gcStatusR and gcKeyR. The key and process state
		/// key columns are int and the rest are strings. An unrecognised StatusType leaves the
		/// suffix empty. The suffixed names must match the column names used by the sub-grid
		/// builders and the colouring calls.
		/// </summary>
		public Result InitializeDatatable(ref DataTable dtMaster, ref DataTable dtChild, string StatusType)
		{
			string initial = "";
			switch (StatusType)
			{
				case "Review":
					initial = "R";
					break;
				case "Inspection":
					initial = "I";
					break;
				case "Fee":
					initial = "Fee";
					break;
				case "Condition":
					initial = "C";
					break;
				case "Open Case":
					initial = "OC";
					break;
				case m_Endorsement:
					initial = "E";
					break;
				case "Misc":
					initial = "M";
					break;
			}

			Result r = Result.Success;
			DataTable dtTempMaster = new DataTable();
			DataTable dtTempChild = new DataTable();
			dtTempMaster.Columns.Add("gcStatus" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcTitle" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcItemDescription" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcItemStatus" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcType" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcKey" + initial, typeof(int));
			dtTempMaster.Columns.Add("gcDPDesc" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcProcessStateKey" + initial, typeof(int));
			dtTempMaster.Columns.Add("gcAssignedTo" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcDueDate" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcSop" + initial, typeof(string));
			dtTempMaster.Columns.Add("gcItemType" + initial, typeof(string));
			// Copy yields a separate table with the same schema; assigning through ref replaces
			// the tables the caller passed in.
			dtMaster = dtTempMaster.Copy();
			dtTempChild.Columns.Add("gcStatus" + initial, typeof(string));
			dtTempChild.Columns.Add("gcTitle" + initial, typeof(string));
			dtTempChild.Columns.Add("gcItemDescription" + initial, typeof(string));
			dtTempChild.Columns.Add("gcItemStatus" + initial, typeof(string));
			dtTempChild.Columns.Add("gcType" + initial, typeof(string));
			dtTempChild.Columns.Add("gcKey" + initial, typeof(int));
			dtTempChild.Columns.Add("gcDPDesc" + initial, typeof(string));
			dtTempChild.Columns.Add("gcProcessStateKey" + initial, typeof(int));
			dtTempChild.Columns.Add("gcAssignedTo" + initial, typeof(string));
			dtTempChild.Columns.Add("gcDueDate" + initial, typeof(string));
			dtTempChild.Columns.Add("gcSop" + initial, typeof(string));
			dtTempChild.Columns.Add("gcItemType" + initial, typeof(string));
			dtChild = dtTempChild.Copy();
			return r;
		}

		/// <summary>
		/// Returns date unchanged unless it is empty or appears inside the string form of
		/// DateTime.MinValue, in which case it returns an empty string. MinValue is formatted with
		/// the current culture, so a minimum date written in that same culture comes back blank.
		/// </summary>
		private string	IsMinDate(string date)
		{
			string sNull = "";
			string minDate = System.DateTime.MinValue.ToString();
			int dateLength = date.Length;
			if ((dateLength > 0) && (minDate.IndexOf(date) == -1))
				return date;
			else
				return sNull;
		}

		private void SetGridTop(Grid grid)
		{
			// Writes the value from GridTop into the style's Top entry without a unit; reading
			// GridTop also moves the stored top down by m_GridSpacing for the next grid.
			grid.Style["Top"] = GridTop.ToString();
		}
	}
}
