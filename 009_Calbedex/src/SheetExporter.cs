/*
 * Exports Revit views and sheets into files in a target folder and builds the records that tie
 * each exported drawing back to model coordinates. A sheet goes through
 * ViewportCollector.BuildSheetExport, which measures its plan-like viewports, exports the sheet as
 * DWFX and returns a ProjectedCurve carrying one mapping entry per viewport. A single view goes
 * through ExportOptionsFactory and returns an ElementPlacement. After either export,
 * ExportNestedViews adds a marker annotation for other views shown on it, and further writers emit
 * XML for grids, levels, door outlines and element parameters. The static counter and viewNumbers
 * map are shared by every call, so a numbered View keeps its base file number while its entry
 * stays in the map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.Config;

internal sealed partial class SheetExporter
{
	/// <summary>
	/// Next number to hand out to a view that has none yet; starts at 1 and goes up by one for each
	/// newly seen view in CreateUniqueFileName.
	/// </summary>
	private static int nameCounter;

	/// <summary>
	/// Number already given to each view, keyed by the View object, so repeated exports of the same
	/// view share a base file name; this class adds entries and never removes them.
	/// </summary>
	internal static Dictionary<View, int> viewNumbers;

	static SheetExporter()
	{
		nameCounter = 1;
		SheetExporter.viewNumbers = new Dictionary<View, int>();
	}

	/// <summary>
	/// Turns an exported drawing's placement into upload settings. The placement origin goes
	/// through the full transform, while the U and V vectors taken from Dimensions and Resolution
	/// are only turned by angle about the Y axis, so they stay directions rather than positions.
	/// Elevation, sub-discipline, drawing type, mapping flag, sheet number and level id are then
	/// filled from the placement, the view category and the level.
	/// </summary>
	private static UploadSettings2 CreateViewportRecord(PluginFileUpload upload, UploadContext context, Vector32 offset, double angle, ViewSheet sheet, View view, Matrix4x4 transform, ElementPlacement placement, Level level)
	{
		ViewCategory category = SheetExporter.ClassifyView(sheet, view);
		Matrix4x4 rotation = Matrix4x4.CreateRotationY(angle);
		Vector32 origin = transform.TransformPoint(placement.origin);
		Vector32 dimensions = rotation.TransformPoint(placement.Dimensions);
		Vector32 resolution = rotation.TransformPoint(placement.Resolution);
		UploadSettings2 settings = new UploadSettings2();
		settings.DrawingExternalId = upload.DrawingExternalId;
		// The upload's label wins; the placement name is used only when the label is null or
		// empty.
		settings.DrawingName = (string.IsNullOrEmpty(upload.GetLabel()) ? placement.Name : upload.GetLabel());
		// A missing elevation is written as NaN; otherwise offset.Y is added, so an elevation of
		// 3.0 with offset.Y of 0.5 becomes 3.5.
		settings.SetOriginalElevation(placement.Elevation.HasValue ? placement.Elevation.Value + offset.Y : double.NaN);
		settings.LevelExternalId = null;
		settings.Origin = new Vector32 { X = origin.X, Y = origin.Y, Z = origin.Z };
		settings.UVec = new Vector32 { X = dimensions.X, Y = dimensions.Y, Z = dimensions.Z };
		settings.VVec = new Vector32 { X = resolution.X, Y = resolution.Y, Z = resolution.Z };
		settings.Discipline = placement.Material;
		settings.SetSubDiscipline(placement.Color);
		settings.SetDrawingType(category);
		// Mapped when a positive sort order is set, or when the view is neither a sheet nor the
		// zero category.
		settings.SetMapped(upload.GetSortOrder() > 0 || (category != ViewCategory.Sheet && category != 0));
		// Only sheet exports (ProjectedCurve) carry a sheet name, so single views get an empty
		// drawing number.
		settings.SetDrawingNumber((placement is ProjectedCurve projected) ? projected.sheetName : string.Empty);
		// LevelExternalId was cleared above and is set only when a level with a non-empty UniqueId
		// is given; the id is then also logged against the native file guid.
		string levelId = (level != null) ? level.UniqueId : string.Empty;
		if (!string.IsNullOrEmpty(levelId))
		{
			settings.LevelExternalId = levelId;
			FileLogger.Info(StringTable.kjf(1874173428) + upload.GetNativeFileGuid() + StringTable.kjf(1874173326) + levelId, null);
		}
		return settings;
	}

	/// <summary>
	/// Joins a name with an optional prefix. A null prefix returns the name for every mode; mode 1
	/// returns only the prefix, 2 puts the prefix first and 3 puts it last, both with the same
	/// separator between, and any other mode returns the name. For name A and prefix P, mode 2
	/// gives P, the separator, then A.
	/// </summary>
	private static string ComposeName(string name, string prefix, int mode)
	{
		if (prefix == null)
		{
			return name;
		}
		switch (mode)
		{
		case 1:
			return prefix;
		case 2:
			return prefix + StringTable.kjf(1874106149) + name;
		case 3:
			return name + StringTable.kjf(1874106149) + prefix;
		default:
			return name;
		}
	}

	/// <summary>
	/// Any view passed together with a sheet is classed as a sheet drawing whatever its own type;
	/// only without a sheet is the view type mapped, and types not listed, such as 3D or drafting
	/// views, fall to Drawing.
	/// </summary>
	private static ViewCategory ClassifyView(ViewSheet sheet, View view)
	{
		ViewCategory category = ViewCategory.Sheet;
		if (sheet == null)
		{
			switch (view.ViewType)
			{
			case Autodesk.Revit.DB.ViewType.FloorPlan:
				category = ViewCategory.FloorPlan;
				break;
			case Autodesk.Revit.DB.ViewType.CeilingPlan:
				category = ViewCategory.CeilingPlan;
				break;
			case Autodesk.Revit.DB.ViewType.Elevation:
				category = ViewCategory.Elevation;
				break;
			case Autodesk.Revit.DB.ViewType.EngineeringPlan:
				category = ViewCategory.EngineeringPlan;
				break;
			case Autodesk.Revit.DB.ViewType.AreaPlan:
				category = ViewCategory.AreaPlan;
				break;
			case Autodesk.Revit.DB.ViewType.Section:
				category = ViewCategory.Section;
				break;
			case Autodesk.Revit.DB.ViewType.Detail:
				category = ViewCategory.Detail;
				break;
			default:
				category = ViewCategory.Drawing;
				break;
			}
		}
		return category;
	}

	/// <summary>
	/// MD5 of a drawing's content: for each block in list order the block's XML is fed in, then the
	/// XML of every shape whose Column equals that block's Index. Shapes matching no block add
	/// nothing, and reordering blocks or shapes changes the hash. The file's creation time is read
	/// so that a Glyph stamp equal to it, or to one second before it, is blanked first and does not
	/// change the hash.
	/// </summary>
	private static string ComputeContentHash(string path, List<DrawingIo.BlockRecord> blocks, List<ShapeBase> shapes)
	{
		DateTime creationTime = File.GetCreationTime(path);
		string createdText = creationTime.ToString();
		// Both texts use DateTime.ToString with the current culture, so a stamp matches only when
		// written in that same format; the one-second-earlier form also matches a stamp taken just
		// before the file time.
		string earlierText = creationTime.AddSeconds(-1.0).ToString();
		using MD5 mD = MD5.Create();
		foreach (DrawingIo.BlockRecord block in blocks)
		{
			MemoryStream memoryStream = new MemoryStream();
			block.ToXElement().Save(memoryStream);
			byte[] array = memoryStream.ToArray();
			mD.TransformBlock(array, 0, array.Length, null, 0);
			// Every shape is scanned once per block, so the cost grows as blocks times shapes.
			foreach (ShapeBase shape in shapes)
			{
				MemoryStream memoryStream2 = new MemoryStream();
				if (shape.Column != block.Index)
				{
					continue;
				}
				XElement xElement = shape.ToXElement(false, 5);
				if (shape is Glyph)
				{
					string stamp = xElement.Attribute(StringTable.kjf(1874173360)).Value.ToString();
					if (stamp == createdText || stamp == earlierText)
					{
						xElement.SetAttributeValue(StringTable.kjf(1874173360), string.Empty);
					}
				}
				xElement.Save(memoryStream2);
				array = memoryStream2.ToArray();
				mD.TransformBlock(array, 0, array.Length, null, 0);
			}
		}
		// Finishing with an empty final block is what makes Hash readable; with no blocks the
		// result is the MD5 of empty input.
		mD.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
		return HashHelper.ToHexString(mD.Hash);
	}

	/// <summary>
	/// Keeps ASCII letters, digits, '.', ',' and '_' and replaces every other character with '-',
	/// one for one, so the length never changes. For example "A b/é.txt" becomes "A-b--.txt", and
	/// an empty name stays empty.
	/// </summary>
	public static string SanitizeFileName(string name)
	{
		string original = name;
		name = string.Empty;
		foreach (char c in original)
		{
			name += ((!(c >= 'a' && c <= 'z') && !(c >= 'A' && c <= 'Z') && !(c >= '0' && c <= '9') && c != '.' && c != ',' && c != '_') ? '-' : c);
		}
		return name;
	}

	/// <summary>
	/// Returns a file name, without folder, that does not yet exist in folder. The base is the
	/// view's number from viewNumbers, assigned from nameCounter on first sight. For view number 3,
	/// if 3 plus the extension exists the next try is 3, the separator and 0, then 3, the separator
	/// and 1, and so on until a free name is found.
	/// </summary>
	internal static string CreateUniqueFileName(View view, string folder, string extension)
	{
		if (!SheetExporter.viewNumbers.TryGetValue(view, out var value))
		{
			value = SheetExporter.nameCounter++;
			SheetExporter.viewNumbers.Add(view, value);
		}
		string baseName = value.ToString();
		int suffix = 0;
		string text = baseName;
		while (File.Exists(System.IO.Path.Combine(folder, text + extension)))
		{
			// The suffix is added to the base each time, not to the previous attempt, so a name
			// never carries more than one suffix.
			text = baseName + StringTable.kjf(1874085065) + (suffix++).ToString();
		}
		return text + extension;
	}

	/// <summary>
	/// Exports a sheet under a fresh numbered file name. viewportId picks the viewport whose axes
	/// define the sheet's model mapping, as chosen in BuildSheetExport, and level receives that
	/// viewport's level when levels are allowed.
	/// </summary>
	private static ProjectedCurve ExportSheet(Document document, string folder, ViewSheet sheet, int? viewportId, string sheetLabel, out Level level, UploadContext context)
	{
		string fileName = SheetExporter.CreateUniqueFileName(sheet, folder, StringTable.kjf(1874089276));
		ProjectedCurve result = SheetExporter.ViewportCollector.BuildSheetExport(document, folder, fileName, sheet, viewportId, sheetLabel, out level, context);
		// Marker annotations are projected through the viewport mappings just placed on result, so
		// this must run after BuildSheetExport.
		SheetExporter.ExportNestedViews(result, document, sheet, context.Grouping.GetFileOwningFolders());
		return result;
	}

	/// <summary>
	/// Exports a single view to DWG under the view's numbered file name and adds marker annotations
	/// for the views it shows.
	/// </summary>
	private static ElementPlacement ExportViewToDwg(Document document, byte[] salt, string folder, View view, UploadContext context)
	{
		string text = SheetExporter.CreateUniqueFileName(view, folder, StringTable.kjf(1874173689));
		ElementPlacement obj = SheetExporter.ExportOptionsFactory.CreateDwgExport(document, folder, text, view);
		SheetExporter.ExportNestedViews(obj, document, view, context.Grouping.GetFileOwningFolders());
		return obj;
	}

	/// <summary>
	/// Exports a single view to DWFX. The paper starts at ISO A1 and moves to A0 when the longer
	/// side of the view outline, in meters, exceeds 0.84; the layout is portrait when the outline
	/// is taller than wide. A 1.0 by 0.6 outline, for example, gives A0 landscape.
	/// </summary>
	private static ElementPlacement ExportViewToDwfx(Document document, string folder, View view, UploadContext context)
	{
		string fileName = SheetExporter.CreateUniqueFileName(view, folder, StringTable.kjf(1874089276));
		DWFXExportOptions dWFXExportOptions = new DWFXExportOptions();
		dWFXExportOptions.CropBoxVisible = false;
		dWFXExportOptions.ExportingAreas = true;
		dWFXExportOptions.ExportObjectData = false;
		dWFXExportOptions.ImageFormat = DWFImageFormat.Lossless;
		dWFXExportOptions.StopOnError = false;
		dWFXExportOptions.PaperFormat = ExportPaperFormat.ISO_A1;
		// If reading the outline throws, the export still runs with A1 and the options' default
		// orientation.
		try
		{
			BoundingBoxUV boundingBoxUV = UnitConversion.FeetToMeters(view.Outline);
			UV uV = boundingBoxUV.Max - boundingBoxUV.Min;
			if (Math.Max(uV.U, uV.V) > 0.84)
			{
				dWFXExportOptions.PaperFormat = ExportPaperFormat.ISO_A0;
			}
			dWFXExportOptions.PortraitLayout = Math.Abs(uV.U) < Math.Abs(uV.V);
		}
		catch
		{
		}
		// The generic export path computes the placement from the view's outline and axes; nested
		// markers are then added onto that placement.
		ElementPlacement obj = SheetExporter.ExportOptionsFactory.ExportViewWithOptions(document, folder, fileName, view, dWFXExportOptions);
		SheetExporter.ExportNestedViews(obj, document, view, context.Grouping.GetFileOwningFolders());
		return obj;
	}

	/// <summary>
	/// Writes the straight grids visible in view to an XML file, each as its scrubbed name plus
	/// start and end points projected into the placement's plane. The file name is keyed on
	/// ownerView when given, so it shares that view's number; curved grids are skipped. The file is
	/// saved here and the returned provider only holds its name.
	/// </summary>
	private static DisplayNameProvider WriteGridsXml(Document document, View view, ElementPlacement placement, string folder, View ownerView)
	{
		string fileName = SheetExporter.CreateUniqueFileName(ownerView ?? view, folder, StringTable.kjf(1874173350));
		DisplayNameProvider result = new DisplayNameProvider(fileName);
		XDocument xDocument = new XDocument();
		XElement xElement = new XElement(StringTable.kjf(1874173270));
		xDocument.Add(xElement);
		foreach (Grid item in new FilteredElementCollector(document, view.Id).OfType<Grid>())
		{
			if (item.IsCurved)
			{
				continue;
			}
			XYZ endPoint = item.Curve.GetEndPoint(0);
			XYZ endPoint2 = item.Curve.GetEndPoint(1);
			Vector2 start = placement.ToPlanar(new Vector32(endPoint.X, endPoint.Y, endPoint.Z));
			Vector2 end = placement.ToPlanar(new Vector32(endPoint2.X, endPoint2.Y, endPoint2.Z));
			// Coordinates are formatted with the invariant culture so the decimal separator does
			// not depend on the machine's locale.
			string value = start.X.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture) + StringTable.kjf(1874120500) + start.Y.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture);
			string value2 = end.X.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture) + StringTable.kjf(1874120500) + end.Y.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture);
			XElement content = new XElement(StringTable.kjf(1874173259));
			xElement.Add(content);
			content.SetAttributeValue(StringTable.kjf(1874118021), TextSanitizer.Scrub(item.Name, StringTable.kjf(1874120541)));
			content.SetAttributeValue(StringTable.kjf(1874173248), value);
			content.SetAttributeValue(StringTable.kjf(1874173300), value2);
		}
		xDocument.Save(System.IO.Path.Combine(folder, fileName));
		return result;
	}

	/// <summary>
	/// For a sheet, searches each placed view for markers, using that view both to choose the
	/// viewport mapping and to collect markers; viewports that do not resolve to a View are
	/// skipped. Any other view is searched on its own.
	/// </summary>
	private static void ExportNestedViews(ElementPlacement placement, Document document, View view, DictionaryHolder holder)
	{
		ViewSheet viewSheet = view as ViewSheet;
		if (viewSheet != null)
		{
			ICollection<ElementId> allViewports = viewSheet.GetAllViewports();
			foreach (ElementId item in allViewports)
			{
				Viewport viewport = document.GetElement(item) as Viewport;
				View nestedView = document.GetElement((viewport == null) ? null : viewport.ViewId) as View;
				if (nestedView != null)
				{
					SheetExporter.ExportNestedViews(placement, document, nestedView, nestedView, holder);
				}
			}
		}
		else
		{
			SheetExporter.ExportNestedViews(placement, document, view, view, holder);
		}
	}

	/// <summary>
	/// Marks on the placement where the view shows the marker of another view (section, elevation,
	/// callout: a viewer named as its view), projected through the view's viewport; the link is
	/// the hashed viewport id of that view on an uploaded sheet, else the uploaded view's drawing id.
	/// </summary>
	private static void ExportNestedViews(ElementPlacement placement, Document document, View sheetView, View view, DictionaryHolder holder)
	{
		// Maps every non-template view by name; when names repeat, the first view in collector
		// order wins. Markers are matched to a view only by their own name, and this map is
		// rebuilt for each searched view.
		Dictionary<string, View> views = new FilteredElementCollector(document).OfClass(typeof(View)).Cast<View>().Where((View candidate) => !candidate.IsTemplate).GroupBy((View candidate) => candidate.Name).ToDictionary((IGrouping<string, View> group) => group.Key, (IGrouping<string, View> group) => group.First());
		foreach (Element marker in new FilteredElementCollector(document, view.Id).OfCategory(BuiltInCategory.OST_Viewers))
		{
			BoundingBoxXYZ box = marker.get_BoundingBox(view);
			// A marker is skipped when it has no box in this view, when no view carries its name,
			// or when it names the very view being searched.
			if (box == null || !views.TryGetValue(marker.Name, out View target) || target.Id == view.Id)
			{
				continue;
			}
			// The box centre stands in for the marker's position.
			XYZ center = (box.Min + box.Max) / 2.0;
			// sheetView selects which viewport mapping of a sheet export the point goes through.
			Vector2 point = SheetExporter.ProjectPointToSheet(new Vector32(center.X, center.Y, center.Z), placement, sheetView);
			string link = null;
			// The secondary map is tried first and the primary one as fallback; with no holder, or
			// no entry in either, the caption stays null.
			if (holder?.GetSecondary()?.TryGetValue(target.UniqueId, out link) != true)
			{
				holder?.GetPrimary()?.TryGetValue(target.UniqueId, out link);
			}
			placement.Annotations.Add(new ElementPlacement.Annotation { X = point.X, Y = point.Y, Label = target.Name, Caption = link });
		}
	}

	/// <summary>
	/// Projects a model point onto the exported drawing. By default it uses the placement's own
	/// plane; for a sheet export with a mapping entry whose Id equals the view's UniqueId, that
	/// viewport's axes are used instead, so the point lands inside the right viewport.
	/// </summary>
	private static Vector2 ProjectPointToSheet(Vector32 point, ElementPlacement placement, View view)
	{
		Vector2 result = placement.ToPlanar(point);
		if (placement is ProjectedCurve projected && projected.segments != null)
		{
			ProjectedCurve.MappingEntry entry = projected.segments.FirstOrDefault((ProjectedCurve.MappingEntry candidate) => candidate.Id == view.UniqueId);
			if (entry != null)
			{
				result = projected.ProjectToUvAxis(point, entry);
			}
		}
		return result;
	}

	/// <summary>
	/// Writes an XML file of door outlines for doors visible in view. For each door the mapper
	/// knows, the floor plan on the door's level supplies the view for its plan geometry; bound
	/// curves of the symbol geometry become lines and arcs in meters, shifted by offset and written
	/// with the door's id, UniqueId and vertical range. Returns null when no door was written;
	/// failures counts doors that threw outside the geometry step, while geometry errors just skip
	/// the door.
	/// </summary>
	public static ServiceMetadata BuildFamilyGeometryXml(Document document, string folder, CategoryIdMapper mapper, View view, Vector32 offset, out int failures)
	{
		failures = 0;
		IEnumerable<FamilyInstance> enumerable = new FilteredElementCollector(document, view.Id).OfCategory(BuiltInCategory.OST_Doors)
			.WhereElementIsNotElementType()
			.ToElements()
			.OfType<FamilyInstance>()
			.Where((FamilyInstance instance) => !instance.Invisible);
		XElement content = new XElement(StringTable.kjf(1874183848));
		List<View> floorPlans = RevitDocumentHelpers.CollectViews<View, Autodesk.Revit.DB.ViewType>(document, Autodesk.Revit.DB.ViewType.FloorPlan);
		foreach (FamilyInstance item in enumerable.ToList())
		{
			try
			{
				int key;
				// Doors without an element id from the mapper are left out.
				if (!mapper.TryGetElementId(item, out key, false))
				{
					continue;
				}
				SheetExporter.CurveSet curveSet = null;
				try
				{
					// The first floor plan whose level id equals the door's level is used; doors
					// with no such plan are skipped.
					View planView = floorPlans.FirstOrDefault((View candidate) => ElementIdExtensions.ToLong(candidate.GenLevel.Id) == ElementIdExtensions.ToLong(item.LevelId));
					if (planView == null)
					{
						continue;
					}
					Options options = new Options();
					options.IncludeNonVisibleObjects = false;
					options.ComputeReferences = false;
					options.View = planView;
					GeometryElement geometryElement = item.get_Geometry(options);
					List<Curve> curves = new List<Curve>();
					foreach (GeometryObject item2 in geometryElement)
					{
						// Only symbol geometry of instances is read, so curves are in family
						// coordinates; the instance transform is applied when converting them
						// below.
						curves.AddRange((item2 as GeometryInstance).SymbolGeometry.Where((GeometryObject geometry) => geometry is Curve curve && curve.IsBound).Select((GeometryObject geometry) => (Curve)geometry).ToList());
					}
					if (!curves.Any())
					{
						continue;
					}
					curveSet = new SheetExporter.CurveSet
					{
						Curves = curves
					};
				}
				catch
				{
					continue;
				}
				if (curveSet == null)
				{
					continue;
				}
				// The model bounding box gives the vertical range; each Z is turned to meters and
				// offset.Y subtracted, so a bottom at 10 ft with offset.Y 1 becomes 2.048.
				BoundingBoxXYZ boundingBoxXYZ = item.get_BoundingBox(null);
				XElement xElement = new XElement(StringTable.kjf(1874183769));
				xElement.Add(new XAttribute(StringTable.kjf(1874073036), key));
				xElement.Add(new XAttribute(StringTable.kjf(1874088152), item.UniqueId));
				XElement xElement2 = xElement;
				XName name = StringTable.kjf(1874183758);
				double num = UnitConversion.FeetToMeters(boundingBoxXYZ.Min.Z) - offset.Y;
				xElement2.Add(new XAttribute(name, num.ToString(StringTable.kjf(1874093207), UnitConversion.InvariantNumberFormat)));
				XElement xElement3 = xElement;
				XName name2 = StringTable.kjf(1874183806);
				num = UnitConversion.FeetToMeters(boundingBoxXYZ.Max.Z) - offset.Y;
				xElement3.Add(new XAttribute(name2, num.ToString(StringTable.kjf(1874093207), UnitConversion.InvariantNumberFormat)));
				Transform transform = item.GetTransform();
				// The shift takes offset.Z as its x and offset.X as its y, added before the
				// converters turn the plan.
				Vector2 shift = new Vector2(offset.Z, offset.X);
				XElement xElement4 = new XElement(StringTable.kjf(1874183790));
				// Only lines and arcs are written; other curve types are dropped without counting
				// as failures.
				foreach (Curve item3 in curveSet.Curves)
				{
					Line line = item3 as Line;
					if (line != null)
					{
						LineSegment value = SheetExporter.ConvertLine(line, transform, shift);
						xElement4.Add(value.ToXElement(false, 5));
						continue;
					}
					Arc arc = item3 as Arc;
					if (arc != null)
					{
						ArcEntity value2 = SheetExporter.ConvertArc(arc, transform, shift);
						xElement4.Add(value2.ToXElement(false, 5));
					}
				}
				xElement.Add(xElement4);
				content.Add(xElement);
			}
			catch
			{
				// Counts a door that threw, then carries on with the rest.
				failures++;
			}
		}
		// With no written doors no file is created.
		if (!content.Elements().Any())
		{
			return null;
		}
		XDocument xDocument = new XDocument();
		XElement xElement5 = new XElement(StringTable.kjf(1874183710));
		xElement5.SetAttributeValue(StringTable.kjf(1874100854), StringTable.kjf(1874088404));
		xElement5.SetAttributeValue(StringTable.kjf(1874088733), StringTable.kjf(1874183699));
		xDocument.Add(xElement5);
		xElement5.Add(content);
		// The file name is fixed, so a later call writes over the earlier file in the same folder.
		string text = StringTable.kjf(1874173059);
		xDocument.Save(System.IO.Path.Combine(folder, text));
		return new ServiceMetadata(text);
	}

	/// <summary>
	/// Converts an arc to plan meters. Endpoints and centre go through the instance transform,
	/// feet-to-meters and the shift, then each point (x, y) is written as (y, −x); a point at (2,
	/// 5) after shifting becomes (5, −2).
	/// </summary>
	private static ArcEntity ConvertArc(Arc arc, Transform transform, Vector2 shift)
	{
		XYZ center = arc.Center;
		XYZ xYZ = arc.GetEndPoint(0);
		XYZ xYZ2 = arc.GetEndPoint(1);
		// A downward normal, taken after the transform and any reflection, means the arc runs
		// clockwise in plan, so its ends are swapped to keep the written arc counterclockwise.
		if ((transform.HasReflection ? -1 : 1) * transform.OfVector(arc.Normal).Z < 0.0)
		{
			XYZ xYZ3 = xYZ;
			xYZ = xYZ2;
			xYZ2 = xYZ3;
		}
		xYZ = UnitConversion.FeetToMeters(transform.OfPoint(xYZ));
		xYZ2 = UnitConversion.FeetToMeters(transform.OfPoint(xYZ2));
		center = UnitConversion.FeetToMeters(transform.OfPoint(center));
		Vector2 centerPoint = new Vector2(center.X, center.Y) + shift;
		Vector2 startPoint = new Vector2(xYZ.X, xYZ.Y) + shift;
		Vector2 endPoint = new Vector2(xYZ2.X, xYZ2.Y) + shift;
		return new ArcEntity(new Vector2(startPoint.Y, 0.0 - startPoint.X), new Vector2(endPoint.Y, 0.0 - endPoint.X), new Vector2(centerPoint.Y, 0.0 - centerPoint.X), 0, 0, default(uint?));
	}

	/// <summary>
	/// Converts a line the same way as ConvertArc: transform, meters, shift, then each point (x, y)
	/// written as (y, −x).
	/// </summary>
	private static LineSegment ConvertLine(Line line, Transform transform, Vector2 shift)
	{
		XYZ endPoint = line.GetEndPoint(0);
		XYZ endPoint2 = line.GetEndPoint(1);
		endPoint = UnitConversion.FeetToMeters(transform.OfPoint(endPoint));
		endPoint2 = UnitConversion.FeetToMeters(transform.OfPoint(endPoint2));
		Vector2 start = new Vector2(endPoint.X, endPoint.Y) + shift;
		Vector2 end = new Vector2(endPoint2.X, endPoint2.Y) + shift;
		return new LineSegment(new Vector2(start.Y, 0.0 - start.X), new Vector2(end.Y, 0.0 - end.X), 0, 0, default(uint?));
	}

	/// <summary>
	/// Writes the grid-and-level XML file. Grids are grouped by name and levels sorted by
	/// elevation; with no grids or no levels nothing is written and null is returned.
	/// </summary>
	private static LocalizedLabels ExportGridsAndLevels(Document document, string folder, byte[] salt, Vector32 offset)
	{
		IEnumerable<Grid> source = new FilteredElementCollector(document).OfClass(typeof(Grid)).Cast<Grid>();
		List<IGrouping<string, Grid>> list = source.GroupBy((Grid grid) => grid.Name).ToList();
		IEnumerable<Level> source2 = new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>();
		IList<Level> levels = source2.OrderBy((Level level) => level.Elevation).ToList();
		if (!list.Any() || !levels.Any())
		{
			return null;
		}
		string fileName = StringTable.kjf(1874173102);
		LocalizedLabels result = new LocalizedLabels(fileName);
		XElement xElement = SheetExporter.BuildGridSetXml(document, list, levels, salt, offset);
		XDocument xDocument = new XDocument();
		XElement xElement2 = new XElement(StringTable.kjf(1874173022));
		xDocument.Add(xElement2);
		xElement2.Add(xElement);
		xDocument.Save(System.IO.Path.Combine(folder, fileName));
		return result;
	}

	/// <summary>
	/// Builds the set element: the lowest level carries every straight, uniquely named grid, and
	/// the highest level follows as a separate element when it differs from the lowest. A grid
	/// whose name is shared by more than one grid is left out entirely.
	/// </summary>
	private static XElement BuildGridSetXml(Document document, IEnumerable<IGrouping<string, Grid>> gridGroups, IList<Level> levels, byte[] salt, Vector32 offset)
	{
		XElement xElement = new XElement(StringTable.kjf(1874173007));
		Level level = levels.FirstOrDefault();
		if (level == null)
		{
			return null;
		}
		XElement content = SheetExporter.BuildLevelXml(salt, level, 0);
		foreach (IGrouping<string, Grid> grouping in gridGroups)
		{
			if (grouping.Count() > 1)
			{
				continue;
			}
			Grid grid = grouping.FirstOrDefault();
			if (grid != null && !grid.IsCurved)
			{
				XYZ xYZ = UnitConversion.FeetToMeters(grid.Curve.GetEndPoint(0));
				XYZ xYZ2 = UnitConversion.FeetToMeters(grid.Curve.GetEndPoint(1));
				// Each endpoint becomes (−(x + offset.Z), y + offset.X) and is written y first; an
				// endpoint at (1, 2) with offset.Z 0.5 and offset.X 0.25 becomes (−1.5, 2.25),
				// written as 2.25 then −1.5.
				xYZ = new XYZ(0.0 - (xYZ.X + offset.Z), xYZ.Y + offset.X, xYZ.Z);
				xYZ2 = new XYZ(0.0 - (xYZ2.X + offset.Z), xYZ2.Y + offset.X, xYZ2.Z);
				string startText = xYZ.Y.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture) + StringTable.kjf(1874120500) + xYZ.X.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture);
				string endText = xYZ2.Y.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture) + StringTable.kjf(1874120500) + xYZ2.X.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture);
				XElement xElement2 = new XElement(StringTable.kjf(1874173259));
				// Grid elements go inside the lowest level's element, not directly under the set.
				content.Add(xElement2);
				xElement2.SetAttributeValue(StringTable.kjf(1874118021), TextSanitizer.Scrub(grid.Name, StringTable.kjf(1874120541)));
				xElement2.SetAttributeValue(StringTable.kjf(1874173248), startText);
				xElement2.SetAttributeValue(StringTable.kjf(1874173300), endText);
			}
		}
		xElement.Add(content);
		Level level2 = levels.LastOrDefault();
		if (level2 != null && level2.UniqueId != level.UniqueId)
		{
			XElement content2 = SheetExporter.BuildLevelXml(salt, level2, 0);
			xElement.Add(content2);
		}
		return xElement;
	}

	/// <summary>
	/// The level id is hashed with salt, and the elevation is written in meters with invariant
	/// formatting.
	/// </summary>
	private static XElement BuildLevelXml(byte[] salt, Level level, byte kind)
	{
		XElement xElement = new XElement(StringTable.kjf(1874173270));
		string text = RevitDocumentHelpers.ComputeSaltedHash(level.UniqueId, salt);
		xElement.Add(new XAttribute(StringTable.kjf(1874088152), text));
		double elevation = UnitConversion.FeetToMeters(level.Elevation);
		string value = elevation.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture);
		xElement.Add(new XAttribute(StringTable.kjf(1874088255), value));
		return xElement;
	}

	/// <summary>
	/// Builds the parameter XML for elements visible in view and saves it under a fixed name in
	/// folder; a new writer is made per call because a writer builds only once.
	/// </summary>
	public static LocalizedNameProvider ExportScheduleXml(Document document, string folder, CategoryIdMapper mapper, View view, CylinderKeyCache keyCache)
	{
		string path = System.IO.Path.Combine(folder, StringTable.kjf(1874172995));
		SheetExporter.ElementXmlWriter writer = new SheetExporter.ElementXmlWriter(document, keyCache);
		writer.BuildDocumentXml(mapper, view, document).Save(path);
		return new LocalizedNameProvider(StringTable.kjf(1874172995));
	}

	/// <summary>
	/// Returns family name, separator and element name, or just the element name when the family
	/// name is empty or equal to it. An element without the family parameter makes the call chain
	/// throw, and the catch then returns just the name.
	/// </summary>
	private static string GetElementLabel(Element element)
	{
		string label;
		try
		{
			string familyName = element.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsValueString();
			if (element.Name.Equals(familyName) || string.IsNullOrEmpty(familyName))
			{
				label = element.Name;
			}
			else
			{
				label = string.Concat(familyName, StringTable.kjf(1874129550), element.Name);
			}
		}
		catch (Exception)
		{
			label = element.Name;
		}
		return label;
	}

	/// <summary>
	/// Runs the area-plan export through a room writer. RoomExporter is initialized before the
	/// export and released after it; tolerance, log and counts are read from the writer before Save
	/// produces the returned writer.
	/// </summary>
	private static RecordElementWriter RunExportJob(Document document, string folder, string fileName, Dictionary<long, string> names, string label, out double tolerance, out string summary, out int roomCount, out int elementCount, XYZ origin)
	{
		RoomExporter.XmlRoomWriter writer = new RoomExporter.XmlRoomWriter(folder, StringTable.kjf(1874173038), fileName, names, label);
		RoomExporter.Initialize(document);
		RoomExporter.ExportAreaPlans(document, (ISpaceExporter)writer, origin);
		RoomExporter.Release();
		tolerance = writer.GetTolerance();
		summary = writer.GetLog();
		roomCount = writer.RoomCount;
		elementCount = writer.GetElementCount();
		return writer.Save();
	}

	/// <summary>
	/// One XML row per element: the base record gets title, size, kind, description and index from
	/// the element, and ToXml adds the element's type id and its own id again.
	/// </summary>
	public sealed class ElementRow : RecordBase<Element>
	{
		private readonly CategoryIdMapper context;

		public ElementRow(Element element, CategoryIdMapper mapper)
			: base(element)
		{
			context = mapper;
		}

		protected override string GetTitle()
		{
			// Unit- and group-separator characters in the label are replaced by spaces before XML
			// sanitizing.
			return RevitDocumentHelpers.SanitizeXmlString(SheetExporter.GetElementLabel(GetInstance()).Replace('\u001f', ' ').Replace('\u001d', ' '));
		}

		/// <summary>
		/// Size holds the element id as a long, not a measure.
		/// </summary>
		protected override long GetSize()
		{
			return ElementIdExtensions.ToLong(GetInstance().Id);
		}

		protected override string GetKind()
		{
			return GetInstance().Category.Id.ToString();
		}

		protected override string GetDescription()
		{
			return GetInstance().UniqueId;
		}

		/// <summary>
		/// The index is the mapper's category code for the element.
		/// </summary>
		protected override int GetIndex()
		{
			return context.GetCategoryCode(GetInstance(), false);
		}

		public override XElement ToXml()
		{
			XElement xElement = base.ToXml();
			xElement.Add(new XAttribute(StringTable.kjf(1874166389), ElementIdExtensions.ToLong(GetInstance().GetTypeId())));
			xElement.Add(new XAttribute(StringTable.kjf(1874166379), GetSize()));
			return xElement;
		}
	}

	/// <summary>
	/// Reads sheet viewports and works out, for each plan-like one, how sheet coordinates in meters
	/// map to model coordinates.
	/// </summary>
	public sealed class ViewportCollector
	{
		/// <summary>
		/// Per-viewport mapping: MinCorner and MaxCorner are the viewport box on the sheet in
		/// meters, and Origin plus u times RightDirection plus v times UpDirection gives the model
		/// point for sheet point (u, v), stored in (Y, Z, X) order.
		/// </summary>
		public sealed class ViewportInfo
		{
			public Viewport ViewportElement;

			public View OwnerView;

			public string ViewportUniqueId;

			public bool IsIncluded;

			public UV MinCorner;

			public UV MaxCorner;

			public XYZ Origin;

			public XYZ RightDirection;

			public XYZ UpDirection;

			/// <summary>
			/// Sheet area of the box in square meters; corners (0.1, 0.1) and (0.5, 0.4) give 0.12.
			/// </summary>
			public double GetArea()
			{
				return (MaxCorner.U - MinCorner.U) * (MaxCorner.V - MinCorner.V);
			}
		}

		/// <summary>
		/// A sheet viewport with its view; DiagonalSquared stays −1 until GetViewportRecords
		/// measures it.
		/// </summary>
		public sealed class ViewportEntry
		{
			public Viewport ViewportElement;

			public View ViewElement;

			public long ViewportId;

			public bool IsPlanView;

			public double DiagonalSquared;
		}

		/// <summary>
		/// True for views looking along nearly +Z that have a level, and for every elevation,
		/// section and detail view; other views are false.
		/// </summary>
		internal static bool IsPlanLikeView(View view)
		{
			if (view.ViewDirection.Z > 0.99 && view.GenLevel != null)
			{
				return true;
			}
			if (view.ViewType == Autodesk.Revit.DB.ViewType.Elevation)
			{
				return true;
			}
			if (view.ViewType != Autodesk.Revit.DB.ViewType.Section)
			{
				return view.ViewType == Autodesk.Revit.DB.ViewType.Detail;
			}
			return true;
		}

		/// <summary>
		/// Lists the sheet's viewports whose view is neither a plain View nor a ViewSchedule; the
		/// checks compare exact types, so other View subclasses pass.
		/// </summary>
		public static List<ViewportEntry> GetViewportRecords(ViewSheet sheet, bool sortByDiagonal)
		{
			List<ViewportEntry> list = new List<ViewportEntry>();
			ElementId[] array = sheet.GetAllViewports().ToArray();
			foreach (ElementId elementId in array)
			{
				Viewport viewport = sheet.Document.GetElement(elementId) as Viewport;
				if (viewport == null)
				{
					continue;
				}
				View view = sheet.Document.GetElement(viewport.ViewId) as View;
				if (view != null && !(view.GetType() == typeof(View)) && !(view.GetType() == typeof(ViewSchedule)))
				{
					bool flag = SheetExporter.ViewportCollector.IsPlanLikeView(view);
					list.Add(new ViewportEntry
					{
						ViewportElement = viewport,
						ViewportId = ElementIdExtensions.ToLong(viewport.Id),
						IsPlanView = flag,
						DiagonalSquared = -1.0,
						ViewElement = view
					});
				}
			}
			// Sorting only happens with two or more entries and sortByDiagonal set; otherwise
			// DiagonalSquared stays −1.
			if (list.Count > 1 && sortByDiagonal)
			{
				foreach (ViewportEntry item in list)
				{
					Outline outline = item.ViewportElement.GetBoxOutline();
					XYZ xYZ = outline.MaximumPoint - outline.MinimumPoint;
					// Squared diagonal of the box on the sheet; a 2 by 1 box gives 5.
					item.DiagonalSquared = xYZ.X * xYZ.X + xYZ.Y * xYZ.Y;
				}
				// Largest box first.
				list.Sort((ViewportEntry first, ViewportEntry second) => second.DiagonalSquared.CompareTo(first.DiagonalSquared));
			}
			return list;
		}

		/// <summary>
		/// Builds a ViewportInfo for every plan-like viewport on sheet. The sheet must have an
		/// entry in holder's primary map, else ArgumentException; that entry is hashed with each
		/// viewport's UniqueId into ViewportUniqueId. When any viewport was found and bounds is
		/// given, bounds receives the sheet outline in meters.
		/// </summary>
		public static List<ViewportInfo> GetViewportInfos(ViewSheet sheet, DictionaryHolder holder, BoundingBoxUV bounds)
		{
			if (!holder.GetPrimary().ContainsKey(sheet.UniqueId))
			{
				throw new ArgumentException(StringTable.kjf(1874173547) + sheet.Name + StringTable.kjf(1874173455));
			}
			List<ViewportInfo> list = new List<ViewportInfo>();
			bool found = false;
			foreach (ElementId elementId in sheet.GetAllViewports())
			{
				Viewport viewport = sheet.Document.GetElement(elementId) as Viewport;
				if (viewport == null)
				{
					continue;
				}
				View view = sheet.Document.GetElement(viewport.ViewId) as View;
				if (view == null)
				{
					continue;
				}
				if (!SheetExporter.ViewportCollector.IsPlanLikeView(view))
				{
					continue;
				}
				Outline outline = viewport.GetBoxOutline();
				// The viewport box is converted to meters and shrunk by 0.003048 m on every side;
				// a minimum X of 1 ft becomes 0.307848 m.
				UV min = new UV(outline.MinimumPoint.X * 0.3048 + 0.003048, outline.MinimumPoint.Y * 0.3048 + 0.003048);
				UV max = new UV(outline.MaximumPoint.X * 0.3048 - 0.003048, outline.MaximumPoint.Y * 0.3048 - 0.003048);
				BoundingBoxUV boundingBoxUV = UnitConversion.FeetToMeters(view.Outline);
				// Scaling the outline by view.Scale makes num below a ratio of view extent to
				// sheet width: an extent of 50 over a sheet width of 0.5 gives 100.
				boundingBoxUV.Min *= view.Scale;
				boundingBoxUV.Max *= view.Scale;
				XYZ origin = UnitConversion.FeetToMeters(view.Origin);
				XYZ rightDirection = view.RightDirection;
				XYZ upDirection = view.UpDirection;
				ViewportRotation rotation = viewport.Rotation;
				// A rotated viewport shows the view's V extent across the sheet, so V is used for
				// the ratio when rotation is not None.
				double extent = (rotation == ViewportRotation.None) ? (boundingBoxUV.Max.U - boundingBoxUV.Min.U) : (boundingBoxUV.Max.V - boundingBoxUV.Min.V);
				double num = extent / (max.U - min.U);
				XYZ corner = origin;
				// corner is the model point at the viewport's sheet minimum corner; for a rotated
				// viewport the view's right and up axes are swapped and one negated so they follow
				// the sheet's right and up.
				switch (rotation)
				{
				case ViewportRotation.Clockwise:
					corner += rightDirection * boundingBoxUV.Max.U + upDirection * boundingBoxUV.Min.V;
					rightDirection = upDirection;
					upDirection = -view.RightDirection;
					break;
				case ViewportRotation.Counterclockwise:
					corner += rightDirection * boundingBoxUV.Min.U + upDirection * boundingBoxUV.Max.V;
					rightDirection = -upDirection;
					upDirection = view.RightDirection;
					break;
				case ViewportRotation.None:
					corner += rightDirection * boundingBoxUV.Min.U + upDirection * boundingBoxUV.Min.V;
					break;
				}
				// After scaling the axes, origin is moved back so that sheet point (min.U, min.V)
				// maps exactly to corner.
				rightDirection *= num;
				upDirection *= num;
				origin = corner - min.U * rightDirection - min.V * upDirection;
				// For views with a level, Z becomes level elevation plus the bottom clip offset,
				// or the level elevation alone when there is no offset; views without a level keep
				// the computed Z.
				double? num2 = RevitDocumentHelpers.GetViewRangeOffset(view, PlanViewPlane.BottomClipPlane);
				if (view != null && view.GenLevel != null)
				{
					if (num2.HasValue)
					{
						num2 = UnitConversion.FeetToMeters(num2.Value) + UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);
					}
					origin = new XYZ(origin.X, origin.Y, num2 ?? UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation));
				}
				ViewportInfo item = new ViewportInfo
				{
					Origin = new XYZ(origin.Y, origin.Z, origin.X),
					RightDirection = new XYZ(rightDirection.Y, rightDirection.Z, rightDirection.X),
					UpDirection = new XYZ(upDirection.Y, upDirection.Z, upDirection.X),
					MinCorner = min,
					MaxCorner = max,
					OwnerView = view,
					ViewportElement = viewport,
					ViewportUniqueId = HashUtilities.ComputeHash(holder.GetPrimary()[sheet.UniqueId], viewport.UniqueId)
				};
				list.Add(item);
				found = true;
			}
			// bounds is left untouched when no plan-like viewport was found.
			if (found && bounds != null)
			{
				BoundingBoxUV boundingBoxUV2 = UnitConversion.FeetToMeters(sheet.Outline);
				bounds.Min = boundingBoxUV2.Min;
				bounds.Max = boundingBoxUV2.Max;
			}
			return list;
		}

		/// <summary>
		/// Exports a sheet as DWFX and returns its ProjectedCurve. The export extent is the union
		/// of title block boxes, or the sheet outline when there are none or any fails. Mapping
		/// axes default to U (1, 0, 0) and V (0, 0, −1) at origin zero; with a non-zero viewportId
		/// they come from the matching viewport, or from the largest-area one when none matches.
		/// </summary>
		public static ProjectedCurve BuildSheetExport(Document document, string folder, string fileName, ViewSheet sheet, int? viewportId, string sheetLabel, out Level level, UploadContext context)
		{
			level = null;
			// Throws when the sheet has no entry in the file-owning map.
			List<ViewportInfo> viewports = SheetExporter.ViewportCollector.GetViewportInfos(sheet, context.Grouping.GetFileOwningFolders(), null);
			// Runs before the export so the hidden-line print setting it chooses is in place when
			// the sheet is exported.
			SheetExporter.ViewportCollector.ReportViewports(document, viewports);
			FilteredElementCollector titleBlocks = new FilteredElementCollector(document, sheet.Id).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));
			// Starts inverted at plus and minus float.MaxValue so the first box sets both corners;
			// IsUnsetBox checks for that untouched state.
			BoundingBoxUV bounds = new BoundingBoxUV(float.MaxValue, float.MaxValue, -float.MaxValue, -float.MaxValue);
			bool titleBlocksUsable = true;
			foreach (FamilyInstance titleBlock in titleBlocks)
			{
				// A null entry, or a box read that throws, including a missing box, stops the
				// union and forces the sheet-outline fallback.
				if (titleBlock == null)
				{
					titleBlocksUsable = false;
					break;
				}
				try
				{
					BoundingBoxXYZ box = titleBlock.get_BoundingBox(sheet);
					bounds.Min = new UV(Math.Min(bounds.Min.U, box.Min.X), Math.Min(bounds.Min.V, box.Min.Y));
					bounds.Max = new UV(Math.Max(bounds.Max.U, box.Max.X), Math.Max(bounds.Max.V, box.Max.Y));
				}
				catch (Exception ex)
				{
					FileLogger.Error(string.Concat(StringTable.kjf(1874167054), titleBlock.Name, StringTable.kjf(1874166990), ex.Message), null);
					titleBlocksUsable = false;
					break;
				}
			}
			if (!titleBlocks.Any() || SheetExporter.ViewportCollector.IsUnsetBox(bounds) || !titleBlocksUsable)
			{
				bounds.Min = sheet.Outline.Min;
				bounds.Max = sheet.Outline.Max;
			}
			// A non-zero config value forces ISO A0 paper; otherwise the default format is used.
			ExportPaperFormat paperFormat = (ConfigCache.GetInt(PluginConfigKey.PurePdfState) != 0) ? ExportPaperFormat.ISO_A0 : ExportPaperFormat.Default;
			UV size = bounds.Max - bounds.Min;
			DWFXExportOptions options = new DWFXExportOptions();
			options.CropBoxVisible = false;
			options.ExportingAreas = true;
			options.ExportObjectData = false;
			options.ImageFormat = DWFImageFormat.Lossless;
			options.StopOnError = false;
			// Portrait when the extent is taller than wide.
			options.PortraitLayout = size.U < size.V;
			options.PaperFormat = paperFormat;
			options.ImageQuality = DWFImageQuality.High;
			ViewExportHelper.ExportView(document, folder, fileName, sheet, options);
			XYZ origin = XYZ.Zero;
			XYZ axisU = new XYZ(1.0, 0.0, 0.0);
			XYZ axisV = new XYZ(0.0, 0.0, -1.0);
			double? elevation = null;
			double largestArea = 0.0;
			ViewportInfo selected = null;
			// The loop stops at the viewport with the given id; until then it keeps the largest
			// area seen, the first one winning ties, so with no match the largest viewport is
			// chosen.
			if (viewportId.HasValue && viewportId.Value != 0)
			{
				foreach (ViewportInfo info in viewports)
				{
					if (ElementIdExtensions.ToLong(info.ViewportElement.Id) == viewportId.Value)
					{
						selected = info;
						break;
					}
					if (info.GetArea() > largestArea)
					{
						selected = info;
						largestArea = info.GetArea();
					}
				}
				if (selected != null)
				{
					origin = selected.Origin;
					axisU = selected.RightDirection;
					axisV = selected.UpDirection;
					// Elevation and level are passed on only when the context's filter allows
					// levels, and the chosen viewport is flagged IsIncluded.
					elevation = (selected.OwnerView.GenLevel == null || !context.GetFilter().GetLevelsAllowed()) ? null : new double?(UnitConversion.FeetToMeters(selected.OwnerView.GenLevel.ProjectElevation));
					level = context.GetFilter().GetLevelsAllowed() ? selected.OwnerView.GenLevel : null;
					selected.IsIncluded = true;
				}
			}
			// The bounds are still in feet here and are converted to meters for the drawing box.
			ProjectedCurve result = new ProjectedCurve(fileName, sheet.UniqueId, UnitConversion.ToBounds2D(UnitConversion.FeetToMeters(bounds)), new Vector32(origin.X, origin.Y, origin.Z), new Vector32(axisU.X, axisU.Y, axisU.Z), new Vector32(axisV.X, axisV.Y, axisV.Z), elevation, TextSanitizer.Scrub(sheet.SheetNumber, StringTable.kjf(1874120541)), sheetLabel);
			// Every plan-like viewport becomes a mapping entry, not only the chosen one.
			result.segments = viewports.Select(SheetExporter.ViewportCollector.ToSheetViewport).ToList();
			result.Enabled = true;
			result.Name = TextSanitizer.Scrub(sheet.Name, StringTable.kjf(1874120541));
			return result;
		}

		/// <summary>
		/// True only when all four coordinates still equal the float.MaxValue sentinel set in
		/// BuildSheetExport, compared as doubles within 1e−9.
		/// </summary>
		private static bool IsUnsetBox(BoundingBoxUV box)
		{
			return Math.Abs(box.Min.U - 3.4028234663852886E+38) < 1E-09
				&& Math.Abs(box.Min.V - 3.4028234663852886E+38) < 1E-09
				&& Math.Abs(box.Max.U - -3.4028234663852886E+38) < 1E-09
				&& Math.Abs(box.Max.V - -3.4028234663852886E+38) < 1E-09;
		}

		/// <summary>
		/// Copies a ViewportInfo into a mapping entry; Id is the view's UniqueId, which
		/// ProjectPointToSheet matches, Comment holds the hashed viewport id and IsHidden takes
		/// IsIncluded.
		/// </summary>
		public static ProjectedCurve.MappingEntry ToSheetViewport(ViewportInfo info)
		{
			ProjectedCurve.MappingEntry entry = new ProjectedCurve.MappingEntry();
			entry.Id = info.OwnerView.UniqueId;
			entry.Expression = info.OwnerView.Name;
			entry.Comment = info.ViewportUniqueId;
			entry.IsHidden = info.IsIncluded;
			entry.Start = new Vector2(info.MinCorner.U, info.MinCorner.V);
			entry.End = new Vector2(info.MaxCorner.U, info.MaxCorner.V);
			entry.Origin = new Vector32(info.Origin.X, info.Origin.Y, info.Origin.Z);
			entry.AxisU = new Vector32(info.RightDirection.X, info.RightDirection.Y, info.RightDirection.Z);
			entry.AxisV = new Vector32(info.UpDirection.X, info.UpDirection.Y, info.UpDirection.Z);
			return entry;
		}

		/// <summary>
		/// Enables hidden lines in the document's print settings when any viewport view uses the
		/// Rendering or FlatColors style, and disables them otherwise, including for an empty list.
		/// </summary>
		public static void ReportViewports(Document document, List<ViewportInfo> viewports)
		{
			if (viewports.Any((ViewportInfo info) => info.OwnerView.DisplayStyle == DisplayStyle.Rendering || info.OwnerView.DisplayStyle == DisplayStyle.FlatColors))
			{
				PrintSettingsHelper.EnableHiddenLines(document);
			}
			else
			{
				PrintSettingsHelper.DisableHiddenLines(document);
			}
		}
	}

	/// <summary>
	/// Exports single views and computes the ElementPlacement that maps the exported drawing back
	/// to the model.
	/// </summary>
	public sealed class ExportOptionsFactory
	{
		/// <summary>
		/// With a level, returns its elevation in meters, plus 1.5 for floor and ceiling plans or
		/// 1.7 for engineering plans when addCutHeight is set; a floor plan on a 3 m level gives
		/// 4.5. Without a level, returns the view origin's Z in meters.
		/// </summary>
		public static double GetViewElevation(View view, bool addCutHeight)
		{
			double num = UnitConversion.FeetToMeters(view.Origin.Z);
			if (view.GenLevel != null)
			{
				double num2 = UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);
				if (addCutHeight)
				{
					if (view.ViewType == Autodesk.Revit.DB.ViewType.FloorPlan)
					{
						num2 += 1.5;
					}
					else if (view.ViewType == Autodesk.Revit.DB.ViewType.CeilingPlan)
					{
						num2 += 1.5;
					}
					else if (view.ViewType == Autodesk.Revit.DB.ViewType.EngineeringPlan)
					{
						num2 += 1.7;
					}
				}
				return num2;
			}
			return num;
		}

		/// <summary>
		/// DWG export with index colors, model-space line scaling, unmerged views, no shared
		/// coordinates and millimeter units.
		/// </summary>
		public static ElementPlacement CreateDwgExport(Document document, string folder, string fileName, View view)
		{
			DWGExportOptions dWGExportOptions = new DWGExportOptions();
			dWGExportOptions.Colors = ExportColorMode.IndexColors;
			dWGExportOptions.ExportingAreas = true;
			dWGExportOptions.FileVersion = ACADVersion.R2018;
			dWGExportOptions.LineScaling = LineScaling.ModelSpace;
			dWGExportOptions.MergedViews = false;
			dWGExportOptions.SharedCoords = false;
			dWGExportOptions.TargetUnit = ExportUnit.Millimeter;
			return SheetExporter.ExportOptionsFactory.ExportViewWithOptions(document, folder, fileName, view, dWGExportOptions);
		}

		/// <summary>
		/// Exports view with the given options and builds its placement. The outline is scaled by
		/// view.Scale and shifted by the origin's right and up components, so the box is in
		/// absolute view-plane coordinates; the placement origin is the origin's component along
		/// the view direction, with its height replaced by level plus bottom clip offset when both
		/// exist. Vectors are stored as (Y, Z, X).
		/// </summary>
		public static ElementPlacement ExportViewWithOptions(Document document, string folder, string fileName, View view, object options)
		{
			BoundingBoxUV boundingBoxUV = UnitConversion.FeetToMeters(view.Outline);
			boundingBoxUV.Min = boundingBoxUV.Min.Multiply(view.Scale);
			boundingBoxUV.Max = boundingBoxUV.Max.Multiply(view.Scale);
			XYZ xYZ = UnitConversion.FeetToMeters(view.Origin);
			XYZ xYZ2 = view.RightDirection * boundingBoxUV.Min.U;
			XYZ xYZ3 = view.UpDirection * boundingBoxUV.Min.V;
			// Model point of the outline's minimum corner, passed as the placement's last
			// argument.
			XYZ xYZ4 = xYZ2 + xYZ3 + xYZ;
			// u and v are the origin's coordinates along right and up; origin (10, 0, 0) with
			// right (1, 0, 0) gives u 10, moving a minimum U of −5 to 5.
			double u = xYZ.DotProduct(view.RightDirection);
			double v = xYZ.DotProduct(view.UpDirection);
			BoundingBoxUV boundingBoxUV2 = new BoundingBoxUV();
			boundingBoxUV2.Min = boundingBoxUV.Min + new UV(u, v);
			boundingBoxUV2.Max = boundingBoxUV.Max + new UV(u, v);
			XYZ viewDirection = view.ViewDirection.Normalize();
			// Keeps only the depth part of the origin; for a view direction of (0, 0, 1) that is
			// its Z component.
			XYZ xYZ8 = xYZ.DotProduct(viewDirection) * viewDirection;
			ViewExportHelper.ExportView(document, folder, fileName, view, options);
			double? num = RevitDocumentHelpers.GetViewRangeOffset(view, PlanViewPlane.BottomClipPlane);
			if (view.GenLevel != null)
			{
				if (num.HasValue)
				{
					num = UnitConversion.FeetToMeters(num.Value) + UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);
				}
			}
			ElementPlacement placement = new ElementPlacement(fileName, view.UniqueId, new BoundingBox(new Vector2(boundingBoxUV2.Min.U, boundingBoxUV2.Min.V), new Vector2(boundingBoxUV2.Max.U, boundingBoxUV2.Max.V)), new Vector32(xYZ8.Y, num ?? xYZ8.Z, xYZ8.X), new Vector32(view.RightDirection.Y, view.RightDirection.Z, view.RightDirection.X), new Vector32(view.UpDirection.Y, view.UpDirection.Z, view.UpDirection.X), (view.GenLevel != null) ? new double?(UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation)) : ((double?)null), new Vector32(xYZ4.X, xYZ4.Y, xYZ4.Z));
			// Name and Title share the same scrubbed view name, and Notes holds the view type's
			// name.
			placement.Name = placement.Title = TextSanitizer.Scrub(view.Name, StringTable.kjf(1874120541));
			placement.Scale = view.Scale;
			placement.Notes = view.ViewType.ToString();
			placement.Visible = true;
			return placement;
		}
	}

	/// <summary>
	/// Single-use writer for element parameter XML: collects elements visible in a view plus their
	/// types, writes one row per element with its parameters, and lists the categories, storage
	/// types, units and parameter groups it met in a catalog.
	/// </summary>
	private sealed class ElementXmlWriter
	{
		private readonly Document document;

		/// <summary>
		/// Set after the first successful build; a second build throws.
		/// </summary>
		private bool isBuilt;

		/// <summary>
		/// Optional extra value per element id; may be null.
		/// </summary>
		private readonly CylinderKeyCache parameterNames;

		private readonly List<Element> elements;

		/// <summary>
		/// Catalog maps filled while rows are written; each value is the key's hash code, used as
		/// its index in the rows.
		/// </summary>
		private readonly Dictionary<StorageType, int> storageTypeIds;

		private readonly Dictionary<long, Category> categories;

		private readonly Dictionary<UnitHelper.DisplayUnitType, int> unitTypeIds;

		private readonly Dictionary<ForgeTypeId, int> groupTypeIds;

		public ElementXmlWriter(Document document, CylinderKeyCache keyCache)
		{
			this.document = document;
			parameterNames = keyCache;
			elements = new List<Element>();
			storageTypeIds = new Dictionary<StorageType, int>();
			categories = new Dictionary<long, Category>();
			unitTypeIds = new Dictionary<UnitHelper.DisplayUnitType, int>();
			groupTypeIds = new Dictionary<ForgeTypeId, int>();
		}

		/// <summary>
		/// Order matters: elements are collected, their types appended, rows written, which fills
		/// the catalog maps, and only then the catalog built, though the catalog is placed before
		/// the rows in the document.
		/// </summary>
		public XDocument BuildDocumentXml(CategoryIdMapper mapper, View view, Document sourceDocument)
		{
			if (isBuilt)
			{
				throw new Exception(StringTable.kjf(1874166839));
			}
			CollectVisibleElements(view);
			AddElementTypes();
			XElement content = BuildElementsXml(mapper, sourceDocument);
			XElement content2 = BuildStorageCatalogXml();
			XDocument xDocument = new XDocument();
			XElement xElement = new XElement(StringTable.kjf(1874088557));
			xDocument.Add(xElement);
			xElement.Add(content2);
			xElement.Add(content);
			isBuilt = true;
			return xDocument;
		}

		private XElement BuildStorageCatalogXml()
		{
			XElement xElement = new XElement(StringTable.kjf(1874166745));
			xElement.Add(BuildCategoryXml(categories));
			xElement.Add(BuildKeyedXml(storageTypeIds, null));
			xElement.Add(BuildKeyedXml(unitTypeIds, null));
			xElement.Add(BuildKeyedXml(groupTypeIds, StringTable.kjf(1874166733)));
			return xElement;
		}

		/// <summary>
		/// The name attribute is typeof(Category).Name lower-cased, that is category; each entry
		/// holds the category name and its id.
		/// </summary>
		private XElement BuildCategoryXml(Dictionary<long, Category> source)
		{
			XElement xElement = new XElement(StringTable.kjf(1874166721));
			xElement.Add(new XAttribute(StringTable.kjf(1874118021), typeof(Category).Name.ToLower()));
			foreach (KeyValuePair<long, Category> keyValuePair in source)
			{
				XElement content = new XElement(StringTable.kjf(1874073126));
				content.Add(new XAttribute(StringTable.kjf(1874073044), keyValuePair.Value.Name.ToString()));
				content.Add(new XAttribute(StringTable.kjf(1874088346), keyValuePair.Key));
				xElement.Add(content);
			}
			return xElement;
		}

		/// <summary>
		/// The list name defaults to the lower-cased key type name, such as storagetype;
		/// ForgeTypeId keys add their group label, other keys use ToString as the name, and each
		/// entry holds its index.
		/// </summary>
		private XElement BuildKeyedXml<T>(Dictionary<T, int> source, string name)
		{
			XElement xElement = new XElement(StringTable.kjf(1874166721));
			string arg = name ?? typeof(T).Name.ToLower();
			xElement.Add(new XAttribute(StringTable.kjf(1874118021), arg));
			foreach (KeyValuePair<T, int> item in source)
			{
				XElement xElement2 = new XElement(StringTable.kjf(1874073126));
				if ((object)item.Key is ForgeTypeId forgeTypeId)
				{
					xElement2.Add(new XAttribute(StringTable.kjf(1874073044), LabelUtils.GetLabelForGroup(forgeTypeId)));
					xElement2.Add(new XAttribute(StringTable.kjf(1874166774), item.Key.ToString() ?? string.Empty));
				}
				else
				{
					xElement2.Add(new XAttribute(StringTable.kjf(1874073044), item.Key.ToString() ?? string.Empty));
				}
				xElement2.Add(new XAttribute(StringTable.kjf(1874088346), item.Value));
				xElement.Add(xElement2);
			}
			return xElement;
		}

		/// <summary>
		/// Writes a row per collected element with its parameters. Parameters are dropped when
		/// nameless, empty, oversized, hidden or in an excluded name list; a failing parameter is
		/// logged and skipped, a failing element loses its row. Ids with oversized parameters are
		/// warned about at the end.
		/// </summary>
		private XElement BuildElementsXml(CategoryIdMapper mapper, Document sourceDocument)
		{
			HashSet<string> oversized = new HashSet<string>();
			XElement xElement = new XElement(StringTable.kjf(1874183848));
			int processed = 0;
			foreach (Element element in elements)
			{
				try
				{
					processed++;
					// Every 2000 elements, while the dispatcher is not shutting down, the UI queue
					// is pumped and progress logged; 4500 elements pump at 2000 and 4000.
					if (processed % 2000 == 0 && !Dispatcher.CurrentDispatcher.HasShutdownStarted && !Dispatcher.CurrentDispatcher.HasShutdownFinished)
					{
						// Invoking an empty action at Background priority waits until
						// higher-priority queued work has run.
						Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
						FileLogger.Trace(StringTable.kjf(1874187813) + processed + StringTable.kjf(1874119644) + elements.Count + StringTable.kjf(1874187732), null);
					}
					XElement row = new SheetExporter.ElementRow(element, mapper).ToXml();
					RegisterCategory(element.Category);
					// The key cache is looked up by element id; a null cache or missing key adds
					// no attribute.
					string text = parameterNames?.Lookup(ElementIdExtensions.ToLong(element.Id));
					if (text != null)
					{
						row.Add(new XAttribute(StringTable.kjf(1874166766), text));
					}
					foreach (Parameter parameter in element.Parameters)
					{
						string name = RevitDocumentHelpers.SanitizeXmlString(parameter.Definition.Name);
						try
						{
							if (string.IsNullOrEmpty(name) || !parameter.HasValue)
							{
								continue;
							}
							// Limits: a value size over 1024 or a name over 1800 characters; see
							// GetParameterSize for how size is measured.
							if (GetParameterSize(parameter) > 1024 || name.Length > 1800)
							{
								if (!oversized.Contains(element.Id.ToString()))
								{
									oversized.Add(element.Id.ToString());
								}
								continue;
							}
							InternalDefinition internalDefinition = parameter.Definition as InternalDefinition;
							// Hidden internal parameters are skipped, except the one name allowed
							// through.
							if (internalDefinition != null && !internalDefinition.Visible && name != StringTable.kjf(1874166756))
							{
								continue;
							}
							if (name == StringTable.kjf(1874166660) || name == StringTable.kjf(1874166702) || name == StringTable.kjf(1874166688) || name == StringTable.kjf(1874167322) || name == string.Empty)
							{
								continue;
							}
							XElement xElement2 = new XElement(StringTable.kjf(1874185174));
							xElement2.Add(new XAttribute(StringTable.kjf(1874073044), name));
							xElement2.Add(new XAttribute(StringTable.kjf(1874166608), GetStorageTypeIndex(parameter.StorageType)));
							// Only doubles with a real unit get a unit index, taken from the
							// unit's catalog string.
							if (parameter.StorageType == StorageType.Double && UnitUtils.IsUnit(parameter.GetUnitTypeId()))
							{
								xElement2.Add(new XAttribute(StringTable.kjf(1874166596), GetUnitTypeIndex(UnitHelper.ParseCatalogString(UnitUtils.GetTypeCatalogStringForUnit(parameter.GetUnitTypeId())))));
							}
							string value = RevitDocumentHelpers.SanitizeXmlString(RevitDocumentHelpers.GetParameterDisplayValue(parameter, element.Document));
							if (value == null)
							{
								value = string.Empty;
							}
							xElement2.Add(new XAttribute(StringTable.kjf(1874088664), value));
							// The value is display text; when an integer or double parameter's
							// text does not parse, as with a value shown with a unit symbol, its
							// storage type is rewritten to String's index. double.TryParse here
							// uses the current culture.
							if (parameter.StorageType == StorageType.Integer)
							{
								if (!int.TryParse(value, out var _))
								{
									XAttribute xAttribute = xElement2.Attribute(StringTable.kjf(1874166608));
									xAttribute.Value = GetStorageTypeIndex(StorageType.String).ToString();
								}
							}
							else if (parameter.StorageType == StorageType.Double && !double.TryParse(value, out var _))
							{
								XAttribute xAttribute2 = xElement2.Attribute(StringTable.kjf(1874166608));
								xAttribute2.Value = GetStorageTypeIndex(StorageType.String).ToString();
							}
							xElement2.Add(new XAttribute(StringTable.kjf(1874166650), GetGroupTypeIndex(parameter.Definition.GetGroupTypeId())));
							row.Add(xElement2);
						}
						catch (Exception ex)
						{
							FileLogger.Error(string.Concat(StringTable.kjf(1874166640), name, StringTable.kjf(1874166590)), ex);
						}
					}
					xElement.Add(row);
				}
				catch (Exception ex)
				{
					FileLogger.Error(string.Concat(StringTable.kjf(1874166581), element.Name, StringTable.kjf(1874166590)), ex);
				}
			}
			// One warning per element id, however many of its parameters were too large.
			foreach (string item in oversized)
			{
				FileLogger.Warn(string.Concat(StringTable.kjf(1874166469), item, StringTable.kjf(1874166509)), null);
			}
			return xElement;
		}

		/// <summary>
		/// Keeps the first Category seen per id; a null category is not recorded.
		/// </summary>
		private long RegisterCategory(Category category)
		{
			if (category == null)
			{
				return 0L;
			}
			long num = ElementIdExtensions.ToLong(category.Id);
			if (!categories.ContainsKey(num))
			{
				categories[num] = category;
			}
			return num;
		}

		private int GetUnitTypeIndex(UnitHelper.DisplayUnitType unitType)
		{
			return GetOrAddIndex(unitTypeIds, unitType);
		}

		/// <summary>
		/// Size checked against the 1024 limit: byte length for numbers (4 for integers, 8 for
		/// doubles and element ids), character count for strings, and 1200 for no storage or a null
		/// or unreadable string, so those parameters always exceed the limit.
		/// </summary>
		private int GetParameterSize(Parameter parameter)
		{
			switch (parameter.StorageType)
			{
			case StorageType.None:
				return 1200;
			case StorageType.Integer:
				return BitConverter.GetBytes(parameter.AsInteger()).Length;
			case StorageType.Double:
				return BitConverter.GetBytes(parameter.AsDouble()).Length;
			case StorageType.String:
				try
				{
					if (parameter.AsString() != null)
					{
						return parameter.AsString().ToCharArray().Length;
					}
					if (parameter.AsValueString() != null)
					{
						return parameter.AsValueString().ToCharArray().Length;
					}
				}
				catch (Exception)
				{
					return 1200;
				}
				return 1200;
			case StorageType.ElementId:
				return BitConverter.GetBytes(ElementIdExtensions.ToLong(parameter.AsElementId())).Length;
			default:
				return 0;
			}
		}

		private int GetStorageTypeIndex(StorageType storageType)
		{
			return GetOrAddIndex(storageTypeIds, storageType);
		}

		private int GetGroupTypeIndex(ForgeTypeId groupTypeId)
		{
			return GetOrAddIndex(groupTypeIds, groupTypeId);
		}

		/// <summary>
		/// The index is the key's GetHashCode, stored on first use so later calls return the stored
		/// value.
		/// </summary>
		private int GetOrAddIndex<T>(Dictionary<T, int> source, T key)
		{
			if (!source.ContainsKey(key))
			{
				source[key] = key.GetHashCode();
			}
			return source[key];
		}

		/// <summary>
		/// Adds each non-type element in view whose geometry, taken with the view set, is visible
		/// and holds at least one visible object that is not a Curve; elements with only curves or
		/// no geometry are left out.
		/// </summary>
		private void CollectVisibleElements(View view)
		{
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document, view.Id);
			Options options = document.Application.Create.NewGeometryOptions();
			if (options != null)
			{
				options.ComputeReferences = false;
				options.IncludeNonVisibleObjects = false;
				if (view != null)
				{
					options.View = view;
				}
			}
			foreach (Element element in filteredElementCollector.WhereElementIsNotElementType())
			{
				if (element == null)
				{
					continue;
				}
				GeometryElement geometry = element.get_Geometry(options);
				if (geometry == null || geometry.Visibility != Visibility.Visible)
				{
					continue;
				}
				bool hasVisibleSolid = false;
				foreach (GeometryObject geometryObject in geometry)
				{
					if (geometryObject.Visibility == Visibility.Visible && !(geometryObject is Curve))
					{
						hasVisibleSolid = true;
						break;
					}
				}
				if (hasVisibleSolid)
				{
					elements.Add(element);
				}
			}
		}

		/// <summary>
		/// Appends each distinct type element of the collected elements once, after all instances;
		/// elements with no resolvable type add nothing.
		/// </summary>
		private void AddElementTypes()
		{
			Dictionary<long, Element> dictionary = new Dictionary<long, Element>();
			foreach (Element element in elements)
			{
				Element elementType = document.GetElement(element.GetTypeId());
				if (elementType == null)
				{
					continue;
				}
				if (!dictionary.ContainsKey(ElementIdExtensions.ToLong(elementType.Id)))
				{
					dictionary[ElementIdExtensions.ToLong(elementType.Id)] = elementType;
				}
			}
			foreach (KeyValuePair<long, Element> item in dictionary)
			{
				elements.Add(item.Value);
			}
		}
	}

	/// <summary>
	/// Bound curves of one door's symbol geometry, gathered in BuildFamilyGeometryXml.
	/// </summary>
	public sealed class CurveSet
	{
		internal List<Curve> Curves;
	}
}
