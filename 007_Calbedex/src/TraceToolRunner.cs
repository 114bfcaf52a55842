/*
 * Runs an external tool as a child process and reads back the files it writes. Each public method
 * quotes its paths with WrapValue and builds one argument string: a looked-up command prefix, then
 * values joined by the same looked-up separator. It then runs the tool through ProcessRunner with
 * a timeout and memory limit. Afterwards it returns a reader over the output, checks the first
 * line of a result log with CheckLogForErrors, or parses a keyword-per-line result into
 * TraceResult. The conversion methods first serialize drawing pages into numbered files in a
 * temporary directory (WritePages, WriteElement, AddBounds), and the tool reads that directory.
 * Temporary files and directories are removed in finally blocks or failure handlers, and the async
 * variant hands that cleanup to TraceProcess.
 */
using System;
using System.Linq;


internal sealed partial class TraceToolRunner : ProcessRunner
{
	/// <summary>
	/// Executable looked up once when the type is initialized. It is started whenever a method
	/// takes no tool name or gets null, and some methods pass it to RunProcess even when another
	/// tool is started.
	/// </summary>
	public static readonly string ToolFileName = ResourceStringLoader.LookupString(1372516920);

	/// <summary>
	/// Passes two paths and three flags, each flag as 0 or 1, and returns a TempDirectoryReader
	/// over the output written with Encoding.Default. On success nothing is deleted here, and the
	/// caller receives outputPath. If the run fails, the whole directory holding outputPath is
	/// removed, not just the file, and the exception is rethrown.
	/// </summary>
	public static ProcessRunner.TempDirectoryReader TraceImageFile(string imagePath, out string outputPath, bool optionA, bool optionB, bool optionC, int timeout, double memoryLimit)
	{
		imagePath = ProcessRunner.WrapValue(imagePath);
		int num = (optionA ? 1 : 0);
		int num2 = (optionB ? 1 : 0);
		int num3 = (optionC ? 1 : 0);
		outputPath = ProcessRunner.CreateTempFilePath();
		// Argument order is prefix, image, output, A, B, C. For example, optionA true, optionB
		// false and optionC true end the string with 1, separator, 0, separator, 1.
		string text = ResourceStringLoader.LookupString(1372516908) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(outputPath) + ResourceStringLoader.LookupString(1372535064) + num + ResourceStringLoader.LookupString(1372535064) + num2 + ResourceStringLoader.LookupString(1372535064) + num3;
		// Every call in this class passes this same looked-up string as the third argument.
		System.Diagnostics.ProcessStartInfo startInfo = ProcessRunner.CreateStartInfo(text, ToolFileName, ResourceStringLoader.LookupString(1372478044));
		try
		{
			ProcessRunner.RunProcess(startInfo, timeout, memoryLimit, ToolFileName);
		}
		catch (Exception ex)
		{
			try
			{
				// Errors from this cleanup are swallowed so that the run's own exception is the
				// one rethrown.
				System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outputPath), recursive: true);
			}
			catch
			{
			}
			throw ex;
		}
		return new ProcessRunner.TempDirectoryReader(outputPath, System.Text.Encoding.Default);
	}

	/// <summary>
	/// Works like TraceImageFile with a different command prefix. The integer level goes right
	/// after the output path and before the two 0/1 flags.
	/// </summary>
	public static ProcessRunner.TempDirectoryReader TraceImageWithLevel(string imagePath, out string outputPath, int level, bool optionA, bool optionB, int timeout, double memoryLimit)
	{
		imagePath = ProcessRunner.WrapValue(imagePath);
		int num = (optionA ? 1 : 0);
		int num2 = (optionB ? 1 : 0);
		outputPath = ProcessRunner.CreateTempFilePath();
		string text = ResourceStringLoader.LookupString(1372516890) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(outputPath) + ResourceStringLoader.LookupString(1372535064) + level + ResourceStringLoader.LookupString(1372535064) + num + ResourceStringLoader.LookupString(1372535064) + num2;
		System.Diagnostics.ProcessStartInfo startInfo = ProcessRunner.CreateStartInfo(text, ToolFileName, ResourceStringLoader.LookupString(1372478044));
		try
		{
			ProcessRunner.RunProcess(startInfo, timeout, memoryLimit, ToolFileName);
		}
		catch (Exception ex)
		{
			try
			{
				System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outputPath), recursive: true);
			}
			catch
			{
			}
			throw ex;
		}
		return new ProcessRunner.TempDirectoryReader(outputPath, System.Text.Encoding.Default);
	}

	/// <summary>
	/// Runs one command over many images and then checks the result log. The caller's list is
	/// changed in place: entries come back quoted with a looked-up string. Every entry must be
	/// non-empty, because the first and last characters are read.
	/// </summary>
	public static void TraceImageList(System.Collections.Generic.List<string> paths, string resultPath, int timeout, double memoryLimit)
	{
		for (int i = 0; i < paths.Count; i++)
		{
			// An entry is wrapped only when neither end is a double quote. `a b` gets wrapped, `"a
			// b"` is left alone, and so is `"a b`, because its first character is a quote.
			if (paths[i][0] != '"' && paths[i][paths[i].Length - 1] != '"')
			{
				paths[i] = ResourceStringLoader.LookupString(1372481396) + paths[i] + ResourceStringLoader.LookupString(1372481396);
			}
		}
		// The quoted paths form a single argument, joined with the same looked-up separator that
		// FormatPageGroups puts between groups.
		string joinedPaths = string.Join(ResourceStringLoader.LookupString(1372480798), paths);
		ProcessRunner.RunProcess(ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372516864) + joinedPaths + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(resultPath), ToolFileName, ResourceStringLoader.LookupString(1372478044)), timeout, memoryLimit, ToolFileName);
		CheckLogForErrors(resultPath);
	}

	/// <summary>
	/// Runs the conversion command on two quoted paths, the result path, precision, the flag as 0/1
	/// and the formatted page groups, then checks the result log. Only a null toolName falls back
	/// to ToolFileName, because `??` is used here. An empty string is passed on as the executable.
	/// </summary>
	public static void ConvertPaths(string sourcePath, string inputPath, string resultPath, int precision, bool optionFlag, System.Collections.Generic.List<System.Collections.Generic.List<int>> pageGroups, int timeout, double memoryLimit, string toolName)
	{
		sourcePath = ProcessRunner.WrapValue(sourcePath);
		inputPath = ProcessRunner.WrapValue(inputPath);
		string groupText = FormatPageGroups(pageGroups);
		ProcessRunner.RunProcess(ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517873) + sourcePath + ResourceStringLoader.LookupString(1372535064) + inputPath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(resultPath) + ResourceStringLoader.LookupString(1372535064) + precision + ResourceStringLoader.LookupString(1372535064) + (optionFlag ? 1 : 0) + ResourceStringLoader.LookupString(1372535064) + groupText, toolName ?? ToolFileName, ResourceStringLoader.LookupString(1372478044)), timeout, memoryLimit, toolName ?? ToolFileName);
		CheckLogForErrors(resultPath);
	}

	/// <summary>
	/// Loads the pages from inputPath on the calling thread before any task exists, so load errors
	/// throw here rather than faulting the task. sourcePath is wrapped here because
	/// ConvertPathsAsync inserts it without wrapping, so direct callers of that method must quote
	/// it themselves.
	/// </summary>
	public static System.Threading.Tasks.Task ConvertFileAsync(string sourcePath, string inputPath, string resultPath, int precision, bool optionFlag, bool forceOpaque, System.Collections.Generic.List<System.Collections.Generic.List<int>> pageGroups, int timeout, double memoryLimit, string toolName)
	{
		sourcePath = ProcessRunner.WrapValue(sourcePath);
		System.Collections.Generic.List<DrawingConverter.DrawingPage> pages = DrawingConverter.LoadDrawingPages(inputPath, true, true, true, null);
		return ConvertPathsAsync(sourcePath, pages, resultPath, precision, optionFlag, forceOpaque, pageGroups, timeout, memoryLimit, toolName);
	}

	/// <summary>
	/// Synchronous form of the page conversion. It writes the pages into a fresh temporary
	/// directory, passes that directory to the tool, and checks the result log. The directory is
	/// deleted in finally on both success and failure, with deletion errors ignored.
	/// </summary>
	public static void ConvertPathsInTempDir(string sourcePath, System.Collections.Generic.List<DrawingConverter.DrawingPage> pages, string resultPath, int precision, bool optionFlag, bool forceOpaque, System.Collections.Generic.List<System.Collections.Generic.List<int>> pageGroups, int timeout, double memoryLimit, string toolName)
	{
		string tempDirectory = ProcessRunner.CreateTempDirectory();
		try
		{
			WritePages(pages, tempDirectory, forceOpaque);
			string groupText = FormatPageGroups(pageGroups);
			string arguments = ResourceStringLoader.LookupString(1372517859) + ProcessRunner.WrapValue(sourcePath) + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(tempDirectory) + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(resultPath) + ResourceStringLoader.LookupString(1372535064) + precision + ResourceStringLoader.LookupString(1372535064) + (optionFlag ? 1 : 0) + ResourceStringLoader.LookupString(1372535064) + groupText;
			ProcessRunner.RunProcess(ProcessRunner.CreateStartInfo(arguments, toolName ?? ToolFileName, ResourceStringLoader.LookupString(1372478044)), timeout, memoryLimit, toolName ?? ToolFileName);
			CheckLogForErrors(resultPath);
		}
		finally
		{
			try
			{
				if (System.IO.Directory.Exists(tempDirectory))
				{
					System.IO.Directory.Delete(tempDirectory, recursive: true);
				}
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// On success the temporary directory belongs to the TraceProcess, which deletes it once the
	/// tool exits. This method deletes it only if a step before the return throws. The returned
	/// task is the process's completion task and finishes when RunAsync sets a result or an
	/// exception on it.
	/// </summary>
	public static System.Threading.Tasks.Task ConvertPathsAsync(string sourcePath, System.Collections.Generic.List<DrawingConverter.DrawingPage> pages, string resultPath, int precision, bool optionFlag, bool forceOpaque, System.Collections.Generic.List<System.Collections.Generic.List<int>> pageGroups, int timeout, double memoryLimit, string toolName)
	{
		string tempDirectory = ProcessRunner.CreateTempDirectory();
		try
		{
			WritePages(pages, tempDirectory, forceOpaque);
			string groupText = FormatPageGroups(pageGroups);
			string arguments = ResourceStringLoader.LookupString(1372517859) + sourcePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(tempDirectory) + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(resultPath) + ResourceStringLoader.LookupString(1372535064) + precision + ResourceStringLoader.LookupString(1372535064) + (optionFlag ? 1 : 0) + ResourceStringLoader.LookupString(1372535064) + groupText;
			System.Diagnostics.ProcessStartInfo startInfo = ProcessRunner.CreateStartInfo(arguments, toolName ?? ToolFileName, ResourceStringLoader.LookupString(1372478044));
			// The task returned by RunAsync is not kept. RunAsync catches its own exceptions and
			// records them on the completion task, so this catch sees only failures from directory
			// creation, WritePages, formatting and start-info construction.
			TraceProcess process = new TraceProcess(tempDirectory, resultPath, startInfo);
			// RunAsync runs synchronously up to its first await, so the process has already been
			// started when GetCompletionTask is returned.
			process.RunAsync(timeout, memoryLimit);
			return process.GetCompletionTask();
		}
		catch (Exception ex)
		{
			try
			{
				if (System.IO.Directory.Exists(tempDirectory))
				{
					System.IO.Directory.Delete(tempDirectory, recursive: true);
				}
			}
			catch
			{
			}
			throw ex;
		}
	}

	/// <summary>
	/// Exports an image at the given level to resultPath, then checks the first line of that file
	/// for the tool's error keywords.
	/// </summary>
	public static void ExportImage(string imagePath, string resultPath, int level, int timeout, double memoryLimit, string toolName)
	{
		imagePath = ProcessRunner.WrapValue(imagePath);
		ProcessRunner.RunProcess(ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517842) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(resultPath) + ResourceStringLoader.LookupString(1372535064) + level, toolName ?? ToolFileName, ResourceStringLoader.LookupString(1372478044)), timeout, memoryLimit, toolName ?? ToolFileName);
		CheckLogForErrors(resultPath);
	}

	/// <summary>
	/// Uses only the file name part of Cultures.GetTempFilePath when ProcessRunner.TempRoot is set.
	/// For example, a temp path C:\x\y.tmp with TempRoot D:\t gives D:\t\y.tmp. Otherwise the path
	/// is returned unchanged.
	/// </summary>
	private static string GetTempOutputPath(string fileName)
	{
		string text = Cultures.GetTempFilePath(fileName);
		if (ProcessRunner.TempRoot != null)
		{
			text = System.IO.Path.Combine(ProcessRunner.TempRoot, System.IO.Path.GetFileName(text));
		}
		return text;
	}

	/// <summary>
	/// Runs the tool into a temporary file, reads the whole file with Encoding.Default and parses
	/// it. The file is deleted in finally whether parsing worked or not. Failures of the run or of
	/// the read propagate. Malformed content does not throw: ParseTraceResult reports it through
	/// Succeeded being false.
	/// </summary>
	public static TraceResult ReadTraceResult(string imagePath, bool optionA, int timeout, double memoryLimit, string toolName, bool optionB)
	{
		imagePath = ProcessRunner.WrapValue(imagePath);
		int num = (optionA ? 1 : 0);
		int num2 = (optionB ? 1 : 0);
		string outputPath = GetTempOutputPath(ResourceStringLoader.LookupString(1372482350));
		// Both branches build the same argument string. A null or empty toolName selects
		// ToolFileName as the executable, unlike the `??` fallback used by the conversion methods.
		System.Diagnostics.ProcessStartInfo processStartInfo = ((!string.IsNullOrEmpty(toolName)) ? ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517826) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(outputPath) + ResourceStringLoader.LookupString(1372535064) + num + ResourceStringLoader.LookupString(1372535064) + num2, toolName, ResourceStringLoader.LookupString(1372478044)) : ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517826) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(outputPath) + ResourceStringLoader.LookupString(1372535064) + num + ResourceStringLoader.LookupString(1372535064) + num2, ToolFileName, ResourceStringLoader.LookupString(1372478044)));
		try
		{
			ProcessRunner.RunProcess(processStartInfo, timeout, memoryLimit, ToolFileName);
			return ParseTraceResult(new System.IO.StringReader(System.IO.File.ReadAllText(outputPath, System.Text.Encoding.Default)));
		}
		finally
		{
			try
			{
				System.IO.File.Delete(outputPath);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Same flow as ReadTraceResult with a different command prefix and no flag arguments. The
	/// output temp file is parsed, then deleted in finally.
	/// </summary>
	public static TraceResult ReadTraceResultFromFile(string imagePath, int timeout, double memoryLimit, string toolName)
	{
		imagePath = ProcessRunner.WrapValue(imagePath);
		string outputPath = GetTempOutputPath(ResourceStringLoader.LookupString(1372482350));
		System.Diagnostics.ProcessStartInfo processStartInfo = ((!string.IsNullOrEmpty(toolName)) ? ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517832) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(outputPath), toolName, ResourceStringLoader.LookupString(1372478044)) : ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517832) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(outputPath), ToolFileName, ResourceStringLoader.LookupString(1372478044)));
		try
		{
			ProcessRunner.RunProcess(processStartInfo, timeout, memoryLimit, ToolFileName);
			return ParseTraceResult(new System.IO.StringReader(System.IO.File.ReadAllText(outputPath, System.Text.Encoding.Default)));
		}
		finally
		{
			try
			{
				System.IO.File.Delete(outputPath);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Returns true only when the first line the tool writes equals a looked-up token. The output
	/// file must have at least one line, or indexing [0] throws. This method does not delete the
	/// output file.
	/// </summary>
	public static bool IsValidOutput(string imagePath, int level, int timeout, double memoryLimit)
	{
		// Derived from the unquoted image path, before imagePath is wrapped on the next line,
		// because GetDirectoryName needs the raw path.
		string path = System.IO.Path.GetDirectoryName(imagePath) + ResourceStringLoader.LookupString(1372517814);
		imagePath = ProcessRunner.WrapValue(imagePath);
		ProcessRunner.RunProcess(ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517807) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(path) + ResourceStringLoader.LookupString(1372535064) + level, ToolFileName, ResourceStringLoader.LookupString(1372478044)), timeout, memoryLimit, ToolFileName);
		return System.IO.File.ReadAllLines(path)[0].Equals(ResourceStringLoader.LookupString(1372567533));
	}

	/// <summary>
	/// Runs the tool with three integers and a 0/1 flag, then returns outputPath unchanged. No
	/// result log is checked here, so tool-reported errors in the output are not turned into
	/// exceptions.
	/// </summary>
	public static string RunAndReturnPath(string imagePath, string outputPath, int parameterA, int parameterB, int parameterC, bool option, int timeout, double memoryLimit)
	{
		imagePath = ProcessRunner.WrapValue(imagePath);
		int num = (option ? 1 : 0);
		ProcessRunner.RunProcess(ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517781) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(outputPath) + ResourceStringLoader.LookupString(1372535064) + parameterA + ResourceStringLoader.LookupString(1372535064) + parameterB + ResourceStringLoader.LookupString(1372535064) + parameterC + ResourceStringLoader.LookupString(1372535064) + num, ToolFileName, ResourceStringLoader.LookupString(1372478044)), timeout, memoryLimit, ToolFileName);
		return outputPath;
	}

	/// <summary>
	/// Starts the tool and returns the process without waiting. No timeout or memory limit is
	/// applied, so the caller must wait for and dispose the process.
	/// </summary>
	public static System.Diagnostics.Process StartTracing(string imagePath, int level, float factor, int mode, bool option, string outputPath)
	{
		imagePath = ProcessRunner.WrapValue(imagePath);
		int num = (option ? 1 : 0);
		// factor is formatted with the invariant culture, so 1.5 is always written as 1.5 and
		// never as 1,5 under cultures that use a decimal comma.
		return ProcessRunner.StartProcess(ProcessRunner.CreateStartInfo(ResourceStringLoader.LookupString(1372517763) + imagePath + ResourceStringLoader.LookupString(1372535064) + ProcessRunner.WrapValue(outputPath) + ResourceStringLoader.LookupString(1372535064) + level + ResourceStringLoader.LookupString(1372535064) + factor.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372535064) + mode + ResourceStringLoader.LookupString(1372535064) + num, ToolFileName, ResourceStringLoader.LookupString(1372478044)));
	}

	/// <summary>
	/// Reads only the first line of the log and returns normally unless its first token, split on
	/// spaces and commas, matches one of two error keywords. The log must exist and have a
	/// non-empty first line, otherwise ReadLine's null or an empty token array makes this method
	/// throw.
	/// </summary>
	public static void CheckLogForErrors(string logPath)
	{
		using (System.IO.StreamReader streamReader = new System.IO.StreamReader(logPath))
		{
			string text = streamReader.ReadLine();
			string[] array = text.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (array[0] == ResourceStringLoader.LookupString(1372475643))
			{
				// The message starts one character after the first occurrence of a looked-up
				// marker. If the marker is missing, IndexOf gives -1, so startIndex is 0 and the
				// whole line becomes the message.
				int startIndex = text.IndexOf(ResourceStringLoader.LookupString(1372573787)) + 1;
				string text2 = text.Substring(startIndex);
				if (text2.Contains(ResourceStringLoader.LookupString(1372517769)))
				{
					// A fixed looked-up suffix is appended only when the message contains a
					// particular looked-up token.
					text2 += ResourceStringLoader.LookupString(1372517732);
				}
				throw new NotSupportedException(text2);
			}
			if (array[0] == ResourceStringLoader.LookupString(1372517692))
			{
				int startIndex2 = text.IndexOf(ResourceStringLoader.LookupString(1372573787)) + 1;
				// The second keyword maps to ToolErrorException rather than NotSupportedException,
				// so callers can tell the two cases apart by exception type.
				throw new ToolErrorException(text.Substring(startIndex2));
			}
		}
	}

	/// <summary>
	/// Parses the tool's output line by line, dispatching on the first token. The local shape is
	/// the shape that later keywords fill in. It starts as an instance that is not in Shapes, and a
	/// new-shape keyword replaces it with a fresh one appended to Shapes. Any exception stops
	/// parsing and returns the partly filled result with Succeeded false.
	/// </summary>
	private static TraceResult ParseTraceResult(System.IO.StringReader reader)
	{
		TraceResult result = new TraceResult();
		TraceShape shape = new TraceShape();
		result.Succeeded = true;
		result.HasHoles = false;
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] array = line.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
				// The split happens before this check, but an empty line gives an empty array, so
				// the check must come before array[0] is read.
				if (line == string.Empty)
				{
					continue;
				}
				string keyword = array[0];
				if (keyword == ResourceStringLoader.LookupString(1372475643))
				{
					result.Succeeded = false;
					// Only the text between the first and second colon is kept. A line without a
					// colon throws here, and the catch below turns that into Succeeded false.
					result.Name = line.Split(new char[1] { ':' })[1];
					if (result.Name.Contains(ResourceStringLoader.LookupString(1372517456)))
					{
						result.HasHoles = true;
					}
					return result;
				}
				if (keyword == ResourceStringLoader.LookupString(1372517637))
				{
					result.Description = line.Split(new char[1] { ':' })[1];
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517601))
				{
					result.Label = line.Split(new char[1] { ':' })[1];
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517653))
				{
					result.Mode = int.Parse(array[1]);
					// The shape created before the loop reaches Shapes only here. With any other
					// mode, values set on it before the first new-shape keyword are dropped.
					if (result.Mode == 1)
					{
						result.Shapes.Add(shape);
					}
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517571))
				{
					TraceShape newShape = new TraceShape();
					result.Shapes.Add(newShape);
					shape = newShape;
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517576))
				{
					shape.IsOutline = false;
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517586))
				{
					// The four numbers after the keyword are two corner points, parsed with the
					// invariant culture so that a period is the decimal separator.
					BoundingBox2 firstBounds = new BoundingBox2();
					firstBounds.Include(new Vector2(double.Parse(array[1], System.Globalization.CultureInfo.InvariantCulture), double.Parse(array[2], System.Globalization.CultureInfo.InvariantCulture)));
					firstBounds.Include(new Vector2(double.Parse(array[3], System.Globalization.CultureInfo.InvariantCulture), double.Parse(array[4], System.Globalization.CultureInfo.InvariantCulture)));
					shape.FirstBounds = firstBounds;
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517623))
				{
					BoundingBox2 secondBounds = new BoundingBox2();
					secondBounds.Include(new Vector2(double.Parse(array[1], System.Globalization.CultureInfo.InvariantCulture), double.Parse(array[2], System.Globalization.CultureInfo.InvariantCulture)));
					secondBounds.Include(new Vector2(double.Parse(array[3], System.Globalization.CultureInfo.InvariantCulture), double.Parse(array[4], System.Globalization.CultureInfo.InvariantCulture)));
					shape.SecondBounds = secondBounds;
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517566))
				{
					// A fallback record: an existing box is kept, a single box is copied into the
					// missing one, and only when both are missing is a box built from the origin
					// to the given point. For example, "keyword 100 50" with no boxes makes both
					// boxes span (0,0) and (100,50).
					if (shape.FirstBounds != null && shape.SecondBounds != null)
					{
						continue;
					}
					if (shape.FirstBounds == null && shape.SecondBounds != null)
					{
						// Clone keeps the two fields on separate instances. If they shared one
						// object, the in-place offsets applied for the page-size keyword would
						// move it twice.
						shape.FirstBounds = shape.SecondBounds.Clone();
						continue;
					}
					if (shape.SecondBounds == null && shape.FirstBounds != null)
					{
						shape.SecondBounds = shape.FirstBounds.Clone();
						continue;
					}
					BoundingBox2 defaultBounds = new BoundingBox2();
					defaultBounds.Include(Vector2.Zero());
					defaultBounds.Include(new Vector2(double.Parse(array[1], System.Globalization.CultureInfo.InvariantCulture), double.Parse(array[2], System.Globalization.CultureInfo.InvariantCulture)));
					shape.SecondBounds = defaultBounds.Clone();
					shape.FirstBounds = defaultBounds.Clone();
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517548))
				{
					shape.IsOutline = false;
					shape.Text = line.Split(new char[1] { ':' })[1];
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517508))
				{
					shape.IsOutline = true;
				}
				else if (keyword == ResourceStringLoader.LookupString(1372475551))
				{
					// Shifts both boxes by an offset computed from the two page numbers. For
					// example, page numbers (1, 0) give 39.37 × 1 × 72 = 2834.64 in X and 0 in Y.
					// Both boxes must already be set, or the null access throws and parsing ends
					// with Succeeded false.
					shape.PageSize = Tuple.Create(int.Parse(array[1]), int.Parse(array[2]));
					double num = 39.37 * shape.PageSize.Item1 * 72.0;
					double num2 = 39.37 * shape.PageSize.Item2 * 72.0;
					shape.FirstBounds.Max += new Vector2(num, num2);
					shape.FirstBounds.Min += new Vector2(num, num2);
					shape.SecondBounds.Max += new Vector2(num, num2);
					shape.SecondBounds.Min += new Vector2(num, num2);
				}
				else if (keyword == ResourceStringLoader.LookupString(1372517502))
				{
					// ReadXmlElement consumes lines up to the element's end marker, so the outer
					// loop resumes on the line after it.
					shape.XmlData = ReadXmlElement(ResourceStringLoader.LookupString(1372517502), reader);
				}
			}
		}
		catch
		{
			result.Succeeded = false;
		}
		return result;
	}

	/// <summary>
	/// Builds an element from following lines until a line equals a looked-up prefix followed by
	/// elementName. A line whose first token is the looked-up child keyword recurses, using the
	/// second token as the child's name. Any other non-empty line becomes an attribute. If the end
	/// marker never comes, ReadLine returns null and the Split call throws, which ParseTraceResult
	/// catches. A repeated attribute name also throws, because XElement rejects duplicate
	/// attributes.
	/// </summary>
	private static System.Xml.Linq.XElement ReadXmlElement(string elementName, System.IO.StringReader reader)
	{
		System.Xml.Linq.XElement xElement = new System.Xml.Linq.XElement(elementName);
		string line;
		while ((line = reader.ReadLine()) != ResourceStringLoader.LookupString(1372535021) + elementName)
		{
			string[] array = line.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (!(line == string.Empty))
			{
				if (array[0] == ResourceStringLoader.LookupString(1372517441))
				{
					System.Xml.Linq.XElement value = ReadXmlElement(array[1], reader);
					xElement.Add(value);
					continue;
				}
				// The tokens after the first are rejoined with the separator. For example, "width
				// 1,2 3" gives the attribute width with the values 1, 2 and 3 joined by that
				// separator, because the original commas and spaces are lost in the split.
				System.Xml.Linq.XAttribute value2 = new System.Xml.Linq.XAttribute(array[0], string.Join(ResourceStringLoader.LookupString(1372535064), array.Skip(1).ToArray()));
				xElement.Add(value2);
			}
		}
		return xElement;
	}

	/// <summary>
	/// A null list gives an empty string. Numbers inside a group are joined with one looked-up
	/// separator and groups with another. For example, [[1,2],[3]] gives 1, a, 2, b, 3, where a and
	/// b are those separators. An empty group leaves nothing between two group separators.
	/// </summary>
	private static string FormatPageGroups(System.Collections.Generic.List<System.Collections.Generic.List<int>> pageGroups)
	{
		string text = string.Empty;
		if (pageGroups != null)
		{
			for (int i = 0; i < pageGroups.Count; i++)
			{
				string separator = ResourceStringLoader.LookupString(1372572720);
				string group = string.Join(separator, pageGroups[i].Select((int value) => value.ToString()).ToArray());
				text += group;
				if (i != pageGroups.Count - 1)
				{
					text += ResourceStringLoader.LookupString(1372480798);
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Writes each page to its own file, named from the directory, a looked-up string and the page
	/// index. The page box is computed over all entities first because it goes on the header line
	/// before any element record. AppendText adds to an existing file of that name instead of
	/// replacing it. num counts payload files and restarts at 0 for each page.
	/// </summary>
	private static void WritePages(System.Collections.Generic.List<DrawingConverter.DrawingPage> pages, string directory, bool forceOpaque)
	{
		for (int i = 0; i < pages.Count; i++)
		{
			int num = 0;
			BoundingBox2 pageBounds = new BoundingBox2();
			System.Collections.Generic.List<ElementBase>.Enumerator enumerator = pages[i].Entities.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ElementBase current = enumerator.Current;
				AddBounds(current, pageBounds);
			}
			using (System.IO.StreamWriter streamWriter = System.IO.File.AppendText(directory + ResourceStringLoader.LookupString(1372517453) + i))
			{
				// Header line: the looked-up prefix, then min X and Y, then max X and Y, all
				// written with the invariant culture.
				streamWriter.WriteLine(ResourceStringLoader.LookupString(1372517433) + pageBounds.Min.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + pageBounds.Min.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372535064) + pageBounds.Max.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + pageBounds.Max.Y.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
				System.Collections.Generic.List<ElementBase>.Enumerator enumerator2 = pages[i].Entities.GetEnumerator();
				while (enumerator2.MoveNext())
				{
					ElementBase current2 = enumerator2.Current;
					WriteElement(current2, streamWriter, directory, i.ToString(), forceOpaque, pageBounds, ref num);
				}
			}
		}
	}

	/// <summary>
	/// Writes one record per element, choosing the branch by runtime type, and recurses into
	/// composites between an open and a close marker. Unknown types throw. Elements are changed in
	/// place: forceOpaque may rewrite depth, and a centered or right-aligned label's Position is
	/// moved, so writing the same label twice shifts it twice.
	/// </summary>
	private static void WriteElement(ElementBase element, System.IO.StreamWriter writer, string directory, string pageName, bool forceOpaque, BoundingBox2 pageBounds, ref int index)
	{
		// forceOpaque sets the top 8 bits of depth to all ones only when they are all zero,
		// keeping the low 24 bits. For example, 0x00123456 becomes 0xFF123456, since -16777216 is
		// 0xFF000000 as an int.
		if (forceOpaque && (element.depth & 0xFF000000L) == 0)
		{
			element.depth = (element.depth & 0x00FFFFFF) | -16777216;
		}
		BoundingBox2 elementBounds = new BoundingBox2();
		AddBounds(element, elementBounds);
		// The element's own box, written as min X, min Y, max X, max Y. Most records below start
		// with this string.
		string text = elementBounds.Min.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + elementBounds.Min.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372535064) + elementBounds.Max.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + elementBounds.Max.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
		CompositeNode compositeNode = element as CompositeNode;
		if (compositeNode != null)
		{
			writer.Write(ResourceStringLoader.LookupString(1372517413) + text);
			writer.WriteLine(string.Empty);
			System.Collections.Generic.List<ElementBase>.Enumerator enumerator = compositeNode.children.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ElementBase current = enumerator.Current;
				WriteElement(current, writer, directory, pageName, forceOpaque, pageBounds, ref index);
			}
			writer.Write(ResourceStringLoader.LookupString(1372517403));
			writer.WriteLine(string.Empty);
		}
		else
		{
			LineSegment lineSegment = element as LineSegment;
			if (lineSegment != null)
			{
				// Line-segment record: the box, the depth, three zeros in the fields where path
				// records put Enabled, Kind and Thickness, then the start and end points.
				writer.Write(ResourceStringLoader.LookupString(1372517380) + text + ResourceStringLoader.LookupString(1372535064) + lineSegment.depth + ResourceStringLoader.LookupString(1372535064) + 0 + ResourceStringLoader.LookupString(1372535064) + 0 + ResourceStringLoader.LookupString(1372535064) + 0, System.Globalization.CultureInfo.InvariantCulture);
				writer.Write(ResourceStringLoader.LookupString(1372535064) + lineSegment.Start.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + lineSegment.Start.Y.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
				writer.Write(ResourceStringLoader.LookupString(1372535064) + lineSegment.End.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + lineSegment.End.Y.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
				writer.WriteLine(string.Empty, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				PathShape pathShape = element as PathShape;
				if (pathShape != null)
				{
					if (pathShape.Edges.Count > 0)
					{
						// Path header: the box, the depth, Enabled as 0/1, Kind as an int and
						// Thickness. The same header is repeated whenever a new line is started
						// below.
						writer.Write(ResourceStringLoader.LookupString(1372517380) + text + ResourceStringLoader.LookupString(1372535064) + pathShape.depth + ResourceStringLoader.LookupString(1372535064) + (pathShape.Enabled ? 1 : 0) + ResourceStringLoader.LookupString(1372535064) + (int)pathShape.Kind + ResourceStringLoader.LookupString(1372535064) + pathShape.Thickness, System.Globalization.CultureInfo.InvariantCulture);
						// Edges holds pairs of point indices, and each pair is written as a start
						// and end point. A new record line starts when this segment's start
						// differs from the previous segment's end in X or in Y.
						for (int i = 0; i < pathShape.Edges.Count; i += 2)
						{
							if (i > 0 && (pathShape.Points[pathShape.Edges[i]].X != pathShape.Points[pathShape.Edges[i - 1]].X || pathShape.Points[pathShape.Edges[i]].Y != pathShape.Points[pathShape.Edges[i - 1]].Y))
							{
								writer.WriteLine(string.Empty, System.Globalization.CultureInfo.InvariantCulture);
								writer.Write(ResourceStringLoader.LookupString(1372517380) + text + ResourceStringLoader.LookupString(1372535064) + pathShape.depth + ResourceStringLoader.LookupString(1372535064) + (pathShape.Enabled ? 1 : 0) + ResourceStringLoader.LookupString(1372535064) + (int)pathShape.Kind + ResourceStringLoader.LookupString(1372535064) + pathShape.Thickness, System.Globalization.CultureInfo.InvariantCulture);
							}
							// For example, Edges [0,1,1,2,3,4] stays on one line through the pair
							// (1,2) because it starts at point 1, where the previous pair ended.
							// The pair (3,4) starts a new line unless point 3 has the same
							// coordinates as point 2.
							writer.Write(ResourceStringLoader.LookupString(1372535064) + pathShape.Points[pathShape.Edges[i]].X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + pathShape.Points[pathShape.Edges[i]].Y.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
							writer.Write(ResourceStringLoader.LookupString(1372535064) + pathShape.Points[pathShape.Edges[i + 1]].X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + pathShape.Points[pathShape.Edges[i + 1]].Y.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
						}
						writer.WriteLine(string.Empty);
					}
					// Filled paths are written only when there is no payload. Triangles holds
					// point indices in groups of three, and its count is expected to be a multiple
					// of 3. The triangles go through PathSet.Simplify(8), and each resulting point
					// list is written after a looked-up marker on a single record line.
					if (pathShape.Triangles.Count > 0 && pathShape.Payload == null)
					{
						System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> list = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2>>();
						for (int j = 0; j < pathShape.Triangles.Count; j += 3)
						{
							list.Add(new System.Collections.Generic.List<Vector2>());
							list[list.Count - 1].Add(pathShape.Points[pathShape.Triangles[j]]);
							list[list.Count - 1].Add(pathShape.Points[pathShape.Triangles[j + 1]]);
							list[list.Count - 1].Add(pathShape.Points[pathShape.Triangles[j + 2]]);
						}
						PathSet pathSet = new PathSet(list);
						list = pathSet.Simplify(8).ToPointLists();
						writer.Write(ResourceStringLoader.LookupString(1372518388) + text + ResourceStringLoader.LookupString(1372535064) + pathShape.depth, System.Globalization.CultureInfo.InvariantCulture);
						for (int k = 0; k < list.Count; k++)
						{
							writer.Write(ResourceStringLoader.LookupString(1372518368), System.Globalization.CultureInfo.InvariantCulture);
							for (int l = 0; l < list[k].Count; l++)
							{
								writer.Write(ResourceStringLoader.LookupString(1372535064) + list[k][l].X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + list[k][l].Y.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						writer.WriteLine(string.Empty, System.Globalization.CultureInfo.InvariantCulture);
					}
					if (pathShape.Payload != null)
					{
						// A payload element must have exactly four points and no handles,
						// otherwise the whole write fails with an exception.
						if (pathShape.Points.Count != 4 || pathShape.Handles.Count > 0)
						{
							throw new Exception(ResourceStringLoader.LookupString(1372518358));
						}
						// index is shared through ref across the page's recursion, so each payload
						// file name is unique within a page. pageName keeps names apart across
						// pages.
						string text2 = ResourceStringLoader.LookupString(1372518288) + pageName + ResourceStringLoader.LookupString(1372551311) + index;
						index++;
						System.IO.File.WriteAllBytes(directory + ResourceStringLoader.LookupString(1372535021) + text2, pathShape.Payload);
						// Payload record: the box, the center of the element's box, then the name
						// of the file holding the bytes.
						writer.Write(ResourceStringLoader.LookupString(1372518277) + text + ResourceStringLoader.LookupString(1372535064) + elementBounds.GetCenter().X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + elementBounds.GetCenter().Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
						writer.Write(ResourceStringLoader.LookupString(1372535064) + text2);
						writer.WriteLine(string.Empty);
					}
				}
				else
				{
					ShapeRecord shapeRecord = element as ShapeRecord;
					if (shapeRecord != null)
					{
						// The bytes are written to a file named by Label, and the record carries
						// only that label. A second record with the same label overwrites the
						// first file.
						System.IO.File.WriteAllBytes(directory + ResourceStringLoader.LookupString(1372535021) + shapeRecord.Label, shapeRecord.Data);
						writer.Write(ResourceStringLoader.LookupString(1372518262) + shapeRecord.Label);
						writer.WriteLine(string.Empty);
					}
					else
					{
						PathLabel pathLabel = element as PathLabel;
						if (pathLabel != null)
						{
							// Moves Position back along the label's angle by half the estimated
							// width for Center and by the full width for Right. For example, width
							// 10 at angle 0 moves a centered label 5 units toward negative X. The
							// bounds in text were computed before this shift.
							Matrix4 rotation = Matrix4.RotationZ(pathLabel.Angle);
							float num2 = EstimateTextWidth(pathLabel);
							if (pathLabel.Alignment == PathLabel.Alignment2.Center)
							{
								pathLabel.Position += rotation.TransformPoint(new Vector32(-num2 / 2f, 0.0, 0.0)).XY;
							}
							else if (pathLabel.Alignment == PathLabel.Alignment2.Right)
							{
								pathLabel.Position += rotation.TransformPoint(new Vector32(0f - num2, 0.0, 0.0)).XY;
							}
							// A label with empty text is still shifted but produces no record.
							if (!string.IsNullOrEmpty(pathLabel.Text))
							{
								// Labels with any of these properties set are rejected, which
								// aborts the whole page write.
								if (pathLabel.IsVisible || pathLabel.IsLocked || pathLabel.Offset != 0f || pathLabel.Skew != 0f || pathLabel.Scale2 != 1f)
								{
									throw new Exception(ResourceStringLoader.LookupString(1372518241));
								}
								// Label record: the box, position, size, angle and depth, then a
								// looked-up separator, the font name, a marker and the text, which
								// comes last.
								writer.Write(ResourceStringLoader.LookupString(1372518178) + text + ResourceStringLoader.LookupString(1372535064) + pathLabel.Position.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + pathLabel.Position.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372535064) + pathLabel.Size.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372535064) + pathLabel.Angle.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372535064) + pathLabel.depth + ResourceStringLoader.LookupString(1372518190) + pathLabel.FontName + ResourceStringLoader.LookupString(1372573787) + pathLabel.Text);
								writer.WriteLine(string.Empty, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else
						{
							ArcShape arcShape = element as ArcShape;
							if (arcShape != null)
							{
								System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
								System.Collections.Generic.List<Vector2> points = new System.Collections.Generic.List<Vector2>();
								// Collect fills points using the page box. Only every other point
								// is written, because m steps by 2: with 6 points, indices 0, 2
								// and 4 are written.
								arcShape.Collect(ref points, ref indices, pageBounds);
								writer.Write(ResourceStringLoader.LookupString(1372517380) + text + ResourceStringLoader.LookupString(1372535064) + arcShape.depth + ResourceStringLoader.LookupString(1372535064) + 0 + ResourceStringLoader.LookupString(1372535064) + 0 + ResourceStringLoader.LookupString(1372535064) + 0, System.Globalization.CultureInfo.InvariantCulture);
								for (int m = 0; m < points.Count; m += 2)
								{
									writer.Write(ResourceStringLoader.LookupString(1372535064) + points[m].X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + points[m].Y.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
								}
								writer.WriteLine(string.Empty, System.Globalization.CultureInfo.InvariantCulture);
							}
							else
							{
								EllipticalArc ellipticalArc = element as EllipticalArc;
								if (ellipticalArc != null)
								{
									System.Collections.Generic.List<int> indices2 = new System.Collections.Generic.List<int>();
									System.Collections.Generic.List<Vector2> points2 = new System.Collections.Generic.List<Vector2>();
									// Same record format and every-other-point stepping as the
									// ArcShape branch.
									ellipticalArc.Collect(ref points2, ref indices2, pageBounds);
									writer.Write(ResourceStringLoader.LookupString(1372517380) + text + ResourceStringLoader.LookupString(1372535064) + ellipticalArc.depth + ResourceStringLoader.LookupString(1372535064) + 0 + ResourceStringLoader.LookupString(1372535064) + 0 + ResourceStringLoader.LookupString(1372535064) + 0, System.Globalization.CultureInfo.InvariantCulture);
									for (int n = 0; n < points2.Count; n += 2)
									{
										writer.Write(ResourceStringLoader.LookupString(1372535064) + points2[n].X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + points2[n].Y.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
									}
									writer.WriteLine(string.Empty, System.Globalization.CultureInfo.InvariantCulture);
								}
								else
								{
									throw new Exception(ResourceStringLoader.LookupString(1372518165));
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// For edged shapes InitStyle runs twice: once into the accumulating bounds, and once into a
	/// fresh box. The thickness margin is then based only on this shape's extent, not on everything
	/// already accumulated.
	/// </summary>
	private static void ExpandPathBounds(PathShape shape, BoundingBox2 bounds)
	{
		shape.InitStyle(bounds);
		if (shape.Edges.Count > 0)
		{
			// The shape's own bounds are widened by the thickness on every side when the shape has
			// edges. For example, a box from 0 to 10 with thickness 2 becomes −2 to 12.
			BoundingBox2 shapeBounds = new BoundingBox2();
			shape.InitStyle(shapeBounds);
			Vector2 min = new Vector2(shapeBounds.Min.X - shape.Thickness, shapeBounds.Min.Y - shape.Thickness);
			Vector2 max = new Vector2(shapeBounds.Max.X + shape.Thickness, shapeBounds.Max.Y + shape.Thickness);
			bounds.Include(min);
			bounds.Include(max);
		}
	}

	/// <summary>
	/// A non-zero Length is returned as it is, without scaling by Size. Otherwise each character
	/// adds a unit width and the sum is multiplied by Size. Whitespace is checked first, then the
	/// three looked-up sets, then uppercase. For example, size 10 with one uppercase and one
	/// lowercase letter outside the sets, plus a space, gives (0.87 + 0.65 + 0.35) × 10 = 18.7.
	/// </summary>
	private static float EstimateTextWidth(PathLabel label)
	{
		if (label.Length != 0f)
		{
			return label.Length;
		}
		float num = 0f;
		for (int i = 0; i < label.Text.Length; i++)
		{
			char character = label.Text[i];
			if (char.IsWhiteSpace(character))
			{
				num += 0.35f;
				continue;
			}
			string narrowCharacters = ResourceStringLoader.LookupString(1372518139);
			if (narrowCharacters.Contains(character))
			{
				num += 0.35f;
				continue;
			}
			string wideCharacters = ResourceStringLoader.LookupString(1372518123);
			if (wideCharacters.Contains(character))
			{
				num += 1f;
				continue;
			}
			string widestCharacters = ResourceStringLoader.LookupString(1372518096);
			if (widestCharacters.Contains(character))
			{
				num += 1.09f;
				continue;
			}
			if (char.IsUpper(character))
			{
				num += 0.87f;
				continue;
			}
			num += 0.65f;
		}
		return label.Size * num;
	}

	/// <summary>
	/// Corners are relative to Position: ±width across, and from −0.3 × Size below to Size above.
	/// Left alignment starts at 0, Center halves the width, and Right ends at 0. Each corner is
	/// rotated by Angle before being added. For example, position (5,5), Size 10, width 20, Left,
	/// angle 0 spans X 5 to 25 and Y 2 to 15.
	/// </summary>
	private static void AddLabelBounds(PathLabel label, BoundingBox2 bounds)
	{
		float num = EstimateTextWidth(label);
		Vector2 lowerLeft = new Vector2(0f - num, (double)(0f - label.Size) * 0.3);
		Vector2 lowerRight = new Vector2(num, (double)(0f - label.Size) * 0.3);
		Vector2 upperLeft = new Vector2(0f - num, label.Size);
		Vector2 upperRight = new Vector2(num, label.Size);
		if (label.Alignment == PathLabel.Alignment2.Left)
		{
			lowerLeft.X = 0.0;
			upperLeft.X = 0.0;
		}
		else if (label.Alignment == PathLabel.Alignment2.Center)
		{
			lowerLeft.X *= 0.5;
			lowerRight.X *= 0.5;
			upperLeft.X *= 0.5;
			upperRight.X *= 0.5;
		}
		else if (label.Alignment == PathLabel.Alignment2.Right)
		{
			lowerRight.X = 0.0;
			upperRight.X = 0.0;
		}
		lowerLeft.Rotate(label.Angle);
		lowerRight.Rotate(label.Angle);
		upperLeft.Rotate(label.Angle);
		upperRight.Rotate(label.Angle);
		bounds.Include(label.Position + lowerLeft);
		bounds.Include(label.Position + lowerRight);
		bounds.Include(label.Position + upperLeft);
		bounds.Include(label.Position + upperRight);
	}

	/// <summary>
	/// Composites recurse into their children, so an empty composite adds nothing. Path shapes and
	/// labels use their own bound rules, and every other element adds itself through InitStyle.
	/// </summary>
	private static void AddBounds(ElementBase element, BoundingBox2 bounds)
	{
		if (element is CompositeNode compositeNode)
		{
			foreach (ElementBase child in compositeNode.children)
			{
				AddBounds(child, bounds);
			}
			return;
		}
		if (element is PathShape pathShape)
		{
			ExpandPathBounds(pathShape, bounds);
			return;
		}
		if (element is PathLabel pathLabel)
		{
			AddLabelBounds(pathLabel, bounds);
			return;
		}
		element.InitStyle(bounds);
	}

	/// <summary>
	/// Filled by ParseTraceResult. Succeeded starts true and becomes false on the failure keyword
	/// or on any parse exception. Shapes keeps the order in which they appear in the output.
	/// </summary>
	public sealed class TraceResult
	{
		public bool Succeeded;

		public bool HasHoles;

		public string Name;

		public string Description;

		public string Label;

		public int Mode;

		public System.Collections.Generic.List<TraceShape> Shapes = new System.Collections.Generic.List<TraceShape>();
	}

	/// <summary>
	/// Process that owns a temporary directory and result path after it is handed them. It reports
	/// the outcome of one run through a completion task instead of through the task returned by
	/// RunAsync.
	/// </summary>
	public sealed class TraceProcess : System.Diagnostics.Process
	{
		private readonly string tempDirectory;

		private readonly string resultPath;

		/// <summary>
		/// Written only by RunAsync and read through GetCompletionTask. Once it is set, later
		/// TrySetException calls have no effect.
		/// </summary>
		private readonly System.Threading.Tasks.TaskCompletionSource<bool> completion = new System.Threading.Tasks.TaskCompletionSource<bool>();

		public TraceProcess(string tempDirectory, string resultPath, System.Diagnostics.ProcessStartInfo startInfo)
		{
			this.tempDirectory = tempDirectory;
			this.resultPath = resultPath;
			StartInfo = startInfo;
			// EnableRaisingEvents makes the process raise Exited, for whoever waits on this
			// instance.
			EnableRaisingEvents = true;
		}

		public System.Threading.Tasks.Task GetCompletionTask()
		{
			return completion.Task;
		}

		/// <summary>
		/// After a failed wait the completion is faulted with a message about memory or time, but
		/// the method keeps going: the directory is still removed and later checks still run. Any
		/// later exception, including SetResult on an already faulted source, lands in the catch,
		/// where TrySetException changes nothing.
		/// </summary>
		public async System.Threading.Tasks.Task RunAsync(int timeout, double memoryLimit)
		{
			try
			{
				// The first whitespace-separated token of the arguments, used only to label
				// failure reports.
				string command = StartInfo.Arguments.Split()[0];
				System.Text.StringBuilder output = ProcessRunner.StartCapturedProcess(this);
				ValueTuple<bool, ProcessRunner.ProcessWaitResult> waitResult = await ProcessRunner.WaitForProcessAsync(this, timeout, memoryLimit);
				bool completed = waitResult.Item1;
				ProcessRunner.ProcessWaitResult reason = waitResult.Item2;
				WaitForExit();
				if (!completed)
				{
					string message = string.Empty;
					if (reason == ProcessRunner.ProcessWaitResult.MemoryExceeded)
					{
						// The limit is divided by 1,000,000 for the message. For example,
						// 2,000,000,000 appears as 2000.
						message = ResourceStringLoader.LookupString(1372517081) + (memoryLimit / 1000000.0) + ResourceStringLoader.LookupString(1372476573);
					}
					if (reason == ProcessRunner.ProcessWaitResult.TimedOut)
					{
						message = ResourceStringLoader.LookupString(1372517017) + timeout + ResourceStringLoader.LookupString(1372476509);
					}
					completion.TrySetException(ProcessRunner.BuildFailure(message, output.ToString(), command, this));
				}
				// Removed after the process exits but before the exit code and log checks, so the
				// directory is gone even when those checks throw.
				if (System.IO.Directory.Exists(tempDirectory))
				{
					System.IO.Directory.Delete(tempDirectory, recursive: true);
				}
				ProcessRunner.ThrowOnExitCode(ExitCode, ToolFileName, command, output.ToString());
				if (!System.IO.File.Exists(resultPath))
				{
					// A run that exits cleanly but writes no result file still faults the
					// completion task.
					throw new Exception(ResourceStringLoader.LookupString(1372516955));
				}
				CheckLogForErrors(resultPath);
				completion.SetResult(true);
			}
			catch (Exception ex)
			{
				completion.TrySetException(ex);
			}
		}
	}

	/// <summary>
	/// One shape from the parsed output. Both boxes stay null until their keywords appear, and
	/// IsOutline starts true until a keyword clears it.
	/// </summary>
	public sealed class TraceShape
	{
		public Tuple<int, int> PageSize;

		public BoundingBox2 FirstBounds;

		public BoundingBox2 SecondBounds;

		public string Text;

		public System.Xml.Linq.XElement XmlData;

		public bool IsOutline = true;
	}
}
