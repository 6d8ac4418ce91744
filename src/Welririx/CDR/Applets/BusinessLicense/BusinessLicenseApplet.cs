/*
 * Drives the start-a-business-license screens: it builds a new license application, fills its
 * primary and associated sites, and chooses which page to show. SetDefaultValues resets the shared
 * component list (CompList) and view state and registers the license, primary applicant, contact,
 * linked-application collection and template setup under fixed IDs. The InitView overloads then
 * read those entries, seeding the license from selected addresses or assets, a single asset, or a
 * copy of an existing application. Each overload resets the tab state and stores site keys in view
 * state before navigating to StartBusinessLicense.aspx. InitialLoad later reads the current page
 * name and shows or hides tabs and buttons for that page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Messaging;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;
using Welririx.UI;
using Welririx.AssetManagement;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Collector;

namespace Welririx.CDR.BusinessLicense
{
    public partial class BusinessLicenseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        /// <summary>
        /// Runs the base load first, then adjusts controls according to which page is current; page
        /// names that match no case only get the base load and the tab title.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            string sPage = GetCurrentPage();

            SetViewTabTitle("Start License");

            result += base.InitialLoad();
			switch (sPage)
			{
				// The start page shows the Details and Endorsements tabs only when the license has
				// content for them. For license type keys above 1, the start-info button is
				// enabled only when the type has a standard operating procedure text that is not
				// blank, and the save button is always enabled.
				case "StartBusinessLicense.aspx":
					ILicenseApplication lic = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
					if (lic != null)
					{
						TabPane tab = (TabPane)FindControl("tpApplInfo");
						if (tab != null && lic != null)
						{
							SetInitialTabPage(tab, lic);
							result += Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo")
								, "Details"
								, HasStartDetails(lic)));
							result += Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo")
								, "Endorsements"
								, HasEndorsements(lic)));
							if (lic.LicenseType.LicenseTypeKey > 1)
							{
								bool bDisableButton = true;
								string sString = lic.LicenseType.StandardOperatingProcedure;
								if (sString != null && sString.Trim() != "")
									bDisableButton = false;

								result += Page.AddCommand(
									new CmdSetInternalButtonDisabled("btnStartInfo",
									bDisableButton));
								result += Page.AddCommand(
									new CmdSetActionButtonAttribute("btnSave",
									true, "enabled", "true"));
							}
						}
					}
					break;
				case "LicenseApplicationAfterSave.aspx":
                    // Assigns rather than adds, so the result from the base load is replaced by
                    // the after-save display result.
                    result = InitLoadDisplayAfterSave();
					break;
				// Places the license type's standard operating procedure text into the sub-process
				// box, which the procedures page displays.
				case "LicenseStdOperatingProcedures.aspx":
					ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
					if (license != null)
					{
						SubProcessBox subBox = (SubProcessBox)FindControl("spbStdOpProc");
						if (subBox != null)
							subBox.Inner = license.LicenseType.StandardOperatingProcedure;
					}
					break;
			}

			return result;
		}

		#region Setters

		/// <summary>
		/// Chooses between two access IDs from the current user's rights, and a zero ID counts as
		/// no access. If both IDs are accessible, or neither is, accessID1 comes back; if only one
		/// is accessible, the other ID is returned. For example, (5, 0) where the user has access
		/// to 5 gives b1 true and b2 false, so the method returns 0.
		/// </summary>
		private int setZoomAccessID(int accessID1, int accessID2)
		{
			int retVal;
			int iAccessID;
			bool b1;
			bool b2;

			iAccessID = accessID1;

			b1 = CurrentUser.HasAccess(accessID1);
			if (accessID1 == 0)
				b1 = false;

			b2 = CurrentUser.HasAccess(accessID2);
			if (accessID2 == 0)
				b2 = false;

			if ((b1 && b2) ||
				(!b1 && !b2))
			{
				retVal = iAccessID;
			}
			else if (b1)
			{
				retVal = accessID2;
			}
			else
			{
				retVal = accessID1;
			}

			return retVal;
		}
		#endregion

		/// <summary>
		/// For each extension whose parent is a Component and that has no child yet, it scans the
		/// parent's children. The last IEnhancedComponent it finds becomes the child, because the
		/// loop never breaks. The parent's agency children are removed afterwards, and the returned
		/// result is from the most recent removal.
		/// </summary>
		private Result SetEnhancedComponents(AgencyPageExtensionColl coll)
		{
			Result result = Result.Success;

			foreach (AgencyPageExtension extension in coll)
			{
				Component comp = extension.ParentComponent as Component;
				if (comp != null && extension.ChildComponent == null)
				{
					foreach (DictionaryEntry entry in comp.Children)
					{
						if (entry.Value is IEnhancedComponent)
							extension.ChildComponent = (IComponent)entry.Value;
					}
					result = comp.RemoveAgencyChildren();
				}
			}

			return result;
		}

		public Result InitView(ComponentList propList, bool createMultiple)
		{
			return InitView(propList, createMultiple, false);
		}

		/// <summary>
		/// Turns the selected addresses and assets into sites on the license in CompList. With
		/// several entries and no group creation, every entry becomes an associated property
		/// numbered from 1. Otherwise the first entry becomes the license's own address or asset,
		/// and later entries are collected by key for the group. The method relies on
		/// SetDefaultValues having registered the license and template.
		/// </summary>
		public Result InitView(ComponentList propList, bool isCreateMultiple, bool openNewWindow)
		{
			Result result = Result.Success;
			string curProp = "address";

			bool isMultipleProp = false;
			int counter = 1;
			Hashtable propKeys = new Hashtable();
			ArrayList addresses = new ArrayList();
			ArrayList assets = new ArrayList();

			SaveStateValue(DATAMINERFLAG, false);

			TabPageState state = new TabPageState();
			SaveStateValue("TabPageState", state);

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			// Each entry becomes its own associated property keyed 1, 2, 3 and so on, so the
			// primary site key is always the first one, for example "asset_1".
			if (propList.Count > 1 && !isCreateMultiple)
			{
				ITemplateSetup oTemplate = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);

                if (oTemplate != null)
                {
                    // Defaults to address. If no template is registered, the site type stays
                    // address, yet the primary key below is still built.
                    PrimarySite = "address";
                    if (oTemplate.PropertyOption == ApplicationSiteOption.Address)
                    {
                        PrimarySite = "address";
                    }
                    else if (oTemplate.PropertyOption == ApplicationSiteOption.Asset)
                    {
                        PrimarySite = "asset";
                    }
                }

				IDictionaryEnumerator infoKey = (IDictionaryEnumerator)propList.GetEnumerator();
				while (infoKey.MoveNext())
				{

					IAssociatedProperty appliedSite = NewComponent<IAssociatedProperty>();
					if (appliedSite != null)
					{
						if (infoKey.Value is IAddress)
						{
							appliedSite.Address.AddressKey = ((IAddress)infoKey.Value).AddressKey;
							appliedSite.Type = ApplicationSiteOption.Address;
						}

						else if (infoKey.Value is IAsset || infoKey.Value is IBaseAsset)
						{
							if (infoKey.Value is IBaseAsset)
							{
								appliedSite.Asset.AssetKey = ((IBaseAsset)infoKey.Value).AssetKey;
							}
							else
							{
								appliedSite.Asset.AssetKey = ((IAsset)infoKey.Value).AssetKey;
							}
							appliedSite.Type = ApplicationSiteOption.Asset;
						}

						// The counter advances for every entry, including one that is neither an
						// address nor an asset, whose type is then left unset.
						appliedSite.AssociatedPropertyKey = counter;
						appliedSite.isLinkedLocation = false;
						counter++;
						license.AssociatedProperties.Add(appliedSite);
					}
				}
				PrimarySiteKey = PrimarySite + "_" + "1";
			}
			else
			{
				// Only the first entry sets the license site and primary key; for example, an
				// address with key 42 gives "address_42". The flag flips after the first entry
				// whatever its type, so every later address or asset key goes into the group lists
				// instead.
				IDictionaryEnumerator infoKey = (IDictionaryEnumerator)propList.GetEnumerator();
				while (infoKey.MoveNext())
				{
					if (infoKey.Value is IAddress)
					{
						if (isMultipleProp)
						{
							addresses.Add(((IAddress)infoKey.Value).AddressKey);
						}
						else
						{
							curProp = "address";
							PrimarySite = curProp;
							license.Address = (IAddress)infoKey.Value;
							PrimarySiteKey = PrimarySite + "_" + license.Address.AddressKey.ToString();
						}
					}
					else if (infoKey.Value is IAsset || infoKey.Value is IBaseAsset)
					{
						// Starts at 1 and is then overwritten with the key from the asset.
						// IBaseAsset is tested first, so an object implementing both interfaces is
						// read through IBaseAsset.
						int assetKey = 1;
						if (infoKey.Value is IBaseAsset)
						{
							assetKey = ((IBaseAsset)infoKey.Value).AssetKey;
						}
						else
						{
							assetKey = ((IAsset)infoKey.Value).AssetKey;
						}

						if (isMultipleProp)
						{
							assets.Add(assetKey);
						}
						else
						{
							curProp = "asset";
							PrimarySite = curProp;
							license.Asset.AssetKey = assetKey;
							PrimarySiteKey = PrimarySite + "_" + license.Asset.AssetKey.ToString();
						}
					}
					if (!isMultipleProp) isMultipleProp = true;
				}
			}

			if (result.IsSuccess)
			{
				// Linked properties are derived from the sites just set, so this call must follow
				// the site assignments. The group lists and the first site key are saved only when
				// it succeeds.
				result = license.FillLinkedProperties();
				if (result.IsSuccess)
				{
					propKeys.Add(ApplicationSiteOption.Address, addresses);
					propKeys.Add(ApplicationSiteOption.Asset, assets);
					SaveStateValue("htPropKeys", propKeys);
					SaveStateValue("isGroup", isCreateMultiple);
					LastSiteKey = PrimarySiteKey;
					AddCurrentPage("StartBusinessLicense.aspx");
					// Opens the start page in a new window of 932 by 736 pixels, or shows it in
					// the current view.
					if (openNewWindow)
						result = OpenWindow(PagePath + "/StartBusinessLicense.aspx", 932, 736);
					else
						result = SetViewPage(PagePath + "/StartBusinessLicense.aspx");
					SaveStateValue("EstimationName", "");
				}
			}
			return result;
		}

		/// <summary>
		/// Starts a blank application. It loads a fresh template setup for the license application
		/// family rather than reading the one in CompList, and sets LoadAgency to true so that
		/// agency data is loaded later.
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;

			SaveStateValue(DATAMINERFLAG, false);

			TabPageState state = new TabPageState();
			SaveStateValue("TabPageState", state);

			ITemplateSetup configuration = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, CurrentUser);
			SaveStateValue("LoadAgency", true);

			PrimarySite = "address";
			if (configuration != null)
			{
				configuration.PrimaryKey = CDRProductFamily.LicenseApplication;
				configuration.LoadByKey();
				ApplicationSiteOption siteOption = configuration.PropertyOption;
				// Any option other than Asset, including unknown values, falls through to the
				// address default.
				switch (siteOption)
				{
					case ApplicationSiteOption.Address:
					default:
						PrimarySite = "address";
						break;
					case ApplicationSiteOption.Asset:
						PrimarySite = "asset";
						break;
				}
			}
			result = SetViewPage(PagePath + "/StartBusinessLicense.aspx");
			AddCurrentPage("StartBusinessLicense.aspx");

			return result;
		}

		public Result InitView(bool isPopup)
		{
			IsPopup = isPopup;
			return InitView();
		}

		public Result InitView(ILicenseApplication copyApp, ILicenseDetailCollection copiedDetails, IEndorsementCollection CopyEndorsements)
		{
			return InitView(false, copyApp, copiedDetails, CopyEndorsements);
		}

		/// <summary>
		/// Builds a new application from an existing one. Site and contact data are copied onto the
		/// license in CompList, which is reset to an unsaved record, and the type's site
		/// constraints are applied. Nothing happens if no license is registered.
		/// </summary>
		public Result InitView(bool isPopup, ILicenseApplication copyApp, ILicenseDetailCollection copiedDetails, IEndorsementCollection CopyEndorsements)
		{
			Result result = Result.Success;
			IsPopup = isPopup;

			SaveStateValue("LoadAgency", false);

			SaveStateValue(DATAMINERFLAG, false);

			TabPageState state = new TabPageState();
			SaveStateValue("TabPageState", state);

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{

				license.CopyFrom(copyApp, false);

				// Without asset support, every asset and location field copied from the source is
				// blanked, so the new license can refer only to address sites.
				if (!HasAsset)
				{
					license.Asset.Clear();
					license.BuildingFloor.Clear();
					license.BuildingRoom.Clear();
					license.LinearFromFeet = 0;
					license.LinearFromMeters = 0;
					license.LinearToFeet = 0;
					license.LinearToMeters = 0;
				}

				// An empty number and a key of 1 mark the license as a new record, so saving it
				// cannot overwrite the source application.
				license.LicenseNumber = "";
				license.LicenseKey = 1;

				license.Address.AddressKey = copyApp.Address.AddressKey;
				int counter = 1;
				if (result.IsSuccess)
				{
					foreach (IAssociatedProperty oProperty in copyApp.AssociatedProperties)
					{

						IAssociatedProperty oPropertyInner = NewComponent<IAssociatedProperty>();
						if (oPropertyInner != null)
						{
							// Only sites entered by hand are copied; linked locations are rebuilt
							// by FillLinkedProperties afterwards. Copies are numbered again from 1
							// in the order they are read.
							if (oProperty.isLinkedLocation == false)
							{
                                // Drops asset-type sites only when asset support is off; every
                                // other site is copied.
                                bool debug = (!HasAsset) && ((IAssociatedProperty)oProperty).Type == ApplicationSiteOption.Asset ? false : true;
                                if (debug)
                                {
                                    oPropertyInner.Address.AddressKey = oProperty.Address.AddressKey;
                                    oPropertyInner.Property.PropertyKey = oProperty.Property.PropertyKey;
                                    oPropertyInner.Parcel.ParcelKey = oProperty.Parcel.ParcelKey;
                                    oPropertyInner.Asset.AssetKey = oProperty.Asset.AssetKey;
                                    oPropertyInner.BuildingFloor.FloorDetailKey = oProperty.BuildingFloor.FloorDetailKey;
                                    oPropertyInner.BuildingRoom.RoomDetailKey = oProperty.BuildingRoom.RoomDetailKey;
                                    oPropertyInner.LinearFromFeet = oProperty.LinearFromFeet;
                                    oPropertyInner.LinearFromMeters = oProperty.LinearFromMeters;
                                    oPropertyInner.LinearToFeet = oProperty.LinearToFeet;
                                    oPropertyInner.LinearToMeters = oProperty.LinearToMeters;
                                    oPropertyInner.SiteRelationship.Code = oProperty.SiteRelationship.Code;
                                    oPropertyInner.SiteStatus.Code = oProperty.SiteStatus.Code;
                                    oPropertyInner.StartDateTime = oProperty.StartDateTime;
                                    oPropertyInner.EndDateTime = oProperty.EndDateTime;
                                    oPropertyInner.Comments = oProperty.Comments;
                                    oPropertyInner.Type = oProperty.Type;
                                    oPropertyInner.AssociatedPropertyKey = counter++;
                                    oPropertyInner.isLinkedLocation = oProperty.isLinkedLocation;
                                    license.AssociatedProperties.Add(oPropertyInner);
                                }
							}
						}
					}

					result += license.FillLinkedProperties();

					foreach (ILicenseContact contact in copyApp.LicenseContacts)
					{
						ILicenseContact oContact = (ILicenseContact)NewComponent("Welririx.CDR.BusinessLicense.LicenseContact");
						if (oContact != null)
						{
							// The second argument stays false, as the existing comment requires.
							oContact.CopyFrom(contact, false);       //false SHOULD STAY FALSE
							license.LicenseContacts.Add(oContact);
						}
					}

					{
						ICommonApplicant comapp = null;
						// The primary applicant worked out from the copied contacts replaces the
						// default one registered under m_COMPID_PRIMARY, so the applicant grid
						// shows the copied person.
						result += ((ICommonApplication)license).GetPrimaryApplicant(ref comapp);
						if (comapp != null)
						{
							CompList.RemoveByID(m_COMPID_PRIMARY);
							CompList.Add(comapp, m_COMPID_PRIMARY);
						}
					}

					//Copy Attachments
                    if (copyApp.Application.ApplicationAttachments != null)
                    {
                        foreach (IApplicationAttachment junction in copyApp.Application.ApplicationAttachments)
                        {
                            IApplicationAttachment oAttachment = (IApplicationAttachment)NewComponent("Welririx.CDR.ApplicationAttachment");
                            if (oAttachment != null)
                            {
                                // Only the attachment ID and key are carried over, so the new
                                // junction points at the same stored attachment rather than a
                                // duplicate.
                                oAttachment.Attachment.AttachmentID = junction.Attachment.AttachmentID;
                                oAttachment.Attachment.AttachmentKey = junction.Attachment.AttachmentKey;
                                license.Application.ApplicationAttachments.Add(oAttachment);
                            }
                        }
                    }

					foreach (IEndorsement oEndorseCopy in CopyEndorsements)
					{
						// Endorsements that the system generated are skipped, so only the ones
						// entered by users are copied.
						if (oEndorseCopy.IsComputerGenerated == false)
						{
							IEndorsement oEndorsement = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement");
							if (oEndorsement != null)
							{
								oEndorsement.CopyFrom(oEndorseCopy, false);
								oEndorsement.CopyEndorsementDetail(oEndorseCopy);
								license.Endorsements.Add(oEndorsement);
							}
						}
					}

					// The copied license's details are replaced by the supplied collection. Its
					// items are added as they are, not copied, and a null collection leaves the
					// details empty.
					license.LicenseDetails.Clear();
					if (copiedDetails != null)
					{
						foreach (ILicenseDetail oDetailCopy in copiedDetails)
						{
							license.LicenseDetails.Add(oDetailCopy);
						}
					}
				}
				else
				{
					OpenMessageBox("Unable to load linked and associated sites.");
				}

				APTypeKey = copyApp.LicenseType.LicenseTypeKey;
				IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Constraint", null, CurrentUser);
				if (oConstraint != null)
				{
					DBOperativeCollection dbOperatives = new DBOperativeCollection();
					// The first lookup reads the Default control constraint for this license type.
					// Required or NoShow sets the matching primary-site flag, and these flags are
					// only ever set to true here.
					dbOperatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense"
						, "Constraint.ConstraintControlType"
						, ComparisonOperator.Equals, CDRConstraintControlEnum.Default));
					dbOperatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense"
						, "Constraint.LicenseTypeKey.LicenseTypeKey"
						, ComparisonOperator.Equals, APTypeKey));

					result = oConstraint.Load(dbOperatives);
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						switch (oConstraint.Setting)
						{
							case CDRConstraintsEnum.Required:
								PrimarySiteRequired = true;
								break;
							case CDRConstraintsEnum.NoShow:
								PrimarySiteNoShow = true;
								break;
						}
					}

					dbOperatives = new DBOperativeCollection();
					// The second lookup reuses the constraint component for the LinkedSite control
					// type and sets the associated-sites Required or DisplayOnly flags.
					dbOperatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense"
						, "Constraint.ConstraintControlType"
						, ComparisonOperator.Equals, CDRConstraintControlEnum.LinkedSite));
					dbOperatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense"
						, "Constraint.LicenseTypeKey.LicenseTypeKey"
						, ComparisonOperator.Equals, APTypeKey));

					result = oConstraint.Load(dbOperatives);
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						switch (oConstraint.Setting)
						{
							case CDRConstraintsEnum.Required:
								AssocSitesRequired = true;
								break;
							case CDRConstraintsEnum.DisplayOnly:
								AssocSitesDisplayOnly = true;
								break;
						}
					}
				}

                // SetInitPrimarySite always returns Success, so the result returned after this
                // point depends on the page navigation.
                result = SetInitPrimarySite(copyApp);

				result += this.SetViewPage(PagePath + "/StartBusinessLicense.aspx");
				AddCurrentPage("StartBusinessLicense.aspx");
				SaveStateValue("CurrentLicType", license.LicenseType.LicenseType);
			}

			return result;
		}

        /// <summary>
        /// A key of 1 or below is treated as no site. An address key above 1 wins. Next comes an
        /// asset key above 1, but only when assets are supported. Otherwise the template option
        /// from CompList decides. For example, address key 0 and asset key 57 give "asset" with
        /// asset support, and the template choice without it.
        /// </summary>
        private Result SetInitPrimarySite(ILicenseApplication oLicense)
        {
            Result result = Result.Success;
            //Primary Site is Address
            if (oLicense.Address.AddressKey > 1)
            {
                PrimarySite = "address";
            }
            else if (oLicense.Asset.AssetKey > 1 && this.HasAsset)
            {
                PrimarySite = "asset";
            }
            else
            {

                ITemplateSetup oTemplate = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);

                PrimarySite = "address";
                if (oTemplate.PropertyOption == ApplicationSiteOption.Address)
                {
                    PrimarySite = "address";
                }
                else if (oTemplate.PropertyOption == ApplicationSiteOption.Asset)
                {
                    PrimarySite = "asset";
                }

            }

            return result;
        }

		/// <summary>
		/// Starts an application for one known asset. The asset becomes the primary site and its
		/// linked locations are filled in. The popup and asset flags are set after navigation,
		/// whether or not a window was opened.
		/// </summary>
		public Result InitView(int iAssetKey, bool bWndOpen)
		{
			Result result = Result.Success;
			SaveStateValue(DATAMINERFLAG, false);

			TabPageState state = new TabPageState();
			SaveStateValue("TabPageState", state);

			PrimarySite = "asset";

			ILicenseApplication License = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (License != null)
			{
				License.Asset.AssetKey = iAssetKey;
			}


			result = FillLinkedLocation(ApplicationSiteOption.Asset, iAssetKey);
			if (bWndOpen)
				result = OpenWindow(PagePath + "/StartBusinessLicense.aspx", 932, 736);
			else
				result = SetViewPage(PagePath + "/StartBusinessLicense.aspx");
			AddCurrentPage("StartBusinessLicense.aspx");
			IsPopup = true;
			HasAsset = true;

			return result;
		}

		/// <summary>
		/// Always opens the start page in a new window for the asset. It then looks up the license
		/// type by its name, and only when a matching row is found does it set the type key and the
		/// asset key again.
		/// </summary>
		public Result InitView(String sAppType, int iAssetKey)
		{
			Result result = Result.Success;
            SaveStateValue(DATAMINERFLAG, false);

			TabPageState state = new TabPageState();
			SaveStateValue("TabPageState", state);

			ILicenseApplication license = CompList.GetById<ILicenseApplication>(m_CDRLICENSE);
			if (license != null)
			{
				result = this.InitView(iAssetKey, true);

				if (result.IsSuccess)
				{
					// When the type name matches no row, the license keeps the type it had before.
					ILicenseType lType = NewComponent<ILicenseType>();
					if(lType != null)
					{
						lType.LicenseType = sAppType;
						result += lType.LoadByID();
						if(result.IsSuccess && !result.IsNoDataFound)
						{
							license.LicenseType.LicenseTypeKey = lType.LicenseTypeKey;
							license.Asset.AssetKey = iAssetKey;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Resets the applet for a new application and must run before the InitView overloads,
		/// which read the IDs registered here. CompList is cleared before the new components are
		/// added, so no earlier application's data survives.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

            result += base.SetDefaultValues();

			MainComponent = m_CDRLICENSE;
			PrimaryApplicantId = m_COMPID_PRIMARY;

			ApplicantsGrid = "gLicApplicantGrid";
			ValidationType = "";
			// Clears the stored license type, group site keys and group flag so that values from a
			// previous application don't reach the new one.
			SaveStateValue("LastAPType", string.Empty);
			BulkAddGridFlag = false;
			SaveStateValue("CurrentLicType", "");
			SaveStateValue("htPropKeys", null);
			SaveStateValue("isGroup", false);
			GroupAddPending = false;
			Stack stack = new Stack();
			if (stack != null)
			{
				SaveStateValue(m_PAGENAV, stack);
			}

			CompList.Clear();
			ILicenseApplication oLicense = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, CurrentUser);
            if (CompList.GetByID(m_CDRLICENSE) == null && oLicense != null)
            {
                // Collections are processed recursively so that nested application data is saved
                // with the license. The key of 1 marks the license as an unsaved record, and
                // contacts are not paged.
                oLicense.ProcessCollectionsRecursively = true;
                oLicense.Application.ProcessCollectionsRecursively = true;
                oLicense.AutoLoad = false;
                oLicense.LicenseKey = 1;
                oLicense.LicenseContacts.AutoPage = false;
            }
            License = oLicense;
			ILicenseContact oPrimaryContact = NewComponent<ILicenseContact>();
			if (oPrimaryContact != null)
			{
				// The default primary applicant is the associated licensee, stored under
				// m_COMPID_PRIMARY, where the copy flow later replaces it.
				oPrimaryContact.ContactType = OtherContactType.AssocLicensee;
				oPrimaryContact.IsLicensee = true;
				CompList.Add(oPrimaryContact, m_COMPID_PRIMARY);
			}

			ILicenseContact oLicenseContact = (ILicenseContact)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseContact", null, CurrentUser);
			if (oLicenseContact != null)
			{
				CompList.Add(oLicenseContact, m_LicenseContact);
			}

			// The linked-application collection is added only when none is registered under
			// m_LINKEDAPPS.
			if (CompList.GetByID(m_LINKEDAPPS) == null)
			{
				ILicenseApplicationCollection oLAcoll = (ILicenseApplicationCollection)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplicationCollection");
				if (oLAcoll != null)
				{
					CompList.Add(oLAcoll, m_LINKEDAPPS);
				}
			}

			//set up global parameter for which site to start from.
			ITemplateSetup oTemplate = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, CurrentUser);
			if (oTemplate != null)
			{
				// Loads the template for the license application family and registers it under
				// m_TEMPLATESETUP, where the property-list overload of InitView and
				// SetInitPrimarySite read the default site type.
				oTemplate.PrimaryKey = CDRProductFamily.LicenseApplication;
				oTemplate.LoadByKey();

				CompList.Add(oTemplate, m_TEMPLATESETUP);
			}

			return result;
		}
	}
}
