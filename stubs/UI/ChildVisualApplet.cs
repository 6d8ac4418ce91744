// Stand-in of the Welririx platform (Welririx.UI.Web): the applet (controller) base. An applet keeps
// state values per instance, reads and sets its page's control values, opens pages and user
// controls, calls child applets and is called back when they close, and shows message boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public partial class ChildVisualApplet : VisualApplet
	{
		readonly List<string> pendingLoads = new List<string>();
		ComponentList compList;

		public ChildVisualApplet()
		{
			VContext = new VisualContext { InstanceId = Shell.NewInstanceId(), Moniker = GetType().FullName, Page = new Welririx.UI.Web.Controls.Page(), Applet = this };
			DefaultTitle = GetType().Name;
			ParentDelegate = new ParentDelegate();
		}

		#region Context
		public VisualContext VContext { get; private set; }
		public Context Context { get { return VContext; } }
		public Welririx.UI.Web.Controls.Page Page { get { return VContext.Page; } }
		public string DefaultTitle { get; set; }
		public string Title { get; set; }
		/// <summary>The caller; an applet the host opened has a caller with no moniker.</summary>
		public ParentDelegate ParentDelegate { get; internal set; }
		/// <summary>The open page or user control.</summary>
		public Control View { get; private set; }
		public bool IsModalWindow { get; private set; }
		public User CurrentUser { get { return Shell.CurrentUser; } }
		/// <summary>The folder of the module's pages.</summary>
		public string PagePath { get { return "~/CDR/BusinessLicense"; } }
		protected virtual string PageUrl { get { return null; } }
		public ComponentList CompList { get { return compList ?? (compList = new ComponentList(CurrentUser)); } }
		public PageValidationMode PageValidationMode { get; set; }
		/// <summary>Whether the applet's components hold no unsaved changes.</summary>
		public bool IsClean { get; set; }
		#endregion

		#region Life cycle
		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result RetrieveStateSettings() { return Result.Success; }
		protected virtual void SaveStateSettings(bool final) { }
		protected virtual Result InitialLoad() { return Result.Success; }
		/// <summary>Called after a user control has been swapped into the container <paramref name="id"/>.</summary>
		protected virtual Result InitialLoad(string id) { return Result.Success; }
		protected virtual void CleanUpStateSettings() { }
		public virtual Result CleanUp()
		{
			CleanUpStateSettings();
			return Result.Success;
		}

		public virtual Result OnValidate() { throw new NotImplementedException("ChildVisualApplet.OnValidate"); }
		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection collection) { throw new NotImplementedException("ChildVisualApplet.GetMainBusObjPageCollection"); }

		public virtual Result InitView() { return Result.Success; }
		public virtual Result InitView(object vals) { return InitView(); }
		/// <summary>Starts the applet as a part of another applet's page, in the container <paramref name="id"/>.</summary>
		public virtual Result InitViewEx(object key, string id) { return SetViewPage(PageUrl); }

		/// <summary>The method the platform starts the applet by (the task scheduler starts its task controls, and a browser its detail panels, by InitViewEx).</summary>
		internal virtual string EntryMethod { get { return this is Welririx.Core.BatchProcessing.ITaskApplet ? "InitViewEx" : "InitView"; } }

		/// <summary>
		/// Platform side: set the defaults and call the InitView overload that fits the arguments (the state settings are
		/// retrieved from the next request on). Given a container, the applet is shown in the opener's page: InitViewEx(key, container).
		/// </summary>
		internal Result Start(object[] args)
		{
			Result r = SetDefaultValues();
			bool contained = args.Any(a => a is UserControlContainer);
			if (contained && ParentDelegate.AppletID == null) ParentDelegate.AppletID = "Host";
			r += AsResult(Shell.Invoke(this, contained ? "InitViewEx" : EntryMethod, args));
			SaveStateSettings(false);
			return r;
		}

		/// <summary>Platform side: a post-back that fires the public method <paramref name="method"/>.</summary>
		internal Result HandleEvent(string method, object[] args)
		{
			Result r = RetrieveStateSettings();
			r += SyncFromPage();
			r += AsResult(Shell.Invoke(this, method, args));
			if (Shell.Stack.Contains(this)) SaveStateSettings(false);
			return r;
		}

		/// <summary>Platform side: the work an event leaves: loads of the views shown (also in embedded applets), tabs shown.</summary>
		internal bool RunPendingLoads()
		{
			bool ran = false;
			while (pendingLoads.Count > 0)
			{
				ran = true;
				string id = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				Result r = id == null ? InitialLoad() : InitialLoad(id);
				if (!r.IsSuccess) Shell.Messages.Add("load: " + r);
			}
			return RunChildLoads() | RunTabsShown() | ran;
		}

		static Result AsResult(object o) { return o as Result ?? Result.Success; }
		#endregion

		#region Controls
		/// <summary>Control names are not decorated in this host: a control's name is its ID.</summary>
		public string GetDecoratedName(string id) { return id; }

		/// <summary>The control of that ID in the open view; a name decorated as a page names it ("_ctl0_SearchEdit_ebApplType", "SearchEdit_ebApplType") finds the control of its last part.</summary>
		public Control FindControl(string id)
		{
			Control c = Shell.Find(View, id);
			return c == null && id != null && (id.StartsWith("_ctl") || id.StartsWith("SearchEdit_")) ? Shell.Find(View, id.Substring(id.LastIndexOf('_') + 1)) : c;
		}
		public T FindControl<T>(string id) where T : class { return FindControl(id) as T; }

		/// <summary>The value of the control of that name in the open view, else the value posted under that name.</summary>
		public object GetControlValue(string name)
		{
			Control c = FindControl(name);
			if (c is Grid) return ((Grid)c).State;
			if (c is IValueControl) return ((IValueControl)c).Value;
			return VContext.ControlValues.ContainsKey(name) ? VContext.ControlValues[name] : null;
		}

		public T GetControlValue<T>(string name) { return Cast<T>(GetControlValue(name)); }

		/// <summary>The value of the first control whose name contains <paramref name="part"/> (null if none).</summary>
		public object GetControlValueContaining(string part)
		{
			string name = NameContaining(part);
			return name == null ? null : GetControlValue(name);
		}
		public T GetControlValueContaining<T>(string part) { return Cast<T>(GetControlValueContaining(part)); }
		public object GetControlValContaining(string part) { return GetControlValueContaining(part); }
		public T GetControlValContaining<T>(string part) { return GetControlValueContaining<T>(part); }

		public Result SetControlValueContaining(string part, object value)
		{
			string name = NameContaining(part);
			return name == null ? Result.Success : SetControlValue(name, value);
		}

		/// <summary>The name of the open view's first control with a value (a posted one), else of the first posted value, that contains <paramref name="part"/>.</summary>
		string NameContaining(string part)
		{
			foreach (Control c in Shell.ShownFirst(View))
				if (c is IValueControl && c.ID != null && c.ID.Contains(part)) return c.ID;
			foreach (object key in VContext.ControlValues.Keys)
				if (((string)key).Contains(part)) return (string)key;
			return null;
		}

		static T Cast<T>(object value) { return value == null ? default(T) : (T)value; }

		public Result SetControlValue(string name, object value)
		{
			Control c = FindControl(name);
			if (c is IValueControl)
			{
				((IValueControl)c).Value = value;
				value = ((IValueControl)c).Value;
			}
			VContext.ControlValues[name] = value;
			return Result.Success;
		}

		public Result EnableControl(string name, bool enable)
		{
			WebControlLike(name, c => c.Enabled = enable);
			return Result.Success;
		}

		public Result ShowControl(string name, bool show)
		{
			if (name.EndsWith("_Outer")) name = name.Substring(0, name.Length - "_Outer".Length);
			Control c = FindControl(name);
			if (c != null) c.Visible = show;
			return Result.Success;
		}

		void WebControlLike(string name, Action<System.Web.UI.WebControls.WebControl> act)
		{
			System.Web.UI.WebControls.WebControl c = FindControl(name) as System.Web.UI.WebControls.WebControl;
			if (c != null) act(c);
		}

		public Result SetValidationMessage(string name, string message)
		{
			return Page.AddCommand(new CmdSetValidationMsg(name, message));
		}

		/// <summary>Sets an attribute of the control through the client method <paramref name="method"/>.</summary>
		public Result SetControlAttribute(string name, string attribute, string method, object value) { return SetControlAttribute(name, attribute, value); }
		#endregion

		#region Pages
		public Result SetViewPage(string url) { return ShowView(url, false, false, Title); }
		public Result SetViewPage(string url, bool keep) { return ShowView(url, false, false, Title); }
		public Result OpenWindow(string url, int width, int height) { return ShowView(url, false, true, Title); }
		public Result OpenWindow(string url, int width, int height, string title) { return ShowView(url, false, true, title); }
		public Result OpenModalWindow(string url, int width, int height, string title) { return ShowView(url, true, true, title); }

		/// <summary>Sends the page to the browser window again: its bound controls show the components' values now.</summary>
		public Result ToWindow(object data) { SyncToPage(); return Result.Success; }

		/// <summary>The windows this applet opened over its first view, the last on top.</summary>
		readonly Stack<object[]> windows = new Stack<object[]>();

		/// <summary>Shows the page or user control <paramref name="url"/>; a new window keeps the view it covers until it closes.</summary>
		Result ShowView(string url, bool modal, bool newWindow, string title)
		{
			if (callerValues) { VContext.ControlValues.Clear(); callerValues = false; }
			if (newWindow && View != null) windows.Push(new object[] { View, VContext.Page, IsModalWindow, Title });
			IsModalWindow = modal;
			Title = title;
			View = Shell.LoadView(url);
			Welririx.UI.Web.Controls.Page page = View as Welririx.UI.Web.Controls.Page;
			if (page == null)
			{
				page = new Welririx.UI.Web.Controls.Page();
				page.Controls.Add(View);
			}
			page.ViewPage = url;
			VContext.Page = page;
			ForgetSynced(View);
			foreach (Control c in Shell.All(View))
			{
				IValueControl v = c as IValueControl;
				if (v == null || c.ID == null) continue;
				if (VContext.ControlValues.ContainsKey(c.ID) && !(c is Grid)) v.Value = VContext.ControlValues[c.ID];
				VContext.ControlValues[c.ID] = v.Value;
			}
			if (!Shell.Stack.Contains(this) && !(ParentDelegate.Applet != null && ParentDelegate.Applet.ChildDelegates.Cast<VisualDelegate>().Any(d => d.Child == this)))
				Shell.Stack.Add(this);
			AttachChildren(View);
			pendingLoads.Add(null);
			return Result.Success;
		}

		/// <summary>Closes the window on top of this applet's first view; false when only that view is open.</summary>
		internal bool CloseWindow()
		{
			if (windows.Count == 0) return false;
			object[] w = windows.Pop();
			View = (Control)w[0]; VContext.Page = (Welririx.UI.Web.Controls.Page)w[1]; IsModalWindow = (bool)w[2]; Title = (string)w[3];
			return true;
		}
		#endregion

		#region Child applets
		/// <summary>The applets shown in containers of this applet's page.</summary>
		public VisualDelegateCollection ChildDelegates { get; private set; } = new VisualDelegateCollection();

		public VisualDelegate FindChild(string moniker)
		{
			foreach (VisualDelegate d in ChildDelegates)
				if (d.Moniker == moniker) return d;
			return null;
		}

		public VisualDelegate FindChildContaining(string part)
		{
			foreach (VisualDelegate d in ChildDelegates)
				if (d.Moniker != null && d.Moniker.Contains(part)) return d;
			return null;
		}


		/// <summary>Whether the control values are those of the caller's page, posted with the request that opened this applet.</summary>
		bool callerValues;

		/// <summary>Opens the applet <paramref name="moniker"/>; its InitView sees the request that opened it (the caller's source control and control values) until it shows its view.</summary>
		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			ChildVisualApplet child = Shell.CreateApplet(moniker);
			child.ParentDelegate = new ParentDelegate { Moniker = GetType().FullName, AppletID = VContext.InstanceId, Applet = this, Callback = callback };
			child.VContext.SourceID = VContext.SourceID;
			foreach (DictionaryEntry e in VContext.ControlValues) child.VContext.ControlValues[e.Key] = e.Value;
			// the request posts the values of the caller's view, also those of a view shown in a container
			foreach (Control c in Shell.All(View)) if (c is IValueControl && c.ID != null) child.VContext.ControlValues[c.ID] = ((IValueControl)c).Value;
			child.callerValues = true;
			Shell.Stack.Add(child);
			return child.Start(args ?? new object[0]);
		}


		public Result CallParentDelegate(string method, params object[] args)
		{
			if (ParentDelegate.Applet == null) return Result.Success;
			return AsResult(Shell.Invoke(ParentDelegate.Applet, method, new object[] { args }));
		}

		public Result CloseView(params object[] values) { return Close(values); }
		/// <summary>Closes the applet and returns the values to its caller; given the name of a method of this applet, closes its modal window and runs that method.</summary>
		public Result CloseModalView(params object[] values)
		{
			string method = values != null && values.Length == 1 ? values[0] as string : null;
			if (method == null || !GetType().GetMethods().Any(m => m.Name == method && (m.GetParameters().Length == 0
				|| (m.GetParameters().Length == 1 && m.GetParameters()[0].IsDefined(typeof(ParamArrayAttribute), false))))) return Close(values);
			if (!CloseWindow()) Shell.Stack.Remove(this);
			return AsResult(Shell.Invoke(this, method, new object[0]));
		}
		/// <summary>Closes the modal applet; the caller's callback gets the values that follow the flag.</summary>
		public Result CloseModalView(bool ok, params object[] values) { return Close(values); }

		/// <summary>Closes this applet and returns to its caller, calling the caller's callback with the values (a null list: one null value).</summary>
		Result Close(object[] values)
		{
			values = values ?? new object[] { null };
			Result r = CleanUp();
			Shell.Stack.Remove(this);
			if (ParentDelegate.Applet == null)
				Shell.Returned.Add(values);
			else if (ParentDelegate.Callback != null)
				r += ParentDelegate.Callback(values);
			return r;
		}
		#endregion

		#region Messages
		public Result OpenMessageBox(string message)
		{
			return Page.AddCommand(new CmdShowMessageBox(message, CmdShowMessageBox.MessageBoxType.Information));
		}

		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type)
		{
			return Page.AddCommand(new CmdShowMessageBox(message, type));
		}

		/// <summary>A message box with the given buttons; the button the user presses is passed to <paramref name="callback"/> (in the host: fire the callback's method with the button's name).</summary>
		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, params CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			return Page.AddCommand(new CmdShowMessageBox(message + " [" + string.Join(" / ", buttons) + "] -> fire " + callback.Method.Name + " <button>", type));
		}

		public Result OpenErrorBox(Exception ex)
		{
			Shell.Messages.Add("error box: " + ex.GetType().FullName + ": " + ex.Message);
			return Result.Success;
		}

		public Result OpenErrorBox(Result result)
		{
			Shell.Messages.Add("error box: " + result);
			return Result.Success;
		}
		#endregion

		#region Local strings
		public string LoadLocalString(string id) { return ServerApplication.Strings.LoadLocalString(id, this); }
		public string LoadLocalString(string id, object owner) { return ServerApplication.Strings.LoadLocalString(id, owner); }
		public Result LoadLocalString(ref string text, string id, params string[] args) { return ServerApplication.Strings.LoadLocalString(ref text, this, id, args); }
		public Result LoadLocalString(out string text, string id)
		{
			text = null;
			return ServerApplication.Strings.LoadLocalString(ref text, this, id);
		}
		#endregion

		#region Components
		public IComponent NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
		public IComponent NewComponent(string moniker, object user) { return ServerApplication.NewComponent(moniker, null, user); }
		public T NewComponent<T>() where T : class { return ServerApplication.NewComponent<T>(CurrentUser); }
		#endregion
	}
}
