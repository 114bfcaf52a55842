using System;
using System.Diagnostics;

/// <summary>
/// Library of Exception Extension Methods.
/// </summary>
internal static class ExceptionExtensions
{
    /// <summary>
    /// Builds a short diagnostic description of where the exception originated.
    /// </summary>
    /// <param name="e">The e.</param>
    public static string ToLogString(this Exception e)
    {
        // Only the top frame of the exception's trace is used, so the method named is the one that
        // threw, not the caller that logged it.
        var progressivePointOfOrigin = ToProgressivePointOfOrigin(e, out StackFrame origin);
        var method = origin?.GetMethod();
        var methodName = string.Empty;

        if (method != null)
        {
            methodName = $"{method.DeclaringType?.FullName}.{method.Name}";
        }

        // The row is 0 when the trace has no file and line data, which happens when symbols are
        // not available.
        return $"Method: {methodName}.\r\n\tRow in source file: {progressivePointOfOrigin}.";
    }

    /// <summary>
    /// Utilize a StackTrace to find the line number where an exception originated.
    /// </summary>
    /// <param name="e">Exception of interest.</param>
    /// <param name="origin">Frame of the method that generated the exception.</param>
    /// <returns>Line number of the point of origin.</returns>
    private static int ToProgressivePointOfOrigin(this Exception e, out StackFrame origin)
    {
        var stackTrace = new StackTrace(e, true);

        // The frame can be null when the exception was never thrown and so has no trace; the
        // row is then 0.
        origin = stackTrace.GetFrame(0);
        return origin?.GetFileLineNumber() ?? 0;
    }
}
