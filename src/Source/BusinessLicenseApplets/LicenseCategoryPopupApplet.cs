/*
 * Runs a modal popup for searching, adding, changing and deleting license categories, optionally
 * scoped to one license type, and hands the chosen category key back to the caller. The shared
 * state is the LicenseType component registered under m_LICTYPE: its LicenseCategories collection
 * is what the grid shows, and every search refills it. InitView stores the preset type and code
 * before the window opens. InitialLoad then runs the first search and fills the filter boxes. Grid
 * events use ValidateCode to copy the first added or updated row into a new category, save it,
 * then refill the collection and refresh the grid.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Security;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseCategoryPopupApplet.
	/// </summary>
	public class LicenseCategoryPopupApplet : ChildVisualApplet
	{

		#region Non-Public Constants
		// Const strings
		private const string POPUPTITLE = "License Category";
		
		// COMPONENTS
		private const string m_LICTYPE = "LicenseType";
		#endregion

		#region Constructor

		public LicenseCategoryPopupApplet()
		{
		}

		#endregion

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/LicenseCategoryPopup.aspx";
			}
		}

		/// <summary>
		/// Kept in applet state rather than a field so the preset code survives between requests of
		/// the modal page; a missing value reads as "", and CleanUpStateSettings removes it.
		/// </summary>
		protected string InitialCode
		{
			get
			{
				if (GetStateValue("InitialCode") == null)
					return "";

				return (string)GetStateValue("InitialCode");
			}
			set
			{
				SaveStateValue("InitialCode", value);
			}
		}
		
		/// <summary>
		/// Registers the LicenseType component that every CompList.GetByID(m_LICTYPE) in this class
		/// reads; when the base call fails nothing is registered, and those lookups' null checks
		/// then skip their work.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result oResult = base.SetDefaultValues();

			if (oResult.IsSuccess)
			{
				CompList.Add("Welririx.CDR.BusinessLicense.LicenseType", m_LICTYPE);			
			}

			return oResult;
		}

		/// <summary>
		/// Opens the window without presetting a type or code, so InitialLoad works with whatever
		/// the component and InitialCode already hold.
		/// </summary>
		public override Result InitView()
		{
			Result oResult = Result.Success;

			try
			{
				oResult	  = OpenModalWindow(PageUrl, 625, 586, POPUPTITLE);
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}

			return oResult;
		}

		/// <summary>
		/// The type and code must be set before OpenModalWindow, because InitialLoad reads them
		/// when the page first loads; if an exception is caught before OpenModalWindow returns, the
		/// error box is shown and Success is still returned.
		/// </summary>
		public Result InitView(string initialType,string initialCode)
		{
			Result oResult = Result.Success;

			try
			{
				// SET PROPERTIES
				ILicenseType oLicType = (ILicenseType)CompList.GetByID(m_LICTYPE);
				if (oLicType != null)
				{
					oLicType.LicenseType = initialType;
				}

				InitialCode = initialCode;

				oResult		  =  OpenModalWindow(PageUrl, 675, 586, POPUPTITLE);
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}

			return oResult;
		}

		/// <summary>
		/// Runs the initial search first so the grid is filled. It shows the type in ebLicenseType
		/// only when the key is above 1, the same test LoadLicenseCategory uses to decide whether a
		/// type is set. It always writes InitialCode to ebCode when the component exists.
		/// </summary>
		protected override Result InitialLoad()
		{		
			Result oResult = Result.Success;			
			oResult          += base.InitialLoad();

			oResult += LoadLicenseCategory(true);

			ILicenseType oType = (ILicenseType)CompList.GetByID(m_LICTYPE);						
			if(oType != null)
			{				
				if (oType.LicenseTypeKey > 1)
				{
					SetControlValue("ebLicenseType", oType.LicenseType);
				}

				SetControlValue("ebCode", InitialCode); 
			}

			return oResult;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("InitialCode");
		}

		/// <summary>
		/// Checks the typed license type on a fresh component, so the shared one is untouched. A
		/// non-blank type that is not found gets a validation message and a grid reload; a blank
		/// type passes through to the add.
		/// </summary>
		public Result OnRowAdd()
		{
			Result oResult = Result.Success;
			
			ILicenseType oLicenseType = (ILicenseType)NewComponent("Welririx.CDR.BusinessLicense.LicenseType", CurrentUser.UserInfo);
			oLicenseType.LicenseType = (string)GetControlValue("ebLicenseType");
			
			oResult = oLicenseType.LoadByID();
			
			if (oResult.IsSuccess)
			{
				if (oResult.IsNoDataFound && oLicenseType.LicenseType.Trim()!="")
				{
					oResult = SetValidationMessage("ebLicenseType", "Unable to link new license cateogry to invalid license type.");
					oResult += RefreshCodeGrid();
				}
				else
				{
					ILicenseCategory oCategory = (ILicenseCategory)NewComponent("Welririx.CDR.BusinessLicense.LicenseCategory", CurrentUser.UserInfo);
			
					if (ValidateCode(oCategory))
					{
						oResult = oCategory.Add(oLicenseType.LicenseTypeKey);
															
						if (oResult.IsSuccess)
						{
							GridState gdState = (GridState)this.GetControlValue("gLicenseCategory");
							if (gdState != null)
							{
								oResult = gdState.AcceptEdits();
								if (oResult.IsSuccess)
								{
									ILicenseType oTA = (ILicenseType)CompList.GetByID(m_LICTYPE);
									if (oTA != null)
									{
										// The saved category is appended to the shared collection
										// instead of re-querying, so the new row shows on the next
										// grid refresh even if the current filters would exclude
										// it.
										oTA.LicenseCategories.Add(oCategory);
									}
									gdState.Refresh(true);					
								}
							}
						}
					}
				}
			}

			return oResult;
		}

		/// <summary>
		/// Mirrors OnRowAdd but calls Update and then re-queries through RefreshCodeGrid; on an
		/// unknown type it only sets the message and leaves the grid as it is.
		/// </summary>
		public Result OnRowChange()
		{
			Result oResult = Result.Success;
	
			ILicenseType oLicenseType = (ILicenseType)NewComponent("Welririx.CDR.BusinessLicense.LicenseType", CurrentUser.UserInfo);
			oLicenseType.LicenseType = (string)GetControlValue("ebLicenseType");
			
			oResult = oLicenseType.LoadByID();
			
			if (oResult.IsSuccess)
			{
				if (oResult.IsNoDataFound && oLicenseType.LicenseType.Trim()!="")
				{
					oResult = SetValidationMessage("ebLicenseType", "Unable to link new license cateogry to invalid license type.");
				}
				else
				{
					ILicenseCategory oCategory = (ILicenseCategory)NewComponent("Welririx.CDR.BusinessLicense.LicenseCategory", CurrentUser.UserInfo);
			
					if (ValidateCode(oCategory))
					{											
						oResult = oCategory.Update(oLicenseType.LicenseTypeKey);
						if (oResult.IsSuccess)
						{
							GridState gdState = (GridState)this.GetControlValue("gLicenseCategory");
							if (gdState != null)
							{
								oResult = gdState.AcceptEdits();
								if (oResult.IsSuccess)
								{
									oResult = RefreshCodeGrid();					
								}
							}
						}
					}
				}
			}
			
			return oResult;   
		}

		/// <summary>
		/// Only the first deleted grid key is handled, and it is used as the category Code.
		/// LoadByKey runs first, so a code with no stored row is skipped and the load result is
		/// returned without deleting anything.
		/// </summary>
		public Result OnRowDelete()
		{
			Result oResult = Result.Success;

			GridState gdState = (GridState)this.GetControlValue("gLicenseCategory");
			if (gdState != null && gdState.DeletedKeys.Count>0)
			{
				ILicenseCategory oDelCategory = (ILicenseCategory)NewComponent("Welririx.CDR.BusinessLicense.LicenseCategory", CurrentUser.UserInfo);
				oDelCategory.Code = gdState.DeletedKeys[0].ToString();
				oResult = oDelCategory.LoadByKey();
				if (oResult.IsSuccess && !oResult.IsNoDataFound)
				{
					oResult = oDelCategory.Delete();
					if (oResult.IsSuccess)
					{
						oResult = RefreshCodeGrid();
					}
				}
			}
			
			return oResult;
		}

		public Result OnSearch()
		{
			Result oResult = Result.Success;

			oResult = LoadLicenseCategory(false);
			if (oResult.IsSuccess)
			{
				oResult = RefreshCodeGrid();
			}

			return oResult;
		}

		/// <summary>
		/// Slot 0 carries the selected grid key back to the opener; slots 1 and 2 always hold the
		/// fixed values set here. With no selection the window stays open and Success is returned.
		/// </summary>
		public Result OnSelect()
		{
			Result oResult = Result.Success;

			object[] aRunTimeValues = new object[]{"","",1};

			GridState gdState = (GridState)this.GetControlValue("gLicenseCategory");
			if (gdState!=null && gdState.SelectedKey!=null)
			{
				aRunTimeValues[0] = gdState.SelectedKey;

				oResult = this.CloseModalView(aRunTimeValues);
			}

			return oResult;
		}

		public Result OnLicenseTypePopup()
		{
			Result oResult = Result.Success;

			string sSourceApplet = "/License/Start License/Start License";
			string sFocusField = "";
			// OnLicenseTypePopupClosed receives the child popup's result when it closes.
			oResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseTypePopupApplet", new EventDelegate(this.OnLicenseTypePopupClosed), new object[]{true,sSourceApplet,sFocusField});

			return oResult;
		}

		/// <summary>
		/// Scans every cell of every selected row for the column bound to
		/// "LicenseType.LicenseType". It writes each non-blank value into the control named by
		/// VContext.SourceID, so with several rows selected the last one wins.
		/// </summary>
		public Result OnLicenseTypePopupClosed(params object[] val)
		{
			Result oResult = Result.Success;

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState  gdState = val[0] as GridState;
				if (gdState != null && gdState.SelectedRows.Count>0)
				{
					foreach (GridState.GridRow gdRow in gdState.SelectedRows)
					{
						foreach (GridState.GridCell gdCell in gdRow.Cells)
						{
							if (gdCell.Column.ID != null)
							{								
								if (gdCell.Column.Bind.CompareTo("LicenseType.LicenseType")==0)
								{
									string sVal = Converter.CastToString(gdCell.Value);
									if (sVal.Length>0 && sVal.Trim() != "")
									{
										SetControlValue(VContext.SourceID, sVal);																				
									}									
								}							
							}
						}						
					}
				}
			}

			return oResult;			
		}

		public Result OnClear()
		{
			Result oResult           = Result.Success;

			// CLEAR THE VALUES IN THE CONTROLS
			IDictionaryEnumerator lenum    = VContext.ControlValues.GetEnumerator();	
			// Keys are copied out first because setting control values while enumerating
			// ControlValues would change the dictionary under the live enumerator.
			ArrayList					arlst    = new ArrayList();
			
			while (lenum.MoveNext()) 
			{
				if(lenum.Value != null && lenum.Value.GetType() == typeof(string))				
					arlst.Add(lenum.Key.ToString());//here we are putting the controls into array list, so we can alter the values while iterating thru the loop.
			}
			
			foreach(string sCtrl in arlst)
			{
				// Only string-valued controls whose key starts with "eb" are blanked; the checkbox
				// and grid keep their values.
				if(sCtrl.StartsWith("eb"))					
					oResult  = SetControlValue(sCtrl, "");
			}

			// CLEAR THE GRID WITH THE CLIKED RESULTS			
			ILicenseType oType = (ILicenseType)CompList.GetByID(m_LICTYPE);						
			if(oType != null)
			{
				// Emptying the shared collection and then refreshing the grid is what clears the
				// displayed rows; no query is run.
				oType.LicenseCategories.Clear();
			}
			
			GridState  gdCodes = (GridState) GetControlValue("gLicenseCategory");
			if(gdCodes != null)
			{
				oResult += gdCodes.Refresh(true);
			}			

			return oResult;
		}

		/// <summary>
		/// Refills the shared component's LicenseCategories. With bIsInitialSearch true it eagerly
		/// loads the current type and filters code by InitialCode; otherwise it reads code,
		/// description and type from the edit boxes. A type key above 1 queries through the
		/// type-to-category link, and any other key loads all matching categories and copies them
		/// in.
		/// </summary>
		private Result LoadLicenseCategory(bool bIsInitialSearch)
		{			
			Result           oResult  = Result.Success;
			string           sParam   = ""; 
			string           sDesc    = "";
            
            ILicenseType oLicType = (ILicenseType)CompList.GetByID(m_LICTYPE);            
            if (oLicType!=null)
            {        
				
				if (bIsInitialSearch)
				{
					// This one for eager fetch
					oLicType.ProcessCollectionsRecursively = true;
					oResult = oLicType.LoadByID();
					sParam = InitialCode;
					sDesc = "";
				}
				else
				{
					sParam = (string)GetControlValContaining("ebCode");
					sDesc = (string)GetControlValContaining("ebDesc");
					// Clear runs before the new type is set so fields loaded for a previously
					// searched type do not carry over into this LoadByID.
					oLicType.Clear();
					oLicType.LicenseType = (string)GetControlValContaining("ebLicenseType");
					oResult = oLicType.LoadByID();
				}

				if (oResult.IsSuccess)
				{					
					DBOperativeCollection dbOpCol = new DBOperativeCollection();
				
					// A key of 1 or less is treated as no type selected, which switches to the
					// unscoped query in the else branch.
					if (oLicType.LicenseTypeKey > 1)
					{						
						dbOpCol.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseTypeCatLink.LicenseType.LicenseTypeKey", ComparisonOperator.Equal, oLicType.LicenseTypeKey));						

						if (sParam.Trim() != "")
						{
							dbOpCol.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseTypeCatLink.LicenseCategory.Code", ComparisonOperator.Like, sParam));
						}

						if (sDesc.Trim() != "")
						{
							dbOpCol.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseTypeCatLink.LicenseCategory.Description", ComparisonOperator.Like, sDesc));
						}

						string effectiveOnlyName = this.GetDecoratedName("cbEffectiveOnly");
						// When the decorated checkbox name cannot be resolved, the date filter is
						// applied as if the box were checked. The two nested OR groups give
						// (EffectiveDate null or on/before today) and (ExpireDate null or after
						// today). A category expiring tomorrow is listed; one expiring today is
						// not.
						if (effectiveOnlyName == null || (bool)GetControlValue(effectiveOnlyName))
						{
							DBOperativeCollection dbOpCol2 = new DBOperativeCollection();
							dbOpCol2.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseTypeCatLink.LicenseCategory.EffectiveDate", ComparisonOperator.Is, "null"));
							dbOpCol2.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseTypeCatLink.LicenseCategory.EffectiveDate", ComparisonOperator.LessEqualThan, Welririx.Core.ServerApplication.GetDateToday()));
							dbOpCol.Add(new IDOpNestCollection(dbOpCol2, Concatinator.Or, Concatinator.None));

							DBOperativeCollection dbOpCol3 = new DBOperativeCollection();
							dbOpCol3.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseTypeCatLink.LicenseCategory.ExpireDate", ComparisonOperator.Is, "null"));
							dbOpCol3.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseTypeCatLink.LicenseCategory.ExpireDate", ComparisonOperator.GreaterThan, Welririx.Core.ServerApplication.GetDateToday()));
							dbOpCol.Add(new IDOpNestCollection(dbOpCol3, Concatinator.Or, Concatinator.None));
						}

						oResult = oLicType.LicenseCategories.Load(dbOpCol);
					}
					else
					{						
						ILicenseCategoryCollection licenseCategories = (ILicenseCategoryCollection)NewComponent("Welririx.CDR.BusinessLicense.LicenseCategoryCollection", CurrentUser.UserInfo);

						if (sParam.Trim() != "")
						{
							dbOpCol.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseCategory.Code", ComparisonOperator.Like, sParam));
						}

						if (sDesc.Trim() != "")
						{
							dbOpCol.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseCategory.Description", ComparisonOperator.Like, sDesc));
						}

						string effectiveOnlyName = this.GetDecoratedName("cbEffectiveOnly");
						if (effectiveOnlyName == null || (bool)GetControlValue(effectiveOnlyName))
						{
							DBOperativeCollection dbOpCol2 = new DBOperativeCollection();
							dbOpCol2.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseCategory.EffectiveDate", ComparisonOperator.Is, "null"));
							dbOpCol2.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseCategory.EffectiveDate", ComparisonOperator.LessEqualThan, Welririx.Core.ServerApplication.GetDateToday()));
							dbOpCol.Add(new IDOpNestCollection(dbOpCol2, Concatinator.Or, Concatinator.None));

							DBOperativeCollection dbOpCol3 = new DBOperativeCollection();
							dbOpCol3.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseCategory.ExpireDate", ComparisonOperator.Is, "null"));
							dbOpCol3.Add(new IDOperativeByCommonID("CDR.BusinessLicense",  "LicenseCategory.ExpireDate", ComparisonOperator.GreaterThan, Welririx.Core.ServerApplication.GetDateToday()));
							dbOpCol.Add(new IDOpNestCollection(dbOpCol3, Concatinator.Or, Concatinator.None));
						}

						oResult = licenseCategories.Load(dbOpCol);

						if (oResult.IsSuccess)
						{
							// The collection is cleared before copying so rows from the previous
							// search do not remain alongside the new matches.
							oLicType.LicenseCategories.Clear();
							foreach (ILicenseCategory oUnitUse in licenseCategories)
							{
								oResult = oLicType.LicenseCategories.Add(oUnitUse);
							}
						}
					}					
				}
			}
			return oResult;
		}

		/// <summary>
		/// Fills oCat from the first added grid row, or else from the first updated row; other rows
		/// are not read. It returns false when the grid state is missing, when the added code is
		/// blank, or when the updated code has no stored category. Blank date cells leave the dates
		/// unchanged, and non-blank ones go through DateTime.Parse, which throws a FormatException
		/// on text it cannot parse.
		/// </summary>
		private bool ValidateCode(ILicenseCategory oCat)
		{
			Result oResult = Result.Success;
			bool bValidate = true;

			GridState  gdCodes = (GridState) GetControlValue("gLicenseCategory");
			if ( gdCodes != null )
			{												
				if (oCat==null) { oCat = (ILicenseCategory)NewComponent("Welririx.CDR.BusinessLicense.LicenseCategory", CurrentUser.UserInfo); }

				if (gdCodes.AddedRows.Count > 0)
				{
					string sCode  = (gdCodes.AddedRows[0].Cells["gcCode"].Value).ToString();
					string sDesc  = (gdCodes.AddedRows[0].Cells["gcDescription"].Value).ToString();	
					string sDPDesc  = (gdCodes.AddedRows[0].Cells["gcDPDescription"].Value).ToString();	
					string sEffDate = (gdCodes.AddedRows[0].Cells["gcEffectiveDate"].Value).ToString();						
					string sExpDate = (gdCodes.AddedRows[0].Cells["gcExpireDate"].Value).ToString();						
					
					if (sCode.Trim() == "")
					{
						bValidate = false;
						SetValidationMessage("gLicenseCategory!gcCode", "Enter a code.");
					}
					else
					{
						oCat.Code = sCode;
						oCat.Description = sDesc;
					    oCat.DPDescription = sDPDesc;
						if (sEffDate.Trim() != "") oCat.EffectiveDate = DateTime.Parse(sEffDate);
						if (sExpDate.Trim() != "") oCat.ExpireDate = DateTime.Parse(sExpDate);
					}
				}
				else if (gdCodes.UpdatedRows.Count > 0)
				{
					string sCode  = (gdCodes.UpdatedRows[0].Cells["gcCode"].Value).ToString();
				    oCat.Code        = sCode;
				    
				    // The existing category is loaded by code before the grid values are copied
				    // over it, so Update works on a stored record; an unknown code sets the
				    // "Cannot find updating code." message.
				    oResult = oCat.LoadByKey();

					if (oResult.IsSuccess && !oResult.IsNoDataFound)
					{
						string sDesc  = (gdCodes.UpdatedRows[0].Cells["gcDescription"].Value).ToString();
						string sDPDesc  = (gdCodes.UpdatedRows[0].Cells["gcDPDescription"].Value).ToString();
						string sEffDate  = (gdCodes.UpdatedRows[0].Cells["gcEffectiveDate"].Value).ToString();						
						string sExpDate = (gdCodes.UpdatedRows[0].Cells["gcExpireDate"].Value).ToString();						

						oCat.Code = sCode;
						oCat.Description = sDesc;
                        oCat.DPDescription = sDPDesc;
						if (sEffDate.Trim() != "") oCat.EffectiveDate = DateTime.Parse(sEffDate);
						if (sExpDate.Trim() != "") oCat.ExpireDate = DateTime.Parse(sExpDate);
					}
					else
					{
						bValidate = false;
						SetValidationMessage("gLicenseCategory!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				bValidate = false;
			}

			return bValidate;
		}

		/// <summary>
		/// Re-runs the edit-box-driven search rather than the initial one, so after a save the grid
		/// reflects the current filter fields; the load and refresh results are combined.
		/// </summary>
		private Result RefreshCodeGrid()
		{
			Result oResult = Result.Success;
			
			oResult = LoadLicenseCategory(false);
			GridState  gdCodes = (GridState) GetControlValue("gLicenseCategory");
			if ( gdCodes != null )
			{										
				oResult += gdCodes.Refresh(true);
			}

			return oResult;
		}
	}

}
