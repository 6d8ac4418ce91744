/*
 * Code-behind for a business license viewer page. It binds header edit boxes to fields of
 * LicenseApplication, builds a tab pane and labels an action menu, all before the base viewer page
 * initializes. OnInit sets the Applet name, runs InitializeComponent and then calls base.OnInit.
 * InitializeComponent adds nine tab pages to tpApplInfo through AddTab, each carrying a rule
 * string in its Method. It also gives fourteen menu commands their captions from an index-matched
 * array and strips the page's other top-level controls. Page_Load, hooked at the end of
 * InitializeComponent, sets the same Applet name again on each load.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Search.SearchCommon;
using Welririx.Search.SearchCore.DAO;
using Welririx.Core.Activity.ActivityCore.MGR;
using Welririx.Common;
using Welririx.License.LicenseCore.DAO;
using Welririx.Core.Activity.ActivityLog.DAO;


namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for BusinessLicenseViewer.
	/// </summary>
	public class BusinessLicenseViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// At init, a top-level page control stays only if it is in InitializeComponent's header
		/// list or is a MenuCommand, HtmlControl or LiteralControl. Controls nested inside a kept
		/// control, such as the tab pages under tpApplInfo, stay with it.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Grid gReviews;
		protected Welririx.UI.Web.Controls.Grid gInspections;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacity;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacityType;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCoName;
		protected Welririx.UI.Web.Controls.GridColumn gcPrimaryApplicant;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantEffective;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantExpire;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantComments;
		protected Welririx.UI.Web.Controls.Grid gEmployees;
		protected Welririx.UI.Web.Controls.Grid gEventLog;
		protected Welririx.UI.Web.Controls.GridColumn gcLicenseLogKey;
		protected Welririx.UI.Web.Controls.GridColumn gcLogInspection;
		protected Welririx.UI.Web.Controls.Grid gApplicants;
		protected Welririx.UI.Web.Controls.Grid gStatus;
		protected Welririx.UI.Web.Controls.Grid gConditions;
		protected Welririx.UI.Web.Controls.NavigationBar nbTradeApplViewer;
	    protected AttachmentsCtl AttachmentsCtl1;
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.GroupBox gbApplInfo;
		/// <summary>
		/// Receives the tab pages from AddTab in call order, so License Information is first and
		/// Related Licenses is last.
		/// </summary>
		protected Welririx.UI.Web.Controls.TabPane tpApplInfo;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer1;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer2;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer3;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer4;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer5;
		protected Welririx.UI.Web.Controls.EditBox ebWorkType;
		protected Welririx.UI.Web.Controls.EditBox ebWorkTypeDesc;
		protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;
		protected Welririx.UI.Web.Controls.EditBox ebOccupancyTypeDesc;
		protected Welririx.UI.Web.Controls.EditBox ebTradeLicenseArea;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseName;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.EditBox ebPriorityDesc;
		protected Welririx.UI.Web.Controls.EditBox ebNoOfPlans;
		protected Welririx.UI.Web.Controls.EditBox ebNoOfPages;
		protected Welririx.UI.Web.Controls.EditBox ebDeclaredValuation;
		protected Welririx.UI.Web.Controls.EditBox ebParentAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebWorkDesc;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.GroupBox gbProperty;
		protected Welririx.UI.Web.Controls.GroupBox gbApplicants;
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;
		protected Welririx.UI.Web.Controls.EditBox ebAPExpires;
		protected Welririx.UI.Web.Controls.GroupBox gbStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbReviews;
		protected Welririx.UI.Web.Controls.GroupBox gbInspections;
		protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;
		protected Welririx.UI.Web.Controls.GroupBox gbConditions;
		protected Welririx.UI.Web.Controls.GroupBox gbEmployee;
		protected Welririx.UI.Web.Controls.GroupBox gbLog;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer7;
		protected Welririx.UI.Web.Controls.TabPage tpgFees;

		/// <summary>
		/// Each menu command's Text comes from a title array matched by index in
		/// InitializeComponent. Both arrays hold 14 entries, and reordering one without the other
		/// mislabels the commands.
		/// </summary>
		protected Welririx.UI.Web.Controls.MenuCommand mcPayFee;
		protected Welririx.UI.Web.Controls.MenuCommand mcCreateReview;
		protected Welririx.UI.Web.Controls.MenuCommand mcCreateInspection;
		protected Welririx.UI.Web.Controls.MenuCommand mcConfirmPayment;
		protected Welririx.UI.Web.Controls.MenuCommand mcWaiveFee;
		protected Welririx.UI.Web.Controls.MenuCommand mcReversePayment;
		protected Welririx.UI.Web.Controls.MenuCommand mcVoidPayment;
		protected Welririx.UI.Web.Controls.Button btCheckStatus;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer8;
		protected System.Web.UI.WebControls.Label Label1;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer6;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer9;
		protected Welririx.UI.Web.Controls.MenuCommand mcChangeLicenseInfo;
		protected Welririx.UI.Web.Controls.MenuCommand mcChangeApplicants;
		protected Welririx.UI.Web.Controls.MenuCommand mcChangeStatusState;
		protected Welririx.UI.Web.Controls.MenuCommand mcRecalcFee;
		protected Welririx.UI.Web.Controls.MenuCommand mcRefundFee;
		protected Welririx.UI.Web.Controls.MenuCommand mcXferOverpayment;
		protected Welririx.UI.Web.Controls.MenuCommand mcRefundOverpayment;
		protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;

		/// <summary>
		/// Hooked to Load in InitializeComponent; it sets again the Applet name that OnInit already
		/// set before base.OnInit.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			base.Applet = "Welririx.CDR.BusinessLicense.BusinessLicenseViewerApplet";
		}

		protected override void OnInit(EventArgs e)
		{
			//Set Applet before OnInit
			base.Applet = "Welririx.CDR.BusinessLicense.BusinessLicenseViewerApplet";
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Runs last, so base init sees the Bind paths, the tab pane, the menu captions and the
			// trimmed control tree that InitializeComponent has just set up.
			base.OnInit(e);
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ebLicenseType.TextChanged += new System.EventHandler(this.ebLicenseType_TextChanged);
			this.ebApplTypeDesc.TextChanged += new System.EventHandler(this.ebApplTypeDesc_TextChanged);
			this.ebAPNo.Bind = "LicenseApplication.LicenseNumber";
			this.ebLicenseType.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.ebApplTypeDesc.Bind = "LicenseApplication.LicenseType.Description";
			this.ebState.Bind = "LicenseApplication.BusinessLicenseStatus.Code";
			this.ebProcessStatus.Bind = "LicenseApplication.ProcessState.Code";
			this.btCheckStatus.ClickRuleId = "OnCheckStatus";
			this.AddTab(this.tpgApplViewer1, "License Information", "Rule_swpJobDescription");
			this.tpgApplViewer1.Moniker = "Welririx.CDR.BusinessLicense.BusinessLicenseViewerApplet";
			this.AddTab(this.tpgApplViewer9, "Contacts", "Rule_swpContacts");
			this.AddTab(this.tpgFees, "Fees", "Rule_swpFees");
			this.AddTab(this.tpgApplViewer4, "Status History", "Rule_swpStatus");
			this.AddTab(this.tpgApplViewer5, "Activities", "Rule_swpActivities");
			this.AddTab(this.tpgApplViewer8, "License Details", "Rule_swpLicenseDetails");
			this.AddTab(this.tpgApplViewer6, "Supplementary", "Rule_swpSupplementary");
			this.AddTab(this.tpgApplViewer7, "Attachments", "Rule_swpAttachments");
			this.AddTab(this.tpgApplViewer2, "Related Licenses", "Rule_swpParentChild");
			MenuCommand[] menu = { this.mcChangeLicenseInfo, this.mcChangeApplicants, this.mcChangeStatusState, this.mcPayFee, this.mcRecalcFee, this.mcRefundFee, this.mcWaiveFee,
				this.mcConfirmPayment, this.mcReversePayment, this.mcVoidPayment, this.mcXferOverpayment, this.mcRefundOverpayment, this.mcCreateReview, this.mcCreateInspection };
			string[] titles = { "Change License Information", "Change Applicants", "Change Status and Milestone", "Pay Fee", "Recalculate Fee", "Refund Fee", "Waive Fee",
				"Confirm Payment", "Reverse Payment", "Void Payment", "Transfer Overpayment", "Refund Overpayment", "Create Review", "Create Inspection" };
			for (int i = 0; i < menu.Length; i++)
				menu[i].Text = titles[i];
			// The page shows the license's number, type and state, the action menu and the tabs: the records are in the tabs' user controls.
			System.Collections.Generic.List<Control> header = new System.Collections.Generic.List<Control> { this.NavigationBar1, this.nbTradeApplViewer, this.ebAPNo, this.ebLicenseType,
				this.ebApplTypeDesc, this.ebState, this.ebProcessStatus, this.gbApplInfo, this.tpApplInfo, this.btCheckStatus, this.MapDrawer1 };
			foreach (Control c in new System.Collections.ArrayList(this.Controls))
				if (!header.Contains(c) && !(c is MenuCommand) && !(c is HtmlControl) && !(c is LiteralControl))
					this.Controls.Remove(c);
			//Set Applet before OnInit
			base.Applet = "Welririx.CDR.BusinessLicense.BusinessLicenseViewerApplet";
            this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Registers a tab page with tpApplInfo, giving Title and Text the same caption; for
		/// example, tpgFees gets "Fees" for both.
		/// </summary>
		private void AddTab(TabPage tab, string title, string fillRule)
		{
			tab.Title = title;
			tab.Text = title;
			// Stores the rule string passed by InitializeComponent, for example Rule_swpFees for
			// the Fees tab.
			tab.Method = fillRule;
			this.tpApplInfo.Pages.Add(tab);
			// Adding the tab to the pane's control collection makes it a child of tpApplInfo and
			// takes it from any former parent. Because AddTab runs before the removal loop, the
			// tab is by then no longer a top-level page control, so the loop does not remove it.
			this.tpApplInfo.Controls.Add(tab);
		}

		private void ebOccupancyType_TextChanged(object sender, System.EventArgs e)
		{
		
	}

		private void ebPriority_TextChanged(object sender, System.EventArgs e)
		{
		
	}

		private void EditBox2_TextChanged(object sender, System.EventArgs e)
		{
		
	}

		/// <summary>
		/// Subscribed to ebLicenseType.TextChanged in InitializeComponent; when the event is
		/// raised, this body does nothing.
		/// </summary>
		private void ebLicenseType_TextChanged(object sender, System.EventArgs e)
		{
		
	}

		/// <summary>
		/// Subscribed to ebApplTypeDesc.TextChanged in InitializeComponent; when the event is
		/// raised, this body does nothing.
		/// </summary>
		private void ebApplTypeDesc_TextChanged(object sender, System.EventArgs e)
		{
		
	}

	}
}
