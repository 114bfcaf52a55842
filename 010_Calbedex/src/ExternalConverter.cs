/*
 * Runs the external tool at AppPat on an input file and collects what it writes to a fresh
 * temporary output path. Each public method builds one command line: a leading resource string
 * picks the operation, followed by the normalized input path, the normalized output path and any
 * options, with booleans written as 1 or 0 and one shared resource string between parts.
 * CreateStartInfo and RunProcess from the base class start and wait for the tool. RunAndReadBytes
 * reads the output back as bytes and removes its folder in every case. The Export methods wrap the
 * output path in a TextFileResult and delete the folder only when the run throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class ExternalConverter : ExternalToolBase
{

    /// <summary>
    /// The tool location, read once when the class is initialized and passed to both
    /// CreateStartInfo and RunProcess for every run.
    /// </summary>
    static string AppPat = ResourceStrings.Get(-833910524);

    /// <summary>
    /// Both byte wrappers pass the same fixed conversionTimeout of 1200 and chillDuration of 2e+10.
    /// They differ only in the binary flag, which chooses the leading command string.
    /// </summary>
    public static byte[] ConvertToBytesBinary(string filePath)
    {
        return RunAndReadBytes(filePath, true, 1200, 2e+10);
    }

    public static byte[] ConvertToBytesAscii(string filePath)
    {
        return RunAndReadBytes(filePath, false, 1200, 2e+10);
    }

    /// <summary>
    /// Returns the whole file the tool wrote at the temporary output path. A failure inside
    /// RunProcess is rethrown wrapped, with the original as its inner exception, and an empty
    /// output file also counts as a failure.
    /// </summary>
    public static byte[] RunAndReadBytes(string filePath, bool binary, int conversionTimeout, double chillDuration)
    {
        filePath = NormalizePath(filePath);

        string topDirectory = CreateTempOutputPath();

        try
        {
            ProcessStartInfo startInfo;
            // binary changes only the first resource string; both branches use the same output
            // path and the same third argument to CreateStartInfo.
            if (binary)
            {
                startInfo = CreateStartInfo(ResourceStrings.Get(-833910424) + filePath + ResourceStrings.Get(-833951040) + NormalizePath(topDirectory), AppPat, ResourceStrings.Get(-833910413));
            }
            else
            {
                startInfo = CreateStartInfo(ResourceStrings.Get(-833910456) + filePath + ResourceStrings.Get(-833951040) + NormalizePath(topDirectory), AppPat, ResourceStrings.Get(-833910413));
            }

            try
            {
                RunProcess(startInfo, conversionTimeout, chillDuration, AppPat);
            }
            catch (Exception ex)
            {
                throw new Exception("Execute to ifc failed.", ex);
            }

            // The output path is read as a single file, so the tool must write its result exactly
            // there; a missing file makes ReadAllBytes throw, and the cleanup below still runs.
            byte[] fileResult = File.ReadAllBytes(topDirectory);

            if (fileResult.Length == 0)
            {
                throw new Exception("No IFC file data was gained");
            }

            return fileResult;
        }
        finally
        {
            try
            {
                // Deletes the parent folder of the output path recursively, after success or
                // failure. Errors are swallowed so that cleanup cannot replace the returned bytes
                // or the exception already in flight.
                Directory.Delete(Path.GetDirectoryName(topDirectory), true);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Argument order after the leading string: input path, output path, the normalized argument,
    /// then firstOption and secondOption. For example, true and false append 1 and then 0.
    /// </summary>
    public static TextFileResult ExportWithOptions(string inputFilePath, string argument, bool firstOption, bool secondOption, int conversionTimeout, double chillDuration)
    {
        inputFilePath = NormalizePath(inputFilePath);
        // argument is normalized the same way as a path before it becomes the third value on the
        // command line.
        argument = NormalizePath(argument);
        string topDirectory = CreateTempOutputPath();

        ProcessStartInfo startInfo = CreateStartInfo(ResourceStrings.Get(-833910382) + inputFilePath + ResourceStrings.Get(-833951040) + NormalizePath(topDirectory) + ResourceStrings.Get(-833951040) + argument + ResourceStrings.Get(-833951040) + (firstOption ? 1 : 0).ToString() + ResourceStrings.Get(-833951040) + (secondOption ? 1 : 0).ToString(), AppPat, ResourceStrings.Get(-833910413));

        try
        {
            RunProcess(startInfo, conversionTimeout, chillDuration, AppPat);
        }
        catch (Exception ex)
        {
            // Only a failed run removes the output folder here; the exception is then passed on to
            // the caller.
            DeleteOutputFolder(topDirectory);
            throw ex;
        }

        // On success the folder is kept, and the returned TextFileResult gets the output path
        // together with UTF-8 as its encoding.
        return new TextFileResult(topDirectory, Encoding.UTF8);
    }

    /// <summary>
    /// Same flow as ExportWithOptions, but only a single 1 or 0 for flag follows the output path.
    /// </summary>
    public static TextFileResult ExportWithFlag(string inputFilePath, bool flag, int conversionTimeout, double chillDuration)
    {
        inputFilePath = NormalizePath(inputFilePath);
        string topDirectory = CreateTempOutputPath();

        string arguments = ResourceStrings.Get(-833910303) + inputFilePath + ResourceStrings.Get(-833951040) + NormalizePath(topDirectory) + ResourceStrings.Get(-833951040) + (flag ? 1 : 0).ToString();
        ProcessStartInfo startInfo = CreateStartInfo(arguments, AppPat, ResourceStrings.Get(-833910413));

        try
        {
            RunProcess(startInfo, conversionTimeout, chillDuration, AppPat);
        }
        catch (Exception ex)
        {
            DeleteOutputFolder(topDirectory);
            throw ex;
        }

        return new TextFileResult(topDirectory, Encoding.UTF8);
    }

    /// <summary>
    /// Three flags and then value follow the output path. For example, true, false, true and 2.5
    /// append 1, 0, 1 and 2.5 in that order.
    /// </summary>
    public static TextFileResult ExportDocumentScaled(string inputFilePath, bool firstOption, bool secondOption, bool thirdOption, double value, int conversionTimeout, double chillDuration)
    {
        inputFilePath = NormalizePath(inputFilePath);
        string topDirectory = CreateTempOutputPath();

        // value is formatted with the invariant culture, so the tool always sees a period as the
        // decimal separator.
        string arguments = ResourceStrings.Get(-833910275) + inputFilePath + ResourceStrings.Get(-833951040) + NormalizePath(topDirectory)
            + ResourceStrings.Get(-833951040) + (firstOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + (secondOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + (thirdOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        ProcessStartInfo startInfo = CreateStartInfo(arguments, AppPat, ResourceStrings.Get(-833910413));

        try
        {
            RunProcess(startInfo, conversionTimeout, chillDuration, AppPat);
        }
        catch (Exception ex)
        {
            DeleteOutputFolder(topDirectory);
            throw ex;
        }

        return new TextFileResult(topDirectory, Encoding.UTF8);
    }

    /// <summary>
    /// The argument layout matches ExportDocumentScaled; only the leading resource string differs
    /// between the two methods.
    /// </summary>
    public static TextFileResult ExportDocumentOffset(string inputFilePath, bool firstOption, bool secondOption, bool thirdOption, double value, int conversionTimeout, double chillDuration)
    {
        inputFilePath = NormalizePath(inputFilePath);
        string topDirectory = CreateTempOutputPath();

        string arguments = ResourceStrings.Get(-833910321) + inputFilePath + ResourceStrings.Get(-833951040) + NormalizePath(topDirectory)
            + ResourceStrings.Get(-833951040) + (firstOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + (secondOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + (thirdOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        ProcessStartInfo startInfo = CreateStartInfo(arguments, AppPat, ResourceStrings.Get(-833910413));

        try
        {
            RunProcess(startInfo, conversionTimeout, chillDuration, AppPat);
        }
        catch (Exception ex)
        {
            DeleteOutputFolder(topDirectory);
            throw ex;
        }

        return new TextFileResult(topDirectory, Encoding.UTF8);
    }

    /// <summary>
    /// Four 1 or 0 values follow the output path, in parameter order, and no numeric value is
    /// passed.
    /// </summary>
    public static TextFileResult ExportDocumentBoolFlag(string inputFilePath, bool firstOption, bool secondOption, bool thirdOption, bool fourthOption, int conversionTimeout, double chillDuration)
    {
        inputFilePath = NormalizePath(inputFilePath);
        string topDirectory = CreateTempOutputPath();

        string arguments = ResourceStrings.Get(-833910311) + inputFilePath + ResourceStrings.Get(-833951040) + NormalizePath(topDirectory)
            + ResourceStrings.Get(-833951040) + (firstOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + (secondOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + (thirdOption ? 1 : 0).ToString()
            + ResourceStrings.Get(-833951040) + (fourthOption ? 1 : 0).ToString();
        ProcessStartInfo startInfo = CreateStartInfo(arguments, AppPat, ResourceStrings.Get(-833910413));

        try
        {
            RunProcess(startInfo, conversionTimeout, chillDuration, AppPat);
        }
        catch (Exception ex)
        {
            DeleteOutputFolder(topDirectory);
            throw ex;
        }

        return new TextFileResult(topDirectory, Encoding.UTF8);
    }

    /// <summary>
    /// Passes only the input and output paths after the leading resource string, with no options.
    /// </summary>
    public static TextFileResult ExportWithTolerance(string inputFilePath, int conversionTimeout, double chillDuration)
    {
        inputFilePath = NormalizePath(inputFilePath);
        string topDirectory = CreateTempOutputPath();

        ProcessStartInfo startInfo = CreateStartInfo(ResourceStrings.Get(-833910315) + inputFilePath + ResourceStrings.Get(-833951040) + NormalizePath(topDirectory), AppPat, ResourceStrings.Get(-833910413));

        try
        {
            RunProcess(startInfo, conversionTimeout, chillDuration, AppPat);
        }
        catch (Exception ex)
        {
            DeleteOutputFolder(topDirectory);
            throw ex;
        }

        return new TextFileResult(topDirectory, Encoding.UTF8);
    }

    /// <summary>
    /// Same swallowed-error removal of the output path's parent folder as in RunAndReadBytes. The
    /// Export methods call it only when RunProcess throws.
    /// </summary>
    private static void DeleteOutputFolder(string topDirectory)
    {
        try
        {
            Directory.Delete(Path.GetDirectoryName(topDirectory), true);
        }
        catch
        {
        }
    }
}
