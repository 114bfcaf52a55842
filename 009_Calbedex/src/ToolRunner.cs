/*
 * Drives an external command-line tool through ProcessHelper. Each public method builds one
 * argument string from StringTable prefixes and separators, quoted paths and numeric values, then
 * runs the tool under a timeout and a memory limit, and finally checks or reads the file the tool
 * wrote. ThrowOnErrorFile turns a keyword on the first line of a result file into
 * NotSupportedException or ConversionException. ParseReport reads report files line by line into a
 * Document2 with Layer entries and nested XElements. The shape-export paths go the other way:
 * WriteSheets writes drawing sheets, images and embedded files into a temporary directory for the
 * tool to read, and that directory is removed afterwards, by ConversionProcess in the asynchronous
 * case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

internal sealed partial class ToolRunner : ProcessHelper
{
    /// <summary>
    /// Working directory used whenever a caller passes no workingDirectory. RunAndParse and
    /// RunAndParseFile pass it to RunProcess even when they start the process in another directory,
    /// and ConversionProcess passes it to ThrowOnExitCode.
    /// </summary>
    public static readonly string DefaultWorkingDir = StringTable.Get(1874134167);
    /// <summary>
    /// Runs the tool with the input path, a fresh result path and three flags, then hands back a
    /// reader over the result file. Unlike most methods here, it does not call ThrowOnErrorFile, so
    /// the caller sees the raw result text.
    /// </summary>
    public static ProcessHelper.DirectoryDeletingReader ExecuteWithFlags(string inputPath, out string resultPath, bool firstFlag, bool secondFlag, bool thirdFlag, int timeoutMs, double memoryLimit)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        // Each bool goes onto the command line as "1" or "0".
        int first = (firstFlag ? 1 : 0);
        int second = (secondFlag ? 1 : 0);
        int third = (thirdFlag ? 1 : 0);
        // The out parameter is assigned before the run, so the caller's variable already holds the
        // path if the process then throws.
        resultPath = ProcessHelper.CreateTempFilePath();
        System.Diagnostics.ProcessStartInfo startInfo = ProcessHelper.CreateStartInfo(StringTable.Get(1874134147) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath) + StringTable.Get(1874120500) + first.ToString() + StringTable.Get(1874120500) + second.ToString() + StringTable.Get(1874120500) + third.ToString(), DefaultWorkingDir, StringTable.Get(1874177177));
        try
        {
            ProcessHelper.RunProcess(startInfo, timeoutMs, memoryLimit, DefaultWorkingDir);
        }
        catch (Exception ex)
        {
            try
            {
                // On failure, the whole directory that contains resultPath is deleted recursively,
                // not just the file. Deletion errors are swallowed so that the process error is
                // the one that reaches the caller.
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(resultPath), true);
            }
            catch
            {
            }
            throw ex;
        }

        // The result is read with Encoding.Default, the same encoding the report parsers use
        // below.
        return new ProcessHelper.DirectoryDeletingReader(resultPath, Encoding.Default);
    }
    /// <summary>
    /// Same flow as ExecuteWithFlags, but the arguments are input, result path, the mode number,
    /// and then two 0/1 flags.
    /// </summary>
    public static ProcessHelper.DirectoryDeletingReader ExecuteWithMode(string inputPath, out string resultPath, int mode, bool firstFlag, bool secondFlag, int timeoutMs, double memoryLimit)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        int first = (firstFlag ? 1 : 0);
        int second = (secondFlag ? 1 : 0);
        resultPath = ProcessHelper.CreateTempFilePath();
        System.Diagnostics.ProcessStartInfo startInfo = ProcessHelper.CreateStartInfo(StringTable.Get(1874134201) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath) + StringTable.Get(1874120500) + mode.ToString() + StringTable.Get(1874120500) + first.ToString() + StringTable.Get(1874120500) + second.ToString(), DefaultWorkingDir, StringTable.Get(1874177177));
        try
        {
            ProcessHelper.RunProcess(startInfo, timeoutMs, memoryLimit, DefaultWorkingDir);
        }
        catch (Exception ex)
        {
            try
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(resultPath), true);
            }
            catch
            {
            }
            throw ex;
        }

        return new ProcessHelper.DirectoryDeletingReader(resultPath, Encoding.Default);
    }
    /// <summary>
    /// Wraps and joins a free list of arguments, runs the tool with them followed by the quoted
    /// result path, and then checks the result file's first line.
    /// </summary>
    public static void RunWithArgList(List<string> arguments, string resultPath, int timeoutMs, double memoryLimit)
    {
        for (int i = 0; i < arguments.Count; i++)
        {
            // An argument is wrapped only when its first and last characters are both something
            // other than '"'. So "\"a" or "a\"" stays as it is. An empty string throws
            // IndexOutOfRangeException at index 0. The caller's list is changed in place.
            if (arguments[i][0] != '"' && arguments[i][arguments[i].Length - 1] != '"')
            {
                arguments[i] = StringTable.Get(1874170305) + arguments[i] + StringTable.Get(1874170305);
            }
        }

        // This is the same separator that JoinGroups places between page groups.
        string joined = string.Join(StringTable.Get(1874170715), arguments);
        ProcessHelper.RunProcess(ProcessHelper.CreateStartInfo(StringTable.Get(1874134191) + joined + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath), DefaultWorkingDir, StringTable.Get(1874177177)), timeoutMs, memoryLimit, DefaultWorkingDir);
        ThrowOnErrorFile(resultPath);
    }
    /// <summary>
    /// Passes two quoted paths, the quoted result path, the mode, the flag as 0/1 and the
    /// page-group text. A null workingDirectory falls back to DefaultWorkingDir for both the start
    /// info and RunProcess.
    /// </summary>
    public static void RunWithPath(string inputPath, string sourcePath, string resultPath, int mode, bool flag, List<List<int>> pageGroups, int timeoutMs, double memoryLimit, string workingDirectory)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        sourcePath = ProcessHelper.Quote(sourcePath);
        // The group text is appended unquoted. When pageGroups is null it is empty, and the
        // command then ends with a bare separator after the flag.
        string groups = JoinGroups(pageGroups);
        ProcessHelper.RunProcess(ProcessHelper.CreateStartInfo(StringTable.Get(1874134176) + inputPath + StringTable.Get(1874120500) + sourcePath + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath) + StringTable.Get(1874120500) + mode.ToString() + StringTable.Get(1874120500) + (flag ? 1 : 0).ToString() + StringTable.Get(1874120500) + groups, workingDirectory ?? DefaultWorkingDir, StringTable.Get(1874177177)), timeoutMs, memoryLimit, workingDirectory ?? DefaultWorkingDir);
        ThrowOnErrorFile(resultPath);
    }
    /// <summary>
    /// Quotes inputPath here because RunExportedAsync concatenates its inputPath without quoting.
    /// The drawing file is loaded into sheets before the export starts.
    /// </summary>
    public static Task RunShapesAsync(string inputPath, string drawingPath, string resultPath, int mode, bool flag, bool forceOpaque, List<List<int>> pageGroups, int timeoutMs, double memoryLimit, string workingDirectory)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        List<DrawingIo.DrawingSheet> sheets = DrawingIo.ReadDrawing(drawingPath, true, true, true, (Dictionary<string, string[]>)null);
        return RunExportedAsync(inputPath, sheets, resultPath, mode, flag, forceOpaque, pageGroups, timeoutMs, memoryLimit, workingDirectory);
    }
    /// <summary>
    /// Synchronous export: writes the sheets into a new temporary directory, runs the tool on it,
    /// checks the result file, and removes the directory on every exit path.
    /// </summary>
    public static void RunExportedShapes(string inputPath, List<DrawingIo.DrawingSheet> sheets, string resultPath, int mode, bool flag, bool forceOpaque, List<List<int>> pageGroups, int timeoutMs, double memoryLimit, string workingDirectory)
    {
        string arguments = null;
        // The directory is created before the try block so that the finally block can always find
        // it.
        string directory = ProcessHelper.CreateTempDirectory();
        try
        {
            // The sheet files must exist before the process starts, because the tool receives the
            // directory path as an argument.
            WriteSheets(sheets, directory, forceOpaque);
            string groups = JoinGroups(pageGroups);
            // Here inputPath is quoted inside the method, whereas the async variant expects it
            // already quoted.
            arguments = StringTable.Get(1874134098) + ProcessHelper.Quote(inputPath) + StringTable.Get(1874120500) + ProcessHelper.Quote(directory) + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath) + StringTable.Get(1874120500) + mode.ToString() + StringTable.Get(1874120500) + (flag ? 1 : 0).ToString() + StringTable.Get(1874120500) + groups;
            ProcessHelper.RunProcess(ProcessHelper.CreateStartInfo(arguments, workingDirectory ?? DefaultWorkingDir, StringTable.Get(1874177177)), timeoutMs, memoryLimit, workingDirectory ?? DefaultWorkingDir);
            ThrowOnErrorFile(resultPath);
        }
        finally
        {
            try
            {
                // The existence check and the empty catch keep cleanup from hiding an exception
                // thrown by the run or by ThrowOnErrorFile.
                if (System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.Delete(directory, true);
                }
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Asynchronous export. After the sheets are written, ownership of the temporary directory
    /// passes to ConversionProcess, which deletes it once the process has exited. The returned Task
    /// faults on any tool, exit-code or result-file error.
    /// </summary>
    public static Task RunExportedAsync(string inputPath, List<DrawingIo.DrawingSheet> sheets, string resultPath, int mode, bool flag, bool forceOpaque, List<List<int>> pageGroups, int timeoutMs, double memoryLimit, string workingDirectory)
    {
        string arguments = null;
        string directory = ProcessHelper.CreateTempDirectory();
        try
        {
            WriteSheets(sheets, directory, forceOpaque);
            string groups = JoinGroups(pageGroups);
            // inputPath is used exactly as given, so callers must pass it already quoted, as
            // RunShapesAsync does.
            arguments = StringTable.Get(1874134098) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(directory) + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath) + StringTable.Get(1874120500) + mode.ToString() + StringTable.Get(1874120500) + (flag ? 1 : 0).ToString() + StringTable.Get(1874120500) + groups;
            System.Diagnostics.ProcessStartInfo startInfo = ProcessHelper.CreateStartInfo(arguments, workingDirectory ?? DefaultWorkingDir, StringTable.Get(1874177177));
            ConversionProcess process = new ConversionProcess(directory, resultPath, startInfo);
            // ExecuteAsync is not awaited. It reports every error through the completion source,
            // and WaitForResult returns that completion's Task to the caller.
            process.ExecuteAsync(timeoutMs, memoryLimit);
            return process.WaitForResult();
        }
        catch (Exception ex)
        {
            // This catch covers only failures before the handoff, such as writing sheets or
            // building the start info. The directory is removed only in that case, and the error
            // is rethrown.
            try
            {
                if (System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.Delete(directory, true);
                }
            }
            catch
            {
            }
            throw ex;
        }
    }
    /// <summary>
    /// Runs the tool with the quoted input and result paths and a mode number, then raises any
    /// error recorded on the result file's first line.
    /// </summary>
    public static void RunWithInput(string inputPath, string resultPath, int mode, int timeoutMs, double memoryLimit, string workingDirectory)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        ProcessHelper.RunProcess(ProcessHelper.CreateStartInfo(StringTable.Get(1874134081) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath) + StringTable.Get(1874120500) + mode.ToString(), workingDirectory ?? DefaultWorkingDir, StringTable.Get(1874177177)), timeoutMs, memoryLimit, workingDirectory ?? DefaultWorkingDir);
        ThrowOnErrorFile(resultPath);
    }
    /// <summary>
    /// Takes a temp path from Cultures.GetTempFilePath. When ProcessHelper.TempDirectory is set,
    /// only the file name is kept and moved into that directory.
    /// </summary>
    private static string GetOutputPath(string fileName)
    {
        string path = Cultures.GetTempFilePath(fileName);
        if (ProcessHelper.TempDirectory != null)
        {
            path = System.IO.Path.Combine(ProcessHelper.TempDirectory, System.IO.Path.GetFileName(path));
        }

        return path;
    }
    /// <summary>
    /// Runs the tool so that it writes a text report, parses the report into a Document2, and
    /// always tries to delete the report afterwards.
    /// </summary>
    public static Document2 RunAndParse(string inputPath, bool firstFlag, int timeoutMs, double memoryLimit, string workingDirectory, bool secondFlag)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        int first = (firstFlag ? 1 : 0);
        int second = (secondFlag ? 1 : 0);
        string reportPath = GetOutputPath(StringTable.Get(1874173360));
        // The two branches differ only in the working directory. An empty string counts as missing
        // here, while RunWithPath treats only null as missing.
        System.Diagnostics.ProcessStartInfo startInfo = string.IsNullOrEmpty(workingDirectory) ? ProcessHelper.CreateStartInfo(StringTable.Get(1874134129) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(reportPath) + StringTable.Get(1874120500) + first.ToString() + StringTable.Get(1874120500) + second.ToString(), DefaultWorkingDir, StringTable.Get(1874177177)) : ProcessHelper.CreateStartInfo(StringTable.Get(1874134129) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(reportPath) + StringTable.Get(1874120500) + first.ToString() + StringTable.Get(1874120500) + second.ToString(), workingDirectory, StringTable.Get(1874177177));
        try
        {
            ProcessHelper.RunProcess(startInfo, timeoutMs, memoryLimit, DefaultWorkingDir);
            // ParseReport catches its own parse errors and marks Success false. A missing or
            // unreadable report file still makes ReadAllText throw out of this method.
            return ParseReport(new System.IO.StringReader(System.IO.File.ReadAllText(reportPath, Encoding.Default)));
        }
        finally
        {
            try
            {
                // The delete runs after both success and failure, and its errors are ignored, so
                // cleanup problems never replace the result or the original exception.
                System.IO.File.Delete(reportPath);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Same as RunAndParse, with a different command prefix and no flag arguments.
    /// </summary>
    public static Document2 RunAndParseFile(string inputPath, int timeoutMs, double memoryLimit, string workingDirectory)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        string reportPath = GetOutputPath(StringTable.Get(1874173360));
        System.Diagnostics.ProcessStartInfo startInfo = string.IsNullOrEmpty(workingDirectory) ? ProcessHelper.CreateStartInfo(StringTable.Get(1874134119) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(reportPath), DefaultWorkingDir, StringTable.Get(1874177177)) : ProcessHelper.CreateStartInfo(StringTable.Get(1874134119) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(reportPath), workingDirectory, StringTable.Get(1874177177));
        try
        {
            ProcessHelper.RunProcess(startInfo, timeoutMs, memoryLimit, DefaultWorkingDir);
            return ParseReport(new System.IO.StringReader(System.IO.File.ReadAllText(reportPath, Encoding.Default)));
        }
        finally
        {
            try
            {
                System.IO.File.Delete(reportPath);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Asks the tool to write a status file next to the input, then returns whether that file's
    /// first line equals one fixed string, compared ordinally.
    /// </summary>
    public static bool RunAndCheckSuccess(string inputPath, int mode, int timeoutMs, double memoryLimit)
    {
        // The directory name and the suffix are concatenated directly, not combined with
        // Path.Combine. This is done before inputPath is replaced by its quoted form.
        string statusPath = System.IO.Path.GetDirectoryName(inputPath) + StringTable.Get(1874134045);
        inputPath = ProcessHelper.Quote(inputPath);
        ProcessHelper.RunProcess(ProcessHelper.CreateStartInfo(StringTable.Get(1874134022) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(statusPath) + StringTable.Get(1874120500) + mode.ToString(), DefaultWorkingDir, StringTable.Get(1874177177)), timeoutMs, memoryLimit, DefaultWorkingDir);
        // An empty status file yields an empty array from ReadAllLines, and indexing [0] throws
        // IndexOutOfRangeException. The status file is left in place.
        return System.IO.File.ReadAllLines(statusPath)[0].Equals(StringTable.Get(1874084253));
    }
    /// <summary>
    /// Passes the width, height, mode and flag after the two paths. It returns the same resultPath
    /// it was given and does not check the file's contents.
    /// </summary>
    public static string RunWithResultPath(string inputPath, string resultPath, int width, int height, int mode, bool flag, int timeoutMs, double memoryLimit)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        int flagValue = (flag ? 1 : 0);
        ProcessHelper.RunProcess(ProcessHelper.CreateStartInfo(StringTable.Get(1874134076) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath) + StringTable.Get(1874120500) + width.ToString() + StringTable.Get(1874120500) + height.ToString() + StringTable.Get(1874120500) + mode.ToString() + StringTable.Get(1874120500) + flagValue.ToString(), DefaultWorkingDir, StringTable.Get(1874177177)), timeoutMs, memoryLimit, DefaultWorkingDir);
        return resultPath;
    }
    /// <summary>
    /// Starts the tool and returns at once, without waiting, without a timeout and without a memory
    /// limit. The caller owns the returned process. The scale is formatted with InvariantCulture,
    /// so 1.5 is always written as "1.5" whatever the machine culture.
    /// </summary>
    public static System.Diagnostics.Process StartProcess(string inputPath, int page, float scale, int mode, bool flag, string resultPath)
    {
        inputPath = ProcessHelper.Quote(inputPath);
        int flagValue = (flag ? 1 : 0);
        return ProcessHelper.StartProcess(ProcessHelper.CreateStartInfo(StringTable.Get(1874134066) + inputPath + StringTable.Get(1874120500) + ProcessHelper.Quote(resultPath) + StringTable.Get(1874120500) + page.ToString() + StringTable.Get(1874120500) + scale.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874120500) + mode.ToString() + StringTable.Get(1874120500) + flagValue.ToString(), DefaultWorkingDir, StringTable.Get(1874177177)));
    }
    /// <summary>
    /// Reads only the first line of the result file, split on spaces and commas. One keyword raises
    /// NotSupportedException and another raises ConversionException. Any other keyword returns normally.
    /// An empty first line throws on array[0].
    /// </summary>
    public static void ThrowOnErrorFile(string path)
    {
        string text;
        // An empty file makes ReadLine return null, so the Split below throws
        // NullReferenceException.
        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(path))
        {
            text = streamReader.ReadLine();
        }

        string[] array = text.Split(new char[]
        {
            ' ',
            ','
        }, StringSplitOptions.RemoveEmptyEntries);
        if (array[0] == StringTable.Get(1874175808))
        {
            // The message starts one character after the first occurrence of a marker string. If
            // the marker is absent, IndexOf returns -1, num becomes 0, and the whole line becomes
            // the message.
            int num = text.IndexOf(StringTable.Get(1874077284)) + 1;
            string text2 = text.Substring(num);
            if (text2.Contains(StringTable.Get(1874134056)))
            {
                // A fixed suffix is appended when the message contains a certain text.
                text2 += StringTable.Get(1874133963);
            }

            throw new NotSupportedException(text2);
        }

        if (array[0] == StringTable.Get(1874133907))
        {
            int num2 = text.IndexOf(StringTable.Get(1874077284)) + 1;
            // The same marker-based extraction is used for ConversionException.
            throw new XmlDataSerializer.ConversionException(text.Substring(num2));
        }
    }
    /// <summary>
    /// Walks the report line by line and dispatches on the first token of each line. Keywords write
    /// to the current layer or to document-level fields. An error keyword ends the parse early, and
    /// any exception ends it with Success false and whatever was parsed so far.
    /// </summary>
    private static Document2 ParseReport(System.IO.StringReader reader)
    {
        Document2 result = new Document2();
        // The current layer. This first one is added to Layers only when a format keyword with
        // value 1 appears; otherwise its settings are dropped once a new-layer keyword replaces
        // it.
        Layer layer = new Layer();
        result.Success = true;
        result.Filled = false;
        try
        {
            string text;
            while ((text = reader.ReadLine()) != null)
            {
                // The split happens before the empty check, so a line made only of spaces or
                // commas gives an empty array. Then array[0] throws, and the catch below ends the
                // parse.
                string[] array = text.Split(new char[]
                {
                    ' ',
                    ','
                }, StringSplitOptions.RemoveEmptyEntries);
                if (text == string.Empty)
                {
                    continue;
                }

                // Keywords are compared with ordinal, case-sensitive string equality, and only the
                // first matching branch runs.
                string keyword = array[0];
                if (keyword == StringTable.Get(1874133874))
                {
                    // The new layer is added to Layers immediately and becomes the target of all
                    // later layer keywords.
                    Layer newLayer = new Layer();
                    result.Layers.Add(newLayer);
                    layer = newLayer;
                }
                else if (keyword == StringTable.Get(1874175808))
                {
                    result.Success = false;
                    // The title is the text between the first and second ':'. A line with no colon
                    // throws here, the catch marks failure, and Filled stays false.
                    result.Title = text.Split(new char[]
                    {
                        ':'
                    })[1];
                    if (result.Title.Contains(StringTable.Get(1874133759)))
                    {
                        result.Filled = true;
                    }

                    // Parsing stops here, so anything after the error line is never read.
                    return result;
                }
                else if (keyword == StringTable.Get(1874133948))
                {
                    // When this keyword appears twice with value 1, the same initial layer object
                    // is added twice.
                    result.Format = int.Parse(array[1]);
                    if (result.Format == 1)
                    {
                        result.Layers.Add(layer);
                    }
                }
                else if (keyword == StringTable.Get(1874133932))
                {
                    result.Creator = text.Split(new char[]
                    {
                        ':'
                    })[1];
                }
                else if (keyword == StringTable.Get(1874133854))
                {
                    // The box is grown from both corner points, parsed with InvariantCulture so
                    // that '.' is always the decimal separator.
                    BoundingBox region = new BoundingBox();
                    region.Expand(new Vector2(double.Parse(array[1], CultureInfo.InvariantCulture), double.Parse(array[2], CultureInfo.InvariantCulture)));
                    region.Expand(new Vector2(double.Parse(array[3], CultureInfo.InvariantCulture), double.Parse(array[4], CultureInfo.InvariantCulture)));
                    layer.Region = region;
                }
                else if (keyword == StringTable.Get(1874133840))
                {
                    result.Subject = text.Split(new char[]
                    {
                        ':'
                    })[1];
                }
                else if (keyword == StringTable.Get(1874133825))
                {
                    BoundingBox clip = new BoundingBox();
                    clip.Expand(new Vector2(double.Parse(array[1], CultureInfo.InvariantCulture), double.Parse(array[2], CultureInfo.InvariantCulture)));
                    clip.Expand(new Vector2(double.Parse(array[3], CultureInfo.InvariantCulture), double.Parse(array[4], CultureInfo.InvariantCulture)));
                    layer.Clip = clip;
                }
                else if (keyword == StringTable.Get(1874133863))
                {
                    // This keyword and the label keyword are the two that hide the layer.
                    layer.Visible = false;
                }
                else if (keyword == StringTable.Get(1874133781))
                {
                    // Fills in missing boxes. With both present, nothing changes. With only one
                    // present, the other becomes a copy of it. With neither present, both come
                    // from the values on this line.
                    if (layer.Clip != null && layer.Region != null)
                    {
                        continue;
                    }

                    if (layer.Clip == null && layer.Region != null)
                    {
                        layer.Clip = layer.Region.Copy();
                        continue;
                    }

                    if (layer.Region == null && layer.Clip != null)
                    {
                        layer.Region = layer.Clip.Copy();
                        continue;
                    }

                    // Builds a box from the origin to the given point: "k 612 792" gives
                    // (0,0)-(612,792). Region and Clip each get their own Copy, so a later change
                    // to one does not affect the other.
                    BoundingBox bounds = new BoundingBox();
                    bounds.Expand(Vector2.Zero());
                    bounds.Expand(new Vector2(double.Parse(array[1], CultureInfo.InvariantCulture), double.Parse(array[2], CultureInfo.InvariantCulture)));
                    layer.Region = bounds.Copy();
                    layer.Clip = bounds.Copy();
                }
                else if (keyword == StringTable.Get(1874133803))
                {
                    layer.Visible = true;
                }
                else if (keyword == StringTable.Get(1874133717))
                {
                    // ReadXmlElement consumes the following lines from the same reader, so parsing
                    // resumes after the element's closing line.
                    layer.Xml = ReadXmlElement(StringTable.Get(1874133717), reader);
                }
                else if (keyword == StringTable.Get(1874133763))
                {
                    layer.Visible = false;
                    // Setting a label also hides the layer.
                    layer.Label = text.Split(new char[]
                    {
                        ':'
                    })[1];
                }
                else if (keyword == StringTable.Get(1874175708))
                {
                    // Both boxes are shifted by the page values times 39.37 times 72. Values 1 and
                    // 2 give an offset of (2834.64, 5669.28). Min and Max move together, so the
                    // sizes are unchanged. Clip and Region must already be set, or a
                    // NullReferenceException ends the parse with Success false.
                    layer.PageSize = Tuple.Create<int, int>(int.Parse(array[1]), int.Parse(array[2]));
                    double num = 39.37 * layer.PageSize.Item1 * 72.0;
                    double num2 = 39.37 * layer.PageSize.Item2 * 72.0;
                    layer.Clip.Max += new Vector2(num, num2);
                    layer.Clip.Min += new Vector2(num, num2);
                    layer.Region.Max += new Vector2(num, num2);
                    layer.Region.Min += new Vector2(num, num2);
                }
            }
        }
        catch
        {
            // Fields and layers parsed before the failing line stay in the returned result.
            result.Success = false;
        }

        return result;
    }
    /// <summary>
    /// Builds an XElement from the lines that follow, up to the closing line for this element's
    /// name. Nested elements are read recursively, and every other line becomes an attribute.
    /// </summary>
    private static XElement ReadXmlElement(string name, System.IO.StringReader reader)
    {
        XElement element = new XElement(name);
        string text;
        // The loop ends only on a line exactly equal to the marker followed by the name. If the
        // reader runs out first, text is null and Split throws, and ParseReport's catch receives
        // that exception.
        while ((text = reader.ReadLine()) != StringTable.Get(1874120385) + name)
        {
            string[] array = text.Split(new char[]
            {
                ' ',
                ','
            }, StringSplitOptions.RemoveEmptyEntries);
            if (!(text == string.Empty))
            {
                if (array[0] == StringTable.Get(1874133744))
                {
                    // The second token names the child, and the recursion reads up to that child's
                    // own closing line before this loop continues.
                    XElement content = ReadXmlElement(array[1], reader);
                    element.Add(content);
                }
                else
                {
                    // The attribute value is the remaining tokens rejoined with one separator, so
                    // the original commas or repeated spaces are not kept. A name with no tokens
                    // after it gets an empty value. A repeated name on the same element makes
                    // XElement.Add throw InvalidOperationException.
                    XAttribute content2 = new XAttribute(array[0], string.Join(StringTable.Get(1874120500), array.Skip(1).ToArray<string>()));
                    element.Add(content2);
                }
            }
        }

        return element;
    }
    /// <summary>
    /// Returns an empty string for null. Otherwise the numbers inside each group are joined by one
    /// separator and the groups by another, with nothing after the last group: [[1,2],[5]] gives
    /// "1", s, "2", g, "5".
    /// </summary>
    private static string JoinGroups(List<List<int>> groups)
    {
        string text = string.Empty;
        if (groups != null)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                string separator = StringTable.Get(1874082313);
                List<int> list = groups[i];
                string str = string.Join(separator, list.Select((int e) => e.ToString()).ToArray<string>());
                text += str;
                if (i != groups.Count - 1)
                {
                    text += StringTable.Get(1874170715);
                }
            }
        }

        return text;
    }
    /// <summary>
    /// Writes one text file per sheet, named by a prefix and the sheet index. Each file holds a
    /// bounds header and then one or more lines per shape. Image payloads go into sibling files in
    /// the same directory.
    /// </summary>
    private static void WriteSheets(List<DrawingIo.DrawingSheet> sheets, string directory, bool forceOpaque)
    {
        for (int i = 0; i < sheets.Count; i++)
        {
            // The image counter restarts for every sheet. Image file names also include the sheet
            // name, so they stay distinct within the directory.
            int imageIndex = 0;
            // The bounds of the whole sheet are computed before any shape is written, because the
            // header needs them and arc tessellation in WriteShape receives them.
            BoundingBox bounds = new BoundingBox();
            foreach (ShapeBase shape in sheets[i].Entities)
            {
                ExpandBounds(shape, bounds);
            }

            // AppendText adds to an existing file of that name. Each export creates a new
            // temporary directory, so each sheet file starts out empty.
            using (System.IO.StreamWriter streamWriter = System.IO.File.AppendText(directory + StringTable.Get(1874133732) + i.ToString()))
            {
                streamWriter.WriteLine(StringTable.Get(1874133656) + bounds.Min.X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + bounds.Min.Y.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874120500) + bounds.Max.X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + bounds.Max.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                foreach (ShapeBase shape in sheets[i].Entities)
                {
                    WriteShape(shape, streamWriter, directory, i.ToString(), forceOpaque, bounds, ref imageIndex);
                }
            }
        }
    }
    /// <summary>
    /// Writes one shape as text lines. Groups recurse between a start line and an end line. Lines,
    /// mesh edges and arcs share a polyline header. Triangles are written as eroded rings, payloads
    /// as image files, and glyphs as text records. Any other type throws.
    /// </summary>
    private static void WriteShape(ShapeBase shape, System.IO.StreamWriter writer, string directory, string sheetName, bool forceOpaque, BoundingBox sheetBounds, ref int imageIndex)
    {
        // When the top byte of Row is zero, the low 24 bits are kept and the top byte is set to
        // 0xFF: 0x00123456 becomes 0xFF123456. Rows with a nonzero top byte are unchanged. The
        // shape object itself is modified.
        if (forceOpaque && ((shape.Row & 4278190080L) >> 24) == 0)
        {
            shape.Row = shape.Row & 16777215 | -16777216;
        }

        // These per-shape bounds feed the header text that every line written for this shape uses.
        BoundingBox elementBounds = new BoundingBox();
        ExpandBounds(shape, elementBounds);
        string text = elementBounds.Min.X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + elementBounds.Min.Y.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874120500) + elementBounds.Max.X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + elementBounds.Max.Y.ToString(CultureInfo.InvariantCulture);
        ElementGroup group = shape as ElementGroup;
        if (group != null)
        {
            // Children share the same imageIndex counter, so payload images inside groups keep
            // counting across the sheet.
            writer.Write(StringTable.Get(1874133644) + text);
            writer.WriteLine(string.Empty);
            foreach (ShapeBase child in group.Children)
            {
                WriteShape(child, writer, directory, sheetName, forceOpaque, sheetBounds, ref imageIndex);
            }

            writer.Write(StringTable.Get(1874133690));
            writer.WriteLine(string.Empty);
            return;
        }

        LineSegment line = shape as LineSegment;
        if (line != null)
        {
            // The three zeros fill the slots in which mesh polylines write IsEnabled, Closure and
            // Width.
            writer.Write(StringTable.Get(1874133675) + text + StringTable.Get(1874120500) + line.Row.ToString() + StringTable.Get(1874120500) + 0.ToString() + StringTable.Get(1874120500) + 0.ToString() + StringTable.Get(1874120500) + 0.ToString(), CultureInfo.InvariantCulture);
            writer.Write(StringTable.Get(1874120500) + line.StartPoint.X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + line.StartPoint.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            writer.Write(StringTable.Get(1874120500) + line.EndPoint.X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + line.EndPoint.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
        }
        else
        {
            Mesh2 mesh = shape as Mesh2;
            if (mesh != null)
            {
                if (mesh.Edges.Count > 0)
                {
                    writer.Write(StringTable.Get(1874133675) + text + StringTable.Get(1874120500) + mesh.Row.ToString() + StringTable.Get(1874120500) + (mesh.IsEnabled ? 1 : 0).ToString() + StringTable.Get(1874120500) + ((int)mesh.Closure).ToString() + StringTable.Get(1874120500) + mesh.Width.ToString(), CultureInfo.InvariantCulture);
                    // Edges are index pairs, each pair being one segment. A new output line with
                    // the same header is started when a segment's start differs from the
                    // previous segment's end in X or in Y. Otherwise the points are appended to
                    // the current line.
                    for (int i = 0; i < mesh.Edges.Count; i += 2)
                    {
                        // The start of segment i is compared with the end of segment i-1, using
                        // exact double equality. For edges [0,1,1,2,3,4] where vertex 2 and vertex
                        // 3 differ, this gives two lines: v0 v1 v1 v2, then v3 v4. Shared points
                        // repeat because every segment writes both of its ends.
                        if (i > 0)
                        {
                            if (mesh.Vertices[mesh.Edges[i]].X != mesh.Vertices[mesh.Edges[i - 1]].X || mesh.Vertices[mesh.Edges[i]].Y != mesh.Vertices[mesh.Edges[i - 1]].Y)
                            {
                                writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
                                writer.Write(StringTable.Get(1874133675) + text + StringTable.Get(1874120500) + mesh.Row.ToString() + StringTable.Get(1874120500) + (mesh.IsEnabled ? 1 : 0).ToString() + StringTable.Get(1874120500) + ((int)mesh.Closure).ToString() + StringTable.Get(1874120500) + mesh.Width.ToString(), CultureInfo.InvariantCulture);
                            }
                        }

                        writer.Write(StringTable.Get(1874120500) + mesh.Vertices[mesh.Edges[i]].X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + mesh.Vertices[mesh.Edges[i]].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                        writer.Write(StringTable.Get(1874120500) + mesh.Vertices[mesh.Edges[i + 1]].X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + mesh.Vertices[mesh.Edges[i + 1]].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    }

                    writer.WriteLine(string.Empty);
                }

                // Triangles are exported only when there is no payload. Each triple of indices
                // becomes one three-point ring, so a count that is not a multiple of three ends in
                // an index error.
                if (mesh.Triangles.Count > 0 && mesh.Payload == null)
                {
                    List<List<Vector2>> list = new List<List<Vector2>>();
                    for (int num = 0; num < mesh.Triangles.Count; num += 3)
                    {
                        list.Add(new List<Vector2>());
                        list[list.Count - 1].Add(mesh.Vertices[mesh.Triangles[num]]);
                        list[list.Count - 1].Add(mesh.Vertices[mesh.Triangles[num + 1]]);
                        list[list.Count - 1].Add(mesh.Vertices[mesh.Triangles[num + 2]]);
                    }

                    PolygonSet polygons = new PolygonSet(list);
                    // The list is replaced by the rings that come from
                    // ErodeRings(8).ToNestedPoints(), and each ring is written after its own
                    // separator marker.
                    list = polygons.ErodeRings(8).ToNestedPoints();
                    writer.Write(StringTable.Get(1874133595) + text + StringTable.Get(1874120500) + mesh.Row.ToString(), CultureInfo.InvariantCulture);
                    for (int j = 0; j < list.Count; j++)
                    {
                        writer.Write(StringTable.Get(1874133583), CultureInfo.InvariantCulture);
                        for (int k = 0; k < list[j].Count; k++)
                        {
                            writer.Write(StringTable.Get(1874120500) + list[j][k].X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + list[j][k].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                        }
                    }

                    writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
                }

                if (mesh.Payload != null)
                {
                    // A mesh with a payload must have exactly four vertices and no anchors;
                    // anything else aborts the whole export.
                    if (mesh.Vertices.Count != 4 || mesh.Anchors.Count > 0)
                    {
                        throw new Exception(StringTable.Get(1874133629));
                    }

                    // The counter is incremented after use, so the first image on sheet "0" gets
                    // index 0 and the next one index 1.
                    string fileName = StringTable.Get(1874133567) + sheetName + StringTable.Get(1874104204) + imageIndex.ToString();
                    imageIndex++;
                    System.IO.File.WriteAllBytes(directory + StringTable.Get(1874120385) + fileName, mesh.Payload);
                    // The record holds the header, the element's width and height from Size(), and
                    // the image file name relative to the directory.
                    writer.Write(StringTable.Get(1874133548) + text + StringTable.Get(1874120500) + elementBounds.Size().X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + elementBounds.Size().Y.ToString(CultureInfo.InvariantCulture));
                    writer.Write(StringTable.Get(1874120500) + fileName);
                    writer.WriteLine(string.Empty);
                }
            }
            else
            {
                EmbeddedFile embeddedFile = shape as EmbeddedFile;
                if (embeddedFile != null)
                {
                    // The target path is resolved and checked by GetPathInDirectory before any
                    // bytes are written. The record then refers to FileName as given.
                    System.IO.File.WriteAllBytes(GetPathInDirectory(directory, directory + StringTable.Get(1874120385) + embeddedFile.FileName), embeddedFile.Data);
                    writer.Write(StringTable.Get(1874133469) + embeddedFile.FileName);
                    writer.WriteLine(string.Empty);
                }
                else
                {
                    Glyph glyph = shape as Glyph;
                    if (glyph != null)
                    {
                        // For centred or right-aligned text, Position is moved along the rotated X
                        // axis by half or all of the estimated width. This changes the glyph
                        // object, and it happens after the header bounds were computed from the
                        // original anchor.
                        Matrix4x4 r = Matrix4x4.CreateRotationZ(glyph.Rotation);
                        float num2 = EstimateTextWidth(glyph);
                        switch (glyph.Anchor)
                        {
                            case Glyph.TextAlign.Center:
                                glyph.Position += r.TransformPoint(new Vector32((double)(-num2 / 2f), 0.0, 0.0)).XY;
                                break;

                            case Glyph.TextAlign.Right:
                                glyph.Position += r.TransformPoint(new Vector32((double)(-num2), 0.0, 0.0)).XY;
                                break;
                        }

                        // Text that is null or empty writes nothing, but the position shift above
                        // has already been applied. That shift is zero only when Width is 0.
                        if (string.IsNullOrEmpty(glyph.Text))
                        {
                            return;
                        }

                        // Locked, hidden, slanted or sheared glyphs, and glyphs whose Advance is
                        // not 1, abort the export.
                        if (glyph.IsLocked || glyph.IsHidden || glyph.Slant != 0f || glyph.Shear != 0f || glyph.Advance != 1f)
                        {
                            throw new Exception(StringTable.Get(1874133456));
                        }

                        writer.Write(StringTable.Get(1874133393) + text + StringTable.Get(1874120500) + glyph.Position.X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + glyph.Position.Y.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874120500) + glyph.Size.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874120500) + glyph.Rotation.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874120500) + glyph.Row.ToString() + StringTable.Get(1874133381) + glyph.Label + StringTable.Get(1874077284) + glyph.Text);
                        writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        List<int> list2;
                        List<Vector2> list3;
                        ArcEntity arc = shape as ArcEntity;
                        if (arc != null)
                        {
                            list2 = new List<int>();
                            list3 = new List<Vector2>();
                            // Tessellate fills the point and index lists using the sheet bounds.
                            // Only points at even indexes are written, so list3[1], list3[3] and
                            // so on are skipped.
                            arc.Tessellate(ref list3, ref list2, sheetBounds);
                            writer.Write(StringTable.Get(1874133675) + text + StringTable.Get(1874120500) + arc.Row.ToString() + StringTable.Get(1874120500) + 0.ToString() + StringTable.Get(1874120500) + 0.ToString() + StringTable.Get(1874120500) + 0.ToString(), CultureInfo.InvariantCulture);
                            for (int l = 0; l < list3.Count; l += 2)
                            {
                                writer.Write(StringTable.Get(1874120500) + list3[l].X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + list3[l].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                            }

                            writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            EllipticArc ellipticArc = shape as EllipticArc;
                            if (ellipticArc == null)
                            {
                                // Any shape type not handled above stops the whole export with an
                                // exception.
                                throw new Exception(StringTable.Get(1874133436));
                            }

                            list2 = new List<int>();
                            list3 = new List<Vector2>();
                            ellipticArc.Tessellate(ref list3, ref list2, sheetBounds);
                            writer.Write(StringTable.Get(1874133675) + text + StringTable.Get(1874120500) + ellipticArc.Row.ToString() + StringTable.Get(1874120500) + 0.ToString() + StringTable.Get(1874120500) + 0.ToString() + StringTable.Get(1874120500) + 0.ToString(), CultureInfo.InvariantCulture);
                            for (int m = 0; m < list3.Count; m += 2)
                            {
                                writer.Write(StringTable.Get(1874120500) + list3[m].X.ToString(CultureInfo.InvariantCulture) + StringTable.Get(1874082313) + list3[m].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                            }

                            writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the full path only when it lies strictly inside the directory, comparing
    /// case-insensitively after both are resolved. A name such as "..\x" that resolves outside it,
    /// or a path equal to the directory itself, throws InvalidDataException.
    /// </summary>
    private static string GetPathInDirectory(string directory, string path)
    {
        string basePath = System.IO.Path.GetFullPath(directory);
        // The trailing separator keeps a sibling such as "dir2" from matching the prefix "dir".
        if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
        {
            basePath += System.IO.Path.DirectorySeparatorChar;
        }

        string fullPath = System.IO.Path.GetFullPath(path);
        if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || fullPath.Length == basePath.Length)
        {
            throw new System.IO.InvalidDataException(path);
        }

        return fullPath;
    }
    /// <summary>
    /// Adds the mesh to the shared box through InitializeContext. If the mesh has edges, its own
    /// box is also padded by Width on every side: a mesh box of (0,0)-(10,5) with Width 2 adds
    /// (-2,-2) and (12,7).
    /// </summary>
    private static void ExpandMeshBounds(Mesh2 mesh, BoundingBox bounds)
    {
        mesh.InitializeContext(bounds);
        if (mesh.Edges.Count > 0)
        {
            BoundingBox meshBounds = new BoundingBox();
            mesh.InitializeContext(meshBounds);
            Vector2 min = new Vector2(meshBounds.Min.X - mesh.Width, meshBounds.Min.Y - mesh.Width);
            Vector2 max = new Vector2(meshBounds.Max.X + mesh.Width, meshBounds.Max.Y + mesh.Width);
            bounds.Expand(min);
            bounds.Expand(max);
        }
    }
    /// <summary>
    /// A nonzero Width is returned as it is, without scaling by Size. Otherwise each character adds
    /// a weight and the sum is multiplied by Size. Whitespace always weighs 0.35, so two spaces at
    /// Size 10 give 7, and characters not in any listed set weigh 0.87 when uppercase and 0.65
    /// otherwise.
    /// </summary>
    private static float EstimateTextWidth(Glyph glyph)
    {
        if (glyph.Width != 0f)
        {
            return glyph.Width;
        }

        float num = 0f;
        for (int i = 0; i < glyph.Text.Length; i++)
        {
            char c = glyph.Text[i];
            if (char.IsWhiteSpace(c))
            {
                num += 0.35f;
            }
            else if (StringTable.Get(1874133338).Contains(c))
            {
                num += 0.35f;
            }
            else if (StringTable.Get(1874133322).Contains(c))
            {
                num += 1f;
            }
            else if (StringTable.Get(1874133375).Contains(c))
            {
                num += 1.09f;
            }
            else if (char.IsUpper(c))
            {
                num += 0.87f;
            }
            else
            {
                num += 0.65f;
            }
        }

        return glyph.Size * num;
    }
    /// <summary>
    /// Adds the four corners of an estimated text box to the bounds. The corners are placed by the
    /// anchor, rotated about the glyph origin, and then offset by Position.
    /// </summary>
    private static void ExpandTextBounds(Glyph glyph, BoundingBox bounds)
    {
        float num = EstimateTextWidth(glyph);
        // The box runs from -0.3 times Size below the baseline up to Size above it. With Size 10
        // and width 20 anchored Left, x spans 0..20 and y spans -3..10.
        Vector2 bottomLeft = new Vector2((double)(-num), -glyph.Size * 0.3);
        Vector2 bottomRight = new Vector2((double)num, -glyph.Size * 0.3);
        Vector2 topLeft = new Vector2((double)(-num), (double)glyph.Size);
        Vector2 topRight = new Vector2((double)num, (double)glyph.Size);
        switch (glyph.Anchor)
        {
            case Glyph.TextAlign.Left:
                bottomLeft.X = 0.0;
                topLeft.X = 0.0;
                break;

            case Glyph.TextAlign.Center:
                // Centred text spans -width/2..width/2, Right spans -width..0, and Left spans
                // 0..width.
                bottomLeft.X *= 0.5;
                bottomRight.X *= 0.5;
                topLeft.X *= 0.5;
                topRight.X *= 0.5;
                break;

            case Glyph.TextAlign.Right:
                bottomRight.X = 0.0;
                topRight.X = 0.0;
                break;
        }

        bottomLeft.Rotate((double)glyph.Rotation);
        bottomRight.Rotate((double)glyph.Rotation);
        topLeft.Rotate((double)glyph.Rotation);
        topRight.Rotate((double)glyph.Rotation);
        bounds.Expand(glyph.Position + bottomLeft);
        bounds.Expand(glyph.Position + bottomRight);
        bounds.Expand(glyph.Position + topLeft);
        bounds.Expand(glyph.Position + topRight);
    }
    /// <summary>
    /// Dispatches by type: groups recurse into their children, meshes get width padding, glyphs get
    /// the text estimate, and every other shape adds itself through InitializeContext.
    /// </summary>
    private static void ExpandBounds(ShapeBase shape, BoundingBox bounds)
    {
        ElementGroup group = shape as ElementGroup;
        if (group != null)
        {
            foreach (ShapeBase child in group.Children)
            {
                ExpandBounds(child, bounds);
            }

            return;
        }

        Mesh2 mesh = shape as Mesh2;
        if (mesh != null)
        {
            ExpandMeshBounds(mesh, bounds);
            return;
        }

        Glyph glyph = shape as Glyph;
        if (glyph != null)
        {
            ExpandTextBounds(glyph, bounds);
            return;
        }

        shape.InitializeContext(bounds);
    }
    /// <summary>
    /// Report parsed by ParseReport. Its fields hold what the report lines set, and layers appear
    /// in the order the report creates them.
    /// </summary>
    public sealed class Document2
    {
        /// <summary>
        /// True unless an error keyword appeared or a line failed to parse.
        /// </summary>
        public bool Success;
        /// <summary>
        /// Set only when the error title contains a certain marker text.
        /// </summary>
        public bool Filled;
        public string Title;
        public string Creator;
        public string Subject;
        /// <summary>
        /// When the format keyword carries 1, the layer that existed before any new-layer keyword
        /// is added to Layers.
        /// </summary>
        public int Format;
        public List<Layer> Layers = new List<Layer>();
    }
    /// <summary>
    /// A process that deletes its temporary input directory after exit, checks the exit code and
    /// the result file, and reports the outcome through a Task instead of through exceptions.
    /// </summary>
    public sealed class ConversionProcess : System.Diagnostics.Process
    {
        private readonly string tempDirectory;
        private readonly string resultPath;
        /// <summary>
        /// Completes with true only after every check passes. Otherwise it holds the first
        /// exception recorded.
        /// </summary>
        private readonly TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();

        public ConversionProcess(string tempDirectory, string resultPath, System.Diagnostics.ProcessStartInfo startInfo)
        {
            this.tempDirectory = tempDirectory;
            this.resultPath = resultPath;
            base.StartInfo = startInfo;
            // Lets the base Process raise its Exited event, which the ProcessHelper wait may use.
            base.EnableRaisingEvents = true;
        }

        /// <summary>
        /// The Task to await for the export result. ExecuteAsync has to run for this Task to
        /// complete.
        /// </summary>
        public Task WaitForResult()
        {
            return this.completion.Task;
        }

        public async Task ExecuteAsync(int timeoutMs, double memoryLimit)
        {
            try
            {
                // The first whitespace-separated token of the arguments, passed to the error
                // helpers.
                string line = base.StartInfo.Arguments.Split(Array.Empty<char>())[0];
                StringBuilder sb = ProcessHelper.StartCapturingOutput(this);
                (bool finished, ProcessHelper.ExitKind exitKind) = await ProcessHelper.WaitForProcessAsync(this, timeoutMs, memoryLimit);
                // Blocks until the process has exited, so that ExitCode can be read below.
                this.WaitForExit();
                if (!finished)
                {
                    // The message depends on the exit kind: with memoryLimit 2e9 the memory
                    // message carries "2000", and the timeout message carries timeoutMs as it is.
                    string errorMsg = string.Empty;
                    if (exitKind == ProcessHelper.ExitKind.MemoryExceeded)
                    {
                        errorMsg = StringTable.Get(1874134392) + (memoryLimit / 1e+06).ToString() + StringTable.Get(1874174755);
                    }

                    if (exitKind == ProcessHelper.ExitKind.TimedOut)
                    {
                        errorMsg = StringTable.Get(1874134328) + timeoutMs.ToString() + StringTable.Get(1874174691);
                    }

                    // Execution goes on after this, so the directory is still removed. The Task
                    // already holds this exception, and a later SetResult throws inside the try,
                    // where TrySetException can no longer replace it.
                    this.completion.TrySetException(ProcessHelper.CreateProcessException(errorMsg, sb.ToString(), line, this));
                }

                // The directory is removed before the exit code is checked, so it goes away even
                // when the tool failed.
                if (Directory.Exists(this.tempDirectory))
                {
                    Directory.Delete(this.tempDirectory, true);
                }

                ProcessHelper.ThrowOnExitCode(this.ExitCode, ToolRunner.DefaultWorkingDir, line, sb.ToString());
                if (!File.Exists(this.resultPath))
                {
                    // A clean exit that produced no result file is still treated as a failure.
                    throw new Exception(StringTable.Get(1874134266));
                }

                ToolRunner.ThrowOnErrorFile(this.resultPath);
                this.completion.SetResult(true);
            }
            catch (Exception exception)
            {
                // Every error ends up here, so the unawaited ExecuteAsync call never surfaces an
                // exception on its own.
                this.completion.TrySetException(exception);
            }
        }
    }
    /// <summary>
    /// One layer from a report. ParseReport fills its fields from keyword lines.
    /// </summary>
    public sealed class Layer
    {
        /// <summary>
        /// True by default. Two report keywords turn it off and one turns it back on.
        /// </summary>
        public bool Visible = true;
        /// <summary>
        /// The raw page values from the report. Clip and Region have already been shifted by them.
        /// </summary>
        public Tuple<int, int> PageSize;
        /// <summary>
        /// Clip box. When only one of Clip and Region is set, the other is copied from it.
        /// </summary>
        public BoundingBox Clip;
        public BoundingBox Region;
        public string Label;
        /// <summary>
        /// Element tree read by ReadXmlElement from the lines that follow the XML keyword.
        /// </summary>
        public XElement Xml;
    }
}
