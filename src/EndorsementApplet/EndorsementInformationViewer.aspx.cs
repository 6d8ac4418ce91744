using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Security;
using Welririx.Core.Server;
using Welririx.UI.Web.Events;
using Welririx.ExceptionHandling;
using Welririx.CDR.CodeGeneratorExtensions.Interface;
using Welririx.Common.LookupExtensions.Interface;
using Welririx.Contact.FieldExtension.Interface;

namespace Welririx.CDR.BusinessLicense
{
	public class EndorsementInformationViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
        #region - Controls -

        protected Welririx.UI.Web.Controls.NavigationBar NBEndorsementInformationViewer;
        protected Welririx.UI.Web.Controls.EditBox EBEndorsementType;
        protected Welririx.UI.Web.Controls.GroupBox gbEndrInfo;
        protected Welririx.UI.Web.Controls.EditBox EBEndorsementKey;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.Property.AddressControl uccEndrAddress;
        protected Welririx.UI.Web.Controls.Button btnSOP;
        protected Welririx.UI.Web.Controls.TabPane tpEndrInfo;

        #endregion

        #region Methods
		private void Page_Load(object sender, System.EventArgs e)
		{
			// This is the title for the window
			this.HeaderTitle = "Endorsement InfoViewer";
		}
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
            this.HeaderTitle = "Endorsement Information Viewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
