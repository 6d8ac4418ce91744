using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Pick an endorsement type of a license type: searches the license type's endorsement types by code and
    /// description; the picked row hands back EndorsementType.EndorsementTypeKey and EndorsementType.Code.
    /// Opened with the license type's key it can list only the types the user may create on a license in
    /// the given status.
    /// </summary>
    public class LicenseEndorsementPopupApplet : SearchApplet
    {
        const string m_ENDORSEMENTTYPE = "EndorsementType";
        const string m_APPLTYPEKEY = "ApplTypeKey";
        const string m_CREATERIGHTS = "CreateRightsFor";

        public LicenseEndorsementPopupApplet()
        {
            DefaultTitle = "Endorsement Types";
        }

        protected override string PageUrl
        {
            get { return PagePath + "/LicenseEndorsementPopup.ascx"; }
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_APPLTYPEKEY);
            ClearStateValue(m_CREATERIGHTS);
        }

        protected override Result SetDefaultValues()
        {
            Result status = base.SetDefaultValues();
            CompList.Clear();
            CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.EndorsementType"), m_ENDORSEMENTTYPE);
            return status;
        }

        /// <summary>The endorsement types of the license type of that code.</summary>
        public Result InitView(bool modal, string licenseType)
        {
            ILicenseType type = NewComponent<ILicenseType>();
            type.LicenseType = licenseType;
            type.LoadByID();
            return InitView(modal, type.LicenseTypeKey, false, null);
        }

        /// <summary>The endorsement types of the license type of that key; with <paramref name="createOnly"/>, those the user may create on a license in status <paramref name="licenseStatus"/>.</summary>
        public Result InitView(bool modal, int licenseTypeKey, bool createOnly, string licenseStatus)
        {
            SaveStateValue(m_APPLTYPEKEY, licenseTypeKey);
            if (createOnly) SaveStateValue(m_CREATERIGHTS, licenseStatus ?? "");
            return base.InitView(modal, true, PageUrl, new DBOperativeCollection());
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            if (wheres == null)
                wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "EndorsementType.LicenseTypeKey", ComparisonOperator.Equal, GetStateValue(m_APPLTYPEKEY)));
            return base.PerformSearch(wheres, substitute);
        }

        /// <summary>Leaves out the types the user may not create, when asked to.</summary>
        protected override Result LoadGridData(DataTablePager table, GridState gridState)
        {
            string status = (string)GetStateValue(m_CREATERIGHTS);
            if (status != null)
            {
                ILicenseType type = NewComponent<ILicenseType>();
                type.LicenseTypeKey = (int)GetStateValue(m_APPLTYPEKEY);
                type.LoadByKey();
                foreach (DataRow row in table.Select())
                    if (!CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + type.LicenseType + "/Endorsement/" + row["Code"] + "/Create Endorsement/Create Endorsement",
                        "CDR/Business License/Status Codes/Endorsement/Create Endorsement/Create/Status/" + status))
                        table.Rows.Remove(row);
            }
            return base.LoadGridData(table, gridState);
        }
    }
}
