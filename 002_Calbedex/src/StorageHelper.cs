using System;
using System.Diagnostics;
using System.IO;

internal sealed class StorageHelper
{
    public StorageHelper() { }

    /// <summary>
    /// Returns the folder, creating it if missing; CreateDirectory also creates any missing parent
    /// folders.
    /// </summary>
    public static DirectoryInfo EnsureDirectory(string path)
    {
        var dir = new DirectoryInfo(path);

        if (!dir.Exists)
        {
            dir = Directory.CreateDirectory(path);
        }

        return dir;
    }

    /// <summary>
    /// Returns path of current user's application data folder.
    /// </summary>
    /// <returns>Path of current user's application data folder.</returns>
    public static string GetAppDataPath()
	{
		// SpecialFolderOption.Create makes the roaming application data folder if it is absent.
		// The combined subfolder is not created here.
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), StringResolver.ResolveString(-1736862349));
	}

	/// <summary>
	/// Gets error message from exception, including error messages
	/// for all inner exceptions.
	/// </summary>
	/// <param name="ex">Exception object.</param>
	/// <returns>Error message string.</returns>
	public static string FormatException(Exception ex)
	{
        string message = ex.Message;
		string stackTrace = ex.StackTrace;
		// The line number comes from the outermost exception's top frame. It is 0 when there is no
		// frame or no symbol file.
		var lineNumber = GetLineNumber(ex);

		while (ex.InnerException != null)
		{
			ex = ex.InnerException;
			message += StringResolver.ResolveString(-1736862393) + ex.Message;
            stackTrace += StringResolver.ResolveString(-1736862373) + ex.StackTrace;
		}

        // ex now holds the innermost exception, so the reported type is the innermost one.
        return string.Format(StringResolver.ResolveString(-1736862560), message, ex.GetType(), stackTrace, lineNumber);
	}

	/// <summary>
	/// Returns line number of the passed exception.
	/// </summary>
	/// <param name="ex">Initial exception</param>
	/// <returns>Line number</returns>
	private static Int32 GetLineNumber(Exception ex)
	{
		StackFrame frame = new System.Diagnostics.StackTrace(ex, true).GetFrame(0);
		if (frame != null)
		{
			return frame.GetFileLineNumber();
		}
		return 0;
	}
}
