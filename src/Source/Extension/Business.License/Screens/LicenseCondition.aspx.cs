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
	/// <summary>
	/// Condition edit page. Each Bind path starts with "Condition", the name under which
	/// LicenseConditionApplet registers the condition component.
	/// </summary>
	public class LicenseCondition: InfoViewerPage
	{
		protected EditBox ebConditionType;
		protected EditBox ebApproval;
		protected EditBox ebAssignedTo;
		protected GroupBox GroupBox5;
		protected HTMLComments HTMLComments2;
		protected EditBox ebApprovedBy;
		protected NavigationBar NBBldgConditions;

		#region Protected Methods

		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "Condition";
		}

		#endregion
		
		#region VA Gen Region (Do not modify)

		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs first, so the Bind paths and the Load handler are set
			// before base initialisation runs.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ebConditionType.Bind = "Condition.ConditionType.Code";
			ebApproval.Bind = "Condition.ApprovalCode.Code";
			ebAssignedTo.Bind = "Condition.AssignedTo.EmployeeID";
			ebApprovedBy.Bind = "Condition.ApprovedBy.EmployeeID";
			HTMLComments2.Bind = "Condition.Comments";
			Load += new System.EventHandler(Page_Load);
		}

		#endregion
	}
}
