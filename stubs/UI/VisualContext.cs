// Stand-in of the Welririx platform (Welririx.UI.Web, Welririx.Core): what an applet sees of its
// request — its instance id, the control that raised the event, the posted control values, the
// session — and the page commands (focus, message boxes, tabs, ...) it sends back to the browser.
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.Core
{
	/// <summary>The request context of a platform object: its instance and the signed-in user.</summary>
	public class Context
	{
		public string InstanceId { get; internal set; }
		public User CurrentUser { get { return Welririx.UI.Web.Shell.CurrentUser; } }
	}
}

namespace Welririx.UI.Web
{
	public class VisualContext : Context
	{
		public Moniker Moniker { get; internal set; }
		/// <summary>The control that raised the current event.</summary>
		public string SourceID { get; set; }
		/// <summary>The posted values of the open page's controls, by (decorated) control name.</summary>
		public Hashtable ControlValues { get; private set; }
		public Hashtable Session { get { return Shell.Session; } }
		public object Data { get; set; }
		/// <summary>The page the applet's views are shown in.</summary>
		public Welririx.UI.Web.Controls.Page Page { get; internal set; }
		/// <summary>The applet this context belongs to.</summary>
		internal ChildVisualApplet Applet { get; set; }

		public VisualContext() { ControlValues = new Hashtable(); }

		/// <summary>The context of another applet instance of the same page.</summary>
		public VisualContext(object httpContext, Welririx.UI.Web.Controls.Page page, object session, string instanceId, string moniker, object data) : this()
		{
			Page = page; InstanceId = instanceId; Moniker = moniker; Data = data;
		}

		/// <summary>Calls the public method <paramref name="method"/> of this context's applet with <paramref name="args"/>.</summary>
		public Result CallEventProc(string method, object sender, object[] args)
		{
			ChildVisualApplet target = Applet ?? Shell.Stack.Find(a => a.VContext.InstanceId == InstanceId);
			if (target == null) throw new InvalidOperationException("No open applet has the instance id " + InstanceId);
			return Shell.Invoke(target, method, args) as Result ?? Result.Success;
		}
	}

	/// <summary>An applet's class name.</summary>
	public class Moniker
	{
		public Moniker(string name) { MonikerName = name; }
		public string MonikerName { get; private set; }
		public static implicit operator Moniker(string name) { return name == null ? null : new Moniker(name); }
		public override string ToString() { return MonikerName; }
	}

	/// <summary>A child applet of an applet: its instance, its class and the component property it binds.</summary>
	public class VisualDelegate
	{
		public string Moniker { get; internal set; }
		public string AppletID { get; internal set; }
		public string Bind { get; internal set; }
		/// <summary>The embedded applet itself.</summary>
		internal ChildVisualApplet Child { get; set; }
	}

	public class VisualDelegateCollection : CollectionBase
	{
		public VisualDelegate this[int index] { get { return (VisualDelegate)List[index]; } }
		public int Add(VisualDelegate visualDelegate) { return List.Add(visualDelegate); }
		public void Remove(VisualDelegate visualDelegate) { List.Remove(visualDelegate); }
	}

	/// <summary>Who opened an applet, and the method of the opener to call back when it closes.</summary>
	public class ParentDelegate : VisualDelegate
	{
		public ChildVisualApplet Applet { get; internal set; }
		public Welririx.UI.Web.Events.EventDelegate Callback { get; internal set; }
	}
}

namespace Welririx.UI.Web.Events
{
	/// <summary>A callback an applet hands a child; the child's closing values are its arguments.</summary>
	public delegate Result EventDelegate(params object[] values);
}
