/*
 * Code-behind for the single license detail window. Its fields bind to the LicenseDetail component
 * the applet registers, with license number and detail type shown read-only. The tabs and buttons
 * name applet rules by string: Rule_swpDetails and Rule_swpComments fill the tabs,
 * OnSelectComments runs when Comments is clicked, and the buttons call OnSave, OnClickSaveAndClose
 * and OnClose.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.FormElements;
	using Welririx.CDR;
	


	/// <summary>
	///		Summary description for LicenseViewerDetail.
	/// </summary>
	public class LicenseViewerDetail : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;

		protected Welririx.UI.Web.Controls.TabPane tpApplicationDetail;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseNumber;
		protected Welririx.UI.Web.Controls.EditBox ebDetailType;
		protected Welririx.UI.Web.Controls.TabPage tbDetail;
		protected Welririx.UI.Web.Controls.TabPage tbComment;
		/// <summary>
		/// Its ID, like btnSaveClose's, is what the applet uses to disable saving.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnSaveClose;
		protected Welririx.UI.Web.Controls.Button btnClose;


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
			this.ebLicenseNumber.Bind = "LicenseDetail.LicenseApplication.LicenseNumber";
			this.ebLicenseNumber.Enabled = false;
			this.ebDetailType.Bind = "LicenseDetail.LicenseDetailType.Description";
			this.ebDetailType.Enabled = false;
			this.tbDetail.Title = this.tbDetail.Text = "Details";
			this.tbDetail.Method = "Rule_swpDetails";
			this.tbComment.Title = this.tbComment.Text = "Comments";
			this.tbComment.Method = "Rule_swpComments";
			this.tbComment.ClickRuleId = "OnSelectComments";
			foreach (TabPage tab in new[] { this.tbDetail, this.tbComment })
			{
				this.tpApplicationDetail.Pages.Add(tab);
				this.tpApplicationDetail.Controls.Add(tab);
			}
			this.btnSave.ClickRuleId = "OnSave";
			this.btnSaveClose.ClickRuleId = "OnClickSaveAndClose";
			this.btnClose.ClickRuleId = "OnClose";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	
	}
}
