// Stand-in of the Welririx platform (Welririx.Search, Welririx.Core.Data.Paging): the search applet
// base. It opens a search page, turns the page's bound criteria controls and the caller's criteria
// into a DBOperativeCollection, searches the data store's table that the result grid shows, fills
// the grid, and on selection closes and hands the grid state back to its caller.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.Data.Paging
{
	/// <summary>One page of search results.</summary>
	public class DataTablePager : DataTable
	{
		public DataTablePager(string name) : base(name) { }
	}
}

namespace Welririx.Search
{
	public class SearchApplet : ChildVisualApplet
	{
		public bool UseDistinctSelect { get; set; }

		public Result InitView(bool popup, string url) { return InitView(true, popup, url, null); }
		public Result InitView(bool popup, string url, DBOperativeCollection wheres) { return InitView(true, popup, url, wheres); }
		public Result InitView(bool modal, bool popup, string url) { return InitView(modal, popup, url, null); }

		/// <summary>Opens the search page; criteria given here are searched for at once.</summary>
		public Result InitView(bool modal, bool popup, string url, DBOperativeCollection wheres)
		{
			Result result = modal ? OpenModalWindow(url, 0, 0, DefaultTitle) : SetViewPage(url);
			if (result.IsSuccess && wheres != null && wheres.Count > 0)
				result += PerformSearch(wheres, true);
			return result;
		}

		/// <summary>The search button: searches by the page's criteria.</summary>
		public virtual Result PerformSearch() { return PerformSearch(null, false); }

		/// <summary>
		/// Searches with <paramref name="wheres"/>; unless <paramref name="substitute"/>, the page's bound
		/// criteria controls that hold a value are added to them.
		/// </summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Grid grid = ResultGrid();
			DBOperativeCollection criteria = new DBOperativeCollection();
			if (wheres != null) foreach (IDOperative op in wheres) criteria.Add(op);
			if (!substitute)
			{
				foreach (WelririxControl c in Shell.All(View).OfType<WelririxControl>())
				{
					if (string.IsNullOrEmpty(c.Bind) || c is GridColumn || c is Grid || !(c is IValueControl)) continue;
					object v = GetControlValue(c.ID);
					if (v == null || v.ToString().Trim().Length == 0) continue;
					criteria.Add(new IDOperativeByCommonID("", c.Bind, c is EditBox ? ComparisonOperator.Like : ComparisonOperator.Equals, v.ToString().Trim()));
				}
			}
			string table = grid.Columns.Where(c => c.Bind != null).Select(c => c.Bind.Split('.')[0]).FirstOrDefault() ?? criteria.FirstTable();
			DataStore store = DataStore.Current;
			DataTable source = store.Table(table);
			DataTablePager page = new DataTablePager(table);
			foreach (DataColumn dc in source.Columns) page.Columns.Add(dc.ColumnName, dc.DataType);
			List<GridColumn> joined = grid.Columns.Where(c => c.Bind != null && !page.Columns.Contains(c.Field)).ToList();
			foreach (GridColumn c in joined) page.Columns.Add(c.Field, typeof(object));
			foreach (DataRow r in store.Select(table, criteria))
			{
				DataRow n = page.NewRow();
				foreach (DataColumn dc in source.Columns) n[dc.ColumnName] = r[dc];
				foreach (GridColumn c in joined) n[c.Field] = store.FieldValue(r, c.Bind) ?? DBNull.Value;
				page.Rows.Add(n);
			}
			return LoadGridData(page, grid.State);
		}

		/// <summary>Shows the found rows in the result grid.</summary>
		protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
		{
			gridState.ClearData();
			gridState.AddData(table);
			return Result.Success;
		}

		/// <summary>Empties the criteria and the result grid.</summary>
		public virtual Result ClearForm()
		{
			foreach (Control c in Shell.All(View))
				if (c is IValueControl && !(c is Grid) && c.ID != null) SetControlValue(c.ID, null);
			ResultGrid().State.ClearData();
			return Result.Success;
		}

		/// <summary>The user picked rows: close and hand the result grid's state back.</summary>
		public virtual Result OnSelect()
		{
			return CloseModalView(ResultGrid().State);
		}

		public virtual Result OnCancel() { return CloseModalView(); }

		protected virtual bool OnClearingControlValue(string controlId, object currentValue) { throw new NotImplementedException("SearchApplet.OnClearingControlValue"); }

		/// <summary>The grid named gdSearch, else the page's first grid.</summary>
		protected Grid ResultGrid()
		{
			Grid g = FindControl("gdSearch") as Grid ?? Shell.All(View).OfType<Grid>().FirstOrDefault();
			if (g == null) throw new InvalidOperationException("The search page has no result grid");
			return g;
		}
	}
}
