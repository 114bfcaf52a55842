/*
 * Builds command lines for an external converter executable, runs it through the ProcessRunner
 * base with a timeout and a memory limit, and reads back what it writes. Each public Convert
 * method wraps its paths, then joins a resolved command token and its fields with Separator,
 * sending booleans as 0 or 1. After a synchronous run it returns a reader over the output
 * directory, checks the output's first line with ThrowOnErrorFile, or parses a line-based result
 * file into ConversionResult. The drawing-based methods first serialize drawings into a temporary
 * directory through WriteDrawings and WriteElement, which use AddBounds for boxes.
 * StartConversionAsync hands that directory to a ConversionProcess, which deletes it after exit
 * and completes the returned task.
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

internal sealed partial class ExternalConverter : ProcessRunner
{
	/// <summary>
	/// Resolved once when the type initializes. It is used as the process working directory and as
	/// the fallback whenever a method's workingDirectory argument is null.
	/// </summary>
	public static readonly string WorkingDirectory = StringResolver.ResolveString(-1736936983);

	/// <summary>
	/// Separator and CoordinateSeparator are re-resolved on every access. Separator divides the
	/// fields of each command line and output record; CoordinateSeparator joins an X with its Y and
	/// the values inside one group.
	/// </summary>
	private static string Separator
	{
		get { return StringResolver.ResolveString(-1736853839); }
	}

	private static string CoordinateSeparator
	{
		get { return StringResolver.ResolveString(-1736868622); }
	}

	private static string ConverterExecutable
	{
		get { return StringResolver.ResolveString(-1736911546); }
	}

	/// <summary>
	/// Runs the converter synchronously and returns a reader over outputPath. CreateTempWorkspace
	/// makes outputPath before the process starts, and it is handed back through the out parameter
	/// so the caller owns it. The three flags are sent as 0 or 1 after the input and output fields.
	/// </summary>
	public static TempDirectoryReader ConvertFile(string inputPath, out string outputPath, bool firstOption, bool secondOption, bool thirdOption, int timeout, double memoryLimit)
	{
		inputPath = WrapInQuotes(inputPath);
		int first = firstOption ? 1 : 0;
		int second = secondOption ? 1 : 0;
		int third = thirdOption ? 1 : 0;
		outputPath = CreateTempWorkspace();
		ProcessStartInfo startInfo = CreateStartInfo(StringResolver.ResolveString(-1736936971) + inputPath + Separator + outputPath + Separator + first.ToString() + Separator + second.ToString() + Separator + third.ToString(), WorkingDirectory, ConverterExecutable);
		try
		{
			RunProcess(startInfo, timeout, memoryLimit, WorkingDirectory);
		}
		catch (Exception)
		{
			// On any failure the folder containing outputPath is removed, a failed delete is
			// ignored, and the original exception is rethrown with its stack intact.
			try
			{
				Directory.Delete(Path.GetDirectoryName(outputPath), true);
			}
			catch
			{
			}
			throw;
		}
		return new TempDirectoryReader(outputPath, Encoding.Default);
	}

	/// <summary>
	/// Same flow as ConvertFile, but the scale is sent as the third field, ahead of the two flags.
	/// </summary>
	public static TempDirectoryReader ConvertFileScaled(string inputPath, out string outputPath, int scale, bool firstOption, bool secondOption, int timeout, double memoryLimit)
	{
		inputPath = WrapInQuotes(inputPath);
		int first = firstOption ? 1 : 0;
		int second = secondOption ? 1 : 0;
		outputPath = CreateTempWorkspace();
		ProcessStartInfo startInfo = CreateStartInfo(StringResolver.ResolveString(-1736937009) + inputPath + Separator + outputPath + Separator + scale.ToString() + Separator + first.ToString() + Separator + second.ToString(), WorkingDirectory, ConverterExecutable);
		try
		{
			RunProcess(startInfo, timeout, memoryLimit, WorkingDirectory);
		}
		catch (Exception)
		{
			try
			{
				Directory.Delete(Path.GetDirectoryName(outputPath), true);
			}
			catch
			{
			}
			throw;
		}
		return new TempDirectoryReader(outputPath, Encoding.Default);
	}

	/// <summary>
	/// Sends every input in one call, joined with a resolved list separator, then checks the
	/// output's first line for an error marker. The list is modified in place, so the caller sees
	/// the wrapped entries afterwards.
	/// </summary>
	public static void ConvertFileList(List<string> inputPaths, string outputPath, int timeout, double memoryLimit)
	{
		for (int i = 0; i < inputPaths.Count; i++)
		{
			// An entry is wrapped on both sides with the same resolved string only when neither
			// its first nor its last character is a double quote; a quote at either end leaves it
			// as it is. An empty entry has no index 0, so reading it throws.
			if (inputPaths[i][0] != '"' && inputPaths[i][inputPaths[i].Length - 1] != '"')
			{
				inputPaths[i] = StringResolver.ResolveString(-1736906155) + inputPaths[i] + StringResolver.ResolveString(-1736906155);
			}
		}
		string joined = string.Join(StringResolver.ResolveString(-1736905741), inputPaths);
		RunProcess(CreateStartInfo(StringResolver.ResolveString(-1736937023) + joined + Separator + outputPath, WorkingDirectory, ConverterExecutable), timeout, memoryLimit, WorkingDirectory);
		ThrowOnErrorFile(outputPath);
	}

	/// <summary>
	/// FormatGroups flattens the group lists into the last field. Only a null workingDirectory
	/// falls back to the default; an empty string is passed on as it is.
	/// </summary>
	public static void ConvertPaths(string inputPath, string sourcePath, string outputPath, int mode, bool option, List<List<int>> groups, int timeout, double memoryLimit, string workingDirectory)
	{
		inputPath = WrapInQuotes(inputPath);
		sourcePath = WrapInQuotes(sourcePath);
		string groupText = FormatGroups(groups);
		RunProcess(CreateStartInfo(StringResolver.ResolveString(-1736937008) + inputPath + Separator + sourcePath + Separator + outputPath + Separator + mode.ToString() + Separator + (option ? 1 : 0).ToString() + Separator + groupText, workingDirectory ?? WorkingDirectory, ConverterExecutable), timeout, memoryLimit, workingDirectory ?? WorkingDirectory);
		ThrowOnErrorFile(outputPath);
	}

	/// <summary>
	/// Loads the drawing file with DrawingLoader and hands the drawings to StartConversionAsync, so
	/// the task returned is the one that ConversionProcess completes.
	/// </summary>
	public static Task ConvertDocumentAsync(string inputPath, string drawingPath, string outputPath, int mode, bool option, bool opaque, List<List<int>> groups, int timeout, double memoryLimit, string workingDirectory)
	{
		inputPath = WrapInQuotes(inputPath);
		List<DrawingLoader.Drawing> drawings = DrawingLoader.LoadFile(drawingPath, true, true, true, (Dictionary<string, string[]>)null);
		return StartConversionAsync(inputPath, drawings, outputPath, mode, option, opaque, groups, timeout, memoryLimit, workingDirectory);
	}

	/// <summary>
	/// Synchronous counterpart of StartConversionAsync. The drawings are written to a fresh temp
	/// directory, the converter reads them from there, and the finally block removes the directory
	/// whether the run or the error check succeeds or throws. inputPath is used exactly as given,
	/// not wrapped.
	/// </summary>
	public static void ConvertLayers(string inputPath, List<DrawingLoader.Drawing> drawings, string outputPath, int mode, bool option, bool opaque, List<List<int>> groups, int timeout, double memoryLimit, string workingDirectory)
	{
		string tempDirectory = CreateTempDirectory();
		try
		{
			WriteDrawings(drawings, tempDirectory, opaque);
			string groupText = FormatGroups(groups);
			string arguments = StringResolver.ResolveString(-1736937178) + inputPath + Separator + WrapInQuotes(tempDirectory) + Separator + WrapInQuotes(outputPath) + Separator + mode.ToString() + Separator + (option ? 1 : 0).ToString() + Separator + groupText;
			RunProcess(CreateStartInfo(arguments, workingDirectory ?? WorkingDirectory, ConverterExecutable), timeout, memoryLimit, workingDirectory ?? WorkingDirectory);
			ThrowOnErrorFile(outputPath);
		}
		finally
		{
			try
			{
				if (Directory.Exists(tempDirectory))
				{
					Directory.Delete(tempDirectory, true);
				}
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Starts the converter without waiting and returns a task that ConversionProcess completes
	/// once the process has exited and its output has been checked. Once the process is started,
	/// deleting the temp directory is the process object's job; the catch below cleans up only when
	/// writing, formatting or starting throws first.
	/// </summary>
	public static Task StartConversionAsync(string inputPath, List<DrawingLoader.Drawing> drawings, string outputPath, int mode, bool option, bool opaque, List<List<int>> groups, int timeout, double memoryLimit, string workingDirectory)
	{
		string tempDirectory = CreateTempDirectory();
		try
		{
			WriteDrawings(drawings, tempDirectory, opaque);
			string groupText = FormatGroups(groups);
			// Like ConvertLayers, this quotes the temp directory and output path here, so paths
			// containing spaces survive the argument split.
			string arguments = StringResolver.ResolveString(-1736937178) + inputPath + Separator + WrapInQuotes(tempDirectory) + Separator + WrapInQuotes(outputPath) + Separator + mode.ToString() + Separator + (option ? 1 : 0).ToString() + Separator + groupText;
			ProcessStartInfo startInfo = CreateStartInfo(arguments, workingDirectory ?? WorkingDirectory, ConverterExecutable);
			ConversionProcess process = new ConversionProcess(tempDirectory, outputPath, startInfo);
			// Not awaited: StartAsync records every outcome, including its own exceptions, in the
			// completion source that WaitForResult exposes.
			process.StartAsync(timeout, memoryLimit);
			return process.WaitForResult();
		}
		catch (Exception)
		{
			try
			{
				if (Directory.Exists(tempDirectory))
				{
					Directory.Delete(tempDirectory, true);
				}
			}
			catch
			{
			}
			throw;
		}
	}

	/// <summary>
	/// Smallest variant: input, output and mode, followed by the error check on the output file.
	/// </summary>
	public static void ConvertSimple(string inputPath, string outputPath, int mode, int timeout, double memoryLimit, string workingDirectory)
	{
		inputPath = WrapInQuotes(inputPath);
		RunProcess(CreateStartInfo(StringResolver.ResolveString(-1736937161) + inputPath + Separator + outputPath + Separator + mode.ToString(), workingDirectory ?? WorkingDirectory, ConverterExecutable), timeout, memoryLimit, workingDirectory ?? WorkingDirectory);
		ThrowOnErrorFile(outputPath);
	}

	/// <summary>
	/// Takes the path NumberFormat produces and, when TempDirectoryOverride is set, keeps only its
	/// file name and places it under the override directory.
	/// </summary>
	private static string GetTempFilePath(string fileName)
	{
		string path = NumberFormat.GetTempFilePath(fileName);
		if (TempDirectoryOverride != null)
		{
			path = Path.Combine(TempDirectoryOverride, Path.GetFileName(path));
		}
		return path;
	}

	/// <summary>
	/// The converter writes a text result to a temp file, which ParseResult parses and the finally
	/// block deletes even when the run or the parse throws. A null or empty workingDirectory
	/// selects the default for the start info, while RunProcess always gets the default directory.
	/// </summary>
	public static ConversionResult ConvertAndParse(string inputPath, bool firstOption, int timeout, double memoryLimit, string workingDirectory, bool secondOption)
	{
		inputPath = WrapInQuotes(inputPath);
		int first = firstOption ? 1 : 0;
		int second = secondOption ? 1 : 0;
		string resultPath = GetTempFilePath(StringResolver.ResolveString(-1736923727));
		string arguments = StringResolver.ResolveString(-1736937209) + inputPath + Separator + resultPath + Separator + first.ToString() + Separator + second.ToString();
		ProcessStartInfo startInfo = string.IsNullOrEmpty(workingDirectory)
			? CreateStartInfo(arguments, WorkingDirectory, ConverterExecutable)
			: CreateStartInfo(arguments, workingDirectory, ConverterExecutable);
		try
		{
			RunProcess(startInfo, timeout, memoryLimit, WorkingDirectory);
			return ParseResult(new StringReader(File.ReadAllText(resultPath, Encoding.Default)));
		}
		finally
		{
			try
			{
				File.Delete(resultPath);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Same as ConvertAndParse, with only input and result fields and no flags.
	/// </summary>
	public static ConversionResult ConvertAndParseFile(string inputPath, int timeout, double memoryLimit, string workingDirectory)
	{
		inputPath = WrapInQuotes(inputPath);
		string resultPath = GetTempFilePath(StringResolver.ResolveString(-1736923727));
		string arguments = StringResolver.ResolveString(-1736937191) + inputPath + Separator + resultPath;
		ProcessStartInfo startInfo = string.IsNullOrEmpty(workingDirectory)
			? CreateStartInfo(arguments, WorkingDirectory, ConverterExecutable)
			: CreateStartInfo(arguments, workingDirectory, ConverterExecutable);
		try
		{
			RunProcess(startInfo, timeout, memoryLimit, WorkingDirectory);
			return ParseResult(new StringReader(File.ReadAllText(resultPath, Encoding.Default)));
		}
		finally
		{
			try
			{
				File.Delete(resultPath);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Returns true only when the first line of the result file equals a resolved token; an empty
	/// result file makes the index 0 access throw. Example: an input of C:\work\a.dat gives a
	/// result path of C:\work followed by the resolved suffix.
	/// </summary>
	public static bool ConvertAndVerify(string inputPath, int mode, int timeout, double memoryLimit)
	{
		inputPath = WrapInQuotes(inputPath);
		// The result file is placed next to the input. The quotes around inputPath are stripped
		// before its directory is taken.
		string resultPath = Path.GetDirectoryName(inputPath.Trim('"')) + StringResolver.ResolveString(-1736937197);
		RunProcess(CreateStartInfo(StringResolver.ResolveString(-1736937094) + inputPath + Separator + resultPath + Separator + mode.ToString(), WorkingDirectory, ConverterExecutable), timeout, memoryLimit, WorkingDirectory);
		return File.ReadAllLines(resultPath)[0].Equals(StringResolver.ResolveString(-1736847722));
	}

	/// <summary>
	/// Runs the converter and returns outputPath unchanged. Unlike the methods above, it does not
	/// read the output for an error marker.
	/// </summary>
	public static string ConvertWithArgs(string inputPath, string outputPath, int first, int second, int third, bool option, int timeout, double memoryLimit)
	{
		inputPath = WrapInQuotes(inputPath);
		int flag = option ? 1 : 0;
		RunProcess(CreateStartInfo(StringResolver.ResolveString(-1736937140) + inputPath + Separator + outputPath + Separator + first.ToString() + Separator + second.ToString() + Separator + third.ToString() + Separator + flag.ToString(), WorkingDirectory, ConverterExecutable), timeout, memoryLimit, WorkingDirectory);
		return outputPath;
	}

	/// <summary>
	/// Returns the started process without waiting; the caller must wait on it. factor is formatted
	/// with the invariant culture, so 1.5 is always sent with a dot, whatever the machine's locale.
	/// </summary>
	public static Process StartProcess(string inputPath, int first, float factor, int second, bool option, string outputPath)
	{
		inputPath = WrapInQuotes(inputPath);
		int flag = option ? 1 : 0;
		return ProcessRunner.StartProcess(CreateStartInfo(StringResolver.ResolveString(-1736937146) + inputPath + Separator + outputPath + Separator + first.ToString() + Separator + factor.ToString(CultureInfo.InvariantCulture) + Separator + second.ToString() + Separator + flag.ToString(), WorkingDirectory, ConverterExecutable));
	}

	/// <summary>
	/// Reads only the first line, and its first token (split on spaces and commas) picks the
	/// outcome. One resolved keyword raises NotSupportedException, another raises agv, and anything
	/// else returns normally. The message is the text after the first occurrence of a resolved
	/// marker; if the marker is missing, IndexOf gives -1, start becomes 0 and the whole line is
	/// the message. An empty file gives a null line and the Split call throws.
	/// </summary>
	public static void ThrowOnErrorFile(string path)
	{
		using (StreamReader reader = new StreamReader(path))
		{
			string line = reader.ReadLine();
			string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts[0] == StringResolver.ResolveString(-1736908820))
			{
				int start = line.IndexOf(StringResolver.ResolveString(-1736869976)) + 1;
				string message = line.Substring(start);
				// When the message contains a resolved substring, a resolved suffix is appended
				// before throwing.
				if (message.Contains(StringResolver.ResolveString(-1736937128)))
				{
					message += StringResolver.ResolveString(-1736937283);
				}
				throw new NotSupportedException(message);
			}
			if (parts[0] == StringResolver.ResolveString(-1736937243))
			{
				int start = line.IndexOf(StringResolver.ResolveString(-1736869976)) + 1;
				throw new agv(line.Substring(start));
			}
		}
	}

	/// <summary>
	/// Reads the result line by line and dispatches on each line's first token. shape is the
	/// current shape that later keywords write to. The initial shape is added to Shapes only when
	/// the version line says 1, and another keyword adds a fresh shape and makes it current. Any
	/// exception, such as a missing field, an unparsable number or a margin line before both boxes
	/// exist, ends parsing with Succeeded false but keeps what was filled so far.
	/// </summary>
	private static ConversionResult ParseResult(StringReader reader)
	{
		ConversionResult result = new ConversionResult();
		ParsedShape shape = new ParsedShape();
		result.Succeeded = true;
		result.IsPreview = false;
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
				// The split runs before this check. An empty line yields an empty array, so
				// skipping it here is what keeps parts[0] from throwing.
				if (line == string.Empty)
				{
					continue;
				}
				string keyword = parts[0];
				if (keyword == null)
				{
					continue;
				}
				if (keyword == StringResolver.ResolveString(-1736908820))
				{
					result.Succeeded = false;
					// Split(':')[1] is the text between the first and second colons, leading
					// spaces included: "K: disk full" gives " disk full", and "K:a:b" gives "a". A
					// line with no colon throws, and the catch below handles it.
					result.FailureReason = line.Split(new char[] { ':' })[1];
					if (result.FailureReason.Contains(StringResolver.ResolveString(-1736933455)))
					{
						result.IsPreview = true;
					}
					// A failure line stops parsing at once; lines after it are not read.
					return result;
				}
				else if (keyword == StringResolver.ResolveString(-1736937252))
				{
					result.Label = line.Split(new char[] { ':' })[1];
				}
				else if (keyword == StringResolver.ResolveString(-1736937440))
				{
					result.Caption = line.Split(new char[] { ':' })[1];
				}
				else if (keyword == StringResolver.ResolveString(-1736937268))
				{
					// Any version other than 1 leaves the initial shape out of Shapes, so only
					// shapes started by the new-shape keyword are kept.
					result.Version = int.Parse(parts[1]);
					if (result.Version == 1)
					{
						result.Shapes.Add(shape);
					}
				}
				else if (keyword == StringResolver.ResolveString(-1736937466))
				{
					ParsedShape newShape = new ParsedShape();
					result.Shapes.Add(newShape);
					shape = newShape;
				}
				else if (keyword == StringResolver.ResolveString(-1736937447))
				{
					shape.IsVisible = false;
				}
				else if (keyword == StringResolver.ResolveString(-1736937417))
				{
					// Each box starts empty and grows to hold the two points in fields 1–2 and
					// 3–4, so the corners may come in either order.
					BoundingBox3 box = new BoundingBox3();
					box.Expand(ParsePoint(parts[1], parts[2]));
					box.Expand(ParsePoint(parts[3], parts[4]));
					shape.MinBounds = box;
				}
				else if (keyword == StringResolver.ResolveString(-1736937262))
				{
					BoundingBox3 box = new BoundingBox3();
					box.Expand(ParsePoint(parts[1], parts[2]));
					box.Expand(ParsePoint(parts[3], parts[4]));
					shape.MaxBounds = box;
				}
				else if (keyword == StringResolver.ResolveString(-1736937365))
				{
					// When one box is already set, it is copied into the other. Only when neither
					// is set is a box built from Point2D2.ouv() and the point in fields 1–2, then
					// used for both. Copies keep the two boxes from sharing one object, so later
					// margin offsets are added once to each.
					if (shape.MinBounds != null && shape.MaxBounds != null)
					{
						continue;
					}
					if (shape.MinBounds == null && shape.MaxBounds != null)
					{
						shape.MinBounds = shape.MaxBounds.Copy();
						continue;
					}
					if (shape.MaxBounds == null && shape.MinBounds != null)
					{
						shape.MaxBounds = shape.MinBounds.Copy();
						continue;
					}
					BoundingBox3 box = new BoundingBox3();
					box.Expand(Point2D2.ouv());
					box.Expand(ParsePoint(parts[1], parts[2]));
					shape.MaxBounds = box.Copy();
					shape.MinBounds = box.Copy();
				}
				else if (keyword == StringResolver.ResolveString(-1736937355))
				{
					shape.IsVisible = false;
					shape.Name = line.Split(new char[] { ':' })[1];
				}
				else if (keyword == StringResolver.ResolveString(-1736937379))
				{
					shape.IsVisible = true;
				}
				else if (keyword == StringResolver.ResolveString(-1736909048))
				{
					// Both margins are multiplied by 39.37 and then by 72, and the results are
					// added to both corners of both boxes. Example: margins 1 and 2 give offsets
					// 2834.64 and 5669.28.
					shape.Margins = Tuple.Create<int, int>(int.Parse(parts[1]), int.Parse(parts[2]));
					double offsetX = 39.37 * shape.Margins.Item1 * 72d;
					double offsetY = 39.37 * shape.Margins.Item2 * 72d;
					shape.MinBounds.dxw += new Point2D2(offsetX, offsetY);
					shape.MinBounds.dxv += new Point2D2(offsetX, offsetY);
					shape.MaxBounds.dxw += new Point2D2(offsetX, offsetY);
					shape.MaxBounds.dxv += new Point2D2(offsetX, offsetY);
				}
				else if (keyword == StringResolver.ResolveString(-1736933461))
				{
					// ReadElement consumes the nested lines up to the closing line, so the loop
					// resumes after the block.
					shape.Metadata = ReadElement(StringResolver.ResolveString(-1736933461), reader);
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
	/// Uses the invariant culture, so a dot is always the decimal point whatever the machine's
	/// locale.
	/// </summary>
	private static Point2D2 ParsePoint(string x, string y)
	{
		return new Point2D2(double.Parse(x, CultureInfo.InvariantCulture), double.Parse(y, CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Builds an XElement from lines until one equals a resolved prefix followed by name. A line
	/// whose first token is the resolved child keyword recurses, with the second token as the
	/// child's name and its own terminator. Any other line becomes an attribute named by its first
	/// token, with the remaining tokens joined by Separator. If the reader runs out first, line is
	/// null and Split throws, which ParseResult catches.
	/// </summary>
	private static XElement ReadElement(string name, StringReader reader)
	{
		XElement element = new XElement(name);
		string line;
		while ((line = reader.ReadLine()) != StringResolver.ResolveString(-1736853764) + name)
		{
			string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (line == string.Empty)
			{
				continue;
			}
			if (parts[0] == StringResolver.ResolveString(-1736933504))
			{
				XElement child = ReadElement(parts[1], reader);
				element.Add(child);
			}
			else
			{
				XAttribute attribute = new XAttribute(parts[0], string.Join(Separator, parts.Skip(1).ToArray()));
				element.Add(attribute);
			}
		}
		return element;
	}

	/// <summary>
	/// Values inside a group are joined by CoordinateSeparator, and groups by a resolved list
	/// separator; null gives an empty string. Example: [[1,2],[3]] gives 1, CoordinateSeparator, 2,
	/// the list separator, 3. An empty inner list adds nothing but still gets a separator between
	/// it and its neighbours.
	/// </summary>
	private static string FormatGroups(List<List<int>> groups)
	{
		string result = string.Empty;
		if (groups != null)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				result += string.Join(CoordinateSeparator, groups[i].Select(value => value.ToString()).ToArray());
				if (i != groups.Count - 1)
				{
					result += StringResolver.ResolveString(-1736905741);
				}
			}
		}
		return result;
	}

	private static string FormatPoint(Point2D2 point)
	{
		return point.X.ToString(CultureInfo.InvariantCulture) + CoordinateSeparator + point.Y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Writes dxv and then dxw, each as X and Y. This matches AddPathBounds, which subtracts from
	/// dxv and adds to dxw.
	/// </summary>
	private static string FormatBounds(BoundingBox3 bounds)
	{
		return bounds.dxv.X.ToString(CultureInfo.InvariantCulture) + CoordinateSeparator + bounds.dxv.Y.ToString(CultureInfo.InvariantCulture) + Separator + bounds.dxw.X.ToString(CultureInfo.InvariantCulture) + CoordinateSeparator + bounds.dxw.Y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// First part of every path record: bounds, the color value, the closed flag as 0 or 1, the
	/// style number and the width.
	/// </summary>
	private static string FormatPathHeader(string boundsText, string color, int closed, int style, string width)
	{
		return StringResolver.ResolveString(-1736933411) + boundsText + Separator + color + Separator + closed.ToString() + Separator + style.ToString() + Separator + width;
	}

	/// <summary>
	/// Writes one file per drawing, named from a resolved prefix plus the drawing's index. The
	/// drawing's box is computed over all entities before any line is written, because the header
	/// needs it and WriteElement passes it to the arc emitters. File.AppendText adds to an existing
	/// file rather than replacing it. imageIndex restarts at 0 for each drawing, and image names
	/// also carry the drawing index, so they stay distinct.
	/// </summary>
	private static void WriteDrawings(List<DrawingLoader.Drawing> drawings, string directory, bool opaque)
	{
		for (int i = 0; i < drawings.Count; i++)
		{
			int imageIndex = 0;
			BoundingBox3 bounds = new BoundingBox3();
			foreach (Element2 element in drawings[i].Entities)
			{
				AddBounds(element, bounds);
			}
			using (StreamWriter writer = File.AppendText(directory + StringResolver.ResolveString(-1736933484) + i.ToString()))
			{
				writer.WriteLine(StringResolver.ResolveString(-1736933400) + FormatBounds(bounds), CultureInfo.InvariantCulture);
				foreach (Element2 element in drawings[i].Entities)
				{
					WriteElement(element, writer, directory, i.ToString(), opaque, bounds, ref imageIndex);
				}
			}
		}
	}

	/// <summary>
	/// Writes one element as one or more lines, checking types in the order below. The first match
	/// returns, and an element of no listed type throws. This method changes the element it is
	/// given: plj when opaque is set, and Origin for aligned text.
	/// </summary>
	private static void WriteElement(Element2 element, StreamWriter writer, string directory, string drawingIndex, bool opaque, BoundingBox3 drawingBounds, ref int imageIndex)
	{
		// When opaque is set and the top byte of plj is 0, the low 24 bits are kept and the top
		// byte becomes 0xFF. Example: 0x00336699 becomes 0xFF336699; a nonzero top byte is left as
		// it is.
		if (opaque && (int)((element.plj & 4278190080L) >> 24) == 0)
		{
			element.plj = element.plj & 16777215 | -16777216;
		}
		// These are the element's own bounds, written as the first field of every record it
		// produces.
		BoundingBox3 box = new BoundingBox3();
		AddBounds(element, box);
		string boundsText = FormatBounds(box);

		// A group writes an opening record with its bounds, then its children recursively with the
		// same image counter, then a closing record.
		GroupElement group = element as GroupElement;
		if (group != null)
		{
			writer.Write(StringResolver.ResolveString(-1736933380) + boundsText);
			writer.WriteLine(string.Empty);
			foreach (Element2 child in group.emh)
			{
				WriteElement(child, writer, directory, drawingIndex, opaque, drawingBounds, ref imageIndex);
			}
			writer.Write(StringResolver.ResolveString(-1736933426));
			writer.WriteLine(string.Empty);
			return;
		}

		LineElement line = element as LineElement;
		if (line != null)
		{
			writer.Write(FormatPathHeader(boundsText, line.plj.ToString(), 0, 0, "0"), CultureInfo.InvariantCulture);
			writer.Write(Separator + line.ksq.X.ToString(CultureInfo.InvariantCulture) + CoordinateSeparator + line.ksq.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			writer.Write(Separator + line.ksr.X.ToString(CultureInfo.InvariantCulture) + CoordinateSeparator + line.ksr.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			return;
		}

		PathElement path = element as PathElement;
		if (path != null)
		{
			if (path.emm.Count > 0)
			{
				string header = FormatPathHeader(boundsText, path.plj.ToString(), path.emr ? 1 : 0, (int)path.ems, path.emq.ToString(CultureInfo.InvariantCulture));
				writer.Write(header, CultureInfo.InvariantCulture);
				// Segment indices come in pairs. A new header line is started when a segment's
				// start differs from the previous segment's end in X or Y. Only when the points
				// match in both coordinates do the two segments stay on the same line.
				for (int i = 0; i < path.emm.Count; i += 2)
				{
					// Example: segments A–B, B–C and D–E give one line holding A B B C, then a
					// second line that repeats the header and holds D E.
					if (i > 0 && (path.emk[path.emm[i]].X != path.emk[path.emm[i - 1]].X || path.emk[path.emm[i]].Y != path.emk[path.emm[i - 1]].Y))
					{
						writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
						writer.Write(header, CultureInfo.InvariantCulture);
					}
					writer.Write(Separator + FormatPoint(path.emk[path.emm[i]]), CultureInfo.InvariantCulture);
					writer.Write(Separator + FormatPoint(path.emk[path.emm[i + 1]]), CultureInfo.InvariantCulture);
				}
				writer.WriteLine(string.Empty);
			}
			// Triangles are read from eml three indices at a time and passed through
			// PathIndex.ezb(8).eyu() before writing, with a resolved marker ahead of each
			// resulting polygon. A path carrying emo skips this block and is written as an image
			// instead.
			if (path.eml.Count > 0 && path.emo == null)
			{
				List<List<Point2D2>> polygons = new List<List<Point2D2>>();
				for (int i = 0; i < path.eml.Count; i += 3)
				{
					polygons.Add(new List<Point2D2>
					{
						path.emk[path.eml[i]],
						path.emk[path.eml[i + 1]],
						path.emk[path.eml[i + 2]]
					});
				}
				PathIndex index = new PathIndex(polygons);
				polygons = index.ezb(8).eyu();
				writer.Write(StringResolver.ResolveString(-1736933587) + boundsText + Separator + path.plj.ToString(), CultureInfo.InvariantCulture);
				for (int i = 0; i < polygons.Count; i++)
				{
					writer.Write(StringResolver.ResolveString(-1736933599), CultureInfo.InvariantCulture);
					for (int j = 0; j < polygons[i].Count; j++)
					{
						writer.Write(Separator + FormatPoint(polygons[i][j]), CultureInfo.InvariantCulture);
					}
				}
				writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			}
			if (path.emo != null)
			{
				// An image path must have exactly four points in emk and nothing in emp; otherwise
				// the whole write fails.
				if (path.emk.Count != 4 || path.emp.Count > 0)
				{
					throw new Exception(StringResolver.ResolveString(-1736933581));
				}
				// Example: the third image in drawing 2 gets 2 and counter 2 in its name. The
				// counter is shared through ref with nested groups.
				string imageName = StringResolver.ResolveString(-1736933519) + drawingIndex + StringResolver.ResolveString(-1736862769) + imageIndex.ToString();
				imageIndex++;
				File.WriteAllBytes(directory + StringResolver.ResolveString(-1736853764) + imageName, path.emo);
				writer.Write(StringResolver.ResolveString(-1736933540) + boundsText + Separator + FormatPoint(box.Size()));
				writer.Write(Separator + imageName);
				writer.WriteLine(string.Empty);
			}
			return;
		}

		ImageElement image = element as ImageElement;
		if (image != null)
		{
			// The bytes go to a file named by lfw in the temp directory, and only that name is
			// written, with no bounds.
			File.WriteAllBytes(directory + StringResolver.ResolveString(-1736853764) + image.lfw, image.lfx);
			writer.Write(StringResolver.ResolveString(-1736933549) + image.lfw);
			writer.WriteLine(string.Empty);
			return;
		}

		PathText text = element as PathText;
		if (text != null)
		{
			// Alignment moves Origin along the text's angle: center by half the measured width,
			// right by the full width, left not at all. The move happens before the empty check,
			// and the bounds above were already taken from the unmoved origin.
			FontMetrics metrics = FontMetrics.dmm(text.Angle);
			float width = MeasureText(text);
			if (text.Alignment == PathText.ElementStyle.Center)
			{
				text.Origin = text.Origin + metrics.TransformPoint(new Vector3((double)(-width / 2f), 0d, 0d)).tke;
			}
			else if (text.Alignment == PathText.ElementStyle.Right)
			{
				text.Origin = text.Origin + metrics.TransformPoint(new Vector3((double)(-width), 0d, 0d)).tke;
			}
			if (string.IsNullOrEmpty(text.Text))
			{
				return;
			}
			// Only plain text is accepted; if any of these settings is set, the write aborts.
			if (text.Reversed || text.Mirrored || text.Skew != 0f || text.Spacing != 0f || text.Scale2 != 1f)
			{
				throw new Exception(StringResolver.ResolveString(-1736933728));
			}
			// Tooltip and Text come last, separated by the same resolved marker that
			// ThrowOnErrorFile searches for.
			writer.Write(StringResolver.ResolveString(-1736933657) + boundsText + Separator + FormatPoint(text.Origin) + Separator + text.Size.ToString(CultureInfo.InvariantCulture) + Separator + text.Angle.ToString(CultureInfo.InvariantCulture) + Separator + text.plj.ToString() + StringResolver.ResolveString(-1736933637) + text.Tooltip + StringResolver.ResolveString(-1736869976) + text.Text);
			writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			return;
		}

		ArcOutline2D outline = element as ArcOutline2D;
		if (outline != null)
		{
			List<int> indices = new List<int>();
			List<Point2D2> points = new List<Point2D2>();
			// Emit fills points using the drawing's bounds. indices is filled but not written, and
			// only every other point is kept. Example: six emitted points P0 to P5 write P0, P2
			// and P4.
			outline.Emit(ref points, ref indices, drawingBounds);
			writer.Write(FormatPathHeader(boundsText, outline.plj.ToString(), 0, 0, "0"), CultureInfo.InvariantCulture);
			for (int i = 0; i < points.Count; i += 2)
			{
				writer.Write(Separator + FormatPoint(points[i]), CultureInfo.InvariantCulture);
			}
			writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			return;
		}

		ArcElement arc = element as ArcElement;
		if (arc != null)
		{
			List<int> indices = new List<int>();
			List<Point2D2> points = new List<Point2D2>();
			// Same as the outline case. The outline check runs first, so an element matching both
			// types is written by that branch.
			arc.Emit(ref points, ref indices, drawingBounds);
			writer.Write(FormatPathHeader(boundsText, arc.plj.ToString(), 0, 0, "0"), CultureInfo.InvariantCulture);
			for (int i = 0; i < points.Count; i += 2)
			{
				writer.Write(Separator + FormatPoint(points[i]), CultureInfo.InvariantCulture);
			}
			writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			return;
		}

		throw new Exception(StringResolver.ResolveString(-1736933684));
	}

	/// <summary>
	/// After path.Draw has grown the box, a path with segments widens it by emq on every side.
	/// Example: dxv (0,0), dxw (10,5) and emq 0.5 give (-0.5,-0.5) to (10.5,5.5). The widening
	/// starts from the box's current corners, which in WriteDrawings already hold earlier entities.
	/// </summary>
	private static void AddPathBounds(PathElement path, BoundingBox3 bounds)
	{
		path.Draw(bounds);
		if (path.emm.Count > 0)
		{
			Point2D2 min = new Point2D2(bounds.dxv.X - path.emq, bounds.dxv.Y - path.emq);
			Point2D2 max = new Point2D2(bounds.dxw.X + path.emq, bounds.dxw.Y + path.emq);
			bounds.Expand(min);
			bounds.Expand(max);
		}
	}

	/// <summary>
	/// Estimates the width in units of text.Size from per-character weights; a nonzero FixedWidth
	/// is returned as it is, unscaled. The three resolved character sets are checked before the
	/// uppercase test, so a capital in a set gets that set's weight. Example: Size 2 with two
	/// lowercase letters in none of the sets gives (0.65 + 0.65) × 2 = 2.6.
	/// </summary>
	private static float MeasureText(PathText text)
	{
		if (text.FixedWidth != 0f)
		{
			return text.FixedWidth;
		}
		float width = 0f;
		for (int i = 0; i < text.Text.Length; i++)
		{
			char c = text.Text[i];
			if (char.IsWhiteSpace(c))
			{
				width += 0.35f;
			}
			else if (StringResolver.ResolveString(-1736933842).Contains(c))
			{
				width += 0.35f;
			}
			else if (StringResolver.ResolveString(-1736933826).Contains(c))
			{
				width++;
			}
			else if (StringResolver.ResolveString(-1736933839).Contains(c))
			{
				width += 1.09f;
			}
			else if (char.IsUpper(c))
			{
				width += 0.87f;
			}
			else
			{
				width += 0.65f;
			}
		}
		return text.Size * width;
	}

	/// <summary>
	/// Builds four corners around the origin, from −width to width across and from −0.3 × Size up
	/// to Size. Left alignment clamps the left edge to 0, center halves both edges, and right
	/// clamps the right edge to 0. Each corner is passed through ovx with the angle before the
	/// origin is added. Example: Size 10, width 20 and left alignment give x 0 to 20 and y −3 to 10
	/// before ovx.
	/// </summary>
	private static void AddTextBounds(PathText text, BoundingBox3 bounds)
	{
		float width = MeasureText(text);
		Point2D2 bottomLeft = new Point2D2((double)(-width), -text.Size * 0.3);
		Point2D2 bottomRight = new Point2D2((double)width, -text.Size * 0.3);
		Point2D2 topLeft = new Point2D2((double)(-width), (double)text.Size);
		Point2D2 topRight = new Point2D2((double)width, (double)text.Size);
		if (text.Alignment == PathText.ElementStyle.Left)
		{
			bottomLeft.X = 0d;
			topLeft.X = 0d;
		}
		else if (text.Alignment == PathText.ElementStyle.Center)
		{
			bottomLeft.X *= 0.5;
			bottomRight.X *= 0.5;
			topLeft.X *= 0.5;
			topRight.X *= 0.5;
		}
		else if (text.Alignment == PathText.ElementStyle.Right)
		{
			bottomRight.X = 0d;
			topRight.X = 0d;
		}
		bottomLeft.ovx((double)text.Angle);
		bottomRight.ovx((double)text.Angle);
		topLeft.ovx((double)text.Angle);
		topRight.ovx((double)text.Angle);
		bounds.Expand(text.Origin + bottomLeft);
		bounds.Expand(text.Origin + bottomRight);
		bounds.Expand(text.Origin + topLeft);
		bounds.Expand(text.Origin + topRight);
	}

	/// <summary>
	/// Groups recurse into their children, and paths and text use the widened and measured bounds
	/// above. Any other element adds itself through Draw.
	/// </summary>
	private static void AddBounds(Element2 element, BoundingBox3 bounds)
	{
		GroupElement group = element as GroupElement;
		if (group != null)
		{
			foreach (Element2 child in group.emh)
			{
				AddBounds(child, bounds);
			}
			return;
		}
		PathElement path = element as PathElement;
		if (path != null)
		{
			AddPathBounds(path, bounds);
			return;
		}
		PathText text = element as PathText;
		if (text != null)
		{
			AddTextBounds(text, bounds);
			return;
		}
		element.Draw(bounds);
	}

	/// <summary>
	/// Only ParseResult fills this. Succeeded starts true and turns false on a failure line or any
	/// parse error; IsPreview is set when the failure reason holds a resolved substring.
	/// </summary>
	public sealed class ConversionResult
	{
		public bool Succeeded;
		public bool IsPreview;
		public string FailureReason;
		public string Label;
		public string Caption;
		public int Version;
		public List<ParsedShape> Shapes = new List<ParsedShape>();
	}

	/// <summary>
	/// Runs one conversion and reports the outcome through a TaskCompletionSource rather than
	/// through StartAsync's own task. EnableRaisingEvents is set so the process raises its Exited
	/// event.
	/// </summary>
	public sealed class ConversionProcess : Process
	{
		private readonly string tempDirectory;
		private readonly string outputPath;
		private readonly TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();

		public ConversionProcess(string tempDirectory, string outputPath, ProcessStartInfo startInfo)
		{
			this.tempDirectory = tempDirectory;
			this.outputPath = outputPath;
			StartInfo = startInfo;
			EnableRaisingEvents = true;
		}

		public Task WaitForResult()
		{
			return completion.Task;
		}

		public async Task StartAsync(int timeout, double memoryLimit)
		{
			try
			{
				// The first whitespace-separated token of the arguments, used to name the command
				// in error messages.
				string command = StartInfo.Arguments.Split()[0];
				StringBuilder output = ProcessRunner.StartCapturingOutput(this);
				(bool finished, ProcessRunner.WaitOutcome outcome) = await ProcessRunner.WaitForExitAsync(this, timeout, memoryLimit);
				// Blocks until the process has exited, so that ExitCode below can be read.
				WaitForExit();
				// A timeout and a memory overrun each get a reason; memoryLimit is shown divided
				// by 1e6, so 2e9 reads 2000. The completion source keeps only its first outcome,
				// so this exception stays the result even though the steps below still run and may
				// throw.
				if (!finished)
				{
					string reason = string.Empty;
					if (outcome == ProcessRunner.WaitOutcome.MemoryExceeded)
					{
						reason = StringResolver.ResolveString(-1736936952) + (memoryLimit / 1e+06).ToString() + StringResolver.ResolveString(-1736910055);
					}
					if (outcome == ProcessRunner.WaitOutcome.TimedOut)
					{
						reason = StringResolver.ResolveString(-1736936888) + timeout.ToString() + StringResolver.ResolveString(-1736909991);
					}
					completion.TrySetException(ProcessRunner.BuildProcessError(reason, output.ToString(), command, this));
				}
				// The temp directory is removed before the exit code and output are checked, so it
				// is gone whether those checks pass or throw.
				if (Directory.Exists(tempDirectory))
				{
					Directory.Delete(tempDirectory, true);
				}
				// ThrowOnExitCode, the existence check and ThrowOnErrorFile run in this order. The
				// first one to throw is caught below, and its exception becomes the task's
				// exception.
				ProcessRunner.ThrowOnExitCode(ExitCode, ExternalConverter.WorkingDirectory, command, output.ToString());
				if (!File.Exists(outputPath))
				{
					throw new Exception(StringResolver.ResolveString(-1736937074));
				}
				ExternalConverter.ThrowOnErrorFile(outputPath);
				completion.SetResult(true);
			}
			catch (Exception ex)
			{
				completion.TrySetException(ex);
			}
		}
	}

	/// <summary>
	/// One shape from the result file. IsVisible starts true; Margins stays null unless a margin
	/// line is read, and MinBounds and MaxBounds stay null until a bounds line or the fallback
	/// fills them.
	/// </summary>
	public sealed class ParsedShape
	{
		public Tuple<int, int> Margins;
		public BoundingBox3 MinBounds;
		public BoundingBox3 MaxBounds;
		public string Name;
		public XElement Metadata;
		public bool IsVisible = true;
	}
}
