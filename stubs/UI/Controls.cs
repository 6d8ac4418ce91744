// Stand-in of the Welririx platform (Welririx.UI.Web.Controls): the web controls of the module's
// pages. Each derives from a System.Web.UI control and holds its value; a control's Bind names the
// "Table.Field" it shows or searches (what the page's markup says in ASP.NET).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A control whose value the page posts back.</summary>
	public interface IValueControl
	{
		object Value { get; set; }
	}

	/// <summary>A page of the module; it also hosts an applet's user-control views, and carries the commands sent to the browser.</summary>
	public class Page : System.Web.UI.Page
	{
		public Page() { ViewPage = ""; Commands = new CommandCollection(); }

		public string HeaderTitle { get; set; }
		/// <summary>The url of the view the page shows.</summary>
		public string ViewPage { get; set; }
		public CommandCollection Commands { get; private set; }

		/// <summary>Sends a command to the browser; what it does to a control of the page is done at once, the rest is printed.</summary>
		public Result AddCommand(Command command)
		{
			Commands.Items.Add(command);
			if (!command.Apply(this)) Shell.Messages.Add(command.ToString());
			return Result.Success;
		}
		/// <summary>The applet the page belongs to.</summary>
		public string Applet { get; set; }

		System.Web.UI.HtmlControls.HtmlForm form;
		/// <summary>The page's form (what the markup's form tag gives): it holds the controls that code adds to the page.</summary>
		public new System.Web.UI.HtmlControls.HtmlForm Form
		{
			get
			{
				if (form == null) { form = new System.Web.UI.HtmlControls.HtmlForm { ID = "form" }; Controls.Add(form); }
				return form;
			}
		}

		/// <summary>The page's navigation bar (its row of buttons), if it has one.</summary>
		public NavigationBar FindNaviBar() { return Shell.All(this).OfType<NavigationBar>().FirstOrDefault(); }
	}

	public class InfoViewerPage : Page
	{
		/// <summary>Prepares a control swapped into an information viewer for viewing: the viewer's own controls need nothing more here.</summary>
		public static void InitControlForInfoViewer(Control control) { }
	}

	/// <summary>Base of the stand-in's controls: an ID, visibility, enabling, a bind and a text. Its client id is its ID (names are not decorated in this host).</summary>
	public class WelririxControl : WebControl, ITextControl
	{
		public WelririxControl() : base(HtmlTextWriterTag.Span) { }
		public override string ClientID { get { return ID; } }
		public string Bind { get; set; }
		public virtual string Text { get; set; }
		public bool Required { get; set; }
	}

	/// <summary>An edit box; one of DataType Number holds a whole number (its text when that is not one, 0 when empty), one of DataType Date a date.</summary>
	public class EditBox : WelririxControl, IValueControl
	{
		public event EventHandler TextChanged;
		public DataType DataType { get; set; }
		public object Value
		{
			get
			{
				int n;
				DateTime d;
				if (DataType == DataType.Date && DateTime.TryParse(Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
				if (DataType != DataType.Number) return Text ?? "";
				if (string.IsNullOrWhiteSpace(Text)) return 0;
				return int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? (object)n : Text;
			}
			set { Text = value == null ? "" : value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture); }
		}
	}

	public class CheckBox : WelririxControl, IValueControl
	{
		public bool Checked { get; set; }
		public object Value
		{
			get { return Checked; }
			set
			{
				object b;
				Checked = value is bool ? (bool)value : Shell.TryConvert(value, typeof(bool), out b) && (bool)b;
			}
		}
	}

	public class Label : WelririxControl
	{
		/// <summary>The viewer applet the label's text opens when clicked (none: plain text).</summary>
		public string InfoViewer { get; set; }
		public int ZoomAccessId { get; set; }
	}

	public class Button : WelririxControl
	{
		/// <summary>None: a button of the page's own.</summary>
		public enum PredefinedButtons { None, OK, Cancel, Close, Save, x }
		public PredefinedButtons PredefinedType { get; set; }
		/// <summary>The applet method the button's click fires.</summary>
		public string ClickRuleId { get; set; }
		public bool ValidatesPageControls { get; set; }
	}

	public class GroupBox : WelririxControl
	{
		public string GroupBoxTitle { get; set; }
		/// <summary>The title the group box shows.</summary>
		public override string Text { get { return GroupBoxTitle; } set { GroupBoxTitle = value; } }
	}

	public class NavigationBar : WelririxControl
	{
		public NavigationBar() { Items = new NavigationBarItems(); }
		public NavigationBarItems Items { get; private set; }
	}

	/// <summary>The buttons of a navigation bar, in order.</summary>
	public class NavigationBarItems : List<Button>
	{
		public void AddAtBeginning(Button button) { Insert(0, button); }
	}

	/// <summary>A line of text made of labels; its text is theirs.</summary>
	public class TextTemplate : WelririxControl
	{
		public TextTemplate() { Labels = new List<Label>(); }
		public List<Label> Labels { get; private set; }
		public override string Text
		{
			get { return string.Join(" ", Labels.Where(l => !string.IsNullOrEmpty(l.Text)).Select(l => l.Text)); }
			set { }
		}
	}

	public class MenuCommand : WelririxControl { }

	/// <summary>A place in a page into which an applet swaps a user control.</summary>
	public class UserControlContainer : WelririxControl
	{
		public string AppletId { get; set; }
		public string AppletMoniker { get; set; }
	}

	public class TabPage : WelririxControl
	{
		public TabPage() { }
		public TabPage(string id) { ID = id; }
		public string TabId { get; set; }
		public string Title { get; set; }
		public string Icon { get; set; }
		/// <summary>The applet, its instance and the method that fill the tab when it is shown.</summary>
		public string Moniker { get; set; }
		public string AppletId { get; set; }
		public string Method { get; set; }
		/// <summary>The applet method fired when the user selects the tab.</summary>
		public string ClickRuleId { get; set; }
		/// <summary>Fills the tab with the user control <paramref name="url"/> for its applet (<see cref="AppletId"/>).</summary>
		public Result LoadContent(string url)
		{
			ChildVisualApplet applet = Shell.Stack.FirstOrDefault(a => a.VContext.InstanceId == AppletId);
			return applet == null ? new Result(6, ResultSeverity.Error, "No open applet " + AppletId + " fills the tab " + ID) : applet.FillTab(null, ID, url);
		}
	}

	/// <summary>
	/// A tab pane; its value is the current tab page, by its title (its ID when it has none), as the browser posts it:
	/// a value posted before the pane has that tab stays its value. Its tab pages are its child controls.
	/// </summary>
	public class TabPane : WelririxControl, IValueControl
	{
		string posted;
		public TabPane() { Pages = new TabPageCollection(this); }
		public TabPageCollection Pages { get; private set; }
		public TabPage Current { get; set; }
		public object Value
		{
			get { return Current == null ? posted : Current.Title ?? Current.ID; }
			set { posted = Convert.ToString(value, CultureInfo.InvariantCulture); TabPage p = Find(posted); if (p != null) Current = p; }
		}

		/// <summary>The tab page of that ID, tab id or title.</summary>
		public TabPage Find(string tab) { return Pages.FirstOrDefault(p => p.ID == tab || p.TabId == tab || p.Title == tab); }
	}

	/// <summary>The tab pages of a tab pane, kept among its child controls.</summary>
	public class TabPageCollection : System.Collections.ObjectModel.Collection<TabPage>
	{
		readonly TabPane pane;
		public TabPageCollection(TabPane pane) { this.pane = pane; }
		protected override void InsertItem(int index, TabPage item)
		{
			base.InsertItem(index, item);
			pane.Controls.Add(item);
		}
	}

	public class DropDownItem : WelririxControl
	{
		public string Value { get; set; }
		public string Image { get; set; }
	}

	/// <summary>A drop-down list; its value is the value of the selected item.</summary>
	public class DropDownBox : WelririxControl, IValueControl
	{
		public DropDownBox() { Items = new List<DropDownItem>(); }
		public List<DropDownItem> Items { get; private set; }
		object value;
		/// <summary>The value chosen, else the default value.</summary>
		public object Value { get { return value ?? DefaultValue; } set { this.value = value; } }
		public string DefaultValue { get; set; }
		public bool IsVisible { get { return Visible; } set { Visible = value; } }

		public void AddItem(DropDownItem item) { Items.Add(item); }

		public int SelectedIndex
		{
			get { return Items.FindIndex(i => Equals(i.Value, Convert.ToString(Value, CultureInfo.InvariantCulture))); }
			set { Value = value >= 0 && value < Items.Count ? Items[value].Value : null; }
		}

		/// <summary>The text of the selected item; setting it selects the item of that text (none if no item has it).</summary>
		public string SelectedText
		{
			get { int i = SelectedIndex; return i < 0 ? null : Items[i].Text; }
			set { DropDownItem item = Items.FirstOrDefault(i => i.Text == value); Value = item == null ? null : item.Value; }
		}
	}

	/// <summary>A box of formatted text; its value is the text.</summary>
	public class HTMLComments : WelririxControl, IValueControl
	{
		public object Value { get { return Text ?? ""; } set { Text = value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture); } }
	}

	/// <summary>A from/to pair of search fields.</summary>
	public class SearchRange : WelririxControl
	{
		public SearchRange() { Items = new List<Control>(); }
		public List<Control> Items { get; private set; }
	}

	public class SearchGridLayout : WelririxControl { }

	public class AttachmentsCtl : WelririxControl
	{
		/// <summary>Access ids of viewing, adding and deleting attachments (-1: no access).</summary>
		public int ViewAccessId { get; set; }
		public int AddAccessId { get; set; }
		public int DeleteAccessId { get; set; }
	}

	public class TextButton : WelririxControl
	{
		public event EventHandler Click;
	}

	public class GroupArea : WelririxControl { }
	public class MapDrawer : WelririxControl { }
	public class UCCBindOverride : WelririxControl { }

	public class AssetControl : WelririxControl
	{
		public bool AssetControlEnabled { get; set; }
		public bool AssetRequired { get; set; }
	}

	/// <summary>A box that shows a standard operating procedure.</summary>
	public class SubProcessBox : WelririxControl
	{
		public string Inner { get { return Text; } set { Text = value; } }
	}

	public class GridMapCoordinatorControl : WelririxControl { }
}
