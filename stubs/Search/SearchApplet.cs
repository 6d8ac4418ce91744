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
		/// <summary>A page over the rows of <paramref name="table"/>: a copy of them.</summary>
		public DataTablePager(DataTable table) : base(table.TableName) { Merge(table); }
		/// <summary>The page's table (the page itself).</summary>
		public DataTable DataTable { get { return this; } }
	}
}

namespace Welririx.Core.Data
{
	/// <summary>How the results of several criteria sets are combined.</summary>
	public enum UnionType
	{
		UNION
	}

	/// <summary>The tables and order of a search on the user's data provider (the data store here).</summary>
	public class SqlBuilder
	{
		readonly List<string> tables = new List<string>();
		readonly List<IDOperative> orderBy = new List<IDOperative>();

		public DataStore Provider { get; private set; }
		public SqlBuilder(DataStore provider) { Provider = provider; }

		/// <summary>Joins the table that the field path "Table.Child..." reaches.</summary>
		public void AddTableToQuery(string package, string commonIdPath) { tables.Add(commonIdPath); }
		public void AddOrderBy(IDOperative field) { orderBy.Add(field); }
	}
}

namespace Welririx.Search
{
	public class SearchApplet : ChildVisualApplet
	{
		public bool UseDistinctSelect { get; set; }
		/// <summary>Whether the search shows its results in a window of their own.</summary>
		public bool SearchPerformToWindow { get; set; }

		public Result InitView(bool popup, string url) { return InitView(true, popup, url, null); }
		public Result InitView(bool popup, string url, DBOperativeCollection wheres) { return InitView(true, popup, url, wheres); }
		public Result InitView(bool modal, bool popup, string url) { return InitView(modal, popup, url, null); }

		/// <summary>Opens the search page; with criteria given here (even none) it searches at once.</summary>
		public Result InitView(bool modal, bool popup, string url, DBOperativeCollection wheres)
		{
			Result result = modal ? OpenModalWindow(url, 0, 0, DefaultTitle) : SetViewPage(url);
			if (result.IsSuccess && wheres != null)
				result += PerformSearch(wheres, true);
			return result;
		}

		/// <summary>The search button: searches by the page's criteria.</summary>
		public virtual Result PerformSearch() { return PerformSearch(null, false); }

		/// <summary>
		/// Searches with <paramref name="wheres"/>; unless <paramref name="substitute"/>, the page's bound
		/// criteria controls that hold a value are added to them.
		/// </summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute) { return Search(wheres, substitute); }

		/// <summary>Searches as <see cref="PerformSearch(DBOperativeCollection, bool)"/> does; the data store follows the builder's joins itself.</summary>
		protected Result PerformSearch(DBOperativeCollection wheres, bool substitute, SqlBuilder sql) { return Search(wheres, substitute); }

		/// <summary>Searches for the rows that meet any of the criteria sets in <paramref name="wheres"/>.</summary>
		protected Result PerformSearch(System.Collections.ArrayList wheres, SqlBuilder sql, UnionType union)
		{
			DBOperativeCollection any = new DBOperativeCollection();
			foreach (DBOperativeCollection w in wheres) any.Add(new IDOpNestCollection(w, Concatinator.And, Concatinator.Or));
			return Search(any, true);
		}

		Result Search(DBOperativeCollection wheres, bool substitute)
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
		public virtual Result ClearForm() { return ForcedClearForm(); }

		/// <summary>Empties every criteria control and the result grid.</summary>
		public Result ForcedClearForm()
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

		/// <summary>Opens the system search popup for the field <paramref name="commonId"/> of component <paramref name="moniker"/>; <paramref name="callback"/> receives the pick.</summary>
		public Result SystemPopupSearch(string moniker, string commonId, Welririx.UI.Web.Events.EventDelegate callback) { throw new NotImplementedException("SearchApplet.SystemPopupSearch"); }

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
