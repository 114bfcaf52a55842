/*
 * Reports where an exception was thrown. It takes the top frame of the exception's stack trace,
 * with file information, and formats the declaring type's full name joined to the method name,
 * together with that frame's line number.
 */
using System;
using System.Diagnostics;
using System.Reflection;

internal static class ExceptionFormatter
{
	public static string DescribeOrigin(this Exception exception)
	{
		int line = exception.GetLineNumber(out StackFrame frame);
		MethodBase method = frame?.GetMethod();
		string origin = string.Empty;
		if (method != null)
		{
			// A null DeclaringType leaves only the separator and the method name.
			origin = method.DeclaringType?.FullName + StringTable.Get(-1170363537) + method.Name;
		}
		return string.Format(StringTable.Get(-1170363545), origin, line);
	}

	private static int GetLineNumber(this Exception exception, out StackFrame frame)
	{
		StackTrace trace = new StackTrace(exception, true);
		frame = trace.GetFrame(0);
		// 0 when the trace has no frame or the frame carries no line information, for example
		// without debug symbols.
		return frame?.GetFileLineNumber() ?? 0;
	}
}
