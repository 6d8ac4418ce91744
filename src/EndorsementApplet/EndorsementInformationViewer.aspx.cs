/*
 * Information viewer for one endorsement, built on InfoViewerPage. OnInit binds the key, type and
 * address controls to paths under "Endorsement" and sets click rules for the SOP and Save buttons.
 * It then fills the tab pane with five tab pages, each given a title and a fill rule. Page_Load
 * runs after Init and replaces the init-time header title with "Endorsement InfoViewer".
 */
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
        /// <summary>
        /// Declared but given no click rule here, unlike btnSOP and btSave.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.Property.AddressControl uccEndrAddress;
        protected Welririx.UI.Web.Controls.Button btnSOP;
        protected Welririx.UI.Web.Controls.TabPane tpEndrInfo;
        protected Welririx.UI.Web.Controls.TabPage tpgEndrViewerEndr;
        protected Welririx.UI.Web.Controls.TabPage tpgEndrViewerStatus;
        protected Welririx.UI.Web.Controls.TabPage tpgEndrViewerFees;
        protected Welririx.UI.Web.Controls.TabPage tpgEndrViewerAct;
        protected Welririx.UI.Web.Controls.TabPage tpgEndrDetail;
        protected Welririx.UI.Web.Controls.Button btSave;
        /// <summary>
        /// Declared but given no click rule here.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button btAction;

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
            this.EBEndorsementKey.Bind = "Endorsement.EndorsementKey";
            this.EBEndorsementType.Bind = "Endorsement.EndorsementType.Code";
            this.uccEndrAddress.Bind = "Endorsement.Address.AddressKey";
            this.btnSOP.ClickRuleId = "OpenSOP";
            this.btSave.ClickRuleId = "SaveEndorsement";
            this.AddTab(this.tpgEndrViewerEndr, "Endorsement", "Rule_swpEndorsementInfo");
            this.AddTab(this.tpgEndrViewerStatus, "Status History", "Rule_swpStatus");
            this.AddTab(this.tpgEndrViewerFees, "Fees", "Rule_swpFees");
            this.AddTab(this.tpgEndrViewerAct, "Activities", "Rule_swpActivities");
            this.AddTab(this.tpgEndrDetail, "Detail", "Rule_swpEndrDetail");
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Tabs join the pane's Pages list in call order: Endorsement, Status History, Fees,
		/// Activities, Detail.
		/// </summary>
		private void AddTab(Welririx.UI.Web.Controls.TabPage tab, string title, string fillRule)
		{
			tab.Title = title;
			// The fill rule goes into Method, such as "Rule_swpFees" for the Fees tab.
			tab.Method = fillRule;
			this.tpEndrInfo.Pages.Add(tab);
			// Added to Controls as well so the tab becomes part of the ASP.NET control tree, not
			// just the pane's page list.
			this.tpEndrInfo.Controls.Add(tab);
		}
		#endregion
	}
}
