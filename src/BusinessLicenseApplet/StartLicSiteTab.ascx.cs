using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Sites tab of the Start License page: the kind of primary site, the primary site's entry
	///		(swapped into ctlInfo), the associated sites and the sites linked to the primary site.
	/// </summary>
	public class StartLicSiteTab : System.Web.UI.UserControl
	{
		protected DropDownBox ddbSiteType;
		protected UserControlContainer ctlInfo;
		protected Grid grAssocProp;
		protected GridColumn gcAssocPropKey;
		protected GridColumn gcAssocType;
		protected GridColumn gcAssocHouseNumber;
		protected GridColumn gcAssocStreetName;
		protected GridColumn gcAssocParcel;
		protected Grid grLinkSite;
		protected GridColumn gcLinkSiteKey;
		protected GridColumn gcLinkType;
		protected GridColumn gcLinkParcel;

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
			this.ddbSiteType.AddItem(new DropDownItem { ID = "ddiAddress", Value = "address", Text = "Address" });
			this.grAssocProp.Bind = "LicenseApplication.AssociatedSites";
			this.grAssocProp.AddColumn(this.gcAssocPropKey).Bind = "AssociatedPropertyKey";
			this.grAssocProp.AddColumn(this.gcAssocType).Bind = "Type";
			this.grAssocProp.AddColumn(this.gcAssocHouseNumber).Bind = "Address.HouseNumber";
			this.grAssocProp.AddColumn(this.gcAssocStreetName).Bind = "Address.StreetName";
			this.grAssocProp.AddColumn(this.gcAssocParcel).Bind = "Parcel.ParcelID";
			this.grLinkSite.Bind = "LicenseApplication.LinkedSites";
			this.grLinkSite.AddColumn(this.gcLinkSiteKey).Bind = "AssociatedPropertyKey";
			this.grLinkSite.AddColumn(this.gcLinkType).Bind = "Type";
			this.grLinkSite.AddColumn(this.gcLinkParcel).Bind = "Parcel.ParcelID";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
