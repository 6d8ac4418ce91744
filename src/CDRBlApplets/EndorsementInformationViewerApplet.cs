/*
 * Drives a web viewer applet for a single business-license endorsement, kept in the component list
 * under the key "Endorsement". InitView loads the endorsement by key and opens the viewer window.
 * The two InitialLoad overloads then fill the page, or only the standard-operating-procedure box
 * when that page is showing. Tab rules load the tab user controls, and the SetAccess methods show
 * or hide tabs, grids and buttons from paired access rights built from license type, endorsement
 * type and license status. Child applets for conditions, reviews, inspections, fees, status and
 * address call back into reload methods. These reload the endorsement, refresh grids and try to
 * advance the milestone, with per-instance state values carrying flags and the detail container
 * between requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Search;
using Welririx.Open;
using Welririx.Property;
using Welririx.Security;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Welririx.Workflow;
using Welririx.Address;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for EndorsementInformationViewerApplet.
	/// </summary>
	public class EndorsementInformationViewerApplet : InfoViewerApplet
	{
		#region Constants

		/// <summary>
		/// Named result codes declared alongside the applet's constants.
		/// </summary>
		public enum CustomResultCodes : int
		{
			GridStateIsNull = 0,
			ComponentFromCompListIsNull = 1

		}

		/// <summary>
		/// Key under which SetDefaultValues registers the endorsement component; every method
		/// fetches the endorsement from CompList with this key.
		/// </summary>
		private const string m_Endorsement = "Endorsement";
		/// <summary>
		/// State key for the endorsement comments saved by OnCheckEndrStatus before it reloads the
		/// endorsement.
		/// </summary>
		private const string m_Comments = "CheckComments";
		/// <summary>
		/// State key for the endorsement type code last used to apply access rights;
		/// SetAccessFromEndorsementType compares against it to skip repeat work.
		/// </summary>
		private const string m_CurrEndrType = "CurrentEndorsementType";
		/// <summary>
		/// State key holding the AgencyPageExtension currently added to the detail container, so
		/// ShowDetailPage can remove it before adding the next one.
		/// </summary>
		private const string m_CurrPgExt = "CurrentPageExtension";
		private const string m_InitBy = "InitiatedBy";
		/// <summary>
		/// State key that is null until an InitialLoad overload runs; InitialLoad() stores true and
		/// InitialLoad(id) stores false, and InitialLoad(id) applies access only while it is null.
		/// </summary>
		private const string m_InOrigInitLoad = "InOriginalInitialLoad";
		private const string m_uccDetailID = "uccDetailID";
		/// <summary>
		/// State key for the client ID of the "uccDetailSwap" container; an empty or missing value
		/// makes the Next/Previous handlers skip redisplaying the detail page.
		/// </summary>
		private const string m_uccDetailSwap = "DetailSwapUcc";

		/// <summary>
		/// Selects which tab's grids SetAccessGridItems updates; NONE updates every grid it
		/// handles, while ENDORSEMENTINFO and DETAILS match none of its branches.
		/// </summary>
		public enum TabEnum : int
		{
			NONE = 0,
			ENDORSEMENTINFO = 1,
			STATUSHISTORY = 2,
			FEES = 3,
			ACTIVITIES = 4,
			DETAILS = 5
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns an empty string instead of null when the state value has never been saved or was
		/// cleared.
		/// </summary>
		protected string uccDetailID
		{
			get
			{
				if ((string)GetStateValue(m_uccDetailID) != null)
					return (string)GetStateValue(m_uccDetailID);

				return "";
			}
			set
			{
				SaveStateValue(m_uccDetailID, value);
			}
		}

		protected string CurrentEndorsementType
		{
			get
			{
				// Never returns null: an unset value reads as "", so a later comparison with a
				// real type code always differs.
				return GetStateValue(m_CurrEndrType) == null ? "" : (string)GetStateValue(m_CurrEndrType);
			}
			set
			{
				SaveStateValue(m_CurrEndrType, value);
			}
		}

		/// <summary>
		/// Name of the view page being rendered; InitialLoad checks it for
		/// "LicenseStdOperatingProcedures" to pick the SOP-only path.
		/// </summary>
		protected string CurrentPage
		{
			get
			{
				return VContext.Page.ViewPage;
			}
		}

		/// <summary>
		/// Session key is prefixed with the applet instance ID, so two open viewers do not
		/// overwrite each other's popup source.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Runs the base defaults, then resets the detail container key to empty and replaces any
		/// existing components with one new endorsement component under m_Endorsement.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result = base.SetDefaultValues();

			SaveStateValue(m_uccDetailSwap, "");

			if (CompList != null)
				CompList.Clear();
			// Must run before any method that calls CompList.GetByID(m_Endorsement), since those
			// casts and property reads expect this component to be present.
			CompList.Add(this.NewComponent("Welririx.CDR.BusinessLicense.Endorsement"), m_Endorsement);

			return result;
		}

		protected override Result RetrieveStateSettings()
		{
			Result res = base.RetrieveStateSettings();
			return res;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		/// <summary>
		/// Removes every state value this applet stores, including the literal "IsCheckStatusGrid"
		/// flag and the instance-specific session entry, so nothing survives into a later use of
		/// the same instance.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue(m_uccDetailID);
			ClearStateValue(m_CurrEndrType);

			ClearStateValue(m_InOrigInitLoad);
			ClearStateValue(m_CurrPgExt);
			ClearStateValue(m_uccDetailSwap);
			ClearStateValue(m_InitBy);
			ClearStateValue(m_Comments);
			ClearStateValue("IsCheckStatusGrid");
			VContext.Session.Remove(SessionPopupSource);
		}

		/// <summary>
		/// Per-tab load. On the SOP page it only copies the endorsement type's standard operating
		/// procedure into "spbStdOpProc". Otherwise it runs the base load, and for the "tpEndrInfo"
		/// tab records the detail container and shows either the configured detail page or the "no
		/// detail" control.
		/// </summary>
		protected override  Result InitialLoad(string id)
		{
			Result result = Result.Success;

			// A view page name containing "LicenseStdOperatingProcedures" takes the SOP-only
			// branch and skips the base load entirely.
			if (CurrentPage != null && CurrentPage.IndexOf("LicenseStdOperatingProcedures") != -1)
			{
				IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
				SubProcessBox spb;

				spb = (SubProcessBox)FindControl("spbStdOpProc");
				if (spb != null)
					spb.Inner = endr.EndorsementType.StandardOperatingProcedure;
			}
			else
			{
				result = base.InitialLoad(id);
				if (result.IsSuccess)
				{
					if (id != null && id.Length > 0)
					{
						IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
						if (id == "tpEndrInfo")
						{
							UserControlContainer ucc;

							if ((ucc = FindControl("uccDetailSwap") as UserControlContainer) != null)
							{
								// Saves the container's client ID before choosing what to show;
								// ShowDetailPage and the Next/Previous handlers read it back to
								// target the same container later.
								SaveStateValue(m_uccDetailSwap, ucc.ClientID);
								if (endr != null)
								{
									// A detail page name of length zero or exactly one space both
									// count as "no detail page"; for example " " falls through to
									// the DetailNo control.
									if (endr.EndorsementType.DetailPageName.Length > 0 && endr.EndorsementType.DetailPageName != " ")
									{
										result = ShowDetailPage();
									}
									else
									{
										SwapView(ucc.ClientID, this.PagePath + "/EndorsementInformationViewerDetailNo.ascx");
									}
								}
							}
						}
					}
				}

				// Only true when InitialLoad() has not stored its flag first; InitialLoad() saves
				// true, so an id load that follows it skips this block and the access rules are
				// not applied twice.
				if (GetStateValue(m_InOrigInitLoad) == null)
				{
					result += SetAccessOnTabSwap();

					// Storing false (not clearing) makes the flag non-null, so later
					// InitialLoad(id) calls in this instance skip the access pass.
					SaveStateValue(m_InOrigInitLoad, false);
				}
			}

			return result;
		}

		/// <summary>
		/// Whole-page load. Outside the SOP page it runs the base load, sets the SOP and navigation
		/// buttons, flags the original load as done, and applies all tab, grid and button access if
		/// the base load succeeded.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			if (CurrentPage != null && CurrentPage.IndexOf("LicenseStdOperatingProcedures") != -1)
			{
				IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
				SubProcessBox spb;

				spb = (SubProcessBox)FindControl("spbStdOpProc");
				if (spb != null)
					spb.Inner = endr.EndorsementType.StandardOperatingProcedure;
			}
			else
			{
				result = base.InitialLoad();
				// Runs even when the base load failed, and before the access pass.
				DisableButtons();

				SaveStateValue(m_InOrigInitLoad, true);
				if (result.IsSuccess)
				{
					result += SetAccessOnTabSwap();
				}
			}
			return result;
		}

		/// <summary>
		/// Entry point for opening an endorsement. It registers the key with the info viewer, sets
		/// and loads the endorsement, and only after a successful load opens the viewer page in an
		/// 800 by 786 window.
		/// </summary>
		public override Result InitView(object oEndorsementKey)
		{
			Result result = Result.Success;
			result += InitInfoViewer(oEndorsementKey, m_Endorsement);
			if (result.IsSuccess)
			{
				IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
				if (endr != null)
				{
					// Unboxing cast: the key passed in must be a boxed int or the cast throws.
					endr.EndorsementKey = (int)oEndorsementKey;
					result = endr.LoadByKey();
					if (result.IsSuccess)
						result = this.OpenWindow(this.PagePath + "/EndorsementInformationViewer.aspx", 800, 786);

					// Opened from the "gEndorsementStatus" grid: the flag makes DisableButtons
					// hide Next and Previous once, then clears it.
					if (VContext.SourceID == "gEndorsementStatus")
					{
						SaveStateValue("IsCheckStatusGrid", true);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Tab rules share one pattern: FillTab loads the tab's user control into the source
		/// container named by keys[0]. The status, activities and fees rules then reapply access
		/// only for that tab's grids, passing null so SetAccessGridItems looks the endorsement up
		/// itself.
		/// </summary>
		public Result Rule_swpStatus(params object[] keys)
		{
			Result res = Result.Success;
			res = this.FillTab(VContext.SourceID, (string)keys[0], this.PagePath + "/EndorsementInformationViewerStatus.ascx");
			res += this.SetAccessGridItems(null, TabEnum.STATUSHISTORY);
			return res;
		}

		/// <summary>
		/// Unlike the status, activities and fees rules, this does not reapply grid access.
		/// </summary>
		public Result Rule_swpEndorsementInfo(params object[] keys)
		{
			Result res = Result.Success;
			res = this.FillTab(VContext.SourceID, (string)keys[0], this.PagePath + "/EndorsementInformationViewerEndr.ascx");
			return res;
		}

		public Result Rule_swpActivities(params object[] keys)
		{
			Result res = Result.Success;
			res = this.FillTab(VContext.SourceID, (string)keys[0], this.PagePath + "/EndorsementInformationViewerAct.ascx");
			res += this.SetAccessGridItems(null, TabEnum.ACTIVITIES);
			return res;
		}

		public Result Rule_swpFees(params object[] keys)
		{
			Result res = Result.Success;
			res = this.FillTab(VContext.SourceID, (string)keys[0], this.PagePath + "/EndorsementInformationViewerFees.ascx");
			res += this.SetAccessGridItems(null, TabEnum.FEES);
			return res;
		}

		/// <summary>
		/// Loads the static detail control into the tab; the configured page extension is handled
		/// separately by ShowDetailPage.
		/// </summary>
		public Result Rule_swpEndrDetail(params object[] keys)
		{
			Result res = Result.Success;
			res = this.FillTab(VContext.SourceID, (string)keys[0], this.PagePath + "/EndorsementInformationViewerDetail.ascx");
			return res;
		}

		/// <summary>
		/// Opens the condition child applet in "Add" mode with key 1 and the endorsement and
		/// license keys; LoadCondition runs when the child returns.
		/// </summary>
		public Result OnConditionAdd()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null)
			{
				result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionApplet", new EventDelegate(LoadCondition), 1, endr.EndorsementKey, endr.LicenseApplication.LicenseKey, "Add");
			}

			return result;
		}

		/// <summary>
		/// Callback from the condition child applet and from OnConditionDelete; keys[0] must be a
		/// bool. When true and the conditions grid is present, it reloads the endorsement,
		/// refreshes that grid and tries to advance the milestone; otherwise it does nothing.
		/// </summary>
		public Result LoadCondition(params object[] keys)
		{
			Result result = Result.Success;
			bool blnUpdated = (bool)keys[0];
			if (blnUpdated)
			{
				GridState oGridState = (GridState)GetControlValueContaining("gConditions");
				if (oGridState != null)
				{
					IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
					result = endr.LoadByKey();

					// Refresh runs after LoadByKey so the grid reflects the reloaded data, and it
					// runs even when the reload result is a failure.
					oGridState.Refresh(true);

					result += NextMilestone();
				}
			}
			return result;
		}

		/// <summary>
		/// Same child applet as OnConditionAdd but in "Update" mode, passing the selected condition
		/// key instead of 1.
		/// </summary>
		public Result OnConditionChange(object key)
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null)
			{
				result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionApplet", new EventDelegate(LoadCondition), key, endr.EndorsementKey, endr.LicenseApplication.LicenseKey, "Update");
			}

			return result;
		}

		/// <summary>
		/// Deletes a single condition through a freshly loaded license application, using the key
		/// the conditions grid reports as deleted.
		/// </summary>
		public Result OnConditionDelete()
		{
			Result result = Result.Success;
			ICondition oCondition = (ICondition)this.NewComponent("Welririx.CDR.BusinessLicense.Condition");
			ILicenseApplication licApp = (ILicenseApplication)this.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			// When either component is missing the load is skipped and result stays Success, so
			// the grid branch below still runs.
			if (licApp != null && endr != null)
			{
				licApp.LicenseKey = endr.LicenseApplication.LicenseKey;
				result = licApp.LoadByKey();
			}

			if (result.IsSuccess)
			{
				GridState oGridState = (GridState)GetControlValueContaining("gConditions");

				ArrayList alDeleteKeys = oGridState.DeletedKeys;

				// Acts only when exactly one row is marked deleted; zero or several deleted keys
				// skip the delete but still reach LoadCondition.
				if (alDeleteKeys.Count == 1)
				{
					string strKeyValue = alDeleteKeys[0].ToString();
					// The grid key is parsed from its string form; a non-numeric key makes
					// int.Parse throw.
					oCondition.ConditionKey = int.Parse(strKeyValue);

					// Keys of 1 or less are not sent to DeleteCondition; for example key 7 is
					// deleted, key 1 is skipped.
					if (oCondition.ConditionKey > 1)
					{
						result = licApp.DeleteCondition(oCondition);
					}
				}

				if (result.IsSuccess)
					LoadCondition(true);
			}

			return result;
		}

		/// <summary>
		/// Opens the review creation child applet with the whole endorsement only when the license
		/// key is greater than 1; the child call's result is not returned.
		/// </summary>
		public Result OnCreateReview()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null && endr.LicenseApplication.LicenseKey > 1)
			{
				this.CallChildApplet("Welririx.CDR.BusinessLicense.CreateLicenseReviewApplet", new EventDelegate(LoadReviews), endr);
			}

			return result;
		}

		/// <summary>
		/// Opens the selected review in its viewer child applet; SelectedKey is unboxed as int, so
		/// it must hold a boxed int.
		/// </summary>
		public Result OnZoomReview()
		{
			Result result = Result.Success;
			GridState oGridState = (GridState)GetControlValueContaining("gReviews");
			if (oGridState != null)
			{
				this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseReviewViewerApplet", new EventDelegate(LoadReviews), (int)oGridState.SelectedKey, true, true);
			}

			return result;
		}

		/// <summary>
		/// Shared return callback for review creation and review viewing; ignores its arguments and
		/// reloads the endorsement, refreshes "gReviews" and tries to advance the milestone, all
		/// only when that grid's state exists.
		/// </summary>
		public Result LoadReviews(params object[] keys)
		{
			Result result = Result.Success;

			GridState oGridState = (GridState)GetControlValueContaining("gReviews");
			if (oGridState != null)
			{
				IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
				result = endr.LoadByKey();
				oGridState.Refresh(true);
				result += NextMilestone();
			}
			return result;
		}

		/// <summary>
		/// Same shape as OnCreateReview, but for inspections, returning through LoadInspection.
		/// </summary>
		public Result OnCreateInspection()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null && endr.LicenseApplication.LicenseKey > 1)
			{
				this.CallChildApplet("Welririx.CDR.BusinessLicense.CreateLicenseInspectionApplet", new EventDelegate(LoadInspection), endr);
			}

			return result;
		}

		public Result OnZoomInspection()
		{
			Result result = Result.Success;
			GridState oGridState = (GridState)GetControlValueContaining("gInspections");
			if (oGridState != null)
			{
				this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet", new EventDelegate(LoadInspection), (int)oGridState.SelectedKey, true, true);
			}

			return result;
		}

		/// <summary>
		/// Inspection counterpart of LoadReviews, acting on the "gInspections" grid state.
		/// </summary>
		public Result LoadInspection(params object[] keys)
		{
			Result result = Result.Success;

			GridState oGridState = (GridState)GetControlValueContaining("gInspections");
			if (oGridState != null)
			{
				IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
				result = endr.LoadByKey();
				oGridState.Refresh(true);
				result += NextMilestone();
			}
			return result;
		}

		/// <summary>
		/// Opens the fee creation child applet with the license and endorsement keys when the
		/// license key is greater than 1; OnFeeCreateReturn handles the return.
		/// </summary>
		public Result OnFeeAddRow()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null && endr.LicenseApplication.LicenseKey > 1)
			{
				result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeeCreateApplet", new EventDelegate(this.OnFeeCreateReturn), endr.LicenseApplication.LicenseKey, endr.EndorsementKey);
			}
			return result;
		}

		/// <summary>
		/// Treats no arguments or a first argument whose text is "Close" as a cancel and returns
		/// Success without reloading. Any other value reloads the endorsement, refreshes "gFees"
		/// and tries to advance the milestone.
		/// </summary>
		public Result OnFeeCreateReturn(params object[] keys)
		{
			Result result = Result.Success;
			string val = "";

			if (keys == null || keys.Length == 0)
			{
				return result;
			}

			val = keys[0].ToString();

			if (val == "Close")
			{
				return result;
			}

			GridState gridState = (GridState)this.GetControlValueContaining("gFees");
			if (gridState != null)
			{
				IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
				if (endr != null)
				{
					result = endr.LoadByKey();
					gridState.Refresh(true);
					result += NextMilestone();
				}
			}
			return result;
		}

		/// <summary>
		/// Applies the tab, grid and button access only when the endorsement type code differs from
		/// the one stored in state; a null endorsement leaves everything untouched.
		/// </summary>
		protected Result SetAccessFromEndorsementType(IEndorsement oEndr)
		{
			Result res = Result.Success;

			if (oEndr != null)
			{
				string strEndr = oEndr.EndorsementType.Code;
				// Because CurrentEndorsementType never returns null, only the code comparison
				// decides; for example stored "" and code "ABC" reapply access and store "ABC".
				if (CurrentEndorsementType == null || CurrentEndorsementType != strEndr)
				{
					CurrentEndorsementType = strEndr;

					res += SetAccessOnTabPanes(oEndr);

					res += SetAccessGridItems(oEndr, TabEnum.NONE);

					res += SetAccessButtonItems(oEndr);
				}
			}

			return res;
		}

		/// <summary>
		/// Unconditional form of SetAccessFromEndorsementType: stores the current type code and
		/// reapplies tab, grid and button access every time it is called.
		/// </summary>
		protected Result SetAccessOnTabSwap()
		{
			Result result = Result.Success;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null)
			{
				CurrentEndorsementType = endr.EndorsementType.Code;

				result += SetAccessOnTabPanes(endr);

				result += SetAccessGridItems(endr, TabEnum.NONE);

				result += SetAccessButtonItems(endr);
			}

			return result;
		}

		/// <summary>
		/// Sets grid permissions and visibility for the requested tab. Each right is checked with
		/// two paths: one under the license type and endorsement type, one under the license status
		/// code. The boolean outcome shows or hides the grid's "_Outer" wrapper, and Add, Edit and
		/// Delete flags are written into the grid state.
		/// </summary>
		protected Result SetAccessGridItems(IEndorsement oEndorsement, TabEnum tabType)
		{
			Result res = Result.Success;
			bool result = false;
			if (oEndorsement == null)
			{
				// Rule handlers pass null, so the endorsement is looked up here; if it is still
				// null the method returns Success without touching any grid.
				oEndorsement = (IEndorsement)CompList.GetByID(m_Endorsement);
			}

			if (oEndorsement != null)
			{
				GridState grdState;
				string endrType = oEndorsement.EndorsementType.Code;
				string licType = oEndorsement.LicenseApplication.LicenseType.LicenseType;
				// Status History Tab
				if (tabType == TabEnum.NONE || tabType == TabEnum.STATUSHISTORY)
				{
					// Uses the grid state posted in control values first, and falls back to the
					// Grid control's own State when the grid has no posted value yet; a grid found
					// in neither place is skipped.
					grdState = (GridState)GetControlValueContaining("gEndrStatusLog");
					if (grdState == null)
					{
						Grid grd = (Grid)FindControl("gEndrStatusLog");
						if (grd != null)
						{
							grdState = grd.State;
						}
					}
					if (grdState != null)
					{
						// Example: license type "RET", endorsement type "LIQ" and status "ACT"
						// build the paths ".../Application Types/RET/Endorsement/LIQ/.../View
						// Status Log" and ".../View Status Log/Status/ACT".
						result = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Status History/View Status Log",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Status History/View Status Log/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						res += this.ShowControl(this.GetDecoratedName("gEndrStatusLog") + "_Outer", result);
					}
				}

				// Fee Tab
				if (tabType == TabEnum.NONE || tabType == TabEnum.FEES)
				{
					grdState = (GridState)GetControlValueContaining("gFees");
					if (grdState == null)
					{
						Grid grd = (Grid)FindControl("gFees");
						if (grd != null)
						{
							grdState = grd.State;
						}
					}
					if (grdState != null)
					{
						// CanAdd comes from the "Add" right, while visibility uses a separate
						// "View Fees" right, so a grid can be hidden yet still flagged as addable.
						grdState.CanAdd = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Fees/Add",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Fees/Add/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						result = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Fees/View Fees",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Fees/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						res += this.ShowControl(this.GetDecoratedName("gFees") + "_Outer", result);
					}
				}

				// Activities Tab
				if (tabType == TabEnum.NONE || tabType == TabEnum.ACTIVITIES)
				{
					// Conditions Grid
					grdState = (GridState)GetControlValueContaining("gConditions");
					if (grdState == null)
					{
						Grid grd = (Grid)FindControl("gConditions");
						if (grd != null)
						{
							grdState = grd.State;
						}
					}
					if (grdState != null)
					{
						// Conditions are the only grid here that also receives edit and delete
						// permissions; reviews and inspections get only CanAdd.
						grdState.CanAdd = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Conditions/Add",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Conditions/Add/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						grdState.CanEdit = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Conditions/Update",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Conditions/Update/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						grdState.CanDelete = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Conditions/Delete",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Conditions/Delete/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						result = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Conditions/View Conditions",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Conditions/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						res += this.ShowControl(this.GetDecoratedName("gConditions") + "_Outer", result);
					}
					//Reviews Grid
					grdState = (GridState)GetControlValueContaining("gReviews");
					if (grdState == null)
					{
						Grid grd = (Grid)FindControl("gReviews");
						if (grd != null)
						{
							grdState = grd.State;
						}
					}
					if (grdState != null)
					{
						grdState.CanAdd = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Reviews/Add",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Reviews/Add/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						result = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Reviews/View Reviews",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Reviews/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						res += this.ShowControl(this.GetDecoratedName("gReviews") + "_Outer", result);
					}
					//Inspections Grid
					grdState = (GridState)GetControlValueContaining("gInspections");
					if (grdState == null)
					{
						Grid grd = (Grid)FindControl("gInspections");
						if (grd != null)
						{
							grdState = grd.State;
						}
					}
					if (grdState != null)
					{
						grdState.CanAdd = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Inspections/Add",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Inspections/Add/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						result = this.CurrentUser.HaveAccRight(
							"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Inspections/View Inspections",
							"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Inspections/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
						res += this.ShowControl(this.GetDecoratedName("gInspections") + "_Outer", result);
					}

				}
			}
			return res;
		}

		/// <summary>
		/// Queues show or hide commands for the endorsement viewer's tab pages on the "tpEndrInfo"
		/// tab control. The endorsement information page is always shown, and each other page
		/// follows its own view right.
		/// </summary>
		protected Result SetAccessOnTabPanes(IEndorsement oEndorsement)
		{
			Result res = Result.Success;
			bool result = true;
			if (oEndorsement != null)
			{
				string endrType = oEndorsement.EndorsementType.Code;
				string licType = oEndorsement.LicenseApplication.LicenseType.LicenseType;
				string licStatus = oEndorsement.LicenseApplication.BusinessLicenseStatus.Code;
				
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrViewerEndr", true));

				result = this.CurrentUser.HaveAccRight(
					"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Status History/View Status History",
					"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Status History/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrViewerStatus", result));

				result = this.CurrentUser.HaveAccRight(
					"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Fees/View Fees",
					"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Fees/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrViewerFees", result));

				bool accGetCond = this.CurrentUser.HaveAccRight(
					"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Conditions/View Conditions",
					"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Conditions/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
				bool accGetReview = this.CurrentUser.HaveAccRight(
					"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Reviews/View Reviews",
					"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Reviews/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
				bool accGetInsp = this.CurrentUser.HaveAccRight(
					"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Inspections/View Inspections",
					"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Inspections/View/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);

				// The activities page holds three grids, so it is shown when any one of the
				// conditions, reviews or inspections view rights is granted; for example false,
				// true, false still shows it.
				result = accGetCond || accGetReview || accGetInsp ? true : false;
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrViewerAct", result));

				result = this.CurrentUser.HaveAccRight(
					"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Endorsement/View Detail",
					"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Endorsement/View Detail/Status/" + oEndorsement.LicenseApplication.BusinessLicenseStatus.Code);
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrDetail", result));

			}
			else
			{
				// With no endorsement every page except the endorsement information page is
				// hidden, and that page gets no command here.
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrViewerStatus", false));
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrViewerFees", false));
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrViewerAct", false));
				res += this.Page.AddCommand(new CmdShowTab("tpEndrInfo", "tpgEndrDetail", false));
			}
			return res;
		}

		/// <summary>
		/// Sets the action menu and save controls from three rights. Precondition: oEndr must not
		/// be null, because its properties are read before any check; both callers test for null
		/// first.
		/// </summary>
		protected Result SetAccessButtonItems(IEndorsement oEndr)
		{
			Result res = Result.Success;
			bool result;
			bool canSave = false;
			bool canChangeStatus = false;

			string licType = oEndr.LicenseApplication.LicenseType.LicenseType;
			string endrType = oEndr.EndorsementType.Code;
			string licStatus = oEndr.LicenseApplication.BusinessLicenseStatus.Code;

			result = this.CurrentUser.HaveAccRight(
				"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/Action Menu/Change Endorsement Site",
				"CDR/Business License/Status Codes/Endorsement/View Endorsement/Action Menu/Change Endorsement Site/Status/" + licStatus);
			// The change-site right both shows the "mcChangeAddress" menu command and enables the
			// "btAction" button, so without it the whole action button is disabled.
			res += this.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeAddress", result));
			res += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", !result));

			canSave = this.CurrentUser.HaveAccRight(
				"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Endorsement/Change Endorsement Information",
				"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Endorsement/Change Endorsement Information/Status/" + licStatus);
			// Only disables these controls; nothing here re-enables them when the right is
			// granted.
			if (!canSave)
			{
				res += this.EnableControl("EBTransferBy", false);
				res += this.EnableControl("htmlEndrComments", false);
			}

			canChangeStatus = this.CurrentUser.HaveAccRight(
				"CDR/Business License/Application Types/" + licType + "/Endorsement/" + endrType + "/View Endorsement/View Endorsement/Change Endorsement Status and State",
				"CDR/Business License/Status Codes/Endorsement/View Endorsement/View Endorsement/Change Endorsement Status and State/Status/" + licStatus);

			if (!canChangeStatus)
			{
				res += this.EnableControl("EBProcessState", false);
				res += this.EnableControl("ddbEndrStatus", false);

			}

			// Save stays enabled if either right is held: canSave false and canChangeStatus true
			// gives !false && !true = false, so the button is not disabled.
			res += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btSave", !canChangeStatus && !canSave));

			return res;
		}

		/// <summary>
		/// Puts the endorsement type's configured detail page into the detail container. It removes
		/// any extension added earlier, loads the extension named by DetailPageName, links it to
		/// the endorsement and stores it in state. It then adds it directly during a view-page
		/// render or swaps it in through a command on a later request.
		/// </summary>
		private Result ShowDetailPage()
		{
			Result result = Result.Success;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null)
			{

				if (endr.EndorsementType.DetailPageName.Length > 0 && endr.EndorsementType.DetailPageName.CompareTo(" ") != 0)
				{
					// Removes the previously added extension first so repeated calls from
					// Next/Previous do not stack extensions; the state value is cleared only if
					// removal succeeded.
					if (GetStateValue(m_CurrPgExt) != null)
					{
						result = this.RemoveExtensionChild(GetStateValue(m_CurrPgExt) as AgencyPageExtension);

						if (result.IsSuccess)
							this.ClearStateValue(m_CurrPgExt);
					}
					AgencyPageExtensionColl apec			= null;
					ArrayList				alPVInfo        = new ArrayList();
					alPVInfo.Add(endr.EndorsementType.DetailPageName);
					// Uses += so an earlier removal failure is kept in the result, which then
					// blocks the extension from being loaded below.
					result += ServerApplication.GetPageExtensionCollection(alPVInfo, out apec);


					if (result.IsSuccess && apec != null)
					{
						// Only the first extension of the returned collection is used, since the
						// request lists a single page name.
						AgencyPageExtension ape = apec[0];
						if (ape != null)
						{
							// Setting ParentComponent before saving gives the extension the
							// endorsement as its data source.
							ape.ParentComponent = endr;
							SaveStateValue(m_CurrPgExt, ape);

							if (this.InViewPage)
							{
								UserControlContainer ucc;
								if ((ucc = FindControl("uccDetailSwap") as UserControlContainer) != null)
								{
									SaveStateValue(m_uccDetailSwap, ucc.ClientID);

									//Assign an instance to the extension page
									ucc.AppletId = VContext.InstanceId;
									ucc.AppletMoniker = VContext.Moniker.MonikerName;

									result = ServerControlUtils.AddPageExtension(ape, ucc, "EndorsementInformationViewerDetail.ascx");
									if (result.IsSuccess)
									{
										InfoViewerPage.InitControlForInfoViewer(ucc);
									}
								}
								else
								{
									// Reports an error when the view page has no "uccDetailSwap"
									// container to receive the extension.
									result = new Result(this, 0, ResultSeverity.Error,"Unable to find the endorsement detail user control.");
								}
							}
							else
							{
								string strUccDetail;
								CmdSwapAgencyView oSwap;

								// Outside the view page the container is addressed by the client
								// ID saved during InitialLoad(id) or the earlier branch, not found
								// as a control.
								strUccDetail = this.GetStateValue(m_uccDetailSwap) as string;

								result = ServerControlUtils.SwapPageExtension(ape, VContext, strUccDetail, out oSwap);

								if (oSwap != null && oSwap.Content != null)
									InfoViewerPage.InitControlForInfoViewer(oSwap.Content);
							}
						}
					}
				}
				else
				{
					// No usable detail page name: shows the DetailNo control in the saved
					// container instead.
					string strUccDetail = this.GetStateValue(m_uccDetailSwap) as string;
					this.SwapView(strUccDetail, this.PagePath + "/EndorsementInformationViewerDetailNo.ascx");
				}
			}
			return result;
		}

		/// <summary>
		/// Opens the standard operating procedures page as a 600 by 436 modal; an exception is
		/// shown in an error box and the method still returns the initial Success.
		/// </summary>
		public Result OpenSOP()
		{
			Result res = Result.Success;
			try
			{
				res = this.OpenModalWindow(this.PagePath + "/LicenseStdOperatingProcedures.aspx", 600, 436, "Standard Operating Procedures");
			}
			catch (Exception ex)
			{
				this.OpenErrorBox(ex);
			}

			return res;
		}

		/// <summary>
		/// Saves the endorsement only after confirming its milestone exists and page validation
		/// passes. On success it queues the update-success command, and a missing milestone
		/// produces a validation message instead of a save.
		/// </summary>
		public Result SaveEndorsement()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null)
			{
				Result res = endr.ProcessState.LoadByID();
				// A successful load that finds no row still counts as invalid, so only an existing
				// milestone reaches the validation and update.
				if (res.IsSuccess && !res.IsNoDataFound)
				{
					if (base.ValidatePageControls())
					{
						result = ((IComponent)endr).Update();
						if (result.IsSuccess)
						{
							result += this.Page.AddCommand(new CmdUpdateRecordSuccess());
						}
					}
				}
				else
				{   //validation message is not set appropriately when the milestone code is invalid
					string strMessage = "";
					// Looks up a localized "InvalidMilestone" message and falls back to the
					// built-in English text when no local string exists.
					Result resMsg = this.LoadLocalString(ref strMessage, "InvalidMilestone");
					if (resMsg.IsNoDataFound)
						strMessage = "Invalid endorsement milestone";

					EditBox ebLicProcessState = (EditBox)FindControl("EBProcessState");
					// Attaches the message to the milestone edit box when it is on the page,
					// otherwise shows it in a message box.
					if (ebLicProcessState != null)
						base.SetValidationMessage("EBProcessState", strMessage);
					else
						this.OpenMessageBox(strMessage);
				}
			}
			return result;
		}

		/// <summary>
		/// After the base moves to the next record, resets the SOP and navigation buttons and, when
		/// a detail container was recorded, rebuilds the detail page for the newly shown
		/// endorsement.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			result = base.InfoNextButtonClicked(val, windowClosed);
			if (result.IsSuccess)
			{
				DisableButtons();
				string strUccDetail = this.GetStateValue(m_uccDetailSwap) as string;

				if (strUccDetail != null && strUccDetail.Length > 0)
				{
					result = ShowDetailPage();
				}
			}
			return result;
		}

		/// <summary>
		/// Mirror of InfoNextButtonClicked for moving to the previous record.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			result = base.InfoPreviousButtonClicked(val, windowClosed);
			if (result.IsSuccess)
			{
				DisableButtons();
				string strUccDetail = this.GetStateValue(m_uccDetailSwap) as string;

				if (strUccDetail != null && strUccDetail.Length > 0)
				{
					result = ShowDetailPage();
				}
			}
			return result;
		}

		/// <summary>
		/// Return callback of the status-check child applet: reloads the endorsement and refreshes
		/// the status log grid when its state is present.
		/// </summary>
		public Result OnCheckEndorsementClosed(params object[] info)
		{
			Result result = Result.Success;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null)
			{
				result = endr.LoadByKey();

				GridState gridState = (GridState)GetControlValueContaining("gEndrStatusLog");
				if (gridState != null)
				{
					gridState.Refresh(true);
				}
			}

			return result;
		}

		/// <summary>
		/// Before reloading, saves the endorsement's initiator employee ID and comments into state,
		/// then opens the status-check child applet only if the reload succeeded and the key is
		/// greater than 1.
		/// </summary>
		public Result OnCheckEndrStatus()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null && endr.EndorsementKey > 1)
			{
				SaveStateValue(m_InitBy, endr.InitiatedBy.EmployeeID);
				SaveStateValue(m_Comments, endr.Comments);
				result = endr.LoadByKey();
				if (result.IsSuccess)
				{
					result = this.CallChildApplet("Welririx.CDR.BusinessLicense.EndorsementCheckStatusApplet",
						new EventDelegate(OnCheckEndorsementClosed), true, endr.EndorsementKey);
				}
			}
			return result;
		}

		/// <summary>
		/// Return callback of the milestone picker: copies the selected key into "EBProcessState"
		/// only when the first argument is a GridState whose selected key is a string; it always
		/// returns Success.
		/// </summary>
		public Result OnEndorsementMilestonePopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				object oKey = ((GridState)info[0]).SelectedKey;
				if (oKey is string)
					SetControlValueContaining("EBProcessState", oKey.ToString());
			}

			return Result.Success;
		}

		/// <summary>
		/// Opens the milestone picker with the license type key and the endorsement type so the
		/// child can offer matching milestones.
		/// </summary>
		public Result OnEndorsementMilestonePopup()
		{
			Result result = Result.Success;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null)
			{
				result = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseProcessStatePopupApplet",
					new EventDelegate(OnEndorsementMilestonePopupClosed), true, endr.LicenseApplication.LicenseType.LicenseTypeKey, endr.EndorsementType);

			}

			return result;
		}

		/// <summary>
		/// Return callback of the site update child applet: reloads only when the child passed back
		/// a non-null first argument.
		/// </summary>
		public Result UpdateAddress(params object[] obj)
		{
			Result result = Result.Success;
			if (obj.Length > 0 && obj[0] != null)
			{
				result = this.ReloadEndorsement();
			}
			return result;
		}

		/// <summary>
		/// Reloads the endorsement, refreshes every grid state found among the posted control
		/// values (not only those of the current tab), and on a successful load pushes the data to
		/// child applets.
		/// </summary>
		public Result ReloadEndorsement()
		{
			Result result = Result.Success;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null)
			{
				result = endr.LoadByKey();
				foreach (object obj in this.VContext.ControlValues.Values)
				{
					if (obj is GridState)
					{
						GridState state = (GridState)obj;
						state.Refresh(true);
					}
				}
				if (result.IsSuccess)
					result = this.ToChildApplets();

			}
			return result;
		}

		/// <summary>
		/// Unlike the other launchers there is no null or key check, so the endorsement must be in
		/// CompList.
		/// </summary>
		public Result OnChangeAddress()
		{
			Result result = Result.Success;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			result = this.CallChildApplet("Welririx.CDR.BusinessLicense.EndorsementSiteUpdateApplet", new EventDelegate(UpdateAddress), endr.EndorsementKey);

			return result;
		}

		/// <summary>
		/// Both the status/state and information update applets return through OnEndorsementReload.
		/// </summary>
		public Result OnChangeStatusState()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null && endr.EndorsementKey > 1)
			{
				result = this.CallChildApplet("Welririx.CDR.BusinessLicense.EndorsementStatusStateUpdateApplet",
					new EventDelegate(OnEndorsementReload), endr.EndorsementKey);
			}

			return result;
		}

		public Result OnChangeEndorsementInfo()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (endr != null && endr.EndorsementKey > 1)
			{
				result = this.CallChildApplet("Welririx.CDR.BusinessLicense.EndorsementInfoUpdateApplet",
					new EventDelegate(OnEndorsementReload), endr.EndorsementKey);
			}

			return result;
		}

		/// <summary>
		/// Opens the address viewer for the endorsement's address. It loads the endorsement first
		/// if needed and does nothing for an address key of 1 or less.
		/// </summary>
		public Result OnAddressInfoViewer()
		{
			Result result = Result.Success;
			int addressKey;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);

			if (endr == null)
				return result;

			if (!endr.IsLoaded)
				endr.LoadByKey();

			addressKey = endr.Address.AddressKey;

			if (addressKey <= 1)
				return result;

			// Records which control opened the popup under the instance-specific session key;
			// CleanUpStateSettings removes it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = this.CallChildApplet("Welririx.Property.AddressViewerApplet", null, addressKey, true);

			return result;
		}

		/// <summary>
		/// Reload callback. An int first argument becomes the endorsement key and, after a reload,
		/// advances the endorsement and then its license application to their next states. Any
		/// other non-null argument or no argument just reloads.
		/// </summary>
		public Result OnEndorsementReload(params object[] keys)
		{
			Result result = Result.Success;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);
			if (keys != null && keys.Length > 0 && endr != null && keys[0] != null)
			{
				if (keys[0] is int)
				{
					endr.EndorsementKey = (int)keys[0];
					result += ReloadEndorsement();
					if (result.IsSuccess)
						result = endr.ProcessNextState();
					if (result.IsSuccess)
						result += endr.LicenseApplication.ProcessNextState();
					else if (result.Code == Endorsement.NoNextState)
						result = Result.Success;
				}
				else
				{
					// LoadByKey runs here and again inside ReloadEndorsement, so the endorsement
					// is loaded twice on this path.
					result = endr.LoadByKey();
					result += ReloadEndorsement();
				}
			}
			else if (endr != null)
			{
				result = endr.LoadByKey();
				result += ReloadEndorsement();
			}
			return result;
		}

		/// <summary>
		/// Enables the SOP button only when the endorsement type has non-blank SOP text. It hides
		/// Next and Previous once when the viewer was opened from the status grid. Precondition:
		/// the endorsement must be in CompList.
		/// </summary>
		private Result DisableButtons()
		{
			Result res = Result.Success;

			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);

			bool     disableSOPBtn  = true;
			string   sStdOpProc     = endr.EndorsementType.StandardOperatingProcedure;

			// Whitespace-only text counts as empty; for example "   " trims to "" and keeps the
			// button disabled.
			if (sStdOpProc != null && sStdOpProc.Trim() != "")
			{
				disableSOPBtn = false;
			}

			res += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btnSOP", disableSOPBtn));

			if (GetStateValue("IsCheckStatusGrid") != null)
			{
				if ((bool)GetStateValue("IsCheckStatusGrid") == true)
				{
					Button btnNext = (Button)FindControl("btNext");
					Button btnPrevious = (Button)FindControl("btPrevious");

					if (btnNext != null)
						btnNext.Visible = false;
					if (btnPrevious != null)
						btnPrevious.Visible = false;
				}

				// The flag is cleared whenever it was present, true or false, so the hiding
				// applies only to the first call after InitView.
				ClearStateValue("IsCheckStatusGrid");
			}

			return res;
		}

		/// <summary>
		/// Tries to move the endorsement to its next milestone, then writes the milestone code and
		/// status into the milestone and status controls whether or not the move succeeded.
		/// </summary>
		private Result NextMilestone()
		{
			Result result = Result.Success;
			IEndorsement endr = (IEndorsement)CompList.GetByID(m_Endorsement);

			//try to move to the next milestone.
			int processStateKey = endr.ProcessState.ProcessStateKey;

			result = endr.ProcessNextState();

			// If ProcessNextState reports no next state but the key changed, the key taken before
			// the call is restored and reloaded. For example, starting at key 40 and left at 41
			// with no next step, the key returns to 40.
			if (!result.IsSuccess && result.Code == Endorsement.NoNextState && processStateKey != endr.ProcessState.ProcessStateKey)
			{   //if the endorsement state is in a milestone step that does not have any next step, clear that last milestone processed and load the current milestone.
				endr.ProcessState.ProcessStateKey = processStateKey;
				result = endr.ProcessState.LoadByKey();
			}

			// Appended with +=, so a failed state move stays in the result while the controls are
			// still updated.
			result += SetControlValueContaining("EBProcessState", endr.ProcessState.Code);
			result += SetControlValueContaining("ddbEndrStatus", endr.Status);

			return result;
		}

		#endregion
	}
}
