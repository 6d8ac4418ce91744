/*
 * Sets up the page titled "Change Site/Property". During initialization it removes the page's own
 * address control, adds an Address choice to the site-type list, and binds two grids: one to the
 * application's associated sites and one to its linked sites, column by column. Page_Load is wired
 * but empty.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using Welririx.CDR.BusinessLicense;
	using Welririx.UI.Web.Controls;
	using Welririx.Constants;
	using Welririx.NavigationManager;

	public class LicenseChangeSiteProperty : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.Property.AddressControl uccLicApplicationAddress;
		protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
		protected Welririx.UI.Web.Controls.UserControlContainer ctlInfo;
		protected Welririx.UI.Web.Controls.Grid grAssocProp;
		protected Welririx.UI.Web.Controls.Button btFill;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
		protected Welririx.UI.Web.Controls.GroupBox gbAssocSites;
		protected Welririx.UI.Web.Controls.GridColumn gcAssocPropKey;
		protected Welririx.UI.Web.Controls.GridColumn gcAssocType;
		protected Welririx.UI.Web.Controls.GridColumn gcAssocHouseNumber;
		protected Welririx.UI.Web.Controls.GridColumn gcAssocStreetName;
		protected Welririx.UI.Web.Controls.GridColumn gcAssocParcel;
		protected Welririx.UI.Web.Controls.GridColumn gcAssocProperty;
		protected Welririx.UI.Web.Controls.Grid grLinkSite;
		protected Welririx.UI.Web.Controls.GridColumn gcLinkSiteKey;
		protected Welririx.UI.Web.Controls.GridColumn gcLinkType;
		protected Welririx.UI.Web.Controls.GridColumn gcLinkParcel;
		protected Welririx.UI.Web.Controls.Button btnMapDrawer;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the title, dropdown item and grid
			// bindings are already set when the base page initializes.
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.HeaderTitle = "Change Site/Property";
			// the address entry is InfoAddress.ascx, swapped into ctlInfo: the page itself has none
			this.Controls.Remove(this.uccLicApplicationAddress);
			this.uccLicApplicationAddress = null;
			this.ddbSiteType.AddItem(new Welririx.UI.Web.Controls.DropDownItem { ID = "ddiAddress", Value = "address", Text = "Address" });
			this.grAssocProp.Bind = "LicenseApplication.AssociatedSites";
			this.grAssocProp.AddColumn(this.gcAssocPropKey).Bind = "AssociatedPropertyKey";
			this.grAssocProp.AddColumn(this.gcAssocType).Bind = "Type";
			this.grAssocProp.AddColumn(this.gcAssocHouseNumber).Bind = "Address.HouseNumber";
			this.grAssocProp.AddColumn(this.gcAssocStreetName).Bind = "Address.StreetName";
			this.grAssocProp.AddColumn(this.gcAssocParcel).Bind = "Parcel.ParcelID";
			this.grAssocProp.AddColumn(this.gcAssocProperty).Bind = "Property.PropertyID";
			this.grLinkSite.Bind = "LicenseApplication.LinkedSites";
			this.grLinkSite.AddColumn(this.gcLinkSiteKey).Bind = "AssociatedPropertyKey";
			this.grLinkSite.AddColumn(this.gcLinkType).Bind = "Type";
			this.grLinkSite.AddColumn(this.gcLinkParcel).Bind = "Parcel.ParcelID";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
