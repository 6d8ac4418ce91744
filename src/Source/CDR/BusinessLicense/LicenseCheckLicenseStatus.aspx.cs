/*
 * Declares the controls of a license status check form and binds its header fields to the license
 * application. InitializeComponent binds the license number, type name, type description, status
 * code, milestone code and milestone comments, and sets the page ID. The status grid, its columns,
 * the show-all check box, the refresh button and the user control container receive no binds here.
 * Page_Load is hooked but empty.
 */
using System;
using System.ComponentModel;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.CDR.BusinessLicense;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseCheckLicenseStatus : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbTradeCheckApplStatus;
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.GridColumn gcTitle;
		protected Welririx.UI.Web.Controls.GridColumn gcItemDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcItemStatus;
		protected Welririx.UI.Web.Controls.Grid gApplStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.EditBox ebStatus;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		/// <summary>
		/// Bound to the comments of the license's process state, not to a status log.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.CheckBox cbShowAll;
		protected Welririx.UI.Web.Controls.GridColumn gcStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbStatus;
		protected Welririx.UI.Web.Controls.Button btRefresh;
		protected Welririx.UI.Web.Controls.GridColumn gcItemNumber;
		protected Welririx.UI.Web.Controls.GroupBox gbApInfo;
		protected Welririx.UI.Web.Controls.UserControlContainer uccStatusGrids;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Binds, ID and the Load handler are set before the base page's OnInit runs.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebAPNo.Bind = "LicenseApplication.LicenseNumber";
			this.ebLicenseType.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.ebApplTypeDesc.Bind = "LicenseApplication.LicenseType.Description";
			this.ebStatus.Bind = "LicenseApplication.BusinessLicenseStatus.Code";
			this.ebProcessState.Bind = "LicenseApplication.ProcessState.Code";
			this.hcComments.Bind = "LicenseApplication.ProcessState.Comments";
			this.ID = "CheckLicenseStatus";
			this.Load += new System.EventHandler(Page_Load);
		}
	}
}
