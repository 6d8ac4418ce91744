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

		/// <summary>Opens the search page: as a popup (a modal window), or else in the applet's own view.</summary>
		public Result InitView(bool popup, string url) { return InitView(popup, popup, url, null); }
		public Result InitView(bool popup, string url, DBOperativeCollection wheres) { return InitView(popup, popup, url, wheres); }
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

		/// <summary>Searches for the rows that meet any of the criteria sets in <paramref name="wheres"/> and the page's criteria.</summary>
		protected Result PerformSearch(System.Collections.ArrayList wheres, SqlBuilder sql, UnionType union)
		{
			DBOperativeCollection any = new DBOperativeCollection();
			foreach (DBOperativeCollection w in wheres) any.Add(new IDOpNestCollection(w, Concatinator.And, Concatinator.Or));
			DBOperativeCollection all = new DBOperativeCollection();
			all.Add(any);
			return Search(all, false);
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
				// a search range's from and to boxes: on or after the first, on or before the second (a date: that whole day)
				foreach (SearchRange range in Shell.All(View).OfType<SearchRange>().Where(x => !string.IsNullOrEmpty(x.Bind) && x.Items.Count == 2))
				{
					string from = Convert.ToString(GetControlValue(range.Items[0].ID)).Trim(), to = Convert.ToString(GetControlValue(range.Items[1].ID)).Trim();
					DateTime day;
					if (from.Length > 0) criteria.Add(new IDOperativeByCommonID("", range.Bind, ComparisonOperator.GreaterThanOrEqual, from));
					if (to.Length > 0 && DateTime.TryParse(to, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out day) && day == day.Date)
						criteria.Add(new IDOperativeByCommonID("", range.Bind, ComparisonOperator.LessThan, day.AddDays(1)));
					else if (to.Length > 0) criteria.Add(new IDOperativeByCommonID("", range.Bind, ComparisonOperator.LessThanOrEqual, to));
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

		/// <summary>Empties every criteria control (unless <see cref="OnClearingControlValue"/> clears it its own way) and the result grid.</summary>
		public Result ForcedClearForm()
		{
			foreach (Control c in Shell.All(View).ToList())
				if (c is IValueControl && !(c is Grid) && c.ID != null && !OnClearingControlValue(c.ID, GetControlValue(c.ID))) SetControlValue(c.ID, null);
			ResultGrid().State.ClearData();
			return Result.Success;
		}

		/// <summary>The user picked rows: close and hand the result grid's state back.</summary>
		public virtual Result OnSelect()
		{
			return CloseModalView(ResultGrid().State);
		}

		/// <summary>Opens the system search popup for the field <paramref name="commonId"/> of component <paramref name="moniker"/>; <paramref name="callback"/> receives the pick.</summary>
		public Result SystemPopupSearch(string moniker, string commonId, Welririx.UI.Web.Events.EventDelegate callback)
		{
			return CallChildApplet("Welririx.Search.SystemPopupSearchApplet", callback, moniker, commonId);
		}

		/// <summary>Clears a control its own way (true), or leaves it to be emptied (false).</summary>
		protected virtual bool OnClearingControlValue(string controlId, object currentValue) { return false; }

		/// <summary>The grid named gdSearch, else the page's first grid.</summary>
		protected Grid ResultGrid()
		{
			Grid g = FindControl("gdSearch") as Grid ?? Shell.All(View).OfType<Grid>().FirstOrDefault();
			if (g == null) throw new InvalidOperationException("The search page has no result grid");
			return g;
		}
	}

	/// <summary>
	/// The platform's system popup search of a component's field ("LicenseApplication.AssociatedProperties.Parcel.ParcelID"):
	/// lists the records of the table the field belongs to (its key and the field), searched by the field; selecting a
	/// row closes it and hands back the grid state, keyed by the record's key.
	/// </summary>
	public class SystemPopupSearchApplet : SearchApplet
	{
		public Result InitView(string moniker, string commonId)
		{
			DataTable t = DataStore.Current.TableOf(commonId);
			string key = DataStore.KeyColumn(t), field = commonId.Substring(commonId.LastIndexOf('.') + 1);
			Result r = OpenModalWindow("SystemPopupSearchPage.ascx", 0, 0, "Search " + field);
			ResultGrid().AddColumn(new GridColumn("gcKey", key, t.TableName + "." + key));
			if (field != key) ResultGrid().AddColumn(new GridColumn("gcField", field, t.TableName + "." + field));
			FindControl<EditBox>("ebSearch").Bind = t.TableName + "." + field;
			return r + PerformSearch(null, false);
		}
	}

	/// <summary>The page of the system popup search: a box for the field and the result grid.</summary>
	public class SystemPopupSearchPage : UserControl
	{
		protected EditBox ebSearch;
		protected Grid gdSearch;
	}
}
