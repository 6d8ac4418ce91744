/*
 * Backs the applet that starts a business license application, with the license itself held in
 * CompList under "LicenseApplication". Most properties are typed wrappers over
 * GetStateValue/SaveStateValue keys, so settings and flags persist per applet instance. Continue
 * branches on VContext.SourceID to take a key back from an address or contact child applet. It
 * then resumes whatever action ValidationType names. SetInitialTabPage reads the TemplateSetup
 * component to choose the first tab and fires rule events for the other tabs.
 * InitLoadDisplayAfterSave fills the title, status and group-add labels after a save, using access
 * ids built from the license type and status code.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Collections;

	using System.Data;
	using System.Text.RegularExpressions;
	using System.Xml;
	using System.Linq;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Renderer;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Search;
	using Welririx.Core.Utils;
	using Welririx.Util.Control;
	using Welririx.Common.Constants;
	using Welririx.Core.Queries;
	using Welririx.CDR;
	using Welririx.Addresses;
	using Welririx.Addresses.AddressUtil;
	using Welririx.Common.Configuration;
	using SReference = System.Web.UI.WebControls.WebControl;
	using Label = Welririx.UI.Web.Controls.Label;
	using Button = Welririx.UI.Web.Controls.Button;

	/// <summary>
	/// The VisualApplet for starting a business license application
	/// </summary>
	public partial class BusinessLicenseApplet:CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		/// <summary>
		/// Control and grid column ids for the responsible account holder checkbox, matched by id.
		/// </summary>
		private const string RespAcctHolderCBCtrlId		= "cbRespAccountHolder";
		private const string RespAcctHolderGridColumnId = "ColRespAccountHolder";
		private const string CommentsTitle = "Comments";

		private const string ParentCastErrorMsg			= "Could not cast to Parent Component";
		private const string DetailCastErrorMsg			= "Could not cast to Detail Component";
		private const string AgencyCreateErrorMsg		= "Could not create Agency Component";
		private const string DetailCreateErrorMsg		= "Could not create Detail Component";
		private const string DetailCollectionCreateErrorMsg = "Could not create Detail Collection";

		private const string DATAMINERFLAG = "DM_FLAG";

		/// <summary>
		/// Ids under which components are registered in CompList or values kept in state.
		/// m_APTRADEAPL and m_APTRADEAPL2 hold the same string, so both address the same entry.
		/// </summary>
		private const string m_TEMPPRIMARY = "TempPrimary";//pkey
		private const string m_TEMPLATESETUP = "TemplateSetup";
		private const string m_CDRLICENSE = "LicenseApplication";
		private const string m_COMPID_PRIMARY = "Licensee";
		private const string m_COMPID_TEMPAPPLICANTS = "TempApplicants";//pkey
		private const string m_APTRADEAPL = "Applicant";
		private const string m_APTRADEAPL2 = "Applicant";
		private const string m_LicenseContact = "LicenseContact";
		private const string m_EndorsementColl = "EndorsementCollection";
		private const string m_Endorsement = "Endorsement";
		private const string m_PAGENAV = "PageNav";
		private const string m_Asset = "Asset Management";
		private const string m_BULKADDGRIDFLAG = "BulkAddGridFlag";//pkey
		private const string m_LINKEDAPPS = "LicenseApplications";
		private const string m_CurrentTab = "CurrentTabSelect";
		private const string m_ValidationInProgress = "ValidationInProgress";
		private const string m_PrimaryFromEntry = "PrimaryFromEntry";
		private const string m_ValidationErrorList = "ValidationErrorList";
		private const string m_LicenseTypeChange = "LicenseTypeChange";
		private const string m_FinishTypeChangeTab = "FinishTypeChangeTab";

		//Primary License
		protected ILicenseApplication License
		{
			// The getter reads the component registered under m_CDRLICENSE, which is the same id
			// that Continue and the other methods pass to GetByID. The setter registers the given
			// value under that id.
			get{return CompList.GetById<ILicenseApplication>(m_CDRLICENSE);}
			set{CompList.Add(value, m_CDRLICENSE);}
		}

		// IsDetailTabClicked
		protected bool IsDetailTabClicked
		{
			get
			{
                // The state value is null until first saved, and unboxing null to bool would
                // throw, so an unset value reads as false.
                if (GetStateValue("IsDetailTabClicked")==null)
                    return false;

                return (bool)GetStateValue("IsDetailTabClicked");
			}
			set {SaveStateValue("IsDetailTabClicked", value);}
		}

		// Type of Validation
		protected string ValidationType
		{
			// Read by the switch in Continue. An unset value comes back as null and matches no
			// case there, so no pending action runs.
			get {return (string)GetStateValue("ValidateType");}
			set {SaveStateValue("ValidateType", value);}
		}

		// Session Focuspopup Source
		protected string SessionPopupSource
		{
			// Built from the instance id, so an instance "A1" gets the key "A1_SOURCE" and each
			// applet instance has its own key.
			get {return VContext.InstanceId + "_SOURCE";}
		}

		// SiteTap QM Decorator
		protected string SiteTabDecorator
		{
			get {return (string)GetStateValue("SiteTabDecorator");}
			set {SaveStateValue("SiteTabDecorator", value);}
		}

		// Contap QM Decorator
		protected string ContactTabDecorator
		{
			get {return (string)GetStateValue("ContactTabDecorator");}
			set {SaveStateValue("ContactTabDecorator", value);}
		}

		// Template settings for PrimarySite Editbox
		protected bool PrimarySiteRequired
		{
			// Same pattern as the template flags that follow: a missing state value reads as
			// false, and the bool is only unboxed when present.
			get {return GetStateValue("PrimarySiteRequired") != null && (bool)GetStateValue("PrimarySiteRequired");}
			set {SaveStateValue("PrimarySiteRequired", value);}
		}

		// Template settings for PrimarySite Editbox
		protected bool PrimarySiteNoShow
		{
			get {return GetStateValue("PrimarySiteNoShow") != null && (bool)GetStateValue("PrimarySiteNoShow");}
			set {SaveStateValue("PrimarySiteNoShow", value);}
		}

		// Template settings for Associated Sites Grid
		protected bool AssocSitesRequired
		{
			get {return GetStateValue("AssocSitesRequired") != null && (bool)GetStateValue("AssocSitesRequired");}
			set {SaveStateValue("AssocSitesRequired", value);}
		}

		// Template settings for Associated Sites Grid
		protected bool AssocSitesDisplayOnly
		{
			get {return GetStateValue("AssocSitesDisplayOnly") != null && (bool)GetStateValue("AssocSitesDisplayOnly");}
			set {SaveStateValue("AssocSitesDisplayOnly", value);}
		}


		// Template settings for Endorsement
		protected bool EndorsementRequired
		{
			get
			{
                if (GetStateValue("EndorsementRequired") == null)
                    return false;

                return (bool)GetStateValue("EndorsementRequired");
			}
			set {SaveStateValue("EndorsementRequired", value);}
		}
        
		// Template settings for LicenseCategory Editbox
		protected bool LicenseCategoryRequired
		{
			get {return GetStateValue("LicenseCategoryRequired") != null && (bool)GetStateValue("LicenseCategoryRequired");}
			set {SaveStateValue("LicenseCategoryRequired", value);}
		}

		// Template settings for LicenseCategory Editbox
		protected bool LicenseCategoryDisplayOnly
		{
			get {return GetStateValue("LicenseCategoryDisplayOnly") != null && (bool)GetStateValue("LicenseCategoryDisplayOnly");}
			set {SaveStateValue("LicenseCategoryDisplayOnly", value);}
		}

		// Template settings for LicenseCategory Editbox
		protected bool LicenseCategoryNoShow
		{
			get {return GetStateValue("LicenseCategoryNoShow") != null && (bool)GetStateValue("LicenseCategoryNoShow");}
			set {SaveStateValue("LicenseCategoryNoShow", value);}
		}

		// Template settings for Type of Business Editbox
		protected bool TypeOfBusinessRequired
		{
			get {return GetStateValue("TypeOfBusinessRequired") != null && (bool)GetStateValue("TypeOfBusinessRequired");}
			set {SaveStateValue("TypeOfBusinessRequired", value);}
		}

		// Template settings for Type of Business Editbox
		protected bool TypeOfBusinessDisplayOnly
		{
			get {return GetStateValue("TypeOfBusinessDisplayOnly") != null && (bool)GetStateValue("TypeOfBusinessDisplayOnly");}
			set {SaveStateValue("TypeOfBusinessDisplayOnly", value);}
		}

		// Template settings for Type of Business Editbox
		protected bool TypeOfBussinessRequired
		{
			// Uses its own state key "TypeOfBussinessRequired", separate from
			// TypeOfBusinessRequired, so setting one leaves the other unchanged.
			get {return GetStateValue("TypeOfBussinessRequired") != null && (bool)GetStateValue("TypeOfBussinessRequired");}
			set {SaveStateValue("TypeOfBussinessRequired", value);}
		}

		// Template settings for Type of Business Editbox
		protected bool TypeOfBusinessNoShow
		{
			get {return GetStateValue("TypeOfBusinessNoShow") != null && (bool)GetStateValue("TypeOfBusinessNoShow");}
			set {SaveStateValue("TypeOfBusinessNoShow", value);}
		}

		// Template settings for Business Name Editbox
		protected bool BusinessNameRequired
		{
			get {return GetStateValue("BusinessNameRequired") != null && (bool)GetStateValue("BusinessNameRequired");}
			set {SaveStateValue("BusinessNameRequired", value);}
		}

		// Template settings for Business Name Editbox
		protected bool BusinessNameDisplayOnly
		{
			get {return GetStateValue("BusinessNameDisplayOnly") != null && (bool)GetStateValue("BusinessNameDisplayOnly");}
			set {SaveStateValue("BusinessNameDisplayOnly", value);}
		}

		// Template settings for Business Name Editbox
		protected bool BusinessNameNoShow
		{
			get {return GetStateValue("BusinessNameNoShow") != null && (bool)GetStateValue("BusinessNameNoShow");}
			set {SaveStateValue("BusinessNameNoShow", value);}
		}

		// Template settings for DBA Name Editbox
		protected bool DBANameRequired
		{
			get {return GetStateValue("DBANameRequired") != null && (bool)GetStateValue("DBANameRequired");}
			set {SaveStateValue("DBANameRequired", value);}
		}

		// Template settings for DBA Name Editbox
		protected bool DBANameDisplayOnly
		{
			get {return GetStateValue("DBANameDisplayOnly") != null && (bool)GetStateValue("DBANameDisplayOnly");}
			set {SaveStateValue("DBANameDisplayOnly", value);}
		}

		// Template settings for DBA Name Editbox
		protected bool DBANameNoShow
		{
			get {return GetStateValue("DBANameNoShow") != null && (bool)GetStateValue("DBANameNoShow");}
			set {SaveStateValue("DBANameNoShow", value);}
		}

		// Template settings for Priority Editbox
		protected bool PriorityRequired
		{
			get {return GetStateValue("PriorityRequired") != null && (bool)GetStateValue("PriorityRequired");}
			set {SaveStateValue("PriorityRequired", value);}
		}

		// Template settings for Priority Editbox
		protected bool PriorityDisplayOnly
		{
			get {return GetStateValue("PriorityDisplayOnly") != null && (bool)GetStateValue("PriorityDisplayOnly");}
			set {SaveStateValue("PriorityDisplayOnly", value);}
		}

		// Template settings for Priority Editbox
		protected bool PriorityNoShow
		{
			get {return GetStateValue("PriorityNoShow") != null && (bool)GetStateValue("PriorityNoShow");}
			set {SaveStateValue("PriorityNoShow", value);}
		}

		// Template settings for APTypeKey Editbox
		protected int APTypeKey
		{
            // Falls back to 1 when no license type key has been saved yet. The state key is
            // "LicenseTypeKey", not the property name.
            get { return GetStateValue("LicenseTypeKey") != null ? (int)GetStateValue("LicenseTypeKey") : 1; }

			set {SaveStateValue("LicenseTypeKey", value);}
		}

		// Template settings for #PrimaryLicense# Editbox
		protected string APTypeEditBox
		{
			// Stored under the key "ebLicenseType".
			get {return (string)GetStateValue("ebLicenseType");}
			set {SaveStateValue("ebLicenseType", value);}
		}

		// Template settings for LicenseContact
		protected bool LicenseContactAvailable
		{
			get {return GetStateValue("LicenseContactAvailable") != null && (bool)GetStateValue("LicenseContactAvailable");}
			set {SaveStateValue("LicenseContactAvailable", value);}
		}

		// Template settings for Additional Applicants
		protected bool AdditionalApplicantsRequired
		{
			get {return GetStateValue("AdditionalApplicantsRequired") != null && (bool)GetStateValue("AdditionalApplicantsRequired");}
			set {SaveStateValue("AdditionalApplicantsRequired", value);}
		}

		// Select New Tab QM
		protected string NextTab
		{
			get {return (string)GetStateValue("NextTab");}
			set {SaveStateValue("NextTab", value);}
		}

		//Group add flag
		private bool BulkAddGridFlag
		{
			// Unlike the flags above there is no null check, so this must be saved before it is
			// first read, or unboxing null throws.
			get {return (bool)GetStateValue(m_BULKADDGRIDFLAG);}
			set {SaveStateValue(m_BULKADDGRIDFLAG, value);}
		}

		// groupAdd flag
		protected bool GroupAddPending
		{
			// Same precondition as BulkAddGridFlag: it must be saved before the first read.
			get {return (bool)GetStateValue("groupAddPending");}
			set {SaveStateValue("groupAddPending", value);}
		}

		//PrimaryFromEntry
		protected bool PrimaryFromEntry
		{
			// Defaults to true when never set, the opposite of the other flags.
			get {return GetStateValue(m_PrimaryFromEntry) == null || (bool)GetStateValue(m_PrimaryFromEntry);}
			set {SaveStateValue(m_PrimaryFromEntry, value);}
		}

		//Validation in Progress
		protected bool ValidationInProgress
		{
			get 
            {
                if (GetStateValue(m_ValidationInProgress)==null)
                    return false;

                return (bool)GetStateValue(m_ValidationInProgress);
			}
			set {SaveStateValue(m_ValidationInProgress, value);}
		}

		//Primary Site Key
		protected string PrimarySiteKey
		{
			get {return (string)GetStateValue("PrimarySiteKey");}
			set {SaveStateValue("PrimarySiteKey", value);}
		}

		//Latest Site Added Key
		protected string LastSiteKey
		{
			get {return (string)GetStateValue("LastSiteKey");}
			set {SaveStateValue("LastSiteKey", value);}
		}

		protected bool HasAsset
		{
			get
			{
				// Computed lazily. The first read loads the template and caches the answer in
				// state, and later reads, or a value assigned through the setter, skip the load.
				if (GetStateValue("HasAsset") == null)
				{
					Result result = Result.Success;

					// Initialize the Constraint value for Asset enabled
					ITemplateSetup oTemplateSetup = NewComponent<ITemplateSetup>();
					oTemplateSetup.CDRProductFamily = CDRProductFamily.LIC;
					// Loads the template setup for the LIC product family. Asset support then
					// needs both the template's ShowAsset and the purchased server license named
					// by m_Asset, "Asset Management".
					oTemplateSetup.LoadByKey();

					// set the constraint value
					bool hasAsset = oTemplateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);

					// Keep the result in state
					SaveStateValue("HasAsset", hasAsset);

					return hasAsset;
				}
				else
					return (bool)GetStateValue("HasAsset");
			}
			set
			{
				SaveStateValue("HasAsset", value);
			}
		}

		// IsPopup
		protected bool IsPopup
		{
			// An unset value reads as false.
			get {return GetStateValue("IsPopup") != null && (bool)GetStateValue("IsPopup");}
			set {SaveStateValue("IsPopup", value);}
		}

		//DMF
		public object[] Param
		{
			// Returns null until set. Continue casts this to object[] for the "ChangeAssocProp"
			// action.
			get {return GetStateValue("Param") != null ? (object[])GetStateValue("Param") : null;}
			set {SaveStateValue("Param", value);}
		}

		#region private functions
		/// <summary>
		/// Walks ChildDelegates for the first delegate whose Moniker equals sMoniker, and reads its
		/// "PrimaryKey" property. The output is 0 when there is no such delegate or its property is
		/// null. The returned Result is always Success, so callers learn of a miss only through the
		/// 0 key.
		/// </summary>
		Result GetPrimaryKey(string sMoniker, out int nPrimaryKey)
		{
			int nResult = 0;
			Result result = Result.Success;
			if (ChildDelegates.Count > 0 )
			{
				foreach (VisualDelegate visDelegate in ChildDelegates)
				{
					if (visDelegate!=null)
					{
						// String.CompareTo returns 0 for equal strings under the current culture's
						// comparison.
						if (0 == visDelegate.Moniker.CompareTo(sMoniker))
						{
							object nPrimaryKeyTemp=GetDelegateProperty(visDelegate,"PrimaryKey");
							if (nPrimaryKeyTemp == null)
								break;
							else
							{
								// The delegate property must be a boxed int for this cast to
								// succeed.
								nResult = (int) nPrimaryKeyTemp;
								break;
							}
						}
					}
				}
			}

			nPrimaryKey = nResult;
			return result;
		}
		#endregion private functions

		#region Member Functions
        /// <summary>
        /// First absorbs the result of a closed child applet, chosen by a substring match on
        /// VContext.SourceID: an address applet supplies a key for the license address, and a
        /// contact applet sets the primary applicant. It then replays the action recorded in
        /// ValidationType. Results from later steps are combined into the first one with +=.
        /// </summary>
        public Result Continue()
        {
            Result result = Result.Success;

            if (VContext.SourceID.Contains("Welririx.Property.AddressFullApplet"))
            {
                // The initial 1 never survives, because the out parameter always overwrites it,
                // with 0 when no matching delegate exists.
                int nPrimaryKey = 1;

                result = GetPrimaryKey("Welririx.Property.AddressFullApplet", out nPrimaryKey);

                ILicenseApplication oLicense;

                oLicense = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
                // The address key is only stored when the license component exists, but
                // OnAddressPopupClosed runs either way with the same key.
                if (oLicense != null)
                    oLicense.Address.AddressKey = nPrimaryKey;

                result += OnAddressPopupClosed(nPrimaryKey);
            }
            else if (VContext.SourceID.Contains("Welririx.Resources.ContactControlApplet"))
            {
                // After the primary applicant is set, MakeKey runs, and its result is not
                // captured.
                result = SetPrimaryApplicant();
                MakeKey();
            }

            // "TypeChange" deliberately does nothing, and a null or unrecognised value also falls
            // through with no action.
            switch (ValidationType)
            {
                case "TypeChange":
                    break;
                case "Save":
                    result += CallEventProc(VContext, "OnSaveClick", null, null);
                    break;
                case "Tab":
                    // Moves the "tpApplInfo" pane to the tab saved earlier in NextTab.
                    result += SetCurrentTab("tpApplInfo", NextTab);
                    break;
                case "AddAssocProp":
                    result += OnAssocPropAdd();
                    break;
                case "ChangeAssocProp":
                    // Param must hold an object[] here. A null Param is passed on as null.
                    result += OnAssocPropChange((object[])(Param));
                    break;
            }

            return result;
        }

        /// <summary>
        /// Runs only when a LicenseContact component exists. It finds the first child delegate
        /// matching both the contact applet moniker and the bind path
        /// "LicenseContact.Contact.ContactKey", and calls its OnValidate. Returns Success untouched
        /// when nothing matches.
        /// </summary>
        private Result CallContactOnClose()
        {
            string sMoniker = "";
            string sBind = "";

            Result result = Result.Success;

            ILicenseContact oLicenseContact = (ILicenseContact)CompList.GetByID(m_LicenseContact);
            if (oLicenseContact != null)
            {
                sMoniker = "Welririx.Resources.ContactControlApplet";
                sBind = "LicenseContact.Contact.ContactKey";

                if (ChildDelegates.Count > 0)
                {
                    foreach (VisualDelegate visDelegate in ChildDelegates)
                    {
                        if (visDelegate != null)
                        {
                            if (0 == visDelegate.Moniker.CompareTo(sMoniker) && 0 == visDelegate.Bind.CompareTo(sBind))
                            {
                                result = CallChildApplet(visDelegate, "OnValidate");

                                // Only a successful result with Information severity copies the
                                // delegate's PrimaryKey into the component property named by its
                                // non-empty bind path. Other outcomes are returned without writing
                                // the key.
                                if (result.IsSuccess && result.Severity == ResultSeverity.Information
                                    && visDelegate.Bind != null && visDelegate.Bind.Length > 0)
                                {
                                    SetComponentProperty(visDelegate.Bind, GetDelegateProperty(visDelegate, "PrimaryKey"));
                                }
                                break;

                            }
                        }
                    }
                }
            }

            return result;
        }

		/// <summary>
		/// True as soon as one endorsement type of the license's type is effective. An empty
		/// collection gives false.
		/// </summary>
		private bool HasEndorsements(ILicenseApplication oLicense)
		{
			bool hasEndorsement = false;

			foreach (IEndorsementType oEndorsementType in oLicense.LicenseType.EndorsementTypes)
			{
				if (oEndorsementType.IsEffective)
				{
					hasEndorsement = true;
					break;
				}
			}

			return hasEndorsement;
		}

		private bool HasStartDetails(ILicenseApplication oLicense)
		{
			bool hasStartDetails = false;

			//Load All ApplicationTypes not only the AddressRelated
			if (oLicense.LicenseType.LicenseType.Length > 0)
			{
				foreach (ILicenseDetailType oLicenseDetailType in oLicense.LicenseType.LicenseDetailTypes)
				{
					// A detail type qualifies when it is shown in start application and its add-on
					// state is either the initial process state or has a blank code, so blank
					// counts the same as initial.
					if (oLicenseDetailType.IsShownInStartApplication && ( oLicenseDetailType.AddOnProcessState.IsInitialProcessState || oLicenseDetailType.AddOnProcessState.Code.Trim() == "" ))
					{
						// Only effective detail types count. The loop stops at the first one that
						// passes all checks.
						if (oLicenseDetailType.IsEffective == true)
						{
							hasStartDetails = true;
							break;
						}
					}
				}
			}

			return hasStartDetails;
		}

		//This helper function selects proper tab to show at the beginning.
		//When selecting tab, the first constraint set for visisbility/enable 
		//(such as OnRule_swpSites) is flushed coming automatically to the 
		//current tab. Therefore the constraints for the first tab happen as Default 
		//Script Constraints.
		private Result SetInitialTabPage(TabPane tp, ILicenseApplication oLicense)
		{
			// Besides choosing a page, this fires rule events for the tabs that are not shown
			// first. Applicants start runs License Information and Sites. License Information
			// start runs Applicants and Sites. Details and Endorsements starts run all three.
			// Sites start runs Applicants and License Information.
			Result result = Result.Success;

			TabPage tabPageSelect = null;

			//Initial setting is Site Tab, this is changed for some templates.
			string sStartTabPage = "tpgApplSites";

			// When no TemplateSetup component is registered, no rule events fire and the Sites tab
			// is selected.
			ITemplateSetup oTemplateSetup = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);

			if (oTemplateSetup != null)
			{
				// Each rule event receives a one-element array naming the tab page id it applies
				// to.
				object[] paramJobDesc = new object[1] {"tpgApplJobDescription"};
				object[] paramApplicants = new object[1] {"tpgApplApplicants"};
				object[] paramSites = new object[1] {"tpgApplSites"};

				switch (oTemplateSetup.StartTab)
				{
					case CDRStartTab.Applicants:
						sStartTabPage = "tpgApplApplicants";

						result += CallEventProc(VContext, "Rule_swpLicenseInformation", null, paramJobDesc);//Event ApplicationInfoConstraints
						ApplyConstraintOnLicenseInformationTab();

						result += CallEventProc(VContext, "Rule_swpSites", null, paramSites);
						ApplyConstraintOnSiteTab();
						break;
					case CDRStartTab.LicenseInformation:
						sStartTabPage = "tpgApplJobDescription";

						result += CallEventProc(VContext, "Rule_swpContacts", null, paramApplicants);//Event ApplicantConstraints
						// Each rule event is followed by the matching ApplyConstraintOn call, so
						// the constraints the event sets are applied to that tab.
						ApplyConstraintOnApplicantTab(false);

						result += CallEventProc(VContext, "Rule_swpSites", null, paramSites);
						ApplyConstraintOnSiteTab();
						break;
					case CDRStartTab.LicenseDetails:
						// Falls back to Sites when the license type has no effective detail types
						// to show at start, so an empty details tab is never opened first.
						if (HasStartDetails(oLicense))
							sStartTabPage = "tpgApplDetails";
						else
							sStartTabPage = "tpgApplSites";

						result += CallEventProc(VContext, "Rule_swpContacts", null, paramApplicants);
						ApplyConstraintOnApplicantTab(false);

						result += CallEventProc(VContext, "Rule_swpLicenseInformation", null, paramJobDesc);//Event ApplicationInfoConstraints
						ApplyConstraintOnLicenseInformationTab();
						
						result += CallEventProc(VContext, "Rule_swpSites", null, paramSites);
						ApplyConstraintOnSiteTab();
						break;
					case CDRStartTab.Endorsements:
						sStartTabPage = "tpgApplEndorsements";

						result += CallEventProc(VContext, "Rule_swpContacts", null, paramApplicants);
						ApplyConstraintOnApplicantTab(false);

						result += CallEventProc(VContext, "Rule_swpLicenseInformation", null, paramJobDesc);//Event ApplicationInfoConstraints
						ApplyConstraintOnLicenseInformationTab();
						
						result += CallEventProc(VContext, "Rule_swpSites", null, paramSites);
						ApplyConstraintOnSiteTab();
						break;
					// Any StartTab value not listed above also lands here.
					case CDRStartTab.Sites:
					default:

						sStartTabPage = "tpgApplSites";

						result += CallEventProc(VContext, "Rule_swpContacts", null, paramApplicants);
						ApplyConstraintOnApplicantTab(false);

						result += CallEventProc(VContext, "Rule_swpLicenseInformation", null, paramJobDesc);//Event ApplicationInfoConstraints
						ApplyConstraintOnLicenseInformationTab();
						break;
				}
			}

			// Pages are matched by ID. If no page has that ID, the pane's current tab is left as
			// it was.
			foreach (TabPage TP in tp.Pages)
			{
				if (TP.ID == sStartTabPage)
				{
					tabPageSelect = TP;
					break;
				}
			}

			if (tabPageSelect != null)
				tp.Current = tabPageSelect;

			return result;
		}

        /// <summary>
        /// After the base load, and only for the "tpApplInfo" pane, adds a command that removes the
        /// "---" option from the decorated ddbApplicantType dropdown.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result result = Result.Success;
            result = base.InitialLoad(id);

            if (id == "tpApplInfo")
            {
                result += this.Page.AddCommand(new CmdRemoveDropDownSelection(this.GetDecoratedName("ddbApplicantType"), "---"));
            }

            return result;
        }

		// Populate Info in the popup labels
		private Result InitLoadDisplayAfterSave()
		{
			Result result = Result.Success;

			// Marks the applet clean, since this runs after the application has been saved.
			IsClean = true;

			ILicenseApplication oLicense = (ILicenseApplication) CompList.GetByID(m_CDRLICENSE);
			if ( oLicense != null )
			{
				TextTemplate oTxtTemplate = (TextTemplate) FindControl("ttGroupAdd");
				if ( oTxtTemplate != null )
				{
					Label oLabel = null;
					
					Result groupaddres;
					// Users without the group-add create access lose the info viewer on the first
					// group-add label.
					int propAccessID = CurrentUser.GetAccessId("CDR/Business License/Application/Group Add/Create Group Applications", out groupaddres);
					oLabel = oTxtTemplate.Labels[0];
					if ((oLabel != null) && (!CurrentUser.HasAccess(propAccessID)))
						oLabel.InfoViewer = null;

					// Unboxes "isGroup" with no null check, so that state value must already be
					// saved.
					if ((bool)GetStateValue("isGroup"))
					{
						int count = 0;
						// htPropKeys maps ApplicationSiteOption to ArrayLists of keys. The pending
						// count sums the Statistical and Mailing lists, so 2 and 3 entries give
						// "(5 location(s) pending...".
						Hashtable htPropKeys = (Hashtable)GetStateValue("htPropKeys");
						if (htPropKeys != null)
							count = ((ArrayList)htPropKeys[ApplicationSiteOption.Statistical]).Count +
								((ArrayList)htPropKeys[ApplicationSiteOption.Mailing]).Count;

						//display label when group add created
						if (count > 0)
						{
							oTxtTemplate.Labels[1].Text = string.Format(
								"({0} location(s) pending. Click Group Add to Create one permit per location)", count.ToString());
						}
					}
				}

				Label oLabelLicenseNumber = null;
				Label oLabelOtherId = null;
				TextTemplate oTtLicense = (TextTemplate) FindControl("ttTitle");
				TextTemplate oTtOtherId = (TextTemplate) FindControl("Texttemplate4");
				TextTemplate oTtApplicationStatus = (TextTemplate) FindControl("Texttemplate3");
				Button btCheckStatus = (Button) FindControl("btCheckStatus");

				// Setting Zoom Access ID
				Result licenseviewres = Result.Success;
				Result licenseviewstatusres = Result.Success;
				Result licensefeeres = Result.Success;
				Result licensefeestatusres = Result.Success;
				// Access paths are built from the license type name and the current status code.
				// The view pair governs the license number, other-id labels and status button, and
				// the fee pair governs the application status labels.
				int nLicenseView = CurrentUser.GetAccessId("CDR/Business License/Application Types/" + 
					oLicense.LicenseType.LicenseType + "/License/View License/View License",
					out licenseviewres);
				int nLicenseViewStatus = CurrentUser.GetAccessId("CDR/Business License/Status Codes/License/View License/View/Status/" + 
					oLicense.BusinessLicenseStatus.Code, 
					out licenseviewstatusres);
				int nLicenseFee = CurrentUser.GetAccessId("CDR/Business License/Application Types/" + 
					oLicense.LicenseType.LicenseType + 
					"/License/Start License/Pay Fees", 
					out licensefeeres);
				int nLicenseFeeStatus = CurrentUser.GetAccessId("CDR/Business License/Status Codes/License/Start License/Pay Fees/Status/" + 
					oLicense.BusinessLicenseStatus.Code, 
					out licensefeestatusres);

				// Full view access needs access by both license type and status, and both path
				// lookups must have succeeded.
				bool bPriViewAccess = CurrentUser.HasAccess(nLicenseView);
				if (!licenseviewres.IsSuccess)
					bPriViewAccess = false;
				bool bPriViewStatusAccess = CurrentUser.HasAccess(nLicenseViewStatus);
				if (!licenseviewstatusres.IsSuccess)
					bPriViewStatusAccess = false;
				bool bPriAccess = false;
				if (bPriViewAccess && bPriViewStatusAccess)
					bPriAccess = true;

				if (oTtLicense != null)
				{
					oLabelLicenseNumber = oTtLicense.Labels[1];
				}
				if (oLabelLicenseNumber != null)
				{
					oLabelLicenseNumber.Text = oLicense.LicenseNumber;
					// The zoom access id is derived from both the type-based and status-based view
					// ids through setZoomAccessID.
					oLabelLicenseNumber.ZoomAccessId = setZoomAccessID(nLicenseView, nLicenseViewStatus);
					// A failed path lookup shows a message, removes the info viewer and emphasizes
					// the label. A found path with no access only emphasizes the label.
					if (!licenseviewres.IsSuccess || !licenseviewstatusres.IsSuccess)
					{
						OpenMessageBox("Unable to find access path on View License.");
						oLabelLicenseNumber.InfoViewer = null;
						((SReference)oLabelLicenseNumber).CssClass = "LabelEmphasized";
					}
					else
					{
						if (!bPriAccess)
							((SReference)oLabelLicenseNumber).CssClass = "LabelEmphasized";
					}
				}
				else
					DisplayMessage("MsgNoLabelControl");

				if (oTtOtherId != null)
				{
					foreach(Label oLabel in oTtOtherId.Labels)
					{
						// The message box can open once per label here when the view path lookup
						// failed.
						oLabel.ZoomAccessId = setZoomAccessID(nLicenseView, nLicenseViewStatus);
						if (!licenseviewres.IsSuccess || !licenseviewstatusres.IsSuccess)
						{
							OpenMessageBox("Unable to find access path on View License.");
							oLabel.InfoViewer = null;
						}
					}
				}

				if (btCheckStatus != null)
				{
					// The check-status button is disabled unless the user has the combined view
					// access computed above.
					if (!bPriAccess)
						((SReference)btCheckStatus).Enabled = false;
				}

				if (oTtApplicationStatus != null)
				{
					foreach(Label oLabel in oTtApplicationStatus.Labels)
					{
						// Uses the fee ids instead. A failed lookup only removes the info viewer,
						// with no message.
						oLabel.ZoomAccessId = setZoomAccessID(nLicenseFee, nLicenseFeeStatus);
						if (!licensefeeres.IsSuccess || !licensefeestatusres.IsSuccess)
						{
							oLabel.InfoViewer = null;
						}
					}
				}
				else
					DisplayMessage("MsgNoLabelControl");
			}
			else
			{
				// Without a license component none of the labels are filled, and only this message
				// appears.
				DisplayMessage("MsgNoComponent");
			}

			return result;
		}
		#endregion Member Functions
	}
}
