using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Sites of the group add page: the source license's primary site, which each new license gets (Copy Primary Site), read only.
	/// </summary>
	public class LicBulkAddAddressParcelReadOnly : System.Web.UI.UserControl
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
			this.grAddressProperties.Bind = "CopySiteProperties";
			this.gcKey.Bind = "AssociatedPropertyKey";
			this.gcType.Bind = "Type";
			this.gcHouseNumber.Bind = "Address.HouseNumber";
			this.gcStreetName.Bind = "Address.StreetName";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
