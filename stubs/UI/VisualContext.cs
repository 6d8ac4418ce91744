// Stand-in of the Welririx platform (Welririx.UI.Web): what an applet sees of its request — its
// instance id, the control that raised the event, the posted control values, the session — and the
// page commands (focus, message boxes, tabs, ...) it sends back to the browser.
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.UI.Web
{
	public class VisualContext
	{
		public string InstanceId { get; internal set; }
		public string Moniker { get; internal set; }
		/// <summary>The control that raised the current event.</summary>
		public string SourceID { get; set; }
		/// <summary>The posted values of the open page's controls, by (decorated) control name.</summary>
		public Hashtable ControlValues { get; private set; }
		public Hashtable Session { get { return Shell.Session; } }
		public object Data { get; set; }
		public PageContext Page { get; internal set; }

		public VisualContext() { ControlValues = new Hashtable(); }
	}

	/// <summary>The applet's page as the browser shows it: its url and the commands sent to it.</summary>
	public class PageContext
	{
		public string ViewPage { get; internal set; }
		public Welririx.UI.Web.Controls.CommandCollection Commands { get; private set; }

		public PageContext() { ViewPage = ""; Commands = new Welririx.UI.Web.Controls.CommandCollection(); }

		public Result AddCommand(Welririx.UI.Web.Controls.Command command)
		{
			Commands.Items.Add(command);
			Shell.Messages.Add(command.ToString());
			return Result.Success;
		}
	}

	/// <summary>Who opened an applet, and the method of the opener to call back when it closes.</summary>
	public class ParentDelegate
	{
		public string Moniker { get; internal set; }
		public string AppletID { get; internal set; }
		public ChildVisualApplet Applet { get; internal set; }
		public Welririx.UI.Web.Events.EventDelegate Callback { get; internal set; }
	}
}

namespace Welririx.UI.Web.Events
{
	/// <summary>A callback an applet hands a child; the child's closing values are its arguments.</summary>
	public delegate Result EventDelegate(params object[] values);
}

namespace Welririx.UI.Web.Controls
{
	/// <summary>A command the applet sends to its page; the host prints it.</summary>
	public abstract class Command
	{
		public override string ToString() { return GetType().Name; }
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
		public enum MessageBoxType { Information, Warning, Error, Question }
		public string Message { get; private set; }
		public MessageBoxType Type { get; private set; }
		public CmdShowMessageBox(string message, MessageBoxType type) { Message = message; Type = type; }
		public override string ToString() { return "message box (" + Type + "): " + Message; }
	}

	public class CmdSetValidationMsg : Command
	{
		public string ControlId { get; private set; }
		public string Message { get; private set; }
		public CmdSetValidationMsg(string controlId, string message) { ControlId = controlId; Message = message; }
		public override string ToString() { return "validation " + ControlId + ": " + Message; }
	}
}
