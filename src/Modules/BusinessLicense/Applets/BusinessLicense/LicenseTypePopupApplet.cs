/*
 * Drives a search popup over the LicenseType table of the CDR.BusinessLicense agency, shown
 * through LicenseApplTypePopup.ascx. An InitView overload stores an optional access-path suffix
 * and a restriction flag in applet state. PerformSearch then adds effective and expiry date
 * criteria, and LoadGridData drops rows the current user has no right to before the base class
 * fills the grid. When the popup closes under BusinessLicenseApplet, CleanUp tells the parent, and
 * CleanUpStateSettings clears both state values so the next opening starts unrestricted.
 */
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.CDR.BusinessLicense;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web.Controls;

using System.Collections;
using System.Data;



using ListItem=Welririx.Core.ListItem;


namespace Welririx.CDR.BusinessLicense
{
	public class LicenseTypePopupApplet : Welririx.Search.SearchApplet
	{
		public LicenseTypePopupApplet()
		{
			DefaultTitle = "License Application Type Popup";
		}

		/// <summary>
		/// Suffix appended to each license type's access right path; reads as an empty string when
		/// nothing is stored.
		/// </summary>
		protected string AccessPath
		{
			get
			{
				if ( this.GetStateValue("AccessPath") != null )
					return (string)this.GetStateValue("AccessPath");
				return "";
			}
			set
			{
				this.SaveStateValue("AccessPath",value);
			}
		}

		/// <summary>
		/// When true, LoadGridData filters results by access right; reads as false when unset.
		/// </summary>
		protected bool RestrictResults
		{
			get
			{
				return ( this.GetStateValue("RestrictResults") != null) ? ( (bool)this.GetStateValue("RestrictResults") ) : false;
			}
			set
			{
				this.SaveStateValue("RestrictResults",value);
			}
		}
		public override Result CleanUp()
		{
			Result result = Result.Success;
			// Only a BusinessLicenseApplet parent is notified, and the notice goes out before
			// base.CleanUp runs.
			if(ParentDelegate.Moniker == "Welririx.CDR.BusinessLicense.BusinessLicenseApplet")
			{
				this.CallParentDelegate("LicenseTypePopupClosed",null);		
			}
			result = base.CleanUp ();
			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("AccessPath");
			this.ClearStateValue("RestrictResults");
		}

		public override Result InitView()
		{

			return base.InitView (true, PagePath + "/LicenseApplTypePopup.ascx");
		}

		/// <summary>
		/// Ignores modal and always opens modally, clearing any restriction left from an earlier
		/// opening.
		/// </summary>
		public Result InitView(bool modal)
		{
			AccessPath = null;
			RestrictResults = false;

			return base.InitView (true, PagePath + "/LicenseApplTypePopup.ascx");

		}

		public Result InitView(bool modal, string AccPath)
		{
			AccessPath = AccPath;
			RestrictResults = true;
			return base.InitView (modal, true, PagePath + "/LicenseApplTypePopup.ascx");

		}


		/// <summary>
		/// A non-empty sApplType prefills ebApplType and starts the search with a Contains filter
		/// on LicenseType, with restriction on only if AccPath has text. An empty sApplType falls
		/// to the two-argument overload, which always turns restriction on.
		/// </summary>
		public Result InitView(bool modal, string AccPath, string sApplType)
		{
			if( !string.IsNullOrEmpty ( sApplType ) )
			{
				SetControlValue( "ebApplType", sApplType );

				DBOperativeCollection wheres = new DBOperativeCollection();
				wheres.Add( new IDOperativeByCommonID("CDR.BusinessLicense","LicenseType.LicenseType",ComparisonOperator.Contains, sApplType));

				AccessPath = AccPath;
				if (AccPath != null && AccPath.Length > 0 && AccPath != "")
					RestrictResults = true;
				else
				{	AccPath = null; RestrictResults = false;	}

				return base.InitView (modal, true, PagePath + "/LicenseApplTypePopup.ascx", wheres);
			}
			
			return this.InitView (modal, AccPath);
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result result = Result.Success;
 			string agency = "CDR.BusinessLicense";
            string table = "LicenseType";
			
			if (null == wheres)
            {
                wheres = new DBOperativeCollection();
            }
            else if (wheres.Count > 0 && null != wheres[0].Value && wheres[0].Value.ToString().Length == 0)
            {
                // An empty value in the first criterion, as when the type box is blank, is dropped
                // so it does not narrow the search.
                wheres.RemoveAt(0);
            }

            if (null != wheres)
            {
				string ckEffectiveOnly = GetDecoratedName("ckEffectiveOnly");
				// The date filter applies when the checkbox is checked or its decorated name
				// cannot be found. Example: a type effective from tomorrow fails the first group,
				// while one expiring today still passes the second, since ExpireDate is compared
				// with greater-or-equal to today.
				if ( ckEffectiveOnly == null || (bool)GetControlValue( ckEffectiveOnly ) )
				{

					DBOperativeCollection dueDateWheres = new DBOperativeCollection();
					dueDateWheres.Add ( new IDOperativeByCommonID( agency, table + ".EffectiveDate", ComparisonOperator.IsNull, "null" ) );
					dueDateWheres.Add ( new IDOperativeByCommonID( agency, table + ".EffectiveDate", ComparisonOperator.LT, ServerApplication.GetDateNow() ) );
					wheres.Add ( new IDOpNestCollection( dueDateWheres, Concatinator.Or, Concatinator.None ) );

					DBOperativeCollection nextDueDateWheres = new DBOperativeCollection();
					nextDueDateWheres.Add ( new IDOperativeByCommonID( agency, table + ".ExpireDate", ComparisonOperator.IsNull, "null" ) );
					nextDueDateWheres.Add ( new IDOperativeByCommonID( agency, table + ".ExpireDate", ComparisonOperator.GT_EQ, ServerApplication.GetDateToday() ) );
					wheres.Add ( new IDOpNestCollection( nextDueDateWheres, Concatinator.Or, Concatinator.None ) );
				}
                result = base.PerformSearch(wheres, substitute);
            }

            return result;
		}

		protected override Result LoadGridData(DataTablePager table, GridState gridState)
		{
			Result result = Result.Success;
			
			// Filtering happens before base.LoadGridData, so removed rows never reach the grid.
			if (RestrictResults)
				result += RemoveTypesWithoutAccess(ref table);

			result += base.LoadGridData (table, gridState);

			return result;
		}

		private Result RemoveTypesWithoutAccess( ref DataTablePager table)
		{
			
			Result result = Result.Success;
			
			// Rows are collected first and removed afterwards, because removing from a
			// DataRowCollection while enumerating it makes the foreach throw.
			ArrayList myRemovedRows = new ArrayList();
			string LicType;
			foreach(DataRow aRow in table.Rows)
			{
				LicType = (string)aRow["LICENSETYPE"];
				// The right path is the fixed prefix, the type and AccessPath joined with no
				// separator, so a type of Food with AccessPath /Issue checks CDR/Business
				// License/Application Types/Food/Issue.
				if ( !CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + LicType + AccessPath) )
				{
					myRemovedRows.Add(aRow);
				}
			}

			foreach(DataRow remove in myRemovedRows)
			{
				table.Rows.Remove(remove);
			}

			return result;
		}
	}
}
