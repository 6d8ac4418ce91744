using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		The business licenses at an address or of a contractor, as a tab of another page:
	///		number, type, business name, status and milestone of each.
	/// </summary>
	public class LicenseAPInfoExternal : System.Web.UI.UserControl
	{
		protected Grid gBldgAPInfoExternal;
		protected GridColumn gcLicenseKey;
		protected GridColumn gcLicenseNumber;
		protected GridColumn gcLicenseType;
		protected GridColumn gcBusinessName;
		protected GridColumn gcStatus;
		protected GridColumn gcMilestone;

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
			this.gcLicenseKey.Bind = "LicenseKey";
			this.gcLicenseNumber.Bind = "LicenseNumber";
			this.gcLicenseType.Bind = "LicenseType";
			this.gcBusinessName.Bind = "BusinessName";
			this.gcStatus.Bind = "LICSTATUS";
			this.gcMilestone.Bind = "Milestone";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
