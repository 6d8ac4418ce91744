// Stand-in of the Welririx platform (Welririx.UI.Web.Controls): the grid. A Grid holds its columns
// and a GridState: the rows it shows (each keyed by its primary column), the selected rows and the
// rows the user added, changed or deleted. The page posts the GridState as the grid's value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
	public class GridColumn : WelririxControl
	{
		public Grid Grid { get; internal set; }
		/// <summary>The field of the data column: the last part of the bind.</summary>
		public string Field
		{
			get { string b = Bind ?? ID ?? ""; return b.Substring(b.LastIndexOf('.') + 1); }
		}
	}

	public class Grid : WelririxControl, IValueControl
	{
		public Grid() { State = new GridState(this); Columns = new List<GridColumn>(); }

		public GridState State { get; private set; }
		public List<GridColumn> Columns { get; private set; }
		public object Value { get { return State; } set { } }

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
		public IList<GridRow> Rows { get { return rows; } }
		public GridRowCollection AddedRows { get; private set; }
		public GridRowCollection UpdatedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }
		public bool CanAdd { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }

		/// <summary>The column whose value keys each row: the first bound to a "...Key" field, else the first.</summary>
		public GridColumn PrimaryColumn
		{
			get { return grid.Columns.FirstOrDefault(c => c.Field.EndsWith("Key", StringComparison.Ordinal)) ?? grid.Columns.FirstOrDefault(); }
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

		public GridRow AddRow(object key)
		{
			GridRow r = new GridRow(this, key ?? rows.Count);
			rows.Add(r);
			return r;
		}

		/// <summary>Appends the rows of a table, each cell from the table column named by the grid column's field.</summary>
		public void AddData(DataTable table)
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
		}

		public void ClearData() { rows.Clear(); selected.Clear(); AcceptEdits(); }

		public void AcceptEdits() { AddedRows.Clear(); UpdatedRows.Clear(); DeletedKeys.Clear(); }

		/// <summary>Redraws the grid; with <paramref name="clearEdits"/> the pending edits are dropped.</summary>
		public void Refresh(bool clearEdits) { if (clearEdits) AcceptEdits(); }

		public class GridRow
		{
			internal GridRow(GridState state, object key) { Key = key; Cells = new GridCellCollection(state.grid); }
			public object Key { get; private set; }
			public GridCellCollection Cells { get; private set; }
		}

		public class GridCell
		{
			internal GridCell(GridColumn column) { Column = column; }
			public GridColumn Column { get; private set; }
			public object Value { get; set; }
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
	}

	public class GridRowCollection : List<GridState.GridRow> { }
}
