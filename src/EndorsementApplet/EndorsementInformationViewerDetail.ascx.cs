using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Detail tab of the endorsement viewer: the container of the endorsement type's detail page.
	/// </summary>
	public class EndorsementInformationViewerDetail : System.Web.UI.UserControl
	{
		protected UserControlContainer uccDetailSwap;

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

			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
