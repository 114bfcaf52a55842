/*
 * Exports Revit sheets and views to files in a folder and talks to the CAD project connection
 * about them. Export methods take a file name from GetUniqueFileName, write the file through an
 * exporter, then pass the result to RegisterViews so the views drawn in it are recorded. The
 * per-view numbers in ViewIndexMap and nextViewId are static and shared by every export, so one
 * view keeps its base name across calls. The XML writers format numbers with the invariant
 * culture, and the connection methods build a new CadProgramConnectionBase on each call from the
 * job's project ids.
 */
using App.Cad.Api;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Revit;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

public sealed partial class SheetExporter
{
	private static List<BoxCADFile> UploadSheetFiles(ModelUploadJob job)
	{
		// Changes come before PendingChanges. Only Add and Update records become entries: the
		// author is the key and the built name (comment, hash, job version) is the value.
		List<KeyValueStringString> list = new List<KeyValueStringString>();
		foreach (ModelUploadJob.ChangeRecord change in job.Changes.Concat<ModelUploadJob.ChangeRecord>(job.PendingChanges))
		{
			if (change.Kind != ModelUploadJob.ChangeRecord.ChangeKind.Add && change.Kind != ModelUploadJob.ChangeRecord.ChangeKind.Update)
			{
				continue;
			}
			list.Add(new KeyValueStringString
			{
				Key = change.Author,
				Value = NameBuilder.Build(change.Comment, change.Hash, job.Version)
			});
		}
		CadProgramConnectionBase obj = new CadProgramConnectionBase(job.ProjectId, job.CadSettings.ProjectID, GetUserIdentifier(), CADProgramEnum.Revit);
		string fileName = Path.GetFileName(GetModelFileName(job.GetDocument()));
		// The model file name loses every occurrence of one resolved substring before it is sent
		// as the upload's file name.
		fileName = fileName.Replace(StringResolver.ResolveString(-1736875752), string.Empty);
		return obj.UploadFiles(list, job.IsDirty, fileName, job.FailedCount, job.UploadedCount);
	}

	private static List<string> ValidateUpload(ModelUploadJob job, List<string> fileNames)
	{
		ValidationResult validationResult = new CadProgramConnectionBase(job.ProjectId, job.CadSettings.ProjectID, GetUserIdentifier(), CADProgramEnum.Revit).ValidateFiles(job.Files, fileNames, job.UploadedCount, false);
		// A null validation result gives null, so callers must tell "no result" apart from an
		// empty error list.
		if (validationResult == null)
		{
			return null;
		}
		return validationResult.errors;
	}

	private static Tuple<EntityId?, string> GetSheetInfo(ModelUploadJob job, string sheetName)
	{
		// Item2 is null on success. On failure Item1 is null and Item2 holds the text for the
		// user.
		try
		{
			CadProgramConnectionBase obj = new CadProgramConnectionBase(job.ProjectId, job.CadSettings.ProjectID, GetUserIdentifier(), CADProgramEnum.Revit);
			return new Tuple<EntityId?, string>(obj.GetSheetId(sheetName), null);
		}
		catch (Exception ex)
		{
			string text;
			// Client and auth errors add the exception's own message to a prefix. Any other
			// exception gets a fixed text, and its details go only to the log.
			if (ex is CadProgramConnectionBase.RpcClientError || ex is CadProgramConnectionBase.RpcAuthError)
			{
				text = StringResolver.ResolveString(-1736887676) + ex.Message;
			}
			else
			{
				text = StringResolver.ResolveString(-1736887554);
			}
			Logger.Error(string.Format(StringResolver.ResolveString(-1736924157), ex.GetType(), ex.Message), ex);
			return new Tuple<EntityId?, string>(null, text);
		}
	}

	private static string ExtractXmlAttribute(string content)
	{
		// Parsing starts at the marker and runs to the end of the string, so everything after it
		// must be one well-formed XML document or XDocument.Parse throws. With no marker, or no
		// such root attribute, the result is null.
		int num = content.IndexOf(StringResolver.ResolveString(-1736893362));
		if (num >= 0)
		{
			XDocument xDocument = XDocument.Parse(content.Substring(num));
			if (xDocument.Root.Attribute(StringResolver.ResolveString(-1736898633)) != null)
			{
				return xDocument.Root.Attribute(StringResolver.ResolveString(-1736898633)).Value;
			}
			return null;
		}
		return null;
	}

	private static string ToHexString(byte[] bytes)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Each byte is formatted with the same resolved format string and appended in order. An
		// empty array gives an empty string.
		for (int num = 0; num < bytes.Length; num++)
		{
			stringBuilder.Append(bytes[num].ToString(StringResolver.ResolveString(-1736874844)));
		}
		return stringBuilder.ToString();
	}

	public static string SanitizeFileName(string name)
	{
		string text = name;
		name = string.Empty;
		string text2 = text;
		// Each character becomes exactly one output character: ASCII letters, digits, '.', ',' and
		// '_' are kept and anything else becomes '-'. For example "a b/é.txt" becomes "a-b--.txt".
		for (int i = 0; i < text2.Length; i++)
		{
			char c = text2[i];
			name += ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '.' || c == ',' || c == '_') ? ("" + c) : "-";
		}
		return name;
	}

	internal static string GetUniqueFileName(View view, string folder, string extension)
	{
		// A view gets its number the first time it is seen and keeps it, so a view's sheet, image
		// and grid files share one base name and differ only by extension.
		if (!ViewIndexMap.TryGetValue(view, out var value))
		{
			value = nextViewId++;
			ViewIndexMap.Add(view, value);
		}
		string text = value.ToString();
		int num = 0;
		string path = text;
		// If the plain name exists, a resolved separator and a counter from 0 are added until the
		// name is free. For example, with view number 7 and 7.ext taken, the next try is 7,
		// separator, 0, then .ext. Only the file name is returned, not the full path.
		while (File.Exists(Path.Combine(folder, path + extension)))
		{
			path = text + StringResolver.ResolveString(-1736874836) + num++;
		}
		return path + extension;
	}

	private static DbeSheetFile CreateSheetFile(Document document, byte[] key, string folder, ViewSheet sheet, long? sheetId, string sheetName, out Level level, bool includeViewports)
	{
		string text = GetUniqueFileName(sheet, folder, StringResolver.ResolveString(-1736851060));
		DbeSheetFile dbeSheetFile = SheetViewportExporter.BuildSheetFile(document, folder, text, sheet, key, sheetId, sheetName, out level, includeViewports);
		// Registering the sheet walks its viewports, so the views placed on it are recorded
		// against this sheet file.
		RegisterViews(dbeSheetFile, document, sheet);
		return dbeSheetFile;
	}

	private static ExportBounds CreateViewFile(Document document, byte[] key, string folder, View view)
	{
		string text = GetUniqueFileName(view, folder, StringResolver.ResolveString(-1736923923));
		ExportBounds bounds = SheetCopier.ExportViewImage(document, folder, text, view, key);
		RegisterViews(bounds, document, view);
		return bounds;
	}

	private static ExportBounds CreateDwfxFile(Document document, byte[] key, string folder, View view)
	{
		// The options start from fixed values. The paper format is the cast value 9 unless the
		// outline is large enough.
		BoundingBoxUV boundingBox = default(BoundingBoxUV);
		string text = GetUniqueFileName(view, folder, StringResolver.ResolveString(-1736851060));
		DWFXExportOptions dWFXExportOptions = new DWFXExportOptions();
		dWFXExportOptions.CropBoxVisible = false;
		dWFXExportOptions.ExportingAreas = true;
		dWFXExportOptions.ExportObjectData = false;
		dWFXExportOptions.ImageFormat = (DWFImageFormat)0;
		dWFXExportOptions.StopOnError = false;
		dWFXExportOptions.PaperFormat = (ExportPaperFormat)9;
		try
		{
			boundingBox = UnitConverter.Convert(view.Outline);
			UV uV = boundingBox.Max - boundingBox.Min;
			// If the longer outline side, after conversion, is over 0.84, paper format 10 is used.
			// Portrait layout is chosen when the width is less than the height.
			if (Math.Max(uV.U, uV.V) > 0.84)
			{
				dWFXExportOptions.PaperFormat = (ExportPaperFormat)10;
			}
			dWFXExportOptions.PortraitLayout = Math.Abs(uV.U) < Math.Abs(uV.V);
		}
		catch
		{
		}
		ExportBounds bounds = SheetCopier.ExportDwf(document, folder, text, view, key, dWFXExportOptions);
		// The flag is set after export, so it marks the DWFX path for later users of these bounds.
		bounds.IsDwfx = true;
		RegisterViews(bounds, document, view);
		return bounds;
	}

	private static void ExportViewDwf(View view, string folder, string fileName)
	{
		DWFExportOptions dWFExportOptions = new DWFExportOptions();
		dWFExportOptions.CropBoxVisible = false;
		dWFExportOptions.ExportingAreas = true;
		dWFExportOptions.ExportObjectData = false;
		dWFExportOptions.ImageFormat = (DWFImageFormat)0;
		dWFExportOptions.StopOnError = false;
		dWFExportOptions.PaperFormat = (ExportPaperFormat)9;
		// This uses the same fixed options as the DWFX path but no size-based paper choice. The
		// returned bounds are discarded and no views are registered.
		SheetCopier.ExportDwf(view.Document, folder, fileName, view, new byte[8], dWFExportOptions);
	}

	private static ViewIndexFile WriteGridXml(Document document, View view, ExportBounds bounds, string folder, View namingView)
	{
		// The name comes from namingView when it is given, so a grid file can share the base
		// number of another view's file.
		string text = GetUniqueFileName(namingView ?? view, folder, StringResolver.ResolveString(-1736924055));
		ViewIndexFile indexFile = new ViewIndexFile(text);
		XDocument xDocument = new XDocument();
		XElement xElement = new XElement(StringResolver.ResolveString(-1736924039));
		xDocument.Add(xElement);
		// The collector limited to view.Id returns only grids in that view. Curved grids are left
		// out because only straight endpoints are written.
		foreach (Grid item in from grid in new FilteredElementCollector(document, view.Id).OfType<Grid>()
			where !grid.IsCurved
			select grid)
		{
			Point2D2 start = bounds.ToSheetPoint(item.Curve.GetEndPoint(0));
			Point2D2 end = bounds.ToSheetPoint(item.Curve.GetEndPoint(1));
			// Coordinates are written as X, separator, Y, with the invariant culture, so the
			// decimal point does not depend on the machine's locale.
			string text2 = start.X.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture) + StringResolver.ResolveString(-1736853839) + start.Y.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture);
			string text3 = end.X.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture) + StringResolver.ResolveString(-1736853839) + end.Y.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture);
			XElement xElement2 = new XElement(StringResolver.ResolveString(-1736924084));
			xElement.Add(xElement2);
			xElement2.SetAttributeValue(StringResolver.ResolveString(-1736851858), TextSanitizer.Sanitize(item.Name, StringResolver.ResolveString(-1736853736)));
			xElement2.SetAttributeValue(StringResolver.ResolveString(-1736924089), text2);
			xElement2.SetAttributeValue(StringResolver.ResolveString(-1736924069), text3);
		}
		// The file is saved even when no grid matched, and then holds only the empty root element.
		xDocument.Save(Path.Combine(folder, text));
		return indexFile;
	}

	private static void RegisterViews(ExportBounds bounds, Document document, View view)
	{
		if (view is ViewSheet)
		{
			// On a sheet, each placed view is registered, and placed views that don't resolve to a
			// View are skipped. Any other view is registered as itself.
			foreach (ElementId viewportId in ((ViewSheet)view).GetAllViewports())
			{
				Viewport viewport = document.GetElement(viewportId) as Viewport;
				View placedView = document.GetElement(viewport.ViewId) as View;
				if (placedView != null)
				{
					RegisterViews(bounds, document, placedView, placedView);
				}
			}
		}
		else
		{
			RegisterViews(bounds, document, view, view);
		}
	}

	private static Point2D2 TransformPoint(XYZ point, ExportBounds bounds, View view)
	{
		ViewContext context = new ViewContext();
		context.TargetView = view;
		// By default the point is mapped through the sheet-wide bounds. When the bounds are a
		// sheet file, the first viewport matching the view uses that viewport's own mapping
		// instead.
		Point2D2 result = bounds.ToSheetPoint(point);
		if (bounds is DbeSheetFile dbeSheetFile && dbeSheetFile.Viewports != null)
		{
			SheetViewportExporter.ViewportInfo viewportInfo = dbeSheetFile.Viewports.FirstOrDefault(context.MatchesView);
			if (viewportInfo != null)
			{
				result = dbeSheetFile.Revit2UV(point, viewportInfo);
			}
		}
		return result;
	}

	public static List<Type> GetImplementingTypes<T>()
	{
		// This overload searches only the assembly that declares T.
		return GetImplementingTypes<T>(Assembly.GetAssembly(typeof(T)));
	}

	public static List<Type> GetImplementingTypes<T>(Assembly assembly)
	{
		TypeFilter<T> filter = new TypeFilter<T>();
		filter.TargetType = typeof(T);
		// Every type in the assembly is tested with the filter's IsTypeMatch. Assembly.GetTypes
		// throws if some types in the assembly can't be loaded.
		return assembly.GetTypes().Where(filter.IsTypeMatch).ToList();
	}

	private static ExportPropertiesFile CreateGridLevelIndex(Document document, string folder, byte[] key, Vector3 offset)
	{
		// Grids are grouped by name so that names used more than once can be skipped later. Levels
		// are ordered by the GetLevelElevation key.
		List<IGrouping<string, Grid>> gridGroups = (from grid in new FilteredElementCollector(document).OfClass(typeof(Grid)).Cast<Grid>()
			group grid by grid.Name).ToList();
		IList<Level> levels = new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>()
			.OrderBy(DelegateCache.DelegateHandlers.GetLevelElevation)
			.ToList();
		// Without any grid or any level no file is written and null is returned.
		if (!gridGroups.Any() || !levels.Any())
		{
			return null;
		}
		// The file name is fixed rather than unique, so each run replaces the previous index in
		// that folder.
		string fullFilename = StringResolver.ResolveString(-1736924183);
		ExportPropertiesFile propertiesFile = new ExportPropertiesFile(fullFilename);
		XElement xElement = BuildGridLevelXml(document, gridGroups, levels, key, offset);
		XDocument xDocument = new XDocument();
		XElement xElement2 = new XElement(StringResolver.ResolveString(-1736924166));
		xDocument.Add(xElement2);
		xElement2.Add(xElement);
		xDocument.Save(Path.Combine(folder, fullFilename));
		return propertiesFile;
	}

	private static XElement BuildGridLevelXml(Document document, IEnumerable<IGrouping<string, Grid>> gridGroups, IList<Level> levels, byte[] key, Vector3 offset)
	{
		XElement xElement = new XElement(StringResolver.ResolveString(-1736924215));
		Level level = levels.FirstOrDefault();
		if (level == null)
		{
			return null;
		}
		// All grids hang off the first level's element. Only the first and last levels are
		// written, and levels in between are left out.
		XElement element = BuildLevelXml(key, level, 0);
		foreach (IGrouping<string, Grid> item in gridGroups)
		{
			// A name shared by two or more grids drops all of them, because a grid name can't then
			// pick one line.
			if (item.Count() > 1)
			{
				continue;
			}
			Grid grid = item.FirstOrDefault();
			if (grid != null && !grid.IsCurved)
			{
				XYZ p = UnitConverter.Convert(grid.Curve.GetEndPoint(0));
				XYZ p2 = UnitConverter.Convert(grid.Curve.GetEndPoint(1));
				// The axes are swapped and shifted: new X is -(x + offset.Z) and new Y is y +
				// offset.X. For example, a converted point (2, 3) with offset X=10 and Z=1 gives
				// (-3, 13), which is written Y first as "13", separator, "-3".
				p = new XYZ(-(p.X + offset.Z), p.Y + offset.X, p.Z);
				p2 = new XYZ(-(p2.X + offset.Z), p2.Y + offset.X, p2.Z);
				string text = p.Y.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture) + StringResolver.ResolveString(-1736853839) + p.X.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture);
				string text2 = p2.Y.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture) + StringResolver.ResolveString(-1736853839) + p2.X.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture);
				XElement xElement2 = new XElement(StringResolver.ResolveString(-1736924084));
				element.Add(xElement2);
				xElement2.SetAttributeValue(StringResolver.ResolveString(-1736851858), TextSanitizer.Sanitize(grid.Name, StringResolver.ResolveString(-1736853736)));
				xElement2.SetAttributeValue(StringResolver.ResolveString(-1736924089), text);
				xElement2.SetAttributeValue(StringResolver.ResolveString(-1736924069), text2);
			}
		}
		xElement.Add(element);
		Level lastLevel = levels.LastOrDefault();
		// The last level is added only when it differs from the first, so a model with one level
		// gets one level element.
		if (lastLevel != null && lastLevel.UniqueId != level.UniqueId)
		{
			XElement child = BuildLevelXml(key, lastLevel, 0);
			xElement.Add(child);
		}
		return xElement;
	}

	private static XElement BuildLevelXml(byte[] key, Level level, byte flags)
	{
		XElement xElement = new XElement(StringResolver.ResolveString(-1736924039));
		// The level's unique id is written through IdMapper with the key, and its elevation is
		// converted before formatting.
		xElement.Add(new XAttribute(StringResolver.ResolveString(-1736847900), IdMapper.Map(level.UniqueId, key)));
		double value = UnitConverter.Convert(level.Elevation);
		string text = value.ToString(StringResolver.ResolveString(-1736888313), CultureInfo.InvariantCulture);
		xElement.Add(new XAttribute(StringResolver.ResolveString(-1736847947), text));
		return xElement;
	}

	private static ElementRecord ExtractSheetGeometry(Document document, byte[] key, string folder, string sheetName, Dictionary<long, string> placements, string levelName, out double measurement, out string description, out int exportedCount, out int skippedCount, XYZ origin)
	{
		GeometryExtractor.ExtractionSession session = new GeometryExtractor.ExtractionSession(folder, StringResolver.ResolveString(-1736924195), key, sheetName, placements, levelName);
		// Begin, Extract and Finish must run in this order on the static extractor before the
		// session's totals are read.
		GeometryExtractor.Begin(document);
		GeometryExtractor.Extract(document, session, origin);
		GeometryExtractor.Finish();
		measurement = session.GetMeasurement();
		description = session.GetDescription();
		exportedCount = session.ExportedCount;
		skippedCount = session.GetSkippedCount();
		// The out values are set even when nothing was exported, and null is returned in that
		// case.
		if (exportedCount <= 0)
		{
			return null;
		}
		return session.CreateRecord();
	}

	public static ExportResult3 WriteSheetDocument(Document document, byte[] key, string folder, ElementIndexTable table, View view, DocumentContext context)
	{
		string path = Path.Combine(folder, StringResolver.ResolveString(-1736924371));
		new ExportContext3(document, context).BuildDocument(table, view, key, document).Save(path);
		// The result holds the fixed file name, not the full path under folder.
		return new ExportResult3(StringResolver.ResolveString(-1736924371));
	}

	private static string GetElementName(Element element)
	{
		try
		{
			string text = element.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsValueString();
			// When the family value is empty or matches the element name, the name alone is used.
			// Otherwise the result is family, separator, name.
			if (element.Name.Equals(text) || string.IsNullOrEmpty(text))
			{
				return element.Name;
			}
			return text + StringResolver.ResolveString(-1736861986) + element.Name;
		}
		catch (Exception)
		{
			// Any exception falls back to the element name, for example when the element has no
			// family parameter and get_Parameter returns null.
			return element.Name;
		}
	}
}
