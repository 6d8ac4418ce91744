/*
 * Runs the business license search screen and its action menu. PerformSearch turns the posted
 * control values into query criteria: applicant type, primary contact, location address, parcel,
 * property, asset and endorsement, plus exclusions for status codes the user may not see. It then
 * runs either one query or a union of two. The action handlers read the selected grid rows, check
 * the user's rights for the license type and status, and open child applets; most of those report
 * back through OnCallLicenseStatus. Each popup handler saves the calling control's ID in the
 * session under SessionPopupSource, and its close callback writes the picked value back into that
 * control. Deletion takes two steps: OnDeleteLicense saves DeletedKey and CurrentPage and opens a
 * confirm page, which InitialLoad labels, and confirming passes "DeleteLicense" to CloseModalView.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.Property;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Keeps CurrentPage, DeletedKey and HasAsset in applet state and the popup source control ID
	/// in the session, and CleanUpStateSettings clears all four.
	/// </summary>
	public class SearchBusinessLicenseApplet : Welririx.Search.SearchApplet
	{

        #region Private Constants

        /// <summary>
        /// Control IDs are matched with EndsWith, because posted keys carry a prefix (compare the
        /// literal "_ctl0_SearchEdit_ebApplType" used in OnMileStonePopup). The value "Y" in this
        /// control turns on the union search in PerformSearch, and clearing the form sets it back
        /// to "Y".
        /// </summary>
        private const string m_SEARCHFORCONTROLID = "ddbLocationType";
        /// <summary>
        /// The posted value is parsed as an OtherContactType. Only a few members of that type add a
        /// contact-type filter in PerformSearch.
        /// </summary>
        private const string m_APPLICANTCONTROLID = "ddbApplicantType";
        /// <summary>
        /// Holds an endorsement key. PerformSearch uses it to limit results to the single license
        /// that owns the endorsement.
        /// </summary>
        private const string m_ENDORSEMENTCONTROLID = "ebEndorsement";
        /// <summary>
        /// Name of the server license passed to HasPurchasedServerLicense when HasAsset is worked
        /// out.
        /// </summary>
        private const string m_Asset = "Asset Management";

        #endregion Private Constants

        #region Protected Properties

        /// <summary>
        /// HasAsset
        /// </summary>
        protected bool HasAsset
        {
            get
            {

                // Worked out only on the first read and then cached in state. CleanUpStateSettings
                // clears the cached value, so it is worked out again the next time.
                if (GetStateValue("HasAsset") == null)
                {
                    Welririx.Core.Result result = Result.Success;
                    // Loads the template setup for the BusinessLicense product family. Its
                    // ShowAsset flag is one of the two conditions for asset support.
                    ITemplateSetup templateSetup = NewComponent<ITemplateSetup>();
                    templateSetup.CDRProductFamily = Welririx.CDR.CDRProductFamily.BusinessLicense;
                    templateSetup.LoadByKey();

                    // Asset support needs both conditions: the template must show assets, and the
                    // user must hold the Asset Management server license.
                    bool hasAsset = templateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);

                    SaveStateValue("HasAsset", hasAsset);
                    return hasAsset;
                }

                return (bool)GetStateValue("HasAsset");
            }
            set
            {
                // Writing the property replaces the cached value, so a later read will not reload
                // the template.
                SaveStateValue("HasAsset", value);
            }
        }

        #endregion Protected Properties

        #region Constructors

        /// <summary>
        /// constructor
        /// </summary>
		public SearchBusinessLicenseApplet() { }

		#endregion Constructors

        protected override void CleanUpStateSettings()
        {
            // Removes every state value this applet saves, so a new use of the applet starts on
            // the search page with no pending delete.
            base.CleanUpStateSettings ();
            ClearStateValue("CurrentPage");
            ClearStateValue("DeletedKey");
            ClearStateValue("HasAsset");
            // Drops any popup source that is still stored, so a popup that was never closed does
            // not leave a target for a later callback.
            VContext.Session.Remove(this.SessionPopupSource);
		}

		protected string SessionPopupSource
		{
			get
			{
				// The key is built from the instance ID, for example instance "abc" gives
				// "abc_SOURCE". Two instances of this applet in one session therefore never
				// overwrite each other's popup target.
				return VContext.InstanceId + "_SOURCE";
			}
		}

		public override Welririx.Core.Result InitView()
		{
            // Saves the search page as CurrentPage, so InitialLoad does not treat this load as the
            // delete confirm page.
            SaveStateValue("CurrentPage", "SearchBusinessLicenses.ascx");
            return this.InitView(false, PagePath + "/SearchBusinessLicenses.ascx");
		}

        protected override Welririx.Core.Result InitialLoad()
        {
            Welririx.Core.Result result = Result.Success;
            try
            {
                // The base load runs first. The confirm label and asset visibility steps run only
                // if it succeeds.
                result = base.InitialLoad();
                if (result.IsSuccess == true)
                {
                    string currentPage = (string)GetStateValue("CurrentPage");
                    // currentPage comes from state. OnDeleteLicense sets it to the confirm page
                    // and InitView sets it to the search page. If it is missing, the CompareTo
                    // call throws and the catch below shows the exception in an error box.
                    if (currentPage.CompareTo("LicenseDeleteConfirm.aspx") == 0)
                    {
                        // DeletedKey was saved by OnDeleteLicense before the confirm window
                        // opened.
                        Int32 key = (Int32)GetStateValue("DeletedKey");
                        TextButton tb = (TextButton)FindControl("tbTradeDeleteConfirm");
                        if (tb != null)
                        {
                            // Uses the same key threshold as OnDeleteLicense and DeleteLicense, so
                            // a key of 1 or less never gets a confirm label.
                            if (key > 1)
                            {
                                ILicenseApplication comp = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, CurrentUser);
                                if (comp != null)
                                {
                                    comp.LicenseKey = key;
                                    result = comp.LoadByKey();
                                    if (result.IsSuccess == true)
                                    {
                                        // Builds the prompt from the loaded license number. For
                                        // example, number "BL-100" gives "  Delete License #
                                        // BL-100?", shown underlined on the confirm button.
                                        string s = "  Delete License # " + comp.LicenseNumber + "?";
                                        tb.Text = s;
                                        tb.Font.Underline = true;
                                    }
                                }
                            }
                        }
                    }

                    // Without asset support, the asset control is hidden. Its criteria then have
                    // nothing to read when PerformSearch looks for an asset child applet.
                    if (!HasAsset)
                    {
                        AssetControl assetControl = (AssetControl)FindControl("assetControl");

                        if (assetControl != null)
                        {
                            assetControl.Visible = false;

                        }
                    }


                }

            }
            catch (Exception e)
            {
                // Any exception from the steps above is shown in an error box rather than thrown.
                // The method then returns whatever result was set before the exception.
                OpenErrorBox(e);
            }

            return result;
        }

		public Welririx.Core.Result OnLicenseCategoryPopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// Saves the ID of the control that opened the popup. OnFilterCodePopupClosed reads it
			// to know which control to fill.
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;

			// Passes the filter code group and the current application type and category, so the
			// popup can start with what the user has already typed.
			result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFilterCodePopupApplet"
										, new EventDelegate(OnFilterCodePopupClosed)
										, new object[] { CDRFilterCodeGroupType.BusinessLicenseType
														, GetControlValue(GetDecoratedName("ebApplType"))
														, GetControlValue(GetDecoratedName("ebLicenseCategory"))
													 });			
			return result;
		}

		public Welririx.Core.Result OnFilterCodePopupClosed(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// A close with no returned values leaves the session entry and the control unchanged.
			if (info != null && info.Length > 0)
			{
				String SessionPopupSource = (string)this.VContext.Session[this.SessionPopupSource];
				// The session entry is removed before the value is written, so each stored source
				// is used at most once.
				this.VContext.Session.Remove(this.SessionPopupSource);

				// The first returned value is written as text into the control that opened the
				// popup, and focus is then moved back to it.
				SetControlValue(SessionPopupSource, info[0].ToString());
				result = Page.AddCommand(new CmdSetFocus(SessionPopupSource));
			}

			return result;
		}

		public Welririx.Core.Result OnParcelPopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			VContext.Session[this.SessionPopupSource] = VContext.SourceID;
			
			// Opens a generic search over license applications, bound to the associated parcel's
			// ParcelID field. OnParcelPopupClosed receives the picked row.
			result = SystemPopupSearch("Welririx.CDR.BusinessLicense.LicenseApplication",
										"LicenseApplication.AssociatedProperties.Parcel.ParcelID",
										new EventDelegate(OnParcelPopupClosed));			
			return result;
		}

		public Welririx.Core.Result OnParcelPopupClosed(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			

			//get parcelID
			if ((info != null) && (info.Length > 0) && (info[0] is GridState)
							&& (VContext.Session[this.SessionPopupSource] != null))
			{
				String SessionPopupSource = (String)VContext.Session[this.SessionPopupSource].ToString();
				VContext.Session.Remove(this.SessionPopupSource);		
			
				GridState grid = info[0] as GridState; 	
				if (grid.SelectedKey != null)
				{
					// SelectedKey is treated as the parcel key. The parcel is loaded so that its
					// readable ParcelID, not the key, goes into the control.
					IParcel rtnParcel = (IParcel)NewComponent("Welririx.Property.Parcel", CurrentUser);
					if (rtnParcel != null)
					{
						rtnParcel.ParcelKey = (Int32)grid.SelectedKey;
						result = rtnParcel.LoadByKey();
						// If the parcel has no data, the control is left unchanged and the load
						// result is returned.
						if( result.IsSuccess && (!result.IsNoDataFound) )
						{
							result = SetControlValue(SessionPopupSource, Converter.CastToString(rtnParcel.ParcelID));
						}
						
					}
				}
			}

			return result;
		}

		public Welririx.Core.Result OnPropertyPopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

            // The single true flag is the only argument given to the property search popup.
            object[] o = { true };

			VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            result = this.CallChildApplet("Welririx.CDR.PropertySearchPopupApplet",
										new EventDelegate(PropertyIDPopupClosed), o);			
			return result;
		}

		public Welririx.Core.Result PropertyIDPopupClosed(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			//get propertyID
			if ((info != null) && (info.Length > 0) && (info[0] is GridState)
				&& (VContext.Session[this.SessionPopupSource] != null))
			{
				String SessionPopupSource = (String)VContext.Session[this.SessionPopupSource].ToString();
				VContext.Session.Remove(this.SessionPopupSource);

				GridState grid = info[0] as GridState;
				if (grid.SelectedKey != null)
				{
					// Works the same way as OnParcelPopupClosed, but with a property: SelectedKey
					// is loaded as a PropertyKey and its PropertyID is written into the stored
					// source control.
					IPropertyInformation rtnProp = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation", CurrentUser);
					if (rtnProp != null)
					{
						rtnProp.PropertyKey = (Int32)grid.SelectedKey;
						result = rtnProp.LoadByKey();
						if (result.IsSuccess && (!result.IsNoDataFound))
						{
							result = SetControlValue(SessionPopupSource, Converter.CastToString(rtnProp.PropertyID));
						}
					}
				}
			}

			return result;
		}

        public override Welririx.Core.Result PerformSearch()
        {           
            Welririx.Core.Result result = Result.Success;
            String ctlid = null;
            String searchfor = null;
            // Distinct rows are requested because the contact and associated property joins added
            // below can match one license more than once.
            UseDistinctSelect = true;
            bool extendedSearch = false;

            // Holds the address criteria checked against the license's own address. These are used
            // only in the second query of a union search.
            DBOperativeCollection lendstAddrOPs = new DBOperativeCollection();
            // Holds the isLinkedLocation filter. It is applied only when some address, parcel,
            // property or asset criterion is also present.
            DBOperativeCollection joinOPs = new DBOperativeCollection();
            // Holds the criteria of the second query in a union search. It starts as a copy of the
            // shared filters and then gets the license-level address and asset criteria.
            DBOperativeCollection andJoinOPs = new DBOperativeCollection();
            // Holds the address criteria checked against associated properties, as supplied by the
            // address search child applet.
            DBOperativeCollection propAddrOPs = new DBOperativeCollection();
            // Gathers parcel, property and nested asset criteria, which are later added to the
            // main query as one group.
            DBOperativeCollection FloorOPs = new DBOperativeCollection();

            // Holds the criteria returned by the asset control child applet for associated
            // properties.
            DBOperativeCollection AssetOPs = new DBOperativeCollection();

            // extraTableOPs holds the asset criteria checked against the license itself.
            // extraTableOPs2 wraps them in a nest for the union's second query.
            DBOperativeCollection extraTableOPs = new DBOperativeCollection();
            DBOperativeCollection extraTableOPs2 = new DBOperativeCollection();

            // Every table a criterion refers to must be added to this builder. Each branch below
            // adds the tables for the criteria it creates.
            SqlBuilder builder = new SqlBuilder(Context.CurrentUser.UsersDefaultProvider);

            // Despite its name, this collection becomes the main query's full criteria list:
            // contact filters, status exclusions, the endorsement filter and, later, the location
            // criteria.
            DBOperativeCollection statusCodeOPs = new DBOperativeCollection();

			IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
			// Walks every posted control value and branches on the control ID suffix. A control
			// that matches none of the suffixes adds nothing.
			while (enumerator != null && enumerator.MoveNext())
            {
				ctlid = enumerator.Key.ToString();	

                if (ctlid.EndsWith(m_APPLICANTCONTROLID))
                {
					// A blank applicant type adds no filter.
					if ( string.IsNullOrWhiteSpace(enumerator.Value.ToString()))
                    {
                        continue;
                    }
                    // The value is parsed by Enum.Parse, so it may be a member name or its numeric
                    // form. OnClearingControlValue writes the numeric form of Any, which reaches
                    // the default case and adds no filter.
                    OtherContactType key = (OtherContactType)Enum.Parse(typeof(OtherContactType), enumerator.Value.ToString());
                    switch (key)
                    {
                        case OtherContactType.FormerApplicant:
                        case OtherContactType.legalAgent:
                        case OtherContactType.OtherContact:
                            {
                                // Restricts results to licenses that have a contact of the chosen
                                // type.
                                statusCodeOPs.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseContacts.ContactType", ComparisonOperator.EqualTo, key));
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (ctlid.EndsWith("cbPrimaryOnly"))
                {
                    //if there is filtering by the Applicant Type, is primary only match
                    bool pri = GetControlValueContaining<bool>("cbPrimaryOnly");
                    if (pri)
                    {
                        // When checked, the matching contact must also be the licensee ("Y").
                        statusCodeOPs.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseContacts.IsLicensee", ComparisonOperator.EqualTo, "Y"));
                    }
                }
                else if (ctlid.EndsWith(m_SEARCHFORCONTROLID))
                {
                    searchfor = enumerator.Value.ToString();
                    joinOPs.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.EqualTo, searchfor));

                    // The address search is a child applet. A live instance of it is made for this
                    // page, so it can turn the posted address fields into criteria.
                    Welririx.UI.Web.VisualDelegate fAddrApplet = this.FindChild("Welririx.Property.AddressSearchApplet");
                    Welririx.UI.Web.VisualApplet oAddrApplet = null;

                    if (fAddrApplet != null)
                    {
                        #region lens associated props
                        // Stores the count before the call. An increase afterwards shows that the
                        // address applet added criteria.
                        Int32 addrOPcntLA = propAddrOPs.Count;
                        if (result.IsSuccess)
                        {
                            result = Welririx.UI.Web.VisualApplet.GetAppletInstance(out oAddrApplet
                                                                                , new VisualContext(null, this.Page, null, fAddrApplet.AppletID, fAddrApplet.Moniker, VContext.Data));
                        }
                        if (oAddrApplet != null && result.IsSuccess)
                        {
                            // Asks the address applet for criteria against the associated
                            // properties' address.
                            result = oAddrApplet.GetSearchParams(VContext.ControlValues.GetEnumerator()
                                                                , "CDR.BusinessLicense"
                                                                , "LicenseApplication.AssociatedProperties.Address"
                                                                , null
                                                                , propAddrOPs
                                                                , null);
                        }
                        // The address tables are added only when address criteria were actually
                        // produced, so an empty address form adds no joins.
                        if (propAddrOPs.Count > addrOPcntLA)  //check if something was added
                        {
                            //lens ext props address only, check
                            if (searchfor.CompareTo("Y") == 0)
                            {
                                extendedSearch = true;
                                result = oAddrApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.BusinessLicense", "LicenseApplication.Address", null, lendstAddrOPs, null);
                                builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.Address");
                            }
                            builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Address");
                        }
                        #endregion lens associated props

                    }//if site address applet search

                    //parcelID search
                    string parcelID = (string)GetControlValueContaining("ebParcel");
                    if (parcelID != null && parcelID.Length > 0)
                    {
                        // Contains matching, so a partial ParcelID such as "12-3" also matches
                        // longer IDs that contain it.
                        FloorOPs.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Parcel.ParcelID", ComparisonOperator.Contains, parcelID));
                        builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Parcel");
                    }
                    //PropertyID search
                    string PropertyID = (string)GetControlValueContaining("ebProperty");
                    if (PropertyID != null && PropertyID.Length > 0)
                    {
                        FloorOPs.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Property.PropertyID", ComparisonOperator.Contains, PropertyID));
                        builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Property");
                    }

                    // Associated Assets search
                    string AssetControlName = "";

                    // Chooses the asset control child by moniker, skipping the NULL applet. If
                    // several match, the last one found is used.
                    foreach (VisualDelegate vd in this.ChildDelegates)
                    {
                        if (vd.Moniker.IndexOf("Welririx.AssetManagement.AssetControl_") > -1 && vd.Moniker != "Welririx.AssetManagement.AssetControl_NULLApplet")
                            AssetControlName = vd.Moniker;
                    }

                    Welririx.UI.Web.VisualDelegate oAssetControl = this.FindChild(AssetControlName);                    
                    // oAddrApplet is reused here to hold the asset control's applet instance.
                    oAddrApplet = null;

                    if (oAssetControl != null)
                    {
                        #region lens associated asset
                        Int32 addrOPcntLA = AssetOPs.Count;
                        if (result.IsSuccess)
                        {
                            result = Welririx.UI.Web.VisualApplet.GetAppletInstance(out oAddrApplet
                                                                                , new VisualContext(null, this.Page, null, oAssetControl.AppletID, oAssetControl.Moniker, VContext.Data));
                        }
                        if (oAddrApplet != null && result.IsSuccess)
                        {
                            // The asset applet's overload without an enumerator supplies criteria
                            // against associated properties.
                            result = oAddrApplet.GetSearchParams("CDR.BusinessLicense"
                                                                , "LicenseApplication.AssociatedProperties"
                                                                , null
                                                                , AssetOPs
                                                                , null);
                        }
                        if (AssetOPs.Count > addrOPcntLA)  //check if something was added
                        {
                            // With "Y", the asset criteria are also built against the license
                            // itself, and the search becomes a union.
                            if (searchfor.CompareTo("Y") == 0)
                            {
                                extendedSearch = true;
                                result = oAddrApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.BusinessLicense", "LicenseApplication", null, extraTableOPs, null);
                                extraTableOPs2.Add(new IDOpNestCollection(extraTableOPs, Concatinator.And, Concatinator.Or));
                                builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.Asset");
                            }
                            // The asset criteria join FloorOPs as one nested group, so they count
                            // as a single entry when FloorOPs is combined later.
                            FloorOPs.Add(new IDOpNestCollection(AssetOPs, Concatinator.And, Concatinator.Or));
                            // The asset, asset type, building floor and building room tables are
                            // added for both the license and its associated properties, so every
                            // table the asset criteria may use is joined.
                            builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.Asset");
                            builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.Asset.AssetType");
                            builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.BuildingFloor");
                            builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.BuildingFloor");
                            builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.BuildingRoom");
                            builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication.AssociatedProperties.BuildingRoom");
                        }
                        #endregion lens associated asset

                    }//if site Asset applet search
                }
            }

            #region license status code restrictions

            // Hides licenses whose status the user may not look up. Every business license status
            // code is loaded and checked.
            IStatusCodeCollection sc = (IStatusCodeCollection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.StatusCodeCollection", null, CurrentUser);
            if (sc != null)
            {
                System.Collections.ArrayList rtnSCKeys = new System.Collections.ArrayList();
                string path = "CDR/Business License/Status Codes/License/Lookup Licenses/Status/";
                result = ((IReadOnlyComponent)sc).Load();

                if (result.IsSuccess)
                {
                    foreach (IStatusCode comp in sc)
                    {
                        // The right is checked per code. For example, code "EXP" is checked
                        // against ".../Lookup Licenses/Status/EXP", and any code the user lacks
                        // goes into the exclusion list.
                        if (CurrentUser.HaveAccRight(path + comp.Code) == false)
                        {
                            rtnSCKeys.Add(comp.Code);
                        }
                    }
                    // When the user holds every status right, no NotIn filter is added.
                    if (rtnSCKeys.Count > 0)
                    {
                        statusCodeOPs.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.BusinessLicenseStatus", ComparisonOperator.NotIn, rtnSCKeys));
                    }
                }
            }
            #endregion

            #region Endorsement sc
            {
                Int32 endorsementKey = 0;
                // The endorsement value is cast directly to an integer key. Only a key above 0
                // adds a filter.
                endorsementKey = (Int32)GetControlValueContaining(m_ENDORSEMENTCONTROLID);
                if (endorsementKey > 0)
                {
                    IEndorsement comp = (IEndorsement)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Endorsement", null, CurrentUser);
                    if (comp != null)
                    {
                        comp.EndorsementKey = endorsementKey;
                        result = comp.LoadByKey();
                        if (result.IsSuccess)
                        {
                            // Restricts results to the single license the endorsement belongs to.
                            statusCodeOPs.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseKey", ComparisonOperator.EqualTo, comp.LicenseApplication.LicenseKey));
                        }
                    }
                }
            }
           #endregion            

            // The base license table is always part of the query, whatever criteria were given.
            builder.AddTableToQuery("CDR.BusinessLicense", "LicenseApplication");

            if (extendedSearch)
            {
                // The shared filters are copied into the second query here, before any location
                // criteria are added to statusCodeOPs, so the associated property criteria stay
                // out of the second query.
                foreach (IDOperative row in statusCodeOPs)
                {
                    andJoinOPs.Add(row);
                }
                if (propAddrOPs.Count > 0)
                {
                    statusCodeOPs.Add(propAddrOPs);
                }
                if (lendstAddrOPs.Count > 0)
                {
                    andJoinOPs.Add(lendstAddrOPs);
                }
                // With more than one license-level asset nest, they are wrapped in a further nest.
                // With one or none, they are added as they are.
                if (extraTableOPs2.Count > 1)
                {
                    andJoinOPs.Add(new IDOpNestCollection(extraTableOPs2, Concatinator.Or, Concatinator.Or));
                }
                else
                {
                    foreach (IDOperative row in extraTableOPs2)
                    {
                        andJoinOPs.Add(row);
                    }
                }
                // With two or more location criteria, for example both a parcel and a property,
                // they are added as one nested group. A single criterion is added directly.
                if (FloorOPs.Count > 1)
                {
                    statusCodeOPs.Add(new IDOpNestCollection(FloorOPs, Concatinator.Or, Concatinator.Or));
                }
                else
                {
                    foreach (IDOperative row in FloorOPs)
                    {
                        statusCodeOPs.Add(row);
                    }
                }
                // The isLinkedLocation filter applies only when some location criterion exists, so
                // choosing a location type alone does not filter the results.
                if (propAddrOPs.Count > 0 || FloorOPs.Count > 0)
                {
                    statusCodeOPs.Add(joinOPs);
                }
                // The union runs both criteria sets, so a license matches through an associated
                // property or through its own address or asset.
                ArrayList finDbops = new ArrayList();
                finDbops.Add(statusCodeOPs);
                finDbops.Add(andJoinOPs);
                result = PerformSearch(finDbops, builder, UnionType.UNION);
            }
            else
            {
                // Same assembly as the union branch, but with a single query and no license-level
                // criteria.
                if (propAddrOPs.Count > 0)
                {
                    statusCodeOPs.Add(propAddrOPs);
                }
                if (FloorOPs.Count > 1)
                {
                    statusCodeOPs.Add(new IDOpNestCollection(FloorOPs, Concatinator.Or, Concatinator.Or));
                }
                else
                {
                    foreach (IDOperative row in FloorOPs)
                    {
                        statusCodeOPs.Add(row);
                    }
                }
                if (propAddrOPs.Count > 0 || FloorOPs.Count > 0)
                {
                    statusCodeOPs.Add(joinOPs);
                }
                result = this.PerformSearch(statusCodeOPs, false, builder);
            }

            // Switches the tab pane to its List tab so the results are shown.
            if (this.Page != null)
                this.Page.AddCommand(new CmdSetCurrentTab("_ctl0_gdSearchTabPane", "List"));

            return result;
        }

		public void OnChangeAPInfo()
		{
			int nSelectedKey = 0;
			
			// GetLicenseKey returns 0 when no row or more than one row is selected, after showing
			// a message.
			nSelectedKey = GetLicenseKey();
			//make sure only one row is selected
			if( nSelectedKey > 1 )
			{
				ILicenseApplication comp = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication",null, this.CurrentUser);
				if(comp != null)
				{
					comp.LicenseKey = nSelectedKey;
					comp.LoadByKey();
					// The right is checked against two paths, one built from the license type and
					// one from the status. For example, type "Food" and status "ACT" give
					// ".../Application Types/Food/..." and ".../Status/ACT".
					bool accessible = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + comp.LicenseType.LicenseType + "/License/View License/Action Menu/Change License Information",
										 "CDR/Business License/Status Codes/License/View License/Action Menu/Change License Information/Status/" + comp.BusinessLicenseStatus.Code);
					
                    if (accessible)
                    {
                        // OnCallLicenseStatus receives the child applet's reply and may refresh
                        // the search or open the status applet.
                        this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeAPInfoApplet",
                                                        new EventDelegate(this.OnCallLicenseStatus), new object[] { nSelectedKey }
                                                        );
                    }
                    else
                    {
                        OpenMessageBox("User has insufficent access to Change License Information.");
                    }
                }
			}
		}	
		
		public Result OnChangeSiteFromGIS(ILicenseApplication comp)
		{
			Result result = Result.Success;
			// A GIS caller passes the license component. Only its key is used, and
			// ChangeSitePropertyInfo loads the license again.
			result = this.ChangeSitePropertyInfo(comp.LicenseKey);
			return result;
		}

		public Result OnChangeSitePropertyInfo()
		{
			int nSelectedKey = 0;
			Result result = Result.Success;

			nSelectedKey = GetLicenseKey();

			result = this.ChangeSitePropertyInfo(nSelectedKey);

			return result;
		}

		public Result ChangeSitePropertyInfo(int nSelectedKey)
		{
			Result result = Result.Success;
			//make sure only one row is selected
			if( nSelectedKey > 1 )
			{
                ILicenseApplication comp = NewComponent<ILicenseApplication>();
                if (comp != null)
                {
					comp.LicenseKey = nSelectedKey;
					result = ((IComponent)comp).LoadByKey();
					// Access is checked only after a load that succeeded and found data. A missing
					// record shows a message instead of the child applet.
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						bool accessible = CurrentUser.HaveAccRight("CDR/Business License/Application Types/"
                                                            + comp.LicenseType.LicenseType + "/License/View License/Action Menu/Change Sites/Change Sites",
                                                            "CDR/Business License/Status Codes/License/View License/Action Menu/Change Sites/View/Status/"
                                                            + comp.BusinessLicenseStatus.Code);
                        if (accessible)
                        {
                            this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeSitePropertyApplet",
                                            new EventDelegate(this.OnCallLicenseStatus), new object[] { nSelectedKey });
                        }
                        else
                        {
                            OpenMessageBox("User has insufficent access to Change License Type and Property.");
                        }
					}				
					else if (result.IsNoDataFound)
					{
						OpenMessageBox("Invalid record selected");
					}
                }
			}

			return result;
		}

		public Welririx.Core.Result OnChangeApplicantsFromGIS(ComponentList cl)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			// An empty component list returns Success without opening anything.
			if( cl.Count > 0)
			{
				var enumerableId = cl.Select(x => ((ILicenseApplication)x).LicenseKey);
				ArrayList al = new ArrayList(enumerableId.ToList());
				result += this.ChangeApplicants(al);
			}

			return result;						
		}

		public Welririx.Core.Result OnChangeApplicants()
		{
			Result result = Result.Success;
			int applicationTypeKey = 0;
			bool bSameType = true;
			ArrayList rtnSelected = new ArrayList();

			// The type information returned is not needed for changing applicants.
			rtnSelected = GetSelectedApplications( out bSameType, out applicationTypeKey);
			result += this.ChangeApplicants(rtnSelected);

			return result;						
		}

		public Welririx.Core.Result ChangeApplicants(ArrayList oSelectedAp)
		{
			int nSelectedKey = 0;
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// With several licenses, every one must pass CheckApTypeAccess. That check names the
			// failing licenses and blocks the whole batch.
			if (oSelectedAp.Count > 1)
			{
				bool allAccessible = CheckApTypeAccess(oSelectedAp, "Action Menu/Change Applicants/Change Applicants", "Action Menu/Change Applicants/View", "Change Applicants");
				if (allAccessible)
				{
					result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeApplicantsApplet",
													new EventDelegate(this.OnCallLicenseStatus), new object[] { oSelectedAp }
													);
				}
			}//more than 1
			else
			{
				if (oSelectedAp.Count == 1)
				{
					nSelectedKey = (Int32)oSelectedAp[0];
					if (nSelectedKey > 0)
					{
						ILicenseApplication comp = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, this.CurrentUser);
						if (comp != null)
						{
							comp.LicenseKey = nSelectedKey;
							comp.LoadByKey();
							bool ok = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + comp.LicenseType.LicenseType + "/License/View License/Action Menu/Change Applicants/Change Applicants",
												"CDR/Business License/Status Codes/License/View License/Action Menu/Change Applicants/View/Status/" + comp.BusinessLicenseStatus.Code);
							if (ok)
							{
								// For a single license, no callback is registered, so no refresh
								// follows. The child gets the key and the caller tag
								// "SEARCHBUSINESSLICENSES".
								result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeApplicantsApplet",
																null, new object[] { nSelectedKey, "SEARCHBUSINESSLICENSES" });
							}
							else
							{
								OpenMessageBox("User has insufficent access to Change Applicants.");
							}
						}
					}
				}
			}

			return result;

		}		

		public Result OnDeleteLicense()
		{
			int nSelectedKey = 0;
			Result result = Result.Success;
			
			nSelectedKey = GetLicenseKey();
			//make sure only one row is selected
			if( nSelectedKey > 1 )
			{
				// These state values survive the modal round trip. InitialLoad reads them to label
				// the confirm button, and DeleteLicense reads DeletedKey.
				this.SaveStateValue("DeletedKey", nSelectedKey);
				this.SaveStateValue("CurrentPage", "LicenseDeleteConfirm.aspx");
				// Opens the confirm page in a 350 by 161 modal window.
				result = this.OpenModalWindow(PagePath + "/LicenseDeleteConfirm.aspx", 350, 161, "License Delete Confirm");
			}

			return result;
		}

		public Welririx.Core.Result OnEndorsementTypePopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// o[0] is true, and o[1] is the current application type, or "" when it is empty.
			object[] o = new object[2];
			o[0] = true;
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;

			o[1] = (GetControlValueContaining("ebApplType") ?? "").ToString();

			result += this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseEndorsementPopupApplet",
														new EventDelegate(this.EndorsementTypePopupClosed), o);
			return result;
		}

		public Welririx.Core.Result EndorsementTypePopupClosed(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			
			// Unlike the other popup callbacks, this one writes to VContext.SourceID and leaves
			// the session source entry in place. If several rows are selected, the last row's code
			// is written last.
			if ((info != null) && (info.Length > 0) && (info[0] is GridState))
			{
				GridState grid = info[0] as GridState; 		
				if (grid.SelectedRows.Count > 0)
				{
					foreach( GridState.GridRow row in grid.SelectedRows )
					{   
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null)
							{
								if(  cell.Column.Bind.CompareTo("EndorsementType.Code") == 0)
								{
									result = SetControlValue(VContext.SourceID, Converter.CastToString(cell.Value));
								}
							}
						}
					}
				}
			}

			return result;
		}

		public void OnCreateReview()
		{
			string licenseNumber = null;
			
			// GetLicenseNumber returns null for no selection or multiple selection, so the review
			// applet opens only for exactly one row.
			licenseNumber = GetLicenseNumber();
			if(licenseNumber != null)
			{
				this.CallChildApplet("Welririx.CDR.BusinessLicense.CreateLicenseReviewApplet", 
										new EventDelegate(this.OnCallLicenseStatus), new object[] { licenseNumber }
										);						
			}
		}
		
		public Result OnClickClear()
		{
			Result result = Result.Success;
			// ForcedClearForm clears the form. OnClearingControlValue below sets the default value
			// for the controls this applet handles itself.
			result += ForcedClearForm();
			return result; 
		}	
				
		/// <summary>
		/// This allow for control specific clearing. Control should be calling 
		/// the ClearControlValue of this base class to handle further ID checking 
		/// based on their javascript LabelID and EditBoxID
		/// </summary>
		protected override bool OnClearingControlValue(string sControlID, object objCurrentValue)
		{
			bool isCleared = false;
			// Labels, and the grid, map and tab pane controls, are reported as cleared without a
			// new value being set here.
			if(sControlID.IndexOf("_lbl")> -1)
			{
				isCleared = true;
			}
			else if(sControlID.IndexOf("_ddl") > -1)
			{
				// Resets an asset dropdown to the NULL applet moniker value. PerformSearch skips
				// the NULL applet when it looks for an asset child.
				SetControlValue(sControlID, "Welririx.AssetManagement.AssetControl_NULLApplet ");
				isCleared = true;
			}
			else if ((sControlID.IndexOf("searchEditBoxGridName") > -1) ||
				(sControlID.IndexOf("gdSearchMap") > -1) ||
				(sControlID.IndexOf("gdSearchTabPane") > -1))
			{
				isCleared = true;
			}
			else if(sControlID.EndsWith(m_APPLICANTCONTROLID))
			{
				// Sets the applicant type to the numeric form of Any. PerformSearch parses that
				// value and adds no contact filter for it.
				SetControlValueContaining(sControlID, Convert.ToInt32( OtherContactType.Any).ToString());
				isCleared = true;
			}
			else if(sControlID.EndsWith(m_SEARCHFORCONTROLID))
			{
				// Sets the location type back to "Y", which turns the union search back on.
				SetControlValueContaining(sControlID, "Y");
				isCleared = true;
			}
            else if (sControlID.EndsWith(m_ENDORSEMENTCONTROLID))
            {
                // A single space is written as the endorsement's cleared value.
                SetControlValueContaining(sControlID, " ");
                isCleared = true;
            }
			else
			{
				isCleared = false;
			}
			return isCleared;
		}


        public Result OnChangeMilestoneFromGIS(ComponentList cl)
        {
            Result result = Result.Success;
            if (cl.Count > 0)
            {
                // The first component's license type is the reference. For example, types 5, 5 and
                // 7 make sameLicenseType false, and ChangeStatusState then refuses the batch.
                var selectedComponent = cl.First();
                var applicationTypeKey = ((ILicenseApplication) selectedComponent).LicenseType.LicenseTypeKey;

                var sameLicenseType = cl.All(x => ((ILicenseApplication) x).LicenseType.LicenseTypeKey == applicationTypeKey);

                var enumerableId = cl.Select(x => ((ILicenseApplication)x).LicenseKey);
                ArrayList al = new ArrayList(enumerableId.ToList());
                result += ChangeStatusState(al, sameLicenseType, applicationTypeKey);
            }

            return result;
        }

		public Result OnChangeStatusState()
		{
			Result result = Result.Success;
			int applicationTypeKey = 0;
			bool bSameType = true;
			ArrayList rtnSelected = new ArrayList();

			// GetSelectedApplications sets bSameType and returns a type key of 0 when the rows
			// differ in type.
			rtnSelected = GetSelectedApplications( out bSameType, out applicationTypeKey);
			result += ChangeStatusState(rtnSelected, bSameType, applicationTypeKey);

			return result;
		}


		public Result ChangeStatusState(ArrayList oSelectedAp, bool bSameType, int nAPTypeKey)
		{
			int nSelectedKey = 0;
			Result result = Result.Success;

			// A bulk change needs more than one license and a single shared license type.
			if (oSelectedAp.Count > 1 && bSameType != false)
			{
				bool allAccessible = CheckApTypeAccess(oSelectedAp, "Action Menu/Change Appl Status and State", 
														"Action Menu/Change Appl Status and State", "Change Application Status/Milestone");
				if (allAccessible)
				{
					result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeStatusStateApplet",
												new EventDelegate(this.OnCallLicenseStatus), new object[] { oSelectedAp, bSameType, nAPTypeKey}
												);
				}
			}//more than 1
			else
			{                
				// For several licenses of mixed types, a Stop result is returned and the same
				// message is shown.
				if(oSelectedAp.Count >1)
				{
					string message = "Milestone and License Status cannot be changed for selected licenses with different license types";
					result = new Result(this, 470238379622941, ResultSeverity.Stop, message);
					OpenMessageBox(message);
				}
				else if (oSelectedAp.Count == 1)
				{
					nSelectedKey = (Int32)oSelectedAp[0];
					if (nSelectedKey > 0)
					{
						ILicenseApplication comp = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, this.CurrentUser);
						if (comp != null)
						{
							comp.LicenseKey = nSelectedKey;
							comp.LoadByKey();
							bool ok = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + comp.LicenseType.LicenseType + "/License/View License/Action Menu/Change Appl Status and State",
												"CDR/Business License/Status Codes/License/View License/Action Menu/Change Appl Status and State/Status/" + comp.BusinessLicenseStatus.Code);
							if (ok)
							{
								result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseChangeStatusStateApplet",
															new EventDelegate(this.OnCallLicenseStatus), new object[] { nSelectedKey });
							}
							else
							{
								OpenMessageBox("User has insufficent access to Change License Status/Milestone.");
							}
						}				
					}
				}			
			}

			return result;
		}

		public void OnCreateInspection()
		{
			string licenseNumber = null;;
			
			licenseNumber = GetLicenseNumber();
			if(licenseNumber != null)
			{
				this.CallChildApplet("Welririx.CDR.BusinessLicense.CreateLicenseInspectionApplet", 
										new EventDelegate(this.OnCallLicenseStatus), new object[] { licenseNumber }
										);						
			}

		}		
		
		public Welririx.Core.Result OnDeleteConfirmCancel()
		{
			// Cancelling only closes the view. DeletedKey stays in state until the next delete or
			// cleanup.
			return this.CloseView(false);
		}

		public Welririx.Core.Result OnDeleteConfirmOK()
		{
			// The name "DeleteLicense" is passed to CloseModalView when the user confirms.
			return CloseModalView("DeleteLicense");
		}

        public Welririx.Core.Result DeleteLicense()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            try
            {
                // Reads the key OnDeleteLicense saved. Exceptions, such as a missing state value,
                // are shown in an error box instead of being thrown.
                Int32 nSelectedKey = (Int32)GetStateValue("DeletedKey");
                if (nSelectedKey > 1)
                {
                    result = DoLicenseDelete(nSelectedKey);
                }
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

		public Welririx.Core.Result OnCallLicenseStatus(params object[] keys)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			if (keys != null)
			{							
				// A reply with more than two values must carry at least ten. Elements 2 through 9
				// are forwarded to the status applet.
				if(keys.Length > 2)
				{
                    result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationStatusApplet",
                                                     null, new object[] { keys[2], keys[3], keys[4], keys[5], keys[6], keys[7], keys[8], keys[9] }
                                                       );
				}
				else if(keys.Length > 1)
				{
					string temp = "";
					LoadLocalString(ref temp, "UpdateSuccessful", new string[]{});
					OpenMessageBox(temp);
					this.PerformSearch();
				}
			}
			
			return result;
		}

		public Welririx.Core.Result OnSetParent()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			// Reads the grid by the ID fragment "gdSearch" and collects the LicenseKey cell of
			// every selected row.
			GridState grid = (GridState)GetControlValueContaining("gdSearch");
						
			if (grid != null)
			{
				if (grid.SelectedRows.Count > 0)
				{
					System.Collections.ArrayList licenseIDList = new System.Collections.ArrayList();
					foreach (GridState.GridRow row in grid.SelectedRows)
					{   
						// Keys of 1 or less are skipped. A key cell that is not numeric makes
						// int.Parse throw.
						if (int.Parse(row.Cells["LicenseApplication.LicenseKey"].Value.ToString()) > 1)
						{
							licenseIDList.Add(int.Parse(row.Cells["LicenseApplication.LicenseKey"].Value.ToString()));
						}
					}
					// The parent relationship applet opens only if at least one valid key remains.
					// No callback is registered.
					if (licenseIDList.Count > 0)
						result =  this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseGroupParentRelationshipApplet", null, new object[] { licenseIDList });					
				}
				else 
				{
					OpenSelectGridEntryMessageBox();
				}
			}
			
			return result;
		}

		public Welririx.Core.Result OnMileStonePopup()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			object[] o = new object[2];
			o[0] = true;
			ILicenseType lt = (ILicenseType)NewComponent("Welririx.CDR.BusinessLicense.LicenseType");
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;
			// Reads the application type from a fixed, fully prefixed control ID, not from a
			// suffix match.
			string s = (string)GetControlValue("_ctl0_SearchEdit_ebApplType");

			if (lt != null)
			{
                // The license type is loaded by name, and its key goes to the popup as o[1]. If
                // the component cannot be created, o[1] stays null.
                if (lt.IsLoaded == false)
				{
					lt.LicenseType = s;
                    lt.Load();
				} 
				o[1] = lt.LicenseTypeKey;
			}
			result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseProcessStatePopupApplet",
				new EventDelegate(MileStonePopupClosed), o);
			return result;
		}

		public Welririx.Core.Result MileStonePopupClosed(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			if ((info != null) && (info.Length > 0) && (info[0] is GridState)
				&& VContext.Session[this.SessionPopupSource] != null)
			{
				String SessionPopupSource = (String)VContext.Session[this.SessionPopupSource];
				VContext.Session.Remove(this.SessionPopupSource);
				GridState grid = info[0] as GridState;
				if (grid != null)
				{
					if (grid.SelectedKey != null)
					{
						// The picked row's SelectedKey is written as text into the stored source
						// control, and that result is returned at once.
						return SetControlValue(SessionPopupSource, Converter.CastToString(grid.SelectedKey));
					}
				}
			}
			return result;
		}

		public Welririx.Core.Result OnApplicationStatusPopupClose(params object[] info)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			if ((info != null) && (info.Length > 0) && (info[0] is GridState)
				&& VContext.Session[this.SessionPopupSource] != null)
			{
				String SessionPopupSource = (String)VContext.Session[this.SessionPopupSource].ToString();
				VContext.Session.Remove(this.SessionPopupSource);		
				GridState grid = info[0] as GridState; 	
				if (grid.SelectedRows.Count > 0)
				{
					// Only the first selected row is read. The first cell bound to either status
					// code path fills the control, and the loop then stops.
					foreach (GridState.GridCell cell in grid.SelectedRows[0].Cells)
					{
						if (cell.Column.ID != null)
						{
							if( cell.Column.Bind.CompareTo("StatusCode.Code") == 0 
								|| cell.Column.Bind.CompareTo("StatusCodeLink.StatusCode.Code") == 0)
							{
								result = SetControlValue(SessionPopupSource, cell.Value.ToString());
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

			string licenseType = (GetControlValueContaining("ebApplType") ?? "").ToString();
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;
			// A blank value or a single space counts as no license type. The generic status code
			// search over all codes is then opened instead of the type-specific popup.
			if (licenseType.Length > 0 && licenseType.CompareTo(" ") != 0)
			{
				result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseStatusCodeAppPopupApplet",
											new EventDelegate(OnApplicationStatusPopupClose),
											new object[] { true, licenseType, true});
			}
			else
			{
				result = this.SystemPopupSearch("Welririx.CDR.BusinessLicense.StatusCode",
											"StatusCode.Code",
											new EventDelegate(OnApplicationStatusPopupClose));			
			}
			return result;

		}

        private Welririx.Core.Result DoLicenseDelete(int nSelectedKey)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            ILicenseApplication comp = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, this.CurrentUser);

            if (comp != null)
            {
                comp.LicenseKey = nSelectedKey;
                // The license is loaded first, so its number is known for the messages that
                // follow, even if deletion fails.
                result = comp.LoadByKey();
                if (result.IsSuccess)
                {
                    string licenseNumber = comp.LicenseNumber;
                    result = comp.DeleteBusinessLicense();
                    if (result.IsSuccess)
                    {
                        string temp = null;
                        // Fees are loaded for the license's application. Their count only decides
                        // which message is shown, and the search refreshes in both cases.
                        IFeeCollection oFees = (IFeeCollection)ServerApplication.NewComponent("Welririx.CDR.FeeCollection", null, this.CurrentUser);
                        oFees.Application = comp.Application.ApplicationKey;
                        result = ((IReadOnlyComponent)oFees).Load();
                        if (oFees.Count >= 1)
                        {
                            // The license has been successfully marked as 'Deleted'. 
                            result += LoadLocalString(ref temp, "RecordMarkedAsDeleted");
                            OpenMessageBox(temp);
                            this.PerformSearch();
                        }
                        else
                        {
                            // The license has been successfully deleted.
                            result += LoadLocalString(ref temp, "ApplicationDeleted");
                            OpenMessageBox(temp);
                            this.PerformSearch();
                        }
                    }
                    else
					{
						// Failure code 6012 is turned into a readable message, and the result is
						// reset to Success. Any other failure is returned as it is, with no
						// message.
						if (result.Code == 6012L)
						{
							string temp = null;

							// The selected license record cannot be deleted.
							result += LoadLocalString(ref temp, "CannotDeleteLIC");
							if (temp != null && temp.Length > 0)
							{
								// The localized text is formatted with the license number, so a
								// "{0}" in it becomes, for example, "BL-100". The error
								// description is appended after two HTML line breaks.
								temp = string.Format(temp, licenseNumber);
					
								System.Text.StringBuilder message = new System.Text.StringBuilder();
								message.Append(temp);
								message.Append("<br><br>Error Message:"+result.Description);
								OpenMessageBox(message.ToString());
								result = Result.Success;
							}
						}
					}
                }
            }

            return result;
        }

		private int GetLicenseKey()
		{
			int nselectedKey = 0;
			String sKey = "";
			int keyCount = 0;
			
			// Uses the first control value whose ID ends with "gdSearch" as the result grid.
			foreach (DictionaryEntry entry in VContext.ControlValues)
			{
				if(entry.Key.ToString().EndsWith("gdSearch"))
				{
					sKey = entry.Key.ToString();
					break;
				}
			}

			if (sKey != null)
			{
				GridState grid = GetControlValue(sKey) as GridState;
				if (grid != null)
				{
					if (grid.SelectedRows.Count > 0)
					{
						foreach( GridState.GridRow row in grid.SelectedRows )
						{   
							foreach (GridState.GridCell cell in row.Cells)
							{
								if (cell.Column.ID != null)
								{
									// Each selected row adds one to keyCount when it has a
									// LicenseKey cell. Only the key of the last such row is kept.
									if( cell.Column.Bind.CompareTo("LicenseApplication.LicenseKey") == 0)
									{
										nselectedKey = Int32.Parse(cell.Value.ToString());
										keyCount++;
										break;
									}
								}
							}
						}
					}
					else 
					{
						OpenSelectGridEntryMessageBox();
					}
				}
			}
			// check for multiple selection
			if( keyCount > 1 )
			{
				String message = "";
				message = LoadLocalString("MultipleSelectWarning");
				OpenMessageBox(message);
				nselectedKey = 0;
			}
			
			return nselectedKey;
		}

		private string GetLicenseNumber()
		{
            string strReturn = null;
			int keyCount = 0;
			String sKey = "";

			foreach (DictionaryEntry entry in VContext.ControlValues)
			{
                if (entry.Key.ToString().EndsWith("gdSearch"))
				{
					sKey = entry.Key.ToString();
					break;
				}
			}

			if (sKey != null)
			{
				GridState grid = GetControlValue(sKey) as GridState;
				if (grid != null)
				{
                   	if (grid.SelectedRows.Count > 0)
					{
						foreach( GridState.GridRow row in grid.SelectedRows )
						{   
							foreach (GridState.GridCell cell in row.Cells)
							{
								if (cell.Column.ID != null)
								{
                                    // Same row walk as GetLicenseKey, but collecting the
                                    // LicenseNumber cell. Callers treat the null returned here as
                                    // "do nothing".
                                    if (cell.Column.Bind.CompareTo("LicenseApplication.LicenseNumber") == 0)
									{
										strReturn = cell.Value.ToString();
										keyCount++;
										break;
									}
								}
							}
						}
					}
					else 
					{
						OpenSelectGridEntryMessageBox();
					}
				}
				
				// check for multiple selection
				if( keyCount > 1 )
				{
					String message = "";
					message = LoadLocalString("MultipleSelectWarning");
					OpenMessageBox(message);
                    strReturn = null;
				}
			}

			return strReturn;
		}

		private ArrayList GetSelectedApplications(out bool bSameType, out int nAPTypeKey)
		{
			ArrayList rtnSelectedKeys = new ArrayList();
			String sKey = "";
			bSameType = true;
			nAPTypeKey = 0;

			foreach (DictionaryEntry entry in VContext.ControlValues)
			{
				if(entry.Key.ToString().EndsWith("gdSearch"))
				{
					sKey = entry.Key.ToString();
					break;
				}
			}

			if (sKey != null)
			{
				GridState grid = GetControlValue(sKey) as GridState;
				if (grid != null)
				{
					if (grid.SelectedRows.Count > 0)
					{
						int aptype1 = 0;
						int aptype2 = 0;
						rtnSelectedKeys = new ArrayList(grid.SelectedRows.Count);
						foreach( GridState.GridRow row in grid.SelectedRows )
						{   					
							// Each row is compared with the previous row's type. For types 4, 4,
							// 9: row 1 has nothing to compare, row 2 matches, and row 3 differs,
							// so bSameType becomes false.
							aptype1 = aptype2;
							foreach (GridState.GridCell cell in row.Cells)
							{
								if (cell.Column.ID != null)
								{
									if( cell.Column.Bind.CompareTo("LicenseApplication.LicenseKey") == 0)
									{
										rtnSelectedKeys.Add(int.Parse(cell.Value.ToString()));
									}
									else if( cell.Column.Bind.CompareTo("LicenseApplication.LicenseType.LicenseTypeKey") == 0)
									{
										aptype2 = int.Parse(cell.Value.ToString());
										nAPTypeKey = aptype2;
										// Types of 1 or less in the previous row skip the
										// comparison. Since any two differing types make some pair
										// of neighbouring rows differ, checking neighbours is
										// enough.
										if (aptype1 > 1 && aptype2 != aptype1)
										{
											bSameType = false;
										}
									}
								}
							}
						}
					}
					else 
					{
						OpenSelectGridEntryMessageBox();
					}
				}
			}

			// For mixed types, 0 is returned as the type key, so no single type is handed on.
			if (!bSameType)
				nAPTypeKey = 0;

			return rtnSelectedKeys;
		}
		
		private bool CheckApTypeAccess(ArrayList oSelectedAp, string typeMenuItem, string statusMenuItem, string msg)
		{
			int nSelectedKey = 0;
			string lNum = "";
			bool allAccessible = true;
            // One component is reused for every key. Clear runs before each load, so no values
            // from the previous license remain.
            ILicenseApplication comp = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, this.CurrentUser);

			if (comp != null)
			{
				for (int i = 0; i < oSelectedAp.Count; i++)
				{
					nSelectedKey = (Int32)oSelectedAp[i];
					comp.Clear();
					comp.LicenseKey = nSelectedKey;
					comp.LoadByKey();
					bool ok = CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + comp.LicenseType.LicenseType + "/License/View License/" + typeMenuItem,
										"CDR/Business License/Status Codes/License/View License/" + statusMenuItem + "/Status/" + comp.BusinessLicenseStatus.Code);
					// Every failing license is listed, for example "BL-1, BL-7", so one message
					// names them all.
					if (!ok)
					{
						if (lNum.Length > 0)
							lNum = lNum + ", ";
							
						lNum = lNum + comp.LicenseNumber;


					}
				}

				// If even one license fails, the whole batch is refused. If the component cannot
				// be created, no check runs and true is returned.
				if (lNum.Length > 0)
				{
					allAccessible = false;
					OpenMessageBox("User has insufficent access to " + msg +" for Applications " + lNum);
				}
			}
			return allAccessible;
		}		

		private void OpenSelectGridEntryMessageBox()
		{
			String temp = "";
			// Shows the localized "GridEntryMustBeSelected" message. The grid helpers above call
			// this when no row is selected.
			temp = LoadLocalString("GridEntryMustBeSelected");
			OpenMessageBox(temp);
		}
    }
}
