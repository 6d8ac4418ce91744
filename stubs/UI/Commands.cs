// Stand-in of the Welririx platform (Welririx.UI.Web.Controls): the commands an applet sends to its
// page (focus, message boxes, validation messages, tabs, ...); the host prints them.
using System;
using System.Collections.Generic;
using Welririx.Core;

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
