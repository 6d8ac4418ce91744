// Stand-in of the Welririx platform (Welririx.UI.Web): a click on a grid's zoom link. A column with
// a Zoom opens that applet with the key of the row clicked (the value of its ZoomColumn); when the
// applet closes, the grid's applet gets its ZoomDelegate as an event. A zoom column of a sub-grid
// (GridSubColumnBind) links the sub-grid's rows: the row clicked is the one whose zoom cell shows the key.
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public partial class ChildVisualApplet
	{
		/// <summary>Platform side: the user clicks the zoom link of column <paramref name="columnId"/> (by default the grid's only zoom column) in the row of <paramref name="key"/>.</summary>
		internal Result HandleZoom(Grid grid, string key, string columnId)
		{
			GridColumn column = null;
			GridSubColumnBind sub = null;
			foreach (GridColumn c in grid.Columns)
			{
				if (c is GridSubColumnBind)
				{
					GridColumn s = ((GridSubColumnBind)c).Columns.FirstOrDefault(x => IsZoom(x, columnId));
					if (s != null && column == null) { column = s; sub = (GridSubColumnBind)c; }
				}
				else if (IsZoom(c, columnId) && column == null) column = c;
			}
			if (column == null) return new Result(1, ResultSeverity.Error, "The grid " + grid.ID + " has no zoom link" + (columnId == null ? "" : " in the column " + columnId));

			Result r = RetrieveStateSettings();
			r += SyncFromPage();
			object zoomKey;
			if (sub == null)
			{
				grid.State.Select(key);
				GridState.GridRow row = grid.State.Row(key);
				zoomKey = column.ZoomColumn == null ? row.Key : row.Cells[column.ZoomColumn].Value;
			}
			else
			{
				GridColumn keyColumn = sub.Columns.FirstOrDefault(x => x.ID == (column.ZoomColumn ?? column.ID)) ?? column;
				DataRow row = grid.SubDataSource == null ? null : grid.SubDataSource.Rows.Cast<DataRow>()
					.FirstOrDefault(d => Convert.ToString(d[keyColumn.Field], CultureInfo.InvariantCulture) == key);
				if (row == null) throw new ArgumentException("The grid " + grid.ID + " has no sub-grid row " + key);
				zoomKey = row[keyColumn.Field];
			}
			grid.State.LastZoomColumn = column.ID;
			string zoomDelegate = column.ZoomDelegate;
			if (column.Zoom != null)
				r += CallChildApplet(column.Zoom, values => zoomDelegate == null ? Result.Success : HandleEvent(zoomDelegate, new object[0]), zoomKey);
			else
				r += HandleEvent(zoomDelegate, new object[] { zoomKey });
			if (Shell.Stack.Contains(this)) SaveStateSettings(false);
			return r;
		}

		static bool IsZoom(GridColumn c, string columnId)
		{
			return (c.Zoom != null || c.ZoomDelegate != null) && (columnId == null || c.ID == columnId || c.Bind == columnId);
		}
	}

	public static partial class Shell
	{
		/// <summary>The user clicks a zoom link of a grid of the active applet (a post-back).</summary>
		public static Result Zoom(string gridId, string key, string columnId)
		{
			ChildVisualApplet applet = Shell.Active;
			if (applet == null) throw new InvalidOperationException("No applet is open");
			Grid grid = applet.FindControl(gridId) as Grid;
			if (grid == null) throw new ArgumentException("no grid " + gridId);
			applet.VContext.SourceID = gridId;
			Result r = applet.HandleZoom(grid, key, columnId);
			Shell.Settle();
			return r;
		}
	}
}
