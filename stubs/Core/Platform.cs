// Stand-in of the Welririx platform (Welririx.Core.*): further platform types the module uses —
// local strings, null defaults, value conversion, paged data sets and batch task applets.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Welririx.Core;

namespace Welririx.Core
{
	/// <summary>What the platform knows of a signed-in user.</summary>
	public interface IUserInfo { }

	/// <summary>A handler formula: agency code the platform runs by its key (InvokeSpecificEvent).</summary>
	public interface IHandlerFormula : Welririx.Core.Business.IComponent
	{
		int HandlerKey { get; set; }
	}

	/// <summary>A handler formula (key 1: none set).</summary>
	public class HandlerFormula : Welririx.Core.Business.Component, IHandlerFormula
	{
		public int HandlerKey { get; set; } = 1;
	}

	/// <summary>Result codes of the platform's number generator.</summary>
	public enum Results : long
	{
		NumberGenSetupNotFound = 1201,
		NoDefaultNumberGenSetup = 1202
	}

	/// <summary>
	/// The module's local strings: texts by key (messages, titles, labels), read from the module's strings
	/// file (an embedded resource "*.strings" of a loaded assembly; one "key = text" a line, # starts a comment).
	/// </summary>
	public class LocalStrings
	{
		Dictionary<string, string> texts;

		Dictionary<string, string> Texts
		{
			get
			{
				if (texts != null) return texts;
				Dictionary<string, string> t = new Dictionary<string, string>(StringComparer.Ordinal);
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (a.IsDynamic) continue;
					foreach (string name in a.GetManifestResourceNames())
					{
						if (!name.EndsWith(".strings", StringComparison.Ordinal)) continue;
						using (System.IO.StreamReader r = new System.IO.StreamReader(a.GetManifestResourceStream(name)))
						{
							string line;
							while ((line = r.ReadLine()) != null)
							{
								int eq = line.IndexOf('=');
								if (line.TrimStart().StartsWith("#") || eq < 0) continue;
								t[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
							}
						}
					}
				}
				return texts = t;
			}
		}

		/// <summary>The text of <paramref name="id"/> ("" when the module has none).</summary>
		public string LoadLocalString(string id, object owner)
		{
			string text;
			return Texts.TryGetValue(id ?? "", out text) ? text : "";
		}

		/// <summary>Sets <paramref name="text"/> to the text of <paramref name="id"/>, its {0}, {1}, ... filled from <paramref name="args"/>; NoDataFound when the module has none.</summary>
		public Result LoadLocalString(ref string text, object owner, string id, params string[] args)
		{
			string found;
			if (!Texts.TryGetValue(id ?? "", out found)) return Result.NoDataFound;
			text = args != null && args.Length > 0 ? string.Format(CultureInfo.InvariantCulture, found, args) : found;
			return Result.Success;
		}
	}

	/// <summary>The values the platform stores for "no value".</summary>
	public static class NullDefault
	{
		public const string StringDefault = "";
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
	}

	/// <summary>Conversions of stored and posted values.</summary>
	public static class Converter
	{
		public static string CastToString(this object value)
		{
			return value == null || value == DBNull.Value ? NullDefault.StringDefault : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static int CastToInt(object value)
		{
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	/// <summary>A page of results in several tables.</summary>
	public class DataSetPager
	{
		public List<DataTablePager> Tables { get; private set; }
		public DataSetPager() { Tables = new List<DataTablePager>(); }
	}
}

namespace Welririx.Core.BatchProcessing
{
	/// <summary>
	/// A control of the platform's task scheduler: the scheduler opens it with InitViewEx(key, id, config),
	/// shows its user control, calls OnValidate when the task is saved and then stores TaskConfig.
	/// </summary>
	public interface ITaskApplet
	{
		string TaskConfig { get; set; }
		string TaskConfigPageName { get; }
		Result InitViewEx(object key, string id, string config);
		Result OnValidate();
	}
}
