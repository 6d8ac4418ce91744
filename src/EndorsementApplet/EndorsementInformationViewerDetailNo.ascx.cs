using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Shown in the detail container when the endorsement type has no detail page.
	/// </summary>
	public class EndorsementInformationViewerDetailNo : System.Web.UI.UserControl
	{
		protected Label lblNoDetail;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.lblNoDetail.Text = "This endorsement type has no detail page.";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
