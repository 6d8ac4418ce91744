using System;
using System.IO;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

// The platform stand-in keeps one session per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>Starts a session on the shipped data file, as the host does, and drives the open applet.</summary>
	public static class Session
	{
		public static void Start(string userName = "clerk")
		{
			// Resetting first drops the open applets and messages of the previous test.
			Shell.Reset();
			// The data file is reloaded for every test, so no test sees another's changes.
			DataStore.Current = DataStore.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusinessLicense.xml"), null);
			Shell.CurrentUser = User.SignIn(DataStore.Current, userName);
		}

		public static ChildVisualApplet Open(string applet, params object[] args)
		{
			Result r = Shell.Open("Welririx.CDR.BusinessLicense." + applet, args);
			// Throwing stops the test with the result's text, rather than going on with the
			// previously active applet.
			if (!r.IsSuccess) throw new InvalidOperationException(r.ToString());
			return Shell.Active;
		}

		/// <summary>
		/// This always passes null in the second position that Shell.Fire takes.
		/// </summary>
		public static Result Fire(string method, params object[] args) { return Shell.Fire(method, null, args); }

		/// <summary>Types a value into a control of the open page, as the user does.</summary>
		public static void Set(string control, object value) { Shell.Active.SetControlValue(control, value); }

		public static GridState Grid(string id) { return ((Grid)Shell.Active.FindControl(id)).State; }
	}
}
