/*
 * Shows and edits the conditions attached to one business license application in a grid named
 * gConditions, and opens child applets to add, change or pick conditions. The license component is
 * registered in the component list under m_Bldg by SetDefaultValues, and InitView or InitViewEx
 * then load it by key; every later handler fetches it from there. Grid client IDs are collected
 * into m_GridNamesList during InitViewEx and InitialLoad and kept in applet state between
 * requests, so GetGridID can map the short grid name to its instance ID. Access rights for add,
 * edit, delete and view are taken from the parent delegate's access path and the license status
 * code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.AccessControl;
using Welririx.Address.Localization;
using Welririx.Address.HousingUtility;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Applet behind LicenseConditionGrid.ascx; it reads its own state and the parent delegate's
    /// properties, so it must run as a contained applet.
    /// </summary>
    public class LicenseConditionGridApplet : ContainedVisualApplet
	{
		/// <summary>
		/// Component-list ID under which the license application component is registered and later
		/// fetched with CompList.GetByID.
		/// </summary>
		const string m_Bldg = "LicenseApplication";
		/// <summary>
		/// Action flags passed through the add/update helpers; GetGridCellData reads AddedRows for
		/// 1 and UpdatedRows for any other value.
		/// </summary>
		const int   m_nActionAdd = 1;
		const int   m_nActionUpd = 2;
        /// <summary>
        /// State key under which m_GridNamesList is saved and restored across requests.
        /// </summary>
        const string m_GridNames    = "GridNames";
        /// <summary>
        /// Client IDs of the grids seen in this applet; GetGridID searches it by suffix, so it must
        /// be filled before any grid lookup.
        /// </summary>
        private ArrayList m_GridNamesList;
		/// <summary>
		/// State key for the flag that tells CheckBeforeAddOrUpdate whether the condition type key
		/// came from the popup.
		/// </summary>
		private string m_KeyFromPopup = "KeyFromPopup";

	    public LicenseConditionGridApplet()
        {
        }

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/LicenseConditionGrid.ascx";
			}
		}

		/// <summary>
		/// Session key scoped to this applet instance, so the popup's source control ID is not
		/// mixed up with that of another open instance.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
                return ((Context)this.VContext).InstanceId + "_SOURCE";
			}
		}
		/// <summary>
		/// This method is called when applet is 1st loaded, it is called after location change
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			// The base result decides whether the license component is registered; the popup flag
			// and grid list are reset regardless.
			Result aResult = base.SetDefaultValues();

			// not from popup 
			SaveStateValue(m_KeyFromPopup, false);
            // A fresh empty list; SaveStateSettings persists it, and later requests get it back
            // through RetrieveStateSettings.
            m_GridNamesList = new ArrayList();
            
			if (aResult.IsSuccess)
			{
				if(CompList != null)
				{
					CompList.Clear();
				}
				// Registers the license application component under m_Bldg; every handler below
				// depends on this ID to find it.
				CompList.Add("Welririx.CDR.BusinessLicense.LicenseApplication", m_Bldg);
			}

			return aResult;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

            // Removes all three state entries this applet writes, so a later load starts without
            // stale grid IDs or flags.
            ClearStateValue(m_GridNames);
			ClearStateValue(m_KeyFromPopup);
			ClearStateValue("ExtCond");
		}
		/// <summary>
		/// Overwright virtual method, If The child Applet need to retive state settings 
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result aResult = base.RetrieveStateSettings();

            // Restores the grid-ID list saved at the end of the previous request; it stays null if
            // nothing was saved.
            m_GridNamesList = (ArrayList) GetStateValue(m_GridNames);
	
			return aResult;
		}
		/// <summary>
		/// Save state value before close 
		/// </summary>
		/// <param name="final"></param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
	
			// Persists the grid-ID list, including IDs added during this request by InitViewEx or
			// InitialLoad.
			SaveStateValue(m_GridNames, m_GridNamesList);
		}

		/// <summary>
		/// This method is called when applet is initiate outside applet without context,
		/// this method is same as DoSearch() without any search result rule
		/// </summary>
		/// <returns></returns>
		public override Result InitView(object key)
		{
			Result aResult = Result.Success;
			if (aResult.IsSuccess && key != null)
			{
				// Only integer keys above 1 load a license; for example key 5 loads license 5,
				// while 0, 1 or a string key skip the load and go straight to the base view.
				if(key is int && (int)key > 1)
				{
					ILicenseApplication aUtility = (ILicenseApplication) CompList.GetByID(m_Bldg);
					aUtility.Clear();
					aUtility.LicenseKey = (int)key;
					aResult = aUtility.LoadByKey();
				}
				// The base call runs after the load, and its result replaces the load result.
				aResult = base.InitView(key);
			}
			
			return aResult;
		}

		/// <summary>
		/// This method is called when applet is initiate based on context or  record section of calling applet
		/// </summary>
		/// <returns></returns>
		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result aResult = Result.Success;

			// Base initialization runs first; nothing else happens if it fails.
			aResult = base.InitViewEx(key, ucc);
			if (aResult.IsSuccess)
			{
				// A non-empty container means the grid is hosted inside a calling applet, which
				// InitialLoad later reads through the ExtCond flag.
				if (ucc.Controls.Count > 0)
				{
					SaveStateValue("ExtCond", true);
					// Only grids that are direct children of the container's top-level controls
					// are recorded; deeper nesting is not searched.
					foreach(Control aControl in ucc.Controls)
					{
						foreach(Control childControl in aControl.Controls)
						{
							if(childControl != null)
							{
								Grid aGrid = childControl as Grid;
								if (aGrid != null && m_GridNamesList != null)
								{
									if( aGrid.ClientID.Length > 0)
									m_GridNamesList.Add(aGrid.ClientID.ToString());
								}
							}
						}//for each
					}//for each
				}
				
				// Same rule as InitView: only integer keys above 1 load the license.
				if(key != null && key is int && (int)key > 1)
				{
                    ILicenseApplication aUtility = (ILicenseApplication)CompList.GetByID(m_Bldg);
					aUtility.Clear();
					aUtility.LicenseKey = (int)key;
					aResult = aUtility.LoadByKey();
				}
			}
			
			return aResult;
		}

		/// <summary>
		/// should override this function to do inital load based on VContext value
		/// default is to do search using iComponent's Search method with Vcontext's data 
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result aResult = base.InitialLoad();
			// The parent applet ID decides below whether access rights come from a review or
			// inspection result screen.
			string sClass = ParentDelegate.AppletID;
            
            Grid aGrid = (Grid)FindControl("gConditions");
            if (aGrid != null)
            {
                // Set by InitViewEx when the grid is hosted in a container; the grid then
                // stretches with the bottom and right edges.
                if (GetStateValue("ExtCond") != null && (bool)GetStateValue("ExtCond"))
                {
                    aGrid.FollowsBottomEdge = true;
                    aGrid.FollowsRightEdge = true;
                }

                // Matching is case-insensitive and by substring, so any parent ID containing
                // either name gets the status-based access rights.
                if (sClass.ToUpper().IndexOf("BLDGINSPECTIONRECORDRESULT") != -1)
                {
                    aResult += SetAccessIdsFromRevType();
                }
                else if(sClass.ToUpper().IndexOf("BLDGREVIEWRECORDRESULT") != -1)
                {
                    aResult += SetAccessIdsFromRevType();
                }

                if (m_GridNamesList != null)
                {
                    // Registers the grid's own client ID so GetGridID can resolve gConditions to
                    // it.
                    if (aGrid.ClientID.Length > 0)
                        m_GridNamesList.Add(aGrid.ClientID.ToString());
                }
            }

			return aResult;
		}

		public override Result OnValidate()
		{
			Result aResult = Result.Success;

			aResult = base.OnValidate();

			return aResult;
		}

		// Check in the BeforeGridAdd or BeforeGridUpdate event
		// validate: 
		// 1. approved only if change code is different in Add mode
		// 2. approved date and approved by fields must be filled when Conditions.Approved field is checked
        bool CheckBeforeAddOrUpdate(ICondition BldgCond, int nAction)
		{
			bool bFound = true;
			Result aResult = Result.Success;

			// validate Approved Date and Approved By should be filled if
			// Approved is not empty
			//
            IConditionType aCondType = (IConditionType)NewComponent("Welririx.CDR.BusinessLicense.ConditionType");
			// A null, empty or single-space approval code is treated as no approval, and the
			// approval block is skipped.
			if((BldgCond.ApprovalCode != null) &&
				(BldgCond.ApprovalCode.Code.Length > 0) && (BldgCond.ApprovalCode.Code.CompareTo(" ") != 0))
			{
				if(nAction ==  m_nActionUpd)
				{
					// it's update mode,
					// validate only when the approval code has been changed.
					// If it's a new record, you don't need to validate
					ICondition aCondition = (ICondition)NewComponent("Welririx.CDR.BusinessLicense.Condition");
					if(aCondition != null)
					{
						aCondition.ConditionKey = BldgCond.ConditionKey;
						aCondition.LoadByKey();
						// The approval counts as changed when the stored code is non-empty and
						// differs, or the stored code is empty and the new one is not; for example
						// stored "" and new "A" stamps a new approval, stored "A" and new "A" does
						// not.
						if(((aCondition.ApprovalCode.Code.Length > 0) && (aCondition.ApprovalCode.Code.CompareTo(BldgCond.ApprovalCode.Code) != 0))
                            || ((aCondition.ApprovalCode.Code.Length == 0) && (BldgCond.ApprovalCode.Code.Length > 0)))
						{
							// fill approve date and time automatically if
							// the admin not to validate this feature
							//
							BldgCond.ApprovedDateTime = ServerApplication.GetDateNow();
							// When the condition type needs supervisor approval, the approver is
							// left as it was instead of being set to the current user.
							if(!BldgCond.ConditionType.IsSupervisorApprovalRequired)
							{
                                BldgCond.ApprovedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
							}
							BldgCond.IsApproved = true;
						}
					}
				} 
				else if(BldgCond.ApprovalCode.Code.Length > 0)
				{
					// it's in add mode
					// initial the approved values for the status
					// 
					BldgCond.ApprovedDateTime = ServerApplication.GetDateNow();
					if(!BldgCond.ConditionType.IsSupervisorApprovalRequired)
					{
                        BldgCond.ApprovedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
					}
						BldgCond.IsApproved = true;
				} 
				
			} 
			// Applied-by and applied time are set only when a condition is created, never on
			// update.
			if(nAction == m_nActionAdd) // add mode
			{
				// initialize applied by value for the status in add mode
                BldgCond.AppliedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
				BldgCond.AppliedDateTime = ServerApplication.GetDateNow();

				BldgCond.IsComputerGenerated = false;
			} // in add mode
			// Reset here and set again below from the condition type, so a failed type lookup
			// leaves it false.
			BldgCond.IsSupervisorRequired = false;
			
			if(aCondType != null)
			{
				// set up the values for BldgCondType to find the bldgcondtype record
				aCondType.LicenseType = BldgCond.License.LicenseType;
				aCondType.Code = BldgCond.ConditionType.Code;
				aResult = aCondType.ValidateConditionType();
				if(aResult.IsSuccess)
				{
					// When the looked-up key differs from the one on the condition: without the
					// popup flag the looked-up key wins; with it, the popup's key is kept and
					// loaded instead.
					if (aCondType.ConditionTypeKey != BldgCond.ConditionType.ConditionTypeKey)
					{	
						bool bFromPopup = (bool)GetStateValue(m_KeyFromPopup);
						if(!bFromPopup)
						{
							BldgCond.ConditionType.ConditionTypeKey = aCondType.ConditionTypeKey;	
							SaveStateValue(m_KeyFromPopup, false);
						}
						else
						{
							aCondType.ConditionTypeKey = BldgCond.ConditionType.ConditionTypeKey;	
						}	
					}
					aResult = aCondType.LoadByKey();
					// Only a load result whose code is not 100 copies the supervisor flag onto the
					// condition.
					if(aResult.Code != 100)
					{
						// set flag for bldgcond
						BldgCond.IsSupervisorRequired = aCondType.IsSupervisorApprovalRequired;
					}
				} 
				else if(aResult.IsNoDataFound) // can't found record
				{
					base.OpenMessageBox("Condition Type is not defined for the specified Application Type");
					bFound = false;
				}
			}

			return bFound;
		}
        // adding and updating condition are not stored procedure
		Result DoAddOrUpdateCondition(int nAction)
		{
			Result aResult = Result.Success;

            IConditionType aCondType = (IConditionType)NewComponent("Welririx.CDR.BusinessLicense.ConditionType");
            ICondition aCondition    = (ICondition)NewComponent("Welririx.CDR.BusinessLicense.Condition");
			string sBlockID			 = "gConditions";
            ILicenseApplication aLicense  = (ILicenseApplication)CompList.GetByID(m_Bldg);

			if(aLicense != null)
			{
				string sValue = GetGridCellData("ConditionType.ConditionTypeKey", sBlockID, nAction);
				Type type = typeof(Int32);
				System.ComponentModel.TypeConverter tc = System.ComponentModel.TypeDescriptor.GetConverter(type);
				// The condition type key is read from the grid row as text and converted to an int
				// before it is bound.
				int nConditionTypenKey = (int) tc.ConvertFromString(sValue);

				if(nAction == m_nActionUpd)
				{
					// bind key value to comp
					string sActID = GetGridCellData("ConditionKey", sBlockID, nAction);
					type = typeof(Int32);
					tc = System.ComponentModel.TypeDescriptor.GetConverter(type);
					aCondition.ConditionKey = (int) tc.ConvertFromString(sActID);
					// Update mode starts from the stored record, so fields not read from the grid
					// keep their saved values.
					aCondition.LoadByKey();
				} 
				else // m_nActionAdd
				{
					aCondition.License  = aLicense;
				}
				
				// bind value to component only for key
                aCondition.ConditionType.Code = GetGridCellData("ConditionType.Code", sBlockID, nAction);
                aCondition.ConditionType.ConditionTypeKey = nConditionTypenKey;
                aCondition.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code", sBlockID, nAction);
				// Approval and applied dates, people and the supervisor flag are read from the
				// grid only when updating.
				if(nAction == m_nActionUpd)
				{
                    string sTime = GetGridCellData("ApprovedDateTime", sBlockID, nAction);
					try
					{
						type  = typeof(System.DateTime);
						tc  = System.ComponentModel.TypeDescriptor.GetConverter(type);
                        aCondition.ApprovedDateTime = (DateTime)tc.ConvertFromString(sTime);
					}
					catch(Exception e)
					{
						aResult = new Result(1004, ResultSeverity.ERROR, e.ToString());
					}
					if(aResult.IsSuccess)
					{
                        aCondition.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", sBlockID, nAction);
                        aCondition.AppliedBy.EmployeeID = GetGridCellData("AppliedBy.EmployeeID", sBlockID, nAction);
					}
					if(aResult.IsSuccess)
					{
                        string sAppliedTime = GetGridCellData("AppliedDateTime", sBlockID, nAction);
						try
						{
							type  = typeof(System.DateTime);
							tc  = System.ComponentModel.TypeDescriptor.GetConverter(type);
                            aCondition.AppliedDateTime = (DateTime)tc.ConvertFromString(sAppliedTime);
						}
						catch(Exception e)
						{
							aResult = new Result(1004, ResultSeverity.ERROR, e.ToString());
						}                        
					}
					string sSupReq = GetGridCellData("IsSupervisorRequired", sBlockID, nAction);
                    // Only the exact text "Y" means supervisor required; any other value,
                    // including empty, gives false.
                    aCondition.IsSupervisorRequired =  (sSupReq.ToString() == "Y") ? true : false;
				}

				if(aResult.IsSuccess)
				{
                    aCondition.AssignedTo.EmployeeID       = GetGridCellData("AssignedTo.EmployeeID", sBlockID, nAction);
				}
				if(aResult.IsSuccess)
				{
                    aCondition.Comments   = GetGridCellData("Comments", sBlockID, nAction);
				}
				if(nAction == m_nActionUpd)
				{
                    string sConditionKey = GetGridCellData("ConditionKey", sBlockID, nAction);
					type  = typeof(System.Int32);
					tc  = System.ComponentModel.TypeDescriptor.GetConverter(type);
                    aCondition.ConditionKey = (int)tc.ConvertFromString(sConditionKey);
                    // The save runs only if every earlier conversion succeeded.
                    if(aResult.IsSuccess)
                        aResult = aLicense.UpdateCondition(aCondition);
				}
				else if(aResult.IsSuccess) // m_nActionAdd
				{
                    aResult = aLicense.AddCondition(aCondition);
				}

				// call memory resolve for fresh grid to reflect new values
				if(aLicense.LicenseKey > 1)
				{
					// fresh grid block
					string sInstanceID = GetGridID(sBlockID);
					GridState aState = (GridState)base.GetControlValue(sInstanceID);
					if(aState != null)
					{
						aState.Refresh(true);
					}
					aLicense.LoadByKey();
				}
			} // Bldg not null

			return aResult;
		}

		/// This method call  Lic ConditionApplet to AddCondition
		// 
		///
		/// <returns></returns>
		public Result OnConditionAdd()
		{
			Result aResult = Result.Success;

			try
			{
				ILicenseApplication aLicense  = (ILicenseApplication)CompList.GetByID(m_Bldg);
				if(aLicense != null)
				{
					aResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionApplet",
                               new EventDelegate(LoadCondition),
                               1, aLicense.LicenseKey, "Add");
				}
			}
			catch(Exception e)
			{
				base.OpenErrorBox(e);
			}

			return aResult;
		}

		/// <summary>
		/// Callback from the condition child applet; the keys it passes are ignored and the whole
		/// condition list is reloaded.
		/// </summary>
		public Result LoadCondition(params object[] keys)
		{
			Result aResult = Result.Success;

			// get the block id written at the designer
			string sBlockID = "gConditions";
			// for fresh grid block, get state object
			GridState aState = (GridState)base.GetControlValueContaining(sBlockID);
			if(aState != null)
			{
                ILicenseApplication aLicense  = (ILicenseApplication)CompList.GetByID(m_Bldg);
                // Reloading the conditions before the refresh is what lets the grid show rows
                // changed by the child applet.
                aLicense.Conditions.Load();
				aState.Refresh(true);
			}


 			return aResult;
		}

		/// <summary>
		/// Opens the condition child applet in update mode for the given condition key, with
		/// LoadCondition as the return callback.
		/// </summary>
		public Result OnConditionChange(object key)
		{
            Result aResult = Result.Success;

            try
            {
                ILicenseApplication aLicense = (ILicenseApplication)CompList.GetByID(m_Bldg);
                if (aLicense != null)
                {
                    aResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionApplet",
                       new EventDelegate(LoadCondition),
                       key, aLicense.LicenseKey, "Update");
                }
            }
            catch (Exception e)
            {
                base.OpenErrorBox(e);
            }

            return aResult;

		}

		/// <summary>
		/// Deletes the condition marked for deletion in gConditions, then refreshes the grid and
		/// reloads the license.
		/// </summary>
		public Result OnConditionDelete()
		{
			Result aResult = Result.Success;
            ICondition aCondition = (ICondition)NewComponent("Welririx.CDR.BusinessLicense.Condition");

            ILicenseApplication aLicense  = (ILicenseApplication)CompList.GetByID(m_Bldg);
			
			string sBlockID	= GetGridID("gConditions");
			if (sBlockID != null)
			{
				object value;
				value = GetControlValue(sBlockID);
				if(value is GridState)
				{
					GridState gridBldg = (GridState)value;
					ArrayList listDel = gridBldg.DeletedKeys;
					
					// Only a single deleted row is handled; with zero or several deleted keys
					// nothing is deleted, though the refresh below still runs.
					if(listDel.Count == 1) // only single record
					{
						// bind value to comp only for key
						string sActID = listDel[0].ToString();
						Type type  = typeof(System.Int32);
						System.ComponentModel.TypeConverter  tc  = System.ComponentModel.TypeDescriptor.GetConverter(type);
                        try
                        {
                            aCondition.ConditionKey = (int)tc.ConvertFromString(sActID);
                        }
                        catch (Exception e)
                        {
                            aResult = new Result(1004, ResultSeverity.ERROR, e.ToString());
                        }
                        // Keys of 1 or less are not deleted, the same limit used for license keys
                        // elsewhere.
                        if (aResult.IsSuccess && aCondition.ConditionKey > 1)
                        {
                            aResult = aLicense.DeleteCondition(aCondition);
                        }
					}
					// call memory resolve for fresh grid to reflect new values
					if(aLicense != null && aLicense.LicenseKey > 1)
					{
						// fresh grid block
						GridState aState = (GridState)base.GetControlValue(sBlockID);
						if(aState != null)
						{
							aState.Refresh(true);
						}
						aLicense.LoadByKey();
					}
				}
			}

			return aResult;
		}

		/// <summary>
		/// Opens the condition type picker filtered by the license's type and records which control
		/// started it, so PopupClosed can write the choice back.
		/// </summary>
		public Result LicConditionTypePopup()
		{
			Result aResult = Result.Success;
			object[] arrTempKeys = new object[2];
			// The picker gets two arguments: the access-check flag and the license type key, which
			// stays null if no license component is found.
			arrTempKeys[0] = true; // skip access rights checking
            ILicenseApplication aLicAppl = (ILicenseApplication)CompList.GetByID(m_Bldg);
			if (aLicAppl != null)
			{	
				// Loads the license on demand so its license type is available to pass to the
				// popup.
				if ( !aLicAppl.IsLoaded )
				{
					aLicAppl.LoadByKey();
				}
				arrTempKeys[1] = aLicAppl.LicenseType.LicenseTypeKey;
			}

			// The source control ID is kept in session because the popup returns through a
			// separate callback.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			aResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionTypePopupApplet", new EventDelegate(PopupClosed), arrTempKeys);
			return aResult;
		}

		/// <summary>
		/// Callback from the condition type picker: copies the chosen type key into the grid's
		/// editor row and writes the selected key into the control that opened the popup.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{

			GridState gridCondType = FindGridState("gConditions");
			
			// Runs only when the popup returned a grid state and a source ID was recorded;
			// otherwise it does nothing and returns success.
			if (info != null && info.Length > 0 && info[0] is GridState
				&& VContext.Session[SessionPopupSource] != null)
			{
				string key = (string)VContext.Session[SessionPopupSource];
				// The session entry is removed at once, so a second callback without a new popup
				// call writes nothing back.
				VContext.Session.Remove(SessionPopupSource);

				GridState aPopupGrid = info[0] as GridState;
			
				if(aPopupGrid != null && aPopupGrid.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow aRow in aPopupGrid.SelectedRows)
					{
						foreach (GridState.GridCell aCell in aRow.Cells)
						{
							// Looks for the cell bound to the condition type key in each selected
							// row.
							if (aCell.Column.ID != null && aCell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)
							{
								int nKey = int.Parse(aCell.Value.ToString());
								if(nKey > 1)
								{
									if (gridCondType != null)
									{
										// Writes the key into column index 10 of the editor
										// record; the break only leaves the cell loop, so with
										// several selected rows the last one holding a key above 1
										// wins.
										gridCondType.SetCellValue("_EDITOR_RECORD_", gridCondType.Columns[10], nKey);
									}
									break;
								}
							}
						}// for each
					}
				}

				// The selected key is converted to a string and set on the control whose ID was
				// stored in session.
				if (aPopupGrid.SelectedKey != null)
				{
					return base.SetControlValue(key, Converter.CastToString(aPopupGrid.SelectedKey));
				}
			}
	

			return Result.Success;
		}

		/// <summary>
		/// Get a particular cell value from a grid
		/// </summary>
		/// <param name="sBind">wanted bind value</param>
		/// <param name="sGridName">wanted grid block</param>
		/// <returns></returns>
		string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			string result = "";
			string sFormInstID = "";
			if ( (sGridName != null) && (sGridName.Length > 0) )
			{
                sFormInstID = GetGridID(sGridName);
                if (sFormInstID != null)
				{
					GridState addState = base.GetControlValue(sFormInstID) as GridState;
					if(addState != null)
					{
						GridState.GridRowCollection cellRows = null;
						if(nActionFlag == m_nActionAdd)
						{
							cellRows = addState.AddedRows;
						}
						else
						{
							cellRows = addState.UpdatedRows;
						}
						if (cellRows.Count == 1) 
						{ // only single record
							foreach(GridState.GridCell cell in cellRows[0].Cells)
							{
								// for each record
								if(cell.Column.ID != null && cell.Column.Bind.CompareTo(sBind) == 0)
								{
									// The first column with a non-null ID and a matching bind
									// wins.
									result = cell.Value.ToString();
									break;
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Maps a short grid name to its full client ID by suffix match; for example gConditions
		/// finds p1_gConditions.
		/// </summary>
		string GetGridID(string sGridID)
		{
			string sInstID = "";
			// If no entry matches, the last entry checked is returned, and an empty list gives an
			// empty string.
			foreach (var v in m_GridNamesList)
			{
				sInstID = (string)v;
				if (sInstID.EndsWith(sGridID))
				{
					break;
				}
			}
			return sInstID;
		}

        /// <summary>
        /// Scans all control values for a key equal to the grid name or containing "_" plus it, and
        /// returns the first value whose type is GridState, or null.
        /// </summary>
        GridState FindGridState(string sGridID)
        {
            //check control value keys that contains the grid name
            string sGridIDValue = "_" + sGridID;
            var enumerator = VContext.ControlValues.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Key.ToString() == sGridID || enumerator.Key.ToString().IndexOf(sGridIDValue) != -1)
                {
                    //find if the grid name 1st
                    if (enumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)enumerator.Value;
                    }
                }
            }
            return null;
        }

		/// <summary>
		/// Sets add, edit, delete and view rights on the gConditions grid from the parent's access
		/// path and type, each right also tied to the license status code.
		/// </summary>
		Result SetAccessIdsFromRevType()
		{
			Result aResult = Result.Success;

            if (ParentDelegate != null)
            {
                string sPath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
                string sClass = (string)GetDelegateProperty(ParentDelegate, "AccessType");
                string sCondAppRight = "";
                string sCondArgument = "";
                if (sPath != null && sClass != null)
                {
                    Grid gCond = (Grid)FindControl(GetDecoratedName("gConditions"));
                    if (gCond != null)
                    {
                        // For RecordReviewResult with path P, the add check uses P + "View
                        // Conditions/View Conditions/Add" with an argument ending "Add/Status/"
                        // plus the status code; any other access type leaves both prefixes empty.
                        switch (sClass)
                        {
                            case "RecordReviewResult":
                                sCondAppRight = sPath + "View Conditions/View Conditions/";
                                sCondArgument = "CDR/Business License/Status Codes/Review/Record Review Results/View Conditions/View Conditions/";
                                break;
                            case "RecordInspectionResult":
                                sCondAppRight = sPath + "View Conditions/View Conditions/";
                                sCondArgument = "CDR/Business License/Status Codes/Inspection/Record Inspection Results/View Conditions/View Conditions/";
                                break;
                        }
                        ILicenseApplication aLicAppl = (ILicenseApplication)CompList.GetByID(m_Bldg);
                        if (aLicAppl != null)
                        {
                            gCond.CanAdd    = CurrentUser.HaveAccRight(sCondAppRight + "Add", sCondArgument + "Add/Status/" + aLicAppl.BusinessLicenseStatus.Code);
                            gCond.CanEdit   = CurrentUser.HaveAccRight(sCondAppRight + "Update", sCondArgument + "Update/Status/" + aLicAppl.BusinessLicenseStatus.Code);
                            gCond.CanDelete = CurrentUser.HaveAccRight(sCondAppRight + "Delete", sCondArgument + "Delete/Status/" + aLicAppl.BusinessLicenseStatus.Code);
                            // Visibility of the grid itself depends on the view right, and its
                            // result is folded into the returned result.
                            aResult += base.ShowControl(GetDecoratedName("gConditions"), CurrentUser.HaveAccRight(sCondAppRight + "View Conditions", sCondArgument + "View/Status/" + aLicAppl.BusinessLicenseStatus.Code));
                        }
                    }
                }
            }
			return aResult;
		}

        /// <summary>
        /// Applies the same status-based rights as SetAccessIdsFromRevType, but on the grid's state
        /// object and on the outer wrapper control, after the primary component loads.
        /// </summary>
        protected override Result LoadPrimaryComponent()
        {
            Result aResult = base.LoadPrimaryComponent();
            if (ParentDelegate != null)
            {
                string sPath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
                string sClass = (string)GetDelegateProperty(ParentDelegate, "AccessType");
                string sCondAppRight = "";
                string sCondArgument = "";
                if (sPath != null && sClass != null)
                {
                    // Rights are set on the stored grid state here, while SetAccessIdsFromRevType
                    // sets them on the grid control.
                    GridState gCond = (GridState)GetControlValueContaining("gConditions");
                    if (gCond != null)
                    {
                        switch (sClass)
                        {
                            case "RecordReviewResult":
                                sCondAppRight = sPath + "View Conditions/View Conditions/";
                                sCondArgument = "CDR/Business License/Status Codes/Review/Record Review Results/View Conditions/View Conditions/";
                                break;
                            case "RecordInspectionResult":
                                sCondAppRight = sPath + "View Conditions/View Conditions/";
                                sCondArgument = "CDR/Business License/Status Codes/Inspection/Record Inspection Results/View Conditions/View Conditions/";
                                break;
                        }
                        ILicenseApplication aLicAppl = (ILicenseApplication)CompList.GetByID(m_Bldg);
                        if (aLicAppl != null)
                        {
                            gCond.CanAdd    = CurrentUser.HaveAccRight(sCondAppRight + "Add", sCondArgument + "Add/Status/" + aLicAppl.BusinessLicenseStatus.Code);
                            gCond.CanEdit   = CurrentUser.HaveAccRight(sCondAppRight + "Update", sCondArgument + "Update/Status/" + aLicAppl.BusinessLicenseStatus.Code);
                            gCond.CanDelete = CurrentUser.HaveAccRight(sCondAppRight + "Delete", sCondArgument + "Delete/Status/" + aLicAppl.BusinessLicenseStatus.Code);
                            // Shows or hides the "_Outer" wrapper around the grid rather than the
                            // grid control itself.
                            aResult += base.ShowControl(GetDecoratedName("gConditions") + "_Outer", CurrentUser.HaveAccRight(sCondAppRight + "View Conditions", sCondArgument + "View/Status/" + aLicAppl.BusinessLicenseStatus.Code));
                        }
                    }
                }
            }
            return aResult;
        }
	}
}
