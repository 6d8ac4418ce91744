// Stand-in of the Welririx platform (Welririx.UI.Web.Controls): the commands an applet sends to its
// page (focus, message boxes, validation messages, tabs, ...); the host prints them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A command the applet sends to its page; the host prints it.</summary>
	public abstract class Command
	{
		public override string ToString() { return GetType().Name; }
		/// <summary>Does to the page's controls what the browser does; false when the command only shows something (it is printed).</summary>
		internal virtual bool Apply(Page page) { return false; }

		protected static bool Flag(object value)
		{
			object b;
			return value is bool ? (bool)value : Shell.TryConvert(Convert.ToString(value), typeof(bool), out b) && (bool)b;
		}
	}

	public class CommandCollection
	{
		public List<Command> Items { get; private set; }
		public CommandCollection() { Items = new List<Command>(); }
	}

	public class CmdSetFocus : Command
	{
		public string ControlId { get; private set; }
		public CmdSetFocus(string controlId) { ControlId = controlId; }
		public override string ToString() { return "focus " + ControlId; }
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType { Information, Warning, Error, Question, OK, YesNo }
		[Flags]
		public enum MessageBoxButton { Ok = 1, Cancel = 2, Yes = 4, No = 8 }
		public string Message { get; private set; }
		public MessageBoxType Type { get; private set; }
		public CmdShowMessageBox(string message, MessageBoxType type) { Message = message; Type = type; }
		public override string ToString() { return "message box (" + Type + "): " + Message; }
	}

	public class CmdSetValidationMsg : Command
	{
		public string ControlId { get; private set; }
		public string Message { get; private set; }
		/// <summary>Shown at the field rather than in the page's message list.</summary>
		public bool FieldLevel { get; set; }
		public CmdSetValidationMsg(string controlId, string message) { ControlId = controlId; Message = message; }
		public override string ToString() { return "validation " + ControlId + ": " + Message; }
	}

	/// <summary>Shows or hides the tab page <see cref="TabPage"/> (its ID or title) of a tab pane.</summary>
	public class CmdShowTab : Command
	{
		public string TabPane { get; private set; }
		public string TabPage { get; private set; }
		public bool Show { get; private set; }
		public CmdShowTab(string tabPane, string tabPage, bool show) { TabPane = tabPane; TabPage = tabPage; Show = show; }
		internal override bool Apply(Page page)
		{
			TabPane pane = Shell.Find(page, TabPane) as TabPane;
			Controls.TabPage tab = pane == null ? null : pane.Find(TabPage);
			if (tab == null) return false;
			tab.Visible = Show;
			if (!Show && pane.Current == tab) pane.Current = pane.Pages.FirstOrDefault(p => p.Visible);
			return true;
		}
		public override string ToString() { return (Show ? "show tab " : "hide tab ") + TabPane + "/" + TabPage; }
	}

	public class CmdSetCurrentTab : Command
	{
		public string TabPane { get; private set; }
		public string TabPage { get; private set; }
		public CmdSetCurrentTab(string tabPane, string tabPage) { TabPane = tabPane; TabPage = tabPage; }
		internal override bool Apply(Page page)
		{
			TabPane pane = Shell.Find(page, TabPane) as TabPane;
			Controls.TabPage tab = pane == null ? null : pane.Find(TabPage);
			if (tab == null) return false;
			pane.Current = tab;
			return true;
		}
		public override string ToString() { return "current tab " + TabPane + "/" + TabPage; }
	}

	/// <summary>Fills a tab strip's tab with a user control.</summary>
	public class CmdFillTab : Command
	{
		public string SourceId { get; private set; }
		public string TabStripId { get; private set; }
		public string Url { get; private set; }
		/// <summary>The last two arguments of the call, whose meaning the module's calls do not show.</summary>
		public bool Flag { get; private set; }
		public string Argument { get; private set; }
		public CmdFillTab(string sourceId, string tabStripId, string url, bool flag, string argument)
		{
			SourceId = sourceId; TabStripId = tabStripId; Url = url; Flag = flag; Argument = argument;
		}
		Page page;
		internal override bool Apply(Page page) { this.page = page; return false; }

		/// <summary>
		/// Loads the user control into the tab now, so that the applet can reach its controls. The tab strip is
		/// on the page that holds the applet (another product's page, e.g. an address page, which the host
		/// plays): the user control becomes the view of the applet that sent the command.
		/// </summary>
		public Result PreloadChildControls()
		{
			ChildVisualApplet applet = Shell.Stack.FirstOrDefault(a => a.Page == page);
			if (applet == null) return new Result(6, ResultSeverity.Error, "No open applet sent the fill of tab " + TabStripId);
			return applet.SetViewPage(Url);
		}
		public override string ToString() { return "fill tab " + TabStripId + " (from " + SourceId + ") with " + Url; }
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		public string ButtonId { get; private set; }
		public bool Disabled { get; private set; }
		public CmdSetInternalButtonDisabled(string buttonId, bool disabled) { ButtonId = buttonId; Disabled = disabled; }
		internal override bool Apply(Page page)
		{
			WebControl c = Shell.Find(page, ButtonId) as WebControl;
			if (c == null) return false;
			c.Enabled = !Disabled;
			return true;
		}
		public override string ToString() { return (Disabled ? "disable button " : "enable button ") + ButtonId; }
	}

	/// <summary>Sets an attribute ("enabled", "checked", "Visible", "Required", ...) of a control in the browser.</summary>
	public class CmdSetControlAttribute : Command
	{
		public string ControlId { get; private set; }
		public string Attribute { get; private set; }
		public object Value { get; private set; }
		public CmdSetControlAttribute(string controlId, string attribute, object value) { ControlId = controlId; Attribute = attribute; Value = value; }
		internal override bool Apply(Page page)
		{
			WebControl c = Shell.Find(page, ControlId) as WebControl;
			if (c == null) return false;
			switch ((Attribute ?? "").ToLowerInvariant())
			{
				case "visible": c.Visible = Flag(Value); return true;
				case "enabled": c.Enabled = Flag(Value); return true;
				case "disabled": c.Enabled = !Flag(Value); return true;
				case "required": if (c is WelririxControl) { ((WelririxControl)c).Required = Flag(Value); return true; } return false;
				case "checked": if (c is CheckBox) { ((CheckBox)c).Checked = Flag(Value); return true; } return false;
			}
			return false;
		}
		public override string ToString() { return "set " + ControlId + "." + Attribute + " = " + Value; }
	}

	/// <summary>Sets an attribute of an action button (a button of the page's action bar).</summary>
	public class CmdSetActionButtonAttribute : Command
	{
		public string ButtonId { get; private set; }
		public bool Internal { get; private set; }
		public string Attribute { get; private set; }
		public string Value { get; private set; }
		public CmdSetActionButtonAttribute(string buttonId, bool isInternal, string attribute, string value)
		{
			ButtonId = buttonId; Internal = isInternal; Attribute = attribute; Value = value;
		}
		public override string ToString() { return "set button " + ButtonId + "." + Attribute + " = " + Value; }
		internal override bool Apply(Page page)
		{
			WebControl c = Shell.Find(page, ButtonId) as WebControl;
			if (c == null || !string.Equals(Attribute, "enabled", StringComparison.OrdinalIgnoreCase)) return false;
			c.Enabled = Flag(Value);
			return true;
		}
	}

	/// <summary>Shows or hides one command (a MenuCommand) of an action button's menu.</summary>
	public class CmdSetActionButtonCommandsVisibility : Command
	{
		public string ButtonId { get; private set; }
		public bool Internal { get; private set; }
		public string CommandId { get; private set; }
		public bool Visible { get; private set; }
		public CmdSetActionButtonCommandsVisibility(string buttonId, bool isInternal, string commandId, bool visible)
		{
			ButtonId = buttonId; Internal = isInternal; CommandId = commandId; Visible = visible;
		}
		public override string ToString() { return (Visible ? "show " : "hide ") + ButtonId + " command " + CommandId; }
		internal override bool Apply(Page page)
		{
			MenuCommand c = Shell.Find(page, CommandId) as MenuCommand;
			if (c == null) return false;
			c.Visible = Visible;
			return true;
		}
	}

	public class CmdSetControlValue : Command
	{
		public string ControlId { get; private set; }
		public object Value { get; private set; }
		public CmdSetControlValue(string controlId, object value) { ControlId = controlId; Value = value; }
		public override string ToString() { return "set " + ControlId + " = " + Value; }
	}

	/// <summary>Removes a choice (the one of this text, where given) from a drop-down.</summary>
	public class CmdRemoveDropDownSelection : Command
	{
		public string ControlId { get; private set; }
		public string Text { get; private set; }
		public CmdRemoveDropDownSelection(string controlId) { ControlId = controlId; }
		public CmdRemoveDropDownSelection(string controlId, string text) { ControlId = controlId; Text = text; }
		internal override bool Apply(Page page)
		{
			DropDownBox box = Shell.Find(page, ControlId) as DropDownBox;
			if (box == null) return false;
			box.Items.RemoveAll(i => Text == null ? Equals(i.Value, Convert.ToString(box.Value)) : i.Text == Text);
			return true;
		}
		public override string ToString() { return "remove drop-down selection " + (Text == null ? "" : "\"" + Text + "\" ") + "from " + ControlId; }
	}

	public class CmdSetGroupTitle : Command
	{
		public string GroupId { get; private set; }
		public string Title { get; private set; }
		public CmdSetGroupTitle(string groupId, string title) { GroupId = groupId; Title = title; }
		internal override bool Apply(Page page)
		{
			GroupBox box = Shell.Find(page, GroupId) as GroupBox;
			if (box == null) return false;
			box.GroupBoxTitle = Title;
			return true;
		}
		public override string ToString() { return "title of " + GroupId + ": " + Title; }
	}

	/// <summary>Runs a script in the browser.</summary>
	public class CmdRenderScript : Command
	{
		public string Script { get; private set; }
		public CmdRenderScript(string script) { Script = script; }
		public override string ToString() { return "script: " + Script; }
	}

	/// <summary>Tells the page its record was saved.</summary>
	public class CmdUpdateRecordSuccess : Command
	{
		public override string ToString() { return "record saved"; }
	}

	/// <summary>Swaps an agency's page extension (a user control) into a container of the page.</summary>
	public class CmdSwapAgencyView : Command
	{
		public string ContainerId { get; private set; }
		/// <summary>The user control swapped in.</summary>
		public Control Content { get; private set; }
		public CmdSwapAgencyView(string containerId, Control content) { ContainerId = containerId; Content = content; }
		public override string ToString() { return "swap " + (Content == null ? "nothing" : Content.ID) + " into " + ContainerId; }
	}
}
