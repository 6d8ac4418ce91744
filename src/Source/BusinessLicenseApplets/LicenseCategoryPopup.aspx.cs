using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Code for user interface for LicenseCategoryPopup.
	/// </summary>
	public class LicenseCategoryPopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		protected Welririx.UI.Web.Controls.EditBox ebCode;
		protected Welririx.UI.Web.Controls.EditBox ebDesc;
		/// <summary>
		/// This box starts checked in InitializeComponent. LicenseCategoryPopupApplet reads it to
		/// decide whether to keep only categories that are in effect today.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbEffectiveOnly;
		/// <summary>
		/// Bound to LicenseType.LicenseCategories, which is the collection
		/// LicenseCategoryPopupApplet fills and clears.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gLicenseCategory;
		protected Welririx.UI.Web.Controls.GridColumn gcCode;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcDPDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
		protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;

		#region Event Handling
		/// <summary>
		/// Page Load event handler.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Control Events
		#endregion

		#endregion

		#region Web Form Designer generated code
        /// <summary>
        /// OnInit.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        protected override void OnInit(EventArgs e)
		{
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
			// The bindings and the default check state are set before base initialization runs.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbEffectiveOnly.Checked = true;
			this.gLicenseCategory.Bind = "LicenseType.LicenseCategories";
			this.gcCode.Bind = "Code";
			this.gcDescription.Bind = "Description";
			this.gcDPDescription.Bind = "DPDescription";
			this.gcEffectiveDate.Bind = "EffectiveDate";
			this.gcExpireDate.Bind = "ExpireDate";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
