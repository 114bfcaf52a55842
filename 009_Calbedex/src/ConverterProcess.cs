/*
 * Runs an external executable that writes its result to a temporary file, then returns that result
 * either as a byte array or as a reader over the file. Each export quotes its input paths and
 * creates a fresh temp path. It builds an argument string from a command string, the paths and 1/0
 * flags joined by Separator, and runs the process with a timeout and memory limit. ExportBytesCore
 * reads the whole file and removes the temp directory in a finally block. The reader-returning
 * exports go through RunToReader, which removes the directory only when the run fails and
 * otherwise hands the output path to a DirectoryDeletingReader.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class ConverterProcess : ProcessHelper
{
    private static string executableName = StringTable.Get(1874177218);

    private static string Separator => StringTable.Get(1874120500);

    /// <summary>
    /// Booleans reach the command line as digits: true becomes "1", false becomes "0".
    /// </summary>
    private static string Flag(bool value) => (value ? 1 : 0).ToString();

    /// <summary>
    /// Both byte exports pass a timeout of 1200 and a memory limit of 2e10; they differ only in the
    /// fast flag, which picks the command string.
    /// </summary>
    public static byte[] ExportBytesFast(string path)
    {
        return ExportBytesCore(path, true, 1200, 2e+10);
    }

    public static byte[] ExportBytes(string path)
    {
        return ExportBytesCore(path, false, 1200, 2e+10);
    }

    public static byte[] ExportBytesCore(string path, bool fast, int timeout, double memoryLimit)
    {
        // The path is quoted here, so callers pass it unquoted.
        path = Quote(path);
        // The finally block deletes the whole directory that holds this path, not just the file.
        string outputPath = CreateTempFilePath();
        try
        {
            string command = fast ? StringTable.Get(1874177262) : StringTable.Get(1874177166);
            // The command string is followed directly by the quoted input path, with no Separator
            // between them; only the paths are joined by Separator.
            ProcessStartInfo startInfo = CreateStartInfo(command + path + Separator + Quote(outputPath), executableName, StringTable.Get(1874177177));

            try
            {
                RunProcess(startInfo, timeout, memoryLimit, executableName);
            }
            catch (Exception exception)
            {
                // Any failure of the run is wrapped in a new exception that keeps the original as
                // its inner exception; the finally block still removes the temp directory.
                throw new Exception(StringTable.Get(1874177209), exception);
            }

            byte[] bytes = File.ReadAllBytes(outputPath);
            // An empty output file counts as failure even when the process finished without an
            // error.
            if (bytes.Length == 0)
                throw new Exception(StringTable.Get(1874177115));

            return bytes;
        }
        finally
        {
            // Errors while deleting are swallowed, so they cannot replace the returned bytes or an
            // exception already in flight.
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputPath), true);
            }
            catch
            {
            }
        }
    }

    public static ProcessHelper.DirectoryDeletingReader ExportFileToPath(string sourcePath, string targetPath, bool firstFlag, bool secondFlag, int timeout, double memoryLimit)
    {
        sourcePath = Quote(sourcePath);
        targetPath = Quote(targetPath);
        string outputPath = CreateTempFilePath();
        // Arguments follow a fixed order: source, temp output, target, then the two flags, each
        // joined by Separator.
        string arguments = StringTable.Get(1874177144) + sourcePath + Separator + Quote(outputPath) + Separator + targetPath
                           + Separator + Flag(firstFlag) + Separator + Flag(secondFlag);

        return RunToReader(arguments, outputPath, timeout, memoryLimit);
    }

    public static ProcessHelper.DirectoryDeletingReader ExportFileWithIndex(string path, bool flag, int timeout, double memoryLimit)
    {
        path = Quote(path);
        string outputPath = CreateTempFilePath();
        // The single flag comes last, after the input and temp output paths.
        string arguments = StringTable.Get(1874177127) + path + Separator + Quote(outputPath) + Separator + Flag(flag);

        return RunToReader(arguments, outputPath, timeout, memoryLimit);
    }

    public static ProcessHelper.DirectoryDeletingReader ExportDrawingWithSettings(string path, bool firstFlag, bool secondFlag, bool thirdFlag, double factor, int timeout, double memoryLimit)
    {
        path = Quote(path);
        string outputPath = CreateTempFilePath();
        // factor is written with the invariant culture, so its decimal separator is always a dot.
        string arguments = StringTable.Get(1874177051) + path + Separator + Quote(outputPath) + Separator + Flag(firstFlag)
                           + Separator + Flag(secondFlag) + Separator + Flag(thirdFlag) + Separator + factor.ToString(System.Globalization.CultureInfo.InvariantCulture);

        return RunToReader(arguments, outputPath, timeout, memoryLimit);
    }

    public static ProcessHelper.DirectoryDeletingReader ExportSheetWithSettings(string path, bool firstFlag, bool secondFlag, bool thirdFlag, double factor, int timeout, double memoryLimit)
    {
        path = Quote(path);
        string outputPath = CreateTempFilePath();
        // Same argument layout as ExportDrawingWithSettings: three flags and then the factor in
        // invariant culture; only the command string differs.
        string arguments = StringTable.Get(1874177037) + path + Separator + Quote(outputPath) + Separator + Flag(firstFlag)
                           + Separator + Flag(secondFlag) + Separator + Flag(thirdFlag) + Separator + factor.ToString(System.Globalization.CultureInfo.InvariantCulture);

        return RunToReader(arguments, outputPath, timeout, memoryLimit);
    }

    public static ProcessHelper.DirectoryDeletingReader ExportViewWithSettings(string path, bool firstFlag, bool secondFlag, bool thirdFlag, bool fourthFlag, int timeout, double memoryLimit)
    {
        path = Quote(path);
        string outputPath = CreateTempFilePath();
        // Four flags follow the two paths, with no factor.
        string arguments = StringTable.Get(1874177087) + path + Separator + Quote(outputPath) + Separator + Flag(firstFlag)
                           + Separator + Flag(secondFlag) + Separator + Flag(thirdFlag) + Separator + Flag(fourthFlag);

        return RunToReader(arguments, outputPath, timeout, memoryLimit);
    }

    public static ProcessHelper.DirectoryDeletingReader ExportFileSimple(string path, int timeout, double memoryLimit)
    {
        path = Quote(path);
        string outputPath = CreateTempFilePath();
        // Only the input path and the temp output path are passed.
        string arguments = StringTable.Get(1874177075) + path + Separator + Quote(outputPath);

        return RunToReader(arguments, outputPath, timeout, memoryLimit);
    }

    /// <summary>
    /// Unlike ExportBytesCore, this wraps no exception and neither reads the output nor checks it
    /// for emptiness.
    /// </summary>
    private static ProcessHelper.DirectoryDeletingReader RunToReader(string arguments, string outputPath, int timeout, double memoryLimit)
    {
        ProcessStartInfo startInfo = CreateStartInfo(arguments, executableName, StringTable.Get(1874177177));
        try
        {
            RunProcess(startInfo, timeout, memoryLimit, executableName);
        }
        catch (Exception exception)
        {
            // The temp directory is removed here only on failure; on success it must outlive this
            // method, because the returned reader is built on the output path inside it.
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputPath), true);
            }
            catch
            {
            }

            throw exception;
        }

        // The reader is given UTF-8 as the encoding for the output file.
        return new ProcessHelper.DirectoryDeletingReader(outputPath, Encoding.UTF8);
    }
}
