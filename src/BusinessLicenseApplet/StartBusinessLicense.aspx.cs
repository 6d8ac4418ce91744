using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Start License page of BusinessLicenseApplet: the license type and a tab pane of the
	///		application's sites, applicants, license information, details and endorsements.
	/// </summary>
	public class StartBusinessLicense : Page
	{
		protected EditBox ebLicenseType;
		protected TabPane tpApplInfo;
		protected TabPage tpgApplSites;
		protected TabPage tpgApplApplicants;
		protected TabPage tpgApplJobDescription;
		protected TabPage tpgApplDetails;
		protected TabPage tpgApplEndorsements;
		protected Button btnStartInfo;
		protected Button btnSave;

		private void Page_Load(object sender, System.EventArgs e)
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebLicenseType.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.AddTab(this.tpgApplSites, "Sites", "Rule_swpSites", "OnSelectSitesTab");
			this.AddTab(this.tpgApplApplicants, "Applicants", "Rule_swpContacts", "OnSelectApplicantsTab");
			this.AddTab(this.tpgApplJobDescription, "License Information", "Rule_swpLicenseInformation", "OnSelectLicenseInformationTab");
			this.AddTab(this.tpgApplDetails, "Details", "Rule_swpDetails", "OnSelectWorkbenchTab");
			this.AddTab(this.tpgApplEndorsements, "Endorsements", "Rule_swpEndorsements", "OnSelectEndorsementsTab");
			this.btnStartInfo.ClickRuleId = "OpenStartInstructions";
			this.btnStartInfo.Enabled = false;
			this.btnSave.ClickRuleId = "OnSaveClick";
			this.btnSave.Enabled = false;
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void AddTab(TabPage tab, string title, string fillRule, string selectRule)
		{
			tab.Title = title;
			tab.Method = fillRule;
			tab.ClickRuleId = selectRule;
			this.tpApplInfo.Pages.Add(tab);
			this.tpApplInfo.Controls.Add(tab);
		}
		#endregion
	}
}
