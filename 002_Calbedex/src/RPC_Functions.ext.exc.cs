/*
 * Builds a short text for an exception naming the method and line where it was thrown. It takes
 * the first frame of the exception's stack trace with file information requested, then formats the
 * declaring type, method name and line number.
 */
using System;
using System.Diagnostics;

internal static class ExceptionExtensions
{
	public static string DescribeSource(this Exception e)
	{
		int fileLineNumber = e.SourceStackFrame(out var stackFrame);
		var methodInfo = stackFrame?.GetMethod();
		string declaringTypeFullName = string.Empty;
		if (methodInfo != null)
			declaringTypeFullName = methodInfo.DeclaringType?.FullName + "." + methodInfo.Name;
			
		return string.Format("Revit {0} line no. {1}", declaringTypeFullName, fileLineNumber);
	}

	private static int SourceStackFrame(this Exception e, out StackFrame sf)
	{
		// Frame 0 is the frame where the exception was thrown. Its line number is 0 when no symbol
		// file supplies one, and the ?? also gives 0 when there is no frame at all.
		var st = new StackTrace(e, true);
		sf = st.GetFrame(0);
		return sf?.GetFileLineNumber() ?? 0;
	}
}
