/*
 * Code-behind page class for the license application edit screen. It declares the controls of its
 * markup as protected fields. During initialization it sets the header title to "Job Description",
 * gives the page its ID and attaches Page_Load to the Load event. InitializeComponent runs from
 * OnInit, so these settings are in place before the base page's own initialization, and
 * Page_Load's body is empty.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Common.Cache;
using Welririx.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR.Permit;
using Welririx.CDR.Review;
using Welririx.CDR.Cache;
using Welririx.CDR.Inspections;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Page for editing a license application.
	/// </summary>
	public class LicenseApplicationEdit : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Each protected control field is filled by ASP.NET from the markup control whose ID
		/// matches the field name, so a field renamed here without changing the markup stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button btHome;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Button button4;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.Button button5;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgApplicationEdit;
		protected Welririx.UI.Web.Controls.Button btSummary;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		protected Welririx.UI.Web.Controls.EditBox ebBusinessName;
		protected Welririx.UI.Web.Controls.EditBox ebDBAName;
		protected Welririx.UI.Web.Controls.Button btnStartInfo;
		protected Welririx.UI.Web.Controls.DropDownBox ddTypeOfBusiness;
		protected Welririx.Property.AddressControl uccBusLicenseAddress;
        protected Welririx.UI.Web.Controls.GridColumn gcAddress;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.Grid grAssocProp;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseCategory;
		protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox PriorityEditBox;
		
		#region Event Handlers

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit, which raises the Init event, so any
		/// Init handler already sees the page ID and HeaderTitle set.
		/// </summary>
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
			// Set the header title
			HeaderTitle = "Job Description";
			// Give the page its ID
			ID = "LicenseApplicationEdit";
			// Wireup the page Load event
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Page_State
		private void Page_Unload(object sender, System.EventArgs e)
		{
		}
		#endregion
	}
}
