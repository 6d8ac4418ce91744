// The short example that does the web host's part: it signs in the user named by a setting, opens
// the applet whose class name and InitView arguments it is given, then reads the user's actions,
// one a line, from standard input, and after each prints the open page, its controls and grids,
// the message boxes and commands, and what a closed applet handed back.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Button = Welririx.UI.Web.Controls.Button;
using CheckBox = Welririx.UI.Web.Controls.CheckBox;
using Label = Welririx.UI.Web.Controls.Label;

namespace Welririx.Host
{
	public static class Program
	{
		const string Usage = @"usage: Welririx.Host.exe <applet class> [InitView argument ...]
actions, one a line:
  set <control> <value>                  type a value into a control
  pick <grid> <row key> [<row key> ...]  select grid rows
  add <grid> <column>=<value> ...        add a grid row (column by ID or bind)
  edit <grid> <row key> <column>=<value> ...  change cells of a grid row
  delete <grid> <row key> [<row key> ...]     delete grid rows
  fire <event> [@<control>] [arg ...]    fire the applet's event (raised from that control)
  zoom <grid> <row key> [<column>]       click a zoom link (in a sub-grid: the row whose link shows the key)
  close                                  close the open window
  quit
arguments: plain words, whole numbers, [list,of,items], ""quoted text"", null, typed values as a page passes them: int:1150, double:2.5,
  ucc:<id> a container of the host's page to show the applet in (it starts by InitViewEx(key, container)),
  <Class>:<key> a component of the module as an applet passes one, e.g. LicenseApplication:901 (key 1: a new one)";

		public static int Main(string[] args)
		{
			if (args.Length == 0) { Console.WriteLine(Usage); return 2; }
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			DataStore.Current = DataStore.Open(Path.Combine(dir, ConfigurationManager.AppSettings["DataFile"]),
				Path.Combine(dir, ConfigurationManager.AppSettings["WorkFile"]));
			Shell.CurrentUser = User.SignIn(DataStore.Current, ConfigurationManager.AppSettings["UserName"]);

			string moniker = args[0].Contains(".") ? args[0] : "Welririx.CDR.BusinessLicense." + args[0];
			Console.WriteLine("> open " + moniker + " " + string.Join(" ", args.Skip(1).Select(Quote)));
			Run(() => Shell.Open(moniker, args.Skip(1).Select(Arg).ToArray()));
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				List<string> words = Split(line);
				if (words.Count == 0 || words[0].StartsWith("#")) continue;
				Console.WriteLine("> " + line.Trim());
				if (words[0] == "quit") break;
				Run(() => Act(words));
			}
			return 0;
		}

		static Result Act(List<string> w)
		{
			ChildVisualApplet applet = Shell.Active;
			if (applet == null) throw new InvalidOperationException("no applet is open");
			switch (w[0])
			{
				case "set":
					// a browser posts no value for a control that is not on the page, hidden or disabled
					string why = Closed(applet.FindControl(w[1]));
					if (why != null) { Shell.Messages.Add(w[1] + " " + why + ": nothing set"); return Result.Success; }
					return applet.SetControlValue(w[1], w.Count > 2 ? string.Join(" ", w.Skip(2)) : "");
				case "pick":
					GridOf(applet, w[1]).Select(w.Skip(2).ToArray());
					return Result.Success;
				case "add":
					GridOf(applet, w[1]).UserAdd(Cells(w.Skip(2)));
					return Result.Success;
				case "edit":
					GridOf(applet, w[1]).UserEdit(w[2], Cells(w.Skip(3)));
					return Result.Success;
				case "delete":
					GridOf(applet, w[1]).UserDelete(w.Skip(2).ToArray());
					return Result.Success;
				case "fire":
					string source = w.Count > 2 && w[2].StartsWith("@") ? w[2].Substring(1) : null;
					// nor raises an event from a hidden or disabled control, or clicks the event's buttons when all of them are
					Control from = source == null ? null : applet.FindControl(source);
					List<Button> buttons = Shell.All(applet.View).OfType<Button>().Where(b => b.ClickRuleId == w[1]).ToList();
					if ((from == null || Closed(from) == null) && buttons.Count > 0 && buttons.All(b => Closed(b) != null)) from = buttons[0];
					if (from != null && Closed(from) != null) { Shell.Messages.Add(from.ID + " " + Closed(from) + ": " + w[1] + " not run"); return Result.Success; }
					Result fired = Shell.Fire(w[1], source, w.Skip(source == null ? 2 : 3).Select(Arg).ToArray());
					// the task scheduler stores the config of a task control that validated (a successful result, no validation message)
					if (w[1] == "OnValidate" && fired.IsSuccess && !Shell.Messages.Any(m => m.StartsWith("validation ")) && applet is Welririx.Core.BatchProcessing.ITaskApplet)
						Console.WriteLine("TaskConfig: " + System.Text.RegularExpressions.Regex.Replace(((Welririx.Core.BatchProcessing.ITaskApplet)applet).TaskConfig, @">\s+<", "><"));
					return fired;
				case "zoom":
					return Shell.Zoom(w[1], w[2], w.Count > 3 ? w[3] : null);
				case "close":
					return Shell.CloseWindow();
			}
			throw new ArgumentException("unknown action " + w[0] + "\n" + Usage);
		}

		/// <summary>Why the user cannot reach the control: not on the page, hidden (also in a hidden parent) or disabled; null when the user can.</summary>
		static string Closed(Control c)
		{
			return c == null ? "is not on the page" : !c.Visible ? "is hidden" : c is WebControl && !((WebControl)c).Enabled ? "is disabled" : null;
		}

		static GridState GridOf(ChildVisualApplet applet, string id)
		{
			Grid grid = applet.FindControl(id) as Grid;
			if (grid == null) throw new ArgumentException("no grid " + id);
			return grid.State;
		}

		static Dictionary<string, string> Cells(IEnumerable<string> words)
		{
			return words.Select(x => x.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
		}

		static void Run(Func<Result> action)
		{
			try
			{
				Result r = action();
				if (r != null && !r.IsSuccess) Console.WriteLine("result: " + r);
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			}
			DataStore.Current.Save();
			Print();
		}

		static void Print()
		{
			ChildVisualApplet a = Shell.Active;
			if (a == null) Console.WriteLine("(no window open)");
			else
			{
				Console.WriteLine("[" + a.GetType().Name + "] " + a.Page.ViewPage + (a.IsModalWindow ? " (modal)" : "") + (a.Title != null ? " \"" + a.Title + "\"" : ""));
				// the controls shown: those of the tab pages behind the current one are not
				foreach (Control c in Shell.All(a.View).Skip(1)) if (!Behind(c)) PrintControl(a, c);
			}
			foreach (string m in Shell.Messages) Console.WriteLine("  ! " + m);
			Shell.Messages.Clear();
			foreach (object[] values in Shell.Returned)
				Console.WriteLine("  returned: " + string.Join(", ", values.Select(Show)));
			Shell.Returned.Clear();
		}

		static void PrintControl(ChildVisualApplet a, Control c)
		{
			if (c.ID == null || !c.Visible || c is GridColumn) return;
			Grid g = c as Grid;
			if (g != null && g.Columns.Count > 0)
			{
				// the columns shown: visible, and bound or holding a value
				List<GridColumn> cols = g.Columns.Where(x => x.Visible && !x.HideAlways && (x.Bind != null || g.State.Rows.Any(r => r.Cells[x].Value != null))).ToList();
				Console.WriteLine("  " + c.ID + ": " + g.State.Rows.Count + " row(s) [" + string.Join(" | ", cols.Select(x => x.Bind ?? x.ID)) + "]");
				HashSet<object> sel = new HashSet<object>(g.State.SelectedRows.Select(r => r.Key));
				foreach (GridState.GridRow r in g.State.Rows)
				{
					Console.WriteLine("    " + (sel.Contains(r.Key) ? "*" : " ") + r.Key + ": " + string.Join(" | ", cols.Select(x => Show(r.Cells[x].Value) + Mark(r.Cells[x].ForeColor))) + Mark(r.ForeColor));
					// the rows of the sub-grids under the row (a sub-grid shows the rows of SubDataSource whose PrimaryColumn matches the row's)
					foreach (GridSubColumnBind sub in g.Columns.OfType<GridSubColumnBind>().Where(s => g.SubDataSource != null && g.Columns.Any(x => x.ID == s.PrimaryColumn)))
						foreach (System.Data.DataRow d in g.SubDataSource.Rows.Cast<System.Data.DataRow>().Where(d => Show(d[sub.PrimaryColumn]) == Show(r.Cells[sub.PrimaryColumn].Value)))
						{
							System.Drawing.Color color;
							g.State.DataRowColors.TryGetValue(d, out color);
							Console.WriteLine("        - " + string.Join(" | ", sub.Columns.Where(x => !x.HideAlways).Select(x => Show(d[x.Field]))) + Mark(color));
						}
				}
			}
			else if (c is TabPane && ((TabPane)c).Pages.Count > 0)
				Console.WriteLine("  " + c.ID + " = " + Show(((TabPane)c).Value) + " [" + string.Join(" | ", ((TabPane)c).Pages.Where(p => p.Visible).Select(p => p.Title ?? p.ID)) + "]");
			else if (c is IValueControl && !(c is Grid) && !(c is TabPane))
				Console.WriteLine("  " + c.ID + " = " + Show(((IValueControl)c).Value) + (((WebControl)c).Enabled ? "" : " (disabled)"));
			else if (c is Welririx.UI.Web.Controls.Button)
				Console.WriteLine("  [" + c.ID + (((WebControl)c).Enabled ? "" : " (disabled)") + "]");
			else if (c is ITextControl && !string.IsNullOrEmpty(((ITextControl)c).Text))
				Console.WriteLine("  " + c.ID + ": " + ((ITextControl)c).Text);
		}

		static bool Behind(Control c)
		{
			for (; c != null; c = c.Parent) if (Shell.IsBehind(c)) return true;
			return false;
		}

		static string Show(object v)
		{
			GridState gs = v as GridState;
			if (gs != null)
				return "grid " + gs.Grid.ID + " selected " + string.Join("; ", gs.SelectedRows.Select(r =>
					string.Join(" ", gs.Grid.Columns.Select(c => (c.Bind ?? c.ID) + "=" + Show(r.Cells[c].Value)))));
			if (v == null || v == DBNull.Value) return "";
			if (v is DateTime) return (DateTime)v == NullDefault.DateTimeDefault ? "" : ((DateTime)v).ToString("yyyy-MM-dd");
			return v.ToString();
		}

		/// <summary>A colour the page gives a row or cell, other than the default black.</summary>
		static string Mark(System.Drawing.Color color) { return color.IsEmpty || color.ToArgb() == System.Drawing.Color.Black.ToArgb() ? "" : " (" + color.Name + ")"; }

		static string Quote(string s) { return s.Length == 0 || s.Contains(" ") ? "\"" + s + "\"" : s; }

		/// <summary>An argument: null, int:N / double:N, ucc:ID (a container), Class:N (a component of the module), a whole number, a list "[a,b]" (an ArrayList of arguments), else text.</summary>
		static object Arg(string s)
		{
			int n;
			if (s == "null") return null;
			if (s.StartsWith("int:")) return int.Parse(s.Substring(4), System.Globalization.CultureInfo.InvariantCulture);
			if (s.StartsWith("double:")) return double.Parse(s.Substring(7), System.Globalization.CultureInfo.InvariantCulture);
			if (s.StartsWith("ucc:")) return new UserControlContainer { ID = s.Substring(4) };
			// a component of the module, as an applet passes one: Class:key (key 1: a new one)
			int colon = s.IndexOf(':');
			if (colon > 0 && char.IsUpper(s[0]) && int.TryParse(s.Substring(colon + 1), out n))
			{
				Welririx.Core.Business.IComponent component = ServerApplication.NewComponent("Welririx.CDR.BusinessLicense." + s.Substring(0, colon), null, Shell.CurrentUser);
				component.PrimaryKey = n;
				if (n > 1) component.LoadByKey();
				return component;
			}
			if (int.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out n)) return n;
			if (s.Length > 1 && s.StartsWith("[") && s.EndsWith("]"))
				return new System.Collections.ArrayList(s.Substring(1, s.Length - 2).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Arg(x.Trim())).ToList());
			return s;
		}

		static List<string> Split(string line)
		{
			List<string> words = new List<string>();
			StringBuilder cur = null;
			bool quoted = false;
			foreach (char ch in line.Trim())
			{
				if (ch == '"') { quoted = !quoted; cur = cur ?? new StringBuilder(); }
				else if (ch == '#' && !quoted && cur == null) break;   // a comment to the end of the line
				else if (char.IsWhiteSpace(ch) && !quoted) { if (cur != null) words.Add(cur.ToString()); cur = null; }
				else (cur = cur ?? new StringBuilder()).Append(ch);
			}
			if (cur != null) words.Add(cur.ToString());
			return words;
		}
	}
}
