/*
 * Drives a business license application viewer. It picks the header and tab views from the user's
 * access rights, sets toolbar button states, and refreshes the grid states held in
 * VContext.ControlValues after data changes. It also runs the add and update flow for parent and
 * child license links through modal editor windows. Methods share the application component
 * fetched from CompList by m_APPL and the relationship component fetched by m_Relationship. The
 * "IsAddNotUpdate" state value must be set by OnParentAdd, OnParentUpdate, OnChildAdd or
 * OnChildUpdate before OnParentChildSave reads it.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.Workflow;
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;
using System.Web;
using System.Linq;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicApplicationViewerApplet : ApplicationViewerBaseApplet
	{
		/// <summary>
		/// Refreshes the grLinkSite grid when one is found. With no such grid nothing happens, and
		/// Success is returned either way.
		/// </summary>
		private Result RefreshLinkedLocations()
		{
			Result result = Result.Success;

			GridState gState = (GridState)GetControlValueContaining("grLinkSite");

			if (gState != null)
			{
				gState.Refresh(true);
			}

			return result;
		}

		#region SOP
		/// <summary>
		/// Opens LicApplViewerSOP.aspx under PagePath in a 600 by 436 window. SetSOPButton keeps
		/// the button for it disabled when the license type has no procedure text.
		/// </summary>
		public Result OpenSOP()
		{
			Result result = Result.Success;

			result = OpenWindow(PagePath + "/LicApplViewerSOP.aspx", 600, 436);

			return result;
		}

		#endregion

		#region Set Button Access

		/// <summary>
		/// The disabled flag is the negation of HasViewAccess, so the button is enabled exactly
		/// when the user may view the license.
		/// </summary>
		private Result SetReportButton()
		{
			return Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", !base.HasViewAccess));
		}

		private Result SetCheckStatusButton()
		{
			return Page.AddCommand(new CmdSetInternalButtonDisabled("btnCheckStatus", !base.HasViewAccess));
		}

		/// <summary>
		/// Without view access, the button is disabled and the method returns before loading the
		/// license.
		/// </summary>
		private Result SetSOPButton()
		{
			Result result = Result.Success;

			if (!base.HasViewAccess)
			{
				return Page.AddCommand(new CmdSetInternalButtonDisabled("btnInformation", true));
			}

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_APPL);

			if (license != null)
			{
				bool buttonDisabled = true;
				string SOP = license.LicenseType.StandardOperatingProcedure;
				// Text that is only whitespace, such as "  ", trims to empty and leaves the button
				// disabled.
				if (SOP != null && SOP.Trim() != String.Empty)
				{
					buttonDisabled = false;
				}

				result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnInformation", buttonDisabled));
			}
			else
			{
				// When the application is missing, no command is added, so the button keeps
				// whatever state it had.
				result = new Result(this, 1, ResultSeverity.Error, "License Application is null in IntialLoad.");
			}

			return result;
		}

		#endregion

		#region GridSaveStates

		/// <summary>
		/// Returns the text of the first cell whose column Bind equals sBind, but only when exactly
		/// one row was added (nActionFlag 1) or updated (any other flag value). Cells whose column
		/// ID is null are skipped. With an unknown grid, no rows, several rows or no matching
		/// column, it returns "".
		/// </summary>
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			string sValue = "";
			string sGrdName = "";

			if (sGridName != null && sGridName.Length > 0)
			{
				sGrdName = GetGridName(sGridName);
			}

			if (sGrdName.Length > 0)
			{
				GridState gState = GetControlValue(sGrdName) as GridState;

				if (gState != null)
				{
					GridState.GridRowCollection grdRows = null;

					if (nActionFlag == 1) // added
					{
						grdRows = gState.AddedRows;
					}
					else
					{
						grdRows = gState.UpdatedRows;
					}
					/*Only if 1 row */
					if (grdRows.Count == 1)
					{
						foreach (GridState.GridCell cls in grdRows[0].Cells)
						{
							if (cls.Column.ID != null)
								if (cls.Column.Bind.CompareTo(sBind) == 0)
								{
									sValue = cls.Value.ToString();
									break;
								}
						}
					}
				}
			}
			return sValue;
		}

		/// <summary>
		/// Walks every key in ControlValues and returns the first that ends with sName, or "" when
		/// none does. If several keys share that ending, the enumerator's order decides which one
		/// wins.
		/// </summary>
		private string GetGridName(string sName)
		{
			string sValue = "";
			string sTemp = "";

			IDictionaryEnumerator theEnum = VContext.ControlValues.GetEnumerator();

			if (theEnum != null)
			{
				while (theEnum.MoveNext())
				{
					sTemp = theEnum.Key.ToString();
					if (sTemp.EndsWith(sName))
					{
						sValue = sTemp;
						break;
					}
				}
			}
			return sValue;
		}

		#endregion

		/// <summary>
		/// Resolves each named grid's full key and refreshes it, skipping grids that are not found.
		/// gInspections is looked up by containment instead of suffix, and the fee grids go through
		/// RefreshFeeGrids. Always returns Success.
		/// </summary>
		private Result SetBoundDataUpdateForGrids()
		{
			Result result = Result.Success;
			#region grLicenses
			string sLicensesName = GetGridName("grLicenses");
			GridState grLicenses = (GridState)this.GetControlValue(sLicensesName);
			if (grLicenses != null)
			{
				grLicenses.Refresh(true);
			}
			#endregion

			#region gApplicants

			string sApplicantsName = GetGridName("gApplicants");
			GridState gApplicants = (GridState)this.GetControlValue(sApplicantsName);
			if (gApplicants != null)
			{
				gApplicants.Refresh(true);
			}
			#endregion

			#region gInspections

			GridState gInspections = (GridState)GetControlValueContaining("gInspections");
			if (gInspections != null)
			{
				gInspections.Refresh(true);
			}

			#endregion

			#region gReviews

			string sReviewsName = GetGridName("gReviews");
			GridState gReviews = (GridState)this.GetControlValue(sReviewsName);
			if (gReviews != null)
			{
				gReviews.Refresh(true);
			}

			#endregion

			#region gConditions

			string sConditionsName = GetGridName("gConditions");
			GridState gConditions = (GridState)this.GetControlValue(sConditionsName);
			if (gConditions != null)
			{
				gConditions.Refresh(true);
			}
			#endregion

			#region gAddressesGrid

			string sAddressesName = GetGridName("gAddressesGrid");
			GridState gAddressesGrid = (GridState)this.GetControlValue(sAddressesName);
			if (gAddressesGrid != null)
			{
				gAddressesGrid.Refresh(true);
			}
			#endregion

			#region gParcelsGrid

			string sParcelsName = GetGridName("gParcelsGrid");
			GridState gParcelsGrid = (GridState)this.GetControlValue(sParcelsName);
			if (gParcelsGrid != null)
			{
				gParcelsGrid.Refresh(true);
			}
			#endregion

			#region gStatus

			string sStatusName = GetGridName("gStatus");
			GridState gStatus = (GridState)this.GetControlValue(sStatusName);
			if (gStatus != null)
			{
				gStatus.Refresh(true);
			}

			#endregion

			#region gFees, gpaidfee
			this.RefreshFeeGrids();
			#endregion

			#region CONTRACTORS
			string sContractorLicensesName = GetGridName("gContractorLicenses");
			GridState grdContractorLicenses = (GridState)this.GetControlValue(sContractorLicensesName);
			if (grdContractorLicenses != null)
			{
				grdContractorLicenses.Refresh(true);
			}
			#endregion

			#region REQUIRED LICENSES
			string sRequiredLicensesName = GetGridName("gRequiredLicenses");
			GridState required = (GridState)this.GetControlValue(sRequiredLicensesName);
			if (required != null)
			{
				required.Refresh(true);
			}
			#endregion

			return result;
		}

		#region Display Message
		/// <summary>
		/// The localized string is loaded only when ServerApplication.Strings exists. Otherwise
		/// sReadStr stays null, no box is shown and Success is returned.
		/// </summary>
		private Result DisplayMessage(string sMsgID)
		{
			Result result = Result.Success;

			// Display message to user
			string sReadStr = null;
			if (ServerApplication.Strings != null)
			{
				result = LoadLocalString(out sReadStr, sMsgID);
			}
			if ((result.IsSuccess) && sReadStr != null && (sReadStr.Length > 0))
			{
				this.OpenMessageBox(sReadStr);
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Sends the application's address key to every child applet whose moniker is the read-only
		/// primary address applet. The results of each call are added together.
		/// </summary>
		private Result ReloadAddressApplets()
		{
			Result result = Result.Success;

			ILicenseApplication lApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (lApp != null)
			{
				foreach (Welririx.UI.Web.VisualDelegate vd in ChildDelegates)
				{
					if (vd.Moniker == "Welririx.Property.AddressPrimaryReadOnlyApplet")
					{
						result += CallChildApplet(vd, "LoadPrimaryKey", lApp.Address.AddressKey);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Refreshes every GridState in ControlValues whatever its name, including grids that
		/// SetBoundDataUpdateForGrids already refreshed.
		/// </summary>
		private Result ReloadAllGrids()
		{
			Result result = Result.Success;

			foreach (Object obj in VContext.ControlValues.Values)
			{
				if (obj is Welririx.UI.Web.Controls.GridState)
				{
					GridState gState = (GridState)obj;
					gState.Refresh(true);
				}
			}
			return result;
		}

		/// <summary>
		/// Order matters here. First it keeps the fee subtab in CurrentFeesSubtab, then it sets the
		/// header, refreshes named grids, reloads the application and sets the header again. After
		/// that it refreshes all grids. ToChildApplets runs only if every step succeeded, and its
		/// result replaces the accumulated one.
		/// </summary>
		public Result ReloadApplication()
		{
			Result result = Result.Success;

			ILicenseApplication lApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (lApp != null)
			{
				// get current fee tab
				string sFeeAreaID = GetDecoratedName("tpApplicationFees");
				if (sFeeAreaID != null)
				{
					CurrentFeesSubtab = GetControlValContaining< string>(GetDecoratedName("tpApplicationFees"));
				}

				result = SetHeaderAreaText();

				result += SetBoundDataUpdateForGrids();

				result += lApp.LoadByKey() + SetHeaderAreaText();

				// Reload grids
				result += ReloadAllGrids();

				if (result.IsSuccess)
				{
					result = ToChildApplets();
				}
			}

			return result;
		}

		#region Display
		/// <summary>
		/// Matches a key that equals the ID or contains "_" plus the ID anywhere, not only at the
		/// end. For example, "gFees" matches both "x_gFees" and "x_gFeesPaid". The value's full
		/// type name must be exactly GridState. Returns null when nothing matches.
		/// </summary>
		private GridState FindGridState(string sGridID)
		{
			string sSuffix = "_" + sGridID;

			IDictionaryEnumerator theEnum = VContext.ControlValues.GetEnumerator();

			while (theEnum.MoveNext())
			{
				if ((theEnum.Key.ToString() == sGridID) ||
					(theEnum.Key.ToString().IndexOf(sSuffix) != -1))
				{
					if (theEnum.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)theEnum.Value;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Rebuilds the viewer for the current application. HasViewAccess comes from two rights
		/// paths built from the license type and the status code, and it is assigned before any
		/// step below that reads it. When the application is missing, views stay as they were and
		/// Success is returned.
		/// </summary>
		private Result DisplayInfo()
		{
			Result result = Result.Success;

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (license != null)
			{
				HasViewAccess = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + license.LicenseType.LicenseType + "/License/View License/View License", "CDR/Business License/Status Codes/License/View License/View/Status/" + license.BusinessLicenseStatus.Code);
				result += SetViewerTitle(false);

				//Set button access
				SetNavBarButtonAccess().Assert();

				if (HasViewAccess)
				{
					// The null check comes before the unboxing cast, so a missing BoolOnParentTab
					// value counts as false.
					if (GetStateValue("BoolOnParentTab") != null && (bool)GetStateValue("BoolOnParentTab") == true)
					{
						result += SetParentChildGridTitles();
					}

                    result += SwapView("uccHeader", PagePath + "/LicApplicationViewerHeader.ascx");
                    result += SwapView("uccTabPages", PagePath + "/LicApplicationViewerTabPages.ascx");

					// Header text is set only after both view swaps succeeded, because the
					// controls it fills live in those views.
					if (result.IsSuccess)
					{
						result += SetHeaderAreaText();
					}
					this.WasLastShown = true;
				}
				else
				{
					result += SwapView("uccHeader", PagePath + "/LicApplicationViewerHeaderNo.ascx");
					result += SwapView("uccTabPages", PagePath + "/LicApplicationBlank.ascx");
					// WasLastShown records whether the full views or the restricted views were
					// loaded for this record.
					this.WasLastShown = false;
				}
			}

			return result;
		}
		#endregion

		#region Event Handling

		/// <summary>
		/// After the base class moves to the next record, DisplayInfo recomputes access and views
		/// for it.
		/// </summary>
		public override Result InfoNextButtonClicked(Object val, Boolean windowClosed)
		{
			Result result = base.InfoNextButtonClicked(val, windowClosed);

			result += DisplayInfo();

			return result;
		}

		/// <summary>
		/// Same as the next-button handler, but after moving to the previous record.
		/// </summary>
		public override Result InfoPreviousButtonClicked(Object val, Boolean windowClosed)
		{
			Result result = base.InfoPreviousButtonClicked(val, windowClosed);

			result += DisplayInfo();

			return result;
		}

		/// <summary>
		/// Returns "PASSES" or a message, after checking in turn: the number exists, is not this
		/// license, is not expired, and is not already a child or parent of it. When a localized
		/// message loads, later checks still run and a later failure overwrites the message. When
		/// fallback text is used, result carries NoDataFound and the remaining checks are skipped.
		/// </summary>
		public string ValidateNewRelationShip(ILicenseApplication app ,string addedNumber, IParentChildRelationship Relation)
		{
			ILicenseApplication tempApp = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
			string validation = "PASSES";	

			tempApp.LicenseNumber = addedNumber;
			Result result = (tempApp as IReadOnlyComponent).Load();

			if(result.IsNoDataFound == true)
			{
				result = LoadLocalString(out validation, "NoAppExists");
				if(result.IsNoDataFound == true )
				{
					validation = "No license exists with this number";
				}	
			}

			if(result.IsSuccess == true && result.IsNoDataFound != true && app.LicenseNumber.ToUpper() == addedNumber.ToUpper())
			{
				result += LoadLocalString(out validation, "SelfRelation");
				if(result.IsNoDataFound == true)
				{
					validation = "Cannot make a license a parent or a child of itself." ;
				}
			}

			if(result.IsSuccess == true && result.IsNoDataFound != true)
			{
				DateTime TimeToday = DateTime.Now;
				// Day and month are both 1, so any date order parses this to the date of
				// DateTime's default value. That marks an expire date that was never set, and such
				// a date skips the expiry check.
				DateTime nullDate = DateTime.Parse("01/01/0001");
				// Check if license has expired
				if(tempApp.ExpireDateTime.Date != nullDate.Date)
				{
					// Using >= means a license that expires today already counts as expired.
					if(TimeToday.Date >= tempApp.ExpireDateTime.Date)
					{
						result += LoadLocalString(out validation, "Expired");
						if(result.IsNoDataFound == true)
						{
							validation = "Expired license";
						}
					}
				}
				
			}

			//Check if license is already a child of another license
			if(result.IsSuccess == true && result.IsNoDataFound != true)
			{
				foreach(IParentChildRelationship Rel in app.ChildrenRelationships)
				{
					// The key comparison excludes the relationship being edited, so re-saving an
					// existing link does not flag itself.
					if(Rel.ChildApplication.LicenseNumber.ToUpper() == addedNumber.ToUpper() && Relation.ParentChildRelationshipKey != Rel.ParentChildRelationshipKey )
					{
						result += LoadLocalString(out validation, "AlreadyChild");
						if(result.IsNoDataFound == true)
						{
							validation = "License is already a child.";
						}
					}
				}
			}
	
			//Check if license is already a parent of another license
			if(result.IsSuccess == true && result.IsNoDataFound != true)
			{
				foreach(IParentChildRelationship Rel in app.ParentRelationships)
				{
					if(Rel.ParentApplication.LicenseNumber.ToUpper() == addedNumber.ToUpper() && Relation.ParentChildRelationshipKey != Rel.ParentChildRelationshipKey )
					{
						result += LoadLocalString(out validation, "AlreadyParent");
						if(result.IsNoDataFound == true)
						{
							validation = "License is already a parent.";
						}
					}
				}
			}
			return validation;
		}

		/// <summary>
		/// Clears the shared relationship component and marks the next save as an add before
		/// opening the parent editor.
		/// </summary>
		public Result OnParentAdd()
		{
			Result result = Result.Success;
			IParentChildRelationship Relation =(IParentChildRelationship)CompList.GetByID(m_Relationship);
			Relation.Clear();
			this.SaveStateValue("IsAddNotUpdate",true);
			result = OpenModalWindow(PagePath + "/LicenseViewerRelationshipEditorParent.aspx", 575, 366,"Parent Relationship");
			return result;
		}

		/// <summary>
		/// obj[0] must be the boxed int key of the relationship. It is loaded into the shared
		/// component, and the save is marked as an update.
		/// </summary>
		public Result OnParentUpdate(params object[] obj)
		{
			Result result = Result.Success;
			IParentChildRelationship Relation =(IParentChildRelationship)CompList.GetByID(m_Relationship);
			Relation.Clear();
			Relation.ParentChildRelationshipKey = (int)obj[0];
			Relation.Load();
			this.SaveStateValue("IsAddNotUpdate",false);
			result = OpenModalWindow(PagePath + "/LicenseViewerRelationshipEditorParent.aspx", 575, 366,"Parent Relationship");
			return result;
		}

		/// <summary>
		/// Child counterpart of OnParentAdd. It opens the child editor page.
		/// </summary>
		public Result OnChildAdd()
		{
			Result result = Result.Success;
			IParentChildRelationship Relation =(IParentChildRelationship)CompList.GetByID(m_Relationship);
			Relation.Clear();
			this.SaveStateValue("IsAddNotUpdate",true);
			result = OpenModalWindow(PagePath + "/LicenseViewerRelationshipEditorChild.aspx", 575, 366,"Child Relationship");
			return result;
		}

		/// <summary>
		/// Child counterpart of OnParentUpdate. It also expects the relationship key in obj[0].
		/// </summary>
		public Result OnChildUpdate(params object[] obj)
		{
			Result result = Result.Success;
			IParentChildRelationship Relation =(IParentChildRelationship)CompList.GetByID(m_Relationship);
			Relation.Clear();
			Relation.ParentChildRelationshipKey = (int)obj[0];
			Relation.Load();
			this.SaveStateValue("IsAddNotUpdate",false);
			result = OpenModalWindow(PagePath + "/LicenseViewerRelationshipEditorChild.aspx", 575, 366,"Child Relationship");
			return result;
		}

		/// <summary>
		/// Reloads the application, then refreshes the parent, child and gPlanConds grids, skipping
		/// any that are missing. The result reflects only the reload.
		/// </summary>
		public Result UpdateParentChildren(params object[] obj)
		{
			Result result = Result.Success;
			ILicenseApplication app =(ILicenseApplication)CompList.GetByID(m_APPL);
			if(app != null)
			{
				result += app.LoadByKey();
			}
			GridState state = (GridState)GetControlValueContaining("grParents");
			if(state!=null)
			{
				state.Refresh(true);
			}

			state = (GridState)GetControlValueContaining("grChildren");
			if(state!=null)
			{
				state.Refresh(true);
			}

			state = (GridState)GetControlValueContaining("gPlanConds");
			if(state!=null)
			{
				state.Refresh(true);

			}

            return result;
		}

		/// <summary>
		/// obj[0] must be exactly "Parent" or "Child". Only adds are validated; updates go straight
		/// to "PASSES". On success, the modal is closed and the name RefreshParentChildGrids is
		/// passed to CloseModalView. On a validation failure, the message is attached to the
		/// decorated ebLicNo control instead.
		/// </summary>
		public Result OnParentChildSave(params object[] obj)
		{
			Result result = Result.Success;
			IParentChildRelationship Relation=(IParentChildRelationship)CompList.GetByID(m_Relationship);
			ILicenseApplication app =(ILicenseApplication)CompList.GetByID(m_APPL);

			bool IsAdd = (bool)GetStateValue("IsAddNotUpdate");
			string parentOrchild = (string)obj[0];
			string validation = "";

			if(IsAdd == true)
			{
				if(parentOrchild.Equals("Parent"))
				{
					validation = ValidateNewRelationShip(app,Relation.ParentApplication.LicenseNumber,Relation);
				}

				if(parentOrchild.Equals("Child"))
				{
					validation = ValidateNewRelationShip(app,Relation.ChildApplication.LicenseNumber,Relation);	
				}
			}
			else
			{
				validation = "PASSES";
			}
			
			if(validation.Equals("PASSES"))
			{

				if(IsAdd == true )
				{
					result = AddRelationship(app,Relation,parentOrchild);
				}
				else
				{
					result = UpdateRelationship(app,Relation,parentOrchild);
				}

				

				if(result.IsSuccess == true)
				{
					result = base.CloseModalView("RefreshParentChildGrids");
				}
			}	
			else
			{
				result += base.SetValidationMessage(
						   base.GetDecoratedName("ebLicNo"),
							validation);
                
			}
			
			return result;
		}

		/// <summary>
		/// The current application fills the opposite role: for "Parent" it becomes the child, for
		/// "Child" it becomes the parent. After a successful insert, IsAddNotUpdate becomes false
		/// and the matching collection is cleared, filtered by license key and reloaded. The
		/// insert's result is returned. Any other role string writes nothing and returns Success.
		/// </summary>
		public Result AddRelationship(ILicenseApplication app,IParentChildRelationship relation, string parentOrchild)
		{
			Result result = Result.Success;

			if(parentOrchild.Equals("Parent"))
			{
				
				relation.ChildApplication.LicenseKey = app.LicenseKey;
				result = relation.AddParentChildRelationship();
				if(result.IsSuccess == true)
				{
					this.SaveStateValue("IsAddNotUpdate",false);
					// Reload grids
					app.ParentRelationships.Clear();
					app.ParentRelationships.ChildApplication = app.LicenseKey;
					(app.ParentRelationships as IComponent).LoadByID();
				}
			}

			if(parentOrchild.Equals("Child"))
			{
				relation.ParentApplication.LicenseKey = app.LicenseKey;
				result = relation.AddParentChildRelationship();
				if(result.IsSuccess == true)
				{
					this.SaveStateValue("IsAddNotUpdate",false);

					// Reload grids
					app.ChildrenRelationships.Clear();
					app.ChildrenRelationships.ParentApplication = app.LicenseKey;
					(app.ChildrenRelationships as IComponent).LoadByID();
				}
			}
			return result;
		}

		/// <summary>
		/// Like AddRelationship, but it sets no keys and leaves IsAddNotUpdate unchanged. It saves
		/// the loaded relationship and reloads the matching collection.
		/// </summary>
		public Result UpdateRelationship(ILicenseApplication app,IParentChildRelationship relation, string parentOrchild)
		{
			Result result = Result.Success;

			if(parentOrchild.Equals("Parent"))
			{
				
				result = relation.UpdateParentChildRelationship();
				if(result.IsSuccess == true)
				{	
					// Reload grids
					app.ParentRelationships.Clear();
					app.ParentRelationships.ChildApplication = app.LicenseKey;
					(app.ParentRelationships as IComponent).LoadByID();
				}
			}

			if(parentOrchild.Equals("Child"))
			{
	
				result = relation.UpdateParentChildRelationship();
				if(result.IsSuccess == true)
				{

					// Reload grids
					app.ChildrenRelationships.Clear();
					app.ChildrenRelationships.ParentApplication = app.LicenseKey;
					(app.ChildrenRelationships as IComponent).LoadByID();
				}
			}
			return result;
		}

		/// <summary>
		/// Clears IsAddNotUpdate, so the next editor must be opened through an add or update
		/// handler that sets it again.
		/// </summary>
		public Result OnRelationClose()
		{
			Result result = Result.Success;
			this.ClearStateValue("IsAddNotUpdate");
			result = base.CloseModalView("RefreshParentChildGrids");
			return result;
		}

		/// <summary>
		/// The two grids are refreshed only when both are found. Then the application's next state
		/// is processed, and the header is updated on success.
		/// </summary>
		public Result RefreshParentChildGrids()
		{
			Result result = Result.Success;
			GridState childState = (GridState)GetControlValueContaining("grChildren");
			GridState parentState = (GridState)GetControlValueContaining("grParents");
			if(childState != null && parentState != null)
			{
				childState.Refresh(true);
				parentState.Refresh(true);
			}
			ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_APPL);
			if(lic != null)
			{
				result = lic.ProcessNextState();
				if(result.IsSuccess == true)
				{
					result += SetHeaderAreaText();
				}
			}

			return result;
		}

        /// <summary>
        /// Builds two titles from the license type description, encodes them with
        /// JavaScriptStringEncode so quotes stay inside the string literal, and queues find-control
        /// scripts with setTitle calls. Returns Success even when a grid ID cannot be decorated.
        /// </summary>
        public Result SetParentChildGridTitles()
        {
            Result result = Result.Success;

            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (app != null)
            {
                string title1 = "This " + app.LicenseType.Description + " application has the following applications as parents:";

                string title2 = "This " + app.LicenseType.Description + " application has the following applications as children:";

                string parentID = GetDecoratedName("grParents");

                string childID = GetDecoratedName("grChildren");

                if (childID != null && parentID != null)
                {
                    string parentGrid = ControlUtils.GetFindControlScript("parentGrid", parentID);

                    string childGrid = ControlUtils.GetFindControlScript("childGrid", childID);

                    string script1 = "parentGrid.setTitle(\"" + HttpUtility.JavaScriptStringEncode(title1) + "\");";

                    string script2 = "childGrid.setTitle(\"" + HttpUtility.JavaScriptStringEncode(title2) + "\");";

                    Page.AddCommand(new CmdRenderScript(parentGrid + script1));

                    Page.AddCommand(new CmdRenderScript(childGrid + script2));
                }
            }

            return result;
        }

		#endregion

		#region Applications Popup
		/// <summary>
		/// Saves VContext.SourceID in session under SessionPopupSource, so PopupClosed knows which
		/// control to fill after the popup applet returns.
		/// </summary>
		public Result LicApplicationsPopup()
		{
			Result result = Result.Success;

			object[] parameters = new Object[1];
			parameters[0] = true;

			// Store control ID for popup source in Session array.
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(PopupClosed), parameters);

			return result;
		}

		/// <summary>
		/// Acts only when the first item is a GridState. It then takes and removes the saved source
		/// ID and writes the selected key to that control as a string. Otherwise the session entry
		/// is left in place and Success is returned.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0)
			{
				if (info[0] is GridState)
				{
					string sourceControlID = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					GridState gs = info[0] as GridState;

					if (gs != null)
					{
						return SetControlValue(sourceControlID, Converter.CastToString(gs.SelectedKey));
					}
				}
			}
			return Result.Success;
		}

		#endregion

		#region AdditionalParcels

		/// <summary>
		/// Returns NoDataFound when no grAssocProp grid exists, and Success after refreshing it.
		/// </summary>
		public Result RefreshAssocPropGrid()
		{
			Result result = Result.NoDataFound;
			Object objGridApplicants = GetControlValueContaining("grAssocProp");

			if (objGridApplicants is GridState)
			{
				((GridState)objGridApplicants).Refresh(true);
				result = Result.Success;
			}

			return result;
		}
		/// <summary>
		/// Called on Auto fill of associated properties
		/// </summary>
		/// <returns></returns>
		public Result OnFillAssociatedProperties()
		{
			// AutoLoad is turned off on the collection and recursive collection processing is
			// turned on before FillLinkedProperties runs.
			Result result = Result.Success;
			ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (app != null)
			{
				(app.AssociatedProperties as Welririx.Core.Business.IComponent).AutoLoad = false;
				((Welririx.Core.Business.IComponent)app).ProcessCollectionsRecursively = true;
				if (result.IsSuccess)
				{
					result = app.FillLinkedProperties();
				}
			}

			// After a successful fill, the NoDataFound from a missing grid is ignored.
			if (result.IsSuccess)
			{
				RefreshAssocPropGrid();
			}
			else
			{
				//Display messages with no severity to the user.
				if (result.Description.Equals("No primary sites found. Unable to load associated properties.")
					|| result.Description.Equals("More than one primary site found. Unable to load associated properties."))
				{
					this.OpenMessageBox(result.Description);
					result = Result.Success;
				}
			}

			return result;
		}

		/// <summary>
		/// Deletes each key in the grid's DeletedKeys and reloads the application's collection
		/// after each successful delete. result is overwritten on each pass, so only the last
		/// deletion decides whether associated locations are refreshed.
		/// </summary>
		public Result OnAssocPropDelete()
		{
			Result result = Result.Success;

			ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);

			if (app != null)
			{
				GridState state = (GridState)GetControlValueContaining("grAssocProp");

				if (state != null)
				{
					IAssociatedProperty property;

					// Delete the associated properties
					foreach (int key in state.DeletedKeys)
					{
						property = (IAssociatedProperty)NewComponent("Welririx.CDR.BusinessLicense.AssociatedProperty");
						property.AssociatedPropertyKey = key;
						result = property.DeleteAssociatedProperty();

						if (result.IsSuccess)
						{
							app.AssociatedProperties.Clear();
							app.AssociatedProperties.LicenseApplication = app.LicenseKey;
							app.AssociatedProperties.Load();
						}
					}
				}
				else
				{
					// A missing grid or application only shows a message. result stays Success, so
					// RefreshAssociatedLocations still runs.
					this.OpenMessageBox("Could not get GridState.");
				}
			}
			else
			{
				this.OpenMessageBox("Could not get License Application from CompList.");
			}

			// Reload associated locations
			if (result.IsSuccess)
			{
				result = RefreshAssociatedLocations();
			}

			return result;
		}
		#endregion

	}
}
