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
				AgencyExtension child = ext.ChildComponent as AgencyExtension ?? ((System.Collections.Generic.IEnumerable<IComponent>)applet.CompList).Where(c => c is Component)
					.SelectMany(c => ((Component)c).Children.Cast<DictionaryEntry>().Select(e => e.Value)).OfType<AgencyExtension>().FirstOrDefault(x => x.MonikerName == ext.ClassName);
				if (child == null) continue;
				applet.CompList.Add(child, child.MonikerName);
				UserControl view = new UserControl { ID = child.MonikerName };
				foreach (string field in child.FieldNames)
					view.Controls.Add(new Welririx.UI.Web.Controls.EditBox { ID = field, Bind = child.MonikerName + "." + field });
				parent.Controls.Add(view);
			}
			return Result.Success;
		}
		public static Result AddPageExtension(AgencyPageExtension extension, Control parent, string page) { throw new NotImplementedException("ServerControlUtils.AddPageExtension"); }
		/// <summary>Swaps the agency's extension page into the container <paramref name="containerId"/>; <paramref name="swap"/> is the command that shows it.</summary>
		public static Result SwapPageExtension(AgencyPageExtensionColl extensions, VisualContext context, string containerId, out Welririx.UI.Web.Controls.CmdSwapAgencyView swap) { throw new NotImplementedException("ServerControlUtils.SwapPageExtension"); }
		public static Result SwapPageExtension(AgencyPageExtension extension, VisualContext context, string containerId, out Welririx.UI.Web.Controls.CmdSwapAgencyView swap) { throw new NotImplementedException("ServerControlUtils.SwapPageExtension"); }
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
