using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer tab: the license's reviews.
	/// </summary>
	public class LicenseApplViewerTabReviews : System.Web.UI.UserControl
	{
		protected Label lbRecordReviewResults;
		protected Grid gReviews;
		protected GridColumn gcReviewKey;
		protected GridColumn gcReviewDescription;
		protected GridColumn gcReviewStatus;
		protected GridColumn gcReviewAssignedTo;
		protected GridColumn gcReviewDueDate;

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
			this.lbRecordReviewResults.Text = "Record Results";
			this.gReviews.Bind = "LicenseApplication.Reviews";
			this.gcReviewKey.Bind = "ReviewKey";
			this.gcReviewDescription.Bind = "Description";
			this.gcReviewStatus.Bind = "Status";
			this.gcReviewAssignedTo.Bind = "AssignedTo";
			this.gcReviewDueDate.Bind = "DueDate";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
