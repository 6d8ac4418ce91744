/*
 * Drives a popup search over business license applications and returns the chosen values to
 * controls on the calling form. The InitView overloads read the value of the control that opened
 * the popup and use it as a starting filter on license number. PerformSearch turns the form's
 * control values and child applets into criteria for expiry, applicant type, location, asset and
 * status access. It then runs either a single query or a union of two queries. Each lookup popup
 * stores the ID of the requesting control in session under SessionPopupSource, and its close
 * handler reads that ID, removes it, and writes the picked value back.
 */
using System;
using System.Collections;
using Welririx.Core;	
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;

namespace Welririx.CDR.BusinessLicense
{	
	public class LicensesPopupApplet : SearchApplet
	{
		/// <summary>
		/// Name of the server license the user must have bought before the asset search control is
		/// shown.
		/// </summary>
		private const string m_Asset = "Asset Management";

		public LicensesPopupApplet() 
		{
			DefaultTitle = "License Popup";
		}
		/// <summary>
		/// Cached in state after the first read, so the template setup is loaded only once per
		/// applet state. CleanUpStateSettings clears it, and the next read computes it again.
		/// </summary>
		protected bool HasAsset
		{
			get
			{
				if (GetStateValue("HasAsset") == null)
				{
					// The flag is true only when the business license template turns asset display
					// on and the user also holds the purchased server license.
					ITemplateSetup lo_ITemplateSetup = NewComponent<ITemplateSetup>();
					lo_ITemplateSetup.CDRProductFamily = CDRProductFamily.Business_License;
					lo_ITemplateSetup.LoadByKey();
					bool lb_Asset = lo_ITemplateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
					this.SaveStateValue("HasAsset", lb_Asset);
					return lb_Asset;
				}
				else
				{
					return (bool)GetStateValue("HasAsset"); ;
				}
	
			}
			set
			{
				this.SaveStateValue("HasAsset",value);
			}
		}


		/// <summary>
		/// The session key includes the instance ID, so two open instances of this applet do not
		/// overwrite each other's pending popup target.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}

    #region public events response functions
    /// <summary>
		/// Standard InitView procedure.  Filters by the license number held in the
		/// source control, if there is one.
		/// </summary>
		public override Welririx.Core.Result InitView()
		{
			// The source ID names the control that opened this popup. Null, empty or a single
			// space means there is no control to read a starting value from.
			string source = VContext.SourceID;
			DBOperativeCollection oWhere = new DBOperativeCollection();
			if ( source != null && ( source.Length > 0 ) && ( source != " " ))
			{
				string myValue;
				// Walks every control value until it finds the key equal to the source ID. Only
				// that first match is used, and a value that is blank after trimming adds no
				// filter.
				IDictionaryEnumerator lookup = VContext.ControlValues.GetEnumerator();
				if (lookup != null)
				{
					while (lookup.MoveNext())
					{
						if (lookup.Key.ToString() == source)
						{
							myValue = lookup.Value.ToString();
							if (myValue.Trim().Length >0)
							{
								// Uses a like comparison, so the value typed in the source control
								// narrows the initial result list by license number.
								oWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseNumber", ComparisonOperator.eLike, myValue));
							}
							break;
						}
					}
				}
			}

			if (oWhere.Count > 0)
				return InitView(true, PagePath + "/LicensesPopup.ascx", oWhere);
			else
				return InitView(true, PagePath + "/LicensesPopup.ascx");
		}

		/// <summary>
		/// Saves the expired-license choice in state before delegating. PerformSearch reads it
		/// later, and CleanUpStateSettings clears it.
		/// </summary>
		public Welririx.Core.Result InitView(bool modal, bool bDisplayExpired)
		{
			this.SaveStateValue("DisplayExpired", bDisplayExpired);
			return InitView(modal);
		}

		/// <summary>
		/// Builds the same license-number filter as the parameterless InitView, but passes the
		/// caller's modal flag through instead of always opening modal.
		/// </summary>
		public Welririx.Core.Result InitView(bool modal)
		{
			string source = VContext.SourceID;
			DBOperativeCollection oWhere = new DBOperativeCollection();
			if ( source != null && ( source.Length > 0 ) && ( source != " " ))
			{
				string myValue;
				IDictionaryEnumerator lookup = VContext.ControlValues.GetEnumerator();
				if (lookup != null)
				{
					while (lookup.MoveNext())
					{
						if (lookup.Key.ToString() == source)
						{
							myValue = lookup.Value.ToString();
							if (myValue.Trim().Length >0)
							{
								oWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseNumber", ComparisonOperator.eLike, myValue));
							}
							break;
						}
					}
				}
			}

			if (oWhere.Count > 0)
				return InitView(modal, true, PagePath + "/LicensesPopup.ascx", oWhere);
			else
				return InitView(modal, true, PagePath + "/LicensesPopup.ascx");
		}

		/// <summary>
		/// Load initial data
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad ();


			// When a license type key is held in state, the type box is disabled so the user
			// cannot search outside that type.
			if(GetStateValue("LicenseTypeKey") != null)
			{
				GetDecoratedName("ebApplType");

				Welririx.UI.Web.Controls.EditBox ebLicType = (Welririx.UI.Web.Controls.EditBox)FindControl("ebApplType");

				if(ebLicType != null)
				{
					ebLicType.Enabled=false;
				}
			}
			
			// Need to determine of the user has purchased Asset and if it is turned on
			if(! this.HasAsset)
			{
				// Without asset access the asset control is hidden, so PerformSearch does not get
				// asset input from it.
				AssetControl ac = (AssetControl)FindControl("assetControl");
				if (ac != null)
				{
					ac.Visible = false;			
				}
			}
		return result;
		}


		/// <summary>
		/// Clean up state values
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Removes the pending popup target and this applet's own state values, so the next use
			// starts with no stale target, expiry choice or cached asset flag.
			base.CleanUpStateSettings();
			VContext.Session.Remove(SessionPopupSource);
			this.ClearStateValue("PageNav");
			this.ClearStateValue("DisplayExpired");
			this.ClearStateValue("HasAsset");
		}

		/// <summary>
		/// Clear all searching data
		/// </summary>
		public override Welririx.Core.Result ClearForm()
		{
			return base.ClearForm();
		}


		#region popup

		/// <summary>
		/// Response function for license category popup control
		/// </summary>
		public Welririx.Core.Result OnLicenseCategoryPopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// Records which control raised the popup. OnFilterCodePopupClosed reads this entry to
			// know where to write the result.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			// Opens the filter code popup for the business group, seeded with the current
			// application type and license category values.
			result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFilterCodePopupApplet",
				new EventDelegate(OnFilterCodePopupClosed),
				CDRFilterCodeGroupType.Business,
				this.GetControlValue(GetDecoratedName("ebApplType")),
				this.GetControlValue(GetDecoratedName("ebLicenseCategory")));
			return result;
		}

		/// <summary>
		/// Response function for the popup closing event.  update the appropriate text box
		/// </summary>
		public Welririx.Core.Result OnFilterCodePopupClosed(params object[] info)
		{ 
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// An empty or missing info array means nothing was picked, so the field keeps its
			// value and the session entry is left in place.
			if (info != null && info.Length > 0)
			{
				string target = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				// info[0] holds the picked code. The value is written to the recorded control, and
				// then a command is queued to move focus there.
				SetControlValue(target, info[0].ToString());
				result = Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetFocus(target));
			}
				
			return result;
		}

		/// <summary>
		/// Response function for popup control
		/// </summary>
		public Welririx.Core.Result OnParcelPopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			// Same target bookkeeping as the other popups. OnParcelPopupClosed depends on this
			// session entry being set.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = SystemPopupSearch("Welririx.CDR.BusinessLicense.LicenseApplication",
				"LicenseApplication.AssociatedProperties.Parcel.ParcelID",
				new Welririx.UI.Web.Events.EventDelegate(OnParcelPopupClosed));
			return result;
		}

		/// <summary>
		/// Response function for popup closing event.   load the selected parcel and fill in its parcel ID
		/// </summary>
		public Welririx.Core.Result OnParcelPopupClosed(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// All four checks are needed: the grid state supplies the selection and the session
			// entry supplies the target control.
			if(info != null 
				&& info.Length >0 
				&& info[0] is GridState 
				&& VContext.Session[SessionPopupSource] != null)
			{
				string target = VContext.Session[SessionPopupSource].ToString();
				VContext.Session.Remove(SessionPopupSource);
				GridState gs = info[0] as GridState;
				// SelectedKey is cast to int as the parcel key. The parcel ID is written only when
				// the load succeeds and finds a row; otherwise the load result is returned and the
				// field is left unchanged.
				if(gs.SelectedKey != null)
				{
					Welririx.Property.IParcel oParcel =
						(Welririx.Property.IParcel)NewComponent("Welririx.Property.Parcel", CurrentUser);

					if(oParcel != null)
					{
						oParcel.ParcelKey = (int)gs.SelectedKey;
						result = oParcel.LoadByKey();
						if(result.IsSuccess && !result.IsNoDataFound)
						{
							result = SetControlValue(target, Welririx.Core.Converter.CastToString(oParcel.ParcelID));
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Response function for Open Lookup popup
		/// </summary>
		public Welririx.Core.Result OnPropertyPopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// Records the requesting control for PropertyIDPopupClosed, which follows the same
			// steps as the parcel handler but for property records.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = SystemPopupSearch("Welririx.CDR.BusinessLicense.LicenseApplication",
				"LicenseApplication.AssociatedProperties.Property.PropertyID",
				new Welririx.UI.Web.Events.EventDelegate(PropertyIDPopupClosed));
			return result;
		}

		/// <summary>
		/// Response function for Open Lookup popup cloing event.   fill out the form
		/// </summary>
		public Welririx.Core.Result PropertyIDPopupClosed(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			if(info != null 
				&& info.Length >0 
				&& info[0] is GridState 
				&& VContext.Session[SessionPopupSource] != null)
			{
				string target = VContext.Session[SessionPopupSource].ToString();
				VContext.Session.Remove(SessionPopupSource);
				GridState gs = info[0] as GridState;
				if(gs.SelectedKey != null)
				{
					Welririx.Property.IPropertyInformation oProperty =
						(Welririx.Property.IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation", CurrentUser);

					if(oProperty != null)
					{
						// The grid's selected key is used as the property key. The visible
						// property ID is written back, not the key.
						oProperty.PropertyKey = (int)gs.SelectedKey;
						result = oProperty.LoadByKey();
						if(result.IsSuccess && !result.IsNoDataFound)
						{
							result = SetControlValue(target, Welririx.Core.Converter.CastToString(oProperty.PropertyID));
						}
					}
				}
			}
			return result;	
		}


		#endregion popup

		#endregion public events response functions

		#region private members

		/// <summary>
		/// Disables the application type box whenever a license type key is held in state, the same
		/// rule InitialLoad applies through FindControl.
		/// </summary>
		private Result DisableLicTypeEditBox()
		{
			Result result = Result.Success;
			if(GetStateValue("LicenseTypeKey") != null)
			{
				//don't allow the user to change the license type
				this.EnableControl("ebApplType", false);
			}

			return result;
		}

		/// <summary>
		/// perform search
		/// </summary>
		/// <param name="oWhere"></param>
		/// <param name="substitute"></param>
		protected override Result PerformSearch(DBOperativeCollection oWhere, bool substitute)
		{
			Result result = Result.Success;
			string key = null;
			string isLinkLoc = null;
			// Expired licenses are shown by default. They are hidden only when InitView(modal,
			// false) stored false in state.
			bool bDisplayExpired = true;

			if(GetStateValue("DisplayExpired") != null)
			{
				bDisplayExpired = (bool)GetStateValue("DisplayExpired");
			}


			// Joins to associated properties, assets and floors can return one license on several
			// rows; a distinct select lists it once.
			UseDistinctSelect = true;
			// Becomes true only when an address or asset filter is used with linked locations
			// ("Y"). That switches the search to a union of two queries.
			bool parentOrChild = false;
			DBOperativeCollection oParcelWhereAND = new DBOperativeCollection();
			DBOperativeCollection oParcelWhereOR = new DBOperativeCollection();
			DBOperativeCollection oAddressWhereOR = new DBOperativeCollection();
			DBOperativeCollection oAddressWhereAND = new DBOperativeCollection();
			DBOperativeCollection oAddressNestWhere = new DBOperativeCollection();
			DBOperativeCollection oPropertyWhereAND = new DBOperativeCollection();
			DBOperativeCollection oPropertyWhereOR = new DBOperativeCollection();

			DBOperativeCollection oAssetWhereOR = new DBOperativeCollection();
			DBOperativeCollection oAssetWhereAND = new DBOperativeCollection();
			DBOperativeCollection oLicenseWhereOR = new DBOperativeCollection();
			DBOperativeCollection oFinalWhere = new DBOperativeCollection();

			SqlBuilder oSql = new SqlBuilder(Context.CurrentUser.UsersDefaultProvider);

			if(oWhere == null)
			{
				oWhere = new DBOperativeCollection();
			}
			else
			{
				// A leading criterion whose value is an empty string is dropped, so it does not
				// become a filter on an empty value.
				if((oWhere.Count > 0)
					&& (oWhere[0].Value != null)
					&& (oWhere[0].Value.ToString().Length == 0))
				{
					oWhere.RemoveAt(0);
				}
			}

			// hide expired licenses unless they are requested
			if (oWhere != null && !bDisplayExpired)
			{
				// Keeps licenses with no expiry date or an expiry date of today or later. The two
				// tests are ORed inside a group that is ANDed with the rest.
				DBOperativeCollection oExpireWhere = new DBOperativeCollection();
				oExpireWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense","LicenseApplication.ExpireDateTime", ComparisonOperator.eIsNull, "null"));
				oExpireWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense","LicenseApplication.ExpireDateTime", ComparisonOperator.eGreaterOrEqualTo, Welririx.Core.ServerApplication.GetDateToday()));
				oWhere.Add(new IDOpNestCollection(oExpireWhere, Concatinator.eOR, Concatinator.eAND));
			}

			IDictionaryEnumerator lookup = VContext.ControlValues.GetEnumerator();
			if (lookup != null) 
			{
				while (lookup.MoveNext())
				{
					key = lookup.Key.ToString();

					// Applicant type is parsed as an OtherContactType. Enum.Parse throws if the
					// text is neither a member name nor a number. All adds no filter.
					if(key.EndsWith("ddbApplicantType"))
					{
						if (!String.IsNullOrWhiteSpace(lookup.Value.ToString()))
						{
							OtherContactType emParty = (OtherContactType)Enum.Parse(typeof(OtherContactType), lookup.Value.ToString());
							//selected all, so don't add to the where criteria.
							if (emParty != OtherContactType.All)
							{
								oWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseContacts.ContactType", ComparisonOperator.eEqual, emParty));						
							}
						}

					}
					else if(key.EndsWith("ddbLocationType"))
					{
						// LocationType took the place of isLinkLoc.  Y is and N is not
						isLinkLoc = lookup.Value.ToString();

						// address
						Welririx.UI.Web.VisualDelegate oAddressChild = FindChild("Welririx.Property.AddressSearchApplet");
						VisualApplet oAddressSearchApplet = null;
						if(oAddressChild != null)
						{
							// Counting before and after GetSearchParams tells whether the address
							// child added any criteria, since it appends to the collection it is
							// given.
							int iLastCount = oAddressWhereAND.Count;
							if (result.IsSuccess)
							{
								result = VisualApplet.GetAppletInstance(out oAddressSearchApplet, new VisualContext(null, Page, null, oAddressChild.AppletID, oAddressChild.Moniker, VContext.Data));
							}

							if (oAddressSearchApplet != null && result.IsSuccess) 
							{
								result = oAddressSearchApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(),
									"CDR.BusinessLicense",
									"LicenseApplication.AssociatedProperties.Address",
									null,
									oAddressWhereAND,
									null, false);
							}

							// filter by Address, if we have search parameter so far
							//	indicated by difference between the last and current counts
							if(oAddressWhereAND.Count > iLastCount)
							{
								if (isLinkLoc.CompareTo("Y") == 0)
								{
									// For linked locations the address inputs are collected twice.
									// Once they go against associated property addresses, and once
									// into oAddressWhereOR against the license's own address, so
									// the union can match either.
									parentOrChild = true;
									oAddressWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.eEqual, "Y")); 
									oAddressNestWhere.Add(new IDOpNestCollection(oAddressWhereAND, Concatinator.eAND, Concatinator.eOR));

									result = oAddressSearchApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(),
										"CDR.BusinessLicense",
										"LicenseApplication.Address",
										null,
										oAddressWhereOR,
										null, false);

									oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.Address");

								}					
								else
								{
									// With any value other than "Y", only associated locations not
									// flagged as linked are matched.
									oAddressWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.eEqual, "N")); 
								}
								oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Address");

							}
						}

						// parcel
						string parcelNumber = (string)GetControlValueContaining("ebParcel");
						// Parcel and property filters use a like comparison and the same
						// linked-location flag. They do not set parentOrChild, so by themselves
						// they never trigger the union.
						if (parcelNumber != null && parcelNumber.Length > 0)
						{
							oParcelWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Parcel.ParcelID", ComparisonOperator.eLike, parcelNumber));
							if (isLinkLoc.CompareTo("Y") == 0)
							{
								oParcelWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.eEqual, "Y")); 
								oParcelWhereOR.Add(new IDOpNestCollection(oParcelWhereAND, Concatinator.eAND, Concatinator.eOR));
							}
							else
							{
								oParcelWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.eEqual, "N")); 
							}
							oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Parcel");

						}

						// property
						string propNumber = (string)GetControlValueContaining("ebProperty");
						if (propNumber != null && propNumber.Length > 0)
						{
							oPropertyWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Property.PropertyID", ComparisonOperator.eLike, propNumber));
							if (isLinkLoc.CompareTo("Y") == 0)
							{
								oPropertyWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.eEqual, "Y")); 
								oPropertyWhereOR.Add(new IDOpNestCollection(oPropertyWhereAND, Concatinator.eAND, Concatinator.eOR));
							}
							else
							{
								oPropertyWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.eEqual, "N")); 
							}
							oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Property");
						}	
				
												
						// asset		
						string sAssetSearchMoniker = "";
						// Takes the last child whose moniker contains the asset control prefix,
						// skipping the NULL applet placeholder. If none matches, the moniker stays
						// empty.
						foreach (VisualDelegate vd in ChildDelegates)
						{
							if (vd.Moniker.IndexOf("Welririx.AssetManagement.AssetControl_") > -1
								&& vd.Moniker != "Welririx.AssetManagement.AssetControl_NULLApplet")
							{
								sAssetSearchMoniker = vd.Moniker;
							}
						}

						VisualDelegate oAssetChild = FindChild(sAssetSearchMoniker);
						// The same applet variable is reused here for the asset child instance.
						oAddressSearchApplet = null;
						if(oAssetChild != null)
						{
							// Same before/after count test as for the address, here detecting
							// whether the asset child added criteria.
							int iLastCount = oAssetWhereAND.Count;
							if (result.IsSuccess)
							{
								result = VisualApplet.GetAppletInstance(out oAddressSearchApplet, new VisualContext(null, Page, null, oAssetChild.AppletID, oAssetChild.Moniker, VContext.Data));
							}

							if (oAddressSearchApplet != null && result.IsSuccess) 
							{
								result = oAddressSearchApplet.GetSearchParams("CDR.BusinessLicense",
									"LicenseApplication.AssociatedProperties",
									null,
									oAssetWhereAND,
									null, false);
							}

							// filter by Asset, if we have search parameter so far
							//	indicated by difference between the last and current counts
							if(oAssetWhereAND.Count > iLastCount)
							{
								if (isLinkLoc.CompareTo("Y") == 0)
								{
									parentOrChild = true;
									oAssetWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.eEqual, "Y")); 
									oAssetWhereOR.Add(new IDOpNestCollection(oAssetWhereAND, Concatinator.eAND, Concatinator.eOR));

									// For linked locations the asset child also builds criteria
									// against the license itself into oLicenseWhereOR, which feeds
									// the second query of the union.
									result = oAddressSearchApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(),
										"CDR.BusinessLicense",
										"LicenseApplication",
										null,
										oLicenseWhereOR,
										null, false);

									oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.Asset");

								}					
								else
								{
									oAssetWhereAND.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.eEqual, "N")); 
								}
								oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Asset");

								// Floor, room and asset type tables are joined whenever an asset
								// filter was added, whatever the linked-location value.
								oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.Asset.AssetType");							
								oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.BuildingFloor");
								oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.BuildingFloor");
								oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.BuildingRoom");
								oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.BuildingRoom");

							}
						}
					}
				}
			}


			if(oWhere != null)
			{
				// Loads every status code and builds a NOT IN list from the codes whose access
				// right the user lacks. For example, a code X is checked as the right prefix
				// followed by X.
				IStatusCodeCollection oStatus = (IStatusCodeCollection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.StatusCodeCollection", null, CurrentUser);
				if(oStatus != null)
				{
					ArrayList alDeny = new ArrayList();
					string statusRightPrefix = "CDR/Business License/Status Codes/License/Lookup Licenses/Status/";
					result = oStatus.Load();
					if(result.IsSuccess)
					{
						foreach (IStatusCode stat in oStatus)
						{
							if(! CurrentUser.HaveAccRight(statusRightPrefix + stat.Code))
							{
								// exclude statuses the user has no right to see
								alDeny.Add(stat.Code);
							}
						}
						if(alDeny.Count > 0 )
						{
							// Added only when at least one status is denied, so users with every
							// right get no status filter.
							oWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.BusinessLicenseStatus",ComparisonOperator.eNotIn, alDeny));
						}
					}
				}

				
				oSql.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication");
				// Results are ordered by the application key column.
				oSql.AddOrderBy(new Welririx.Core.Data.IDOperative("CDR.BusinessLicense", "LICAPPL.APLICKEY"));
				if(parentOrChild)
				{
					// oFinalWhere copies the shared criteria before the location groups are added
					// to oWhere. The second query therefore gets the base filters plus only the
					// license-level address and asset criteria.
					foreach(Welririx.Core.Data.IDOperative o in oWhere)
					{
						oFinalWhere.Add(o);
					}

					if(oAddressWhereAND.Count > 0)
					{
						oWhere.Add(oAddressWhereAND);
					}
					if(oAddressWhereOR.Count > 0)
					{
						oFinalWhere.Add(oAddressWhereOR);
					}
					if(oParcelWhereAND.Count > 0)
					{
						oWhere.Add(oParcelWhereAND);
					}
					if(oPropertyWhereAND.Count > 0)
					{
						oWhere.Add(oPropertyWhereAND);
					}
					if(oAssetWhereAND.Count > 0)
					{
						oWhere.Add(oAssetWhereAND);
					}
					if(oLicenseWhereOR.Count > 0)
					{
						oFinalWhere.Add(oLicenseWhereOR);
					}

					// The two collections become the two halves of the union: matches through
					// associated locations, and matches on the license's own address or asset.
					ArrayList whereParams = new ArrayList();
					whereParams.Add(oWhere);
					whereParams.Add(oFinalWhere);
					result = PerformSearch(whereParams, oSql, UnionType.UNION);
				}
				else
				{
					// Without linked-location filters, every location group is ANDed into one
					// query.
					if(oAddressWhereAND.Count > 0)
					{
						oWhere.Add(oAddressWhereAND);
					}
					if(oParcelWhereAND.Count > 0)
					{
						oWhere.Add(oParcelWhereAND);
					}
					if(oPropertyWhereAND.Count > 0)
					{
						oWhere.Add(oPropertyWhereAND);
					}
					if(oAssetWhereAND.Count > 0)
					{
						oWhere.Add(oAssetWhereAND);
					}
					result = PerformSearch(oWhere, false, oSql);
				}
			}

			return result;
		}


		public Welririx.Core.Result OnApplicationStatusPopupClose(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			if(info != null 
				&& info.Length >0 
				&& info[0] is GridState 
				&& VContext.Session[SessionPopupSource] != null)
			{
				string target = VContext.Session[SessionPopupSource].ToString();
				VContext.Session.Remove(SessionPopupSource);
				GridState gs = info[0] as GridState;

				// Only the first selected row is read. Its first cell bound to either status code
				// column supplies the value, and then the loop stops.
				if(gs.SelectedRows.Count > 0 )
				{
					foreach(GridState.GridCell cellx in gs.SelectedRows[0].Cells)
					{
						if(cellx.Column.ID != null)
						{
							if(cellx.Column.Bind.CompareTo("StatusCode.Code") == 0 || cellx.Column.Bind.CompareTo("StatusCodeLink.StatusCode.Code") == 0)
							{
								result = SetControlValue(target, cellx.Value.ToString());
								break;
							}
						}
					}
				}
			}
			return result;
		}

		public Welririx.Core.Result OnApplicationStatusPopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// A missing control value becomes an empty string, so the length and single-space
			// checks below do not fail on null.
			string sApplType = (GetControlValueContaining("ebApplType") ?? "").ToString();

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			// When an application type is set, the status popup is limited to that type's codes.
			// Otherwise a general status code search is opened. Both report to
			// OnApplicationStatusPopupClose.
			if(sApplType.Length > 0 && sApplType.CompareTo(" ") != 0)
			{
				result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseStatusCodeAppPopupApplet",
					new EventDelegate(OnApplicationStatusPopupClose),
					true,
					sApplType,
					true);
			}
			else
			{
				result = SystemPopupSearch("Welririx.CDR.BusinessLicense.StatusCode",
					"StatusCode.Code",
					new Welririx.UI.Web.Events.EventDelegate(OnApplicationStatusPopupClose)); 
			}
		
			return result;
		}
        #endregion private members
    }
}
