/*
 * Runs the milestone search popup. InitView stores the license type key in applet state, and the
 * endorsement overload also stores a flag there. SetDefaultValues puts a fresh LicenseProcessState
 * component in CompList for the search box to bind to. PerformSearch then appends filters built
 * from that state to the criteria it receives.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Pick a milestone (process state) of a license type: lists the type's milestones (for an endorsement,
    /// those used for endorsements); the picked row's key is the milestone's code, and its
    /// LicenseProcessState.ProcessStateKey cell the milestone's key.
    /// </summary>
    public class LicenseProcessStatePopupApplet : SearchApplet
    {
        const string m_PROCESSSTATE = "LicenseProcessState";
        const string m_APPLTYPEKEY = "ApplTypeKey";
        const string m_ENDORSEMENT = "ForEndorsement";

        public LicenseProcessStatePopupApplet()
        {
            SearchPerformToWindow = true;
        }

        protected override string PageUrl
        {
            get { return PagePath + "/LicenseProcessStatePopup.ascx"; }
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue(m_APPLTYPEKEY);
            // The flag is only ever set, never reset to false by a plain InitView, so a flag left
            // here would keep filtering a later non-endorsement opening.
            this.ClearStateValue(m_ENDORSEMENT);
        }

        public Result InitView(int licenseTypeKey)
        {
            return InitView(true, licenseTypeKey);
        }

        public Result InitView(bool modal, int licenseTypeKey)
        {
            SaveStateValue(m_APPLTYPEKEY, licenseTypeKey);
            return base.InitView(modal, true, PageUrl, new DBOperativeCollection());
        }

        public Result InitView(bool modal, int licenseTypeKey, IEndorsementType endorsementType)
        {
            // The flag is stored before the shared overload opens the view, so it is already in
            // state for any search that follows.
            SaveStateValue(m_ENDORSEMENT, true);
            return InitView(modal, licenseTypeKey);
        }

        protected override Result SetDefaultValues()
        {
            Result status = base.SetDefaultValues();
            if (CompList != null)
            {
                CompList.Clear();
            }
            CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseProcessState", Context.CurrentUser), m_PROCESSSTATE);
            return status;
        }

        public override Result ClearForm()
        {
            // Empties the criteria component's fields before the base form reset.
            CompList.GetById<ILicenseProcessState>(m_PROCESSSTATE).Clear();
            return base.ClearForm();
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            // A null collection from the caller is replaced with a new one, so the type filter can
            // still be appended.
            if (wheres == null)
                wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.LicenseTypeKey", ComparisonOperator.Equal, GetStateValue(m_APPLTYPEKEY)));
            // Only the flag's presence is tested, since it is only ever stored as true.
            if (GetStateValue(m_ENDORSEMENT) != null)
                wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.IsUsedForEndorsement", ComparisonOperator.Equal, true));
            return base.PerformSearch(wheres, substitute);
        }
    }
}
