// Stand-in of the Welririx platform (Welririx.UI.Web.Controls): the grid. A Grid holds its columns
// and a GridState: the rows it shows (each keyed by its primary column), the selected rows and the
// rows the user added, changed or deleted. The page posts the GridState as the grid's value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>The kind of value a grid column shows.</summary>
	public enum DataType { String, Number, Date }

	public class GridColumn : WelririxControl
	{
		public GridColumn() { }
		/// <summary>A column made in code: its ID, its header text and the field it binds.</summary>
		public GridColumn(string id, string title, string bind) { ID = id; Text = title; Bind = bind; }

		public Grid Grid { get; internal set; }
		public DataType DataType { get; set; }
		/// <summary>Kept in the grid's data but never shown.</summary>
		public bool HideAlways { get; set; }
		public bool UseHTMLEditor { get; set; }
		/// <summary>A click on the cell opens the applet <see cref="Zoom"/> with the key in <see cref="ZoomColumn"/>, or calls the applet's <see cref="ZoomDelegate"/>.</summary>
		public string Zoom { get; set; }
		public string ZoomColumn { get; set; }
		public string ZoomDelegate { get; set; }
		string field;
		/// <summary>The field of the data column: the one the markup names (the search's name for the bound value), else the last part of the bind.</summary>
		public string Field
		{
			get { if (field != null) return field; string b = Bind ?? ID ?? ""; return b.Substring(b.LastIndexOf('.') + 1); }
			set { field = value; }
		}
	}

	public class Grid : WelririxControl, IValueControl
	{
		public Grid() { State = new GridState(this); Columns = new List<GridColumn>(); }

		public GridState State { get; private set; }
		public List<GridColumn> Columns { get; private set; }
		public object Value { get { return State; } set { } }
		public bool CanAdd { get { return State.CanAdd; } set { State.CanAdd = value; } }
		public bool CanEdit { get { return State.CanEdit; } set { State.CanEdit = value; } }
		public bool CanDelete { get { return State.CanDelete; } set { State.CanDelete = value; } }
		/// <summary>The rows of the sub-grids (see GridSubColumnBind).</summary>
		public DataTable SubDataSource { get { return State.SubDataSource; } set { State.SubDataSource = value; } }
		/// <summary>The ID of the column whose value keys the rows, when the markup names one.</summary>
		public string KeyColumn { get; set; }
		/// <summary>The page names the grid's cells by the columns' binds instead of their IDs.</summary>
		public bool UseBindForId { get; set; }
		public bool FollowsBottomEdge { get; set; }
		public bool FollowsRightEdge { get; set; }

		/// <summary>Gives the grid this data: it shows the table's rows in place of those it showed, without the sub-grids that came with them.</summary>
		public Result AddData(DataTable table)
		{
			Columns.RemoveAll(c => c is GridSubColumnBind);
			State.SubDataSource = null;
			State.DataRowColors.Clear();
			State.Rows.Clear();
			return State.AddData(table);
		}
		public Result SetRowForeground(DataRow row, Color color) { return State.SetRowForeground(row, color); }
		public Result SetRowForeground(string key, Color color) { return State.SetRowForeground(key, color); }
		public Result SetRowBackground(string key, Color color) { return State.SetRowBackground(key, color); }
		public Result SetCellForeground(string key, string column, Color color) { return State.SetCellForeground(key, column, color); }
		public Result SetRowStyle(string key, bool bold, bool italic, bool underline) { throw new NotImplementedException("Grid.SetRowStyle"); }

		public GridColumn AddColumn(GridColumn c)
		{
			if (!Columns.Contains(c)) { Columns.Add(c); c.Grid = this; }
			return c;
		}

		/// <summary>Columns the page declares and no grid claims belong to the page's only grid.</summary>
		public static void AttachLooseColumns(Control view)
		{
			List<Grid> grids = Shell.All(view).OfType<Grid>().ToList();
			if (grids.Count != 1) return;
			foreach (GridColumn c in Shell.All(view).OfType<GridColumn>().Where(c => c.Grid == null).ToList())
				grids[0].AddColumn(c);
		}

		public string AddRow(string key) { return State.AddRow(key).Key.ToString(); }
		public void SetCellData(string key, string columnId, object value) { State.Row(key).Cells[columnId].Value = value; }
	}

	public class GridState
	{
		readonly Grid grid;
		readonly List<GridRow> rows = new List<GridRow>();
		readonly List<string> selected = new List<string>();

		public GridState(Grid grid)
		{
			this.grid = grid;
			AddedRows = new GridRowCollection(); UpdatedRows = new GridRowCollection(); DeletedKeys = new ArrayList();
		}

		public Grid Grid { get { return grid; } }
		public string ID { get { return grid.ID; } }
		public List<GridColumn> Columns { get { return grid.Columns; } }
		public IList<GridRow> Rows { get { return rows; } }
		public DataTable SubDataSource { get; set; }
		/// <summary>The column of the cell the user last clicked to zoom.</summary>
		public string LastZoomColumn { get; set; }
		public GridRowCollection AddedRows { get; private set; }
		public GridRowCollection UpdatedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }
		public bool CanAdd { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }

		/// <summary>The column whose value keys each row: the grid's key column, else the first bound to a "...Key" field, else the first.</summary>
		public GridColumn PrimaryColumn
		{
			get { return grid.Columns.FirstOrDefault(c => c.ID != null && c.ID == grid.KeyColumn) ?? grid.Columns.FirstOrDefault(c => c.Field.EndsWith("Key", StringComparison.Ordinal)) ?? grid.Columns.FirstOrDefault(); }
		}

		public GridRowCollection SelectedRows
		{
			get
			{
				GridRowCollection c = new GridRowCollection();
				foreach (string k in selected) { GridRow r = Row(k); if (r != null) c.Add(r); }
				return c;
			}
		}

		public object SelectedKey { get { GridRowCollection s = SelectedRows; return s.Count == 0 ? null : s[0].Key; } }

		public GridRow Row(string key) { return rows.FirstOrDefault(r => KeyText(r.Key) == key); }

		GridRow RowOf(string key)
		{
			GridRow r = Row(key);
			if (r == null) throw new ArgumentException("The grid " + grid.ID + " has no row " + key);
			return r;
		}

		static string KeyText(object key) { return Convert.ToString(key, CultureInfo.InvariantCulture); }

		/// <summary>Selects the rows of these keys (what the user's click does).</summary>
		public void Select(params string[] keys)
		{
			selected.Clear();
			foreach (string k in keys)
			{
				if (Row(k) == null) throw new ArgumentException("The grid " + grid.ID + " has no row " + k);
				selected.Add(k);
			}
		}

		public Result ClearSelections() { selected.Clear(); return Result.Success; }

		/// <summary>The user adds a row (what the grid's add line does): its cells by column ID or bind, the others empty; it gets the next number as key.</summary>
		public GridRow UserAdd(IDictionary<string, string> cells)
		{
			int key = rows.Select(r => r.Key).OfType<int>().DefaultIfEmpty(1).Max() + 1;
			GridRow row = AddRow(key);
			foreach (GridColumn c in grid.Columns) row.Cells[c].Value = c.DataType == DataType.Date ? (object)NullDefault.DateTimeDefault : "";
			foreach (KeyValuePair<string, string> c in cells) row.Cells[c.Key].Value = Typed(row.Cells[c.Key].Column, c.Value);
			AddedRows.Add(row);
			return row;
		}

		/// <summary>The user changes cells of a row.</summary>
		public GridRow UserEdit(string key, IDictionary<string, string> cells)
		{
			GridRow row = RowOf(key);
			foreach (KeyValuePair<string, string> c in cells) row.Cells[c.Key].Value = Typed(row.Cells[c.Key].Column, c.Value);
			if (!UpdatedRows.Contains(row) && !AddedRows.Contains(row)) UpdatedRows.Add(row);
			return row;
		}

		/// <summary>A typed cell as its column holds it: a date column a date (a blank one the empty date), others the text.</summary>
		static object Typed(GridColumn column, string text)
		{
			DateTime date;
			if (column == null || column.DataType != DataType.Date) return text;
			if (text.Trim().Length == 0) return NullDefault.DateTimeDefault;
			return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : text;
		}

		/// <summary>The user deletes rows: their keys go to DeletedKeys.</summary>
		public void UserDelete(params string[] keys)
		{
			foreach (string k in keys)
			{
				GridRow row = RowOf(k);
				rows.Remove(row);
				selected.Remove(k);
				DeletedKeys.Add(row.Key);
			}
		}

		public GridRow AddRow(object key)
		{
			GridRow r = new GridRow(this, key ?? rows.Count);
			rows.Add(r);
			return r;
		}

		/// <summary>Appends the rows of a table, each cell from the table column named by the grid column's field.</summary>
		public Result AddData(DataTable table)
		{
			GridColumn primary = PrimaryColumn;
			foreach (DataRow dr in table.Rows)
			{
				if (dr.RowState == DataRowState.Deleted) continue;
				object key = primary != null && table.Columns.Contains(primary.Field) ? dr[primary.Field] : rows.Count;
				GridRow r = AddRow(key);
				foreach (GridColumn c in grid.Columns)
					if (table.Columns.Contains(c.Field)) r.Cells[c].Value = dr[c.Field];
			}
			return Result.Success;
		}

		public void ClearData() { rows.Clear(); selected.Clear(); DataRowColors.Clear(); AcceptEdits(); }

		public Result AcceptEdits() { AddedRows.Clear(); UpdatedRows.Clear(); DeletedKeys.Clear(); return Result.Success; }

		/// <summary>Redraws the grid; with <paramref name="clearEdits"/> the pending edits are dropped.</summary>
		public Result Refresh(bool clearEdits) { if (clearEdits) AcceptEdits(); return Result.Success; }

		public Result SetCellValue(string key, GridColumn column, object value)
		{
			RowOf(key).Cells[column].Value = value;
			return Result.Success;
		}

		public Result SetRowForeground(string key, Color color) { RowOf(key).ForeColor = color; return Result.Success; }
		public Result SetRowBackground(string key, Color color) { RowOf(key).BackColor = color; return Result.Success; }
		public Result SetCellForeground(string key, string column, Color color) { RowOf(key).Cells[column].ForeColor = color; return Result.Success; }
		/// <summary>Colours the row of the grid or its sub-grids that shows this data row.</summary>
		public Result SetRowForeground(DataRow row, Color color) { DataRowColors[row] = color; return Result.Success; }
		/// <summary>The colours set for data rows (of the sub-grids).</summary>
		public Dictionary<DataRow, Color> DataRowColors { get; } = new Dictionary<DataRow, Color>();

		public class GridRow
		{
			internal GridRow(GridState state, object key) { Key = key; Cells = new GridCellCollection(state.grid); }
			public object Key { get; private set; }
			public GridCellCollection Cells { get; private set; }
			public Color ForeColor { get; set; }
			public Color BackColor { get; set; }
		}

		public class GridCell
		{
			internal GridCell(GridColumn column) { Column = column; }
			public GridColumn Column { get; private set; }
			public object Value { get; set; }
			public Color ForeColor { get; set; }
		}

		/// <summary>A row's cells, one a column, found by the column's bind or ID.</summary>
		public class GridCellCollection : IEnumerable
		{
			readonly List<GridCell> cells = new List<GridCell>();
			readonly Grid grid;
			internal GridCellCollection(Grid grid) { this.grid = grid; }

			public GridCell this[string bindOrId]
			{
				get
				{
					GridColumn c = grid.Columns.FirstOrDefault(x => x.Bind == bindOrId) ?? grid.Columns.FirstOrDefault(x => x.ID == bindOrId);
					if (c == null) throw new ArgumentException("The grid " + grid.ID + " has no column " + bindOrId);
					return this[c];
				}
			}

			public GridCell this[GridColumn column]
			{
				get
				{
					GridCell cell = cells.FirstOrDefault(x => x.Column == column);
					if (cell == null) cells.Add(cell = new GridCell(column));
					return cell;
				}
			}

			public int Count { get { return grid.Columns.Count; } }
			public IEnumerator GetEnumerator() { return grid.Columns.Select(c => this[c]).ToList().GetEnumerator(); }
		}

		public class GridRowCollection : List<GridRow> { }
	}

	/// <summary>
	/// A column that opens a sub-grid under each row: its own columns show the rows of the grid's
	/// SubDataSource whose <see cref="PrimaryColumn"/> field matches the row.
	/// </summary>
	public class GridSubColumnBind : GridColumn
	{
		public GridSubColumnBind() { Columns = new List<GridColumn>(); }
		public string PrimaryColumn { get; set; }
		public List<GridColumn> Columns { get; private set; }
		/// <summary>Lets the sub-grid rows carry the styles set for them; the grid state keeps them (SetRowForeground).</summary>
		public void AddStyleColumn() { }
	}
}
