// Stand-in of the Welririx platform (Welririx.UI.Web): the bases of every applet — Applet, which keeps
// state values per instance, and VisualApplet, an applet with a view that other applets can reach
// by its instance — and the helpers for page extensions and client scripts.
using System;
using System.Collections;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.UI.Web
{
	/// <summary>Base of every applet: state values kept per applet instance between requests.</summary>
	public class Applet
	{
		readonly Hashtable state = new Hashtable();

		public object GetStateValue(string key) { return state[key]; }
		/// <summary>The state value as <typeparamref name="T"/>; T's default when none is kept.</summary>
		public T GetStateValue<T>(string key)
		{
			object v = state[key];
			return v == null ? default(T) : (T)v;
		}
		public void SaveStateValue(string key, object value) { state[key] = value; }
		public void ClearStateValue(string key) { state.Remove(key); }
	}

	/// <summary>An applet with a view.</summary>
	public class VisualApplet : Applet
	{
		/// <summary>The open applet instance the context names.</summary>
		public static Result GetAppletInstance(out VisualApplet applet, VisualContext context)
		{
			string id = context.InstanceId;
			applet = Shell.Stack.FirstOrDefault(a => a.VContext.InstanceId == id)
				?? Shell.Stack.SelectMany(a => a.ChildDelegates.Cast<VisualDelegate>()).Where(d => d.AppletID == id).Select(d => d.Child).FirstOrDefault();
			return applet == null ? Result.NoDataFound : Result.Success;
		}

		/// <summary>Calls the public method <paramref name="method"/> of the context's applet.</summary>
		public static Result CallEventProc(VisualContext context, string method, object sender, object[] args)
		{
			return context.CallEventProc(method, sender, args);
		}

		/// <summary>Adds this applet's search criteria, from the posted control values, under the given field path.</summary>
		public virtual Result GetSearchParams(IDictionaryEnumerator controlValues, string package, string commonIdPath, object orWheres, DBOperativeCollection wheres, object notWheres) { throw new NotImplementedException("VisualApplet.GetSearchParams"); }
		public virtual Result GetSearchParams(IDictionaryEnumerator controlValues, string package, string commonIdPath, object orWheres, DBOperativeCollection wheres, object notWheres, bool exact) { throw new NotImplementedException("VisualApplet.GetSearchParams"); }
		public virtual Result GetSearchParams(string package, string commonIdPath, object orWheres, DBOperativeCollection wheres, object notWheres) { throw new NotImplementedException("VisualApplet.GetSearchParams"); }
		public virtual Result GetSearchParams(string package, string commonIdPath, object orWheres, DBOperativeCollection wheres, object notWheres, bool exact) { throw new NotImplementedException("VisualApplet.GetSearchParams"); }
	}

	/// <summary>How an applet validates its page's controls.</summary>
	public enum PageValidationMode
	{
		Standard,
		Master_Detail,
		Custom
	}

	/// <summary>Puts the agency's page extensions on a page.</summary>
	public static class ServerControlUtils
	{
		/// <summary>
		/// Puts each extension's page into <paramref name="parent"/>: one edit box per field of the agency's extension
		/// component (of the extended component, one of the applet's, whose Children hold it), bound to its field.
		/// </summary>
		public static Result AddPageExtensionCollection(AgencyPageExtensionColl extensions, string page, Control parent)
		{
			ChildVisualApplet applet = Shell.Stack.LastOrDefault(a => Shell.All(a.View).Contains(parent));
			if (applet == null) return new Result(6, ResultSeverity.Error, "No open applet shows " + page);
			foreach (AgencyPageExtension ext in extensions)
			{
				Control view = ViewOf(ext, applet);
				if (view != null) Put(parent, view);
			}
			return Result.Success;
		}

		/// <summary>Puts the extension's page into <paramref name="parent"/>, as the collection form does.</summary>
		public static Result AddPageExtension(AgencyPageExtension extension, Control parent, string page)
		{
			AgencyPageExtensionColl one = new AgencyPageExtensionColl();
			one.Add(extension);
			return AddPageExtensionCollection(one, page, parent);
		}

		/// <summary>Swaps the agency's extension pages into the container <paramref name="containerId"/>; <paramref name="swap"/> is the command that shows them, sent to the page.</summary>
		public static Result SwapPageExtension(AgencyPageExtensionColl extensions, VisualContext context, string containerId, out Welririx.UI.Web.Controls.CmdSwapAgencyView swap)
		{
			swap = null;
			ChildVisualApplet applet = context.Applet;
			Welririx.UI.Web.Controls.UserControlContainer container = applet == null ? null : Shell.All(applet.View).OfType<Welririx.UI.Web.Controls.UserControlContainer>().FirstOrDefault(c => c.ID == containerId || c.ClientID == containerId);
			if (container == null) return new Result(6, ResultSeverity.Error, "The page has no container " + containerId);
			UserControl content = new UserControl { ID = "AgencyExtensions" };
			foreach (AgencyPageExtension ext in extensions)
			{
				Control view = ViewOf(ext, applet);
				if (view != null) content.Controls.Add(view);
			}
			container.Controls.Clear();
			container.Controls.Add(content);
			swap = new Welririx.UI.Web.Controls.CmdSwapAgencyView(containerId, content);
			return applet.Page.AddCommand(swap);
		}

		public static Result SwapPageExtension(AgencyPageExtension extension, VisualContext context, string containerId, out Welririx.UI.Web.Controls.CmdSwapAgencyView swap)
		{
			AgencyPageExtensionColl one = new AgencyPageExtensionColl();
			one.Add(extension);
			return SwapPageExtension(one, context, containerId, out swap);
		}

		/// <summary>
		/// The extension's page: one edit box per field of its component, bound to the field. The component is the
		/// extension's own, else the one of its class among its parent's children (no parent: those of the applet's components),
		/// else a new one of its parent, read from the store and added to the parent's children; the applet holds it by its class name.
		/// </summary>
		static Control ViewOf(AgencyPageExtension ext, ChildVisualApplet applet)
		{
			Component parent = ext.ParentComponent as Component;
			System.Collections.Generic.IEnumerable<IComponent> owners = parent != null ? new IComponent[] { parent } : (System.Collections.Generic.IEnumerable<IComponent>)applet.CompList;
			AgencyExtension child = ext.ChildComponent as AgencyExtension ?? owners.Where(c => c is Component)
				.SelectMany(c => ((Component)c).Children.Cast<DictionaryEntry>().Select(e => e.Value)).OfType<AgencyExtension>().FirstOrDefault(x => x.MonikerName == ext.ClassName);
			if (child == null && parent != null && DataStore.Current.Data.Tables.Contains(ext.ClassName))
			{
				child = new AgencyExtension { MonikerName = ext.ClassName, ParentProperty = DataStore.KeyColumn(DataStore.Current.Table(ext.ClassName)), PrimaryKey = parent.PrimaryKey };
				child.LoadByKey();
				parent.Children.Add(child, ext.ClassName);
			}
			if (child == null) return null;
			ext.ChildComponent = child;
			applet.CompList.Add(child, child.MonikerName);
			UserControl view = new UserControl { ID = child.MonikerName };
			foreach (string field in child.FieldNames)
				view.Controls.Add(new Welririx.UI.Web.Controls.EditBox { ID = field, Bind = child.MonikerName + "." + field });
			return view;
		}

		/// <summary>Adds the view to the parent in place of one of the same ID.</summary>
		static void Put(Control parent, Control view)
		{
			Control old = parent.Controls.Cast<Control>().FirstOrDefault(c => c.ID == view.ID);
			if (old != null) parent.Controls.Remove(old);
			parent.Controls.Add(view);
		}
	}

	/// <summary>Client scripts that reach the page's controls.</summary>
	public static class ControlUtils
	{
		/// <summary>A script that puts the page's control <paramref name="controlId"/> into the variable <paramref name="variable"/>.</summary>
		public static string GetFindControlScript(string variable, string controlId) { return "var " + variable + " = findControl(\"" + controlId + "\");"; }
	}
}

namespace Welririx.CDR
{
	/// <summary>The CDR product's helpers for the urls of the module's pages.</summary>
	public static class Utilities
	{
		/// <summary>Joins a folder url and a page name with one "/".</summary>
		public static string UrlCombine(string folder, string page) { return folder.TrimEnd('/') + "/" + page.TrimStart('/'); }
	}
}
