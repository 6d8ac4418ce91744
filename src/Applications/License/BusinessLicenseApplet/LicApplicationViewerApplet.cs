/*
 * Drives a license-application viewer applet. It opens the right property, parcel, address, asset
 * or roadway viewer for an associated site. It adds or changes associated sites through a select
 * popup whose close handler validates, saves and reloads the application. It also sets grid, link
 * and attachment rights from the user's access paths, keyed by license type and status code. Every
 * method looks the application up in CompList by the shared m_APPL id and does nothing to it when
 * that lookup returns null.
 */
using System;
using System.Collections;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicApplicationViewerApplet : ApplicationViewerBaseApplet
	{
		#region Location Info Viewer

		/// <summary>
		/// Opens a viewer for one associated site, where obj[0] must be a boxed int holding its
		/// AssociatedPropertyKey; any other boxed type makes the unboxing cast throw. Returns
		/// Success without opening anything when obj is null or empty, the application is missing,
		/// or no site has that key.
		/// </summary>
		public Welririx.Core.Result OnLocationInfoViewer(params object[] obj)
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			// Only obj[0] is read, so any extra arguments are ignored.
			if (obj != null && obj.Length >= 1)
			{
				int associatedPropertyKey = (int)obj[0];

				//Open specific site depending on apssocaited property type and object key
				ILicenseApplication oILicenseApplication = (ILicenseApplication)CompList.GetByID(m_APPL);
				if (oILicenseApplication != null)
				{
					// Sites are matched by key, and the break after the switch stops at the first
					// match.
					foreach (IAssociatedProperty oProp in oILicenseApplication.AssociatedProperties)
					{
						if (oProp.AssociatedPropertyKey == associatedPropertyKey)
						{
							// A site type with no case here leaves res at Success and opens
							// nothing.
							switch (oProp.Type)
							{
								case Welririx.CDR.ApplicationSiteOption.Address:
									res = CallChildApplet("Welririx.Property.AddressViewerApplet", null, oProp.Address.AddressKey, true);
									break;
								case Welririx.CDR.ApplicationSiteOption.Parcel:
									res = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, oProp.Parcel.ParcelKey, true);
									break;
								case Welririx.CDR.ApplicationSiteOption.Property:
									res = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, oProp.Property.PropertyKey, true);
									break;
								case Welririx.CDR.ApplicationSiteOption.Asset:
									{
										// A site with no positive linear range (from 0, to 0)
										// opens the plain asset viewer. Any positive end, for
										// example from 0 and to 250 feet, opens the roadway viewer
										// limited to that feet range.
										if (oProp.LinearFromFeet <= 0 && oProp.LinearToFeet <= 0)
											res = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, oProp.Asset.AssetKey, true);
										else
											res = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, oProp.Asset.AssetKey, oProp.LinearFromFeet, oProp.LinearToFeet, true, true);
									}
									break;
							} // switch
							break;
						} //if 
					}// foreach
				}//if
			}
			return res;
		}
		#endregion

		#region Associated Site Validation

		/// <summary>
		/// Returns true only when the application exists, the duplicate check reports no data
		/// found, and the site does not match the application's primary site. Each other outcome
		/// returns false, and both validation failures also show a localized message first.
		/// </summary>
		private bool ValidateAssociatedSite(IAssociatedProperty oProp)
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			bool bReturn = false;
			// These strings are resource keys handed to LoadLocalString, not message text.
			string MSG_LINKED_SITE_NOT_VALID = "AssocLinked";
			string MSG_AS_PRIMARY = "AssocAsPrimary";
			ILicenseApplication oILicenseApplication = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (oILicenseApplication != null)
			{
				// IsNoDataFound from isAssocPropADuplicate counts as "no duplicate exists"; any
				// other result is treated as a duplicate.
				if (oILicenseApplication.isAssocPropADuplicate(oProp).IsNoDataFound)
				{
					bool bSameAsPrimary = false;
					// Only Address and Asset sites are compared with the primary, so Parcel and
					// Property sites pass this step whenever the duplicate check passes.
					switch (oProp.Type)
					{
						case Welririx.CDR.ApplicationSiteOption.Address:
							if (oILicenseApplication.Address.AddressKey == oProp.Address.AddressKey)
								bSameAsPrimary = true;
							break;
						case Welririx.CDR.ApplicationSiteOption.Asset:
							// An asset site equals the primary only if the asset, floor, room and
							// all four linear ends match. The ends are rounded to four decimals
							// first, so 10.00004 and 10.00001 both become 10.0000 and match, while
							// 10.0001 and 10.0000 do not.
							if (oILicenseApplication.Asset.AssetKey == oProp.Asset.AssetKey &&
								oILicenseApplication.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey &&
								oILicenseApplication.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey &&
								Math.Round(oILicenseApplication.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4) &&
								Math.Round(oILicenseApplication.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4) &&
								Math.Round(oILicenseApplication.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4) &&
								Math.Round(oILicenseApplication.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4))
								bSameAsPrimary = true;
							break;
					}
					if (!bSameAsPrimary)
					{
						bReturn = true;
					}
					else
					{
						OpenMessageBox(LoadLocalString(MSG_AS_PRIMARY));
					}
				}
				else
				{
					OpenMessageBox(LoadLocalString(MSG_LINKED_SITE_NOT_VALID));
				}
			}
			return bReturn;
		}

		#endregion

		#region On Associated Property Change Handling

		/// <summary>
		/// Handles changes to an associated property.
		/// </summary>
		/// <param name="obj">
		/// <para>obj[0] = id of associated property object which was changed</para>
		/// </param>
		/// <returns>Welririx.Core.Result for the executed action.</returns>
		public Welririx.Core.Result OnAssocPropChange(params object[] obj)
		{
			// Starts an edit of an existing associated site. obj[0] is the key searched in the
			// application's collection, and OnAssocChangeClosed is registered as the popup's
			// callback.
			ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			Welririx.Core.Result res = Welririx.Core.Result.Success;

			if (oApp != null)
			{
				// FindByKey fills this component through the ref argument; its result starts res,
				// and the later steps add to it with +=.
				IAssociatedProperty assocProp = NewComponent<IAssociatedProperty>();
				res = oApp.AssociatedProperties.FindByKey(obj[0], ref assocProp);
				// The popup is given a separate component filled by CopyFrom rather than the
				// collection's own instance.
				IAssociatedProperty oProp = NewComponent<IAssociatedProperty>();
				res += oProp.CopyFrom(assocProp);
				res += CallChildApplet("Welririx.CDR.BusinessLicense.LicenseAssociatedPropertySelectApplet", new Welririx.UI.Web.Events.EventDelegate(OnAssocChangeClosed), oProp);
			}
			return res;
		}

		/// <summary>
		/// Handles the closing of the "change associated site" popup applet.
		/// </summary>
		/// <param name="obj">
		/// <para>obj[0] = the associated property which was changed.</para>
		/// </param>
		/// <returns>Result from all operations.</returns>
		public Welririx.Core.Result OnAssocChangeClosed(params object[] obj)
		{
			// Saves an edited associated site. It reloads the stored record by key, overwrites
			// only the fields listed below with the popup's values, updates it, and reloads the
			// application on success. A null or empty result, a missing application or a failed
			// validation leaves res at Success and saves nothing.
			Welririx.Core.Result res = Welririx.Core.Result.Success;

			// obj itself is not checked for null here, unlike in OnLocationInfoViewer.
			if (obj.Length > 0)
			{
				IAssociatedProperty assocProp = (IAssociatedProperty)obj[0];

				if (assocProp != null)
				{
					//get the app
					ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);

					if (oApp != null)
					{
						// Check for Duplication before Updating
						if (ValidateAssociatedSite(assocProp) == true)
						{
							// Loading a fresh record by key means that any field not copied below
							// keeps its stored value rather than the popup's.
							IAssociatedProperty origAssocProp = NewComponent<IAssociatedProperty>();

							origAssocProp.AssociatedPropertyKey = assocProp.AssociatedPropertyKey;
							res = origAssocProp.LoadByKey();

							// Both conditions are needed because IsNoDataFound is tested
							// separately from IsSuccess.
							if (res.IsSuccess && !res.IsNoDataFound)
							{
								origAssocProp.Type = assocProp.Type;
								origAssocProp.SiteRelationship = assocProp.SiteRelationship;
								origAssocProp.SiteStatus = assocProp.SiteStatus;
								origAssocProp.StartDateTime = assocProp.StartDateTime;
								origAssocProp.EndDateTime = assocProp.EndDateTime;
								origAssocProp.Comments = assocProp.Comments;
								origAssocProp.Address.AddressKey = assocProp.Address.AddressKey;
								origAssocProp.Asset.AssetKey = assocProp.Asset.AssetKey;
								origAssocProp.Property.PropertyKey = assocProp.Property.PropertyKey;
								origAssocProp.Parcel.ParcelKey = assocProp.Parcel.ParcelKey;
								// Floor and room are assigned as whole objects, while the address,
								// asset, property and parcel copy only their keys.
								origAssocProp.BuildingFloor = assocProp.BuildingFloor;
								origAssocProp.BuildingRoom = assocProp.BuildingRoom;
								origAssocProp.LinearFromFeet = assocProp.LinearFromFeet;
								origAssocProp.LinearToFeet = assocProp.LinearToFeet;
								origAssocProp.LinearFromMeters = assocProp.LinearFromMeters;
								origAssocProp.LinearToMeters = assocProp.LinearToMeters;

								res = origAssocProp.Update();

								if (res.IsSuccess)
								{
									// if this is the first associated property we process the next state so the
									// primary site data is copied to the app
									if (oApp.AssociatedSites.Count == 1)
										res = oApp.ProcessNextState();

									if (res.IsSuccess)
									{
										// The reload runs only after every earlier step succeeded,
										// so a failed update or state change returns that failure
										// and leaves the view as it was.
										res = ReloadApplication();
									}
								}
							} // if
						} //Validate Associated Site  													
					} //if
				} //if
			}
			return res;
		}

		#endregion

		#region On Associated Property Add Handling

		/// <summary>
		/// Handles the adding of a new associated property to this application.
		/// </summary>
		/// <returns>Result from all operations.</returns>
		public Welririx.Core.Result OnAssocPropAdd()
		{
			// Opens the select popup with no starting site; OnAssocPopupClosed receives the chosen
			// site.
			Welririx.Core.Result res = Welririx.Core.Result.Success;

			res = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseAssociatedPropertySelectApplet", new Welririx.UI.Web.Events.EventDelegate(OnAssocPopupClosed), null);
			return res;
		}

		/// <summary>
		/// Handles the closing of the popup used to add a new associated property to the application.
		/// </summary>
		/// <param name="obj">
		/// <para>obj[0] = instance of IAssociatedProperty to add to this application.</para>
		/// </param>
		/// <returns>Result from all operations.</returns>
		public Welririx.Core.Result OnAssocPopupClosed(params object[] obj)
		{
			// Adds the site chosen in the popup. The site needs a key greater than 1 for its own
			// type, must pass ValidateAssociatedSite, and is then added. After that the state may
			// advance and the application reloads. Each failed check leaves res at Success and
			// adds nothing.
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			if (obj.Length > 0)
			{
				IAssociatedProperty oAssocProp = (IAssociatedProperty)obj[0];

				if (oAssocProp != null)
				{
					// Only the key that matches the site's Type is tested, so an Address site with
					// AddressKey 1 or 0 is ignored even if other keys are set; a type not listed
					// here is never added.
					if ((oAssocProp.Type == Welririx.CDR.ApplicationSiteOption.Address && oAssocProp.Address.AddressKey > 1) ||
						(oAssocProp.Type == Welririx.CDR.ApplicationSiteOption.Asset && oAssocProp.Asset.AssetKey > 1) ||
						(oAssocProp.Type == Welririx.CDR.ApplicationSiteOption.Parcel && oAssocProp.Parcel.ParcelKey > 1) ||
						(oAssocProp.Type == Welririx.CDR.ApplicationSiteOption.Property && oAssocProp.Property.PropertyKey > 1)
						)
					{
						//get the app
						ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);

						if (oApp != null)
						{
							//assign the app key to the associated property
							oAssocProp.LicenseApplication.LicenseKey = oApp.LicenseKey;

							//Check for Duplication and Primary Site duplication before adding
							oAssocProp.isLinkedLocation = false;
							if (ValidateAssociatedSite(oAssocProp) == true)
							{
								//add the retrieved site to the application
								res = oAssocProp.Add();
								if (res.IsSuccess)
								{
									// if this is the first associated property we process the next state so the
									// primary site data is copied to the app
									if (oApp.AssociatedSites.Count == 1)
										res = oApp.ProcessNextState();

									if (res.IsSuccess)
									{
										res = ReloadApplication();
									}
								}
							}
						} //if
					} //if
				} //if
			}
			return res;
		}

		#endregion

		#region Tabstrip methods
		/// <summary>
		/// This methods sets show and hide access to tab strip on the Application Details Page 
		/// depending on the previous alogrithm made before applet loads the control values
		/// </summary>
		private Welririx.Core.Result SetAccessOnNextPrevious()
		{
			// Brings tab access and the active sub-tab up to date. It runs each tab's rule, then
			// sends the page a command to select the sub-tab.
			Welririx.Core.Result res = Welririx.Core.Result.Success;

			// this must be set here because visible and Access Rights
			// have not run yet and we need the ControlAccess attribute up to date
			string decoratedName = GetDecoratedName("tpApplicationFees");
			if (decoratedName != null)
			{
				// The value is read through the decorated name, which is looked up again rather
				// than reusing decoratedName.
				CurrentFeesSubtab = GetControlValContaining<string>(GetDecoratedName("tpApplicationFees"));
			}

			//Applet tabs.
			object[] objTabIds;
			// Each TabIds value is a TabStruct whose Rule is called through VContext with the
			// tab's ClientId as its only argument.
			foreach (DictionaryEntry oTabId in TabIds)
			{
				// A new argument array is built for each tab, so no call shares its arguments with
				// another.
				objTabIds = new object[] { ((TabStruct)oTabId.Value).ClientId };
				res = VContext.CallEventProc(((TabStruct)oTabId.Value).Rule, null, objTabIds);
			}

			// Without UseDefaultTab, the sub-tab that was active in the control stays selected.
			string activeSubtabID = GetControlValue<string>(TabDecorator + "tpApplInfo");

			// UseDefaultTab is set to true on Security = Null to avoid using the last loaded tab for
			// the next application you select from the Grid if you didn't have access to the tab it loaded.
			if (UseDefaultTab)
				activeSubtabID = m_defaultTabID;

			// The tab is set through a page command rather than directly on a control, and its
			// result is added to res.
			res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetCurrentTab((TabDecorator + "tpApplInfo"), activeSubtabID));
			return res;
		}
		#endregion

		#region Controlsacess Methods
		/// <summary>
		/// This methods sets access to Attachment Area on the Application Details Page
		/// depending on the previous alogrithm made before applet loads the control values
		/// </summary>
		private Welririx.Core.Result SetAccessOnAttachmentArea()
		{
			// Sets view, delete and add rights on the attachments control. Each right needs both
			// the license-type path and the status-code path.
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			string sLicenseType = "";
			string sStatusCode = "";

			// When the application is missing, both strings stay empty, the check below fails, and
			// the control is left unchanged.
			ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (oApp != null)
			{
				sLicenseType = oApp.LicenseType.LicenseType;
				sStatusCode = oApp.BusinessLicenseStatus.Code;
			}

			// A type or status made only of spaces counts as empty after Trim, so no rights are
			// set.
			if (!String.IsNullOrEmpty(sLicenseType.Trim()) && !String.IsNullOrEmpty(sStatusCode.Trim()))
			{
				Welririx.UI.Web.Controls.AttachmentsCtl oAttach = (Welririx.UI.Web.Controls.AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
				if (oAttach != null)
				{
					// The single & evaluates both HasAccess calls every time; for bools the result
					// equals &&.
					bool bAccessView = CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", sLicenseType, "License", "View License", "View Attachments", "View Attachments" }) &
						CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Attachments", "View", "Status", sStatusCode });

					bool bAccessDelete = CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", sLicenseType, "License", "View License", "View Attachments", "Delete" }) &
						CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Attachments", "Delete", "Status", sStatusCode });

					bool bAccessAdd = CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", sLicenseType, "License", "View License", "View Attachments", "Add" }) &
						CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Attachments", "Add", "Status", sStatusCode });

					// A granted right maps to access id 0 and a denied one to -1.
					oAttach.ViewAccessId = bAccessView ? 0 : -1;
					oAttach.DeleteAccessId = bAccessDelete ? 0 : -1;
					oAttach.AddAccessId = bAccessAdd ? 0 : -1;
				}
			}
			return res;
		}

		#endregion

		public Welririx.Core.Result AfterDetailZoom()
		{
			// Called by name as the zoom delegate of the license-details Description column set in
			// SetAccessOnLicenseDetailsArea. It reloads the application and redisplays it.
			Core.Result oResult = Core.Result.Success;

			ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (oApp != null)
			{
				// The flag is set before LoadByKey so that the reload runs with it switched on.
				oApp.ProcessCollectionsRecursively = true;
				oResult = oApp.LoadByKey();// Reload the change data;

				// DisplayInfo runs even when LoadByKey fails, and the load result is still
				// returned.
				DisplayInfo();
			}

			return oResult;
		}

		/// <summary>
		/// This methods sets access to License Details Area on the Application Details Page
		/// depending on the previous alogrithm made before applet loads the control values
		/// </summary>
		private Welririx.Core.Result SetAccessOnLicenseDetailsArea()
		{
			// Wires the license-details grid's zoom and sets its add, delete and visibility. Each
			// of these needs both the license-type right and the status-code right.
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			string sLicenseType = "";

			ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (oApp != null)
			{
				sLicenseType = oApp.LicenseType.LicenseType;
			}

			if (sLicenseType != null)
			{
				Welririx.UI.Web.Controls.Grid oLicDetailsGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gridLicenseDetails"));
				if (oLicDetailsGrid != null)
				{
					// Only the column with ID "Description" gets the zoom delegate; any other
					// column is left as it is.
					for (int i = 0; oLicDetailsGrid.Columns.Count > i; i++)
					{
						if (oLicDetailsGrid.Columns[i].ID == "Description")
						{
							oLicDetailsGrid.Columns[i].ZoomDelegate = "AfterDetailZoom";
						}
					}
					oLicDetailsGrid.CanAdd = (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", sLicenseType, "License", "View License", "View License Details", "Add" }) &&
						CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View License Details", "Add", "Status", oApp.BusinessLicenseStatus.Code }));
					oLicDetailsGrid.CanDelete = (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", sLicenseType, "License", "View License", "View License Details", "Delete" }) &&
						CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View License Details", "Delete", "Status", oApp.BusinessLicenseStatus.Code }));
					// Visibility is applied to the grid's "_Outer" wrapper through ShowControl,
					// and its result is added to res.
					res = res + ShowControl(GetDecoratedName("gridLicenseDetails") + "_Outer",
						CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", sLicenseType, "License", "View License", "View License Details", "View License Details" }) &&
						CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View License Details", "View", "Status", oApp.BusinessLicenseStatus.Code }));
				}
			}
			return res;
		}

		/// <summary>
		/// This methods sets access to Reviews Area on the Application Details Page
		/// depending on the previous alogrithm made before applet loads the control values
		/// </summary>
		private Welririx.Core.Result SetAccessOnReviewsArea()
		{
			// Enables the record-results link for reviews when the user holds both rights, then
			// sets the reviews grid's add right and visibility.
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			string sLicenseType = "";

			ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (oApp != null)
			{
				sLicenseType = oApp.LicenseType.LicenseType;
			}

			if (sLicenseType != null)
			{

				if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", sLicenseType, "License", "View License", "View Reviews", "Record Results" }) &&
					CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Reviews", "Record Results", "Status", oApp.BusinessLicenseStatus.Code }))
				{
					// Setting the InfoViewer attribute to a handler name enables the link, and an
					// empty string removes the handler.
					SetControlAttribute(GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "OnRecordReviewResults");
				}
				else
				{
					SetControlAttribute(GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "");
				}

				Welririx.UI.Web.Controls.Grid oReviewsGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gReviews"));
				if (oReviewsGrid != null)
				{
					// HaveAccRight takes the slash-joined type path and status path, the string
					// form of the arrays passed to HasAccess elsewhere.
					oReviewsGrid.CanAdd = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Reviews/Add",
						"CDR/Business License/Status Codes/License/View License/View Reviews/Add/Status/" + oApp.BusinessLicenseStatus.Code));
					res = res + ShowControl(GetDecoratedName("gReviews") + "_Outer",
						CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Reviews/View Reviews",
						"CDR/Business License/Status Codes/License/View License/View Reviews/View/Status/" + oApp.BusinessLicenseStatus.Code));
				}
			}
			return res;
		}

		/// <summary>
		/// This methods sets access to Inspections Area on the Application Details Page
		/// depending on the previous alogrithm made before applet loads the control values
		/// </summary>
		private Welririx.Core.Result SetAccessOnInspectionsArea()
		{
			// Handles the inspection record-results link and two grids: the inspections grid, and
			// the periodic inspection schedules grid with add, edit, delete and view rights.
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			string sLicenseType = "";

			ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (oApp != null)
			{
				sLicenseType = oApp.LicenseType.LicenseType;
			}

			if (sLicenseType != null)
			{
				if (CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Application Types", sLicenseType, "License", "View License", "View Inspections", "View Inspections", "Record Results" }) &&
					CurrentUser.HasAccess(new string[] { "CDR", "Business License", "Status Codes", "License", "View License", "View Inspections", "View Inspections", "Record Results", "Status", oApp.BusinessLicenseStatus.Code }))
				{
					SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "OnRecordInspectionResults");
				}
				else
				{
					SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "");
				}

				Welririx.UI.Web.Controls.Grid oInspectionsGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gInspections"));
				if (oInspectionsGrid != null)
				{
					oInspectionsGrid.CanAdd = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Inspections/View Inspections/Add",
						"CDR/Business License/Status Codes/License/View License/View Inspections/View Inspections/Add/Status/" + oApp.BusinessLicenseStatus.Code));
					// This grid is hidden through its own Visible property, not through an
					// "_Outer" wrapper as in the reviews and license-details areas.
					oInspectionsGrid.Visible = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Inspections/View Inspections/View Inspections",
						"CDR/Business License/Status Codes/License/View License/View Inspections/View Inspections/View/Status/" + oApp.BusinessLicenseStatus.Code));
				}
				// The variable is reused for the schedules grid, whose null check is separate from
				// the first grid's.
				oInspectionsGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gInspectionSchedules"));
				if (oInspectionsGrid != null)
				{
					oInspectionsGrid.CanAdd = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Inspections/View Periodic Inspection Schedules/Add",
						"CDR/Business License/Status Codes/License/View License/View Inspections/View Periodic Inspection Schedules/Add/Status/" + oApp.BusinessLicenseStatus.Code));
					oInspectionsGrid.CanEdit = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Inspections/View Periodic Inspection Schedules/Update",
						"CDR/Business License/Status Codes/License/View License/View Inspections/View Periodic Inspection Schedules/Update/Status/" + oApp.BusinessLicenseStatus.Code));
					oInspectionsGrid.CanDelete = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Inspections/View Periodic Inspection Schedules/Delete",
						"CDR/Business License/Status Codes/License/View License/View Inspections/View Periodic Inspection Schedules/Delete/Status/" + oApp.BusinessLicenseStatus.Code));
					oInspectionsGrid.Visible = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Inspections/View Periodic Inspection Schedules/View Periodic Inspection Schedules",
						"CDR/Business License/Status Codes/License/View License/View Inspections/View Periodic Inspection Schedules/View/Status/" + oApp.BusinessLicenseStatus.Code));
				}
			}
			return res;
		}

		/// <summary>
		/// This methods sets access to Endorsements Area on the Application Details Page
		/// depending on the previous alogrithm made before applet loads the control values
		/// </summary>
		private Welririx.Core.Result SetAccessOnEndorsementsArea()
		{
			// Sets endorsement grid rights. For a saved application, a process-state constraint
			// can hide or disable the grid instead.
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			string sLicenseType = "";
			bool bAccessView;

			ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APPL);
			if (oApp != null)
			{
				sLicenseType = oApp.LicenseType.LicenseType;

				//If State key = 1, then the license app hasn't been saved yet, thus the constraints don't apply
				if (oApp.ProcessState.ProcessStateKey > 1)
				{
					Welririx.UI.Web.Controls.Grid oEndorsementsGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gEndorsements"));
					if (oEndorsementsGrid != null)
					{
						// The constraint for the endorsements control comes from the current
						// process state key.
						CDRConstraintsEnum eConstraint = GetConstraint(oApp.ProcessState.ProcessStateKey, CDRConstraintControlEnum.ctlLicenseEndorsements);
						// A Hidden or Disabled constraint returns before any rights are applied,
						// so CanAdd and CanDelete keep whatever values they already had.
						if (eConstraint == CDRConstraintsEnum.Hidden)
						{
							oEndorsementsGrid.Visible = false;
						}
						else if (eConstraint == CDRConstraintsEnum.Disabled)
						{
							oEndorsementsGrid.Enabled = false;
						}
						else
						{
							oEndorsementsGrid.CanAdd = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Endorsements/Add",
								"CDR/Business License/Status Codes/License/View License/View Endorsements/Add/Status/" + oApp.BusinessLicenseStatus.Code));
							// CanEdit is false in every branch that sets rights, so endorsements
							// can only be added or deleted here.
							oEndorsementsGrid.CanEdit = false;
							oEndorsementsGrid.CanDelete = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Endorsements/Delete",
								"CDR/Business License/Status Codes/License/View License/View Endorsements/Delete/Status/" + oApp.BusinessLicenseStatus.Code));
							bAccessView = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Endorsements/View Endorsements",
								"CDR/Business License/Status Codes/License/View License/View Endorsements/View/Status/" + oApp.BusinessLicenseStatus.Code));
							oEndorsementsGrid.Visible = bAccessView;

						}
					}
				}
				else
				{
					// With state key 1 or lower, the same rights are applied with no constraint
					// check.
					Welririx.UI.Web.Controls.Grid oEndorsementsGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gEndorsements"));
					if (oEndorsementsGrid != null)
					{
						oEndorsementsGrid.CanAdd = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Endorsements/Add",
							"CDR/Business License/Status Codes/License/View License/View Endorsements/Add/Status/" + oApp.BusinessLicenseStatus.Code));
						oEndorsementsGrid.CanEdit = false;
						oEndorsementsGrid.CanDelete = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Endorsements/Delete",
							"CDR/Business License/Status Codes/License/View License/View Endorsements/Delete/Status/" + oApp.BusinessLicenseStatus.Code));
						bAccessView = (CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sLicenseType + "/License/View License/View Endorsements/View Endorsements",
							"CDR/Business License/Status Codes/License/View License/View Endorsements/View/Status/" + oApp.BusinessLicenseStatus.Code));
						oEndorsementsGrid.Visible = bAccessView;
					}
				}
			}
			return res;
		}
	}
}
