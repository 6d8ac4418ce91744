using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Record the result of the reviews picked (LicenseReviewRecordResultApplet and its group form): Passed or Failed, its date and a comment.
	/// </summary>
	public class LicenseReviewRecordResult : Welririx.UI.Web.Controls.Page
	{
		protected Grid gReviews;
		protected GridColumn gcReviewKey;
		protected GridColumn gcLicenseNumber;
		protected GridColumn gcDescription;
		protected GridColumn gcStatus;
		protected GridColumn gcDueDate;
		protected DropDownBox ddResult;
		protected EditBox ebResultDate;
		protected HTMLComments htmlComments;
		protected Button btSave;
		protected Button btCancel;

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
			this.HeaderTitle = "Record Review Results";
			this.gReviews.Bind = "Reviews";
			this.gReviews.AddColumn(this.gcReviewKey).Bind = "ReviewKey";
			this.gReviews.AddColumn(this.gcLicenseNumber).Bind = "LicenseApplication.LicenseNumber";
			this.gReviews.AddColumn(this.gcDescription).Bind = "Description";
			this.gReviews.AddColumn(this.gcStatus).Bind = "Status";
			this.gReviews.AddColumn(this.gcDueDate).Bind = "DueDate";
			this.ddResult.AddItem(new DropDownItem { Text = LicenseActivity.Passed, Value = LicenseActivity.Passed });
			this.ddResult.AddItem(new DropDownItem { Text = LicenseActivity.Failed, Value = LicenseActivity.Failed });
			this.ddResult.Bind = "Result.Status";
			this.ebResultDate.Bind = "Result.ResultDate";
			this.ebResultDate.DataType = DataType.Date;
			this.htmlComments.Bind = "Result.Comments";
			this.btSave.ClickRuleId = "OnSave";
			this.btCancel.ClickRuleId = "OnCancel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
