/*
 * Runs the license condition edit screen and its supervisor approval popup from a single applet.
 * The InitView overloads save the mode and keys as state values, put a Condition and a
 * LicenseApplication into CompList under fixed IDs, load them and open either
 * LicenseCondition.aspx or LicenseConditionSupervisor.aspx. InitialLoad fills the edit controls,
 * and OnConditionSave saves directly or, when the condition type needs a supervisor, calls this
 * applet again as a child so OnConditionSuperSave can check a supervisor login and save. The
 * "CurrentMode", "LicenseKey" and "ViewPage" state values must be saved before InitialLoad and the
 * save methods read them.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.SearchEngine;
using Welririx.Core.Printing;
using Welririx.Core.Printing.Cde;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.Transactions;



namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Key values of 1 or less are treated as "no record" throughout: condition, endorsement and
	/// condition type keys are tested with &gt; 1.
	/// </summary>
	public class LicenseConditionApplet : InfoViewerApplet
	{

		#region Constructors

		public LicenseConditionApplet()	: base() { }


		#endregion

		#region Protected Instance Properties

		/// <summary>
		/// Page opened by the Data-view InitView overloads.
		/// </summary>
		protected override string PageUrl
		{
			get { return PagePath + "/LicenseCondition.aspx"; }
		}


		/// <summary>
		/// Gets the name of the Session To be Used in Popup Cases
		/// </summary>
		protected string SessionPopupSource
		{
			// Session key built from the instance ID, so each applet instance keeps its own popup
			// source value; CleanUpStateSettings removes it.
			get{ return VContext.InstanceId + "_SOURCE"; }
		}		

		#endregion

		/// <summary>
		/// IDs under which the components are stored in CompList; every method that fetches a
		/// component uses these.
		/// </summary>
		private const string m_Condition        = "Condition";
		private	const string m_APPL				= "LicenseApplication";
		private const string m_SupervisorApproval = "SupervisorApproval";
		private	const string m_PageNav		    = "PageNav";
		/// <summary>
		/// Information result codes that OnConditionSave returns when nothing was saved, so
		/// OnConditionSaveClose knows not to close the window.
		/// </summary>
		private const int SUPERVISOR_REQUIRED   = 100;
		private const int RESULTID_INVALIDPAGECTRL   = 200;

		/// <summary>
		/// The method should be called from the parent applet in finder mode
		/// the grid information can be fully qualified eg ComponentName.ControlName
		/// </summary>
		public override Result InitInfoViewer(object key, string componentName)
		{
			// Remembers the zoom grid only when the request has a source ID and the control value
			// found for "gConditions" is a GridState; otherwise the init key and zoom column are
			// cleared. An empty LastZoomColumn falls back to the grid's primary column.
			SaveStateValue("InfoViewerInitVal", key);
			SaveStateValue("InfoViewerComponentName", componentName);

			GridState grid = (GridState)GetControlValueContaining("gConditions");
			if ((VContext.SourceID != null)
				&& (VContext.SourceID.Length > 0))
			{
				string gridName = grid.ID;

				// Check the names -
				if ((VContext.ControlValues[gridName] == null)
					|| !(VContext.ControlValues[gridName] is GridState))
				{
					SaveStateValue("InfoViewerInitVal", null);
					SaveStateValue("LastZoomColumn", null);
				}
				else
				{
					SaveStateValue("InfoViewerGridName", gridName);
					if ((grid.LastZoomColumn == null)
						|| (grid.LastZoomColumn == ""))
					{
						SaveStateValue("LastZoomColumn", grid.PrimaryColumn);
					}
					else
					{
						SaveStateValue("LastZoomColumn", grid.LastZoomColumn);
					}
				}
			}
			else
			{
				SaveStateValue("InfoViewerInitVal", null);
				SaveStateValue("LastZoomColumn", null);
			}
			return Result.Success;
		}


		/// <summary>
		/// Supervisor-view entry, with arguments that match the CallChildApplet call in
		/// OnConditionSave. "Supervisor" makes InitialLoad skip control filling, and the passed
		/// condition and license go into CompList under the same IDs that OnConditionSuperSave
		/// reads.
		/// </summary>
		public Result InitView(ICondition oConditionValues, ILicenseApplication oLicense, string EditMode)
		{
			Result result = Result.Success;

			SaveStateValue("ViewPage", "Supervisor");
			SaveStateValue("CurrentMode", EditMode);
			CompList.Add(oConditionValues, m_Condition);
			CompList.Add(oLicense, m_APPL);

			result = OpenModalWindow(PagePath + "/LicenseConditionSupervisor.aspx", 400, 166, "Supervisor Approval");

			return result;
		}

		/// <summary>
		/// License-level entry. Original approval values start empty, fresh components are created,
		/// the condition is loaded only for mode "Update" with a key above 1, and the 700x636
		/// window opens only if the license loads. Any exception, such as a key that is not an int,
		/// is shown in an error box and the current result is returned.
		/// </summary>
		public Result InitView(object objKey, object objLicKey, object objMode)
		{
			Result result = Result.Success;
			try
			{
				SaveStateValue("CurrentMode", objMode);
				SaveStateValue("LicenseKey", objLicKey);


				SaveStateValue("InitialCondKey", objKey);
				SaveStateValue("OrigApprCode", "");
				SaveStateValue("OrigApprBy", "");
				SaveStateValue("ViewPage", "Data");
				result = InitInfoViewer(objKey, m_Condition);

				int level = (int)objKey;
				string addUpdate = "";
				addUpdate = objMode.ToString();

                ICondition condition = (ICondition)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Condition", null, CurrentUser);
				ILicenseApplication lic = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, CurrentUser);
				if (lic != null)
				{
					CompList.Add(lic, m_APPL);
				}
				if (condition != null)
				{
					CompList.Add(condition, m_Condition);
				}


				if (level > 1 && addUpdate == "Update")
				{
					condition.ConditionKey = level;
					result = condition.LoadByKey();
				}

				lic.LicenseKey = (int)objLicKey;
				result = lic.LoadByKey();

				if (result.IsSuccess == true)
				{
					result = OpenWindow (this.PageUrl, 700,636);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Endorsement entry: reuses the components already in CompList instead of creating new
		/// ones and stores the endorsement key. Each load runs only if the previous step succeeded,
		/// and the page opens as a modal window.
		/// </summary>
		public Result InitView(object objCondKey, object objEndrKey, object objLicKey, object objMode)
		{
			Result result = Result.Success;

			SaveStateValue("CurrentMode", objMode);
			SaveStateValue("LicenseKey", objLicKey);

			SaveStateValue("InitialCondKey", objCondKey);
			SaveStateValue("EndorsementKey", objEndrKey);
			SaveStateValue("OrigApprCode", "");
			SaveStateValue("OrigApprBy", "");
			SaveStateValue("ViewPage", "Data");
			result = InitInfoViewer(objCondKey, m_Condition);

			int level = (int)objCondKey;
			string addUpdate = "";
			addUpdate = objMode.ToString();

			ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
			
			
			if (level > 1 && addUpdate == "Update")
			{
				ICondition condition = (ICondition)CompList.GetByID(m_Condition);
				condition.ConditionKey = level;
				result = condition.LoadByKey();
			}

			if (result.IsSuccess)
			{
				lic.LicenseKey = (int)objLicKey;
				result = lic.LoadByKey();
			}

			if (result.IsSuccess)
			{
				result = OpenModalWindow (this.PageUrl, 700,636, m_Condition);
			}

			return result;
		}




		/// <summary>
		/// On the Supervisor view it returns at once. In Add mode the Previous, Next and
		/// Save-and-Close buttons are hidden. On the Data view in Update mode with a key above 1,
		/// the condition is loaded again into a new component and copied into the controls.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				string currMode = (string)GetStateValue("CurrentMode");
				string origApprCode = (string)GetStateValue("OrigApprCode");
				string currPage = (string)GetStateValue("ViewPage");
				string origApprBy = (string)GetStateValue("OrigApprBy");

				if (currPage.CompareTo("Supervisor") == 0)
				{
					return result;
				}

				if (currMode == "Add")
				{
					Welririx.UI.Web.Controls.Button btnPrev = (Welririx.UI.Web.Controls.Button)FindControl("btPrev");
					if (btnPrev != null)
					{
						btnPrev.Visible = false;
					}

					Welririx.UI.Web.Controls.Button btnNext = (Welririx.UI.Web.Controls.Button)FindControl("btNext");
					if (btnNext != null)
					{
						btnNext.Visible = false;
					}

					Welririx.UI.Web.Controls.Button btnSaveClose = (Welririx.UI.Web.Controls.Button)FindControl("btSaveClose");
					if (btnSaveClose != null)
					{
						btnSaveClose.Visible = false;
					}
				}

				if (currPage.CompareTo("Data") == 0)
				{
					result = base.InitialLoad();
					int ckey = (int)GetStateValue("InitialCondKey");
					if (currMode == "Update")
					{
						if (ckey > 1)
						{
							ICondition condition = (ICondition)this.NewComponent("Welririx.CDR.BusinessLicense.Condition");
							if (condition != null)
							{
								condition.ConditionKey = ckey;
								result = condition.LoadByKey();
								if (result.IsSuccess)
								{

									SetControlValue("ebConditionType", condition.ConditionType.Code);
									SetControlValue("ebApproval", condition.ApprovalCode.Code);
									SetControlValue("ebApprovedBy", condition.ApprovedBy.EmployeeID);
									SetControlValue("ebAssignedTo", condition.AssignedTo.EmployeeID);
									SetControlValue("HTMLComments2", condition.Comments);
									// The stored code and approver are the baseline that
									// OnConditionSave compares against to tell whether the
									// approval code changed.
									SaveStateValue("OrigApprCode", condition.ApprovalCode.Code);
									SaveStateValue("OrigApprBy", condition.ApprovedBy.EmployeeID);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}

		/// <summary>
		/// Builds the popup arguments: [0] is always true so only application-level codes are
		/// listed, [1] is the license type key (the license is loaded first if needed) and [2] is
		/// true only when EndorsementKey is above 1.
		/// </summary>
		public Result LicConditionTypePopup()
		{
			Result result = Result.Success;
            object[] vals = new object[3];

			Boolean bApplLevel = true;
			vals[0] = bApplLevel;

			// Just Get Application Level Codes Always
            ILicenseApplication applic = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (applic != null)
			{
				if (!applic.IsLoaded)
				{
					applic.LoadByKey();
				}
				vals[1] = applic.LicenseType.LicenseTypeKey;
			}

			Boolean bIsEndrsmnt = false;											
			vals[2] = bIsEndrsmnt;
			
			if (GetStateValue("EndorsementKey") != null)
			{
				if ((int)GetStateValue("EndorsementKey") > 1)
				{
					bIsEndrsmnt = true;
					vals[2] = bIsEndrsmnt;
				}
			}

			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionTypePopupApplet",new EventDelegate(ConditionPopupClosed), vals);

			return result;
		}

		/// <summary>
		/// Returns SUPERVISOR_REQUIRED or RESULTID_INVALIDPAGECTRL when nothing is saved. In Add
		/// mode it closes the window after a successful save; in Update mode it marks the page
		/// clean.
		/// </summary>
		public Result OnConditionSave()
		{
			Result result = Result.Success;
			Boolean pSave = false;
            int itemp = 0;
            ICondition condition = (ICondition)CompList.GetByID(m_Condition);
            ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (GetStateValue("EndorsementKey") != null)
			{
				itemp = (int) GetStateValue("EndorsementKey");
			}


			if (condition != null)
			{
				// A type key of 1 or less means only the typed code is known, so the code is
				// matched case-insensitively against the license type's condition types. The first
				// match replaces the type; with no match the type stays as it is.
				if (condition.ConditionType.ConditionTypeKey <= 1)
				{
					IConditionTypeCollection lctypes = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.ConditionTypeCollection", null, CurrentUser);
					if (lctypes != null)
					{
						lctypes.LicenseType = lic.LicenseType.LicenseTypeKey;
						lctypes.Load();
						foreach (IConditionType lctype in lctypes)
						{
							if (lctype.Code.ToUpper().CompareTo(condition.ConditionType.Code.ToUpper()) == 0)
							{
								condition.ConditionType = lctype;
								break;
							}
						}
					}
				}

				if  (ValidatePageControls())
				{
					// Together with the next test, this rejects the type when exactly one of these
					// holds: the type is for endorsements, or EndorsementKey is above 1. For
					// example, an endorsement type on a license condition fails, while an
					// endorsement type under endorsement 5 passes both tests.
					if (!condition.ConditionType.AddOnProcessState.IsUsedForEndorsement || itemp <= 1)
					{
						if (condition.ConditionType.AddOnProcessState.IsUsedForEndorsement|| itemp > 1)
						{
							string errmsg = "";
							// Falls back to fixed text when the local string is not found.
							Result strResult = LoadLocalString(ref errmsg, "InvalidCondType");
							if (strResult.IsNoDataFound)
							{
								errmsg = "Invalid Condition Type";
							}
									
							result = SetValidationMessage("ebConditionType", errmsg);
							return result;
						}
					}				

					string currMode = (string)GetStateValue("CurrentMode");
					string origApprCode = (string)GetStateValue("OrigApprCode");
					int iLicKey = (int)GetStateValue("LicenseKey");
					DateTime currentDT = new DateTime(1,1,1);

                    condition.License.LicenseKey = iLicKey;
					if (result.IsSuccess)
					{
						pSave = true;
						// Do we need to force the Supervisor Signature?????
						if (condition.ConditionType.IsSupervisorApprovalRequired)
						{
							bool bValid = false;
							if (condition.IsApproved)
							{
								if (condition.ApprovalCode.Code.Length == 0
									|| condition.ApprovalCode.Code.CompareTo(" ") == 0)
								{
									bValid = true;
								}
								else if (origApprCode.CompareTo(condition.ApprovalCode.Code) != 0)
								{
									bValid = true;
								}
							}
							else
							{
								if (condition.ApprovalCode.Code.Length > 0
									&& condition.ApprovalCode.Code.CompareTo(" ") != 0)
								{
									bValid = true;
								}
								else
								{
									condition.ApprovedDateTime = System.DateTime.MinValue;
									condition.ApprovedBy.EmployeeID = "";
									condition.IsApproved = false;
								}
							}
							if (bValid)
							{

								condition.ApprovedBy.EmployeeID = "";
								// The save is handed off: pSave becomes false and
								// SUPERVISOR_REQUIRED is returned, so the record is written by
								// OnConditionSuperSave in the child applet.
								result = CallChildApplet( "Welririx.CDR.BusinessLicense.LicenseConditionApplet" ,new EventDelegate(SupervisorDelegate), condition, lic, currMode);
								if (result.IsSuccess)
								{
									result = new Result(SUPERVISOR_REQUIRED, ResultSeverity.Information, "");
								}
								pSave = false;
							}
						}
						else if (condition.ApprovalCode.Code.Length == 0
									|| condition.ApprovalCode.Code.CompareTo(" ") == 0)
						{
                            condition.ApprovedDateTime = System.DateTime.MinValue;
                            condition.ApprovedBy.EmployeeID = "";
                            condition.IsApproved = false;
						}

						if (pSave)
						{
							if (currMode == "Add")
							{
								// An endorsement condition is linked through EndorsementActivity,
								// and the results are combined with +=. A component that cannot be
								// created adds an error result.
								if (itemp > 1)
								{
                                    IEndorsementActivity endrAct = (IEndorsementActivity)NewComponent("Welririx.CDR.BusinessLicense.EndorsementActivity", CurrentUser);

									if (endrAct != null)
									{
										endrAct.Endorsement.EndorsementKey = itemp;
										if (!endrAct.Endorsement.IsLoaded)
										{
											result += endrAct.LoadByKey();
										}
										if (result.IsSuccess)
										{
											result += endrAct.AddEndorsementActivity(lic,condition);
										}
									}
									else
									{
										result += new Result(4477999, ResultSeverity.Error, "Failed to add endorsement condition link");
									}
								}
								else
								{
									result = lic.AddCondition(condition);
								}
								if (result.IsSuccess)
								{
									result = OnCloseCondition();
								}
							}
							else
							{
								if (itemp > 1)
								{
									// ENDORSEMENTS
									result = lic.UpdateConditionWithNoNextState(condition);
									if (result.IsSuccess)
									{
										IEndorsement ebase = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement");
										if (ebase != null)
										{
											Result eresult = Result.Success;

											ebase.EndorsementKey = itemp;
											eresult = ebase.LoadByKey();
											if (eresult.IsSuccess)
											{
												eresult = ebase.ProcessNextState();
												if (!eresult.IsSuccess && eresult.Code != Endorsement.NoNextState)
												{
													result += eresult;
												}
											}
											else
											{
												result += eresult;
											}
										}
									}
								}
								else
								{
									result = lic.UpdateCondition(condition);
								}
								// Set whatever the update result was.
								this.IsClean = true;
							}
						}
					}
				}
				else
				{
					// Nothing is saved when page validation fails.
					result = new Result(RESULTID_INVALIDPAGECTRL, ResultSeverity.Information, "");
				}
			}
			return result;
		}

		/// <summary>
		/// Closes only after a successful save whose result is not one of the two information codes
		/// that mean nothing was saved. This clears CompList before closing.
		/// </summary>
		public Result OnConditionSaveClose()
		{
			Result result = Result.Success;

			result = OnConditionSave();

			if (result.IsSuccess)
			{
				if (result.Severity != ResultSeverity.Information
					|| (result.Code != SUPERVISOR_REQUIRED
					&& result.Code!= RESULTID_INVALIDPAGECTRL))
				{
					CompList.Clear();
					result = OnCloseCondition();
				}
			}
			return result;
		}

		/// <summary>
		/// Callback from the child supervisor applet. OnConditionSuperSave closes with {false} and
		/// OnConditionSuperClose with {true}, so only a completed supervisor save closes the
		/// condition window. An empty vals array leaves the window open.
		/// </summary>
		public Result SupervisorDelegate(params object[] vals)
		{
			Result result = Result.Success;

			if (vals.Length > 0)
			{
				bool pShowAnotherWindow = (bool) vals[0];

				if (!pShowAnotherWindow)
				{
					result = OnCloseCondition();
				}
			}
			return result;
		}


		/// <summary>
		/// CompList is cleared before the view closes, so no component stays in the list after the
		/// window is gone.
		/// </summary>
		public Result OnCloseCondition()
		{
			Result result = Result.Success;

            CompList.Clear();

			result = CloseView(true, false, new object[0]);

			return result;
		}

		/// <summary>
		/// Copies the selected popup rows back. A ConditionTypeKey cell above 1 sets the
		/// condition's type key, and a Code cell is written into the control named by
		/// VContext.SourceID. With several selected rows the last one wins, and a non-numeric key
		/// makes int.Parse throw.
		/// </summary>
		public Result ConditionPopupClosed(params object[] val)
		{
			if (val!= null
				&& val.Length > 0
				&& val[0] is GridState)
			{
				GridState grid = val[0] as GridState;

				ICondition condition = (ICondition)CompList.GetByID(m_Condition);
				if (condition != null
					&& grid.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow row in grid.SelectedRows)
					{
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null)
							{
								if (cell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey")== 0)
								{
									int itmp = int.Parse(cell.Value.ToString());
									if (itmp > 1)
									{
										condition.ConditionType.ConditionTypeKey = itmp;
									}
								}
								else if (cell.Column.Bind.CompareTo("ConditionType.Code")== 0)
								{
									SetControlValue(this.VContext.SourceID, cell.Value.ToString());
								}
							}
						}
					}
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Cancel path: closes the supervisor window with true, so SupervisorDelegate keeps the
		/// condition window open.
		/// </summary>
		public void OnConditionSuperClose()
		{
            this.CloseModalView(true, new object[] { true });
		}

		/// <summary>
		/// A supervisor user name that is empty or a single space fails. Otherwise the employee
		/// must be a supervisor, the access user must not be expired and the password must match.
		/// Failures set a validation message and bOK but leave result successful, so the popup
		/// stays open.
		/// </summary>
		public Result OnConditionSuperSave()
		{
			Result result = Result.Success;


			bool bOK = true;

			string currMode = (string)GetStateValue("CurrentMode");
			ISupervisorApproval supAppr = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);
			ICondition condition = (ICondition)CompList.GetByID(m_Condition);
			ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);


			if (supAppr != null && condition != null && lic != null)
			{
				if (currMode == "Add")
				{
					condition.IsApproved = false;
				}

				if (supAppr.Supervisor.UserName.Length > 0
					&& supAppr.Supervisor.UserName.CompareTo(" ") != 0)
				{
					result = supAppr.Supervisor.Load();
					if (result.IsSuccess)
					{
						if (!supAppr.Supervisor.Employee.IsSupervisor)
						{
							SetValidationMessage("ebUserName", "This user name does not belong to a supervisor");
							bOK = false;
						}
						else
						{
							IAccessUser user = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
							if (user != null)
							{
								string pwd = (string)GetControlValue("ebPassword");
								bool pwsValid = true;

								user.UserName = supAppr.Supervisor.UserName;
								user.Load();

								DateTime edt = user.Employee.ExpireDate;
								// An ExpireDate equal to DateTime(1,1,1), which is
								// DateTime.MinValue, means no expiry date; any other value must be
								// later than now.
								if (edt.CompareTo(new DateTime(1,1,1)) == 0
									|| user.Employee.ExpireDate.CompareTo(System.DateTime.Now) > 0) 
								{

									result += user.ComparePassword(pwd, ref pwsValid);
									if (result.IsSuccess && pwsValid == false)
									{
										bOK = false;
										SetValidationMessage("ebPassword", "Invalid Password");
									}
								}
								else
								{
									SetValidationMessage("ebUserName", "This supervisor has expired");
									bOK = false;
								}
							}
							else
								bOK = false;
						}
					}
				}
				else
				{
					SetValidationMessage("ebUserName", "A supervisor user name is required");
					bOK = false;
				}


				if (result.IsSuccess)
				{
					if (bOK)
					{
						DateTime currentDT = new DateTime(1,1,1);
						condition.License.LicenseKey = lic.LicenseKey;
						condition.ApprovedBy.EmployeeID = supAppr.Supervisor.Employee.EmployeeID;
						condition.IsApproved = true;

						// The approval is recorded only together with a code. A blank code undoes
						// the supervisor's approval just set, and the condition is saved as not
						// approved.
						if (condition.ApprovalCode.Code.Length == 0
							|| condition.ApprovalCode.Code.CompareTo(" ") == 0)
						{
							if (condition.IsApproved)
							{
								condition.ApprovedDateTime = currentDT;
								condition.ApprovedBy.EmployeeID = "";
								condition.IsApproved = false;
							}
						}

						if (currMode == "Add")
						{
							result = lic.AddCondition(condition);
						}
						else
						{
							result = lic.UpdateCondition(condition);
						}
					}
				}

				if (result.IsSuccess)
				{
					if (bOK)
					{
                        CompList.Clear();

                        // {false} reaches SupervisorDelegate as "don't show another window", which
                        // closes the parent condition window too.
                        result = this.CloseModalView(true, new object[] { false });
					}
				}
			}
			return (result);
		}

		public Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			// Call the base - to handle navigation
			Result result = base.InfoNextButtonClicked (val, windowClosed);
			return result;
		}

		public Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			// Call the base - to handle navigation
			Result result = base.InfoPreviousButtonClicked (val, windowClosed);
			return result;
		}


		/// <summary>
		/// Clears every state key this applet saves, then the per-instance session popup source.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("CurrentMode");
			ClearStateValue("ApplicationKey");
			ClearStateValue("LicenseKey");
			ClearStateValue("EndorsementKey");
			ClearStateValue("InitialCondKey");
			ClearStateValue("OrigApprCode");
			ClearStateValue("OrigApprBy");
			ClearStateValue("ViewPage");

			if (VContext.Session[SessionPopupSource] != null)
			{
				VContext.Session.Remove(SessionPopupSource);
			}
		}
		
		/// <summary>
		/// The defaults of 1 for ApplicationKey and EndorsementKey mean "none" under the &gt; 1
		/// tests. CompList is cleared after the base defaults so that the new SupervisorApproval,
		/// Condition and LicenseApplication are the only entries under their IDs.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			PageValidationMode = PageValidationMode.Master_Detail;

			try
			{

				SaveStateValue("CurrentMode", "");
				SaveStateValue("ApplicationKey", 1);
				SaveStateValue("EndorsementKey", 1);

				result = base.SetDefaultValues();

				if (CompList != null)
				{
					CompList.Clear();
				}

				ISupervisorApproval spappr = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.SupervisorApproval", null, CurrentUser);
				if (spappr != null)
				{
					CompList.Add(spappr,m_SupervisorApproval);
				}

				ICondition condition = (ICondition)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Condition", null, CurrentUser);
				if (condition != null)
				{
					CompList.Add(condition, m_Condition);
				}

				ILicenseApplication lic = (ILicenseApplication) NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", CurrentUser);
				if (lic != null)
				{
					CompList.Add(lic,m_APPL);
				}

			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}




	}
}
