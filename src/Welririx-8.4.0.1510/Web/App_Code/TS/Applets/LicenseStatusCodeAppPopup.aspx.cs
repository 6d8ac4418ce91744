/*
 * Code-behind for the status-code search popup layout that has a license-type edit box. OnInit
 * runs InitializeComponent, which binds both edit boxes and the code and description grid columns
 * to StatusCodeLink paths and hooks an empty Page_Load. LicenseStatusCodeAppPopupApplet loads this
 * layout when showTypeWindow is true.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Util;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Address;

namespace Welririx.CDR.BusinessLicense
{
    public abstract class LicenseStatusCodeAppPopup : UserControl
    {
        #region FormControls
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        protected Welririx.UI.Web.Controls.EditBox ebStatusCode;
        protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
        /// <summary>
        /// Only this layout has the application-type box; on searches after the first, its value is
        /// copied into StatusCodeLink.LicenseTypeKey.LicenseType.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        protected Welririx.UI.Web.Controls.SearchGridLayout cvDiv;
        protected Welririx.UI.Web.Controls.GridColumn gcStatusCode;
        protected Welririx.UI.Web.Controls.GridColumn gcDescription;
        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
        }

        #region Web Form Designer generated code

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.ebStatusCode.Bind = "StatusCodeLink.StatusCode.Code";
            this.ebApplType.Bind = "StatusCodeLink.LicenseTypeKey.LicenseType";
            this.gcStatusCode.Bind = "StatusCodeLink.StatusCode.Code";
            this.gcDescription.Bind = "StatusCodeLink.StatusCode.Description";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

    }
}
