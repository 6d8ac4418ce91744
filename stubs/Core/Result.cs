// Stand-in of the Welririx platform (Welririx.Core): Result, the outcome of every platform and
// business call. A result carries a code, a severity and a description; "+=" keeps the worst.
using System;

namespace Welririx.Core
{
	/// <summary>How bad a result is; the several spellings the module uses mean the same level.</summary>
	public enum ResultSeverity
	{
		Success = 0,
		Information = 1,
		Warning = 2,
		Error = 3,
		ERROR = 3,
		Serious = 4,
		SevereError = 4,
		Stop = 4,
		Grave = 5,
		Fatal = 5,
		Exception = 5
	}

	public class Result
	{
		public const long GEN_UNHANDLED_EXCPT = 1004;
		public const long NO_DATA_FOUND = 100;

		public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }
		public static Result NoDataFound { get { return new Result(NO_DATA_FOUND, ResultSeverity.Information, "No data found"); } }

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }
		public Exception Exception { get; private set; }
		public object Source { get; private set; }

		public Result(long code, ResultSeverity severity, string description)
		{
			Code = code; Severity = severity; Description = description ?? "";
		}
		public Result(long code, string description) : this(code, ResultSeverity.Error, description) { }
		public Result(long code, ResultSeverity severity, string description, Exception ex) : this(code, severity, description) { Exception = ex; }
		public Result(long code, ResultSeverity severity, Exception ex) : this(code, severity, ex == null ? "" : ex.Message, ex) { }
		public Result(object source, long code, ResultSeverity severity, string description) : this(code, severity, description) { Source = source; }

		/// <summary>Anything below an error counts as success (warnings and information included).</summary>
		public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
		public bool HasFailed { get { return !IsSuccess; } }
		public bool IsNoDataFound { get { return Code == NO_DATA_FOUND; } }

		/// <summary>Combines two results, keeping the worse one.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			if (b.Severity > a.Severity) return b;
			if (b.Severity == a.Severity && a.Code == 0 && b.Code != 0) return b;
			return a;
		}

		/// <summary>Checks that the result is a success: a failure is reported as a failed assertion (trace), as the platform's debug check does.</summary>
		public void Assert() { System.Diagnostics.Trace.WriteLineIf(!IsSuccess, "Assertion failed: " + this); }

		public override string ToString()
		{
			return Severity + (Code != 0 ? " " + Code : "") + (Description.Length > 0 ? ": " + Description : "");
		}
	}
}
