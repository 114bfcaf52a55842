/*
 * Exports a single Revit view to DWG, DWF or DWFX through Document.Export, picking the overload
 * from the runtime type of the options object. It also turns an ElementSnapshot into a small
 * string map of its level and transformed end points. ExportView drives the export: it calls
 * TryExport, and on a false result it sets StopOnError on DWF or DWFX options and calls TryExport
 * again. Only after a second false does it build a multi-line report through BuildDiagnostics,
 * which pulls text from DescribeOptions and CheckDwfxDependencies. No state is kept between calls;
 * the only thing changed is the caller's options object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

public static class ViewExportHelper
{
	/// <summary>
	/// Returns one entry, the level, for planar snapshots and three entries otherwise. Each value
	/// is a one-element array, and the keys come from StringTable.
	/// </summary>
	public static Dictionary<string, string[]> BuildCornerCoordinates(ElementSnapshot snapshot)
	{
		Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();
		// Invariant formatting keeps the decimal separator a dot whatever the user's culture, so
		// 3.5 is written as "3.5", not "3,5".
		dictionary[StringTable.kjf(1874169804)] = new string[1] { snapshot.Level.ToString(NumberFormatInfo.InvariantInfo) };
		if (snapshot.IsPlanar)
		{
			return dictionary;
		}
		// Each point is first rotated about Y by the negated offset here, then passed through the
		// transform that CreateRotationY builds from the same negated angle. Between the two steps
		// the end point is multiplied by -1.0.
		Vector32 p = RotateAroundY(snapshot.StartPoint, 0.0 - snapshot.Offset);
		Vector32 p2 = RotateAroundY(snapshot.EndPoint, 0.0 - snapshot.Offset);
		p2 *= -1.0;
		Matrix4x4 transform = Matrix4x4.CreateRotationY(0.0 - snapshot.Offset);
		p = transform.TransformPoint(p);
		p2 = transform.TransformPoint(p2);
		dictionary[StringTable.kjf(1874169852)] = new string[1] { p.ToString() };
		dictionary[StringTable.kjf(1874169841)] = new string[1] { p2.ToString() };
		return dictionary;
	}

	/// <summary>
	/// Rotates in the XZ plane and leaves Y untouched. For example, angle π/2 gives cos 0 and sin
	/// 1, so (1, y, 0) becomes (0, y, 1).
	/// </summary>
	private static Vector32 RotateAroundY(Vector32 point, double angle)
	{
		double num = Math.Cos(angle);
		double num2 = Math.Sin(angle);
		return new Vector32(point.X * num - point.Z * num2, point.Y, point.Z * num + point.X * num2);
	}

	/// <summary>
	/// Tries the export twice. If both attempts return false, it logs diagnostics and throws
	/// ExportException2. An unsupported options type throws NotImplementedException from the first
	/// attempt, so it gets no retry and no diagnostics.
	/// </summary>
	public static void ExportView(Document document, string folder, string name, View view, object options)
	{
		// The first attempt uses the options exactly as the caller passed them.
		if (TryExport(document, folder, name, view, options))
		{
			return;
		}
		FileLogger.Info(StringTable.kjf(1874169830) + view?.Name + StringTable.kjf(1874169773) + folder + StringTable.kjf(1874169691), null);
		// This changes the caller's options object: for DWF and DWFX, StopOnError stays true after
		// this call. For DWG nothing changes, so the retry repeats the same request.
		ApplyStopOnError(options);
		if (TryExport(document, folder, name, view, options))
		{
			return;
		}
		// The report is built only after both attempts return false. BuildDiagnostics catches its
		// own exceptions, so the caller receives the ExportException2 below rather than a
		// reporting error.
		string diagnostics = BuildDiagnostics(document, folder, name, view, options);
		FileLogger.Warn(StringTable.kjf(1874169707) + Environment.NewLine + diagnostics, null);
		string message = StringTable.kjf(1874169601) + view?.Name + StringTable.kjf(1874169773) + folder + StringTable.kjf(1874124105);
		throw new ExportException2(message);
	}

	private static bool TryExport(Document document, string folder, string name, View view, object options)
	{
		// Each options type goes to its own Document.Export overload. DWG takes a list of element
		// ids, while DWF and DWFX take a ViewSet, and every branch exports just the one view.
		DWGExportOptions dwgExportOptions = options as DWGExportOptions;
		if (dwgExportOptions != null)
		{
			List<ElementId> list = new List<ElementId>();
			list.Add(view.Id);
			return document.Export(folder, name, list, dwgExportOptions);
		}
		DWFXExportOptions dWFXExportOptions = options as DWFXExportOptions;
		if (dWFXExportOptions != null)
		{
			ViewSet viewSet = new ViewSet();
			viewSet.Insert(view);
			return document.Export(folder, name, viewSet, dWFXExportOptions);
		}
		DWFExportOptions dWFExportOptions = options as DWFExportOptions;
		if (dWFExportOptions != null)
		{
			ViewSet viewSet2 = new ViewSet();
			viewSet2.Insert(view);
			return document.Export(folder, name, viewSet2, dWFExportOptions);
		}
		// Any other options type, null included, reaches this throw.
		string message = StringTable.kjf(1874169601) + view?.Name + StringTable.kjf(1874169773) + folder + StringTable.kjf(1874169555);
		throw new NotImplementedException(message);
	}

	private static string BuildDiagnostics(Document document, string folder, string name, View view, object options)
	{
		string fullPath = default(string);
		bool flag = default(bool);
		bool writable = default(bool);
		string item = default(string);
		string item2 = default(string);
		Guid guid = default(Guid);
		try
		{
			fullPath = null;
			flag = false;
			writable = false;
			// Drive type and free space start as the same placeholder text. They keep it when the
			// folder does not exist or the probe throws before they are set.
			item = StringTable.kjf(1874169587);
			item2 = StringTable.kjf(1874169587);
			try
			{
				// Nulls are replaced with empty strings because Path.Combine rejects null
				// arguments.
				fullPath = Path.Combine(folder ?? string.Empty, name ?? string.Empty);
				flag = Directory.Exists(folder);
				if (flag)
				{
					// Writability is tested by creating and deleting an empty file with a GUID
					// name. If either step throws, writable stays false and the catch below logs
					// the folder and the message.
					guid = Guid.NewGuid();
					string path = Path.Combine(folder, guid.ToString(StringTable.kjf(1874169573)) + StringTable.kjf(1874169501));
					File.WriteAllText(path, string.Empty);
					File.Delete(path);
					writable = true;
					DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(folder)));
					item = driveInfo.DriveType.ToString();
					// Integer division by 1048576 (1024 × 1024) gives whole mebibytes; for
					// example, 5,368,709,120 bytes gives 5120.
					long num = driveInfo.AvailableFreeSpace / 1048576L;
					item2 = num.ToString(NumberFormatInfo.InvariantInfo) + StringTable.kjf(1874169490);
				}
			}
			catch (Exception ex)
			{
				FileLogger.Warn(StringTable.kjf(1874169481) + folder + StringTable.kjf(1874182602) + ex.Message, null);
			}
			// True when the name is null or contains a character that is not valid in a file name,
			// such as '/' in "A/B".
			bool flag2 = name == null || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
			// True only when the view belongs to this very document; false if the view, the
			// document or the view's document is null.
			bool f = view != null && document != null && view.Document != null && view.Document.Equals(document);
			// The 23 pieces are concatenated in order, and the Environment.NewLine entries split
			// the report into separate lines.
			string[] array = new string[23];
			array[0] = StringTable.kjf(1874169431);
			array[1] = document?.Application?.VersionNumber;
			array[2] = StringTable.kjf(1874169410);
			array[3] = Environment.NewLine;
			array[4] = StringTable.kjf(1874169465);
			array[5] = document?.Application?.VersionBuild;
			array[6] = StringTable.kjf(1874169410);
			array[7] = Environment.NewLine;
			array[8] = StringTable.kjf(1874169445) + fullPath + StringTable.kjf(1874169353) + flag2 + StringTable.kjf(1874169386) + fullPath?.Length + StringTable.kjf(1874169298) + flag + StringTable.kjf(1874169337) + writable + StringTable.kjf(1874169246);
			array[9] = Environment.NewLine;
			array[10] = StringTable.kjf(1874169237);
			array[11] = options?.GetType().Name;
			array[12] = StringTable.kjf(1874124105);
			array[13] = Environment.NewLine;
			array[14] = StringTable.kjf(1874169217);
			array[15] = DescribeOptions(options);
			array[16] = StringTable.kjf(1874169246);
			array[17] = Environment.NewLine;
			array[18] = StringTable.kjf(1874169265) + document?.Title + StringTable.kjf(1874169177) + document?.IsWorkshared + StringTable.kjf(1874169154) + document?.IsDetached + StringTable.kjf(1874169198) + document?.IsReadOnly + StringTable.kjf(1874169114) + document?.IsModifiable + StringTable.kjf(1874169246);
			array[19] = Environment.NewLine;
			array[20] = StringTable.kjf(1874169092) + view?.Name + StringTable.kjf(1874169133) + view?.Id + StringTable.kjf(1874169051) + view?.ViewType + StringTable.kjf(1874169031) + view?.IsTemplate + StringTable.kjf(1874169074) + view?.CanBePrinted + StringTable.kjf(1874168988) + f + StringTable.kjf(1874169246);
			array[21] = Environment.NewLine;
			array[22] = StringTable.kjf(1874169022) + item + StringTable.kjf(1874168995) + item2 + StringTable.kjf(1874168912) + CheckDwfxDependencies(options) + StringTable.kjf(1874187345);
			return string.Concat(array);
		}
		catch (Exception ex2)
		{
			FileLogger.Error(StringTable.kjf(1874168957), ex2);
			return StringTable.kjf(1874168850);
		}
	}

	private static string DescribeOptions(object options)
	{
		// Reports the merged-views, file-version and shared-coordinates settings for DWG.
		if (options is DWGExportOptions dWGExportOptions)
		{
			return StringTable.kjf(1874168884) + dWGExportOptions.MergedViews + StringTable.kjf(1874168865) + dWGExportOptions.FileVersion + StringTable.kjf(1874168780) + dWGExportOptions.SharedCoords;
		}
		// The DWFX and DWF branches output the same fields with the same labels.
		if (options is DWFXExportOptions dWFXExportOptions)
		{
			return StringTable.kjf(1874168822) + dWFXExportOptions.StopOnError + StringTable.kjf(1874168803) + dWFXExportOptions.ExportingAreas + StringTable.kjf(1874168715) + dWFXExportOptions.ExportObjectData + StringTable.kjf(1874131710) + StringTable.kjf(1874168753) + dWFXExportOptions.ImageFormat + StringTable.kjf(1874168670) + dWFXExportOptions.ImageQuality + StringTable.kjf(1874168648) + dWFXExportOptions.PaperFormat + StringTable.kjf(1874168691) + dWFXExportOptions.PortraitLayout + StringTable.kjf(1874168603) + dWFXExportOptions.CropBoxVisible;
		}
		if (options is DWFExportOptions dWFExportOptions)
		{
			return StringTable.kjf(1874168822) + dWFExportOptions.StopOnError + StringTable.kjf(1874168803) + dWFExportOptions.ExportingAreas + StringTable.kjf(1874168715) + dWFExportOptions.ExportObjectData + StringTable.kjf(1874131710) + StringTable.kjf(1874168753) + dWFExportOptions.ImageFormat + StringTable.kjf(1874168670) + dWFExportOptions.ImageQuality + StringTable.kjf(1874168648) + dWFExportOptions.PaperFormat + StringTable.kjf(1874168691) + dWFExportOptions.PortraitLayout + StringTable.kjf(1874168603) + dWFExportOptions.CropBoxVisible;
		}
		// Null or any other type yields one fixed text.
		return StringTable.kjf(1874168579);
	}

	private static string CheckDwfxDependencies(object options)
	{
		// For anything but DWFX, a fixed text is returned without touching the file system.
		if (!(options is DWFXExportOptions))
		{
			return StringTable.kjf(1874168617);
		}
		try
		{
			string systemDirectory = Environment.SystemDirectory;
			string[] array = new string[3]
			{
				StringTable.kjf(1874168534),
				StringTable.kjf(1874168515),
				StringTable.kjf(1874168561)
			};
			List<string> list = new List<string>();
			// Each file name not found in the system directory is collected. An empty list yields
			// one fixed text; otherwise the missing names are joined with a separator.
			foreach (string fileName in array)
			{
				if (!File.Exists(Path.Combine(systemDirectory, fileName)))
				{
					list.Add(fileName);
				}
			}
			return (list.Count == 0) ? StringTable.kjf(1874168463) : (StringTable.kjf(1874168479) + string.Join(StringTable.kjf(1874131710), list.ToArray()));
		}
		catch (Exception ex)
		{
			// An exception becomes part of the returned text, so the report can still be
			// assembled.
			return StringTable.kjf(1874168448) + ex.Message;
		}
	}

	/// <summary>
	/// Only DWF and DWFX options get StopOnError set; every other type, DWG included, is left
	/// unchanged.
	/// </summary>
	private static void ApplyStopOnError(object options)
	{
		DWFXExportOptions dWFXExportOptions = options as DWFXExportOptions;
		if (dWFXExportOptions != null)
		{
			dWFXExportOptions.StopOnError = true;
			return;
		}
		DWFExportOptions dWFExportOptions = options as DWFExportOptions;
		if (dWFExportOptions != null)
		{
			dWFExportOptions.StopOnError = true;
		}
	}
}
