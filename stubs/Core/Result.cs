// Stand-in for the Welririx framework (not available here): results, conversions, the component interface.
using System;

namespace Welririx.Core
{
    public enum ResultSeverity { None, Error, BlockingError, Fatal }

    /// <summary>Outcome of an operation; combine with +, a failure on either side fails the sum.</summary>
    public class Result
    {
        public static Result Success => new Result();
        /// <summary>A success that found no record.</summary>
        public static Result NoDataFound => new Result { IsNoDataFound = true };

        public bool IsSuccess { get; private set; } = true;
        public bool HasFailed => !IsSuccess;
        public bool IsNoDataFound { get; private set; }
        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; } = "";
        public Exception Exception { get; private set; }

        public Result() { }
        public Result(long code, ResultSeverity severity, string description) : this(null, code, severity, description) { }
        public Result(long code, ResultSeverity severity, string description, Exception ex) : this(null, code, severity, description) { Exception = ex; }
        public Result(object owner, long code, ResultSeverity severity, string description)
        {
            IsSuccess = false; Code = code; Severity = severity; Description = description ?? "";
        }

        public static Result operator +(Result a, Result b)
        {
            if (a == null) return b ?? Success;
            if (b == null) return a;
            Result f = a.HasFailed ? a : b.HasFailed ? b : null;
            return new Result
            {
                IsSuccess = f == null, IsNoDataFound = a.IsNoDataFound || b.IsNoDataFound,
                Code = f?.Code ?? 0, Severity = f?.Severity ?? ResultSeverity.None,
                Description = f?.Description ?? "", Exception = f?.Exception
            };
        }

        public override string ToString() => IsSuccess ? "Success" : Code + ": " + Description;
    }

    public static class Converter
    {
        public static int CastToInt(object o)
        {
            if (o == null || o is DBNull) return 0;
            if (o is string s) { int.TryParse(s.Trim(), out int i); return i; }
            return Convert.ToInt32(o);
        }

        public static string CastToString(object o) => o == null || o is DBNull ? "" : o.ToString();
    }

    /// <summary>What every business component offers (see Welririx.Core.Business.BusinessComponent).</summary>
    public interface IComponent
    {
        object PrimaryKey { get; set; }
        Result LoadByKey();
    }
}
