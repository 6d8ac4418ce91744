// Stand-in of the Welririx platform (Welririx.UI.Web): the kinds of applet besides the plain child
// applet — one contained in another applet's page, an information viewer with previous/next
// navigation, and a browser detail panel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>An applet shown inside a user-control container of another applet's page.</summary>
	public class ContainedVisualApplet : ChildVisualApplet
	{
		/// <summary>Shows the applet's user control in the container.</summary>
		public virtual Result InitViewEx(object vals, UserControlContainer container)
		{
			Container = container;
			return ShowInContainer(PageUrl);
		}
		protected virtual Result LoadPrimaryComponent() { throw new NotImplementedException("ContainedVisualApplet.LoadPrimaryComponent"); }
		/// <summary>Whether a task setting differs from the value the user chose.</summary>
		protected bool IsValueChanged(object setting, object value) { return !string.Equals(Convert.ToString(setting), Convert.ToString(value)); }
		/// <summary>Shows the contained view's data error state.</summary>
		protected void UpdateDisplayForDataError() { IsClean = false; }
	}

	/// <summary>An applet that views one record of a list and steps to the previous or next one.</summary>
	public class InfoViewerApplet : ChildVisualApplet
	{
		/// <summary>Starts the viewer on the record(s) <paramref name="vals"/> (a key, or a list whose first key is shown) of its component <paramref name="id"/>.</summary>
		public virtual Result InitInfoViewer(object vals, string id)
		{
			SaveStateValue("InfoViewerKeys", vals is IList ? vals : new ArrayList { vals });
			SaveStateValue("InfoViewerComponent", id);
			// started from a grid of the caller's page (the request's source control): the viewer steps through its rows
			GridState grid = VContext.SourceID == null ? null : VContext.ControlValues[VContext.SourceID] as GridState;
			SaveStateValue("InfoViewerGridName", grid == null ? null : grid.ID);
			SaveStateValue("LastZoomColumn", grid == null ? null : grid.LastZoomColumn);
			return Result.Success;
		}
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { return InfoStep(1); }
		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { return InfoStep(-1); }

		/// <summary>
		/// Steps from the record the viewer's component holds to the next (or previous) key of the list the viewer was
		/// started with and loads it into the component; at either end, or off the list, it stays. The list is the keys
		/// given to InitInfoViewer, or, when the viewer was started from a grid of its caller's page (InfoViewerGridName),
		/// that grid's rows, keyed by the column clicked (LastZoomColumn); a column of a sub-grid lists the sub-grid's rows.
		/// </summary>
		Result InfoStep(int step)
		{
			IComponent main = CompList.GetByID(GetStateValue<string>("InfoViewerComponent") ?? GetStateValue<string>("InfoViewerComponentName") ?? "");
			if (main == null) return Result.Success;
			List<string> keys = InfoViewerList();
			int at = keys.IndexOf(Convert.ToString(main.PrimaryKey, CultureInfo.InvariantCulture));
			if (at < 0) return Result.Success;
			// at either end the viewer stays: the record shown is read again
			main.Clear();
			main.PrimaryKey = keys[Math.Max(0, Math.Min(keys.Count - 1, at + step))];
			return main.LoadByKey();
		}

		List<string> InfoViewerList()
		{
			List<string> keys = new List<string>();
			string gridName = GetStateValue<string>("InfoViewerGridName");
			Grid grid = gridName == null || ParentDelegate.Applet == null ? null : ParentDelegate.Applet.FindControl(gridName) as Grid;
			if (grid != null)
			{
				object zoom = GetStateValue("LastZoomColumn");
				string id = zoom is GridColumn ? ((GridColumn)zoom).ID : zoom as string;
				// a column of a sub-grid: the list is the sub-grid's rows
				GridColumn sub = grid.Columns.OfType<GridSubColumnBind>().SelectMany(b => b.Columns).FirstOrDefault(c => c.ID == id);
				if (sub != null && grid.SubDataSource != null)
				{
					foreach (DataRow row in grid.SubDataSource.Rows)
						keys.Add(Convert.ToString(row[sub.Field], CultureInfo.InvariantCulture));
					return keys;
				}
				GridColumn column = grid.Columns.Find(c => !(c is GridSubColumnBind) && id != null && (c.ID == id || c.Bind == id)) ?? grid.State.PrimaryColumn;
				foreach (GridState.GridRow row in grid.State.Rows)
					keys.Add(Convert.ToString(column == null ? row.Key : row.Cells[column].Value, CultureInfo.InvariantCulture));
			}
			else if (GetStateValue("InfoViewerKeys") is IList)
				foreach (object key in (IList)GetStateValue("InfoViewerKeys"))
					keys.Add(Convert.ToString(key, CultureInfo.InvariantCulture));
			return keys;
		}

		/// <summary>The rule of the grids' remove-row button (btRemoveRow): the rows the user removed from a grid of the page are deleted.</summary>
		public Result OnRemoveRow()
		{
			Result r = Result.Success;
			foreach (Grid g in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Grid>(Shell.All(View))))
				if (g.State.DeletedKeys.Count > 0) r += DeleteGridRows(g.State);
			return r;
		}

		/// <summary>Deletes the items of the deleted rows from the collection the grid binds, and saves it.</summary>
		protected virtual Result DeleteGridRows(GridState state)
		{
			object root; string path;
			ComponentCollectionBase items = Resolve(state.Grid.Bind, out root, out path) ? Bindings.GetPath(root, path) as ComponentCollectionBase : null;
			if (items == null) return new Result(6, ResultSeverity.Error, "The grid " + state.ID + " shows no collection");
			foreach (object key in state.DeletedKeys)
				foreach (IComponent item in (System.Collections.IEnumerable)items)
					if (Convert.ToString(item.PrimaryKey) == Convert.ToString(key)) ((IComponentCollection)items).Remove(item);
			return items.Update();
		}

		/// <summary>Whether the viewer shows its own page (rather than a panel of another page).</summary>
		public bool InViewPage { get { return Container == null; } }

		/// <summary>The save the viewer's Save button does when the applet sets none of its own: the viewer's component is saved.</summary>
		protected Result DefaultSaveRule()
		{
			IComponent main = CompList.GetByID(GetStateValue<string>("InfoViewerComponent") ?? "");
			Result r = main == null ? Result.Success : main.Update();
			if (r.IsSuccess) r += Page.AddCommand(new CmdUpdateRecordSuccess());
			return r;
		}
		/// <summary>Takes the extension's component (shown by a page extension) from its parent's children and from the applet's components.</summary>
		protected Result RemoveExtensionChild(AgencyPageExtension extension)
		{
			if (extension == null) return Result.Success;
			Component parent = extension.ParentComponent as Component;
			if (parent != null && extension.ChildComponent != null) parent.Children.Remove(extension.ChildComponent);
			if (CompList.GetByID(extension.ClassName ?? "") == extension.ChildComponent) CompList.RemoveByID(extension.ClassName);
			extension.ChildComponent = null;
			return Result.Success;
		}
	}

	/// <summary>A detail panel shown in a browser (map or list) beside the record.</summary>
	public class BrowserDetailApplet : ChildVisualApplet
	{
		/// <summary>The key of the record the panel shows.</summary>
		public object PrimaryKey { get; set; }

		/// <summary>The browser starts the panel by InitViewEx(key, container id, ...).</summary>
		internal override string EntryMethod { get { return "InitViewEx"; } }

	}
}
