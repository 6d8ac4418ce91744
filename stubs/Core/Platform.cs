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

	/// <summary>Result codes of the platform's number generator.</summary>
	public enum Results : long
	{
		NumberGenSetupNotFound = 1201,
		NoDefaultNumberGenSetup = 1202
	}

	/// <summary>The module's local strings: texts by key (messages, titles, labels).</summary>
	public class LocalStrings
	{
		/// <summary>The text of <paramref name="id"/> for the module of <paramref name="owner"/> (an applet or its type).</summary>
		public string LoadLocalString(string id, object owner) { throw new NotImplementedException("LocalStrings.LoadLocalString"); }

		/// <summary>Sets <paramref name="text"/> to the text of <paramref name="id"/>, its {0}, {1}, ... filled from <paramref name="args"/>.</summary>
		public Result LoadLocalString(ref string text, object owner, string id, params string[] args)
		{
			text = LoadLocalString(id, owner);
			if (args != null && args.Length > 0) text = string.Format(CultureInfo.InvariantCulture, text, args);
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
	public interface ITaskApplet { }
}
