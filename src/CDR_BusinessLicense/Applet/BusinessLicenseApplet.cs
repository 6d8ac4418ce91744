/*
 * Runs the tabs of a license start-application applet against the license application component
 * that CompList holds under m_CDRLICENSE. The sites, applicants, license information and
 * endorsements handlers save the current tab in state and use TabPageState flags so that their
 * constraint step is skipped once the flag is set. Changing the site resets SiteIsLoaded so the
 * site constraints are applied again. PrimarySite, read from the ddbSiteType drop-down, decides
 * whether the address or asset view is shown and which location fields are cleared. Map drawer
 * callbacks add, remove or set locations, then refresh the affected grids or tabs.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Security.SecuredObjects;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Util;
using Welririx.DataMiner;
using Welririx.Entitlement;
using Welririx.LegacySecurityH2k;
using Welririx.AssetManagement;
using Welririx.CDR ;
using Welririx.CDR.LicenseBase;
using Welririx.CDR.BusinessLicense;
using Welririx.CDR.Common;
using Welririx.Property;
using AMS = Welririx.AssetManagement.Search;
using Welririx.AssetManagement.Search;
using CDR = Welririx.CDR.Search;
using Welririx.BenchMark;
using BMS = Welririx.BenchMark.Search;
using Welririx.BenchMark.Search;
using ACS = Welririx.Address.Search;
using Welririx.Address.Search;

namespace Welririx.CDR.BusinessLicense
{
	public partial class BusinessLicenseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		/// <summary>
		/// Numeric codes for detail record failures: casting the parent or the detail, and creating
		/// an agency, a detail or a detail collection.
		/// </summary>
		private struct DetailErrors
		{
			public const int ParentCastError = 1;
			public const int DetailCastError = 2;
			public const int AgencyCreateError = 3;
			public const int DetailCreateError = 4;
			public const int DetailCollectionCreateError = 5;
		}


		//-----------------------------------------------------------------------------
		// <Description>
		//   Defining Validation Error enumeration
		// </Description>
		public enum eValidationErrors
		{
			/// <summary>
			/// Values start at 1, so a default zero value of this enum matches none of the named
			/// errors.
			/// </summary>
			LicenseTypeError = 1,
			PrimaryContactError = 2,
			ContactError = 3,
			PrimarySiteError = 4,
			AssociatedSiteError = 5,
			EndorsementError = 6,
			ConstraintError = 7,
			ValueError = 8,
            AgencyError = 9,
            LicenseError = 10
    }

		//-----------------------------------------------------------------------------
		// <Description>
		//   Performing OnSelectSiteRule Rule
		// </Description> 
		public void OnSelectSiteRule()
		{
			Result rResult = Result.Success;

			// PrimarySite is read from the drop-down first because the switch below and the later
			// SwapInfoControl path both branch on it.
			PrimarySite = (string)GetControlValue(GetDecoratedName("ddbSiteType"));
			ILicenseApplication Obj = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			// When no application component is held under m_CDRLICENSE, only a message box is
			// shown and no children or fields are touched.
			if(Obj != null)
			{
				rResult = ClearLinkedLocation();

				// Only the fields of the kind not chosen are cleared. Choosing address drops the
				// asset, floor and room, and choosing asset drops the address. Any other value
				// clears neither.
				switch(PrimarySite)
				{
					case "address":
						Obj.Asset.Clear();
						Obj.BuildingFloor.Clear();
						Obj.BuildingRoom.Clear();
				
						break;

					case "asset":
						Obj.Address.Clear();

						break;
				}
				// remove Address Child applet.
				VisualDelegate  AddressChild = FindChild("Welririx.Property.AddressFullApplet");
				if(AddressChild != null)
				{
					RemoveChild(AddressChild.AppletID);
				}

				// remove Asset Child applet.
				ArrayList rRemoveChildIDs = new ArrayList();
				foreach (VisualDelegate vdChild in this.ChildDelegates)
				{
					if (vdChild.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
						rRemoveChildIDs.Add(vdChild.AppletID);
				}
				foreach (string RemoveChildID in rRemoveChildIDs)
				{
					RemoveChild(RemoveChildID);
				}

				// Resetting SiteIsLoaded makes OnSelectSitesTab below run ApplyConstraintOnSiteTab
				// again instead of returning early, so the info view is rebuilt for the new site
				// kind.
				TabPageState objTabPageState = this.GetStateValue("TabPageState") as TabPageState;
				if (objTabPageState != null)
				{
					objTabPageState.SiteIsLoaded = false;
				}

				rResult = rResult + OnSelectSitesTab();
			}
			else
			{
				OpenMessageBox("Unable to get Application Component from the CompList.");
			}
		}

		/// <summary>
		/// Not allowed shows a blank page and hides the drop-down. Otherwise PrimarySite picks the
		/// view, and any value other than asset, null included, takes the address view. The address
		/// or asset control is marked required only when the constraint is STCT_SITE_REQUIRED.
		/// </summary>
		private Result SwapInfoControl(CDRConstraintsEnum siteConstraint)
		{
			Result rResult = Result.Success;
			if (siteConstraint == CDRConstraintsEnum.STCT_SITE_NOT_ALLOWED)
			{
				// Hide DropDown box
				rResult = rResult + this.SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/BldgDetailBlankPage.ascx");
				rResult = rResult + this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", false));
			}
			else
			{
				switch(PrimarySite)
				{
					case "address":
					default:
						// remove Address Child applet.
						VisualDelegate  AddressChild = FindChild("Welririx.Property.AddressFullApplet");
						if(AddressChild != null)
						{
							RemoveChild(AddressChild.AppletID);
						}
						rResult = rResult + this.SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/InfoAddress.ascx");
						
						// Shows the DropDown box
						rResult = rResult + this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));

						AddressControl uccAddress = (AddressControl)FindControl(GetDecoratedName("uccLicApplicationAddress"));
						if(uccAddress != null)
						{
							uccAddress.Required = siteConstraint == CDRConstraintsEnum.STCT_SITE_REQUIRED;
						}
						break;

					case "asset":
						rResult = rResult + this.SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/InfoAsset.ascx");
						
						// Shows the DropDown box
						rResult = rResult + this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));

						AssetControl assetControl = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
						if (assetControl != null)
						{
							assetControl.AssetRequired = siteConstraint == CDRConstraintsEnum.STCT_SITE_REQUIRED;
						}
						break;
				}
			}

			return rResult;
		}

		/// <summary>
		/// Applying constraint defined by the applet schema
		/// </summary>
		/// <returns></returns>
		private Result ApplyConstraintOnSiteTab()
		{
			// Two schema constraints are applied in order. The site constraint picks the info view
			// and the drop-down visibility. The associated-site constraint then sets the
			// associated property grid's add, edit and delete rights. The site grids are loaded
			// last, whatever either lookup returned.
			Result rResult = Result.Success;
			CDRConstraintsEnum siteConstraint = new CDRConstraintsEnum();
			CDRConstraintsEnum siteAssociatedConstraint = new CDRConstraintsEnum();
     
			if(GetDecoratedName("ddbSiteType") != null)
			{
				//set radio to match app type
				SetControlValue(GetDecoratedName("ddbSiteType"), PrimarySite);
			}

			rResult = GetConstraintSetting(CDRConstraintControlEnum.SITECONSTRAINT, out siteConstraint);
			if(rResult.IsSuccess)
			{
				// When an address child applet already exists, only its required flag is changed;
				// otherwise SwapInfoControl builds the view. Not allowed also clears all site data
				// and removes the child applets before hiding the drop-down.
				switch(siteConstraint)
				{
					case CDRConstraintsEnum.STCT_SITE_NOT_ALLOWED:
						rResult = rResult + ClearAllSiteInformation(true);
						rResult = rResult + this.SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/LicenseBlank.ascx");
						rResult = rResult + this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", false));
						break;

					case CDRConstraintsEnum.STCT_SITE_REQUIRED:
						VisualDelegate addressChild = FindChild("Welririx.Property.AddressFullApplet");
						if(addressChild != null)
						{
							rResult = rResult + this.CallChildApplet(addressChild, "SetRequired", true);
						}
						else
						{
							SwapInfoControl(siteConstraint);
						}
						rResult = rResult + this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));
						break;

					default:
						VisualDelegate addressChild2 = FindChild("Welririx.Property.AddressFullApplet");
						if(addressChild2 != null)
						{
							rResult = rResult + this.CallChildApplet(addressChild2, "SetRequired", false);
						}
						else
						{
							SwapInfoControl(siteConstraint);
						}
						break;
				}
			}

			rResult = GetConstraintSetting(CDRConstraintControlEnum.ASSOCSITECONSTRAINT, out siteAssociatedConstraint);
			// When a GridState exists, its flags are changed and it is refreshed. Otherwise the
			// Grid control is looked up and its flags are set directly.
			GridState grdState = (GridState)GetControlValue(GetDecoratedName("grAssocProp"));
			if(rResult.IsSuccess)
			{
				if(grdState != null)
				{
					//logic used to set control's properties like visibility and enable-ability
					switch (siteAssociatedConstraint)
					{
						// Address-only makes the associated grid read-only. Every other
						// constraint, unlisted ones included, allows add, edit and delete.
						case CDRConstraintsEnum.STCT_ADDRESS_ONLY:
							grdState.CanAdd = false;
							grdState.CanEdit = false;
							grdState.CanDelete = false;
							break;

						case CDRConstraintsEnum.STCT_SITE_OPTIONAL:
						case CDRConstraintsEnum.STCT_SITE_REQUIRED:
						default:
							grdState.CanAdd = true;
							grdState.CanEdit = true;
							grdState.CanDelete = true;
							break;
					}
					rResult = rResult + grdState.Refresh(true);
				}
				else
				{
					Grid grid = this.FindControl<Grid>(GetDecoratedName("grAssocProp"));
					if (grid != null)
					{
						//logic used to set control's properties like visibility and enable-ability
						switch (siteAssociatedConstraint)
						{
							case CDRConstraintsEnum.STCT_ADDRESS_ONLY:
								grid.CanAdd = false;
								grid.CanEdit = false;
								grid.CanDelete = false;
								break;

							case CDRConstraintsEnum.STCT_SITE_OPTIONAL:
							case CDRConstraintsEnum.STCT_SITE_REQUIRED:
							default:
								grid.CanAdd = true;
								grid.CanEdit = true;
								grid.CanDelete = true;
								break;
						}
					}
				}
			}

			// Load site data grids
			rResult = rResult + LoadSitesGrids();

			return rResult;
		}

		/// <summary>
		/// Clears the site data but leaves the child applets in place.
		/// </summary>
		private Result ClearAllSiteInformation()
		{
			return ClearAllSiteInformation(false);
		}

		/// <summary>
		/// The asset and address child applets are told to clear, and are also removed when
		/// bRemoveChild is true. Then the component's address, asset, floor, room and four linear
		/// measures are emptied, PrimaryFromEntry is set and the linked location is cleared last.
		/// The returned Result is the one from ClearLinkedLocation. Nothing is done when the
		/// component is missing.
		/// </summary>
		private Result ClearAllSiteInformation(bool bRemoveChild)
		{
			Result rResult = Result.Success;
			ILicenseApplication Obj = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

			if(Obj != null)
			{
					// Clear the child containing "Welririx.AssetManagement.AssetControl_".
					VisualDelegate assetChild = FindChildContaining("Welririx.AssetManagement.AssetControl_");
					if (assetChild != null)
					{
						rResult = CallChildApplet(assetChild, "ClearAssetControl");
						if (bRemoveChild == true)
						{
							RemoveChild(assetChild.AppletID);
						}
					}
			
					// Clear the Main Address Child applet.
					VisualDelegate AddressChild = FindChild("Welririx.Property.AddressFullApplet");

					if(AddressChild != null)
					{
						rResult = CallChildApplet(AddressChild, "ClearAddress");
						if (bRemoveChild == true)
						{
							RemoveChild(AddressChild.AppletID);
						}
					}

					Obj.Address.Clear();
					PrimaryFromEntry = true;
					Obj.Asset.Clear();
					Obj.BuildingFloor.Clear();
					Obj.BuildingRoom.Clear();
					Obj.LinearFromFeet = 0;
					Obj.LinearFromMeters = 0;
					Obj.LinearToFeet = 0;
					Obj.LinearToMeters = 0;

				rResult = ClearLinkedLocation();
			}
			return rResult;
		}

		private Result ClearAllAssocSites()
		{
			// Removes every associated property that is not a linked location. Items are first
			// copied into a fresh collection so that license.AssociatedProperties is not modified
			// during its own enumeration. The Result of the last Remove is returned, or Success
			// when nothing was removed.
			Result rResult = Result.Success;
			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

			if (license != null)
			{
				// Go through AssociatedPropertyCollection and remove non-linkedlocation property
				IAssociatedPropertyCollection itemsToBeRemoved = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.BusinessLicense.AssociatedPropertyCollection", CurrentUser);
				foreach (IAssociatedProperty site in license.AssociatedProperties)
				{
					if (!site.isLinkedLocation)
						itemsToBeRemoved.Add(site);
				}
				foreach (IAssociatedProperty site in itemsToBeRemoved)
				{
					rResult = license.AssociatedProperties.Remove(site);
				}
			}
			return rResult;
		}

		//---------------------------------------------------------------------------
		// <Description>
		//   Performing OnValidateTabPage event. 
		// </Description>
		//---------------------------------------------------------------------------
		public Result OnValidateTabPage(params object[] ids)
		{
			// ids[0] names the tab being moved to. Child applet validation runs first, and any
			// failure or warning stops here. Then the linked location is refilled from the license
			// address key and the site grids are reloaded. The tab changes only when
			// ValidatePageControls passes.
			Result rResult = Result.Success;

			if(ids.Length > 0 )
			{
				ValidationType = "Tab";
				NextTab = (string)ids[0];

				rResult = ValidateChildApplets();
				if (!rResult.IsSuccess || rResult.Severity == ResultSeverity.Warning)
				{
					return rResult;
				}

				ILicenseApplication License = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
				if (License != null)
				{
					rResult = FillLinkedLocation(ApplicationSiteOption.Address, License.Address.AddressKey);
					if (rResult.IsSuccess)
					{
						rResult = LoadSitesGrids();
					}
				}

				if(ValidatePageControls())
				{
					rResult = rResult + SetCurrentTab("tpApplInfo", (string)ids[0]);
				}
			}

			return rResult;
		}

		/// <summary>
		///  This event will get called on selection of the tab "APPLICATION/SITE"
		/// </summary>
		/// <param name="keys"></param>
		/// <returns></returns>
		public Result Rule_swpSites(params object[] keys)
		{
			Result rResult = Result.Success;

			// keys[0] names the tab page to fill with the site tab control.
			rResult = base.FillTab(GetDecoratedName("tpApplInfo"), (string)keys[0], PagePath + "/StartLicSiteTab.ascx");

			// SiteTabDecorator is computed once, as the ClientID text before "ctlInfo". For a
			// ClientID of "tp_pg_ctlInfo", IndexOf gives 6 and the prefix is "tp_pg_". Later
			// SwapView calls put this prefix in front of "ctlInfo".
			if (SiteTabDecorator == null)
			{
				UserControlContainer Site = (UserControlContainer)FindControl("ctlInfo");
				if (Site != null)
				{
					SiteTabDecorator = Site.ClientID.Substring(0, Site.ClientID.IndexOf("ctlInfo"));
				}
			}

			// The Asset choice is added to the drop-down only when HasAsset is set, so without it
			// the list offers no asset entry.
			if (HasAsset)
			{
				DropDownBox siteTypes = (DropDownBox)FindControl("ddbSiteType");
				DropDownItem assetItem = new DropDownItem();
				if (siteTypes != null && assetItem != null)
				{
					assetItem.ID = "ddiAsset";
					assetItem.Value = "asset";
					assetItem.Text = "Asset";
					assetItem.Image = "";

					siteTypes.AddItem(assetItem);
				}
			}

			// select the current primary setting
			SetControlValue("ddbSiteType", PrimarySite);

			return rResult;
		}

		public Result Rule_swpContacts(params object[] keys)
		{
			Result rResult = Result.Success;

			rResult = rResult + base.FillTab("tpApplInfo", "tpgApplApplicants", PagePath + "/StartLicContactsTab.ascx");

			// The prefix is derived the same way as on the site tab, from the contact container's
			// ClientID.
			if (ContactTabDecorator == null)
			{
				UserControlContainer Contact = (UserControlContainer)FindControl("uccLicenseContact");
				if (Contact != null)
				{
					ContactTabDecorator = Contact.ClientID.Substring(0, Contact.ClientID.IndexOf("uccLicenseContact"));
				}
			}

			return rResult;
		}

		/// <summary>
		///  This event will get called on selection of the tab "License Information"
		/// </summary>
		/// <param name="keys"></param>
		/// <returns></returns>
		public Result Rule_swpLicenseInformation(params object[] keys)
		{
			Result rResult = Result.Success;

			rResult = rResult + base.FillTab(GetDecoratedName("tpApplInfo"), (string)keys[0], PagePath + "/StartLicLicInfoTab.ascx");
			return rResult;
		}

		public Result Rule_swpEndorsements(params object[] keys)
		{
			Result rResult = Result.Success;

			rResult = base.FillTab(GetDecoratedName("tpApplInfo"), (string)keys[0], PagePath + "/StartLicEndorsementsTab.ascx");
			return rResult;
		}

		public Result Rule_swpDetails(params object[] keys)
		{
			Result rResult = Result.Success;

			rResult = base.FillTab(GetDecoratedName("tpApplInfo"), (string)keys[0], PagePath + "/StartLicDetailsTab.ascx");

			// Detail records are reloaded only when a component is registered under the ID
			// "LicenseApplication".
			ILicenseApplication BldgPermit = (ILicenseApplication)CompList.GetByID("LicenseApplication");
			if(BldgPermit != null)
			{
				rResult = ReloadAgencyDetailRecords(true);
			}

			return rResult;		
		}

		public Result OnSelectSitesTab()
		{
			Result rResult = Result.Success;

			(this as Applet).SaveStateValue(m_CurrentTab, "tpgApplSites");

			// The tab is saved in state before the loaded flag is checked, so the current tab is
			// updated even when the constraint step is skipped. When state holds no TabPageState,
			// the constraints run on every selection.
			TabPageState objTabPageState = this.GetStateValue("TabPageState") as TabPageState;
			if (objTabPageState != null)
			{
				if(objTabPageState.SiteIsLoaded)
				{
					return rResult;
				}
				objTabPageState.SiteIsLoaded = true;
			}
			rResult = ApplyConstraintOnSiteTab();

			return rResult;
		}

		public Result OnSelectApplicantsTab()
		{
			Result rResult = Result.Success;

			(this as Applet).SaveStateValue(m_CurrentTab, "tpgApplApplicants");

			TabPageState objTabPageState = this.GetStateValue("TabPageState") as TabPageState;
			if (objTabPageState != null)
			{
				if(objTabPageState.ContactIsLoaded)
				{
					return rResult;
				}
				objTabPageState.ContactIsLoaded = true;
			}
			rResult = rResult + ApplyConstraintOnApplicantTab(false);

			return rResult;
		}

		public Result OnSelectLicenseInformationTab()
		{
			Result rResult = Result.Success;

			(this as Applet).SaveStateValue(m_CurrentTab, "tpgApplJobDescription");

			TabPageState objTabPageState = this.GetStateValue("TabPageState") as TabPageState;
			if (objTabPageState != null)
			{
				if(objTabPageState.InfoIsLoaded)
				{
					return rResult;
				}
				objTabPageState.InfoIsLoaded = true;
			}
			rResult = ApplyConstraintOnLicenseInformationTab();

			return rResult;
		}

		public Result OnSelectEndorsementsTab()
		{
			Result rResult = Result.Success;

			(this as Applet).SaveStateValue(m_CurrentTab, "tpgApplEndorsements");

			TabPageState objTabPageState = this.GetStateValue("TabPageState") as TabPageState;
			if (objTabPageState != null)
			{
				if(objTabPageState.EndorsementIsLoaded)
				{
					return rResult;
				}
				objTabPageState.EndorsementIsLoaded = true;
			}

			// EndorsementIsLoaded is already set at this point. If
			// ApplyConstraintOnEndorsementsTab throws, the exception becomes an error Result with
			// code -1, and the next selection of the tab does not retry it.
			try
			{
				rResult = rResult + ApplyConstraintOnEndorsementsTab();
			}
			catch (System.Exception ex)
			{
				rResult = new Result(-1,ResultSeverity.Error,ex);
			}

			return rResult;
		}

		/// <summary>
		/// Called from choosing the Workbench menu item in the UcsStart page.
		/// </summary>
		/// <returns>
		/// subsequent processes called
		/// return results
		/// </returns>
		public Result OnSelectWorkbenchTab()
		{
			IsDetailTabClicked = true;

			Result rResult = Result.Success;

			(this as Applet).SaveStateValue(m_CurrentTab, "tpgApplDetails");

			// Agency detail records are reloaded on every selection, before any loaded-flag check.
			rResult = rResult + ReloadAgencyDetailRecords(false);

			// DATAMINERFLAG makes the BeforeWorkbench data miners run at most once per state. The
			// flag is saved before they run, so a failing run shows an error box and is not
			// repeated.
			if (!(bool)(this as Applet).GetStateValue(DATAMINERFLAG))
			{
				ILicenseApplication obj = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
				if (obj != null)
				{
					this.SaveStateValue(DATAMINERFLAG, true);
					Result rDataMinerResult = obj.ProcessesDataMiners("Welririx.CDR.BusinessLicense.BusinessLicenseApplet:BeforeWorkbench", "GIS");
					if (!rDataMinerResult.IsSuccess)
					{
						OpenErrorBox(rDataMinerResult);
					}
				}
			}

			// DetailsIsLoaded is set here but guards no further work, since both paths return
			// rResult.
			TabPageState objTabPageState = this.GetStateValue("TabPageState") as TabPageState;
			if (objTabPageState != null)
			{
				if(objTabPageState.DetailsIsLoaded)
				{
					return rResult;
				}
				objTabPageState.DetailsIsLoaded = true;
			}
			return rResult;
		}

		//-----------------------------------------------------------------------------
		// <Description>
		//   Performing GetLicTypeValidationFlags 
		// </Description> 
		private Result GetLicTypeValidationFlags(
			string		        sLicType,
			out bool            bIsValid, 
			out bool            bIsExpired, 
			out bool            bIsEmpty, 
			out string          sMessage)
		{
			// The access right is looked up with sLicType, but validity, expiry and emptiness come
			// from ValidateLicenseType on the component's own license type. The returned Result is
			// always Success; the outcome is carried in the out values and sMessage.
			Result rResult = Result.Success;
			Result rMessageResult = Result.Success;
			bool   bIsAccessRight = false;

			bIsValid = false;
			bIsExpired = false;
			bIsEmpty = false;
			sMessage = "";

			// A null, empty or single-space type leaves bIsAccessRight false.
			if (sLicType != null && sLicType.Length > 0 && sLicType != " ")
			{	
				bIsAccessRight =  CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicType + "/License/Start License/Start License");
			}

			ValidateLicenseType(false, out bIsValid, out bIsExpired, out bIsEmpty);

			// The checks run in order. Valid, not expired and no access right gives the no-access
			// message. Valid and expired gives the expired message whatever the access right. Not
			// valid gives the invalid message. An empty type counts as valid and matches no
			// branch, so sMessage stays empty. Each message falls back to fixed text when the
			// local string is not found.
			if((!bIsEmpty && !bIsExpired && bIsValid != false) && !bIsAccessRight)
			{
				//access denied to this license type
				rMessageResult = base.LoadLocalString(out sMessage , "NoAccessLicType");
				if (rMessageResult.IsNoDataFound) sMessage = "User does not have access rights to this license type";
			}
			else if ((!bIsEmpty && bIsExpired != false && bIsValid != false) )
			{
				//license type has expired
				rMessageResult = base.LoadLocalString(out sMessage , "ExpiredLicType");
				if (rMessageResult.IsNoDataFound) sMessage = "License type has expired";
			}
			else if(!bIsValid)
			{
				//invalid license type
				rMessageResult = base.LoadLocalString(out sMessage, "InvalidLicType");
				if (rMessageResult.IsNoDataFound) sMessage = "Invalid license type";
			}
		
			return rResult;
		}

		//-----------------------------------------------------------------------------
		// <Description>
		//   Performing ValidateLicenseType 
		// </Description> 
		private Result ValidateLicenseType(bool bUpdateTypeKey, out bool bIsValid, out bool bIsExpired, out bool bIsEmpty)
		{
			// bIsEmpty starts true and bIsValid false, so a missing component yields empty and
			// invalid. A blank or single-space type yields empty and valid without loading
			// anything.
			Result rResult = Result.Success;
			ILicenseApplication License = (ILicenseApplication) CompList.GetByID(m_CDRLICENSE);

			bIsExpired = false;
			bIsValid = false;
			bIsEmpty = true;

			if (License != null)
			{
				if(License.LicenseType.LicenseType.Length == 0 || License.LicenseType.LicenseType == " ")
				{
					bIsValid = true;
					return rResult;
				}
				bIsEmpty = false;
				ILicenseType LicTypeObj = (ILicenseType) ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseType", null, CurrentUser);
				if(LicTypeObj != null)
				{
					LicTypeObj.LicenseType = License.LicenseType.LicenseType;
					rResult = LicTypeObj.LoadByID();
				
					// Only a successful load that found data, with a LicenseTypeKey above 1, marks
					// the type valid; in every other case bIsValid stays false.
					if(!rResult.HasFailed && rResult.IsSuccess && rResult.Code != Result.NoDataFound.Code)
					{
						if(LicTypeObj.LicenseTypeKey > 1)
						{
							DateTime ExpireDate = LicTypeObj.ExpireDate;
							DateTime dtTime = System.DateTime.Now;
							// Expiry is compared by date only. With an ExpireDate on the 10th, the
							// type counts as expired from the 10th onward. An empty expire date
							// never expires.
							if(!Component.IsEmptyValue(ExpireDate.Date))
							{
								if(dtTime.Date >= ExpireDate.Date)
								{
									bIsExpired = true;
								}
							}

							// The loaded key is copied back onto the application's license type
							// only when bUpdateTypeKey is true.
							if(bUpdateTypeKey)
							{
								License.LicenseType.LicenseTypeKey = LicTypeObj.LicenseTypeKey;
							}
							bIsValid = true;
						}
					}
				}
			}

			return rResult;
		}


		// Gis integration
		public Result OnSelectFromMapDrawer(ComponentList complist)
		{
			// Each map drawer component is wrapped in a new associated property that carries its
			// address, parcel, property or asset key and the matching type. It is then passed to
			// OnAssocPopupClosed, as if it had been chosen in the popup. Assets are taken only
			// when HasAsset is set. A component that matches no branch is still passed on, with no
			// key or type set here. A null entry shows a message box, and the loop continues.
			Result rResult = Result.Success;
			IDictionaryEnumerator IDictEnum = (IDictionaryEnumerator)complist.GetEnumerator();
			if (IDictEnum != null)
			{
				while (IDictEnum.MoveNext())
				{
					object[] param = new object[1];
					IComponent comp = IDictEnum.Value as IComponent;
					IAssociatedProperty associatedpropComponent = (IAssociatedProperty)NewComponent<IAssociatedProperty>();

					if (comp != null)
					{
						if (comp is IAddress)
						{
							associatedpropComponent.Address.AddressKey = ((IAddress)comp).AddressKey;
							associatedpropComponent.Type = ApplicationSiteOption.Address;
						}
						else if (comp is IParcel)
						{
							associatedpropComponent.Parcel.ParcelKey = ((IParcel)comp).ParcelKey;
							associatedpropComponent.Type = ApplicationSiteOption.Parcel;
						}
						else if (comp is IPropertyInformation)
						{
							associatedpropComponent.Property.PropertyKey = ((IPropertyInformation)comp).PropertyKey;
							associatedpropComponent.Type = ApplicationSiteOption.DevelopmentProject;
						}
						else if (comp is IBaseAsset && HasAsset)
						{
							associatedpropComponent.Asset.AssetKey = ((IBaseAsset)comp).AssetKey;
							associatedpropComponent.Type = ApplicationSiteOption.Asset;
						}

						param[0] = associatedpropComponent;
						OnAssocPopupClosed(param);
					}
					else
					{
						OpenMessageBox("Unable to get Component from the CompList.");
					}
				}			
			}
			return rResult;
		}

		public Result OnRemoveFromMapDrawer(ComponentList complist)
		{
			// Associated properties are matched by type and key against each map drawer component.
			// Matches are collected first and removed only after the loops, so the collection is
			// not changed while it is being enumerated. The grid is refreshed afterwards.
			Result rResult = Result.Success;
			IDictionaryEnumerator IDictEnum = (IDictionaryEnumerator)complist.GetEnumerator();
			if (IDictEnum != null)
			{
				ILicenseApplication License = (ILicenseApplication) CompList.GetByID(m_CDRLICENSE);

				List<IAssociatedProperty> AssociatedPropertyList = new List<IAssociatedProperty>();     

				while (IDictEnum.MoveNext())
				{
					IComponent comp = IDictEnum.Value as IComponent;
					if (comp != null)
					{
						foreach (IAssociatedProperty assocProp in License.AssociatedProperties)
						{
							switch(assocProp.Type)
							{
								case ApplicationSiteOption.Address:
									if ((comp is IAddress) && (assocProp.Address.AddressKey == ((IAddress)comp).AddressKey))
										AssociatedPropertyList.Add(assocProp);
									break;
								case ApplicationSiteOption.Parcel:
									if ((comp is IParcel) && (assocProp.Parcel.ParcelKey == ((IParcel)comp).ParcelKey))
										AssociatedPropertyList.Add(assocProp);
									break;
								case ApplicationSiteOption.DevelopmentProject:
									if ((comp is IPropertyInformation) && (assocProp.Property.PropertyKey == ((IPropertyInformation)comp).PropertyKey))
										AssociatedPropertyList.Add(assocProp);
									break;
								case ApplicationSiteOption.Asset:
									if ((comp is IBaseAsset) && (assocProp.Asset.AssetKey == ((IBaseAsset)comp).AssetKey))
										AssociatedPropertyList.Add(assocProp);
									break;
							}
						}
					}
				}

				foreach (IAssociatedProperty assocProp in AssociatedPropertyList)
				{
					License.AssociatedProperties.Remove(assocProp);
				}

				// Refresh the grid
				rResult = RefreshAssocPropGrid();
			}
			return rResult;
		}

		//-----------------------------------------------------------------------------
		// <Description>
		//   Performing On After Accepting MapDrawer Selection . 
		// </Description>
		//-----------------------------------------------------------------------------
		public Result OnMapDrawerSetLocation(IComponent SelectedComp)
		{
			// Only a loaded component whose primary key is an int greater than 1 is accepted. Site
			// data is cleared first. Then the address or asset key is set, and ddbSiteType is set
			// to match before OnSelectSiteRule, which reads the drop-down into PrimarySite.
			// Setting the control afterwards would make that rule act on the old site kind.
			Result rResult = Result.Success;
			ILicenseApplication obj = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (obj != null)
			{
				if (SelectedComp != null && SelectedComp.IsLoaded && SelectedComp.PrimaryKey is int && Converter.CastToInt(SelectedComp.PrimaryKey) > 1)
				{
					rResult = ClearAllSiteInformation();
					if (rResult.IsSuccess)
					{
						//set data on this level
						if (SelectedComp is IAddress)
						{
							obj.Address.PrimaryKey = SelectedComp.PrimaryKey;

							rResult = SetControlValue(GetDecoratedName("ddbSiteType"),"address");
						}
						else if (SelectedComp is IBaseAsset)
						{
							// An asset without HasAsset sets no key, but OnSelectSiteRule and
							// FillLinkedLocation still run.
							if (HasAsset)
							{
								obj.Asset.PrimaryKey = SelectedComp.PrimaryKey;
								rResult = SetControlValue(GetDecoratedName("ddbSiteType"), "asset");
							}
						}
						else
						{
							// Other component types return here and skip the tab refresh below.
							return rResult;
						}

						OnSelectSiteRule();

						FillLinkedLocation();
					}
				}
			}
			else
			{
				OpenMessageBox("Unable to get BuildingApplication from the CompList.");
			}

			// Have to refresh Grids on Preview and Site
			TabPageState objTabPageState = this.GetStateValue("TabPageState") as TabPageState;
			if (objTabPageState != null)
			{
				objTabPageState.SiteIsLoaded = false;
				objTabPageState.ContactIsLoaded = false;
			}
			switch  ((string)(this as Applet).GetStateValue(m_CurrentTab))
			{
				case "tpgApplSites":
					SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplSites");
					break;
				case "tpgApplApplicants":
					SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplApplicants");
					break;
			}

			return rResult;
		}


	}
}
