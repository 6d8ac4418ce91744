/*
 * Declares the conditions grid user control: gConditions is bound to
 * LicenseApplication.Conditions, shows one row per condition keyed by the ConditionKey column, and
 * binds each column to one condition field.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.SearchEngine;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    using System.Web.UI;

	public abstract class LicenseConditionGrid : UserControl
	{
		/// <summary>
		/// Bound to ConditionType.ConditionTypeKey and marked HideAlways, so each row carries the
		/// type key without showing it.
		/// </summary>
		protected GridColumn gcCondTypeKey;

		protected Grid gConditions;
		protected GridColumn gcConditionKey;
		protected GridColumn gcCondType;
		protected GridColumn gcIsApproved;
		protected GridColumn gcApprovalCode;
		protected GridColumn gcAssignedTo;
		protected GridColumn gcApprovedBy;
		protected GridColumn gcComments;
		
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region VA Gen Region (Do not modify)

		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gConditions.Bind = "LicenseApplication.Conditions";
			this.gConditions.KeyColumn = "gcConditionKey";
			this.gConditions.AddColumn(this.gcConditionKey).Bind = "ConditionKey";
			this.gConditions.AddColumn(this.gcCondType).Bind = "ConditionType.Code";
			this.gConditions.AddColumn(this.gcIsApproved).Bind = "IsApproved";
			this.gConditions.AddColumn(this.gcApprovalCode).Bind = "ApprovalCode.Code";
			this.gConditions.AddColumn(this.gcAssignedTo).Bind = "AssignedTo.EmployeeID";
			this.gConditions.AddColumn(this.gcApprovedBy).Bind = "ApprovedBy.EmployeeID";
			this.gConditions.AddColumn(this.gcComments).Bind = "Comments";
			this.gConditions.AddColumn(this.gcCondTypeKey).Bind = "ConditionType.ConditionTypeKey";
			this.gcCondTypeKey.HideAlways = true;
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
