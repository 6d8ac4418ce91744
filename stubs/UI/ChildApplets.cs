// Stand-in of the Welririx platform (Welririx.UI.Web): the parts of the applet base that the page's
// markup drives in ASP.NET — controls bound to the applet's components (a control's Bind is
// "<component id in CompList>.<property path>"; a grid bound to a collection shows one row per item,
// its columns bound to item properties), user controls swapped into containers and tab pages,
// applets embedded in containers (a container's AppletMoniker and Bind) and their validation, and
// the tabs the browser shows after a tab change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public partial class ChildVisualApplet
	{
		/// <summary>Per bound control: the component value last shown and the control value it gave (forgotten when the control is loaded anew).</summary>
		readonly Dictionary<Control, object[]> synced = new Dictionary<Control, object[]>();

		void ForgetSynced(Control view)
		{
			foreach (Control c in Shell.All(view)) synced.Remove(c);
		}
		/// <summary>Bound controls whose posted value did not fit their field.</summary>
		readonly HashSet<string> invalidValues = new HashSet<string>();
		readonly Dictionary<TabPane, TabPage> tabsShown = new Dictionary<TabPane, TabPage>();

		/// <summary>The container this applet is shown in, when it is embedded in another applet's page.</summary>
		internal UserControlContainer Container { get; set; }

		#region Binding
		/// <summary>The component a bind path starts from, and the rest of the path (none: the component itself).</summary>
		internal bool Resolve(string bind, out object root, out string path)
		{
			root = null; path = null;
			if (string.IsNullOrEmpty(bind)) return false;
			int dot = bind.IndexOf('.');
			root = CompList.GetByID(dot < 0 ? bind : bind.Substring(0, dot));
			path = dot < 0 ? "" : bind.Substring(dot + 1);
			return root != null;
		}

		IEnumerable<WelririxControl> BoundControls()
		{
			return Shell.All(View).OfType<WelririxControl>().Where(c => c.ID != null && !string.IsNullOrEmpty(c.Bind) && !(c is GridColumn)).ToList();
		}

		/// <summary>Posted values that the user changed go into the bound component properties.</summary>
		internal Result SyncFromPage()
		{
			Result r = Result.Success;
			foreach (WelririxControl c in BoundControls())
			{
				object root; string path; object[] last;
				if (c is Grid || !(c is IValueControl) || !Resolve(c.Bind, out root, out path) || path.Length == 0) continue;
				object value = ((IValueControl)c).Value;
				if (synced.TryGetValue(c, out last) && Equals(last[1], value)) continue;
				try
				{
					Bindings.SetPath(root, path, value);
					synced[c] = new[] { Bindings.GetPath(root, path), value };
					invalidValues.Remove(c.ID);
				}
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
				{
					invalidValues.Add(c.ID);
				}
			}
			return r;
		}

		/// <summary>Bound controls show the component values that changed; bound grids show their collection's items.</summary>
		internal void SyncToPage()
		{
			foreach (WelririxControl c in BoundControls())
			{
				object root; string path; object[] last;
				if (!Resolve(c.Bind, out root, out path)) continue;
				object value = Bindings.GetPath(root, path);
				Grid grid = c as Grid;
				if (grid != null) { FillGrid(grid, value as IEnumerable); continue; }
				if (!(c is IValueControl) || (synced.TryGetValue(c, out last) && Equals(last[0], value))) continue;
				((IValueControl)c).Value = Bindings.Display(value);
				VContext.ControlValues[c.ID] = ((IValueControl)c).Value;
				synced[c] = new[] { value, ((IValueControl)c).Value };
			}
			foreach (VisualDelegate d in ChildDelegates) d.Child.SyncToPage();
		}

		/// <summary>One row per item, keyed by the primary column; the selection is kept.</summary>
		static void FillGrid(Grid grid, IEnumerable items)
		{
			if (items == null) return;
			GridState state = grid.State;
			string[] selected = state.SelectedRows.Select(r => Convert.ToString(r.Key, CultureInfo.InvariantCulture)).ToArray();
			state.ClearData();
			GridColumn primary = state.PrimaryColumn;
			Type itemType = items.GetType();
			while (itemType != null && !(itemType.IsGenericType && itemType.GetGenericTypeDefinition() == typeof(ComponentCollection<>))) itemType = itemType.BaseType;
			foreach (GridColumn col in grid.Columns)   // a column bound to a date field holds dates
				if (itemType != null && !string.IsNullOrEmpty(col.Bind) && col.DataType == DataType.String && PathType(itemType.GetGenericArguments()[0], col.Bind) == typeof(DateTime)) col.DataType = DataType.Date;
			foreach (object item in items)
			{
				GridState.GridRow row = state.AddRow(primary == null ? null : Bindings.GetPath(item, primary.Bind ?? primary.ID));
				foreach (GridColumn col in grid.Columns)
					if (!string.IsNullOrEmpty(col.Bind)) row.Cells[col].Value = Bindings.GetPath(item, col.Bind);
			}
			state.Select(selected.Where(k => state.Row(k) != null).ToArray());
		}

		/// <summary>The type of the field at <paramref name="path"/> of <paramref name="type"/> (null when there is none).</summary>
		static Type PathType(Type type, string path)
		{
			foreach (string part in path.Split('.'))
			{
				PropertyInfo p = type == null ? null : Bindings.FindProperty(type, part);
				type = p == null ? null : p.PropertyType;
			}
			return type;
		}

		/// <summary>Sets the component property that <paramref name="bind"/> names.</summary>
		public Result SetComponentProperty(string bind, object value)
		{
			object root; string path;
			if (!Resolve(bind, out root, out path)) return new Result(5, ResultSeverity.Error, "No component is bound to " + bind);
			Bindings.SetPath(root, path, value);
			return Result.Success;
		}
		#endregion

		#region Page controls
		/// <summary>Checks the posted values: false (with a message at each) when one could not be taken as the type of its field or of its (numeric) box.</summary>
		public bool ValidatePageControls()
		{
			// a control swapped out of the page posts nothing
			List<string> invalid = invalidValues.Where(id => Shell.All(View).Any(c => c.ID == id)).Concat(Shell.All(View).OfType<EditBox>()
				.Where(b => b.ID != null && b.DataType == DataType.Number && b.Value is string).Select(b => b.ID)).Distinct().ToList();
			foreach (string id in invalid) SetValidationMessage(id, "Invalid value");
			// the page's required-field validators: their control must hold a value
			List<System.Web.UI.WebControls.RequiredFieldValidator> empty = Shell.All(View).OfType<System.Web.UI.WebControls.RequiredFieldValidator>()
				.Where(v => FindControl(v.ControlToValidate) is IValueControl && Convert.ToString(((IValueControl)FindControl(v.ControlToValidate)).Value).Trim().Length == 0).ToList();
			foreach (System.Web.UI.WebControls.RequiredFieldValidator v in empty) SetValidationMessage(v.ControlToValidate, v.ErrorMessage);
			return invalid.Count == 0 && empty.Count == 0;
		}

		/// <summary>Sets an attribute ("Visible", "Enabled", "Required", "checked") of a control.</summary>
		public Result SetControlAttribute(string name, string attribute, object value)
		{
			return Page.AddCommand(new CmdSetControlAttribute(name, attribute, value));
		}

		public Result SetViewTabTitle(string title)
		{
			Title = title;
			return Result.Success;
		}
		#endregion

		#region User controls
		/// <summary>Shows the user control <paramref name="url"/> in the container <paramref name="containerId"/>.</summary>
		public Result SwapView(string containerId, string url)
		{
			Control container = FindControl(containerId);
			if (container == null) return new Result(6, ResultSeverity.Error, "The page has no container " + containerId);
			LoadInto(container, url);
			pendingLoads.Add(containerId);
			return Result.Success;
		}

		/// <summary>Fills the tab page <paramref name="tabId"/> of the tab pane <paramref name="tabPaneId"/> with the user control <paramref name="url"/>.</summary>
		public Result FillTab(string tabPaneId, string tabId, string url)
		{
			TabPane pane = FindControl(tabPaneId) as TabPane;
			TabPage tab = pane == null ? FindControl(tabId) as TabPage : pane.Pages.FirstOrDefault(p => p.ID == tabId || p.TabId == tabId);
			if (tab == null) return new Result(6, ResultSeverity.Error, "The page has no tab " + tabId);
			// the platform fills the tab it shows
			if (pane != null) pane.Current = tab;
			LoadInto(tab, url);
			pendingLoads.Add(pane != null ? pane.ID : tabId);
			return Result.Success;
		}

		void LoadInto(Control container, string url)
		{
			foreach (VisualDelegate d in ChildDelegates.Cast<VisualDelegate>().Where(d => d.Child.Container != null && Shell.All(container).Contains(d.Child.Container)).ToList())
				RemoveChild(d.AppletID);
			// the tab each pane shows, as the request posted it: a pane swapped in for it keeps that tab
			Dictionary<string, object> posted = new Dictionary<string, object>();
			foreach (TabPane pane in Shell.All(container).OfType<TabPane>()) if (pane.ID != null) posted[pane.ID] = pane.Value;
			container.Controls.Clear();
			Control content = Shell.LoadView(url);
			container.Controls.Add(content);
			foreach (Control c in Shell.All(content))
			{
				IValueControl v = c as IValueControl;
				synced.Remove(c);
				if (c is TabPane && posted.ContainsKey(c.ID ?? "")) v.Value = posted[c.ID];
				if (v != null && c.ID != null) VContext.ControlValues[c.ID] = v.Value;
			}
			AttachChildren(content);
		}

		/// <summary>The applets that the containers of a view name (what the markup declares) are created in them.</summary>
		void AttachChildren(Control view)
		{
			foreach (UserControlContainer c in Shell.All(view).OfType<UserControlContainer>().ToList())
				if (!string.IsNullOrEmpty(c.AppletMoniker) && string.IsNullOrEmpty(c.AppletId))
					AddChildAppletEx(null, c.AppletMoniker, c.ID, c.Bind);
		}

		/// <summary>Shows a contained applet's user control in its container.</summary>
		protected Result ShowInContainer(string url)
		{
			if (Container == null) return new Result(6, ResultSeverity.Error, GetType().Name + " is not in a container");
			Container.Controls.Clear();
			View = Shell.LoadView(url);
			ForgetSynced(View);
			Container.Controls.Add(View);
			pendingLoads.Add(null);
			return Result.Success;
		}
		#endregion

		#region Embedded applets
		/// <summary>Creates the applet <paramref name="moniker"/> in the container <paramref name="containerId"/>, bound to the component property <paramref name="bind"/>; it starts by InitViewEx(args, container).</summary>
		public Result AddChildAppletEx(EventDelegate callback, string moniker, string containerId, string bind, params object[] args)
		{
			UserControlContainer container = FindControl(containerId) as UserControlContainer;
			if (container == null) return new Result(6, ResultSeverity.Error, "The page has no container " + containerId);
			ChildVisualApplet child = Shell.CreateApplet(moniker);
			child.ParentDelegate = new ParentDelegate { Moniker = GetType().FullName, AppletID = VContext.InstanceId, Applet = this, Callback = callback };
			child.Container = container;
			VisualDelegate d = new VisualDelegate { Moniker = moniker, AppletID = moniker + "_" + child.VContext.InstanceId, Bind = bind, Child = child };
			ChildDelegates.Add(d);
			container.AppletId = d.AppletID;
			container.AppletMoniker = moniker;
			object root; string path;
			object bound = Resolve(bind, out root, out path) ? Bindings.GetPath(root, path) : null;
			return child.SetDefaultValues() + (Shell.Invoke(child, "InitViewEx", new object[] { args ?? new object[0], container, bound }) as Result ?? Result.Success);
		}

		/// <summary>The page and the embedded applets show anew the values they are bound to (after the components were reloaded).</summary>
		public Result ToChildApplets()
		{
			SyncToPage();
			Result r = Result.Success;
			foreach (VisualDelegate d in ChildDelegates.Cast<VisualDelegate>().Where(x => x.Child.Container != null).ToList())
			{
				object root; string path;
				object bound = Resolve(d.Bind, out root, out path) ? Bindings.GetPath(root, path) : null;
				r += Shell.Invoke(d.Child, "InitViewEx", new object[] { new object[0], d.Child.Container, bound }) as Result ?? Result.Success;
			}
			return r;
		}

		public Result RemoveChild(string appletId)
		{
			VisualDelegate d = ChildDelegates.Cast<VisualDelegate>().FirstOrDefault(x => x.AppletID == appletId);
			if (d == null) return Result.NoDataFound;
			d.Child.CleanUp();
			ChildDelegates.Remove(d);
			if (d.Child.Container != null)
			{
				d.Child.Container.Controls.Clear();
				d.Child.Container.AppletId = null;
			}
			return Result.Success;
		}

		public object GetDelegateProperty(VisualDelegate child, string property)
		{
			PropertyInfo p = child.Child.GetType().GetProperty(property);
			if (p == null) throw new MissingMemberException(child.Moniker, property);
			return p.GetValue(child.Child);
		}

		public Result SetDelegateProperty(VisualDelegate child, string property, object value)
		{
			PropertyInfo p = child.Child.GetType().GetProperty(property);
			if (p == null) throw new MissingMemberException(child.Moniker, property);
			p.SetValue(child.Child, value);
			return Result.Success;
		}

		/// <summary>Calls the public method <paramref name="method"/> of the embedded applet <paramref name="child"/>.</summary>
		public Result CallChildApplet(VisualDelegate child, string method, params object[] args)
		{
			return Shell.Invoke(child.Child, method, args ?? new object[] { null }) as Result ?? Result.Success;
		}

		/// <summary>
		/// Validates the embedded applets (their OnValidate, whose results it returns; a valid entry is Information).
		/// A pick that differs from the property its container binds is written to that property. (The platform
		/// pauses an action and later calls the applet's Continue when an embedded applet must first ask the user
		/// something; the stand-in's entries never do.)
		/// </summary>
		public Result ValidateChildApplets()
		{
			Result r = Result.Success;
			foreach (VisualDelegate d in ChildDelegates.Cast<VisualDelegate>().ToList())
			{
				Result v = Shell.Invoke(d.Child, "OnValidate", new object[0]) as Result ?? Result.Success;
				r += v;
				object root; string path;
				if (!v.IsSuccess || !Resolve(d.Bind, out root, out path)) continue;
				object key = GetDelegateProperty(d, "PrimaryKey");
				if (Convert.ToString(key) != Convert.ToString(Bindings.GetPath(root, path) ?? 1)) Bindings.SetPath(root, path, key);
			}
			return r;
		}

		bool RunChildLoads()
		{
			bool ran = false;
			foreach (VisualDelegate d in ChildDelegates) ran |= d.Child.RunPendingLoads();
			return ran;
		}

		/// <summary>A tab that became current is filled by its rule (when empty) and its select rule fires, as the browser does.</summary>
		bool RunTabsShown()
		{
			bool ran = false;
			foreach (TabPane pane in Shell.All(View).OfType<TabPane>().ToList())
			{
				TabPage current = pane.Current ?? pane.Pages.FirstOrDefault(p => p.Visible);
				TabPage shown;
				if (current == null || (tabsShown.TryGetValue(pane, out shown) && shown == current)) continue;
				tabsShown[pane] = current;
				ran = true;
				if (!string.IsNullOrEmpty(current.Method) && current.Controls.Count == 0)
				{
					// the browser fills the tab with the tab pane as the source
					string source = VContext.SourceID;
					VContext.SourceID = pane.ID;
					Report(Shell.Invoke(this, current.Method, GetType().GetMethod(current.Method, Type.EmptyTypes) != null ? new object[0] : new object[] { current.ID }));
					VContext.SourceID = source;
				}
				if (!string.IsNullOrEmpty(current.ClickRuleId))
					Report(Shell.Invoke(this, current.ClickRuleId, new object[0]));
			}
			return ran;
		}

		static void Report(object result)
		{
			Result r = result as Result;
			if (r != null && !r.IsSuccess) Shell.Messages.Add("result: " + r);
		}
		#endregion
	}

	/// <summary>Reads and writes property paths ("LicenseType.LicenseType") of components.</summary>
	public static class Bindings
	{
		/// <summary>The public property of that name, else one of the type's interfaces (an explicit implementation).</summary>
		public static PropertyInfo FindProperty(Type type, string name)
		{
			PropertyInfo p = type.GetProperty(name);
			if (p != null) return p;
			foreach (Type i in type.GetInterfaces())
				if ((p = i.GetProperty(name)) != null) return p;
			return null;
		}

		/// <summary>The value at <paramref name="path"/>; a referenced component read through that is not loaded loads first (the platform's auto-load).</summary>
		public static object GetPath(object target, string path)
		{
			if (path.Length == 0) return target;
			string[] parts = path.Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				if (target == null) return null;
				PropertyInfo p = FindProperty(target.GetType(), parts[i]);
				AgencyExtension extension = target as AgencyExtension;
				if (p == null && extension != null && extension.HasField(parts[i])) { target = extension[parts[i]]; continue; }
				if (p == null) return null;
				target = p.GetValue(target);
				Component c = target as Component;
				if (c != null && i < parts.Length - 1 && !c.IsLoaded && !c.IsStored && c.HasTable && !Component.IsEmptyKey(c.PrimaryKey) && !(c is ComponentCollectionBase))
					c.LoadByKey();
			}
			return target;
		}

		public static void SetPath(object target, string path, object value)
		{
			string[] parts = path.Split('.');
			for (int i = 0; i < parts.Length - 1 && target != null; i++)
				target = GetPath(target, parts[i]);
			if (target == null) return;
			if (target is AgencyExtension && ((AgencyExtension)target).HasField(parts[parts.Length - 1])) { ((AgencyExtension)target)[parts[parts.Length - 1]] = value; return; }
			PropertyInfo p = FindProperty(target.GetType(), parts[parts.Length - 1]);
			if (p == null) throw new ArgumentException(target.GetType().Name + " has no property " + parts[parts.Length - 1]);
			if (p.PropertyType == typeof(string)) value = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
			else value = Component.ConvertTo(value, p.PropertyType) ?? (p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
			if (p.PropertyType == typeof(DateTime) && (DateTime)value == default(DateTime)) value = NullDefault.DateTimeDefault;
			p.SetValue(target, value);
		}

		/// <summary>How a control shows a component value: dates as dates (the null date as nothing), enumerations by name.</summary>
		public static object Display(object value)
		{
			if (value is DateTime) return (DateTime)value == NullDefault.DateTimeDefault ? "" : ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			if (value is Enum) return value.ToString();
			return value;
		}
	}
}
