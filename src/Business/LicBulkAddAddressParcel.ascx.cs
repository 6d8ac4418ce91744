using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Sites of the group add page: the sites entered for the group add, one new license each (Enter Primary Sites).
	/// </summary>
	public class LicBulkAddAddressParcel : System.Web.UI.UserControl
	{
		protected Grid grAddressProperties;
		protected GridColumn gcKey;
		protected GridColumn gcType;
		protected GridColumn gcHouseNumber;
		protected GridColumn gcStreetName;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.grAddressProperties.Bind = "NewSiteProperties";
			this.gcKey.Bind = "AssociatedPropertyKey";
			this.gcType.Bind = "Type";
			this.gcHouseNumber.Bind = "Address.HouseNumber";
			this.gcStreetName.Bind = "Address.StreetName";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
