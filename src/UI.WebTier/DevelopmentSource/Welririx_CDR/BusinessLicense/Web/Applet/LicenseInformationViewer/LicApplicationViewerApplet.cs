/*
 * Runs the business license application viewer. It loads one license application into the
 * component list, works out view access from permission paths built from the license type and
 * status code, swaps user controls into the header and tab areas, builds per-family rights for the
 * related-records grid, and routes tab switches. State that must survive postbacks is kept through
 * GetStateValue and SaveStateValue, and CleanUpStateSettings clears it. SetDefaultValues must
 * register the components, including m_APPL, before InitView loads the application by key and the
 * InitialLoad overloads read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Billing;
using Welririx.CDR;
using Welririx.CDR.BusinessLicense;
using Welririx.CDR.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Permissions;
using Welririx.CS.Common;
using Welririx.Resources;
using Welririx.Config;
using Welririx.Search;
using Welririx.Security.Authentication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UTL.Utilities;
namespace Welririx.CDR.BusinessLicense
{
	public partial class LicApplicationViewerApplet : ApplicationViewerBaseApplet
	{
		/// <summary>
		/// Grid settings held in state between requests. SetupRelatedApplicationsGrid stores them
		/// and CleanUpStateSettings clears them.
		/// </summary>
		public RelatedApplications RelatedGridSettings
		{
			get { return (RelatedApplications) GetStateValue("RelatedGridSettings"); }
			set { SaveStateValue("RelatedGridSettings", value); }
		}
		
		/// <summary>
		/// Fills one entry for each of six product families. An entry gets add, delete and edit
		/// rights only if the user holds that family's product license. Each right is then a
		/// HaveAccRight call with two paths: one under the application type and one under the
		/// current status code, both ending in the same action.
		/// </summary>
		private void SetupRelatedApplicationsGrid()
		{
			// Starts as "", so the block at the next check is skipped only when the loaded
			// application's license type name is itself null.
			string licType = "";
			ILicenseApplication componentApplication = (ILicenseApplication)CompList.GetByID(m_APPL);
			if(componentApplication != null)
			{          
				licType = componentApplication.LicenseType.LicenseType;
			}
			if(licType != null)
			{
				// Starts at -1 and is incremented before each family, so the six families fill
				// indexes 0 through 5 in order.
				int count = -1;
				RelatedApplications myAppGridSettings = new RelatedApplications();
				// Becomes "Other Applications and Cases" when the user also holds the code
				// enforcement license.
				myAppGridSettings.GridTitle = "Other Applications";
				if (base.CurrentUser.HasLicense("CDR Code Enforcement"))
				{
					myAppGridSettings.GridTitle = myAppGridSettings.GridTitle + " and Cases";
				}
				myAppGridSettings.bGridCanAdd = true;
				myAppGridSettings.bGridCanUpdate = true;
				myAppGridSettings.bGridCanDelete = true;
				// Six slots, filled in order: Building, CodeEnforcement, Planning, Project,
				// Licensing, Land. Adding a family means growing this size as well as adding a
				// block.
				myAppGridSettings.Families = new Welririx.CDR.FamilyStruct[6];
				count++;
				myAppGridSettings.Families[count].Family = Welririx.CDR.CDRProductFamily.Building;
				if(base.CurrentUser.HasLicense("CDR Building Permits"))
				{
					// Example: with license type "Retail" and status "ACT", the two paths are
					// ".../Application Types/Retail/License/View License/.../View Building
					// Applications/Add" and ".../Status Codes/License/View License/.../View
					// Building Applications/Add/Status/ACT".
					myAppGridSettings.Families[count].bCanAdd = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Building Applications/Add",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Building Applications/Add" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					
					myAppGridSettings.Families[count].bCanDelete = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Building Applications/Delete",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Building Applications/Delete" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					// The edit flag is driven by the Update right, not by a right named Edit.
					myAppGridSettings.Families[count].bCanEdit = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Building Applications/Update",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Building Applications/Update" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
				}
				else
				{
					// Without the product license all three flags are set false and no rights
					// lookup is made.
					myAppGridSettings.Families[count].bCanAdd = false;
					myAppGridSettings.Families[count].bCanDelete = false;
					myAppGridSettings.Families[count].bCanEdit = false;
				}

				count++;
				// Code enforcement checks the Linked Cases branch rather than Linked Applications.
				myAppGridSettings.Families[count].Family = Welririx.CDR.CDRProductFamily.CodeEnforcement;
				if(base.CurrentUser.HasLicense("CDR Code Enforcement"))
				{
					myAppGridSettings.Families[count].bCanAdd = 
						base.CurrentUser.HaveAccRight(
						"CDR/Business License/Application Types/" + licType +"/License/View License/View Related Records/View Linked Cases/Add",
						"CDR/Business License/Status Codes/" +
						"License/View License/View Related Records/View Linked Cases/Add" +
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					
					myAppGridSettings.Families[count].bCanDelete = 
						base.CurrentUser.HaveAccRight(
						"CDR/Business License/Application Types/" + licType +"/License/View License/View Related Records/View Linked Cases/Delete",
						"CDR/Business License/Status Codes/" +
						"License/View License/View Related Records/View Linked Cases/Delete" +
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					myAppGridSettings.Families[count].bCanEdit = 
						base.CurrentUser.HaveAccRight(
						"CDR/Business License/Application Types/" + licType +"/License/View License/View Related Records/View Linked Cases/Update",
						"CDR/Business License/Status Codes/" +
						"License/View License/View Related Records/View Linked Cases/Update" +
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
				}
				else
				{
					myAppGridSettings.Families[count].bCanAdd = false;
					myAppGridSettings.Families[count].bCanDelete = false;
					myAppGridSettings.Families[count].bCanEdit = false;
				}
				count++;
				myAppGridSettings.Families[count].Family = Welririx.CDR.CDRProductFamily.Planning;
				if(base.CurrentUser.HasLicense("CDR Planning"))
				{
					myAppGridSettings.Families[count].bCanAdd = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Planning Applications/Add",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Planning Applications/Add" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					
					myAppGridSettings.Families[count].bCanDelete = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Planning Applications/Delete",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Planning Applications/Delete" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					myAppGridSettings.Families[count].bCanEdit = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Planning Applications/Update",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Planning Applications/Update" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
				}
				else
				{
					myAppGridSettings.Families[count].bCanAdd = false;
					myAppGridSettings.Families[count].bCanDelete = false;
					myAppGridSettings.Families[count].bCanEdit = false;
				}
				count++;
				// Projects use the "View Projects" node instead of an "... Applications" node.
				myAppGridSettings.Families[count].Family = Welririx.CDR.CDRProductFamily.Project;
				if(base.CurrentUser.HasLicense("CDR Project"))
				{
					myAppGridSettings.Families[count].bCanAdd = 
						base.CurrentUser.HaveAccRight(
						"CDR/Business License/Application Types/" + licType +"/License/View License/View Related Records/View Linked Applications/View Projects/Add",
						"CDR/Business License/Status Codes/" +
						"License/View License/View Related Records/View Linked Applications/View Projects/Add" +
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					
					myAppGridSettings.Families[count].bCanDelete = 
						base.CurrentUser.HaveAccRight(
						"CDR/Business License/Application Types/" + licType +"/License/View License/View Related Records/View Linked Applications/View Projects/Delete",
						"CDR/Business License/Status Codes/" +
						"License/View License/View Related Records/View Linked Applications/View Projects/Delete" +
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					myAppGridSettings.Families[count].bCanEdit = 
						base.CurrentUser.HaveAccRight(
						"CDR/Business License/Application Types/" + licType +"/License/View License/View Related Records/View Linked Applications/View Projects/Update",
						"CDR/Business License/Status Codes/" +
						"License/View License/View Related Records/View Linked Applications/View Projects/Update" +
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
				}
				else
				{
					myAppGridSettings.Families[count].bCanAdd = false;
					myAppGridSettings.Families[count].bCanDelete = false;
					myAppGridSettings.Families[count].bCanEdit = false;
				}

				count++;
				myAppGridSettings.Families[count].Family = Welririx.CDR.CDRProductFamily.Licensing;
				// The Licensing family is gated by the trade licensing product license.
				if(base.CurrentUser.HasLicense("CDR Trade Licensing"))
				{
					myAppGridSettings.Families[count].bCanAdd = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Trade Licenses/Add",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Trade Licenses/Add" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					
					myAppGridSettings.Families[count].bCanDelete = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Trade Licenses/Delete",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Trade Licenses/Delete" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					myAppGridSettings.Families[count].bCanEdit = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Trade Licenses/Update",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Trade Licenses/Update" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
				}
				else
				{
					myAppGridSettings.Families[count].bCanAdd = false;
					myAppGridSettings.Families[count].bCanDelete = false;
					myAppGridSettings.Families[count].bCanEdit = false;
				}
				count++;
				myAppGridSettings.Families[count].Family = Welririx.CDR.CDRProductFamily.Land;
				// The Land family is gated by the "CDR Use" license and checks the "View Use
				// Applications" node.
				if(base.CurrentUser.HasLicense("CDR Use"))
				{
					myAppGridSettings.Families[count].bCanAdd = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Use Applications/Add",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Use Applications/Add" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					
					myAppGridSettings.Families[count].bCanDelete = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Use Applications/Delete",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Use Applications/Delete" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
					myAppGridSettings.Families[count].bCanEdit = 
						base.CurrentUser.HaveAccRight( 
						"CDR/Business License/Application Types/" + licType + "/License/View License/View Related Records/View Linked Applications/View Use Applications/Update",
						"CDR/Business License/Status Codes/" + 
						"License/View License/View Related Records/View Linked Applications/View Use Applications/Update" + 
						"/Status/" + componentApplication.BusinessLicenseStatus.Code);
				}
				else
				{
					myAppGridSettings.Families[count].bCanAdd = false;
					myAppGridSettings.Families[count].bCanDelete = false;
					myAppGridSettings.Families[count].bCanEdit = false;
				}

				// Settings are stored only here. When licType is null, nothing is saved and any
				// earlier value stays in state.
				RelatedGridSettings = myAppGridSettings;
			}
		}

		/// <summary>
		/// The state value is unboxed straight to bool, so it must be saved before it is read. Both
		/// InitialLoad and the information swap branch set it on each path.
		/// </summary>
		public bool WasLastShown
		{
			get { return (bool) GetStateValue("WasLastShown"); }
			set { SaveStateValue("WasLastShown", value); }
		}
		/// <summary>
		/// Holds the prefix that comes before "uccHeader" in the decorated header control name.
		/// Returns "" when it has never been set.
		/// </summary>
		protected string uccHeaderDecoratedID
		{
			get
			{
				if(GetStateValue("uccHeaderDecoratedID") != null)
				{
					return (string) GetStateValue("uccHeaderDecoratedID");
				}
				return "";
			}
			set { SaveStateValue("uccHeaderDecoratedID", value); }
		}
		#region SM State Variables
		/// <summary>
		/// Returns false when the value has never been saved, so reading it before the first save
		/// is allowed.
		/// </summary>
		protected bool ViewDisabled
		{
			get { return GetStateValue(m_STATE_ViewDisabled) != null && (bool) GetStateValue(m_STATE_ViewDisabled); }
			set { SaveStateValue(m_STATE_ViewDisabled, value); }
		}
		/// <summary>
		/// Asks the server license on every read; nothing is cached.
		/// </summary>
		protected bool HasAsset
		{
			get { return CurrentUser.HasPurchasedServerLicense("Asset Management"); }
		}
		protected override string PageUrl
		{
			get { return PagePath + "/LicenseInformationViewerSearch.aspx"; }
		}
		/// <summary>
		/// Returns 0 when no index has been saved yet.
		/// </summary>
		protected int CurrentlyViewedApplicationIndex
		{
			get
			{
				if( GetStateValue(m_STATE_CurrentAppIndex)!= null)
				{
					return (int) GetStateValue(m_STATE_CurrentAppIndex);
				}
				return 0;
			}
			set { SaveStateValue(m_STATE_CurrentAppIndex, value); }
		}

		/// <summary>
		/// Falls back to "GBInformation" when no ID has been saved.
		/// </summary>
		protected string GBInformationID
		{
			get
			{
				if(GetStateValue(m_STATE_GBInformationID)!=null)
				{
					return (string)GetStateValue(m_STATE_GBInformationID);
				}
				return "GBInformation";
			}
			set { this.SaveStateValue(m_STATE_GBInformationID,value); }
		}
		#endregion
		/// <summary>
		/// Tab saved as "CurrentTab" by SetDefaultValues when the viewer starts.
		/// </summary>
		const string m_defaultTabID = "License Description";

		private const string RespAcctHolderGridColumnId="gcRespAccountHolder";

		const string m_APPL					= "LicenseApplication";
		const string m_TMPL					= "TemplateSetup";
		const string m_COMPID_EventLog = "EventLog";

		//Needed for the State Management.
		const string m_STATE_IsAddNotUpdate			= "IsAddNotUpdate";

		//Action type for Relationship.
		const int		m_nActionAdd = 1;
		/// <summary>
		/// Action codes for a relationship: 1 adds and 2 updates.
		/// </summary>
		const int		m_nActionUpd = 2;

		//Component IDs
		const string m_Relationship			= "ParentChildRelationship";
		//State Variable Names
		const string m_IsAddNotUpdate		= "IsAddNotUpdate";

		const string m_UCCID_InformationUCC = "uccInformationSwap";
		const string m_COMPID_PRIMARYAPPLICANT = "PrimaryApplicant";
		const string m_COMPID_LICapp_View = "ViewLicenseApplication";
		const string m_STATE_CurrentAppIndex = "CurrentAppIndex";
		const string m_STATE_GBInformationID = "GBInformationID";
		public const string			m_COMPID_Application = "Application";
		public const string			m_COMPID_BondApplication = "BondApplication";

		const string			m_LINKDELETETYPE_Planning = "PlanningLink";
		const string			m_LINKDELETETYPE_Project = "ProjectLink";
		const string			m_LINKDELETETYPE_Parent = "ParentLink";
		const string			m_LINKDELETETYPE_Child = "ChildLink";


		const string m_CTRLID_NavBarID = "NBApplicationInformationViewer";
		const string m_CTRLID_Previous = "btnViewPrev";
		const string m_CTRLID_Next = "btnViewNext";
		const string m_STATE_ViewDisabled = "ViewDisabled";
		const string m_COMPID_LICapp_SearchColl = "LicenseApplicationCollection";
		const string m_COMPID_LICapp_Search = "SearchApplication";

		/// <summary>
		/// Resource IDs for the titles of the link-delete confirmation dialogs, one for each link
		/// type above.
		/// </summary>
		const string LicPlanLinkDeleteConfirmMessageID = "LicPlanLinkDeleteConfirmDialogTitle";
		const string LicProjLinkDeleteConfirmMessageID = "LicProjLinkDeleteConfirmDialogTitle";
		const string ParentLinkDeleteConfirmMessageID = "ParentLicLinkDeleteConfirmDialogTitle";
		const string ChildLinkDeleteConfirmMessageID = "ChildLicLinkDeleteConfirmDialogTitle";

		protected string PropertyTabURL
		{
			get { return m_PropertyTabURL; }
		}

		/// <summary>
		/// Builds the key from the context's InstanceId plus "_SOURCE", so each viewer instance
		/// gets its own popup source entry. CleanUpStateSettings clears it.
		/// </summary>
		protected string SessionPopupSource
		{
			get { return ((Welririx.Core.Context) VContext).InstanceId + "_SOURCE"; }
		}
		/// <summary>
		/// Returns "" when no application type has been stored.
		/// </summary>
		protected string CurrentApType
		{
			get { return (GetStateValue("CurrentApType") == null) ? "" : (string) GetStateValue("CurrentApType"); }
			set { SaveStateValue("CurrentApType", value); }
		}
		/// <summary>
		/// Makes a TextTemplate look like plain text: black fore color, and the InfoViewer and
		/// CssClass of its first label cleared. Returns Success whether or not the control is
		/// found. A found template must have at least one label.
		/// </summary>
		private Result DisableHyperLink(string ctlName)
		{
			Result result = Result.Success;
			TextTemplate t = (TextTemplate) FindControl(ctlName);
			if(t != null)
			{
				t.ForeColor = System.Drawing.Color.Black;
				t.Labels[0].InfoViewer ="";
				t.Labels[0].CssClass="";
			}
			return result;
		}

		/// <summary>
		/// Points the view at the search page given by PageUrl.
		/// </summary>
		public override Result InitView()
		{
			Result result = SetViewPage(PageUrl);
			return result;
		}

		/// <summary>
		/// Works out view access first, then acts on the page being shown. The main viewer swaps in
		/// the header and tabs, the SOP page shows the license type's procedure, and the
		/// relationship editors lock the license number in update mode.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			ILicenseApplication app = (ILicenseApplication) CompList.GetByID(m_APPL);
			if(app != null)
			{		
				// Access needs the View License right under the license type and the View right
				// under the application's status code.
				HasViewAccess = CurrentUser.HaveAccRight( 
					"CDR/Business License/Application Types/" + app.LicenseType.LicenseType + "/License/View License/View License",
					"CDR/Business License/Status Codes/" + 
					"License/View License/View" + 
					"/Status/" + app.BusinessLicenseStatus.Code);
				WasLastShown = HasViewAccess;
			}
			else
			{
				HasViewAccess = false;
				WasLastShown = false;
			}

			// Nav button access is applied before any branching, so it reflects HasViewAccess on
			// every page.
			SetNavBarButtonAccess().Assert();
			RegisterSearchGB();

			if(Page.ViewPage.IndexOf("LicApplicationViewer.aspx")!=-1)
			{
				result += base.InitialLoad();
				result += SetViewerTitle(true);

			
				if(HasViewAccess)
				{
					result += SwapView("uccHeader",PagePath + "/LicApplicationViewerHeader.ascx");
					result += SwapView("uccTabPages",PagePath + "/LicApplicationViewerTabPages.ascx");
				
					// Finds the prefix ASP.NET puts before nested control IDs. For example,
					// ClientID "ctl00_uccHeader_labelAppStat1" gives pos 16 and DecoratorTabPane
					// "ctl00_uccHeader_". The pos > 0 test skips both not found (-1) and an ID
					// with no prefix.
					Welririx.UI.Web.Controls.Label lb = (Welririx.UI.Web.Controls.Label)FindControl(GetDecoratedName("labelAppStat1"));
					if(lb != null)
					{
						int pos = lb.ClientID.IndexOf("labelAppStat1");
						if(pos > 0)
						{
							string id = lb.ClientID.Substring(0, pos);
							DecoratorTabPane = id;
						}
					}
					result += SetHeaderAreaText();
				}
				else
				{
					// Without access, the user sees the "no access" header and a blank tab area
					// instead of the application.
					result += SwapView("uccHeader",PagePath + "/LicApplicationViewerHeaderNo.ascx");
					result += SwapView("uccTabPages",PagePath + "/LicApplicationBlank.ascx");
				}
			}
			else if(Page.ViewPage.IndexOf("LicApplViewerSOP")!=-1)
			{
				ILicenseApplication app1 = (ILicenseApplication) CompList.GetByID(m_APPL);
				if(app1 != null)
				{					LicApplViewerSOP sop = Page as LicApplViewerSOP;
					if(sop != null)
					{
						sop.spbStdOpProc.Inner = app1.LicenseType.StandardOperatingProcedure;
					}
				}
				else
				{
					// This replaces the accumulated result instead of adding to it, so the error
					// is what gets returned.
					result = new Result(this, 1, ResultSeverity.Error, "License Application is null in IntialLoad.");
				}
			}
			else if(Page.ViewPage.IndexOf("LicenseViewerRelationshipEditorParent.aspx")!=-1
				|| Page.ViewPage.IndexOf("LicenseViewerRelationshipEditorChild.aspx")!=-1)
			{
				bool isAddNotUpdate;
				// Unboxed directly, so the editor must have saved this flag before the page loads.
				// In update mode the license number box is disabled so the key cannot change.
				isAddNotUpdate = (bool)GetStateValue(m_STATE_IsAddNotUpdate);
				if(!isAddNotUpdate)
				{
					result += EnableControl(GetDecoratedName("ebLicNo"), false);
				}
			}

			return result;
		}

		/// <summary>
		/// Called for each swapped user control. It does nothing more unless the base load
		/// succeeded and an id was given. The id is matched by substring because it arrives
		/// decorated.
		/// </summary>
		protected override Result InitialLoad(string id)
		{
			Result result = Result.Success;
			result += base.InitialLoad(id);
			if((result.IsSuccess) && (id!=null))
			{
				if(id.IndexOf("uccHeader")!=-1)
				{

					if (HasViewAccess)
					{
                            ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
                            // An asset key of 1 or less, or no asset management license, falls
                            // back to the address browser.
                            if (app.Asset.AssetKey > 1 && HasAsset)
					{
						result += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/LicenseAssetBrowser.ascx");
					}
					else
					{
						result += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/LicenseApplicationViewerAddressBrowser.ascx");
					}
                            // Runs the header constraint check, then reloads the address and
                            // applicant applets so they show the current application.
                            result += InitialLoadCheckConstraints("LicApplicationViewerHeader");
                            result += ReloadAddressApplets();
                            result += ReloadApplicantsApplets();
					}
				}
				else if(id.IndexOf("uccTabPages")!=-1)
				{
					if (HasViewAccess)
					{
						TabPane tp1 = (TabPane) FindControl(GetDecoratedName("tpApplInfo"));
						if(tp1 != null)
						{
							// TabDecorator becomes the client prefix before "tpApplInfo". Rule
							// methods prepend it to build the tab pane ID. Old tab IDs are cleared
							// only when a prefix is found.
							int pos = tp1.ClientID.IndexOf("tpApplInfo");
							if(pos > 0)
							{
								TabIds.Clear();
								TabDecorator = tp1.ClientID.Substring(0, pos);
							}
							else
							{
								TabDecorator = "";
							}
							SetAccessFromApType(tp1);
						}
					}
				}
				else if(id.IndexOf(m_UCCID_InformationUCC) != -1)
				{
					ILicenseApplication app2 = (ILicenseApplication) CompList.GetByID(m_APPL);
					if(app2 != null)
					{		
						HasViewAccess = CurrentUser.HaveAccRight( 
							"CDR/Business License/Application Types/" + app2.LicenseType.LicenseType + "/License/View License/View License",
							"CDR/Business License/Status Codes/" + 
							"License/View License/View" + 
							"/Status/" + app2.BusinessLicenseStatus.Code);
						WasLastShown = HasViewAccess;
					}
					else
					{
						HasViewAccess = false;
						WasLastShown = false;
					}

					SetNavBarButtonAccess().Assert();
					result += SetViewerTitle(true);
			
					if (HasViewAccess)
					{
						result += SwapView(GetDecoratedName("uccHeader"),PagePath + "/LicApplicationViewerHeader.ascx");
						result += SwapView(GetDecoratedName("uccTabPages"),PagePath + "/LicApplicationViewerTabPages.ascx");
				
						// Example: decorated name "uccInformationSwap_uccHeader" stores
						// "uccInformationSwap_".
						uccHeaderDecoratedID = GetDecoratedName("uccHeader").Substring(0,GetDecoratedName("uccHeader").IndexOf("uccHeader"));
						Welririx.UI.Web.Controls.Label lb = (Welririx.UI.Web.Controls.Label)FindControl(GetDecoratedName("labelAppStat1"));
						if(lb != null)
						{
							int pos = lb.ClientID.IndexOf("labelAppStat1");
							if(pos > 0)
							{
								string id1 = lb.ClientID.Substring(0, pos);
								DecoratorTabPane = id1;
							}
						}
						result += SetHeaderAreaText();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Loads the application for a key and opens the viewer. The key is unwrapped from an
		/// array, a string is parsed to int, the application, its bonds and its parent and child
		/// relationships are loaded, the billing flag is set, and the viewer opens at 820 by 776.
		/// </summary>
		public Result InitView(object objKey, bool bInitInfoViewer)
		{
			Result result = Result.Success;

			objKey = UnwrapArray(objKey);
			
			if(objKey is string)
			{
				// int.Parse throws on non-numeric text, so string keys must hold digits only.
				objKey = int.Parse(((string)objKey));
			}

			if(bInitInfoViewer)
			{
				InitInfoViewer(objKey, m_APPL);
			}
			// Unboxing requires the key to be an int by this point; any other type throws.
			int objectKey = (int)objKey;
			ILicenseApplication app = (ILicenseApplication)CompList.GetByID(m_APPL);
			app.LicenseKey = objectKey;
			result = app.LoadByKey();	
			
			if (objectKey.ToString() != null)
			{
				result += InitBonds(objectKey);
			}

			// Both relationship sets are loaded so the related-records areas can be built from the
			// loaded application.
			app.ParentRelationships.LoadByID();
			app.ChildrenRelationships.LoadByID();
			if(result.IsSuccess)
				UseCDRBilling = CurrentUser.HasPurchasedServerLicense("CDR Billing");

			result = OpenWindow(m_PageURL,820,776);

			// Saves the URL from its first "/" onward. For example,
			// "~/BL/LicApplicationViewer.aspx" is saved as "/BL/LicApplicationViewer.aspx".
			// m_PageURL is set in SetDefaultValues when the template loads.
			SaveStateValue("CurrentPage", m_PageURL.Substring(m_PageURL.IndexOf("/")));

			return result;
		}

		/// <summary>
		/// Opens the viewer on the license linked to an inspection or a review. Any other component
		/// returns Success without opening anything.
		/// </summary>
		public Result InitView(IComponent comp)
		{
			Result result = Result.Success;
			if (comp as IInspection != null)
			{
				result = InitView(((IInspectionBase)comp).LicenseApplication.LicenseKey, true);
			}
			else if (comp as IReview != null)
			{
				result = InitView(((IReviewBase)comp).LicenseApplication.LicenseKey, true);
			}
			return result;
		}

		/// <summary>
		/// The single-key form always initializes the info viewer as well.
		/// </summary>
		public override Result InitView(object objKey)
		{
			return InitView(objKey, true);
		}


		#region Set Start Values
			/// <summary>
			/// Resets the component list and registers every component this viewer reads by ID. The
			/// viewer and tab URLs are set only when the business license template loads. The
			/// billing account is added only for sites with the billing license.
			/// </summary>
			protected override Result SetDefaultValues()
			{
				Result result = base.SetDefaultValues();
				if(result.IsSuccess)
				{
					#region Set Viewer View Variables
						PageValidationMode = PageValidationMode.Standard;
						SaveStateValue("CurrentTab", m_defaultTabID);
						SaveStateValue(m_KeyFromPopup, false);
					#endregion

					#region Add Components to Component List
					if(CompList != null)
						CompList.Clear();

					// A new dictionary so tab IDs from an earlier session do not carry over.
					TabIds = new HybridDictionary();
					//Add Comp IDs
					CompList.Add("Welririx.Resources.Contact",m_COMPID_PRIMARYAPPLICANT);
					CompList.Add(
						"Welririx.CDR.BusinessLicense.LicenseApplication",m_APPL);
					CompList.Add(
						"Welririx.CDR.BusinessLicense.ParentChildRelationship",m_Relationship);

					// The same LicenseApplication type is registered under several IDs, so the
					// viewed, searched and main applications are separate instances.
					CompList.Add("Welririx.CDR.BusinessLicense.LicenseApplication",m_COMPID_LICapp_View);
					CompList.Add("Welririx.CDR.BusinessLicense.Log",m_COMPID_EventLog);
					CompList.Add("Welririx.CDR.BusinessLicense.LicenseApplication", m_COMPID_LICapp_Search);
					CompList.Add("Welririx.CDR.BusinessLicense.LicenseApplicationCollection", m_COMPID_LICapp_SearchColl);
					ITemplateSetup template = (ITemplateSetup) NewComponent("Welririx.CDR.TemplateSetup", Context.CurrentUser);
					if(template != null)
					{
						template.PrimaryKey = CDRProductFamily.BusinessLicense;
						result = template.LoadByKey();

						if(result.IsSuccess)
						{
							m_PageURL = PagePath + "/LicApplicationViewer.aspx";
							m_PropertyTabURL = PagePath + "/LicenseApplViewerTabProperty.ascx";
						}
					}
					CompList.Add("Welririx.CDR.Application", m_COMPID_Application);
					CompList.Add("Welririx.CDR.BondApplication", m_COMPID_BondApplication);
					IContact contact = (IContact) NewComponent("Welririx.Resources.Contact");
					// An unsaved contact registered under "Info" for use by the info area.
					CompList.Add(contact, "Info");

					if(CurrentUser.HasPurchasedServerLicense("CDR Billing"))
					{
						CompList.Add("Welririx.Billing.Account", "Account");
					}
					#endregion
				}
				return result;
			}

			/// <summary>
			/// Clears each state key this class saves, after the base cleanup, so a reopened viewer
			/// starts with default values.
			/// </summary>
			protected override void CleanUpStateSettings()
			{
                base.CleanUpStateSettings();

				ClearStateValue(m_KeyFromPopup);
				ClearStateValue("CurrentApType");
				ClearStateValue("CurrentPage");
				ClearStateValue("InOriginalInitialLoad");
                ClearStateValue(m_STATE_IsAddNotUpdate);
				ClearStateValue(m_STATE_GBInformationID);
				ClearStateValue("RelatedGridSettings");
				ClearStateValue("WasLastShown");
				ClearStateValue(m_STATE_ViewDisabled);

				ClearStateValue(m_STATE_IsAddNotUpdate);
				ClearStateValue("uccHeaderDecoratedID");
				ClearStateValue(SessionPopupSource);

                ClearStateValue(m_STATE_CurrentAppIndex);
			}
			#endregion

		#region Routing Rules
		/// <summary>
		/// keys[0] is the tab ID to fill. AddTabId records it with this rule's name so the tab can
		/// be routed again. Applicant access is applied only when the fill succeeds.
		/// </summary>
		public Result Rule_swpApplicants(params object[] keys)
		{
			Result result = Result.Success; 
			ClearStateValue("BoolOnParentTab");
			SaveStateValue("CurrentTab", "Contacts");
			// BoolOnParentTab is cleared first so the contacts tab is not treated as the parent
			// tab.
			result = FillTab(TabDecorator + "tpApplInfo", (string) keys[0], PagePath + "/LicenseApplViewerTabContacts.ascx");
			AddTabId("Applicants", (string) keys[0], "Rule_swpApplicants");
			if(result.IsSuccess)
			{
				result += SetAccessOnApplicantsArea();
			}
			return result;
		}

		public Result Rule_swpReviews(params object[] keys)
		{
			Result result = Result.Success; 
			ClearStateValue("BoolOnParentTab");
			SaveStateValue("CurrentTab", "Reviews");
			ILicenseApplication app = (ILicenseApplication) CompList.GetByID(m_APPL);
			if(app != null)
			{
				// Reviews that also belong to any endorsement are removed from app.Reviews, so
				// this tab lists only reviews that are not attached to an endorsement. They are
				// collected first and removed after the loops, so the collection is not changed
				// while it is being enumerated.
				ArrayList listToRemove = new ArrayList();

				foreach(IReview review in app.Reviews)
				{
					foreach(IEndorsement endorse in app.Endorsements)
					{
						// Stops at the first matching endorsement, so each review is added to the
						// removal list at most once.
						bool bBroke = false;
						foreach(IReview review2 in endorse.Reviews)
						{
							if(review.ReviewKey == review2.ReviewKey)
							{
								listToRemove.Add(review);
								bBroke = true;
								break;
							}
						}
						if(bBroke)
							break;
					}
				}

				foreach(IReview review in listToRemove)
				{
					app.Reviews.Remove(review);
				}
			}

			result = FillTab(TabDecorator + "tpApplInfo", (string) keys[0], PagePath + "/LicenseApplViewerTabReviews.ascx");
			AddTabId("Reviews", (string) keys[0], "Rule_swpReviews");

			// Unlike the applicants tab, review access is applied even when FillTab fails.
			result += SetAccessOnReviewsArea();
			return result;
		}

		#endregion
	}
}
