/*
 * Static helpers for file-system setup and error reporting: they create a folder only when it is
 * missing, build a per-user application-data path, and turn an exception and its inner exceptions
 * into one text report. FormatException uses GetLineNumber for the outermost exception, then walks
 * the inner chain.
 */
using System;
using System.IO;
using System.Diagnostics;
using Exception = System.Exception;

internal sealed class FileSystemHelper
{
    public static DirectoryInfo EnsureDirectory(string path)
    {
        DirectoryInfo directory = new DirectoryInfo(path);
        // An existing folder is returned as is; otherwise Directory.CreateDirectory also creates
        // any missing parent folders.
        if (!directory.Exists)
            directory = Directory.CreateDirectory(path);
        return directory;
    }

    public static string GetAppDataFolder()
    {
        // The Create option makes the roaming base folder if it is absent; the resolved subfolder
        // itself is not created here.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), StringResolver.Resolve(539601248));
    }

    private static int GetLineNumber(Exception ex)
    {
        // Get stack trace for the exception with source file information
        var st = new StackTrace(ex, true);
        // Get the top stack frame
        var frame = st.GetFrame(0);

        if (frame == null)
            return 0;

        // Gives 0 when no source file information is available for the frame.
        return frame.GetFileLineNumber();
    }

    public static string FormatException(Exception ex)
    {
        string msg = ex.Message;

        string stackTrace = ex.StackTrace;

        int line = GetLineNumber(ex);

        // After this loop ex is the innermost exception, so the report's Type names the innermost
        // type while its line number belongs to the outermost one.
        while (ex.InnerException != null)
        {
            ex = ex.InnerException;
            msg += Environment.NewLine + ex.Message;
            stackTrace += Environment.NewLine + ex.StackTrace;
        }

        return $"Message:\n{msg}\nType:\n{ex.GetType()}\nStack Trace:\n{stackTrace}\nStack Frame:\n{line}";
    }

}
