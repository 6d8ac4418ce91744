using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Property entry of the Select a site page: the property's id.
	/// </summary>
	public class LicenseSelectProperty : System.Web.UI.UserControl
	{
		protected EditBox ebPropertyID;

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
			this.ebPropertyID.Bind = "AssociatedProperty.Property.PropertyID";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
