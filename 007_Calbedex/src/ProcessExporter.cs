/*
 * Runs an external export process on a file and collects what it writes to a temporary output
 * path. Every method follows the same sequence. It wraps the input path, gets a fresh temp path
 * from ProcessRunner.CreateTempFilePath, and builds one argument string with a command prefix, the
 * paths and the options joined by a shared separator. It then calls RunProcess with the caller's
 * writerSpeed and branchTimeoutMs. RunExportForBytes reads the output into memory and always
 * deletes the temp directory. The other methods delete it only on failure and otherwise hand the
 * path to a TempDirectoryReader.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class ProcessExporter : ProcessRunner
{
    /// <summary>
    /// Looked up once when the type is initialized and passed to both CreateStartInfo and
    /// RunProcess in every export.
    /// </summary>
    private static string _uploadItemSocketLogPosition = ResourceStringLoader.LookupString(1372478069);

    /// <summary>
    /// Byte export with the rebuildAudit command prefix, using fixed writer speed and timeout
    /// values.
    /// </summary>
    public static byte[] ExportBytes(string filePath)
    {

        return RunExportForBytes(filePath, true, 1200, 2e+10);
    }

    /// <summary>
    /// Same as ExportBytes, but with rebuildAudit off, so the other command prefix is used.
    /// </summary>
    public static byte[] ExportBytesDefault(string filePath)
    {

        return RunExportForBytes(
            filePath,
            false,
            1200,
            2e+10
        );
    }

    /// <summary>
    /// The path is wrapped here, so callers pass it unwrapped.
    /// </summary>
    public static byte[] RunExportForBytes(string filePath, bool rebuildAudit, int writerSpeed, double branchTimeoutMs)
    {
        filePath = ProcessRunner.WrapValue(filePath);

        // The output location is a fresh temp path. Its parent directory is what the finally block
        // removes.
        string outputFolderUri = ProcessRunner.CreateTempFilePath();

        try
        {
            ProcessStartInfo startInfo;
            // The flag only chooses the command prefix. The path, separator, output path and the
            // other CreateStartInfo arguments are the same in both branches.
            if (rebuildAudit)
            {
                startInfo = CreateStartInfo(ResourceStringLoader.LookupString(1372478057) + filePath + ResourceStringLoader.LookupString(1372535064)
                    + ProcessRunner.WrapValue(outputFolderUri), _uploadItemSocketLogPosition, ResourceStringLoader.LookupString(1372478044));
            }
            else
            {
                startInfo = CreateStartInfo(ResourceStringLoader.LookupString(1372478025) + filePath + ResourceStringLoader.LookupString(1372535064)
                    + ProcessRunner.WrapValue(outputFolderUri), _uploadItemSocketLogPosition, ResourceStringLoader.LookupString(1372478044));
            }

            try
            {
                RunProcess(startInfo, writerSpeed, branchTimeoutMs, _uploadItemSocketLogPosition);
            }
            catch (Exception e)
            {
                throw new Exception(ResourceStringLoader.LookupString(1372478012), e);
            }
            // The whole output is read into memory before the finally block deletes the directory,
            // so the returned array does not depend on the file.
            byte[] result = File.ReadAllBytes(outputFolderUri);

            // An output file that exists but is empty counts as a failed export.
            if (result.Length == 0)
                throw new Exception(ResourceStringLoader.LookupString(1372477982));

            return result;
        }
        finally
        {
            // Runs on success and on failure. The parent directory of the output path is removed
            // recursively, and any error from the delete is swallowed so it cannot replace the
            // result or the original exception.
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputFolderUri), true);
            }
            catch { }
        }
    }

    /// <summary>
    /// Both the input file and the project path are wrapped. The two flags are sent as 1 or 0 after
    /// them, in the order audit, then takeScreenshot.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ExportPackage(string filePath, string projectPath, bool audit, bool takeScreenshot, int writerSpeed, double branchTimeoutMs)
    {
        filePath = ProcessRunner.WrapValue(filePath);
        projectPath = ProcessRunner.WrapValue(projectPath);

        string outputFolderUri = ProcessRunner.CreateTempFilePath();

        // Argument order: prefix plus file, output path, project path, audit flag, screenshot
        // flag. Each is joined by the same separator string, so for example audit=true and
        // takeScreenshot=false end in separator 1 separator 0.
        var startInfo = CreateStartInfo(
            ResourceStringLoader.LookupString(1372478947) + filePath + ResourceStringLoader.LookupString(1372535064)
            + ProcessRunner.WrapValue(outputFolderUri) + ResourceStringLoader.LookupString(1372535064)
            + projectPath + ResourceStringLoader.LookupString(1372535064)
            + (audit ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
            + (takeScreenshot ? 1 : 0).ToString()
            , _uploadItemSocketLogPosition, ResourceStringLoader.LookupString(1372478044));

        try
        {
            RunProcess(startInfo, writerSpeed, branchTimeoutMs, _uploadItemSocketLogPosition);
        }
        catch (Exception e)
        {
            // On failure the temp directory is removed before the exception is rethrown. On
            // success it is left in place for the returned reader.
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputFolderUri), true);
            }
            catch { }

            throw e;
        }

        // The reader receives the output path with UTF-8 encoding, and the directory is not
        // deleted here.
        return new ProcessRunner.TempDirectoryReader(outputFolderUri,
                System.Text.Encoding.UTF8
            );
    }

    /// <summary>
    /// Sends the file, the output path and updateInfo as 1 or 0, with the same run, cleanup and
    /// reader handling as ExportPackage.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ExportSimple(string filePath, bool updateInfo, int writerSpeed, double branchTimeoutMs)
    {
        filePath = ProcessRunner.WrapValue(filePath);

        string outputFolderUri = ProcessRunner.CreateTempFilePath();

        var startInfo =
            CreateStartInfo(
                ResourceStringLoader.LookupString(1372478930) + filePath + ResourceStringLoader.LookupString(1372535064)
                + ProcessRunner.WrapValue(outputFolderUri) + ResourceStringLoader.LookupString(1372535064)
                + (updateInfo ? 1 : 0).ToString()
                , _uploadItemSocketLogPosition, ResourceStringLoader.LookupString(1372478044));

        try
        {
            RunProcess(startInfo, writerSpeed, branchTimeoutMs, _uploadItemSocketLogPosition);
        }
        catch (Exception e)
        {
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputFolderUri), true);
            }
            catch { }

            throw e;
        }

        return new ProcessRunner.TempDirectoryReader(outputFolderUri,
                System.Text.Encoding.UTF8
            );
    }

    /// <summary>
    /// Three flags come before the number. value is formatted with the invariant culture, so its
    /// decimal separator does not depend on the machine's settings.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ExportWithMetadata(string filePath, bool option1, bool option2, bool option3, double value, int writerSpeed, double branchTimeoutMs)
    {
        filePath = ProcessRunner.WrapValue(filePath);

        string outputFolderUri = ProcessRunner.CreateTempFilePath();

        var startInfo =
            CreateStartInfo(
                ResourceStringLoader.LookupString(1372478942) + filePath + ResourceStringLoader.LookupString(1372535064)
                + ProcessRunner.WrapValue(outputFolderUri) + ResourceStringLoader.LookupString(1372535064)
                + (option1 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + (option2 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + (option3 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + value.ToString(System.Globalization.CultureInfo.InvariantCulture)
                , _uploadItemSocketLogPosition, ResourceStringLoader.LookupString(1372478044));

        try
        {
            RunProcess(startInfo, writerSpeed, branchTimeoutMs, _uploadItemSocketLogPosition);
        }
        catch (Exception e)
        {
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputFolderUri), true);
            }
            catch { }

            throw e;
        }

        return new ProcessRunner.TempDirectoryReader(outputFolderUri,
                System.Text.Encoding.UTF8
            );
    }

    /// <summary>
    /// Identical to ExportWithMetadata in arguments, order and cleanup. Only the command prefix
    /// differs.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ExportWithMetadataAlt(string filePath, bool option1, bool option2, bool option3, double value, int writerSpeed, double branchTimeoutMs)
    {
        filePath = ProcessRunner.WrapValue(filePath);

        string outputFolderUri = ProcessRunner.CreateTempFilePath();

        var startInfo =
            CreateStartInfo(
                ResourceStringLoader.LookupString(1372478920) + filePath + ResourceStringLoader.LookupString(1372535064)
                + ProcessRunner.WrapValue(outputFolderUri) + ResourceStringLoader.LookupString(1372535064)
                + (option1 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + (option2 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + (option3 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + value.ToString(System.Globalization.CultureInfo.InvariantCulture)
                , _uploadItemSocketLogPosition, ResourceStringLoader.LookupString(1372478044));

        try
        {
            RunProcess(startInfo, writerSpeed, branchTimeoutMs, _uploadItemSocketLogPosition);
        }
        catch (Exception e)
        {
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputFolderUri), true);
            }
            catch { }

            throw e;
        }

        return new ProcessRunner.TempDirectoryReader(outputFolderUri,
                System.Text.Encoding.UTF8
            );
    }

    /// <summary>
    /// The four flags follow the output path in order option1 to option4, each as 1 or 0. For
    /// example, true, false, false, true gives 1, 0, 0, 1 joined by the separator.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ExportWithFlags(string filePath, bool option1, bool option2, bool option3, bool option4, int writerSpeed, double branchTimeoutMs)
    {
        filePath = ProcessRunner.WrapValue(filePath);

        string outputFolderUri = ProcessRunner.CreateTempFilePath();

        var startInfo =
            CreateStartInfo(
                ResourceStringLoader.LookupString(1372478906) + filePath + ResourceStringLoader.LookupString(1372535064)
                + ProcessRunner.WrapValue(outputFolderUri) + ResourceStringLoader.LookupString(1372535064)
                + (option1 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + (option2 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + (option3 ? 1 : 0).ToString() + ResourceStringLoader.LookupString(1372535064)
                + (option4 ? 1 : 0).ToString()
                , _uploadItemSocketLogPosition, ResourceStringLoader.LookupString(1372478044));

        try
        {
            RunProcess(startInfo, writerSpeed, branchTimeoutMs, _uploadItemSocketLogPosition);
        }
        catch (Exception e)
        {
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputFolderUri), true);
            }
            catch { }

            throw e;
        }

        return new ProcessRunner.TempDirectoryReader(outputFolderUri,
                System.Text.Encoding.UTF8
            );
    }

    /// <summary>
    /// Sends only the wrapped file and output path, with no options after them.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ExportBasic(string filePath, int writerSpeed, double branchTimeoutMs)
    {
        filePath = ProcessRunner.WrapValue(filePath);

        string outputFolderUri = ProcessRunner.CreateTempFilePath();

        var startInfo =
            CreateStartInfo(
                ResourceStringLoader.LookupString(1372478886) + filePath + ResourceStringLoader.LookupString(1372535064)
                + ProcessRunner.WrapValue(outputFolderUri)
                , _uploadItemSocketLogPosition, ResourceStringLoader.LookupString(1372478044));

        try
        {
            RunProcess(startInfo, writerSpeed, branchTimeoutMs, _uploadItemSocketLogPosition);
        }
        catch (Exception e)
        {
            try
            {
                Directory.Delete(Path.GetDirectoryName(outputFolderUri), true);
            }
            catch { }

            throw e;
        }

        return new ProcessRunner.TempDirectoryReader(outputFolderUri,
                System.Text.Encoding.UTF8
            );
    }
}
