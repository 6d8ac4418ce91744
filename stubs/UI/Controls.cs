// Stand-in of the Welririx platform (Welririx.UI.Web.Controls): the web controls of the module's
// pages. Each derives from a System.Web.UI control and holds its value; a control's Bind names the
// "Table.Field" it shows or searches (what the page's markup says in ASP.NET).
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A control whose value the page posts back.</summary>
	public interface IValueControl
	{
		object Value { get; set; }
	}

	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
		/// <summary>The applet the page belongs to.</summary>
		public string Applet { get; set; }
	}

	public class InfoViewerPage : Page { }

	/// <summary>Base of the stand-in's controls: an ID, visibility, enabling, a bind and a text.</summary>
	public class WelririxControl : WebControl
	{
		public WelririxControl() : base(HtmlTextWriterTag.Span) { }
		public string Bind { get; set; }
		public virtual string Text { get; set; }
		public bool Required { get; set; }
	}

	public class EditBox : WelririxControl, IValueControl
	{
		public object Value
		{
			get { return Text ?? ""; }
			set { Text = value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture); }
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

	public class Label : WelririxControl { }
	public class Button : WelririxControl { }
	public class GroupBox : WelririxControl { }
	public class NavigationBar : WelririxControl { }
	public class TextTemplate : WelririxControl { }
	public class MenuCommand : WelririxControl { }
	public class UserControlContainer : WelririxControl { }
	public class TabPage : WelririxControl { }
	public class TabPane : WelririxControl { }
	public class DropDownItem : WelririxControl { }
	public class DropDownBox : WelririxControl { }
	public class HTMLComments : WelririxControl { }
	public class SearchRange : WelririxControl { }
	public class SearchGridLayout : WelririxControl { }
	public class AttachmentsCtl : WelririxControl { }
	public class TextButton : WelririxControl { }
	public class GroupArea : WelririxControl { }
	public class MapDrawer : WelririxControl { }
	public class UCCBindOverride : WelririxControl { }
	public class AssetControl : WelririxControl { }
	public class SubProcessBox : WelririxControl { }
	public class GridMapCoordinatorControl : WelririxControl { }
}
