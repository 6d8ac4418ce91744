/*
 * Page for entering one endorsement. OnInit binds the type, status, comments and address controls
 * to paths under "Endorsement". It sets "OpenSOP" as the SOP button's click rule. It then builds
 * the Next, Save and Finish buttons in code and puts them on the navigation bar, each with its own
 * click rule, such as "OnEndorsementSave".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Server;
using Welririx.Core.Security.Client;
using Welririx.Core.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Navigation;
using Welririx.UI.Web.Events;
using Welririx.ExceptionHandling;
using Welririx.Security.Client;

namespace Welririx.CDR.BusinessLicense
{
	public class CreateEndorsement : Welririx.UI.Web.Controls.Page
	{
        #region - Controls -

        protected Welririx.UI.Web.Controls.NavigationBar NBCreateEndorsement;
        protected Welririx.UI.Web.Controls.EditBox EBEndorsementType;
        protected Welririx.UI.Web.Controls.HTMLComments htmlEndrComments;
        protected Welririx.UI.Web.Controls.GroupBox gbEndrComments;
        protected Welririx.UI.Web.Controls.DropDownBox ddbEndrStatus;
        /// <summary>
        /// Bound to Endorsement.Address.AddressKey, so the control works from the address key, not
        /// the address fields.
        /// </summary>
        protected Welririx.Property.AddressControl uccEndrAddress;
        protected Welririx.UI.Web.Controls.Button btnSOP;
        protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
        protected Welririx.UI.Web.Controls.GroupBox GBEndorsement;

        #endregion

        #region - Methods -

		/// <summary>
		/// Page_Load is attached to Load in InitializeComponent but does nothing.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// AddNavButton runs from OnInit on every request, so these dynamic buttons exist again
			// on each postback.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.EBEndorsementType.Bind = "Endorsement.EndorsementType.Code";
			this.ddbEndrStatus.Bind = "Endorsement.Status";
			this.htmlEndrComments.Bind = "Endorsement.Comments";
			this.uccEndrAddress.Bind = "Endorsement.Address.AddressKey";
			this.btnSOP.ClickRuleId = "OpenSOP";
			this.AddNavButton("btnEndrNext", "OnEndorsementNext");
			this.AddNavButton("btnEndrSave", "OnEndorsementSave");
			this.AddNavButton("btnEndrFinish", "OnFinishEndorsementSave");
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>A button of the navigation bar (Next, Save, Finish).</summary>
		private void AddNavButton(string id, string rule)
		{
			// A new button per call; the ID must be unique in the bar, since the three calls use
			// distinct IDs.
			Welririx.UI.Web.Controls.Button button = new Welririx.UI.Web.Controls.Button();
			button.ID = id;
			button.ClickRuleId = rule;
			// Items is the bar's own button list.
			this.NBCreateEndorsement.Items.Add(button);
			// Controls is the ASP.NET control tree; without this call the button would not join
			// the page hierarchy.
			this.NBCreateEndorsement.Controls.Add(button);
		}
		#endregion
	}
}
