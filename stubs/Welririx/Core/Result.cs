// Stand-in of the Welririx framework (Welririx.Core): the result type every framework call returns.
using System;

namespace Welririx.Core
{
	public enum ResultSeverity
	{
		Success = 0,
		Information = 1,
		Warning = 2,
		NoDataFound = 3,
		Error = 4,
		Severe = 5,
		Critical = 6
	}

	public class Result
	{
		public Result()
		{
		}

		public Result(long code, ResultSeverity severity, string description) : this(code, severity, description, null)
		{
		}

		public Result(long code, ResultSeverity severity, string description, Exception exception)
		{
			Code = code;
			Severity = severity;
			Description = description;
			Exception = exception;
		}

		public Result(object source, long code, ResultSeverity severity, string description) : this(code, severity, description, null)
		{
			Source = source;
		}

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }
		public Exception Exception { get; private set; }
		public object Source { get; private set; }

		public static Result Success { get { return new Result(); } }
		public static Result NoDataFound { get { return new Result(0, ResultSeverity.NoDataFound, "No data found"); } }

		// No data found is a success that found nothing (callers test `IsSuccess && !IsNoDataFound`).
		public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
		public bool IsNoDataFound { get { return Severity == ResultSeverity.NoDataFound; } }
		public bool HasFailed { get { return Severity >= ResultSeverity.Error; } }

		/// <summary>Combines two results: the more severe one wins.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b ?? Success;
			if (b == null) return a;
			return b.Severity > a.Severity ? b : a;
		}

		public override string ToString()
		{
			return Description ?? Severity.ToString();
		}
	}
}
