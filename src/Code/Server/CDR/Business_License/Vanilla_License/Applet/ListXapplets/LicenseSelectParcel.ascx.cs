using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Parcel entry of the Select a site page: the parcel's id.
	/// </summary>
	public class LicenseSelectParcel : System.Web.UI.UserControl
	{
		protected EditBox ebParcelID;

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
			this.ebParcelID.Bind = "AssociatedProperty.Parcel.ParcelID";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
