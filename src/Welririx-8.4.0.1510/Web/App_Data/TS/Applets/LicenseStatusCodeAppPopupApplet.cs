/*
 * Search popup that lists license status codes valid today, optionally narrowed by code and
 * license type. InitView picks one of two layouts through ShowApTypeControl. It either keeps the
 * license type string in state or resolves it to a key stored in session under a per-instance
 * name, then sets InitialLoad. The first PerformSearch builds its filters from those InitView
 * values; later searches copy the form boxes into the StatusCodeLink component instead. When a
 * session exists, each search adds the type key, date-range and single-space-code filters before
 * calling the base search.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Util;
using Welririx.Search;
using Welririx.UI.Web.Styling;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;
using System.Collections;
using Welririx.UI.Web.Controls;
using System.Web.UI;
using Welririx.Core.Collections;
using Welririx.CDR.Address;

namespace Welririx.CDR.BusinessLicense
{
    public class LicenseStatusCodeAppPopupApplet: SearchApplet
    {
        const string m_STATUSCODELINK = "StatusCodeLink";
        const string m_PAGENAV = "PageNav";
        const string m_INITLOAD = "InitialLoad";
        const string m_APPLTYPE = "ApplLicType";

        /// <summary>
        /// Instance field, not applet state: each InitView overload sets it, and it chooses the
        /// layout PageUrl returns.
        /// </summary>
        private bool ShowApTypeControl = false;

        public LicenseStatusCodeAppPopupApplet()
        {
            SearchPerformToWindow = true;
        }

        protected override string PageUrl
        {
            get
            {

                if (ShowApTypeControl)
                    return PagePath + "/LicenseStatusCodeAppPopup.ascx"; 	    
                else
                    return PagePath + "/LicenseStatusCodeAppPopupWApType.ascx";
            }
        }

        /// <summary>
        /// Prefixing the context's InstanceId gives each popup instance its own session slot for
        /// the license type key.
        /// </summary>
        protected string SessionApplTypeKey
        {
            get
            {
                return ((Welririx.Core.Context)base.VContext).InstanceId + "_APPLTYPEKEY";
            }
        } 

        /// <summary>
        /// Returns an empty string when nothing is stored, so PerformSearch can test Length without
        /// a null check.
        /// </summary>
        protected string ApplLicType
        {
            get
            {
                return GetStateValue(m_APPLTYPE) != null ? GetStateValue(m_APPLTYPE).ToString() : "";
            }
            set
            {
                SaveStateValue(m_APPLTYPE, value);
            }
        }

        /// <summary>
        /// Removes the per-instance type key from session as well as this applet's state keys.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            if (VContext.Session != null && VContext.Session[SessionApplTypeKey] != null)
                VContext.Session.Remove(SessionApplTypeKey);

            base.CleanUpStateSettings();
            this.ClearStateValue( m_PAGENAV);
            this.ClearStateValue(m_INITLOAD);
            this.ClearStateValue(m_APPLTYPE);
        }
        

        /// <summary>
        /// With showTypeWindow true, the type string is kept in ApplLicType and becomes a Like
        /// filter on the first search. Otherwise the type is looked up with LoadByID and its key
        /// stored in session, which PerformSearch turns into an Equal filter when the key is above
        /// 1.
        /// </summary>
        public Welririx.Core.Result InitView(bool modal, string licenseType, bool showTypeWindow)
        {

            ShowApTypeControl = showTypeWindow;
            if (showTypeWindow)
            {
                ApplLicType = licenseType;
            }
            else
            {
                ILicenseType LicenseTypeComponent = (ILicenseType)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseType", null, CurrentUser);
                if (LicenseTypeComponent != null)
                {
                    LicenseTypeComponent.LicenseType = licenseType;

                    LicenseTypeComponent.LoadByID();
                    VContext.Session[SessionApplTypeKey] = LicenseTypeComponent.LicenseTypeKey;

                }
            }

            // load by default using the parameters
            IStatusCodeLink StatusCodeLink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
            // InitialLoad stops the first PerformSearch from copying the form boxes over this
            // prefilled type.
            StatusCodeLink.LicenseTypeKey.LicenseType = licenseType;
            SaveStateValue(m_INITLOAD, true);

            return base.InitView(modal, true, PageUrl, new DBOperativeCollection());
        }

        /// <summary>
        /// A non-empty StatusCode yields a one-entry list holding a Like on the code, which the
        /// first PerformSearch takes as the code to search for. A null or empty StatusCode falls
        /// through to the three-argument overload.
        /// </summary>
        public Welririx.Core.Result InitView(bool modal, string applType, bool showTypeWindow, string StatusCode)
        {

            ShowApTypeControl = showTypeWindow;

            if (!String.IsNullOrEmpty(StatusCode))
            {
                IStatusCodeLink StatusCodeLink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
                StatusCodeLink.StatusCode.Code = StatusCode;
                StatusCodeLink.LicenseTypeKey.LicenseType = applType;

                DBOperativeCollection ocNoEffectiveDate = new DBOperativeCollection();
                ocNoEffectiveDate.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.StatusCode.Code", ComparisonOperator.Like, StatusCode));
                if (showTypeWindow)
                {
                    ApplLicType = applType;
                }
                else
                {
                    ILicenseType LicenseTypeComponent = (ILicenseType)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseType", null, CurrentUser);
                    if (LicenseTypeComponent != null)
                    {
                        LicenseTypeComponent.LicenseType = applType;

                        LicenseTypeComponent.LoadByID();
                        VContext.Session[SessionApplTypeKey] = LicenseTypeComponent.LicenseTypeKey;
                    }
                }
                SaveStateValue(m_INITLOAD, true);

                return base.InitView(modal, true, PageUrl, ocNoEffectiveDate);
            }

            return this.InitView(modal, applType, showTypeWindow); 
        }
        
		/// <summary>
		/// Stores a new page Stack, runs the base defaults, then replaces CompList's contents with
		/// one fresh StatusCodeLink under m_STATUSCODELINK.
		/// </summary>
		protected override Result SetDefaultValues()
		{
            Result status = Result.Success;
			try 
			{
                System.Collections.Stack goBackStack = new System.Collections.Stack();
                if (goBackStack != null)
                {
                    SaveStateValue(m_PAGENAV, goBackStack);
                }

                status = base.SetDefaultValues();

                if (CompList != null)
                {
                    CompList.Clear();
                }
                CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.StatusCodeLink", Context.CurrentUser), m_STATUSCODELINK);
			}
			catch(Exception e) 
			{
				OpenErrorBox(e);
			}

			return status;
		}

        public override Welririx.Core.Result ClearForm()
        {
            IStatusCodeLink iStatusCodeLinkBase = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
            iStatusCodeLinkBase.Clear();
            return base.ClearForm();
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result status = Result.Success;
            String strStatusCode = "";
            // Unboxing throws if InitialLoad was never stored, so InitView must run before any
            // search.
            bool bInitialLoad = (bool)GetStateValue(m_INITLOAD);

            if (!bInitialLoad)
            {
                IStatusCodeLink iStatusCodeLinkBase = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
                iStatusCodeLinkBase.StatusCode.Code = GetControlValContaining<string>("ebStatusCode");
                iStatusCodeLinkBase.LicenseTypeKey.LicenseType = GetControlValContaining<string>("ebApplType");
            }


            if (wheres == null)
                wheres = new DBOperativeCollection();
            else if (wheres.Count > 0)
            {
                // On the first search, the first entry is the status-code filter InitView passed.
                // Its value is kept and the entry removed, to be re-added below. Example:
                // StatusCode ABC gives strStatusCode ABC and an empty list.
                if (bInitialLoad)
                {
                    if (wheres[0].Value == null || wheres[0].Value.ToString().Length == 0)
                        strStatusCode = "";  
                    else
                        strStatusCode = wheres[0].Value.ToString();
                
                    wheres.RemoveAt(0);
                }
            }
            if (wheres != null)
            {
                if (VContext.Session != null)
                {
                    if (bInitialLoad)
                    {
                        

                        // A single remaining entry is removed too, so the first search uses only
                        // the filters built here.
                        if (wheres.Count == 1)
                            wheres.RemoveAt(0);

                        if (strStatusCode.Length > 0)
                            wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.StatusCode.Code", ComparisonOperator.Like, strStatusCode));

                        if (ApplLicType.Length > 0)
                            wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.LicenseTypeKey.LicenseType", ComparisonOperator.Like, ApplLicType));

                        // Cleared so later searches use the form boxes instead of the InitView
                        // values.
                        SaveStateValue(m_INITLOAD, false);
                    }
                    if (VContext.Session[SessionApplTypeKey] != null)
                    {
                        int iLicenseTypeKey = (int)VContext.Session[SessionApplTypeKey];

                        // Only keys above 1 filter by type; 0 or 1 leaves the type unrestricted.
                        if (iLicenseTypeKey > 1)
                            wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.LicenseTypeKey.LicenseTypeKey", ComparisonOperator.Equal, iLicenseTypeKey));
                    }

                    // Two conditions passed with Concatinator.Or: a code with no effective date,
                    // or one on or before today, passes.
                    DBOperativeCollection subWhere1 = new DBOperativeCollection();
                    subWhere1.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.StatusCode.EffectiveDate", ComparisonOperator.IsNull, "null"));
                    subWhere1.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.StatusCode.EffectiveDate", ComparisonOperator.LessThanEqual, ServerApplication.GetDateToday()));

                    wheres.Add(new IDOpNestCollection(subWhere1, Concatinator.Or, Concatinator.Empty));
                    
                    // Likewise for expiry: no expire date, or one after today. Example: a code
                    // expiring today is left out, since GreaterThan excludes today.
                    DBOperativeCollection subWhere2 = new DBOperativeCollection();
                    subWhere2.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.StatusCode.ExpireDate", ComparisonOperator.IsNull, "null"));
                    subWhere2.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.StatusCode.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));

                    wheres.Add(new IDOpNestCollection(subWhere2, Concatinator.Or, Concatinator.Empty));
                    wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "StatusCodeLink.StatusCode.Code", ComparisonOperator.NotEqual, " "));
                }
                // If VContext.Session is null, none of the filters above are added and the base
                // search gets wheres as it stands.
                status = base.PerformSearch(wheres, substitute);
            }

            return status;
        }

    }
}
