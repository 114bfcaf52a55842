/*
 * Runs an external tool through the ProcessRunner base by building one argument string per
 * operation: a resolved command keyword, then the input location, an output path and numeric
 * options, with booleans written as 0 or 1. Most runners then read the first line of the output
 * file and turn a reported error into an exception; two runners parse a keyword-per-line report
 * into ParsedDocument and ParsedShape. Geometry runs first write the drawing's sheets as text
 * records and image or embedded files into a temporary folder, which is deleted afterwards. The
 * async geometry run hands that folder and the output path to ToolProcess, whose task completes
 * only after exit, cleanup and output checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

internal sealed partial class ToolRunner : ProcessRunner
{
    /// <summary>
    /// Working directory used whenever a caller passes none. Several runners also pass it to
    /// RunProcess even when the start info was built with a caller's working directory.
    /// </summary>
    public static readonly string DefaultDirectory = StringResolver.Resolve(539512556);

    /// <summary>
    /// Hands the caller a fresh temp output path through svgString and returns a reader over it.
    /// The output is not checked for an error line, unlike the runners that call
    /// CheckOutputForError.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader RunAndReadBool(string location, out string svgString, bool forceToWhite, bool removeBlackStrokes, bool invertColors, int ms, double timeout)
    {
        location = WrapWithSeparators(location);
        ProcessStartInfo startInfo;
        int forceToWhiteArg = Convert.ToInt32(forceToWhite);
        int removeBlackStrokesArg = Convert.ToInt32(removeBlackStrokes);
        int invertColorsArg = Convert.ToInt32(invertColors);
        svgString = CreateTempFilePath();
        // Argument order is command keyword, location, output path, then the three flags, all
        // joined by the same resolved separator. Convert.ToInt32 turns true into 1 and false into
        // 0. The final CreateStartInfo argument is a resolved string shared by every runner in
        // this class.
        startInfo = CreateStartInfo(StringResolver.Resolve(539512536) + location + StringResolver.Resolve(539593378) + svgString + StringResolver.Resolve(539593378) + forceToWhiteArg.ToString() + StringResolver.Resolve(539593378) + removeBlackStrokesArg.ToString() + StringResolver.Resolve(539593378) + invertColorsArg.ToString(), DefaultDirectory, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(startInfo, ms, timeout, DefaultDirectory);
        }
        catch (Exception ex)
        {
            // Removes the whole directory that holds the temp output path, not just the file.
            // Cleanup errors are swallowed so the caught exception is the one rethrown.
            try { Directory.Delete(Path.GetDirectoryName(svgString), true); } catch { }
            throw ex;
        }
        return new ProcessRunner.TempDirectoryReader(svgString, Encoding.Default);
    }

    /// <summary>
    /// Same flow as RunAndReadBool. The page number sits between the output path and the two flags,
    /// so the tool sees: location, output, page, forceToWhite, removeBlackStrokes.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader RunAndReadInt(string location, out string svgString, int page, bool forceToWhite, bool removeBlackStrokes, int ms, double timeout)
    {
        location = WrapWithSeparators(location);
        int forceToWhiteArg = Convert.ToInt32(forceToWhite);
        int removeBlackStrokesArg = Convert.ToInt32(removeBlackStrokes);
        svgString = CreateTempFilePath();
        ProcessStartInfo startInfo = CreateStartInfo(StringResolver.Resolve(539512526) + location + StringResolver.Resolve(539593378) + svgString + StringResolver.Resolve(539593378) + page.ToString() + StringResolver.Resolve(539593378) + forceToWhiteArg.ToString() + StringResolver.Resolve(539593378) + removeBlackStrokesArg.ToString(), DefaultDirectory, StringResolver.Resolve(539552160));

        try
        {
            RunProcess(startInfo, ms, timeout, DefaultDirectory);
        }
        catch (Exception ex)
        {
            try { Directory.Delete(Path.GetDirectoryName(svgString), true); } catch { }
            throw ex;
        }
        return new ProcessRunner.TempDirectoryReader(svgString, Encoding.Default);
    }

    public static void RunWithArgumentList(List<string> loc, string pngString, int limit, double timeout)
    {
        // Wraps each entry in a resolved string on both sides unless it already begins or ends
        // with a double quote. The caller's list is changed in place. An empty entry throws
        // IndexOutOfRangeException at loc[i][0].
        for (int i = 0; i < loc.Count; i++)
            if (loc[i][0] != '"' && loc[i][loc[i].Length - 1] != '"') loc[i] = StringResolver.Resolve(539547281) + loc[i] + StringResolver.Resolve(539547281);
        // The entries become one argument, joined by a separator that differs from the one placed
        // between the other arguments.
        string pagesParameter = String.Join(StringResolver.Resolve(539545643), loc);
        RunProcess(CreateStartInfo(StringResolver.Resolve(539512516) + pagesParameter + StringResolver.Resolve(539593378) + pngString, DefaultDirectory, StringResolver.Resolve(539552160)), limit, timeout, DefaultDirectory);
        CheckOutputForError(pngString);
    }

    /// <summary>
    /// Location and target are wrapped, but outputPath is not. categories are flattened by getGid
    /// into one final argument. A null workingDirectory falls back to DefaultDirectory for both the
    /// start info and RunProcess.
    /// </summary>
    public static void RunScriptFile(string loc, string target, string outputPath, int value, bool flag, List<List<int>> categories, int limit, double timeout, string workingDirectory)
    {
        loc = WrapWithSeparators(loc);
        target = WrapWithSeparators(target);
        string categoryText = getGid(categories);
        RunProcess(CreateStartInfo(StringResolver.Resolve(539512373) + loc + StringResolver.Resolve(539593378) + target + StringResolver.Resolve(539593378) + outputPath + StringResolver.Resolve(539593378) + value.ToString() + StringResolver.Resolve(539593378) + (flag ? 1 : 0).ToString() + StringResolver.Resolve(539593378) + categoryText, workingDirectory ?? DefaultDirectory, StringResolver.Resolve(539552160)), limit, timeout, workingDirectory ?? DefaultDirectory);
        CheckOutputForError(outputPath);
    }

    /// <summary>
    /// Loads the sheets first, then delegates. The location is wrapped here because
    /// RunGeometryTaskAsync does not wrap it itself.
    /// </summary>
    public static Task RunParsedGeometryAsync(string location, string drawingPath, string outputPath, int value, bool flag, bool forceOpaque, List<List<int>> categories, int limit, double timeout, string workingDirectory)
    {
        location = WrapWithSeparators(location);
        List<DrawingLoader.Sheet> sheets = DrawingLoader.ReadDrawing(drawingPath, true, true, true, null);
        return RunGeometryTaskAsync(location, sheets, outputPath, value, flag, forceOpaque, categories, limit, timeout, workingDirectory);
    }

    /// <summary>
    /// Synchronous counterpart of RunGeometryTaskAsync, except that it wraps location. The finally
    /// block removes the temp sheet folder whether the tool succeeds, fails or the output check
    /// throws.
    /// </summary>
    public static void RunProcessedScript(string location, List<DrawingLoader.Sheet> sheets, string outputPath, int value, bool flag, bool forceOpaque, List<List<int>> categories, int limit, double timeout, string workingDirectory)
    {
        string tempDirectory = CreateTempDirPath();
        try
        {
            // Sheet files must exist before the process starts because the tool is given only the
            // folder path.
            WriteSheets(sheets, tempDirectory, forceOpaque);
            string categoryText = getGid(categories);
            string arguments = StringResolver.Resolve(539512359) + WrapWithSeparators(location) + StringResolver.Resolve(539593378) + WrapWithSeparators(tempDirectory) + StringResolver.Resolve(539593378) + WrapWithSeparators(outputPath) + StringResolver.Resolve(539593378) + value.ToString() + StringResolver.Resolve(539593378) + (flag ? 1 : 0).ToString() + StringResolver.Resolve(539593378) + categoryText;
            RunProcess(CreateStartInfo(arguments, workingDirectory ?? DefaultDirectory, StringResolver.Resolve(539552160)), limit, timeout, workingDirectory ?? DefaultDirectory);
            CheckOutputForError(outputPath);
        }
        finally
        {
            try
            {
                if (Directory.Exists(tempDirectory))
                    Directory.Delete(tempDirectory, true);
            }
            catch { }
        }
    }

    /// <summary>
    /// Callers must pass an already wrapped location. The temp folder is deleted here only when
    /// writing sheets or starting the run throws. Otherwise ToolProcess owns the folder and deletes
    /// it after the process exits.
    /// </summary>
    public static Task RunGeometryTaskAsync(string location, List<DrawingLoader.Sheet> sheets, string outputPath, int value, bool flag, bool forceOpaque, List<List<int>> categories, int limit, double timeout, string workingDirectory)
    {
        string tempDirectory = CreateTempDirPath();
        ProcessStartInfo startInfo;
        Task exitTask;
        try
        {
            WriteSheets(sheets, tempDirectory, forceOpaque);
            string categoryText = getGid(categories);
            string arguments = StringResolver.Resolve(539512359) + location + StringResolver.Resolve(539593378) + WrapWithSeparators(tempDirectory) + StringResolver.Resolve(539593378) + WrapWithSeparators(outputPath) + StringResolver.Resolve(539593378) + value.ToString() + StringResolver.Resolve(539593378) + (flag ? 1 : 0).ToString() + StringResolver.Resolve(539593378) + categoryText;
            startInfo = CreateStartInfo(arguments, workingDirectory ?? DefaultDirectory, StringResolver.Resolve(539552160));
            ToolProcess process = new ToolProcess(tempDirectory, outputPath, startInfo);
            // The task from RunAsync is not awaited. RunAsync catches its own exceptions and
            // routes them into the completion task that GetExitTask returns.
            process.RunAsync(limit, timeout);
            exitTask = process.GetExitTask();
        }
        catch (Exception ex)
        {
            try
            {
                if (Directory.Exists(tempDirectory))
                    Directory.Delete(tempDirectory, true);
            }
            catch { }
            throw ex;
        }
        return exitTask;
    }

    /// <summary>
    /// Arguments are command keyword, wrapped location, unwrapped output path and value, followed
    /// by the usual first-line error check of the output.
    /// </summary>
    public static void RunFileCommand(string loc, string outputPath, int value, int limit, double timeout, string workingDirectory)
    {
        loc = WrapWithSeparators(loc);
        RunProcess(CreateStartInfo(StringResolver.Resolve(539512342) + loc + StringResolver.Resolve(539593378) + outputPath + StringResolver.Resolve(539593378) + value.ToString(), workingDirectory ?? DefaultDirectory, StringResolver.Resolve(539552160)), limit, timeout, workingDirectory ?? DefaultDirectory);
        CheckOutputForError(outputPath);
    }

    /// <summary>
    /// Keeps only the file name of the Culture temp path and re-roots it under TempDirectory when
    /// one is set. Otherwise the Culture path is used as is.
    /// </summary>
    private static string GetOutputFilePath(string name)
    {
        string path = Culture.GetTempFilePath(name);
        if (TempDirectory != null)
            path = Path.Combine(TempDirectory, Path.GetFileName(path));
        return path;
    }

    /// <summary>
    /// Both flags become 0 or 1 after the output path. An empty or null workingDirectory selects
    /// DefaultDirectory for the start info only; RunProcess always receives DefaultDirectory.
    /// </summary>
    public static ParsedDocument RunAndParseOutput(string location, bool firstFlag, int limit, double timeout, string workingDirectory, bool secondFlag)
    {
        location = WrapWithSeparators(location);
        string outputPath;
        ProcessStartInfo startInfo;
        ParsedDocument document;
        int firstFlagArg = firstFlag ? 1 : 0;
        int secondFlagArg = secondFlag ? 1 : 0;
        outputPath = GetOutputFilePath(StringResolver.Resolve(539532013));
        startInfo = string.IsNullOrEmpty(workingDirectory)
            ? CreateStartInfo(StringResolver.Resolve(539512326) + location + StringResolver.Resolve(539593378) + outputPath + StringResolver.Resolve(539593378) + firstFlagArg.ToString() + StringResolver.Resolve(539593378) + secondFlagArg.ToString(), DefaultDirectory, StringResolver.Resolve(539552160))
            : CreateStartInfo(StringResolver.Resolve(539512326) + location + StringResolver.Resolve(539593378) + outputPath + StringResolver.Resolve(539593378) + firstFlagArg.ToString() + StringResolver.Resolve(539593378) + secondFlagArg.ToString(), workingDirectory, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(startInfo, limit, timeout, DefaultDirectory);
            // ParseOutput reports malformed content through Succeeded = false rather than
            // throwing. A missing output file still throws from ReadAllText.
            document = ParseOutput(new StringReader(File.ReadAllText(outputPath, Encoding.Default)));
        }
        finally
        {
            // Runs even when reading or parsing fails, so the report file is always attempted to
            // be removed. Delete errors are ignored.
            try { File.Delete(outputPath); } catch { }
        }
        return document;
    }

    /// <summary>
    /// Same as RunAndParseOutput without the two flags. The return inside try runs ParseOutput
    /// before the finally block deletes the file.
    /// </summary>
    public static ParsedDocument RunAndParseFile(string location, int limit, double timeout, string workingDirectory)
    {
        location = WrapWithSeparators(location);
        string outputPath = GetOutputFilePath(StringResolver.Resolve(539532013));
        ProcessStartInfo startInfo = string.IsNullOrEmpty(workingDirectory)
            ? CreateStartInfo(StringResolver.Resolve(539512444) + location + StringResolver.Resolve(539593378) + outputPath, DefaultDirectory, StringResolver.Resolve(539552160))
            : CreateStartInfo(StringResolver.Resolve(539512444) + location + StringResolver.Resolve(539593378) + outputPath, workingDirectory, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(startInfo, limit, timeout, DefaultDirectory);
            return ParseOutput(new StringReader(File.ReadAllText(outputPath, Encoding.Default)));
        }
        finally
        {
            try { File.Delete(outputPath); } catch { }
        }
    }

    public static bool RunAndCheckSuccess(string location, int value, int limit, double timeout)
    {
        // The result path is derived from the unwrapped location by plain string concatenation,
        // not Path.Combine. It is computed before wrapping changes the location string.
        string resultPath = Path.GetDirectoryName(location) + StringResolver.Resolve(539512434);
        location = WrapWithSeparators(location);
        RunProcess(CreateStartInfo(StringResolver.Resolve(539512411) + location + StringResolver.Resolve(539593378) + resultPath + StringResolver.Resolve(539593378) + value.ToString(), DefaultDirectory, StringResolver.Resolve(539552160)), limit, timeout, DefaultDirectory);
        // True only when the first line matches the resolved string exactly, using ordinal
        // comparison. An empty result file throws IndexOutOfRangeException. The result file is
        // left in place.
        return File.ReadAllLines(resultPath)[0].Equals(StringResolver.Resolve(539619973));
    }

    /// <summary>
    /// Returns the caller's outputPath unchanged. No error check is made on the file the tool
    /// writes.
    /// </summary>
    public static string RunAndReturnPath(string location, string outputPath, int first, int second, int third, bool flag, int limit, double timeout)
    {
        location = WrapWithSeparators(location);
        int flagArg = flag ? 1 : 0;
        RunProcess(CreateStartInfo(StringResolver.Resolve(539512401) + location + StringResolver.Resolve(539593378) + outputPath + StringResolver.Resolve(539593378) + first.ToString() + StringResolver.Resolve(539593378) + second.ToString() + StringResolver.Resolve(539593378) + third.ToString() + StringResolver.Resolve(539593378) + flagArg.ToString(), DefaultDirectory, StringResolver.Resolve(539552160)), limit, timeout, DefaultDirectory);
        return outputPath;
    }

    /// <summary>
    /// Returns the started process without waiting for it. factor is formatted with the invariant
    /// culture, so 1.5 is written as 1.5 even under a culture that uses a decimal comma.
    /// </summary>
    public static Process StartProcess(string location, int value, float factor, int count, bool flag, string outputPath)
    {
        location = WrapWithSeparators(location);
        int flagArg = flag ? 1 : 0;
        return ProcessRunner.StartProcess(CreateStartInfo(StringResolver.Resolve(539512391) + location + StringResolver.Resolve(539593378) + outputPath + StringResolver.Resolve(539593378) + value.ToString() + StringResolver.Resolve(539593378) + factor.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + count.ToString() + StringResolver.Resolve(539593378) + flagArg.ToString(), DefaultDirectory, StringResolver.Resolve(539552160)));
    }

    /// <summary>
    /// Only the first line is inspected. Tokens are split on spaces and commas with empty entries
    /// dropped. If neither keyword matches, the method returns without effect. An empty file makes
    /// ReadLine return null and Split throw; a blank first line leaves no tokens[0].
    /// </summary>
    public static void CheckOutputForError(string path)
    {
        using (StreamReader reader = new StreamReader(path))
        {
            string firstLine = reader.ReadLine();
            string[] tokens = firstLine.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens[0] == StringResolver.Resolve(539552970))
            {
                // The message starts one character after the first occurrence of the resolved
                // marker. If the marker is absent, IndexOf gives -1, start becomes 0 and the whole
                // line becomes the message.
                int start = firstLine.IndexOf(StringResolver.Resolve(539577275)) + 1;
                string message = firstLine.Substring(start);
                if (message.Contains(StringResolver.Resolve(539512253)))
                    message += StringResolver.Resolve(539512224);
                throw new NotSupportedException(message);
            }
            if (tokens[0] == StringResolver.Resolve(539512296))
            {
                int start = firstLine.IndexOf(StringResolver.Resolve(539577275)) + 1;
                throw new ReportedErrorException(firstLine.Substring(start));
            }
        }
    }

    /// <summary>
    /// Reads the report line by line, keyed on the first token. `shape` is the current shape that
    /// later keyword lines edit. The initial shape joins Shapes only through a mode line with value
    /// 1; a new-shape keyword appends a fresh shape and makes it current. Any exception, including
    /// bad numbers, missing tokens or null boxes, is caught, sets Succeeded to false and returns
    /// whatever was filled in so far.
    /// </summary>
    private static ParsedDocument ParseOutput(StringReader reader)
    {
        ParsedShape shape;
        ParsedDocument document = new ParsedDocument();
        shape = new ParsedShape();
        document.Succeeded = true;
        document.IsRestricted = false;
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Splitting happens before the empty-line check. An empty line yields no tokens
                // and is skipped before tokens[0] is read.
                string[] tokens = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (line == string.Empty)
                    continue;
                string keyword = tokens[0];
                if (keyword == StringResolver.Resolve(539552970))
                {
                    document.Succeeded = false;
                    // Split(':')[1] keeps only the text between the first and second colon,
                    // leading space included. For a line of the form K: a: b the error text is "
                    // a". A line without a colon throws and ends up as a failed document.
                    document.ErrorText = line.Split(':')[1];
                    if (document.ErrorText.Contains(StringResolver.Resolve(539511956)))
                        document.IsRestricted = true;
                    return document;
                }
                else if (keyword == StringResolver.Resolve(539512257))
                {
                    document.Title = line.Split(':')[1];
                }
                else if (keyword == StringResolver.Resolve(539512101))
                {
                    document.Label = line.Split(':')[1];
                }
                else if (keyword == StringResolver.Resolve(539512273))
                {
                    // A mode of 1 adds the current shape. A second mode-1 line adds the same
                    // instance again.
                    document.Mode = int.Parse(tokens[1]);
                    if (document.Mode == 1)
                        document.Shapes.Add(shape);
                }
                else if (keyword == StringResolver.Resolve(539512071))
                {
                    ParsedShape nextShape = new ParsedShape();
                    document.Shapes.Add(nextShape);
                    shape = nextShape;
                }
                else if (keyword == StringResolver.Resolve(539512188))
                {
                    shape.IsVisible = false;
                }
                else if (keyword == StringResolver.Resolve(539512086))
                {
                    // Both corners come from tokens 1 to 4, parsed with the invariant culture so
                    // the decimal point never depends on the machine's locale.
                    Bounds startBox = new Bounds();
                    startBox.Add(new Point2D(double.Parse(tokens[1], CultureInfo.InvariantCulture), double.Parse(tokens[2], CultureInfo.InvariantCulture)));
                    startBox.Add(new Point2D(double.Parse(tokens[3], CultureInfo.InvariantCulture), double.Parse(tokens[4], CultureInfo.InvariantCulture)));
                    shape.StartBox = startBox;
                }
                else if (keyword == StringResolver.Resolve(539512115))
                {
                    Bounds endBox = new Bounds();
                    endBox.Add(new Point2D(double.Parse(tokens[1], CultureInfo.InvariantCulture), double.Parse(tokens[2], CultureInfo.InvariantCulture)));
                    endBox.Add(new Point2D(double.Parse(tokens[3], CultureInfo.InvariantCulture), double.Parse(tokens[4], CultureInfo.InvariantCulture)));
                    shape.EndBox = endBox;
                }
                else if (keyword == StringResolver.Resolve(539512170))
                {
                    // Ensures both boxes exist once this keyword is seen. A present pair is left
                    // alone; a single box is copied to the missing side. With neither box, both
                    // come from a box spanning the origin and the point in tokens 1 and 2, each
                    // assigned from its own Copy() call.
                    if (shape.StartBox != null && shape.EndBox != null)
                    {
                    }
                    else if (shape.StartBox == null && shape.EndBox != null)
                    {
                        shape.StartBox = shape.EndBox.Copy();
                    }
                    else if (shape.EndBox == null && shape.StartBox != null)
                    {
                        shape.EndBox = shape.StartBox.Copy();
                    }
                    else
                    {
                        Bounds fallback = new Bounds();
                        fallback.Add(Point2D.Origin());
                        fallback.Add(new Point2D(double.Parse(tokens[1], CultureInfo.InvariantCulture), double.Parse(tokens[2], CultureInfo.InvariantCulture)));
                        shape.EndBox = fallback.Copy();
                        shape.StartBox = fallback.Copy();
                    }
                }
                else if (keyword == StringResolver.Resolve(539512152))
                {
                    // The text keyword hides the shape and takes the text between the first and
                    // second colon. A later visible keyword can show the shape again.
                    shape.IsVisible = false;
                    shape.Text = line.Split(':')[1];
                }
                else if (keyword == StringResolver.Resolve(539512128))
                {
                    shape.IsVisible = true;
                }
                else if (keyword == StringResolver.Resolve(539552870))
                {
                    // Shifts both boxes by 39.37 × 72 = 2834.64 per page-size unit. A page size of
                    // (1, 2) moves X by 2834.64 and Y by 5669.28. Both boxes must already exist;
                    // otherwise the null dereference is caught and the document is marked failed.
                    shape.PageSize = Tuple.Create(int.Parse(tokens[1]), int.Parse(tokens[2]));
                    double offsetX = 39.37 * shape.PageSize.Item1 * 72d;
                    double offsetY = 39.37 * shape.PageSize.Item2 * 72d;
                    shape.StartBox.Max += new Point2D(offsetX, offsetY);
                    shape.StartBox.Min += new Point2D(offsetX, offsetY);
                    shape.EndBox.Max += new Point2D(offsetX, offsetY);
                    shape.EndBox.Min += new Point2D(offsetX, offsetY);
                }
                else if (keyword == StringResolver.Resolve(539511978))
                {
                    // The nested block is consumed by ReadElement, so its lines never reach the
                    // keyword checks in this loop.
                    shape.Content = ReadElement(StringResolver.Resolve(539511978), reader);
                }
            }
        }
        catch
        {
            document.Succeeded = false;
        }
        return document;
    }

    /// <summary>
    /// Builds an XElement from lines until one equals the resolved prefix plus this element's name.
    /// A child keyword recurses using tokens[1] as the child name. Every other non-empty line
    /// becomes an attribute named by its first token, with the remaining tokens rejoined by the
    /// separator, so "w 1,2" gives attribute w holding 1 and 2. A repeated attribute name makes
    /// XElement.Add throw. Running out of input gives a null line that fails at Split.
    /// </summary>
    private static XElement ReadElement(string name, StringReader reader)
    {
        XElement element = new XElement(name);
        string line;
        while ((line = reader.ReadLine()) != StringResolver.Resolve(539593455) + name)
        {
            string[] tokens = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (line != string.Empty)
            {
                if (tokens[0] == StringResolver.Resolve(539511941))
                {
                    XElement child = ReadElement(tokens[1], reader);
                    element.Add(child);
                }
                else
                {
                    XAttribute attribute = new XAttribute(tokens[0], string.Join(StringResolver.Resolve(539593378), tokens.Skip(1).ToArray()));
                    element.Add(attribute);
                }
            }
        }
        return element;
    }

    /// <summary>
    /// Joins the numbers of each inner list with one resolved separator and joins the lists with
    /// another, with no trailing separator. [[1,2],[3]] becomes 1, sep, 2, list-sep, 3. A null or
    /// empty list gives an empty string.
    /// </summary>
    static string getGid(List<List<int>> categories)
    {
        string result = string.Empty;
        if (categories != null)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                string separator = StringResolver.Resolve(539574497);
                List<int> numbers = categories[i];
                string toConcatenate = string.Join(separator, numbers.Select(x => x.ToString()).ToArray());
                result += toConcatenate;
                if (i != categories.Count - 1)
                    result += StringResolver.Resolve(539545643);
            }
        }
        return result;
    }

    /// <summary>
    /// For each sheet, first measures the bounds of all its entities, then appends one file per
    /// sheet, named from the folder, a resolved string and the sheet index. A header line carries
    /// the sheet bounds, followed by one record per entity. The image counter restarts at 0 for
    /// every sheet, so image names stay unique only together with the sheet index.
    /// </summary>
    private static void WriteSheets(List<DrawingLoader.Sheet> sheets, string destinationFolder, bool forceOpaque)
    {
        for (int index = 0; index < sheets.Count; index++)
        {
            int imageIndex = 0;
            Bounds bounds = new Bounds();
            foreach (LayoutElement element in sheets[index].Entities)
                ExtendBounds(element, bounds);
            // AppendText keeps any content already in the file, so the folder is expected to be
            // fresh for each run.
            using (StreamWriter writer = File.AppendText(destinationFolder + StringResolver.Resolve(539512057) + index.ToString()))
            {
                writer.WriteLine(StringResolver.Resolve(539512045) + bounds.Min.X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + bounds.Min.Y.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + bounds.Max.X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + bounds.Max.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                foreach (LayoutElement element in sheets[index].Entities)
                    WriteElement(element, writer, destinationFolder, index.ToString(), forceOpaque, bounds, ref imageIndex);
            }
        }
    }

    /// <summary>
    /// Writes one element as one or more text records chosen by its runtime type. Every record
    /// carries the element's own min and max corners. Groups recurse; any unrecognised type throws,
    /// which aborts the whole sheet write.
    /// </summary>
    private static void WriteElement(LayoutElement element, StreamWriter writer, string destinationFolder, string sheetIndex, bool forceOpaque, Bounds pageBounds, ref int imageIndex)
    {
        // With forceOpaque, a FirstIndex whose top byte is 0 gets that byte set to 0xFF, changing
        // the element itself. 0x00112233 becomes 0xFF112233, which is -15654349 as an int.
        // Widening to long with a long mask keeps exactly bits 24 to 31.
        if (forceOpaque && (int)((element.FirstIndex & 0xFF000000L) >> 24) == 0)
            element.FirstIndex = element.FirstIndex & 0x00FFFFFF | unchecked((int)0xFF000000);

        // Measured with ExtendBounds before any text-anchor adjustment below, so text bounds
        // reflect the label's original alignment.
        Bounds elementBounds = new Bounds();
        ExtendBounds(element, elementBounds);
        string boundsToString = elementBounds.Min.X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + elementBounds.Min.Y.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + elementBounds.Max.X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + elementBounds.Max.Y.ToString(CultureInfo.InvariantCulture);

        // A group becomes an opening record with its bounds, its children's records, then a
        // closing record. pageBounds and the image counter pass through unchanged.
        if (element is ShapeGroup group)
        {
            writer.Write(StringResolver.Resolve(539512033) + boundsToString);
            writer.WriteLine(string.Empty);
            foreach (LayoutElement child in group.Children)
                WriteElement(child, writer, destinationFolder, sheetIndex, forceOpaque, pageBounds, ref imageIndex);
            writer.Write(StringResolver.Resolve(539512015));
            writer.WriteLine(string.Empty);
            return;
        }

        // Segment records use the same header layout as outline edge records, with three zeros in
        // place of ShowEnds, Mode and Thickness, followed by start and end points.
        if (element is Segment segment)
        {
            writer.Write(string.Concat(StringResolver.Resolve(539512000), boundsToString, StringResolver.Resolve(539593378), segment.FirstIndex.ToString(), StringResolver.Resolve(539593378), 0.ToString(), StringResolver.Resolve(539593378), 0.ToString(), StringResolver.Resolve(539593378), 0.ToString()), CultureInfo.InvariantCulture);
            writer.Write(StringResolver.Resolve(539593378) + segment.Start.X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + segment.Start.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            writer.Write(StringResolver.Resolve(539593378) + segment.End.X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + segment.End.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
            return;
        }

        // An outline can emit up to three kinds of record: edge runs when it has edges, a
        // simplified fill when it has triangles and no payload, and an image record when it has a
        // payload.
        if (element is Outline2 path)
        {
            if (path.Edges.Count > 0)
            {
                writer.Write(string.Concat(StringResolver.Resolve(539512000), boundsToString, StringResolver.Resolve(539593378), path.FirstIndex.ToString(), StringResolver.Resolve(539593378), (path.ShowEnds ? 1 : 0).ToString(), StringResolver.Resolve(539593378), ((int)path.Mode).ToString(), StringResolver.Resolve(539593378), path.Thickness.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                // Each pair writes both of its points, so a joined run repeats shared points. For
                // edges [0,1,1,2,5,6], pair (1,2) stays in the first record because point 1 ends
                // the previous pair; pair (5,6) opens a new record unless point 5 has the same
                // coordinates as point 2. Coordinates are compared, not indices.
                for (int i = 0; i < path.Edges.Count; i += 2)
                {
                    // Edges come in start/end index pairs. A new record starts when this
                    // edge's start differs from the previous edge's end in X or in Y.
                    if (i > 0 && (path.Points[path.Edges[i]].X != path.Points[path.Edges[i - 1]].X || path.Points[path.Edges[i]].Y != path.Points[path.Edges[i - 1]].Y))
                    {
                        writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
                        writer.Write(string.Concat(StringResolver.Resolve(539512000), boundsToString, StringResolver.Resolve(539593378), path.FirstIndex.ToString(), StringResolver.Resolve(539593378), (path.ShowEnds ? 1 : 0).ToString(), StringResolver.Resolve(539593378), ((int)path.Mode).ToString(), StringResolver.Resolve(539593378), path.Thickness.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    }
                    writer.Write(StringResolver.Resolve(539593378) + path.Points[path.Edges[i]].X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + path.Points[path.Edges[i]].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    writer.Write(StringResolver.Resolve(539593378) + path.Points[path.Edges[i + 1]].X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + path.Points[path.Edges[i + 1]].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                }
                // Ends the last open edge record.
                writer.WriteLine(string.Empty);
            }
            // Every three indices form one triangle. A count that is not a multiple of 3 runs past
            // the list. The triangles go to PolygonSet, are simplified with argument 8 and come
            // back as point lists. Each polygon is preceded by a resolved marker within a single
            // record.
            if (path.Triangles.Count > 0 && path.Payload == null)
            {
                List<List<Point2D>> polygons = new List<List<Point2D>>();
                for (int i = 0; i < path.Triangles.Count; i += 3)
                {
                    polygons.Add(new List<Point2D>());
                    polygons[polygons.Count - 1].Add(path.Points[path.Triangles[i]]);
                    polygons[polygons.Count - 1].Add(path.Points[path.Triangles[i + 1]]);
                    polygons[polygons.Count - 1].Add(path.Points[path.Triangles[i + 2]]);
                }
                PolygonSet polygonSet = new PolygonSet(polygons);
                polygons = polygonSet.Simplify(8).ToNestedPoints();
                writer.Write(StringResolver.Resolve(539511856) + boundsToString + StringResolver.Resolve(539593378) + path.FirstIndex.ToString(), CultureInfo.InvariantCulture);
                for (int p = 0; p < polygons.Count; p++)
                {
                    writer.Write(StringResolver.Resolve(539511844), CultureInfo.InvariantCulture);
                    for (int n = 0; n < polygons[p].Count; n++)
                        writer.Write(StringResolver.Resolve(539593378) + polygons[p][n].X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + polygons[p][n].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                }
                writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
            }
            if (path.Payload != null)
            {
                // A payload requires exactly four points and no control points; otherwise an
                // exception is thrown. The image file name combines the sheet index and the
                // per-sheet counter, so the second image of sheet 1 uses the counter value 1.
                if (path.Points.Count != 4 || path.ControlPoints.Count > 0)
                    throw new Exception(StringResolver.Resolve(539511826));
                string imageName = StringResolver.Resolve(539511892) + sheetIndex + StringResolver.Resolve(539602908) + imageIndex.ToString();
                imageIndex++;
                File.WriteAllBytes(destinationFolder + StringResolver.Resolve(539593455) + imageName, path.Payload);
                // The image record carries the element bounds, the width and height of those
                // bounds, and the image file name.
                writer.Write(string.Concat(StringResolver.Resolve(539511873), boundsToString, StringResolver.Resolve(539593378), elementBounds.GetSize().X.ToString(CultureInfo.InvariantCulture), StringResolver.Resolve(539574497), elementBounds.GetSize().Y.ToString(CultureInfo.InvariantCulture)));
                writer.Write(StringResolver.Resolve(539593378) + imageName);
                writer.WriteLine(string.Empty);
            }
            return;
        }

        if (element is EmbeddedFile file)
        {
            // The embedded file's name is joined to the folder and checked by GetPathInFolder
            // before any bytes are written. The record holds only the name.
            File.WriteAllBytes(GetPathInFolder(destinationFolder, destinationFolder + StringResolver.Resolve(539593455) + file.Name), file.Data);
            writer.Write(StringResolver.Resolve(539509682) + file.Name);
            writer.WriteLine(string.Empty);
            return;
        }

        // Center and Right alignment move the anchor back along the rotated baseline by half or
        // all of the text width, turning it into a left-edge anchor. The result is written back
        // into text.Anchor. This happens before the empty-text return, so a label with an explicit
        // Width is moved even when it writes nothing.
        if (element is TextLabel text)
        {
            Identifier rotation = Identifier.FromAngle(text.Angle);
            float textWidth = GetTextWidth(text);
            if (text.Alignment == TextLabel.TextAlignment.Center)
                text.Anchor = text.Anchor + rotation.Apply(new Vector3(-textWidth / 2f, 0d, 0d)).XY;
            else if (text.Alignment == TextLabel.TextAlignment.Right)
                text.Anchor = text.Anchor + rotation.Apply(new Vector3(-textWidth, 0d, 0d)).XY;
            if (string.IsNullOrEmpty(text.Text)) return;

            // Only plain labels are written. Flip, reverse, shear, slant or an X scale other than
            // 1 throws.
            if (text.IsFlipped || text.IsReversed || text.Shear != 0f || text.Slant != 0f || text.ScaleX != 1f) throw new Exception(StringResolver.Resolve(539509669));

            // Text is the last field, after the Tag and a marker, so it may contain separators
            // without shifting the preceding fields.
            writer.Write(StringResolver.Resolve(539509734) + boundsToString + StringResolver.Resolve(539593378) + text.Anchor.X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + text.Anchor.Y.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + text.TextHeight.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + text.Angle.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + text.FirstIndex.ToString() + StringResolver.Resolve(539509722) + text.Tag + StringResolver.Resolve(539577275) + text.Text);
            writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
            return;
        }

        // Collect fills the points using the page bounds. Only every other collected point is
        // written (n += 2), and the index list is not used. The header carries zeros like a
        // segment.
        if (element is ArcSegment arc)
        {
            List<int> indices = new List<int>();
            List<Point2D> points = new List<Point2D>();
            arc.Collect(ref points, ref indices, pageBounds);
            writer.Write(string.Concat(StringResolver.Resolve(539512000), boundsToString, StringResolver.Resolve(539593378), arc.FirstIndex.ToString(), StringResolver.Resolve(539593378), 0.ToString(), StringResolver.Resolve(539593378), 0.ToString(), StringResolver.Resolve(539593378), 0.ToString()), CultureInfo.InvariantCulture);
            for (int n = 0; n < points.Count; n += 2)
                writer.Write(StringResolver.Resolve(539593378) + points[n].X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + points[n].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
            return;
        }

        // Same output path as ArcSegment for the separate ArcShape type.
        if (element is ArcShape arcShape)
        {
            List<int> indices = new List<int>();
            List<Point2D> points = new List<Point2D>();
            arcShape.Collect(ref points, ref indices, pageBounds);
            writer.Write(string.Concat(StringResolver.Resolve(539512000), boundsToString, StringResolver.Resolve(539593378), arcShape.FirstIndex.ToString(), StringResolver.Resolve(539593378), 0.ToString(), StringResolver.Resolve(539593378), 0.ToString(), StringResolver.Resolve(539593378), 0.ToString()), CultureInfo.InvariantCulture);
            for (int n = 0; n < points.Count; n += 2)
                writer.Write(StringResolver.Resolve(539593378) + points[n].X.ToString(CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + points[n].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
            return;
        }

        throw new Exception(StringResolver.Resolve(539509713));
    }

    /// <summary>
    /// Both paths are made absolute, and the base gets a trailing separator so a folder /tmp/s does
    /// not match /tmp/sx/file. The prefix test ignores case. For folder /tmp/s and name ../x, the
    /// full path /tmp/x fails the test and an IOException is thrown. On success the full path is
    /// returned.
    /// </summary>
    private static string GetPathInFolder(string folder, string path)
    {
        string baseFolder = Path.GetFullPath(folder);
        if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            baseFolder += Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        if (!fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            throw new IOException("Embedded file name leads outside the sheet folder.");
        return fullPath;
    }

    /// <summary>
    /// Initialize is first applied to the shared bounds with the outline's own geometry. For an
    /// outline spanning (0,0) to (10,5) with thickness 1, the corners (-1,-1) and (11,6) are then
    /// added.
    /// </summary>
    private static void ExtendOutlineBounds(Outline2 outline, Bounds bounds)
    {
        outline.Initialize(bounds);
        // Thickness pads only this outline's own bounds, and only when the outline has edges.
        if (outline.Edges.Count > 0)
        {
            Bounds outlineBounds = new Bounds();
            outline.Initialize(outlineBounds);
            Point2D min = new Point2D(outlineBounds.Min.X - outline.Thickness, outlineBounds.Min.Y - outline.Thickness);
            Point2D max = new Point2D(outlineBounds.Max.X + outline.Thickness, outlineBounds.Max.Y + outline.Thickness);
            bounds.Add(min);
            bounds.Add(max);
        }
    }

    /// <summary>
    /// A non-zero Width is returned as is. Otherwise each character adds units: whitespace (checked
    /// first) 0.35, then the three resolved character sets 0.35, 1 and 1.09, uppercase 0.87,
    /// anything else 0.65. The sum is multiplied by TextHeight, so two spaces at height 10 give 7.
    /// </summary>
    private static float GetTextWidth(TextLabel text)
    {
        if (text.Width != 0f)
            return text.Width;
        float units = 0f;
        for (int i = 0; i < text.Text.Length; i++)
        {
            char c = text.Text[i];
            if (char.IsWhiteSpace(c))
                units += 0.35f;
            else if (StringResolver.Resolve(539509551).Contains(c))
                units += 0.35f;
            else if (StringResolver.Resolve(539509535).Contains(c))
                units++;
            else if (StringResolver.Resolve(539509524).Contains(c))
                units += 1.09f;
            else if (char.IsUpper(c))
                units += 0.87f;
            else
                units += 0.65f;
        }
        return text.TextHeight * units;
    }

    /// <summary>
    /// Starts from a box reaching 0.3 × height below the baseline and one height above it, spanning
    /// -w to w. Alignment trims it: Left keeps 0..w, Center -w/2..w/2, Right -w..0. Height 10 and
    /// width 20 with Left alignment give x 0..20 and y -3..10. Rotate is called on each corner with
    /// the label's angle before the anchor is added.
    /// </summary>
    private static void AddTextBounds(TextLabel text, Bounds bounds)
    {
        float width = GetTextWidth(text);
        Point2D bottomLeft = new Point2D(-width, -text.TextHeight * 0.3);
        Point2D bottomRight = new Point2D(width, -text.TextHeight * 0.3);
        Point2D topLeft = new Point2D(-width, text.TextHeight);
        Point2D topRight = new Point2D(width, text.TextHeight);
        if (text.Alignment == TextLabel.TextAlignment.Left)
        {
            bottomLeft.X = 0d;
            topLeft.X = 0d;
        }
        else if (text.Alignment == TextLabel.TextAlignment.Center)
        {
            bottomLeft.X *= 0.5;
            bottomRight.X *= 0.5;
            topLeft.X *= 0.5;
            topRight.X *= 0.5;
        }
        else if (text.Alignment == TextLabel.TextAlignment.Right)
        {
            bottomRight.X = 0d;
            topRight.X = 0d;
        }
        bottomLeft.Rotate(text.Angle);
        bottomRight.Rotate(text.Angle);
        topLeft.Rotate(text.Angle);
        topRight.Rotate(text.Angle);
        bounds.Add(text.Anchor + bottomLeft);
        bounds.Add(text.Anchor + bottomRight);
        bounds.Add(text.Anchor + topLeft);
        bounds.Add(text.Anchor + topRight);
    }

    /// <summary>
    /// Adds an element to an accumulating Bounds. Groups recurse into their children, outlines add
    /// thickness padding, and text uses the width estimate. Every other type uses its own
    /// Initialize. Callers pass a new Bounds when they want a box for one element alone.
    /// </summary>
    private static void ExtendBounds(LayoutElement element, Bounds bounds)
    {
        if (element is ShapeGroup group)
        {
            foreach (LayoutElement child in group.Children)
                ExtendBounds(child, bounds);
            return;
        }
        if (element is Outline2 outline)
        {
            ExtendOutlineBounds(outline, bounds);
            return;
        }
        if (element is TextLabel text)
        {
            AddTextBounds(text, bounds);
            return;
        }
        element.Initialize(bounds);
    }

    /// <summary>
    /// Result of ParseOutput. Succeeded starts true and is cleared on an error keyword or any parse
    /// exception. IsRestricted is set only when the error text contains a resolved substring.
    /// Shapes keep the order in which they were added.
    /// </summary>
    public sealed class ParsedDocument
    {
        public bool Succeeded;
        public bool IsRestricted;
        public string ErrorText;
        public string Title;
        public string Label;
        public int Mode;
        public List<ParsedShape> Shapes = new List<ParsedShape>();
    }

    /// <summary>
    /// A Process bound to one async geometry run. It owns the temp sheet folder and the output
    /// path, and exposes a task that completes only after the exit, exit-code and output checks.
    /// Exit event raising is enabled before anything runs.
    /// </summary>
    public sealed class ToolProcess : Process
    {
        private readonly string tempDirectory;
        private readonly string outputPath;
        private readonly TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();

        public ToolProcess(string tempDirectory, string outputPath, ProcessStartInfo startInfo)
        {
            this.tempDirectory = tempDirectory;
            this.outputPath = outputPath;
            StartInfo = startInfo;
            EnableRaisingEvents = true;
        }

        /// <summary>
        /// Returns the same task on every call. Its outcome is decided inside RunAsync.
        /// </summary>
        public Task GetExitTask()
        {
            return completion.Task;
        }

        /// <summary>
        /// Any exception along the way faults the completion task instead of escaping.
        /// TrySetException keeps whichever outcome was set first.
        /// </summary>
        public async Task RunAsync(int limit, double timeout)
        {
            try
            {
                // Split() with no arguments splits on whitespace, so the first word of the
                // arguments identifies the command in error messages.
                string command = StartInfo.Arguments.Split()[0];
                StringBuilder output = CaptureOutput(this);
                var (finished, reason) = await WaitForProcessExitAsync(this, limit, timeout);
                // ExitCode can only be read after the process has exited, hence the blocking wait
                // after the awaited one.
                WaitForExit();
                if (!finished)
                {
                    string message = string.Empty;
                    if (reason == WaitResult.TimedOut)
                        message = string.Concat(StringResolver.Resolve(539512589), (timeout / 1e+06).ToString(), StringResolver.Resolve(539549781));
                    if (reason == WaitResult.LimitExceeded)
                        message = string.Concat(StringResolver.Resolve(539512653), limit.ToString(), StringResolver.Resolve(539551637));
                    completion.TrySetException(CreateException(message, output.ToString(), command, this));
                }
                // The folder is deleted before the exit-code and output checks, so it is gone even
                // when those checks throw.
                if (Directory.Exists(tempDirectory))
                    Directory.Delete(tempDirectory, true);
                ThrowOnExitCode(ExitCode, DefaultDirectory, command, output.ToString());
                // A missing output file becomes an exception delivered through the completion
                // task.
                if (!File.Exists(outputPath))
                    throw new Exception(StringResolver.Resolve(539512463));
                CheckOutputForError(outputPath);
                completion.SetResult(true);
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
        }
    }

    /// <summary>
    /// One parsed shape. It is visible by default. The boxes stay null until the report supplies
    /// them or a fill keyword derives them, and PageSize is set only by the page-size keyword.
    /// </summary>
    public sealed class ParsedShape
    {
        public Tuple<int, int> PageSize;
        public Bounds StartBox;
        public Bounds EndBox;
        public string Text;
        public XElement Content;
        public bool IsVisible = true;
    }
}
