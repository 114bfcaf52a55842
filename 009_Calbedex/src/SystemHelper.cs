/*
 * Helpers for a folder under the user's roaming application data and for a one-string description
 * of an exception.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class SystemHelper
{
	/// <summary>
	/// Returns the existing directory, or creates it, creating any missing parent folders as well.
	/// </summary>
	public static DirectoryInfo EnsureDirectory(string path)
	{
		DirectoryInfo directory = new DirectoryInfo(path);
		if (!directory.Exists)
		{
			directory = Directory.CreateDirectory(path);
		}
		return directory;
	}

	public static string GetAppDataFolder()
	{
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), StringTable.kjf(1874128295));
	}

	/// <summary>
	/// Reads frame 0 of the trace with file info. It returns 0 when there is no frame or no symbol
	/// line data.
	/// </summary>
	private static int GetLineNumber(Exception exception)
	{
		StackFrame frame = new StackTrace(exception, true).GetFrame(0);
		if (frame == null)
		{
			return 0;
		}
		return frame.GetFileLineNumber();
	}

	/// <summary>
	/// Adds the messages and stack traces of each inner exception, from the outermost to the
	/// innermost. The reported type is that of the innermost exception, because the variable is
	/// reassigned, while the line number comes from the outermost exception.
	/// </summary>
	public static string DescribeException(Exception exception)
	{
		string message = exception.Message;
		string stackTrace = exception.StackTrace;
		int line = GetLineNumber(exception);
		while (exception.InnerException != null)
		{
			exception = exception.InnerException;
			message = message + StringTable.kjf(1874129249) + exception.Message;
			stackTrace = stackTrace + StringTable.kjf(1874129173) + exception.StackTrace;
		}
		return string.Format(StringTable.kjf(1874129152), message, exception.GetType(), stackTrace, line);
	}
}
