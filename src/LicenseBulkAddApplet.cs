//Revision #1 - 2008-09-08 - All -	All changes noted below are ADDED unless otherwise noted
#region Namespaces

using System;
using System.Web.UI;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;
using Welririx.CDR;
using Welririx.CDR.BusinessLicense;
using Welririx.Resources;

#endregion

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Creates many copies of one business license application from a single web page. InitView
	/// stores the source license key, seeds a copy-site list from the source's own address or
	/// asset, and opens the page. InitialLoad then builds one of two views, chosen by the stored
	/// current page name: the main bulk-add page (license type, related-link check boxes, site-rule
	/// drawer, map button access) or the modal contact editor. The user picks a site rule and
	/// builds a list of new sites through the select popup, the map drawer or the grid, while check
	/// box events record copy options in a PageValues object held in session state.
	/// OnCreateApplicationGroup works out how many licenses to make, and OnCreateLicense loops that
	/// many times, filling one reused new license from the source, saving it and collecting its key
	/// for CloseView. Session keys written here persist across postbacks and are removed in
	/// CleanUpStateSettings.
	/// </summary>
	public class LicenseBulkAddApplet:BaseApplicationGroupAddApplet
	{

		/// <summary>
		/// Name of the server license that, together with the template's asset setting, decides
		/// whether asset sites are allowed (see HasAsset).
		/// </summary>
		private const string m_Asset		= "Asset Management";
		/// <summary>
		/// CompList ID of the license application component; it is also a segment of the access
		/// paths in SetAccess and the first element of the key array passed to CloseView.
		/// </summary>
		private const string m_LICENSE		= "License";
		/// <summary>
		/// CompList ID of the collection of sites the user enters; under the "EnterPrimarySites"
		/// rule one license is created per entry, in collection order.
		/// </summary>
		private const string m_NEWPROPS		= "NewSiteProperties";
		/// <summary>
		/// CompList ID of the collection that receives the source license's primary site in
		/// AddSourceProperty.
		/// </summary>
		private const string m_COPYPROP		= "CopySiteProperties";

		/// <summary>
		/// Session key of the PageValues object that records which check boxes are ticked.
		/// </summary>
		private const string m_PAGEVALUES	= "PageValues";
		/// <summary>
		/// Session key of the page name currently shown; InitialLoad branches on it.
		/// </summary>
		private const string m_CurrPage		= "CurrentPage";
		/// <summary>
		/// CompList ID of the default licensee contact created in SetDefaultValues and edited on
		/// the modal contact page.
		/// </summary>
		private const string m_LicenseContact = "LicenseContact"; 
		private const string PrimaryApplicantCompId = "PrimaryApplicant";

		/// <summary>
		/// CompList ID of the license type component, loaded from the license's application type in
		/// InitialLoad and reloaded in OnLicTypeChanged.
		/// </summary>
		private const string m_LICENSETYPE	= "LicenseType";

		private const int GENERAL_ERROR			= -1;
		private const int LIC_NOT_FOUND_CODE	= -2;

		private const string APP_NOT_FOUND_STRING     = "LicBulkAddApplet_AppNotFound";

		// For the Session Persistent Member Variables on this Applet
		#region Session Persistent Member Variables
		private PageValues GroupAddSettings
		{
			// SetDefaultValues stores a new instance here; OnCreateLicense refuses to create
			// anything while this reads null.
			get { return (PageValues)GetStateValue(m_PAGEVALUES); }
			set { SaveStateValue(m_PAGEVALUES, value); }
		}

		private int PropertiesCount 
		{
			// Number of entries in the new-site list, mirrored into ebNumberToCreate.
			// SetDefaultValues sets it to zero, AddNewProperties adds one per successfully added
			// site, and the grid, popup and duplicate handlers reset it to the collection's
			// current count.
			get { return (int)GetStateValue("PropertiesCount"); }
			set { SaveStateValue("PropertiesCount", value); }
		}

		private string CurrentPage 
		{
			// Holds "LicenseBulkAdd.aspx" for the main page or "LicenseContactEditDetail.aspx"
			// while the modal contact editor is open; InitialLoad decides what to build from this
			// value.
			get { return (string)GetStateValue(m_CurrPage); }
			set { SaveStateValue(m_CurrPage, value); }
		}

		private bool bIsDefaultLicenseeSelected
		{
			// A missing state value reads as false, so the flag stays false until
			// OnLicenseContactEditSave sets it after the contact is saved; OnCreateLicense clears
			// it again at its end when HasCDRBillingLicense is true.
			get { return (GetStateValue("bIsDefaultLicenseeSelected") != null) && (bool)GetStateValue("bIsDefaultLicenseeSelected"); }
			set { SaveStateValue("bIsDefaultLicenseeSelected", value); }
		}

		private int NextKey
		{
			get
			{
				// Each read advances the stored counter: the first read stores and returns 0,
				// later reads return 1, 2, 3 and so on. OnSitePopupClosed uses it to give each
				// incoming site a distinct AssociatedPropertyKey for the session; clearing
				// "NextKey" restarts the sequence at 0.
				if (GetStateValue<int?>("NextKey").HasValue)
				{
					int key = GetStateValue<int>("NextKey") + 1;
					SaveStateValue("NextKey", key);
					return key;
				}
				else
				{
					SaveStateValue("NextKey", 0);
					return 0;
				}
			}
		}


		protected bool HasAsset
		{
			get
			{
				// Computed once and cached in session state. It loads the business license
				// template setup and allows assets only when the template shows assets and the
				// user holds the asset management server license; the setter or
				// CleanUpStateSettings replace or drop the cached value.
				if (GetStateValue("HasAsset") == null)
				{
					Result result = Result.Success;

					#region Template setup

					CDR.ITemplateSetup templateSetup = NewComponent<CDR.ITemplateSetup>();
					templateSetup.CDRProductFamily = CDRProductFamily.BusinessLicense;
					result += templateSetup.LoadByKey();
					#endregion

					bool buy = templateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
					SaveStateValue("HasAsset", buy);
					return buy;
				}
				else
					return (bool) GetStateValue("HasAsset");
			}

			set 
			{
				SaveStateValue("HasAsset", value);
			}
		}

		#endregion Session Persistent Member Variables

		public override Result InitView(Object key)
		{
			// Entry point given the source license key, which must be a boxed int because of the
			// cast below and the later cast in OnCreateApplicationGroup. It loads the source
			// license, records its type and seeds the copy-site collection, then opens the
			// bulk-add window at 800 by 636.
			Result result = Result.Success;
			
			// Read back as an int by OnCreateApplicationGroup when the licenses are created.
			SaveStateValue("SourceLicKey", key);
			#region license application

			ILicenseApplication Lic = (ILicenseApplication)CompList.GetByID(m_LICENSE);
			Lic.LicenseKey = (int)key;
			Lic.LoadByKey();
			// Stored so OnLicTypeChanged can tell whether the user picked a type different from
			// the source's.
			SaveStateValue("SourceLicType", Lic.LicenseType.LicenseType);
			if (Lic != null)
				AddSourceProperty(Lic);
			#endregion

			string sTitle = "License Application";
			result += LoadLocalString(ref sTitle, "BulkAddTitle");
			
			//Remeber current page name for modal close
			CurrentPage = "LicenseBulkAdd.aspx";
			// The window opens only when the title lookup and earlier steps succeeded; otherwise
			// the failed result is returned with no window.
			if (result.IsSuccess)
				result = OpenWindow( PagePath  + "/LicenseBulkAdd.aspx", 800, 636);
			
			SaveStateValue("InitLoad", true);
			return result;
		}

		// This method is called from LicenseAlterApplet
		public Result InitView(int LicKey, Hashtable htPropKeys, bool isGroup)
		{
			// Each hashtable entry maps a site kind (ApplicationSiteOption) to an ArrayList of int
			// keys of that kind; all of them are added to the new-site list before the page opens,
			// so InitialLoad can find the list non-empty and preselect "EnterPrimarySites".
			Result result = Result.Success;
			if(htPropKeys != null)
			{
				IDictionaryEnumerator e = htPropKeys.GetEnumerator();
				while(e.MoveNext())
					result = AddNewProperties((ArrayList)e.Value, (ApplicationSiteOption)e.Key);
			}
	
			result += InitView((object)LicKey);
			return result;
		}

		private Result SetAccess()
		{		
			// Keeps the map drawer button disabled unless a saved license (key above 1) is present
			// and the user passes two access checks: the map action under the license's
			// application type, and the same action under the license's current status code.
			// Example: a license with key 1 leaves canMap false and the button disabled.
			Result result = Result.Success;
			bool canMap = false;
			
			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_LICENSE);

			if ((license != null) && (license.LicenseKey > 1))
			{
				canMap = CurrentUser.HasAccess("CDR"
					, "Business License"
					, "Application Types"
					, license.LicenseType.LicenseType
					, m_LICENSE
					, "View License"
					, "Action Menu"
					, "Group Add"
					, "View Map") && CurrentUser.HasAccess("CDR"
					, "Business License"
					, "Status Codes"
					, m_LICENSE
					, "View License"
					, "Action Menu"
					, "Group Add"
					, "View Map"
					, "View"
					, "Status"
					, license.BusinessLicenseStatus.Code);
			}


			result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", (!canMap)));
			return result;
		}

		private Result AddNewProperties(ArrayList alKeys, ApplicationSiteOption pType)
		{
			// Builds one associated property for each key of the given kind and appends it to the
			// new-site list. When the user holds the "CDR Billing" server license, only sites with
			// at least one current owner are added; the others are skipped and a single message is
			// shown after the loop, however many were skipped.
			Result result = Result.Success;	

			bool showDialog = false;

			IAssociatedPropertyCollection but = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
			
			IAssociatedProperty apolink = null;
			foreach(int key in alKeys)
			{
				apolink = (IAssociatedProperty)NewComponent("Welririx.CDR.BusinessLicense.AssociatedProperty");
				// The key comes from the count before the add, so with three entries the next site
				// gets key 4; a skipped site is not added, so the next site reuses the same key.
				apolink.AssociatedPropertyKey = but.Count + 1;
				switch (pType)
				{
					case ApplicationSiteOption.AddressParcel:
						apolink.Parcel.ParcelKey = key;
						apolink.Type= ApplicationSiteOption.AddressParcel;
						break;
					case ApplicationSiteOption.Address:
						apolink.Address.AddressKey = key;
						apolink.Type = ApplicationSiteOption.Address;
						break;
					case ApplicationSiteOption.Property:
						apolink.Property.PropertyKey = key;
						apolink.Type= ApplicationSiteOption.Property;
						break;
					case ApplicationSiteOption.Asset:
						apolink.Asset.AssetKey = key;
						apolink.Type= ApplicationSiteOption.Asset;
						break;
				}

				//Revision #1 start
				//Determine if the associated property has any applicants
				if (CurrentUser.HasPurchasedServerLicense("CDR Billing") == true)
				{
					// Passes the enum member name; IsApplicantAvailable compares its upper-case
					// form with a fixed set of names.
					if ((IsApplicantAvailable(key, pType.ToString())))
					{
						//Add the Site and increment count
						result = but.Add(apolink);
						if (result.IsSuccess)
						{
							// The count moves only on a successful add, which keeps it equal to
							// the collection size.
							PropertiesCount++;
						}
					}
					else
					{
						showDialog = true;
					}
				}
				else
				{
					result = but.Add(apolink);
					if (result.IsSuccess)
						PropertiesCount++;
				}
				//Revision #1 end
			}
			//Revision #1 start
			if (showDialog == true)
			{
				DisplayMessage("AssociatedPropertyMissingApplicants");
			}
			//Revision #1 end
			return result;
		}

		private Result AddSourceProperty(ILicenseApplication SourceLic)
		{
			// Copies the source license's primary site into the copy-site collection: its address
			// when the address key is above 1, otherwise its asset together with floor, room and
			// linear range. When neither key exceeds 1, nothing is added and the result stays
			// Success.
			Result result = Result.Success;

			IAssociatedPropertyCollection spc = (IAssociatedPropertyCollection)CompList.GetByID(m_COPYPROP);
			
			IAssociatedProperty apo = (IAssociatedProperty)NewComponent("Welririx.CDR.BusinessLicense.AssociatedProperty");

			if (SourceLic.Address.AddressKey > 1)
			{
				apo.Type = ApplicationSiteOption.Address;
				apo.Address.AddressKey = SourceLic.Address.AddressKey;
				
				result = spc.Add(apo);
			}
			else if (SourceLic.Asset.AssetKey > 1)
			{
				apo.Type = ApplicationSiteOption.Asset;
				apo.Asset.AssetKey = SourceLic.Asset.AssetKey;
				apo.BuildingFloor.FloorDetailKey = SourceLic.BuildingFloor.FloorDetailKey;
				apo.BuildingRoom.RoomDetailKey = SourceLic.BuildingRoom.RoomDetailKey;
				apo.LinearFromFeet = SourceLic.LinearFromFeet;
				apo.LinearFromMeters = SourceLic.LinearFromMeters;
				apo.LinearToFeet = SourceLic.LinearToFeet;
				apo.LinearToMeters = SourceLic.LinearToMeters;

				result = spc.Add(apo);
			}
			return result;
		}

		protected override Result InitialLoad()
		{
			// Builds the view named by CurrentPage. For the modal contact page it either saves the
			// already chosen licensee at once or installs a fresh contact control and replaces the
			// OK, Cancel and Close buttons with a single Save. For the main page it loads the
			// license type, hides related-link check boxes, applies the site rule and sets map
			// access.
			Result result = Result.Success;

			result += base.InitialLoad();
			// This branch runs after OnCreateLicense has switched CurrentPage to the modal contact
			// editor.
			if (CurrentPage == "LicenseContactEditDetail.aspx")
			{
				string cAppName = "";
				string sKeyValue = "";

				cAppName = "Welririx.Resources.ContactControlApplet";
				sKeyValue = "LicenseContact.Contact.ContactKey";

				// When a licensee has already been chosen, the contact control is swapped into its
				// container and the save path runs straight away without waiting for user input.
				if (bIsDefaultLicenseeSelected)
				{
					result = ChangeContainerChild("UccLicenseContact", null, cAppName, sKeyValue, false, new Object[] { false, false });
					result = OnLicenseContactEditSave();
				}
				else
				{
					// Any existing contact control with the same moniker and bind is removed
					// first, so adding a new one doesn't leave two controls under the same
					// container.
					result += DeleteChildApplet(cAppName, sKeyValue);
					result += AddChildAppletEx(null, cAppName, "UccLicenseContact", sKeyValue, new object[] { true, false });

					// Remove Cancel & Ok buttons on ControlAppletEdit, replace with Save button
					NavigationBar navigBar = ((Welririx.UI.Web.Controls.Page)(object)Page).FindNaviBar();

					if (navigBar != null)
					{
						Button btnCancel = null;
						Button btnClose = null;
                        Button btnOK = null;
						Button closeBtn = null;

						// One pass over the navigation bar; if a predefined type occurs more than
						// once, the last such button is the one remembered.
						foreach (Button btn in navigBar.Items)
						{
							if (btn.PredefinedType == Button.PredefinedButtons.Close)
							{
								btnClose = btn;
							}

							if (btn.PredefinedType == Button.PredefinedButtons.Cancel)
							{
								btnCancel = btn;
							}

                            if (btn.PredefinedType == Button.PredefinedButtons.OK)
                            {
                                btnOK = btn;
                            }

							if (btn.PredefinedType == Button.PredefinedButtons.x)
							{
								closeBtn = btn;
							}
						}
						

						if (btnCancel != null)
						{
							navigBar.Items.Remove(btnCancel);
						}

						if (btnOK != null)
						{
							navigBar.Items.Remove(btnOK);
						}

						if (btnClose != null)
						{
							navigBar.Items.Remove(btnClose);
						}

						// The x button is kept but rerouted to OnContactModalClose, which restores
						// the main page name before closing.
						if (closeBtn != null)
						{
							closeBtn.ClickRuleId = "OnContactModalClose";
						}

						// The new Save button runs OnLicenseContactEditSave, is flagged to
						// validate page controls, and is placed at the start of the bar.
						Button btnCommonSave = new Button();

						btnCommonSave.PredefinedType = Button.PredefinedButtons.Save;

						btnCommonSave.ClickRuleId = "OnLicenseContactEditSave";
						
						btnCommonSave.ValidatesPageControls = true;

						// To put the Save button in front of the Close button
						navigBar.Items.AddAtBeginning(btnCommonSave);						
					}
				}

				// Drops the "---" entry from the applicant type dropdown.
				result += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"), "---"));
			}
			else
			{
				#region License Types
				// The type component is loaded with the primary key of the license's application
				// type, so type-dependent settings are ready before any creation.
				ICommonApplicationType licType = CompList.GetById<ICommonApplicationType>(m_LICENSETYPE);
				ICommonApplication lic = CompList.GetById<ICommonApplication>(m_LICENSE);

				if ((licType != null) && (lic != null))
				{
					licType.PrimaryKey = lic.CommonApplicationType.PrimaryKey;
					result = licType.LoadByKey();
				}
				#endregion License Types

				#region check box items

				// Each related-link check box is hidden when the user lacks the matching product
				// license; a check box that isn't found is simply skipped.
				if (!CurrentUser.HasLicense("CDR Code Enforcement"))
				{
					CheckBox CaseCheckBox = (CheckBox)FindControl(GetDecoratedName("cbCase"));
					if (CaseCheckBox != null)
						CaseCheckBox.Visible = false;
				}
				if (!CurrentUser.HasLicense("CDR Building Permits"))
				{
					CheckBox BuildingCheckBox = (CheckBox)FindControl(GetDecoratedName("cbBuilding"));
					if (BuildingCheckBox != null)
						BuildingCheckBox.Visible = false;
				}
				if (!CurrentUser.HasLicense("CDR Project"))
				{
					CheckBox ProjectCheckBox = (CheckBox)FindControl(GetDecoratedName("cbProject"));
					if (ProjectCheckBox != null)
						ProjectCheckBox.Visible = false;
				}
				if (!CurrentUser.HasLicense("CDR Planning"))
				{
					CheckBox PlanningCheckBox = (CheckBox)FindControl(GetDecoratedName("cbPlanning"));
					if (PlanningCheckBox != null)
						PlanningCheckBox.Visible = false;
				}

				if (!CurrentUser.HasLicense("CDR Trade License"))
				{
					CheckBox TradeLicCheckBox = (CheckBox)FindControl(GetDecoratedName("cbTradeLicense"));
					if (TradeLicCheckBox != null)
						TradeLicCheckBox.Visible = false;
				}
				if (!CurrentUser.HasLicense("CDR Use"))
				{
					CheckBox UseCheckBox = (CheckBox)FindControl(GetDecoratedName("cbUse"));
					if (UseCheckBox != null)
						UseCheckBox.Visible = false;
				}
				#endregion check box items

				// A pre-filled site list, such as one built by the InitView overload that receives
				// property keys, selects the "EnterPrimarySites" rule before OnSelectSiteRule
				// applies its view.
				IAssociatedPropertyCollection siteProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
				if (siteProps.Count > 0 )
					SetControlValue(GetDecoratedName("ddbSite"), "EnterPrimarySites");
			

				result += OnSelectSiteRule();

				// Map access is set only when every earlier step succeeded; after a failure the
				// map button keeps whatever state the page gave it.
				if (result.IsSuccess)
					result = SetAccess();
			}

			return result;
		}

		protected override void CleanUpStateSettings()
		{
			// Removes the session keys used by this applet so the next bulk add starts fresh;
			// NextKey restarts at 0 and HasAsset is recomputed on its next read.
			base.CleanUpStateSettings();
			ClearStateValue("SourceLicKey");
			ClearStateValue("LicTypeKey");
			ClearStateValue("DDValue");
			ClearStateValue("PropertiesCount");
			ClearStateValue("DuplicateProperty");
			ClearStateValue("InitLoad");
			ClearStateValue("SourceLicType");
			ClearStateValue(m_PAGEVALUES);
			ClearStateValue(m_CurrPage);
			ClearStateValue("bIsDefaultLicenseeSelected");
			ClearStateValue("NextKey");
			ClearStateValue("HasAsset");
		}

		protected override Result SetDefaultValues()
		{
			// Registers in CompList an empty license, the two site collections, the default
			// licensee contact (marked as licensee and responsible account holder) and an empty
			// license type, then resets the site count. The components are registered only when
			// the base defaults succeeded, while PageValues is replaced in every case.
			Result result = Result.Success;
			
			result = base.SetDefaultValues();
			
			// Add License, and Sites compList information
			if (result.IsSuccess)
			{
				PropertiesCount = 0;
                if (CompList != null)
                {
                    CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", Context.CurrentUser), m_LICENSE);
				
					CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.AssociatedPropertyCollection", Context.CurrentUser), m_NEWPROPS);
					CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.AssociatedPropertyCollection", Context.CurrentUser), m_COPYPROP);
				
					ILicenseContact licenseContact = NewComponent<ILicenseContact>();
					if (licenseContact != null)
					{
						licenseContact.ContactType = OtherContactType.Licensee;
						licenseContact.IsLicensee = true;
						licenseContact.IsRespAccountHolder = true;
						CompList.Add(licenseContact, m_LicenseContact);
					}

					CompList.Add(NewComponent<ILicenseType>(), m_LICENSETYPE);
                }
			}
		
			
			PageValues pageValue = new PageValues();
			GroupAddSettings = pageValue;
			return result;
		}


		private bool ValidateAsset(ILicenseApplication source, string childAppType, string copySiteMethod, IAssociatedPropertyCollection siteList)
		{
			// Returns false, after showing a message, only when the target license type requires
			// an asset, the sites about to be used include an asset, and HasAsset is false.
			// Example: type requires an asset, rule "CopyPrimarySite", source asset key 57 and
			// HasAsset false give the message and false; with rule "None" no asset is found and
			// the result is true.
			bool ok = true;
			Result result = Result.Success;

			// Looks the type up by name; OnCreateLicense has already replaced an empty name with
			// the source's type name before this call.
			ILicenseType licenseType = NewComponent<ILicenseType>();

			licenseType.LicenseType = childAppType;
			licenseType.LoadByID();

			// Only validate if the license requires an asset
			if (licenseType.GetConstraintSetting(CDRConstraintControlEnum.AssetConstraint) == CDRConstraintsEnum.Required)
			{
				bool hasAsset = false;

				// Check that the site copy method is valid and we have havission for assets.
				if (copySiteMethod == "EnterPrimarySites")
				{
					foreach(IAssociatedProperty ap in siteList)
					{
						if (ap.Asset.AssetKey > 1)
						{
							hasAsset = true;
							break;
						}
					}				
				}
				else if (copySiteMethod != "None" && source.Asset.AssetKey > 1)
				{
					hasAsset = true;	
				}
			
				if (hasAsset && !this.HasAsset)
				{
					ok = false;
					OpenMessageBox(LoadLocalString("NoAvilableSite"));
				}
			}

			return ok;
		}


		/// <summary>
		/// Rule for OK and Apply
		/// </summary>
		/// <returns></returns>
		public override Result OnCreateApplicationGroup()
		{
			// Works out how many licenses to make: under "EnterPrimarySites" one per entered site,
			// otherwise the number typed in ebNumberToCreate. Example: no entered sites under
			// "EnterPrimarySites" gives 0, so a message is shown and nothing is created;
			// "CopyPrimarySite" with 5 typed creates five licenses.
			Result result = Result.Success;
			// Requires InitView to have stored the key; the cast fails if the state value is
			// missing.
			int iSourceKey = (int)GetStateValue("SourceLicKey");
			int iCopy = 0;
			string sLicType = (string)GetControlValue("ebLicType");
			IAssociatedPropertyCollection newLicProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);

			// check your rule
			string sSite = (string)GetControlValue("ddbSite");
			if (sSite == "EnterPrimarySites")
				iCopy = newLicProps.Count;
			else
				iCopy = (int)GetControlValue("ebNumberToCreate");

			// If there is no site, and no parent child relationship to be created.
			if (iCopy < 1)
			{
				DisplayMessage("AddressParcelRequired");
			}
			else
			{
				result = OnCreateLicense(iSourceKey, iCopy, sLicType, sSite, newLicProps);
			}

			return result;
		}

		private void HandleCheckBox(bool bApplication,
			bool bAddress,
			bool bApplicants,
			bool bParentChild, 
			bool bDetails,
			bool bPlanningConditions,
			bool bBldgLinks,
			bool bProjLinks,
			bool bCaseLinks)
		{
			// Enables or disables the license data, address, applicants, parent-child and details
			// check boxes according to the matching flags.
			Page.AddCommand(new CmdSetControlAttribute("cbLicData", "enabled", bApplication));
			Page.AddCommand(new CmdSetControlAttribute("cbAddressData", "enabled", bAddress));
			Page.AddCommand(new CmdSetControlAttribute("cbApplicants", "enabled", bApplicants));
			Page.AddCommand(new CmdSetControlAttribute("cbParentChild", "enabled", bParentChild));
			Page.AddCommand(new CmdSetControlAttribute("cbDetails", "enabled", bDetails));
		}

		public Result OnSelectCreate()
		{
			Result result = Result.Success;
			// enable and check all the check boxes
			HandleCheckBox(true, true, true, true, true, true, true, true, true);
			return result;
		}

		// update the fields accordinly
		public Result OnSelectSiteRule()
		{
			// Applies the rule chosen in ddbSite. "EnterPrimarySites" fixes ebNumberToCreate to
			// the site count, makes it optional and disabled, and shows the editable site view;
			// "CopyPrimarySite" makes the count required and editable and shows the read-only
			// source site; any other value, including "None", does the same with a blank view.
			Result result = Result.Success;
			// Change the input JS dropdown drawer based on selection
			string sSiteRule = (string)GetControlValue("ddbSite");
			if (sSiteRule == "EnterPrimarySites")
			{
				// A count of zero clears the box rather than showing 0, so the user does not see a
				// count for an empty list.
				if (PropertiesCount ==0)
					result = SetControlValue(GetDecoratedName("ebNumberToCreate"), "");
				else
					result = SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount.ToString());
				result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "Required", "false"));
				result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "enabled", false));
				result += SwapView("uccAddressParcel",PagePath  + "/LicBulkAddAddressParcel.ascx");
			}
			else if (sSiteRule == "CopyPrimarySite")
			{
				result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "Required", "true"));
				result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "enabled", true));
				result += SwapView("uccAddressParcel",PagePath  + "/LicBulkAddAddressParcelReadOnly.ascx");
			}
			else
			{
				result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "Required", "true"));
				result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "enabled", true));
				result += SwapView("uccAddressParcel",PagePath + "/LicApplicationBlank.ascx");
			}
			return result;
		}

		// event handler for site grid delete button
		public Result OnSitePropDelete()
		{
			// Removes from the new-site list each key the grid reports as deleted, then resets the
			// count and ebNumberToCreate from the remaining entries. A missing collection or grid
			// state only shows a message.
			Result result = Result.Success;

			IAssociatedPropertyCollection newLicProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
			if (newLicProps != null)
			{
				GridState gridState = (GridState)GetControlValueContaining("grAddressProperties");
				if (gridState != null)
				{
					foreach(int key in gridState.DeletedKeys)
						newLicProps.RemoveByKey(key);
					PropertiesCount = newLicProps.Count;
					SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount);
				}
				else
				{
					OpenMessageBox("Could not get GridState.");
				}
			}
			else
			{
				OpenMessageBox("Could not get associated properties collection from CompList.");
			}
			// The grid refresh runs on every path, and its result becomes the method's result.
			result = RefreshAddressPropGrid();
			return result;
		}


		// event handler for site grid add button
		public Result OnSitePropAdd()
		{
			// Opens the site select popup; OnSitePopupClosed receives the chosen site when it
			// closes.
			Result result = Result.Success;
			result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseAssociatedPropertySelectApplet", 
				new EventDelegate(OnSitePopupClosed), new Object[]{true} );
			return result;
		}

		//Revision #1 start
		public Result AddDuplicateProp(params Object[] obj)
		{
			// Callback of the Yes/No box that OnSitePopupClosed opens for a duplicate site. Only
			// "Yes" adds the site saved under "DuplicateProperty" and then resyncs the count, the
			// box and the grid; any other button leaves the list unchanged.
			Result result = Result.Success;

			//Get the button from the duplicate dialog
			string button = (string) obj[0];
			
			if (button == "Yes")
			{
				IAssociatedPropertyCollection newLicProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
				if (newLicProps != null)
				{
					result = newLicProps.Add(GetStateValue("DuplicateProperty") as IAssociatedProperty);
					
					// update the number of properties
					PropertiesCount = newLicProps.Count;
					SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount);

					result += RefreshAddressPropGrid();
				}
				
			}
			//Revision #1 end
			return result;
		}

		// event handler for site child applet close
		public Result OnSitePopupClosed(params Object[] obj)
		{
			// Receives one site from the select popup or from OnGroupSelectFromMapDrawer. Only an
			// address with key above 1 or an asset with key above 1 is taken; other kinds or empty
			// keys are dropped without a message. A new site is added directly, while a duplicate
			// is kept in session state until the user confirms it.
			Result result = Result.Success;
			if (obj.Length > 0)
			{
				IAssociatedProperty apo = (IAssociatedProperty)obj[0];	
				if (apo != null)
				{
					apo.AutoLoad = false;
					// NextKey advances even when the site is later rejected, so keys can skip
					// numbers: a rejected site then an accepted one use 0 and 1, and only 1 ends
					// up in the list.
					apo.AssociatedPropertyKey = NextKey;

					if (((apo.Type == ApplicationSiteOption.Address) && (apo.Address.AddressKey > 1))
						|| ((apo.Type == ApplicationSiteOption.Asset) && (apo.Asset.AssetKey > 1)))
					{
						IAssociatedPropertyCollection apos = 
							CompList.GetById<IAssociatedPropertyCollection>(m_NEWPROPS);

						//Revision #1 start
						//checks if IAssociated Key imposed is already on collection

						if (isPropADuplicate(apo, apos).IsNoDataFound)
						{
							apos.Add(apo);
						}
					
						else 
						{
							//if the property is duplicated execute a message box
							SaveStateValue("DuplicateProperty", apo);
							result = OpenMessageBox(LoadLocalString("DuplicateSiteContinue"), 
								CmdShowMessageBox.MessageBoxType.YesNo, new EventDelegate(AddDuplicateProp), 
								Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton.Yes, 
								CmdShowMessageBox.MessageBoxButton.No);
						}
						
						//Revision #1 end

						// update the number of properties
						PropertiesCount = apos.Count;
						SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount);

						result = RefreshAddressPropGrid();
					}
				}
			}
			return result;
		}

		// event handler for close button
		public Result OnClose()
		{
			Result result = Result.Success;
			result = CloseView(true, null);
			return result;
		}

		
		//Revision #1 start
		//method to check whether the site to be added is a duplicate
		public Result isPropADuplicate(IAssociatedProperty oProp , IAssociatedPropertyCollection siteProps)
		{
			// Returns Success at the first entry of the same kind with the same key, otherwise
			// NoDataFound. Addresses, parcels and properties compare only their keys, while assets
			// also compare floor, room and the four linear measurements.
			Result result = Result.NoDataFound;
			foreach (IAssociatedProperty oLoopProp in siteProps)
			{	
				if (oLoopProp.Type == oProp.Type)
				{
					switch (oProp.Type)
					{
						case ApplicationSiteOption.Address:
							if (oProp.Address.AddressKey == oLoopProp.Address.AddressKey)
							{
								return Result.Success;
							}
							break;
						case ApplicationSiteOption.AddressParcel:
							if (oProp.Parcel.ParcelKey == oLoopProp.Parcel.ParcelKey)
							{
								return Result.Success;
							}
							break;
						case ApplicationSiteOption.Property:
							if (oProp.Property.PropertyKey == oLoopProp.Property.PropertyKey)
							{
								return Result.Success;
							}
							break;
						case ApplicationSiteOption.Asset:
							if (oProp.Asset.AssetKey == oLoopProp.Asset.AssetKey)
							{
								if (oProp.BuildingFloor.FloorDetailKey == oLoopProp.BuildingFloor.FloorDetailKey)
								{
									if (oProp.BuildingRoom.RoomDetailKey == oLoopProp.BuildingRoom.RoomDetailKey)
									{
										// Measurements are compared after rounding to four
										// decimals, so 10.00001 and 10.00004 are treated as equal
										// while 10.0001 and 10.0002 are not.
										if (Math.Round(oProp.LinearFromFeet, 4) == Math.Round(oLoopProp.LinearFromFeet, 4))
										{
											if (Math.Round(oProp.LinearFromMeters, 4) == Math.Round(oLoopProp.LinearFromMeters, 4))
											{
												if (Math.Round(oProp.LinearToFeet, 4) == Math.Round(oLoopProp.LinearToFeet, 4))
												{
													if (Math.Round(oProp.LinearToMeters, 4) == Math.Round(oLoopProp.LinearToMeters, 4))
													{
														return Result.Success;
													}
												}
											}
										}
									}
								}
							}
							break;
					}
				}
			}
			return result;
		}
		//Revision #1 end

		public Result RefreshAddressPropGrid()
		{
			// Returns NoDataFound when the grid's control value is not a GridState, and Success
			// after refreshing it otherwise.
			Result result = Result.NoDataFound;

			object grid = GetControlValueContaining("grAddressProperties");
			if (grid is GridState)
			{
				((GridState)grid).Refresh(true);
				result = Result.Success;
			}
			return result;
		}

		public Result APTypePopupSearch()
		{
			// Opens the license type popup with the current ebLicType text and a fixed object
			// path; APTypePopupClosed handles the selection.
			Result result = Result.Success;
			string sLicTypeKeyValue = (string) GetControlValue("ebLicType");

			string ObjectId = "/License/Start License/Start License";
			result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseTypePopupApplet", 
				 new EventDelegate(APTypePopupClosed), new Object[]{true,ObjectId, sLicTypeKeyValue});
			return result;
		}

		public Result APTypePopupClosed(params Object[] val)
		{
			// Walks every cell of every selected row. A cell bound to "LicenseType.LicenseTypeKey"
			// with a value above 1 is stored under "LicTypeKey", and a cell bound to
			// "LicenseType.LicenseType" writes the name into ebLicType and reruns
			// OnLicTypeChanged. Any argument that is not a GridState changes nothing.
			Result result = Result.Success;
			if(val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState oGrid =(GridState) val[0];
				if(oGrid != null)
				{
					if(oGrid.SelectedRows.Count >0)
					{
						foreach(GridState.GridRow selRow in oGrid.SelectedRows)
						{
							foreach(GridState.GridCell cell in selRow.Cells)
							{
								if(cell.Column.ID != null)
								{
									if(cell.Column.Bind.CompareTo("LicenseType.LicenseTypeKey") == 0)
									{
										int val1 = int.Parse(cell.Value.ToString());
										if(val1 > 1)
										{
											// This variable keeps track of the selection of license
											// type from the popup window.
											SaveStateValue("LicTypeKey", val1);
										}
									}
									else if(cell.Column.Bind.CompareTo("LicenseType.LicenseType") == 0)
									{
										SetControlValue("ebLicType",((Object)cell.Value).ToString());
										result = OnLicTypeChanged();
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
		public Result OnLicTypeChanged()
		{
			// After the type component loads with data, a type that differs from the source's type
			// unchecks and disables the details and endorsement check boxes; the same type, or a
			// load that found nothing, enables them again. A missing type component leaves the
			// boxes as they are.
			Result result = Result.Success;
			ICommonApplicationType type = CompList.GetById<ICommonApplicationType>(m_LICENSETYPE);

			if (type != null)
			{
				result = type.LoadByID();
				if(result.IsSuccess && !result.IsNoDataFound)
				{
					if(type.ApplicationType != (string)GetStateValue("SourceLicType"))
					{
						result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("cbDetails"), "checked", false));
						result = EnableControl("cbDetails", false);
						result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("cbEndorsement"), "checked", false));
						result += EnableControl("cbEndorsement", false);
					}
					else
					{
						result += EnableControl("cbDetails", true);
						result += EnableControl("cbEndorsement", true);
					}
				}
				else
				{
					result += EnableControl("cbDetails", true);
					result += EnableControl("cbEndorsement", true);
				}
			}
			return result;
		}

		// create license based on above
		private Result OnCreateLicense(int iSourceKey, int iCopy, string sLicType, string sSite, IAssociatedPropertyCollection newSiteProps)
		{
			// Loads the source license and continues only when it loaded, PageValues exists and
			// the page validates. The type is resolved and the asset rule checked, then the loop
			// creates iCopy licenses one after another in a single reused object. Every path that
			// reaches the end passes through HandleUserErrors.
			Result result = Result.Success;

			int i = 0;
			PageValues pageValue = GroupAddSettings;
			// Variale created to store the license key of the group add license and later to pass the array to close view method
			ArrayList iLicKeys = new ArrayList();
			// The array starts with the CompList ID string and is followed by the int key of each
			// license created; CloseView receives that mixed array.
			iLicKeys.Add(m_LICENSE);

			// keep license and site in local variable for loop
			ILicenseApplication SourceLic = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", this.Context.CurrentUser);
			SourceLic.LicenseKey = iSourceKey;
			result = SourceLic.LoadByKey();

			// Check validity of page's values is first
			if (result.IsSuccess && pageValue != null && ValidatePageControls())
			{
				ILicenseContact licenseContact = CompList.GetById<ILicenseContact>(m_LicenseContact);
				ICommonApplicationType licenseType = CompList.GetById<ICommonApplicationType>(m_LICENSETYPE);
				if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
				{
					// With billing, a licensee must be supplied through the modal when applicants
					// are not being copied or when NeedPrimaryApplicant returns the code tested
					// here.
					if (pageValue.bApplicants == false || NeedPrimaryApplicant(SourceLic, licenseType).Code == 2290980L)
					{
						if (!bIsDefaultLicenseeSelected)
						{
							CurrentPage = "LicenseContactEditDetail.aspx";
							// Returning here creates nothing and also skips the contact reset at
							// the end, so the licensee entered in the modal survives; its save
							// handler sets bIsDefaultLicenseeSelected, so the next run passes this
							// check.
							result = OpenModalWindow( PagePath  + "/LicenseContactEditDetail.aspx", 800, 636, GetEditApplicantWindowTitle());
							return result;
						}
					}
				}
				ILicenseApplication NewLic = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", this.Context.CurrentUser);
				// Copy data from license
				if (sLicType == "")
				{
					sLicType = SourceLic.LicenseType.LicenseType;
					NewLic.LicenseType.LicenseType = sLicType;
					NewLic.LicenseType.Load();
				}
				else
				{
					if (DoesLicenseApplicationTypeExist(sLicType) == false)
					{
						Page.AddCommand(new CmdSetValidationMsg("ebLicType", "Invalid License Type"));
						return result;
					}

					NewLic.LicenseType.LicenseType = sLicType;
					NewLic.LicenseType.Load();
				}

				if(!ValidateAsset(SourceLic, sLicType, sSite, newSiteProps))
				{
					return result;
				}
		 
				// create license
				while (i < iCopy)
				{
					i++;
        
					// Once a step fails, result stays failed, later passes do nothing, and the
					// success message and CloseView are skipped.
					if (result.IsSuccess)
					{
						NewLic.ProcessCollectionsRecursively = true; // to copy child licenses as well
						NewLic.Application.ProcessCollectionsRecursively = true;
						NewLic.BusinessName = (string)GetControlValue("ebBusinessName");
						NewLic.DBAName = (string)GetControlValue("ebDBAName");

						if (pageValue.bLicenseData)
							result = CopyLicenseData(ref NewLic, SourceLic, sLicType);

						if (result.IsSuccess)
						{
							result += CreateAgencyApplicationData(NewLic, SourceLic, pageValue.bLicenseData);
						}

						// Copy address and site
						if (sSite == "EnterPrimarySites")
							result += CopyLicenseAddressData(ref NewLic, (IAssociatedProperty)(newSiteProps)[i - 1], SourceLic);
						else if (sSite == "CopyPrimarySite")
						{
							// Throw an error if No primary site for "Primary Copy" option...Non primari site is okay
							// Do this here because we know this the first created license
							if (CurrentUser.HasPurchasedServerLicense("CDR Billing") && NewLic.LicenseType.AccountTypeConfiguration  == CDRAccountTypeConfiguration.AccountByPrimaryAddress && SourceLic.Address.AddressKey <= 1)
							{
								// This return and the one in the "None" branch also bypass
								// HandleUserErrors and the licensee reset at the end of the
								// method.
								DisplayMessage("CopyPrimarySiteEmpty");
								return result;
							}

							// The false flag copies the source's primary site along with the rest,
							// whereas the "None" branch passes true and only when bCopySites is
							// ticked.
							result += CopyLicenseAddressData(ref NewLic, SourceLic, false);
						}
						else
						{
							if (pageValue.bCopySites)
								result += CopyLicenseAddressData(ref NewLic, SourceLic, true);

							// Throw an error if No primary site
							// Do this here because we know this the first created license
							if (CurrentUser.HasPurchasedServerLicense("CDR Billing") && NewLic.LicenseType.AccountTypeConfiguration == CDRAccountTypeConfiguration.AccountByPrimaryAddress)
							{
								DisplayMessage("NonePrimarySiteRequired");
								return result;
							}
						}
					
				
						// copy applicants
						if (pageValue.bApplicants)
							NewLic.LicenseContacts.CopyFrom(SourceLic.LicenseContacts, false);
				
						// Each license gets its own new contact copied from the licensee entered
						// in the modal, rather than the CompList instance itself.
						if (bIsDefaultLicenseeSelected)
						{
							ILicenseContact newContact = NewComponent<ILicenseContact>();
							newContact.CopyFrom(licenseContact);

							// updates RespAccountHolder property: we must add the newContact in AssociatedApplicants before calling the method
							result = CDRUtils.SetRespAccountHolder(NewLic, newContact, (short)licenseType.RespAccountHolder);

							if (result.IsSuccess)
								result = NewLic.LicenseContacts.Add(newContact);
						}
				
						// Copy Endorsements
						if (pageValue.bEndorsements)
							result += CopyEndorsements(ref NewLic, SourceLic);

						if (result.IsSuccess)
						{
							NewLic.LicenseType.LicenseType = sLicType;
							result += NewLic.LicenseType.Load();
						}

						if (result.IsSuccess)
							result = CopyStartDetails<ILicenseDetailTypeCollection>(NewLic.LicenseDetails, SourceLic.LicenseDetails, pageValue.bDetails);
				
				
						// Copy Application Related Data
						NewLic.Application.Account = 1;
						if (result.IsSuccess && pageValue.bAttachments)
							result += NewLic.Application.GroupAddAttachments(SourceLic.Application);

						// Add new license...specifically layers
						if(result.IsSuccess)
							result += NewLic.AddBusinessLicense();

						// Revision #2,NA layer was being added to addresses and not seen in applet because drawer 
						// is cleared after OnGroupSelect finished firing.  This logic is only applied when
						// license status is the same as the source license. If the user wants to change the status
						// of the new license, there is no reason to copy these details.

						if(result.IsSuccess && 
							pageValue.bDetails &&
							NewLic.LicenseType.LicenseTypeKey == SourceLic.LicenseType.LicenseTypeKey)
						{
							result = CopyDetails(NewLic.LicenseDetails, SourceLic.LicenseDetails);
						}
						// ---- End of Revision#2

						if (result.IsSuccess)
						{
							if (pageValue.bLinkToSource)
								result = CopyLicenseLink(ref NewLic,SourceLic);
				
							//copy parent child relationships
							if (pageValue.bParentChild && result.IsSuccess)
								result = NewLic.GroupAddParentChildLinks(SourceLic);

							if (result.IsSuccess)
							{
								//Fetches the ALL the links of the source application to create for new application
								IApplicationRelatedLinkCollection newRelatedLinkCollection = (IApplicationRelatedLinkCollection)NewComponent("Welririx.CDR.ApplicationRelatedLinkCollection");
						
								// if the Related Links have been created successfully then Add the new Relationship to the collection.
								if (newRelatedLinkCollection != null)
								{
									DBOperativeCollection dboAppFilter = new DBOperativeCollection();
									DBOperativeCollection dboAppFilterForLink2 = new DBOperativeCollection();

									//Add a filter ApplicationRelatedLink.Application1 = App1.ApplicationKey
									dboAppFilter.Add(new IDOperativeByCommonID("CDR", "ApplicationRelatedLink.Application1", ComparisonOperator.EQ, SourceLic.Application.ApplicationKey));

									//Add a filter ApplicationRelatedLink.Application2 = App1.ApplicationKey
									dboAppFilterForLink2.Add(new IDOperativeByCommonID("CDR", "ApplicationRelatedLink.Application2", ComparisonOperator.EQ, SourceLic.Application.ApplicationKey));
							
									//Add that filter to the next one
									dboAppFilter.Add(new IDOpNestCollection(dboAppFilterForLink2, Concatinator.Or, Concatinator.Or));
									result = newRelatedLinkCollection.Load(dboAppFilter);

									#region Copy Source Application's Related Links 
									if ((result.IsSuccess) & !(result.IsNoDataFound))
									{
										//Linking links of parant to child
										foreach (IApplicationRelatedLink aSrcRelatedLink in newRelatedLinkCollection)
										{
											//Creates the new Link to add in Related Link collection

											IApplicationRelatedLink newRelatedLink = (IApplicationRelatedLink)NewComponent("Welririx.CDR.ApplicationRelatedLink");
											if (newRelatedLink != null)
											{
												//Adds the New App to collection
												newRelatedLink.Application1.ApplicationKey = NewLic.Application.ApplicationKey;

												//Compaire to see which end of the link is the parent application
												if (aSrcRelatedLink.Application1.ApplicationKey == SourceLic.Application.ApplicationKey)
												{
													newRelatedLink.Application2.ApplicationKey = aSrcRelatedLink.Application2.ApplicationKey;
												}
												else
												{
													newRelatedLink.Application2.ApplicationKey = aSrcRelatedLink.Application1.ApplicationKey;
												}


												//LicenseApplication -> LicenseApplication Link
												switch(newRelatedLink.Application2.CDRProductFamily)
												{
													case CDRProductFamily.CodeEnforcement:
													{
														if (pageValue.bCase)
															result += newRelatedLink.AddLink();
													} break;

													case CDRProductFamily.Building:
													{
														if (pageValue.bBuilding)
															result += newRelatedLink.AddLink();
													} break;

													case CDRProductFamily.Projects:
													{
														if (pageValue.bProjects)
															result += newRelatedLink.AddLink();
													} break;

													case CDRProductFamily.Planning:
													{
														if (pageValue.bPlanning)
															result += newRelatedLink.AddLink();
													} break;

													case CDRProductFamily.TradeLicense:
													{
														if (pageValue.bTradeLicenses)
															result += newRelatedLink.AddLink();
													} break;

													case CDRProductFamily.PropertyUse:
													{
														if (pageValue.bUse)
															result += newRelatedLink.AddLink();
													} break;

												} //End of switch 
											}
										}		
									}

									#endregion Copy Source Application's Related Links 
								}
							}
						} // End NOT matching 
				
						// The workflow step runs only after all copying and saving succeeded for
						// this license.
						if (result.IsSuccess) 
						{
							// Execute workflow process
							result = NewLic.ProcessNextState();
						}
					
						if (result.IsSuccess)
						{
							// Add the Final license key of the group-add license to array of all License keys
							iLicKeys.Add(NewLic.LicenseKey);

							// The same object is reused on the next pass, so after its key is
							// recorded it and its agency children are cleared before being filled
							// again.
							result = NewLic.Clear();
							if (result.IsSuccess)
								result += NewLic.ClearAgencyChildren();
						}
				
					}
				}

				if (result.IsSuccess)
				{
					// Display successful message
					OpenMessageBox("Successfully created " + iCopy + " " + sLicType + " license application(s).");
					// Redirecting it to close View
					result += CloseView(iLicKeys.ToArray());
				}
			}

			
			// captures core result errors and generates nice looking 
			// error messages for the user in Dialog Boxes.
			result = HandleUserErrors(result);

			// Revision #3
			if (HasCDRBillingLicense)
			{
				// Clears the default licensee and its flag so the next bulk add asks for a
				// licensee again.
				ICommonApplicant currLicenseContact = CompList.GetById<ICommonApplicant>(m_LicenseContact);
				currLicenseContact.Clear();
				bIsDefaultLicenseeSelected = false;
			}
			// ---- End of Revision #3

			return result;
		}

		private Result CopyLicenseData(ref ILicenseApplication NewLic, ILicenseApplication SourceLic, string sLicType)
		{
			// Copies priority, type of business and comments, and copies the category only when
			// CDRUtils accepts the source's category code for the target type. The license date is
			// reset to DateTime.MinValue, and the result of loading the target type is returned.
			Result result = Result.Success;

			NewLic.Priority.Code = SourceLic.Priority.Code;
			//Revision 4 start

			if(CDRUtils.ValidateFilterCode(CDRProductFamily.BusinessLicense, CDRFilterCodeGroupType.LicenseCategory, sLicType, SourceLic.LicenseCategory.Code, CurrentUser))
			{
				NewLic.LicenseCategory.Code = SourceLic.LicenseCategory.Code;
			}
			//Revision 4 end

			NewLic.TypeOfBusiness = SourceLic.TypeOfBusiness;
			NewLic.Comments = SourceLic.Comments;
			NewLic.LicenseDateTime = DateTime.MinValue;

			NewLic.LicenseType.LicenseType = sLicType;
			result = NewLic.LicenseType.Load();
			return result;
		}

		private Result CopyLicenseAddressData(ref ILicenseApplication NewLic, ILicenseApplication SourceLic, bool bAssociatedPropertiesOnly)
		{
			// Copies the location and lets the source license copy its sites into the new license;
			// bAssociatedPropertiesOnly is false for "CopyPrimarySite" and true under the "None"
			// rule.
			Result result = Result.Success;
			PageValues pageValue = GroupAddSettings;
			NewLic.Location = SourceLic.Location;
			result = SourceLic.CopySites(NewLic, pageValue.bCopySites, bAssociatedPropertiesOnly);
			return result;
		}

		private Result CopyLicenseAddressData(ref ILicenseApplication NewLic, IAssociatedProperty siteProp, ILicenseApplication SourceLic)
		{
			// Blanks the source's primary site fields (keys set to 1, floor and room cleared,
			// measurements set to 0) before CopySites, and takes the new license's primary site
			// from the entered site instead. The source object is shared across passes, so it
			// stays blanked for every later pass.
			Result result = Result.Success;
			PageValues pageValue = GroupAddSettings;
			SourceLic.Address.AddressKey = 1;
			SourceLic.Asset.AssetKey = 1;
			SourceLic.BuildingFloor.Clear();
			SourceLic.BuildingRoom.Clear();
			SourceLic.LinearFromFeet = 0;
			SourceLic.LinearFromMeters = 0;
			SourceLic.LinearToFeet = 0;
			SourceLic.LinearToMeters = 0;

			// Only address and asset entries set the new primary site; a parcel or property entry
			// leaves the new license's primary site fields untouched.
			switch (siteProp.Type)
			{
				case ApplicationSiteOption.Address:
					NewLic.Address.AddressKey = siteProp.Address.AddressKey;
					break;
				case ApplicationSiteOption.Asset:
					NewLic.Asset.AssetKey = siteProp.Asset.AssetKey;
					NewLic.BuildingFloor.FloorDetailKey = siteProp.BuildingFloor.FloorDetailKey;
					NewLic.BuildingRoom.RoomDetailKey = siteProp.BuildingRoom.RoomDetailKey;
					NewLic.LinearFromFeet = siteProp.LinearFromFeet;
					NewLic.LinearFromMeters = siteProp.LinearFromMeters;
					NewLic.LinearToFeet = siteProp.LinearToFeet;
					NewLic.LinearToMeters = siteProp.LinearToMeters;
					break;
			}
			NewLic.Location = SourceLic.Location;
			result = SourceLic.CopySites(NewLic, pageValue.bCopySites, false);
			return result;
		}

		private Result CopyLicenseApplicants(ref ILicenseApplication NewLic, ILicenseApplication SourceLic)
		{
			// Adds a copy of each source contact to the new license, skipping any contact for
			// which no new component could be created.
			Result result = Result.Success;
			if (result.IsSuccess)
			{
				foreach(ILicenseContact applicant in SourceLic.LicenseContacts)
				{
					ILicenseContact newApplicant = (ILicenseContact)NewComponent("Welririx.CDR.BusinessLicense.LicenseContact", this.Context.CurrentUser);
					
					if (newApplicant != null)
					{
						newApplicant.CopyFrom(applicant, false);
						NewLic.LicenseContacts.Add(newApplicant);
					}
				}
			}
			return result;
		}


		private Result CopyEndorsements(ref ILicenseApplication NewLic, ILicenseApplication SourceLic)
		{
			// Each copied endorsement gets key 1, the value the code uses elsewhere for "no
			// record", so it does not carry the source endorsement's key.
			Result result = Result.Success;
			
			if (result.IsSuccess)
			{
				foreach (IEndorsement applicant in SourceLic.Endorsements)
				{
					IEndorsement newApplicant = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement", this.Context.CurrentUser);

					if (newApplicant != null)
					{
						newApplicant.CopyFrom(applicant, false);
						newApplicant.EndorsementKey = 1;
						NewLic.Endorsements.Add(newApplicant);
					}
				}	
			}

			return result;
		}

		private Result CopyLicenseLink(ref ILicenseApplication NewLic,ILicenseApplication SourceLic)
		{
			// Creates a parent-child relationship with the source as parent and the new license as
			// child, using the capacity code from ebCapacity. It is called only after
			// AddBusinessLicense succeeded on the new license.
			Result result = Result.Success;
			IParentChildRelationship newLink = (IParentChildRelationship)NewComponent("Welririx.CDR.BusinessLicense.ParentChildRelationship");
			if(newLink != null)
			{
				newLink.ParentApplication.LicenseKey = SourceLic.LicenseKey;
				newLink.ChildApplication.LicenseKey = NewLic.LicenseKey;
				newLink.Capacity.Code = (string)GetControlValue("ebCapacity");
				newLink.Capacity.Load();
				result = newLink.AddParentChildRelationship();
			}
			return result;
		}

		private bool DoesLicenseApplicationTypeExist(string sLicType)
		{
			// True only when the type loads by name and data is found; false also when the type
			// component cannot be created.
			bool retVal = false;

			Result result = Result.Success;

			ILicenseType newLicenseType = (ILicenseType)NewComponent("Welririx.CDR.BusinessLicense.LicenseType", this.CurrentUser);
			if (newLicenseType != null)
			{
				newLicenseType.LicenseType = sLicType;
				result = newLicenseType.Load();
			
				if ((result.IsSuccess == true) && (result.IsNoDataFound == false))
				{
					retVal = true;
				}
				else
				{
					retVal = false;
				}
			}
			return retVal;
		}

		private Result DisplayMessage(string sMsgID)
		{
			// Shows the localized text for the message ID; when that text is missing or empty,
			// nothing is shown and NoDataFound is returned.
			string sMsg = LoadLocalString(sMsgID);
			if (!string.IsNullOrEmpty(sMsg))
			{
				OpenMessageBox(sMsg);
				return Result.Success;
			}
			else
			{
				return Result.NoDataFound;
			}
		}
		
#region Modified to support new ID fields
		// Event handler for Map Drawer to add associated properties
		public Result OnGroupSelectFromMapDrawer(ComponentList complist)
		{
			// For each component picked on the map, builds an associated property of the matching
			// kind, switches the site rule to "EnterPrimarySites" if needed, and passes the
			// property to OnSitePopupClosed. That method keeps only addresses and assets, so
			// parcels and properties picked on the map are not added.
			Result result = Result.Success;
			IDictionaryEnumerator listEnum = (IDictionaryEnumerator) complist.GetEnumerator();

			if (listEnum != null)
			{
				while (listEnum.MoveNext())
				{
					object[] cs = new object[1];  
					IComponent oComponent = listEnum.Value as IComponent;
					//Revision #6
					IAssociatedProperty ap = NewComponent<IAssociatedProperty>();
					//Revision #6 End
					if (oComponent != null)
					{
						if (oComponent is IAddress)
						{
							ap.Address.AddressKey = ((IAddress)oComponent).AddressKey;
							ap.Type = ApplicationSiteOption.Address;
						}
						else if (oComponent is IParcel)
						{
							ap.Parcel.ParcelKey = ((IParcel)oComponent).ParcelKey;
							ap.Type = ApplicationSiteOption.AddressParcel;
						}
						else if (oComponent is IPropertyInformation)
						{
							ap.Property.PropertyKey = ((IPropertyInformation)oComponent).PropertyKey;
							ap.Type = ApplicationSiteOption.Property;
						}
						else if (oComponent is IBaseAsset)
						{
							ap.Asset.AssetKey = ((IBaseAsset)oComponent).AssetKey;
							ap.Type = ApplicationSiteOption.Asset;
						}
						cs[0] = ap;
						// By adding one site, change the option for site to copy to "Enter Primary Sites"
						
						if (complist.Count > 0)
						{
							string value = GetControlValContaining<string>(GetDecoratedName("ddbSite"));
							if (value != "EnterPrimarySites")
							{
								result += SetControlValue(GetDecoratedName("ddbSite"), "EnterPrimarySites");
								result += OnSelectSiteRule();
							}
						}
						OnSitePopupClosed(cs);

					}
					else
					{
						OpenMessageBox("Unable to get Component from the CompList.");
					}
				}
			}
			return result;
		}

#endregion

		// Event handler for Map Drawer to remove associated properties
		public Result OnGroupRemoveFromMapDrawer(ComponentList complist)
		{
			// For each component removed on the map, finds entries of the same kind and key in the
			// new-site list, collects them first and then removes them, so the list isn't changed
			// while it is being enumerated. Assets match on asset key alone, so every floor, room
			// or range entry of that asset goes.
			Result result = Result.Success;
			IAssociatedPropertyCollection apColl = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
			IDictionaryEnumerator listEnum = (IDictionaryEnumerator) complist.GetEnumerator();
			IAssociatedPropertyCollection deleteApColl = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.BusinessLicense.AssociatedPropertyCollection");
			if (listEnum != null)
			{
				while (listEnum.MoveNext())
				{
					IComponent oComponent = listEnum.Value as IComponent;

					if (oComponent != null)
					{
						foreach(IAssociatedProperty oProp in apColl)
						{
							switch (oProp.Type)
							{
								case ApplicationSiteOption.Address:
									if (oComponent is IAddress && oProp.Address.AddressKey == ((IAddress)oComponent).AddressKey)
										deleteApColl.Add(oProp);
									break;
								case ApplicationSiteOption.AddressParcel:
									if (oComponent is IParcel && oProp.Parcel.ParcelKey == ((IParcel)oComponent).ParcelKey)
										deleteApColl.Add(oProp);
									break;
								case ApplicationSiteOption.Property:
									if (oComponent is IPropertyInformation && oProp.Property.PropertyKey == ((IPropertyInformation)oComponent).PropertyKey)
										deleteApColl.Add(oProp);
									break;
								case ApplicationSiteOption.Asset:
									if (oComponent is IBaseAsset && oProp.Asset.AssetKey == ((IBaseAsset)oComponent).AssetKey)
										deleteApColl.Add(oProp);
									break;
							}
						}
					}
					else
					{
						OpenMessageBox("Unable to get business license from the CompList.");
					}
					foreach(IAssociatedProperty oProp in deleteApColl)
						apColl.Remove(oProp);
					result = RefreshAddressPropGrid();
				}
			}
			return result;
		}

		//Revision #7 start
		/// <summary>
		/// Checks whether the site has at least one current owner contact
		/// </summary>
		/// <param name="iPropertyKey"> Key of the associated site</param>
		/// <returns> True if the associated property has atleast one applicant, false
		/// otherwise. </returns>
		private bool IsApplicantAvailable (int iPropertyKey, string sApplicationSiteOption)
		{ 
			// True when the owner lookup for the named site kind returns at least one contact; the
			// primary owner count is not used here. A name that matches none of the three branches
			// leaves the list empty and returns false, as for "Asset".
			bool bPrimaryOwnerCount = false;
			ArrayList alContacts = new ArrayList();
			int iPrimaryOwnerCode = 0;

			if(sApplicationSiteOption.ToUpper().Equals("ADDRESS"))
			{
				GetAddressContactList(iPropertyKey, out alContacts, out iPrimaryOwnerCode);
			}
			else if (sApplicationSiteOption.ToUpper().Equals("PARCEL"))
			{
				GetParcelContactList(iPropertyKey,out alContacts,out iPrimaryOwnerCode);
			}
			else if (sApplicationSiteOption.ToUpper().Equals("PROPERTY"))
			{
				GetPropertyContactList(iPropertyKey,out alContacts,out iPrimaryOwnerCode);
			}
			
			if (alContacts.Count > 0)
			{
				bPrimaryOwnerCount = true;
			}
			return bPrimaryOwnerCount;
		}
		//Revision #7 end


		private Result GetAddressContactList(int iAddressKey, out ArrayList alContacts, out int nPrimaryOwner)
		{
			// Collects the address's current owners. Only if there are none does it append the
			// owners of each linked parcel with key above 1. Per-parcel primary counts are kept
			// only when above 1, and the smallest becomes nPrimaryOwner: parcels reporting 3 and 2
			// give 2, while counts of 0 or 1 give 0.
			Result result = Result.Success;
			alContacts = new ArrayList();
			ArrayList alTempPrimary = new ArrayList();
			int iPrimaryCount = 0;
			IAddressContactLinkCollection contactlinks = (IAddressContactLinkCollection) ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", null, this.CurrentUser.UserInfo);
			if (contactlinks != null)
				contactlinks.GetCurrentOwners(alContacts, iAddressKey);
			// Find Parcel credit Owners
			if (alContacts.Count == 0)
			{
				IAddress address = (IAddress)ServerApplication.NewComponent("Welririx.Property.Address", null, this.CurrentUser.UserInfo); 
				address.AddressKey = iAddressKey;
				address.LoadByKey();
				foreach (IAddressParcelLink link in address.AddressParcelLinks)
				{
					if (link.Parcel.ParcelKey > 1)
					{
						IParcelContactLinkCollection links = (IParcelContactLinkCollection) ServerApplication.NewComponent("Welririx.Property.ParcelContactLinkCollection", null, this.CurrentUser.UserInfo);
						if (links != null)
						{
							iPrimaryCount = 0;
							links.GetCurrentOwners(alContacts, link.Parcel.ParcelKey, ref iPrimaryCount);
							if (iPrimaryCount > 1)
							{
								alTempPrimary.Add(iPrimaryCount);
							}
						}
					}
				}
			}
			nPrimaryOwner = 0;
			if (alTempPrimary.Count > 0)
			{
				alTempPrimary.Sort();
				nPrimaryOwner = (int)alTempPrimary[0];
			}
			return result;
		}

		private Result GetParcelContactList(int iParcelKey, out ArrayList alContacts, out int nPrimaryOwner)
		{
			// Collects the parcel's current owners and primary count, and falls back to the owners
			// of linked addresses when there are none; that fallback leaves nPrimaryOwner as the
			// parcel lookup set it.
			Result result = Result.Success;
			alContacts = new ArrayList();
			nPrimaryOwner = 0;
			IParcelContactLinkCollection contactlinks = (IParcelContactLinkCollection) ServerApplication.NewComponent("Welririx.Property.ParcelContactLinkCollection", null, this.CurrentUser.UserInfo);
			if (contactlinks != null)
				contactlinks.GetCurrentOwners(alContacts, iParcelKey, ref nPrimaryOwner);
			// Find Address credit Owners
			if (alContacts.Count == 0)
			{
				IParcel parcel = (IParcel)ServerApplication.NewComponent("Welririx.Property.Parcel", null, this.CurrentUser.UserInfo);
				parcel.ParcelKey = iParcelKey;
				parcel.LoadByKey(); 
				foreach (IAddressParcelLink link in parcel.AddressParcelLinks)
				{
					if (link.Address.AddressKey > 1)
					{
						IAddressContactLinkCollection links = (IAddressContactLinkCollection) ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", null, this.CurrentUser.UserInfo);
						if (links != null)
							links.GetCurrentOwners(alContacts, link.Address.AddressKey);
					}
				}
			}
			return result;
		}

		private Result GetPropertyContactList(int iProperyKey, out ArrayList alContacts, out int nPrimaryOwner)
		{
			// Collects the property's current owners and primary count, with no fallback to linked
			// records.
			Result result = Result.Success;
			alContacts = new ArrayList();
			nPrimaryOwner = 0;
			IPropertyInformationContactCollection contactlinks = (IPropertyInformationContactCollection) ServerApplication.NewComponent("Welririx.Property.PropertyInformationContactCollection", null, this.CurrentUser.UserInfo);
			if (contactlinks != null)
				contactlinks.GetCurrentOwners(alContacts, iProperyKey, ref nPrimaryOwner);
			return result;
		}


		private Result SetAccount(ILicenseApplication oNewLic, ILicenseApplication oSourceLic)
		{
			Result result = Result.Success;
			// This might become complex as account tables and partials can be associated with lots of things
			int newacc = 1;
			if (newacc > 1)
				oNewLic.Application.Account = newacc;
			return result;
		}

		private Result GetContactList(ILicenseApplication oNewLic, out ArrayList alContacts, out int nPrimaryOwner)
		{	
			// alContacts stays null when the license's address key is 1 or less, so callers must
			// check for null before reading it.
			Result result = Result.Success;
			alContacts = null;
			nPrimaryOwner = 0;
			if (oNewLic.Address.AddressKey > 1)
			{
				result += GetAddressContactList(oNewLic.Address.AddressKey, out alContacts, out nPrimaryOwner);
			}
			return result;
		}

		private void SetCheckBoxValue(string srcId, bool bChecked)
		{
			// Maps a check box ID to its PageValues flag, for example "cbAssociated" to
			// bCopySites; unknown IDs or missing PageValues are ignored.
			PageValues pageValue = GroupAddSettings;
			if (pageValue != null)
			{
				switch (srcId)
				{
					case "cbCreateLink":
						pageValue.bLinkToSource = bChecked;
						break;
					case "cbLicData":
						pageValue.bLicenseData = bChecked;
						break;
					case "cbApplicants":
						pageValue.bApplicants = bChecked;
						break;
					case "cbAttachments":
						pageValue.bAttachments = bChecked;
						break;
					case "cbDetails":
						pageValue.bDetails = bChecked;
						break;
					case "cbParentChild":
						pageValue.bParentChild = bChecked;
						break;
					case "cbCase":
						pageValue.bCase = bChecked;
						break;
					case "cbEndorsement":
						pageValue.bEndorsements = bChecked;
						break;
					case "cbAssociated":
						pageValue.bCopySites = bChecked;
						break;
					case "cbBuilding":
						pageValue.bBuilding = bChecked;
						break;
					case "cbProject":
						pageValue.bProjects = bChecked;
						break;
					case "cbPlanning":
						pageValue.bPlanning = bChecked;
						break;
					case "cbTradeLicense":
						pageValue.bTradeLicenses = bChecked;
						break;
					case "cbUse":
						pageValue.bUse = bChecked;
						break;
				}
			}
		}

		public Result OnSelectCheckBox()
		{
			// Records the ticked box named by VContext.SourceID; ticking "cbCreateLink" also
			// enables the capacity box used by CopyLicenseLink.
			Result result = Result.Success;
			SetCheckBoxValue(VContext.SourceID, true);
			if (VContext.SourceID == "cbCreateLink")
				result += Page.AddCommand(new CmdSetControlAttribute("ebCapacity", "enabled", true));
			return result;
		}

		public Result OnDeSelectCheckBox()
		{
			Result result = Result.Success;
			// Unticking "cbCreateLink" disables the capacity box and clears its value.
			SetCheckBoxValue(VContext.SourceID, false);
			if (VContext.SourceID == "cbCreateLink")
			{
				result += Page.AddCommand(new CmdSetControlAttribute("ebCapacity", "enabled", false));
				SetControlValue("ebCapacity", "");
			}
			return result;
		}

		public Result OnContactModalClose()
		{
			
			// Restores the main page name first so the next InitialLoad builds the bulk-add page
			// instead of the contact editor.
			CurrentPage = "LicenseBulkAdd.aspx";
			return CloseView(false);		
		}

		protected override Result CheckContinue()
		{
			// Runs the same save path as the Save button and Continue.
			Result result = Result.Success;

			result = OnLicenseContactEditSave();

			return result;
		}

		public Result OnLicenseContactEditSave()
		{
			// After page validation and a successful contact save with no error severity, marks
			// the licensee as chosen, restores the main page name and closes the modal, naming
			// OnCreateApplicationGroup.
			Result result = Result.Success;

			if (ValidatePageControls())
			{
				result = CallContactOnClose();
				if (result.IsSuccess && result.Severity != Core.ResultSeverity.Error)
				{
					bIsDefaultLicenseeSelected = true;
					CurrentPage = "LicenseBulkAdd.aspx";
					result = CloseModalView("OnCreateApplicationGroup");
				}
			}
			return result;
		}

		private Result CallContactOnClose()
		{
			// After the child applets validate, the contact is removed and added again under the
			// same ID, and the contact control is asked to load it by contact key; nothing happens
			// when the contact control is not found.
			Result result = Result.Success;

			ILicenseContact licenseContact = CompList.GetById<ILicenseContact>(m_LicenseContact);
			result = ValidateChildApplets();
			if (licenseContact != null && result.IsSuccess)
			{
				VisualDelegate del = FindChild("Welririx.Resources.ContactControlApplet");
				if (del != null)
				{
					CompList.RemoveByID(m_LicenseContact);

					CompList.Add(licenseContact, m_LicenseContact);
					result = CallChildApplet(del, "LoadContact", licenseContact.Contact.ContactKey);
				}
			}

			return result;
		}

		public Result Continue()
		{
			Result result = Result.Success;

			result = OnLicenseContactEditSave();

			return result;
		}
		
		// This method deletes the child applets that match both the Moniker and the Bind.
		private Result DeleteChildApplet(string sMoniker, string sBind)
		{
			// Collects the matching child applets first and removes them afterwards, so
			// ChildDelegates isn't modified while it is enumerated; the result is always Success.
			Result result = Result.Success;

			VisualDelegateCollection colVizDel = new VisualDelegateCollection();

			foreach (VisualDelegate del in ChildDelegates)
			{
				if (del != null && del.Moniker.CompareTo(sMoniker) == 0 && del.Bind.CompareTo(sBind) == 0)
				{
					colVizDel.Add(del);
				}
			}

			foreach (VisualDelegate del in colVizDel)
			{
				RemoveChild(del.AppletID);
			}
			
			return result;
		}
		
	}
}
