using System;
using Welririx.Core;
using Welririx.Core.Business;

using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.BusinessLicense
{

    /// <summary>
    ///		Summary description for LicenseConditionTypePopup.
    /// </summary>
    public abstract class LicenseConditionTypePopup : System.Web.UI.UserControl
	{
		/// <summary>
		/// Search fields for condition types. The search starts with effective-only checked.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebConditionType;
		protected Welririx.UI.Web.Controls.EditBox ebDesc;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		protected Welririx.UI.Web.Controls.CheckBox cbEffectiveOnly;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		/// <summary>
		/// Bound to "ConditionType.ConditionTypeKey", the exact string PopupClosed looks for when
		/// reading the selected row. Renaming this binding means PopupClosed finds no key.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcConditionTypeKey;
		protected Welririx.UI.Web.Controls.GridColumn gcCode;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcSupervisor;
		protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
		protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;
		/// <summary>
		/// Handles the Load event.
		/// </summary>
		/// <param name="sender">Standard Param</param>
		/// <param name="e">Standard Args</param>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Adds custom initialization to the Page.Init event.
		/// This method is required by the Web Form Designer.
		/// Do not modify the contents of this method with the code editor.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Bindings are set before base.OnInit, so the grid and edit boxes are bound when the
			// control initializes.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ebConditionType.Bind = "ConditionType.Code";
			this.ebDesc.Bind = "ConditionType.Description";
			this.cbEffectiveOnly.Checked = true;
			this.gcConditionTypeKey.Bind = "ConditionType.ConditionTypeKey";
			this.gcCode.Bind = "ConditionType.Code";
			this.gcCode.Field = "CONDTYPE";
			this.gcDescription.Bind = "ConditionType.Description";
			this.gcSupervisor.Bind = "ConditionType.IsSupervisorApprovalRequired";
			this.gcEffectiveDate.Bind = "ConditionType.EffectiveDate";
			this.gcExpireDate.Bind = "ConditionType.ExpireDate";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	}
}
