using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

internal sealed partial class ToolRunner : ToolHost {
	public static readonly string ToolPath = StringTable.Get(-1170455961);

	public static ToolHost.TextResult RunWithOutputFile(string inputPath, out string outputPath, bool optionA, bool optionB, bool optionC, int retries, double timeout) {
		string separator = StringTable.Get(-1170372156);
		inputPath = ToolHost.Quote(inputPath);
		int flagA = optionA ? 1 : 0;
		int flagB = optionB ? 1 : 0;
		int flagC = optionC ? 1 : 0;
		outputPath = ToolHost.CreateTempFilePath();
		ProcessStartInfo startInfo = ToolHost.CreateStartInfo(StringTable.Get(-1170455949) + inputPath + separator + ToolHost.Quote(outputPath) + separator + flagA.ToString() + separator + flagB.ToString() + separator + flagC.ToString(), ToolPath, StringTable.Get(-1170412951));
		try {
			ToolHost.RunProcess(startInfo, retries, timeout, ToolPath);
		} catch (Exception) {
			try {
				Directory.Delete(Path.GetDirectoryName(outputPath), true);
			} catch {
			}
			throw;
		}
		return new ToolHost.TextResult(outputPath, Encoding.Default);
	}

	public static ToolHost.TextResult RunWithOutputFileMode(string inputPath, out string outputPath, int mode, bool optionA, bool optionB, int retries, double timeout) {
		string separator = StringTable.Get(-1170372156);
		inputPath = ToolHost.Quote(inputPath);
		int flagA = optionA ? 1 : 0;
		int flagB = optionB ? 1 : 0;
		outputPath = ToolHost.CreateTempFilePath();
		ProcessStartInfo startInfo = ToolHost.CreateStartInfo(StringTable.Get(-1170455991) + inputPath + separator + ToolHost.Quote(outputPath) + separator + mode.ToString() + separator + flagA.ToString() + separator + flagB.ToString(), ToolPath, StringTable.Get(-1170412951));
		try {
			ToolHost.RunProcess(startInfo, retries, timeout, ToolPath);
		} catch (Exception) {
			try {
				Directory.Delete(Path.GetDirectoryName(outputPath), true);
			} catch {
			}
			throw;
		}
		return new ToolHost.TextResult(outputPath, Encoding.Default);
	}

	public static void RunWithArgumentList(List<string> arguments, string outputPath, int retries, double timeout) {
		string quote = StringTable.Get(-1170417871);
		for (int i = 0; i < arguments.Count; i++) {
			if (arguments[i][0] != '"' && arguments[i][arguments[i].Length - 1] != '"') {
				arguments[i] = quote + arguments[i] + quote;
			}
		}
		string joined = string.Join(StringTable.Get(-1170418261), arguments);
		ToolHost.RunProcess(ToolHost.CreateStartInfo(StringTable.Get(-1170455969) + joined + StringTable.Get(-1170372156) + outputPath, ToolPath, StringTable.Get(-1170412951)), retries, timeout, ToolPath);
		CheckResultFile(outputPath);
	}

	public static void RunWithPathData(string sourcePath, string dataPath, string outputPath, int mode, bool option, List<List<int>> pageGroups, int retries, double timeout, string toolPath) {
		string separator = StringTable.Get(-1170372156);
		sourcePath = ToolHost.Quote(sourcePath);
		dataPath = ToolHost.Quote(dataPath);
		string pages = FormatPageGroups(pageGroups);
		string tool = toolPath ?? ToolPath;
		ToolHost.RunProcess(ToolHost.CreateStartInfo(StringTable.Get(-1170455984) + sourcePath + separator + dataPath + separator + ToolHost.Quote(outputPath) + separator + mode.ToString() + separator + (option ? 1 : 0).ToString() + separator + pages, tool, StringTable.Get(-1170412951)), retries, timeout, tool);
		CheckResultFile(outputPath);
	}

	public static Task RunWithSourceFileAsync(string sourcePath, string shapeFile, string outputPath, int mode, bool option, bool forceOpaque, List<List<int>> pageGroups, int retries, double timeout, string toolPath) {
		sourcePath = ToolHost.Quote(sourcePath);
		List<ShapeLoader.ShapeItem> shapes = ShapeLoader.Load(shapeFile, true, true, true, null);
		return RunWithShapesAsync(sourcePath, shapes, outputPath, mode, option, forceOpaque, pageGroups, retries, timeout, toolPath);
	}

	public static void RunWithShapes(string sourcePath, List<ShapeLoader.ShapeItem> shapes, string outputPath, int mode, bool option, bool forceOpaque, List<List<int>> pageGroups, int retries, double timeout, string toolPath) {
		string separator = StringTable.Get(-1170372156);
		string tempDirectory = ToolHost.CreateTempDirectory();
		try {
			WriteShapes(shapes, tempDirectory, forceOpaque);
			string pages = FormatPageGroups(pageGroups);
			string arguments = StringTable.Get(-1170455902) + sourcePath + separator + ToolHost.Quote(tempDirectory) + separator + ToolHost.Quote(outputPath) + separator + mode.ToString() + separator + (option ? 1 : 0).ToString() + separator + pages;
			string tool = toolPath ?? ToolPath;
			ToolHost.RunProcess(ToolHost.CreateStartInfo(arguments, tool, StringTable.Get(-1170412951)), retries, timeout, tool);
			CheckResultFile(outputPath);
		} finally {
			try {
				if (Directory.Exists(tempDirectory)) {
					Directory.Delete(tempDirectory, true);
				}
			} catch {
			}
		}
	}

	public static Task RunWithShapesAsync(string sourcePath, List<ShapeLoader.ShapeItem> shapes, string outputPath, int mode, bool option, bool forceOpaque, List<List<int>> pageGroups, int retries, double timeout, string toolPath) {
		string separator = StringTable.Get(-1170372156);
		string tempDirectory = ToolHost.CreateTempDirectory();
		try {
			WriteShapes(shapes, tempDirectory, forceOpaque);
			string pages = FormatPageGroups(pageGroups);
			string arguments = StringTable.Get(-1170455902) + sourcePath + separator + ToolHost.Quote(tempDirectory) + separator + ToolHost.Quote(outputPath) + separator + mode.ToString() + separator + (option ? 1 : 0).ToString() + separator + pages;
			string tool = toolPath ?? ToolPath;
			ProcessStartInfo startInfo = ToolHost.CreateStartInfo(arguments, tool, StringTable.Get(-1170412951));
			ProcessJob job = new ProcessJob(tempDirectory, outputPath, startInfo);
			_ = job.StartWaitAsync(retries, timeout);
			return job.GetCompletion();
		} catch (Exception) {
			try {
				if (Directory.Exists(tempDirectory)) {
					Directory.Delete(tempDirectory, true);
				}
			} catch {
			}
			throw;
		}
	}

	public static void RunWithTextArguments(string inputPath, string outputPath, int mode, int retries, double timeout, string toolPath) {
		string separator = StringTable.Get(-1170372156);
		inputPath = ToolHost.Quote(inputPath);
		string tool = toolPath ?? ToolPath;
		ToolHost.RunProcess(ToolHost.CreateStartInfo(StringTable.Get(-1170455887) + inputPath + separator + ToolHost.Quote(outputPath) + separator + mode.ToString(), tool, StringTable.Get(-1170412951)), retries, timeout, tool);
		CheckResultFile(outputPath);
	}

	private static string GetResultPath(string extension) {
		string path = Formats.GetTempFileName(extension);
		if (ToolHost.OutputDirectory != null) {
			path = Path.Combine(ToolHost.OutputDirectory, Path.GetFileName(path));
		}
		return path;
	}

	public static ParseResult RunAndParseFile(string inputPath, bool optionA, int retries, double timeout, string toolPath, bool optionB) {
		string separator = StringTable.Get(-1170372156);
		inputPath = ToolHost.Quote(inputPath);
		int flagA = optionA ? 1 : 0;
		int flagB = optionB ? 1 : 0;
		string resultPath = GetResultPath(StringTable.Get(-1170416832));
		string arguments = StringTable.Get(-1170455935) + inputPath + separator + ToolHost.Quote(resultPath) + separator + flagA.ToString() + separator + flagB.ToString();
		ProcessStartInfo startInfo = ToolHost.CreateStartInfo(arguments, string.IsNullOrEmpty(toolPath) ? ToolPath : toolPath, StringTable.Get(-1170412951));
		try {
			ToolHost.RunProcess(startInfo, retries, timeout, ToolPath);
			return ParseResultText(new StringReader(File.ReadAllText(resultPath, Encoding.Default)));
		} finally {
			try {
				File.Delete(resultPath);
			} catch {
			}
		}
	}

	public static ParseResult RunAndParseTempFile(string inputPath, int retries, double timeout, string toolPath) {
		inputPath = ToolHost.Quote(inputPath);
		string resultPath = GetResultPath(StringTable.Get(-1170416832));
		string arguments = StringTable.Get(-1170455913) + inputPath + StringTable.Get(-1170372156) + ToolHost.Quote(resultPath);
		ProcessStartInfo startInfo = ToolHost.CreateStartInfo(arguments, string.IsNullOrEmpty(toolPath) ? ToolPath : toolPath, StringTable.Get(-1170412951));
		try {
			ToolHost.RunProcess(startInfo, retries, timeout, ToolPath);
			return ParseResultText(new StringReader(File.ReadAllText(resultPath, Encoding.Default)));
		} finally {
			try {
				File.Delete(resultPath);
			} catch {
			}
		}
	}

	public static bool RunAndCheckFirstLine(string inputPath, int mode, int retries, double timeout) {
		string separator = StringTable.Get(-1170372156);
		string resultPath = Path.GetDirectoryName(inputPath) + StringTable.Get(-1170455827);
		inputPath = ToolHost.Quote(inputPath);
		ToolHost.RunProcess(ToolHost.CreateStartInfo(StringTable.Get(-1170455818) + inputPath + separator + ToolHost.Quote(resultPath) + separator + mode.ToString(), ToolPath, StringTable.Get(-1170412951)), retries, timeout, ToolPath);
		return File.ReadAllLines(resultPath)[0].Equals(StringTable.Get(-1170405523));
	}

	public static string RunAndReturnPath(string inputPath, string outputPath, int width, int height, int resolution, bool option, int retries, double timeout) {
		string separator = StringTable.Get(-1170372156);
		inputPath = ToolHost.Quote(inputPath);
		int flag = option ? 1 : 0;
		ToolHost.RunProcess(ToolHost.CreateStartInfo(StringTable.Get(-1170455860) + inputPath + separator + ToolHost.Quote(outputPath) + separator + width.ToString() + separator + height.ToString() + separator + resolution.ToString() + separator + flag.ToString(), ToolPath, StringTable.Get(-1170412951)), retries, timeout, ToolPath);
		return outputPath;
	}

	public static Process StartTool(string inputPath, int page, float scale, int mode, bool option, string outputPath) {
		string separator = StringTable.Get(-1170372156);
		inputPath = ToolHost.Quote(inputPath);
		int flag = option ? 1 : 0;
		return ToolHost.StartProcess(ToolHost.CreateStartInfo(StringTable.Get(-1170455870) + inputPath + separator + ToolHost.Quote(outputPath) + separator + page.ToString() + separator + scale.ToString(CultureInfo.InvariantCulture) + separator + mode.ToString() + separator + flag.ToString(), ToolPath, StringTable.Get(-1170412951)));
	}

	public static void CheckResultFile(string path) {
		using (StreamReader reader = new StreamReader(path)) {
			string line = reader.ReadLine();
			string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts[0] == StringTable.Get(-1170415184)) {
				int start = line.IndexOf(StringTable.Get(-1170382700)) + 1;
				string message = line.Substring(start);
				if (message.Contains(StringTable.Get(-1170455848))) {
					message += StringTable.Get(-1170455237);
				}
				throw new NotSupportedException(message);
			}
			if (parts[0] == StringTable.Get(-1170455197)) {
				int start = line.IndexOf(StringTable.Get(-1170382700)) + 1;
				throw new ToolFailedException(line.Substring(start));
			}
		}
	}

	private static ParseResult ParseResultText(StringReader reader) {
		ParseResult result = new ParseResult();
		ImportState current = new ImportState();
		result.isValid = true;
		result.isFlagged = false;
		try {
			string line;
			while ((line = reader.ReadLine()) != null) {
				string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
				if (line == string.Empty) {
					continue;
				}
				string key = parts[0];
				if (key == StringTable.Get(-1170415184)) {
					result.isValid = false;
					result.label = line.Split(new char[] { ':' })[1];
					if (result.label.Contains(StringTable.Get(-1170455537))) {
						result.isFlagged = true;
					}
					return result;
				}
				if (key == StringTable.Get(-1170455220)) {
					result.pageMode = int.Parse(parts[1]);
					if (result.pageMode == 1) {
						result.pages.Add(current);
					}
				} else if (key == StringTable.Get(-1170455204)) {
					result.category = line.Split(new char[] { ':' })[1];
				} else if (key == StringTable.Get(-1170455136)) {
					result.units = line.Split(new char[] { ':' })[1];
				} else if (key == StringTable.Get(-1170455166)) {
					ImportState page = new ImportState();
					result.pages.Add(page);
					current = page;
				} else if (key == StringTable.Get(-1170455145)) {
					current.visible = false;
				} else if (key == StringTable.Get(-1170455119)) {
					BoundingBox2 bounds = new BoundingBox2();
					bounds.Add(new Point2D3(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
					bounds.Add(new Point2D3(double.Parse(parts[3], CultureInfo.InvariantCulture), double.Parse(parts[4], CultureInfo.InvariantCulture)));
					current.minBounds = bounds;
				} else if (key == StringTable.Get(-1170455122)) {
					BoundingBox2 bounds = new BoundingBox2();
					bounds.Add(new Point2D3(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
					bounds.Add(new Point2D3(double.Parse(parts[3], CultureInfo.InvariantCulture), double.Parse(parts[4], CultureInfo.InvariantCulture)));
					current.maxBounds = bounds;
				} else if (key == StringTable.Get(-1170455067)) {
					if (current.minBounds != null && current.maxBounds != null) {
						continue;
					}
					if (current.minBounds == null && current.maxBounds != null) {
						current.minBounds = current.maxBounds.Clone();
						continue;
					}
					if (current.maxBounds == null && current.minBounds != null) {
						current.maxBounds = current.minBounds.Clone();
						continue;
					}
					BoundingBox2 bounds = new BoundingBox2();
					bounds.Add(Point2D3.Zero);
					bounds.Add(new Point2D3(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
					current.maxBounds = bounds.Clone();
					current.minBounds = bounds.Clone();
				} else if (key == StringTable.Get(-1170455053)) {
					current.visible = false;
					current.styleName = line.Split(new char[] { ':' })[1];
				} else if (key == StringTable.Get(-1170455077)) {
					current.visible = true;
				} else if (key == StringTable.Get(-1170415572)) {
					current.pageSize = Tuple.Create(int.Parse(parts[1]), int.Parse(parts[2]));
					double offsetX = 39.37 * current.pageSize.Item1 * 72d;
					double offsetY = 39.37 * current.pageSize.Item2 * 72d;
					current.minBounds.Max += new Point2D3(offsetX, offsetY);
					current.minBounds.Min += new Point2D3(offsetX, offsetY);
					current.maxBounds.Max += new Point2D3(offsetX, offsetY);
					current.maxBounds.Min += new Point2D3(offsetX, offsetY);
				} else if (key == StringTable.Get(-1170455515)) {
					current.xmlData = ReadXmlBlock(StringTable.Get(-1170455515), reader);
				}
			}
		} catch {
			result.isValid = false;
		}
		return result;
	}

	private static XElement ReadXmlBlock(string name, StringReader reader) {
		XElement element = new XElement(name);
		string line;
		while ((line = reader.ReadLine()) != StringTable.Get(-1170372559) + name) {
			string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (line == string.Empty) {
				continue;
			}
			if (parts[0] == StringTable.Get(-1170455552)) {
				element.Add(ReadXmlBlock(parts[1], reader));
			} else {
				element.Add(new XAttribute(parts[0], string.Join(StringTable.Get(-1170372156), parts.Skip(1).ToArray())));
			}
		}
		return element;
	}

	private static string FormatPageGroups(List<List<int>> pageGroups) {
		string text = string.Empty;
		if (pageGroups != null) {
			for (int i = 0; i < pageGroups.Count; i++) {
				text += string.Join(StringTable.Get(-1170375431), pageGroups[i].Select(page => page.ToString()).ToArray());
				if (i != pageGroups.Count - 1) {
					text += StringTable.Get(-1170418261);
				}
			}
		}
		return text;
	}

	private static void WriteShapes(List<ShapeLoader.ShapeItem> shapes, string directory, bool forceOpaque) {
		string separator = StringTable.Get(-1170372156);
		string coordinateSeparator = StringTable.Get(-1170375431);
		for (int index = 0; index < shapes.Count; index++) {
			int imageIndex = 0;
			BoundingBox2 pageBounds = new BoundingBox2();
			foreach (Element2 element in shapes[index].Elements) {
				AddBounds(element, pageBounds);
			}
			using (StreamWriter writer = File.AppendText(directory + StringTable.Get(-1170455532) + index.ToString())) {
				writer.WriteLine(StringTable.Get(-1170455448) + pageBounds.Min.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + pageBounds.Min.Y.ToString(CultureInfo.InvariantCulture) + separator + pageBounds.Max.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + pageBounds.Max.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
				foreach (Element2 element in shapes[index].Elements) {
					WriteElement(element, writer, directory, index.ToString(), forceOpaque, pageBounds, ref imageIndex);
				}
			}
		}
	}

	private static void WriteElement(Element2 element, StreamWriter writer, string directory, string pageName, bool forceOpaque, BoundingBox2 pageBounds, ref int imageIndex) {
		string separator = StringTable.Get(-1170372156);
		string coordinateSeparator = StringTable.Get(-1170375431);
		if (forceOpaque && (int)((element.Color & 4278190080L) >> 24) == 0) {
			element.Color = element.Color & 16777215 | -16777216;
		}
		BoundingBox2 elementBounds = new BoundingBox2();
		AddBounds(element, elementBounds);
		string boundsText = elementBounds.Min.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + elementBounds.Min.Y.ToString(CultureInfo.InvariantCulture) + separator + elementBounds.Max.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + elementBounds.Max.Y.ToString(CultureInfo.InvariantCulture);

		if (element is GroupElement group) {
			writer.Write(StringTable.Get(-1170455428) + boundsText);
			writer.WriteLine(string.Empty);
			foreach (Element2 child in group.Children) {
				WriteElement(child, writer, directory, pageName, forceOpaque, pageBounds, ref imageIndex);
			}
			writer.Write(StringTable.Get(-1170455478));
			writer.WriteLine(string.Empty);
			return;
		}

		if (element is SegmentElement segment) {
			writer.Write(StringTable.Get(-1170455461) + boundsText + separator + segment.Color.ToString() + separator + 0.ToString() + separator + 0.ToString() + separator + 0.ToString(), CultureInfo.InvariantCulture);
			writer.Write(separator + segment.Start.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + segment.Start.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			writer.Write(separator + segment.End.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + segment.End.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			return;
		}

		if (element is PathElement path) {
			if (path.LineIndices.Count > 0) {
				string header = StringTable.Get(-1170455461) + boundsText + separator + path.Color.ToString() + separator + (path.IsClosed ? 1 : 0).ToString() + separator + ((int)path.LineCap).ToString() + separator + path.LineWidth.ToString(CultureInfo.InvariantCulture);
				writer.Write(header, CultureInfo.InvariantCulture);
				for (int i = 0; i < path.LineIndices.Count; i += 2) {
					if (i > 0 && (path.Points[path.LineIndices[i]].X != path.Points[path.LineIndices[i - 1]].X || path.Points[path.LineIndices[i]].Y != path.Points[path.LineIndices[i - 1]].Y)) {
						writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
						writer.Write(header, CultureInfo.InvariantCulture);
					}
					Point2D3 start = path.Points[path.LineIndices[i]];
					Point2D3 end = path.Points[path.LineIndices[i + 1]];
					writer.Write(separator + start.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + start.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
					writer.Write(separator + end.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + end.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
				}
				writer.WriteLine(string.Empty);
			}
			if (path.TriangleIndices.Count > 0 && path.ImageData == null) {
				List<List<Point2D3>> polygons = new List<List<Point2D3>>();
				for (int i = 0; i < path.TriangleIndices.Count; i += 3) {
					polygons.Add(new List<Point2D3> {
						path.Points[path.TriangleIndices[i]],
						path.Points[path.TriangleIndices[i + 1]],
						path.Points[path.TriangleIndices[i + 2]]
					});
				}
				Triangulator triangulator = new Triangulator(polygons);
				polygons = triangulator.Merge(8).GetPolygons();
				writer.Write(StringTable.Get(-1170455381) + boundsText + separator + path.Color.ToString(), CultureInfo.InvariantCulture);
				foreach (List<Point2D3> polygon in polygons) {
					writer.Write(StringTable.Get(-1170455361), CultureInfo.InvariantCulture);
					foreach (Point2D3 point in polygon) {
						writer.Write(separator + point.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + point.Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
					}
				}
				writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			}
			if (path.ImageData != null) {
				if (path.Points.Count != 4 || path.Masks.Count > 0) {
					throw new Exception(StringTable.Get(-1170455411));
				}
				string fileName = StringTable.Get(-1170455345) + pageName + StringTable.Get(-1170355844) + imageIndex.ToString();
				imageIndex++;
				File.WriteAllBytes(directory + StringTable.Get(-1170372559) + fileName, path.ImageData);
				writer.Write(StringTable.Get(-1170455332) + boundsText + separator + elementBounds.GetCenter().X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + elementBounds.GetCenter().Y.ToString(CultureInfo.InvariantCulture));
				writer.Write(separator + fileName);
				writer.WriteLine(string.Empty);
			}
			return;
		}

		if (element is ImageElement image) {
			File.WriteAllBytes(directory + StringTable.Get(-1170372559) + image.FileName, image.Data);
			writer.Write(StringTable.Get(-1170454739) + image.FileName);
			writer.WriteLine(string.Empty);
			return;
		}

		if (element is TextElement text) {
			Matrix2 rotation = Matrix2.FromRotation(text.Rotation);
			float width = MeasureText(text);
			if (text.Alignment == TextElement.TextAlignment.Center) {
				text.Position = text.Position + rotation.Transform(new Vector3(-width / 2f, 0d, 0d)).XY;
			} else if (text.Alignment == TextElement.TextAlignment.Right) {
				text.Position = text.Position + rotation.Transform(new Vector3(-width, 0d, 0d)).XY;
			}
			if (string.IsNullOrEmpty(text.Text)) {
				return;
			}
			if (text.IsBold || text.IsItalic || text.Skew != 0f || text.Spacing != 0f || text.WidthScale != 1f) {
				throw new Exception(StringTable.Get(-1170454752));
			}
			writer.Write(StringTable.Get(-1170454687) + boundsText + separator + text.Position.X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + text.Position.Y.ToString(CultureInfo.InvariantCulture) + separator + text.Size.ToString(CultureInfo.InvariantCulture) + separator + text.Rotation.ToString(CultureInfo.InvariantCulture) + separator + text.Color.ToString() + StringTable.Get(-1170454667) + text.FontName + StringTable.Get(-1170382700) + text.Text);
			writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			return;
		}

		if (element is CurveElement curve) {
			List<int> indices = new List<int>();
			List<Point2D3> points = new List<Point2D3>();
			curve.Tessellate(ref points, ref indices, pageBounds);
			writer.Write(StringTable.Get(-1170455461) + boundsText + separator + curve.Color.ToString() + separator + 0.ToString() + separator + 0.ToString() + separator + 0.ToString(), CultureInfo.InvariantCulture);
			for (int i = 0; i < points.Count; i += 2) {
				writer.Write(separator + points[i].X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + points[i].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			}
			writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			return;
		}

		if (element is SplineElement spline) {
			List<int> indices = new List<int>();
			List<Point2D3> points = new List<Point2D3>();
			spline.Tessellate(ref points, ref indices, pageBounds);
			writer.Write(StringTable.Get(-1170455461) + boundsText + separator + spline.Color.ToString() + separator + 0.ToString() + separator + 0.ToString() + separator + 0.ToString(), CultureInfo.InvariantCulture);
			for (int i = 0; i < points.Count; i += 2) {
				writer.Write(separator + points[i].X.ToString(CultureInfo.InvariantCulture) + coordinateSeparator + points[i].Y.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			}
			writer.WriteLine(string.Empty, CultureInfo.InvariantCulture);
			return;
		}

		throw new Exception(StringTable.Get(-1170454708));
	}

	private static void AddPathBounds(PathElement path, BoundingBox2 bounds) {
		path.AddToBounds(bounds);
		if (path.LineIndices.Count > 0) {
			BoundingBox2 pathBounds = new BoundingBox2();
			path.AddToBounds(pathBounds);
			Point2D3 min = new Point2D3(pathBounds.Min.X - path.LineWidth, pathBounds.Min.Y - path.LineWidth);
			Point2D3 max = new Point2D3(pathBounds.Max.X + path.LineWidth, pathBounds.Max.Y + path.LineWidth);
			bounds.Add(min);
			bounds.Add(max);
		}
	}

	private static float MeasureText(TextElement text) {
		if (text.Width != 0f) {
			return text.Width;
		}
		float units = 0f;
		foreach (char c in text.Text) {
			if (char.IsWhiteSpace(c)) {
				units += 0.35f;
			} else if (StringTable.Get(-1170454614).Contains(c)) {
				units += 0.35f;
			} else if (StringTable.Get(-1170454598).Contains(c)) {
				units += 1f;
			} else if (StringTable.Get(-1170454641).Contains(c)) {
				units += 1.09f;
			} else if (char.IsUpper(c)) {
				units += 0.87f;
			} else {
				units += 0.65f;
			}
		}
		return text.Size * units;
	}

	private static void AddTextBounds(TextElement text, BoundingBox2 bounds) {
		float width = MeasureText(text);
		Point2D3 bottomLeft = new Point2D3(-width, -text.Size * 0.3);
		Point2D3 bottomRight = new Point2D3(width, -text.Size * 0.3);
		Point2D3 topLeft = new Point2D3(-width, text.Size);
		Point2D3 topRight = new Point2D3(width, text.Size);
		if (text.Alignment == TextElement.TextAlignment.Left) {
			bottomLeft.X = 0d;
			topLeft.X = 0d;
		} else if (text.Alignment == TextElement.TextAlignment.Center) {
			bottomLeft.X *= 0.5;
			bottomRight.X *= 0.5;
			topLeft.X *= 0.5;
			topRight.X *= 0.5;
		} else if (text.Alignment == TextElement.TextAlignment.Right) {
			bottomRight.X = 0d;
			topRight.X = 0d;
		}
		bottomLeft.Rotate(text.Rotation);
		bottomRight.Rotate(text.Rotation);
		topLeft.Rotate(text.Rotation);
		topRight.Rotate(text.Rotation);
		bounds.Add(text.Position + bottomLeft);
		bounds.Add(text.Position + bottomRight);
		bounds.Add(text.Position + topLeft);
		bounds.Add(text.Position + topRight);
	}

	private static void AddBounds(Element2 element, BoundingBox2 bounds) {
		if (element is GroupElement group) {
			foreach (Element2 child in group.Children) {
				AddBounds(child, bounds);
			}
			return;
		}
		if (element is PathElement path) {
			AddPathBounds(path, bounds);
			return;
		}
		if (element is TextElement text) {
			AddTextBounds(text, bounds);
			return;
		}
		element.AddToBounds(bounds);
	}

	public sealed class ImportState {
		public Tuple<int, int> pageSize;

		public BoundingBox2 minBounds;

		public BoundingBox2 maxBounds;

		public bool visible = true;

		public string styleName;

		public XElement xmlData;
	}

	public sealed class ProcessJob : Process {
		public async Task GetCompletion() {
			await this.completion.Task;
		}

		public async Task StartWaitAsync(int pageNumber, double timeout)
		{
			try
			{
				string str = base.StartInfo.Arguments.Split(Array.Empty<char>())[0].Replace(StringTable.Get(-1170418261), string.Empty);

				var stringBuilder = ToolHost.CaptureOutput(this);
				var (completed, exitKind) = await ToolHost.WaitForExitAsync(this, pageNumber, timeout);

				base.WaitForExit();
				if (!completed)
				{
					string text = string.Empty;
					if (exitKind == ToolHost.ExitKind.TimeOut)
					{
						text = StringTable.Get(-1170455672) + (timeout / 1E+06).ToString() + StringTable.Get(-1170414125);
					}
					if (exitKind == ToolHost.ExitKind.CoreToolMaxRetriesReached)
					{
						text = StringTable.Get(-1170455608) + pageNumber.ToString() + StringTable.Get(-1170414573);
					}
					this.completion.TrySetException(ToolHost.CreateToolException(text, stringBuilder.ToString(), StringTable.Get(-1170444278) + str + StringTable.Get(-1170443723), this));
				}
				if (Directory.Exists(this.tempDirectory))
				{
					Directory.Delete(this.tempDirectory, true);
				}
				ToolHost.CheckExitCode(this.ExitCode, ToolRunner.ToolPath, null, stringBuilder.ToString());
				if (!File.Exists(this.resultPath))
				{
					throw ToolHost.CreateToolException(StringTable.Get(-1170456054), stringBuilder.ToString(), string.Empty, this);
				}
				ToolRunner.CheckResultFile(this.resultPath);
				this.completion.SetResult(true);
			}
			catch (Exception exception)
			{
				this.completion.TrySetException(exception);
			}
		}

		public ProcessJob(string tempDirectory, string resultPath, ProcessStartInfo startInfo) {
			this.tempDirectory = tempDirectory;
			this.resultPath = resultPath;
			base.StartInfo = startInfo;
			base.EnableRaisingEvents = true;
		}

		private readonly string tempDirectory;

		private readonly string resultPath;

		private readonly TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();
	}

	public sealed class ParseResult {
		public bool isValid;

		public bool isFlagged;

		public string label;

		public string category;

		public string units;

		public int pageMode;

		public List<ToolRunner.ImportState> pages = new List<ToolRunner.ImportState>();
	}
}
