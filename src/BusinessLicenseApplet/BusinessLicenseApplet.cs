/*
 * Handles the page events of a business license start applet: tab validation, linking the
 * application's primary site to its associated properties, reacting to license type changes and
 * running the group add flow. Every handler reads the license application from CompList under
 * m_CDRLICENSE and skips its work when that lookup returns null. During a validation pass
 * (ValidationInProgress), the handlers do not stop on errors. Instead they add entries to the
 * three Hashtables stored under m_ValidationErrorList, all keyed by the same index: table 0 holds
 * the error kind, table 1 a tab label or message, and table 2 a detail text. Site changes always
 * clear and refill the linked associated properties and then refresh both site grids through
 * LoadSitesGrids.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Linq;
	using System.Web;
	using System.Xml;
	using System.Xml.Serialization;
	using Welririx.AssetManagement;
	using Welririx.CDR;
	using Welririx.Common;
	using Welririx.Common.BaseApplet;
	using Welririx.Common.Events;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Data;
	using Welririx.Inspections;
	using Welririx.IntegrationServices.Client;
	using Welririx.IntegrationServices.Data;
	using Welririx.IVRUI;
	using Welririx.KeyManagement;
	using Welririx.Licensing;
	using Welririx.Project;
	using Welririx.Property;
	using Welririx.Resources;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Utilities;

	public partial class BusinessLicenseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		#region Applet Methods (Business Logic)

		public Result OnBusinessLicenseEditClick()
		{
			Result result = Result.Success;

			// Reads the shared error list from state. Its first table's size is used as the next
			// free index, so an entry added here sits at the same key in all three tables.
			Hashtable[] validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
			int count = 0;
			if (validationErrorList != null)
			{
				// Example: with two errors already recorded, count is 2, and the next error is
				// stored under key 2 in tables 0, 1 and 2.
				count = validationErrorList[0].Count;
			}

			if (!ValidatePageControls() && ValidationInProgress)
			{
				validationErrorList[0].Add(count, eValidationErrors.ValueError);
				validationErrorList[1].Add(count, "Site Tab");
				validationErrorList[2].Add(count, "");
			}

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			object obj = null;
			// Runs every agency-registered CustomValidate handler for the license application. A
			// failed result is recorded below as an agency error labelled "Site", with the
			// handler's description as detail.
			result = ServerApplication.InvokeAllAgencyEvents("Welririx.CDR.BusinessLicense.LicenseApplication", "CustomValidate", CurrentUser, ref obj, license);

			if (!result.IsSuccess && ValidationInProgress)
			{
				validationErrorList[0].Add(count, eValidationErrors.AgencyError);
				validationErrorList[1].Add(count, "Site");
				validationErrorList[2].Add(count++, result.Description);
			}

			// A non-blank category must be a valid filter code for the license type within the
			// Licensing product family. Otherwise a field message is set on ebLicenseCategory and,
			// when a list exists, a value error is recorded.
			if (license.LicenseCategory.Code.Trim() != "")
			{
			    if (!CDRUtils.ValidateFilterCode(CDRProductFamily.Licensing,
			        CDRFilterCodeGroupType.LicenseCategory, license.LicenseType.LicenseType,
			        license.LicenseCategory.Code, CurrentUser))
			    {
			        string message = "Invalid License Category";
			        result += SetValidationMessage(GetDecoratedName("ebLicenseCategory"), message);

			        if (validationErrorList != null)
			        {
			            validationErrorList[0].Add(count, eValidationErrors.ValueError);
			            validationErrorList[1].Add(count, message);
			            validationErrorList[2].Add(count++, "");

			        }
			    }
			}

			// The child applet result replaces the result collected so far. Later steps add to it
			// with +=.
			result = ValidateChildApplets();

			try
			{

				if (license != null)
				{
					bool shouldDisplayErrorMessageBox = false;
					bool isInformationValid = false;
					bool isInformationRequired = false;
					// Called with true as its first argument. The three out flags decide whether
					// the site requirement checks below run during a validation pass.
					result += ValidateLicenseType(true, out isInformationValid, out shouldDisplayErrorMessageBox, out isInformationRequired);

					// Outside a validation pass the site checks always run. During a pass they run
					// only when the license type information is valid, needs no message box and
					// requires nothing further.
					if (!ValidationInProgress || (isInformationValid && !shouldDisplayErrorMessageBox && !isInformationRequired && ValidationInProgress))
					{
						// If the primary site is required, validate it
						if (PrimarySiteRequired && license.Address.AddressKey <= 1)
						{
							string message = "";
							// The localized text is used when found. The hard-coded English text
							// is used only when no local string exists.
							Result msgResult = LoadLocalString(ref message, "ReqdPrimarySite");
							if (msgResult.IsNoDataFound)
							{
								message = "Primary Site is required";
							}
							validationErrorList[0].Add(count, eValidationErrors.PrimarySiteError);
							validationErrorList[1].Add(count, message);
							validationErrorList[2].Add(count++, "");
						}

						// If the associated site is required, validate it
						if (AssocSitesRequired)
						{
							// Only associated properties that are not linked locations count.
							// Example: three associated properties, two of them filled in from the
							// primary site, give a count of 1, which satisfies the requirement.
							int nAssocatedSites = 0;
							foreach (IAssociatedProperty associatedProperty in license.AssociatedProperties)
							{
								if (!associatedProperty.isLinkedLocation)
								{
									nAssocatedSites++;
								}
							}

							if (nAssocatedSites <= 0 && ValidationInProgress)
							{
								string message = "";
								Result msgResult = LoadLocalString(ref message, "ReqdAssocSite");
								if (msgResult.IsNoDataFound)
								{
									message = "Associated Site is required";
								}
								validationErrorList[0].Add(count, eValidationErrors.AssociatedSiteError);
								validationErrorList[1].Add(count, message);
								validationErrorList[2].Add(count++, "");
							}

						}
					}
				}
			}
			catch (Exception e)
			{
				// Any exception from the site checks is shown in an error box. The result gathered
				// so far is still returned.
				OpenErrorBox(e);
			}

			return result;
		}

		/// <summary>
		/// Applicant tab handler. It continues when page controls validate or a validation pass is
		/// running, so a pass records errors even when controls fail.
		/// </summary>
		public Result OnLicenseContactNextClick()
		{
			Result result = Result.Success;
			if (ValidatePageControls() || ValidationInProgress)
			{
				ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

				if (license != null)
				{
					object obj = null;
					result = ServerApplication.InvokeAllAgencyEvents("Welririx.CDR.BusinessLicense.LicenseApplication", "CustomValidate", CurrentUser, ref obj, license);
				    if (ValidationInProgress && !result.IsSuccess)
				    {				        
				        Hashtable[] validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
				        // Takes the next index from the current error count, so this entry is
				        // added after any existing entries in all three tables.
				        int count = validationErrorList[0].Count;
				        validationErrorList[0].Add(count, eValidationErrors.AgencyError);
				        validationErrorList[1].Add(count, "Applicant");
				        validationErrorList[2].Add(count, result.Description);
				    }

					// The additional applicant check looks only at the LicenseContacts count. It
					// records an error only during a validation pass.
					if (AdditionalApplicantsRequired && license.LicenseContacts.Count <= 0 && ValidationInProgress)
					{
						string message = "";
						Result msgResult = LoadLocalString(ref message, "ReqdAddlApplicant");
						if (msgResult.IsNoDataFound)
						{
							message = "Additional applicant is required";
						}
						Hashtable[] validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
						int count = validationErrorList[0].Count;
						validationErrorList[0].Add(count, eValidationErrors.ContactError);
						validationErrorList[1].Add(count, message);
						validationErrorList[2].Add(count, "");
					}
				}
			}

			return result;
		}

		// Removes any child applets used by the Applicant tab control
		private void RemoveApplicantChildApplets()
		{
			Result result = Result.Success;

			// Remove any possible contact applets that Applicant tab might be using
			VisualDelegate contactApplet = FindChild("Welririx.Resources.ContactControlApplet");
			if (contactApplet != null)
			{
				RemoveChild(contactApplet.AppletID);
			}

			return;
		}

		// The primary applicant is the same as the responsible account holder
		protected override Result HasResponsibleAccountHolderChanged(ref bool hasRespAccountHolderChanged)
		{
			Result result = Result.Success;

			hasRespAccountHolderChanged = false;

			ILicenseContact respAccountHolder;

			ICommonApplicant licensee = CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARY);
			ILicenseApplication license = CompList.GetById<ILicenseApplication>(m_CDRLICENSE);

			if (licensee != null)
			{

				result += license.LicenseContacts.GetRespAccountHolder(out respAccountHolder);

				if (result.IsSuccess && !result.IsNoDataFound)
				{
					hasRespAccountHolderChanged = !licensee.CompareApplicant(respAccountHolder as ICommonApplicant);
				}
			}

			return result;
		}

		/// <summary>
		/// A key greater than 1 is treated as an entered site. Example: with PrimarySite "address",
		/// AddressKey 1 gives false and AddressKey 57 gives true. Any other PrimarySite value
		/// always gives false.
		/// </summary>
		private bool IsPrimarySiteValid(ILicenseApplication oApp)
		{
			// Determine if the primary site is valid
			bool isPrimarySiteValid = false;
			switch (PrimarySite)
			{
				case "address":
					// If an address was entered, it is a valid primary site
					if (oApp.Address.AddressKey > 1)
					{
						isPrimarySiteValid = true;
					}
					break;
				case "asset":
					// If an asset was entered, it is a valid primary site
					if (oApp.Asset.AssetKey > 1)
					{
						isPrimarySiteValid = true;
					}
					break;
				default:
					break;
			}
			return isPrimarySiteValid;
		}

		/// <summary>
		/// Refreshes the linked site and associated property grids. It first tries grid states held
		/// in control values. If neither is found, it locates the Grid controls and refreshes their
		/// State instead, but only when both are present.
		/// </summary>
		public Result LoadSitesGrids()
		{
			Result result = Result.Success;

			object oLinkSiteGrid = GetControlValueContaining("grLinkSite");
			object oAssocPropGrid = GetControlValueContaining("grAssocProp");
			if ((oLinkSiteGrid != null) || (oAssocPropGrid != null))
			{
				((GridState)oLinkSiteGrid).Refresh(true);
				((GridState)oAssocPropGrid).Refresh(true);
			}
			else
			{
				oLinkSiteGrid = FindControl("grLinkSite");
				oAssocPropGrid = FindControl("grAssocProp");
				if ((oLinkSiteGrid != null) && (oAssocPropGrid != null))
				{
					((Grid)oLinkSiteGrid).State.Refresh(true);
					((Grid)oAssocPropGrid).State.Refresh(true);
				}
			}

			return result;
		}

		public Result ClearLinkedLocation()
		{
			Result result = Result.Success;

			// Do not create a LicenseApplication if none exists
			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{
				// Collects linked entries into a separate collection before removing them, so
				// nothing is removed from the license's own collection while it is being
				// enumerated. Only the last Remove result is kept.
				IAssociatedPropertyCollection removeLinkedAssocProps = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.BusinessLicense.AssociatedPropertyCollection", CurrentUser);
				foreach (IAssociatedProperty assocProp in license.AssociatedProperties)
				{
					if (assocProp.isLinkedLocation)
					{
						removeLinkedAssocProps.Add(assocProp);
					}
				}
				foreach (IAssociatedProperty assocProp in removeLinkedAssocProps)
				{
					result = license.AssociatedProperties.Remove(assocProp);
				}
			}

			// Runs even when no license exists, so the grids always reflect the current state.
			LoadSitesGrids();

			return result;
		}

		/// <summary>
		/// Picks the source of the linked locations from the license itself. An entered address
		/// (key &gt; 1) takes precedence over an asset; when neither is entered, the linked entries
		/// are only cleared.
		/// </summary>
		public Result FillLinkedLocation()
		{
			Result result = Result.Success;

			// Do not create a LicenseApplication if none exists
			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{
				if (license.Address.AddressKey > 1)
				{
					result = FillLinkedLocation(ApplicationSiteOption.Address, license.Address.AddressKey);
					if (result.IsSuccess)
					{
						// We have to clear the contacts grid so that the applicant
						// also populates the contact grid with the applicant from
						// the master address record
						ILicenseContact oPrimaryContact = CompList.GetById<ILicenseContact>(m_COMPID_PRIMARY);
						// Contact key 1 marks a primary contact with no real contact yet. Only
						// then is the primary applicant taken from the contact applet, so an
						// applicant already chosen is not replaced.
						if (oPrimaryContact != null && oPrimaryContact.Contact.ContactKey == 1)
						{
							result = SetPrimaryApplicant();
						}
					}
				}
				else if (license.Asset.AssetKey > 1)
				{
					result = FillLinkedLocation(ApplicationSiteOption.Asset, license.Asset.AssetKey);
				}
				else
				{
					result = ClearLinkedLocation();
				}
			}

			return result;
		}

		/// <summary>
		/// A key of 1 or less leaves the current address or asset key unchanged, but the linked
		/// properties are still cleared and refilled from whatever the license holds.
		/// </summary>
		public Result FillLinkedLocation(ApplicationSiteOption type, int key)
		{
			Result result = Result.Success;

			// Do not create a LicenseApplication if none exists
			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{
				if (key > 1)
				{
					switch (type)
					{
						case ApplicationSiteOption.Address:
							license.Address.AddressKey = key;
							break;
						case ApplicationSiteOption.Asset:
							license.Asset.AssetKey = key;
							break;
					}
				}

				// We can populate the Associated Properties...
				result = this.ClearLinkedLocation();
				if (result.IsSuccess)
				{
					result = license.FillLinkedProperties();
				}

				// MakeKey runs after the properties are refilled and before the grids refresh,
				// whatever the fill result was.
				MakeKey();

				result += this.LoadSitesGrids();
			}

			return result;
		}

		public Result OnAssetIDChanged()
		{
			Result result = Result.Success;

			result = ValidateChildApplets();

			// Acts only when child validation succeeds without a warning and the primary site is
			// configured as "asset". FillLinkedLocation already refreshes the grids;
			// LoadSitesGrids then runs once more.
			if (result.IsSuccess && result.Severity != ResultSeverity.Warning && PrimarySite == "asset")
			{
				result = FillLinkedLocation();
				if (result.IsSuccess)
				{
					result = LoadSitesGrids();
				}
			}

			return result;
		}

		public Result OnAssetPopupClosed(params object[] val)
		{
			Result result = Result.Success;

			// The popup passes its GridState as the first argument; its SelectedKey becomes the
			// asset key. Other argument shapes are ignored.
			if (val.Length > 0 && val[0] is GridState)
			{
				result = FillLinkedLocation(ApplicationSiteOption.Asset, Converter.CastToInt(((GridState)val[0]).SelectedKey));
				if (result.IsSuccess)
				{
					result = LoadSitesGrids();
				}
			}

			return result;
		}

		public Result OnAddressPopupClosed(int key)
		{
			Result result = Result.Success;

			// Sets PrimaryFromEntry before the address key is filled.
			PrimaryFromEntry = true;
			result = FillLinkedLocation(ApplicationSiteOption.Address, key);
			if (result.IsSuccess)
			{
				result = LoadSitesGrids();
			}

			return result;
		}

		public Result OnLocationInfoViewer(params object[] obj)
		{
			Result result = Result.Success;
			if (obj != null && obj.Length >= 1)
			{
				// obj[0] is an associated property key. The matching entry picks the viewer applet
				// from its site type, and the loop stops at the first match.
				int associatedPropertyKey = (int)obj[0];
				ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
				if (license != null)
				{
					foreach (IAssociatedProperty assocProp in license.AssociatedProperties)
					{
						if (assocProp.AssociatedPropertyKey == associatedPropertyKey)
						{
							switch (assocProp.Type)
							{
								case ApplicationSiteOption.Address:
									result = CallChildApplet("Welririx.Property.AddressViewerApplet", null, assocProp.Address.AddressKey, true);
									break;
								case ApplicationSiteOption.Parcel:
									result = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, assocProp.Parcel.ParcelKey, true);
									break;
								case ApplicationSiteOption.Property:
									result = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, assocProp.Property.PropertyKey, true);
									break;
								case ApplicationSiteOption.Asset:
									// An asset with no linear range opens the asset viewer.
									// Example: from 0 and to 0 opens AssetInfoViewerApplet, while
									// from 0 and to 250 opens the roadway viewer for that span.
									if (assocProp.LinearFromFeet <= 0 && assocProp.LinearToFeet <= 0)
									{
										result = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, assocProp.Asset.AssetKey, true);
									}
									else
									{
										result = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, assocProp.Asset.AssetKey, assocProp.LinearFromFeet, assocProp.LinearToFeet, true, true);
									}
									break;
							}
							break;
						}
					}
				}
			}

			return result;
		}

        public void OnAddressEditCancel()
        {
            OnHomeClick();
        }

		public Result OpenStartInstructions()
		{
			Result result = Result.Success;

			try
			{
				// Opens the standard operating procedures page in a 600 by 436 window and records
				// it as the current page only when it opened.
				result = OpenWindow(this.PagePath + "/LicenseStdOperatingProcedures.aspx", 600, 436);
				if (result.IsSuccess)
				{
					AddCurrentPage("LicenseStdOperatingProcedures.aspx");
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Maps the template's start tab to a tab page of tpApplInfo and saves it under
		/// m_CurrentTab. Details is chosen only when the license has start details; otherwise
		/// nothing is changed. Unknown values fall back to the sites tab.
		/// </summary>
		private void SetInitialTab(ILicenseApplication oLicense)
		{
			ITemplateSetup templateSetup = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);

			switch (templateSetup.StartTab)
			{
				case CDRStartTab.Contacts:
					SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplApplicants");
					SaveStateValue(m_CurrentTab, "tpgApplApplicants");
					break;
				case CDRStartTab.JobDescription:
					SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplJobDescription");
					SaveStateValue(m_CurrentTab, "tpgApplJobDescription");
					break;
				case CDRStartTab.Details:
					if (HasStartDetails(oLicense))
					{
						SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplDetails");
						SaveStateValue(m_CurrentTab, "tpgApplDetails");
					}
					break;
				case CDRStartTab.Endorsements:
					SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplEndorsements");
					SaveStateValue(m_CurrentTab, "tpgApplEndorsements");
					break;
				default:
					SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplSites");
					SaveStateValue(m_CurrentTab, "tpgApplSites");
					break;
			}
		}

		/// <summary>
		/// Rechecks the saved tab after a type change. Details and Endorsements fall back to the
		/// template start tab when the license type is empty or the tab no longer has content.
		/// Every other tab is kept.
		/// </summary>
		private Result SetActiveTab(ILicenseApplication oLicense)
		{
			Result result = Result.Success;

			string activeTab = (string)GetStateValue(m_CurrentTab);
			switch (activeTab)
			{
				case "tpgApplInformation":
					break;
				case "tpgApplDetails":
					// Check that there even is details and that we are on
					// the details tab, otherwise move to the first tab
					if (oLicense.LicenseType.LicenseType.Length > 0)
					{
						if (!HasStartDetails(oLicense))
						{
							SetInitialTab(oLicense);
						}
						break;
					}
					else
					{
						SetInitialTab(oLicense);
						break;
					}
				case "tpgApplEndorsements":
					// Check that there even is endorsments and that we are on
					// the endorsements tab, otherwise move to the second tab
					if (oLicense.LicenseType.LicenseType.Length > 0)
					{
						if (!HasEndorsements(oLicense))
						{
							SetInitialTab(oLicense);
						}
						break;
					}
					else
					{
						SetInitialTab(oLicense);
						break;
					}
				default:
					break;
			}
			return result;
		}

		private Result LicenseTypeChange(ILicenseApplication oLicense)
		{
			Result result = Result.Success;

			// only update the controls if a new line has been picked.
			string sLastLicType = GetStateValue<string>("LastAPType");
			// The last type handled is kept in state under "LastAPType", so picking the same type
			// again does nothing.
			if (sLastLicType == oLicense.LicenseType.LicenseType)
			{
				return result;
			}
			SaveStateValue("LastAPType", oLicense.LicenseType.LicenseType);

			string controlname = GetDecoratedName("ebLicenseType");
			// When the decorated name cannot be resolved, the error is logged and the change stops
			// before any details or tabs are touched.
			if (controlname == null)
			{
				ServerApplication.LogEntry(ResultSeverity.Error, "ebLicenseType does not exist in ControlValues collection");
				return result;
			}
			SetControlValue(GetDecoratedName("ebLicenseType"), oLicense.LicenseType.LicenseType);

			bool hasDetails = false;
			bool hasSOP = false;

			result += ValidateChildApplets();

			SaveStateValue(DATAMINERFLAG, false);
			// Start details are cleared and rebuilt for the new type. The DATAMINERFLAG state is
			// reset first.
			result += oLicense.LicenseDetails.Clear();
			result += oLicense.AddStartLicenseDetails();	
			// Details and the standard operating procedure are checked only for a real type (key >
			// 1). A blank or missing procedure path disables btnStartInfo.
			if (oLicense.LicenseType.LicenseTypeKey > 1)
			{
				hasDetails = HasStartDetails(oLicense);
				string sopPath = oLicense.LicenseType.StandardOperatingProcedure;
				if (sopPath != null && sopPath.Trim() != "")
				{
					hasSOP = true;
				}
			}
			result += base.Page.AddCommand(new CmdSetInternalButtonDisabled("btnStartInfo", !hasSOP));


			object[] param = new object[1];

			param[0] = "tpgApplJobDescription";
			// The job description rule proc always runs, and its result replaces the earlier
			// result. Details and endorsements procs run only when those tabs have content, and
			// their results are added.
			result = CallEventProc(VContext, "Rule_swpLicenseInformation", null, param);

			if (hasDetails)
			{
				result = oLicense.AddStartLicenseDetails();
				param[0] = "tpgApplDetails";
				result += CallEventProc(VContext, "Rule_swpDetails", null, param);
			}

			if (HasEndorsements(oLicense))
			{
				param[0] = "tpgApplEndorsements";
				result += CallEventProc(VContext, "Rule_swpEndorsements", null, param);
			}

			result += base.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", hasDetails));
			result += base.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Endorsements", HasEndorsements(oLicense)));

			// Tabs are shown or hidden before the active tab is rechecked, so a tab that was just
			// hidden is not left selected. Stored tab page state is then reset and each tab's
			// constraints are applied again.
			this.SetActiveTab(oLicense);

			TabPageState TPS = (TabPageState)GetStateValue("TabPageState");
			if (TPS != null)
			{
				TPS.ResetTabPages();
			}

			ApplyConstraintOnLicenseInformationTab();
			ApplyConstraintOnApplicantTab(true);
			ApplyConstraintOnSiteTab();
			ApplyConstraintOnEndorsementsTab();

			return result;
		}


		public Result OnLicenseTypeChange(object[] inValues)
		{
			Result result = Result.Success;

			// Marks this validation as a type change before the page controls are validated. When
			// validation fails, the license type is not applied.
			ValidationType = "TypeChange";

			// need to reset for every run
			SaveStateValue(DATAMINERFLAG, false);

			if (!ValidatePageControls())
			{
				result = SetSingleControlValidationMessage(GetDecoratedName("ebLicenseType"));
				return result;
			}

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{
				result = LicenseTypeChange(license);
			}

			return result;
		}

		private Result SetSingleControlValidationMessage(string controlID)
		{
			Result result = Result.Success;
			// Acts only when exactly one validation message command is queued. If it targets the
			// given control, it is shown at field level.
			IEnumerable<CmdSetValidationMsg> commands = Page.Commands.Items.Cast<Command>().OfType<CmdSetValidationMsg>();
			if (commands.Count() == 1)
			{
				CmdSetValidationMsg commandMsg = commands.ToList()[0];
				if (commandMsg.ControlId == controlID)
				{
					commandMsg.FieldLevel = true;
				}
			}
			return result;
		}

		public Result OnEndorsementsValidate()
		{
			Result result = Result.Success;

			if (!ValidatePageControls() && ValidationInProgress)
			{
				// Records a value error labelled "Endorsements Tab" when page controls fail during
				// a validation pass.
				Hashtable[] validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
				int count = validationErrorList[0].Count;
				validationErrorList[0].Add(count, eValidationErrors.ValueError);
				validationErrorList[1].Add(count, "Endorsements Tab");
				validationErrorList[2].Add(count, "");
			}

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{
				object obj = null;
				// The agency CustomValidate result is recorded as an agency error under the
				// endorsement label held in m_Endorsement.
				result = ServerApplication.InvokeAllAgencyEvents("Welririx.CDR.BusinessLicense.LicenseApplication", "CustomValidate", CurrentUser, ref obj, license);

				if (!result.IsSuccess && ValidationInProgress)
				{
					Hashtable[] validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
					int count = validationErrorList[0].Count;
					if (ValidationInProgress && !result.IsSuccess)
					{
						validationErrorList[0].Add(count, eValidationErrors.AgencyError);
						validationErrorList[1].Add(count, m_Endorsement);
						validationErrorList[2].Add(count++, result.Description);
					}
				}
			}

			ILicenseApplication license1 = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license1 != null)
			{
				bool shouldDisplayErrorMessageBox = false;
				bool isInformationValid = false;
				bool isInformationRequired = false;
				result += ValidateLicenseType(true, out isInformationValid, out shouldDisplayErrorMessageBox, out isInformationRequired);

				// The endorsement requirement is checked only during a validation pass and only
				// when the license type information is valid and complete. An empty Endorsements
				// collection then records an endorsement error.
				if (isInformationValid && !shouldDisplayErrorMessageBox && !isInformationRequired && ValidationInProgress)
				{
					if (EndorsementRequired && license1.Endorsements.Count == 0)
					{
						Hashtable[] validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
						int count = validationErrorList[0].Count;
						string message = "";
						Result msgResult = LoadLocalString(ref message, "ReqdEndorsements");
						if (msgResult.IsNoDataFound)
						{
							message = "Endorsement is required";
						}
						validationErrorList[0].Add(count, eValidationErrors.EndorsementError);
						validationErrorList[1].Add(count, message);
						validationErrorList[2].Add(count, "");
					}
				}
			}


			return result;
		}

        public Result OnGroupAdd()
        {
            Result result = Result.Success;

            // Check that a license exists
            ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
            // The bulk add applet opens only for a license with a key above 1. It receives the
            // property keys and group flag kept in state, and OnGroupAddClosed is called when it
            // closes.
            if (license != null && license.LicenseKey > 1)
            {
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseBulkAddApplet", new EventDelegate(OnGroupAddClosed), license.LicenseKey, (Hashtable)GetStateValue("htPropKeys"), (bool)GetStateValue("isGroup"));
            }

            if (result.IsSuccess)
            {
                // While this flag is set, OnAfterSaveClose refuses to close the view.
                GroupAddPending = true;
            }

            return result;
        }

		public Result OnGroupAddClosed(params object[] obj)
		{
			Result result = Result.Success;

			// Bulk Add has been closed
			GroupAddPending = false;

			ILicenseApplicationCollection linkedLicApps = (ILicenseApplicationCollection)CompList.GetByID(m_LINKEDAPPS);
			if (linkedLicApps != null)
			{
				// Arguments from index 1 on are license keys; obj[0] is not read. Example: {x,
				// 101, 102} loads licenses 101 and 102 and adds each one that is found to the
				// linked applications.
				for (int i = 1; i < obj.Length; i++)
				{
					ILicenseApplication newLinkedLicAppl = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", CurrentUser.UserInfo);
					newLinkedLicAppl.LicenseKey = (int)obj[i];
					result += newLinkedLicAppl.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						linkedLicApps.Add(newLinkedLicAppl);
					}
				}
				// On the first close the bulk add applications view is swapped in. On later closes
				// only its gdApplication grid is refreshed.
				if (BulkAddGridFlag)
				{
					GridState oLinkedProps = (GridState)GetControlValue(GetDecoratedName("gdApplication"));
					if (oLinkedProps != null)
					{
						oLinkedProps.Refresh(true);
					}
				}
				// Add Tree applet
				else
				{
					BulkAddGridFlag = true;
                    result += SwapView("uccBulkAddApplications", PagePath + "/LicenseBulkAddApplications.ascx");
				}
			}
			return result;
		}

		public Result OnAfterSaveClose()
		{
			Result result = Result.Success;
			// Closing is blocked with a warning while a group add is still open.
			if (GroupAddPending)
			{
				OpenMessageBox("Group Add is pending. Complete or close Group Add", CmdShowMessageBox.MessageBoxType.Warning);
			}
			else
			{
				CloseView();
			}
			return result;
		}

		private Result SetPrimaryApplicant()
		{
			Result result = Result.Success;

			ICommonApplicant commonLicensee = CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARY);
			ICommonApplication commonLicense = CompList.GetById<ICommonApplication>(m_CDRLICENSE);
			VisualDelegate child = FindChild("Welririx.Resources.ContactControlApplet");
			if (commonLicensee != null && commonLicense != null && child != null)
			{
				object val = null;
				// The contact applet's PrimaryKey becomes the applicant's contact key when one is
				// set.
				val = GetDelegateProperty(child, "PrimaryKey");
				if (val != null)
				{
					commonLicensee.Contact.ContactKey = (int)val;
				}
				ICommonApplicant respContact = null;
				result = commonLicense.GetPrimaryApplicant(ref respContact);
				if (result.IsSuccess)
				{
					if (respContact != null)
					{
						// The current primary applicant is removed from ContactLinks before the
						// new one is added, so the links hold one primary applicant. The add
						// result is combined with the removal result.
						result = commonLicense.ContactLinks.Remove(respContact);
					}
				}
				result += commonLicense.ContactLinks.Add(commonLicensee);
			}
			return result;
		}

		#endregion
	}
}
