// Stand-in of the Welririx platform (Welririx.UI.Web): the web host's side of a session. It keeps
// the signed-in user, the session values, the stack of open applets (the top one receives the
// user's events), the message boxes and page commands for the host to print, and what a top-level
// applet handed back when it closed. It creates applets and pages by class name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web
{
	public static partial class Shell
	{
		public static User CurrentUser { get; set; }
		public static Hashtable Session { get; private set; }
		/// <summary>Open applets, the active one last.</summary>
		public static List<ChildVisualApplet> Stack { get; private set; }
		/// <summary>Message boxes, error boxes and page commands since the host last printed.</summary>
		public static List<string> Messages { get; private set; }
		/// <summary>What applets closed with no parent handed back.</summary>
		public static List<object[]> Returned { get; private set; }
		static int instances;

		static Shell() { Reset(); }

		public static void Reset()
		{
			Session = new Hashtable(); Stack = new List<ChildVisualApplet>();
			Messages = new List<string>(); Returned = new List<object[]>();
		}

		public static ChildVisualApplet Active { get { return Stack.Count == 0 ? null : Stack[Stack.Count - 1]; } }

		internal static string NewInstanceId() { return "a" + (++instances).ToString(CultureInfo.InvariantCulture); }

		/// <summary>Opens a top-level applet: creates it and calls the InitView overload that fits the arguments.</summary>
		public static Result Open(string moniker, params object[] args)
		{
			ChildVisualApplet applet = CreateApplet(moniker);
			Stack.Add(applet);
			Result r = applet.Start(args);
			Settle();
			return r;
		}

		/// <summary>Fires an event (a public method by name) on the active applet, as a post-back does.</summary>
		public static Result Fire(string method, string sourceId, params object[] args)
		{
			ChildVisualApplet applet = Active;
			if (applet == null) throw new InvalidOperationException("No applet is open");
			applet.VContext.SourceID = sourceId;
			Result r = applet.HandleEvent(method, args);
			Settle();
			return r;
		}

		/// <summary>Closes the window on top: a window an applet opened over its view, else the active applet.</summary>
		public static Result CloseWindow()
		{
			ChildVisualApplet applet = Active;
			if (applet == null) throw new InvalidOperationException("No applet is open");
			if (applet.CloseWindow()) return Result.Success;
			Result r = applet.CloseView();
			Settle();
			return r;
		}

		/// <summary>Runs the work an action leaves (loads of the views shown, tabs shown), then shows the components' values on the pages.</summary>
		internal static void Settle()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				bool ran = false;
				foreach (ChildVisualApplet a in Stack.ToList()) ran |= a.RunPendingLoads();
				if (!ran) break;
			}
			foreach (ChildVisualApplet a in Stack.ToList()) a.SyncToPage();
		}

		/// <summary>The class of a full name, from the loaded assemblies or the module assembly its namespace names.</summary>
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Type FindType(string fullName)
		{
			Type found;
			lock (types)
				if (!types.TryGetValue(fullName, out found)) types[fullName] = found = Search(fullName);
			return found;
		}

		static Type Search(string fullName)
		{
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = asm.GetType(fullName, false);
					if (t != null) return t;
				}
				for (int i = fullName.LastIndexOf('.'); pass == 0 && i > 0; i = fullName.LastIndexOf('.', i - 1))
				{
					try { Assembly.Load(fullName.Substring(0, i)); break; }
					catch (System.IO.IOException) { }
				}
			}
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes)
				.FirstOrDefault(x => x.GetCustomAttributes(typeof(Welririx.Core.Business.MonikerAttribute), false)
					.Cast<Welririx.Core.Business.MonikerAttribute>().Any(m => m.Name == fullName));
		}

		public static ChildVisualApplet CreateApplet(string moniker)
		{
			Type t = FindType(moniker);
			if (t == null) throw new NotImplementedException("Applet " + moniker + " is not in this build");
			return (ChildVisualApplet)Activator.CreateInstance(t);
		}

		/// <summary>
		/// Calls the public method of that name whose parameters fit the arguments (a params object[]
		/// takes the rest), the one with the most specific parameters first; string and number arguments
		/// are converted to the parameter's type.
		/// </summary>
		public static object Invoke(object target, string name, object[] args)
		{
			args = args ?? new object[0];
			MethodInfo[] methods = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Where(m => m.Name == name).ToArray();
			if (methods.Length == 0) throw new MissingMethodException(target.GetType().FullName, name);
			foreach (MethodInfo m in methods.OrderBy(m => m.GetParameters().Length == args.Length ? 0 : 1).ThenBy(m => NumbersAsText(m.GetParameters(), args)).ThenBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(object))))
			{
				object[] call;
				if (TryBind(m.GetParameters(), args, out call)) return m.Invoke(target, call);
			}
			throw new MissingMethodException(target.GetType().FullName + "." + name + " taking " + args.Length + " argument(s)");
		}

		/// <summary>How many numbers the method would take as text: a number is a key, which fits text only when nothing else does.</summary>
		static int NumbersAsText(ParameterInfo[] ps, object[] args)
		{
			int n = 0;
			for (int i = 0; i < ps.Length && i < args.Length; i++)
				if (ps[i].ParameterType == typeof(string) && (args[i] is int || args[i] is double)) n++;
			return n;
		}

		static bool TryBind(ParameterInfo[] ps, object[] args, out object[] call)
		{
			call = null;
			// an event procedure that takes the event's values as one array
			if (ps.Length == 1 && ps[0].ParameterType == typeof(object[]) && !ps[0].IsDefined(typeof(ParamArrayAttribute), false)
				&& !(args.Length == 1 && (args[0] == null || args[0] is object[])))
			{
				call = new object[] { args };
				return true;
			}
			bool hasParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
			int fixedCount = hasParams ? ps.Length - 1 : ps.Length;
			if (args.Length < fixedCount || (!hasParams && args.Length != ps.Length)) return false;
			call = new object[ps.Length];
			for (int i = 0; i < fixedCount; i++)
			{
				object v;
				if (!TryConvert(args[i], ps[i].ParameterType, out v)) return false;
				call[i] = v;
			}
			if (hasParams)
			{
				Type et = ps[ps.Length - 1].ParameterType.GetElementType();
				if (args.Length == ps.Length && (args[fixedCount] == null || ps[fixedCount].ParameterType.IsInstanceOfType(args[fixedCount])))
					call[fixedCount] = args[fixedCount];
				else
				{
					Array rest = Array.CreateInstance(et, args.Length - fixedCount);
					for (int i = fixedCount; i < args.Length; i++)
					{
						object v;
						if (!TryConvert(args[i], et, out v)) return false;
						rest.SetValue(v, i - fixedCount);
					}
					call[fixedCount] = rest;
				}
			}
			return true;
		}

		public static bool TryConvert(object value, Type type, out object result)
		{
			result = value;
			if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
			string s = value as string;
			int key;
			// typed text meant as a key (an object parameter) is a number; a list is typed as "a,b,c"
			if (s != null && type == typeof(object) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out key)) { result = key; return true; }
			if (s != null && type == typeof(ArrayList))
			{
				ArrayList list = new ArrayList();
				foreach (string item in s.Split(',')) { object v; TryConvert(item.Trim(), typeof(object), out v); list.Add(v); }
				result = list;
				return true;
			}
			if (type.IsInstanceOfType(value)) return true;
			Type u = Nullable.GetUnderlyingType(type) ?? type;
			if (s == null)
			{
				// a number given for a number, text or enumeration parameter
				if (!(value is IConvertible) || value is bool || !(u.IsPrimitive || u == typeof(decimal) || u == typeof(string) || u.IsEnum) || u == typeof(bool)) return false;
				result = u.IsEnum ? Enum.ToObject(u, value) : Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
				return true;
			}
			try
			{
				if (u.IsEnum) { result = Enum.Parse(u, s, true); return true; }
				if (u == typeof(bool))
				{
					string b = s.Trim().ToLowerInvariant();
					result = b == "true" || b == "1" || b == "on";
					return (bool)result || b == "false" || b == "0" || b == "off";
				}
				if (u == typeof(DateTime)) { result = DateTime.Parse(s, CultureInfo.InvariantCulture); return true; }
				if (u.IsPrimitive || u == typeof(decimal)) { result = Convert.ChangeType(s, u, CultureInfo.InvariantCulture); return true; }
			}
			catch (FormatException) { }
			catch (OverflowException) { }
			return false;
		}

		static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();

		/// <summary>
		/// Creates the page or user control of a url ("X.aspx" / "X.ascx" is the module's class X) and
		/// one control for each control field it declares, with the field's name as its ID, then runs
		/// its OnInit and Load: the part the page's markup does in ASP.NET.
		/// </summary>
		public static Control LoadView(string url)
		{
			string name = System.IO.Path.GetFileNameWithoutExtension(url.Split('?')[0]);
			Type t = FindType("Welririx.CDR.BusinessLicense." + name)
				?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
					.FirstOrDefault(x => x.Name == name && typeof(Control).IsAssignableFrom(x));
			if (t == null) throw new NotImplementedException("Page " + url + " has no class " + name + " in this build");
			if (t.IsAbstract) t = Concrete(t);
			Control view = (Control)Activator.CreateInstance(t);
			view.ID = name;
			for (Type d = t; d != null && d.Assembly != typeof(Control).Assembly; d = d.BaseType)
			{
				foreach (FieldInfo f in d.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Control).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract || f.GetValue(view) != null) continue;
					if (f.FieldType.GetConstructor(Type.EmptyTypes) == null) continue;
					Control c = (Control)Activator.CreateInstance(f.FieldType);
					c.ID = f.Name;
					f.SetValue(view, c);
					view.Controls.Add(c);
				}
			}
			Call(view, "OnInit");
			Welririx.UI.Web.Controls.Grid.AttachLooseColumns(view);
			Call(view, "OnLoad");
			return view;
		}

		static IEnumerable<Type> SafeTypes(Assembly a)
		{
			try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
		}

		static void Call(Control c, string method)
		{
			MethodInfo m = typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null);
			try { m.Invoke(c, new object[] { EventArgs.Empty }); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		/// <summary>An abstract code-behind class gets a derived class, as its markup would give it.</summary>
		static Type Concrete(Type t)
		{
			Type c;
			if (concrete.TryGetValue(t, out c)) return c;
			AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Markup_" + t.Name), AssemblyBuilderAccess.Run);
			TypeBuilder tb = ab.DefineDynamicModule("Markup").DefineType(t.Name + "_markup", TypeAttributes.Public | TypeAttributes.Class, t);
			tb.DefineDefaultConstructor(MethodAttributes.Public);
			c = tb.CreateType();
			concrete[t] = c;
			return c;
		}

		/// <summary>Depth-first search of a control tree by ID; the tab pages shown come before those behind them (user controls repeat IDs: the page names the one the user sees).</summary>
		public static Control Find(Control root, string id)
		{
			if (root == null || id == null) return null;
			return ShownFirst(root).FirstOrDefault(c => c.ID == id);
		}

		/// <summary>The controls of a tree, depth first, those of the tab pages behind the current one of their pane last.</summary>
		public static IEnumerable<Control> ShownFirst(Control root)
		{
			List<Control> shown = new List<Control>(), behind = new List<Control>();
			if (root != null) Collect(root, shown, behind);
			return shown.Concat(behind.SelectMany(ShownFirst));
		}

		static void Collect(Control c, List<Control> shown, List<Control> behind)
		{
			shown.Add(c);
			foreach (Control child in c.Controls)
				if (IsBehind(child)) behind.Add(child); else Collect(child, shown, behind);
		}

		/// <summary>Whether the control is a tab page other than the one its pane shows.</summary>
		public static bool IsBehind(Control c)
		{
			Welririx.UI.Web.Controls.TabPane pane = c.Parent as Welririx.UI.Web.Controls.TabPane;
			return c is Welririx.UI.Web.Controls.TabPage && pane != null && (pane.Current ?? pane.Pages.FirstOrDefault(p => p.Visible)) != c;
		}

		public static IEnumerable<Control> All(Control root)
		{
			if (root == null) yield break;
			yield return root;
			foreach (Control c in root.Controls)
				foreach (Control d in All(c)) yield return d;
		}
	}
}
