/*
 * Turns one Revit sheet or view into export files and metadata for an upload session, with helpers
 * for document names, level assignment and oriented bounding boxes. ExportSheet drives the work:
 * it writes the drawing file, reads its entities back and hashes them to spot empty or unchanged
 * sheets, then writes native files, metadata and grid files and records an ExportOptions2 entry.
 * The levelsById map is shared across ExportSheet calls so that each Revit level gets one
 * LevelUserEntry. AssignSheetLevels later rewrites those entries, and the matching BuildingStorey
 * codes, from the session's level list. ComputeOrientedBounds writes BoundingElement2D XML that
 * ParseBoxFromXml reads back, with the centre in the Size attribute and the dimensions in
 * Position.
 */
using App.Assets.Columns;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Revit;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using File = System.IO.File;

public sealed partial class CyneLinExport
{
	/// <summary>
	/// Lists each loaded assembly's full name once, sorted with the default string comparer and
	/// joined by newlines, so the same set of assemblies gives the same text whatever order they
	/// loaded in.
	/// </summary>
	private static string JoinAssemblyNames()
	{
		return string.Join("\n", (from assembly in AppDomain.CurrentDomain.GetAssemblies()
		select assembly.FullName).Distinct<string>().OrderBy((string name) => name).ToList<string>());
	}

	private static BoundingBox ParseBoxFromXml(string xml, double margin)
	{
		XElement root = XElement.Parse(xml);
		// The root name check ignores case, so any casing of BoundingElement2D passes; any other
		// root throws with the whole XML in the message.
		if (root.Name.LocalName.ToLower() != "boundingelement2d")
		{
			throw new Exception("Incorrect root element name. Was expecting \"BoundingElement2D\". Got: " + xml);
		}
		// The Size attribute holds the box centre and Position holds its dimensions, the same
		// layout ComputeOrientedBounds writes.
		Vector3 center = Vector3.Parse(root.Attribute("Size").Value);
		// Twice the margin is added to each dimension and the corners below are halved, so each
		// side grows by one margin; margin 0.5 turns a width of 4 into 5, which is 2.5 either side
		// of the centre.
		Vector3 extents = Vector3.Parse(root.Attribute("Position").Value) + new Vector3(margin * 2.0, margin * 2.0, margin * 2.0);
		Identifier rotation = Identifier.FromAngle(double.Parse(root.Attribute("Angle").Value, CultureInfo.InvariantCulture));
		// Corner offsets in the box's own frame; each is halved, rotated by the stored angle and
		// moved to the centre before the box takes it in.
		Vector3[] corners = new Vector3[]
		{
			new Vector3(-extents.X, -extents.Y, -extents.Z),
			new Vector3(-extents.X, extents.Y, extents.Z),
			new Vector3(extents.X, 0.0, -extents.Z),
			new Vector3(extents.X, 0.0, extents.Z)
		};
		BoundingBox box = new BoundingBox();
		foreach (Vector3 corner in corners)
		{
			box.Include(center + rotation.Apply(corner * 0.5));
		}
		return box;
	}

	/// <summary>
	/// Strips the user suffix first and the detached suffix second, so "Tower_detached_user1" for
	/// user "user1" becomes "Tower_detached" and then "Tower". Replace removes every occurrence of
	/// each suffix, not only the trailing one.
	/// </summary>
	public static string GetDocumentBaseName(Document document)
	{
		string name = Path.GetFileNameWithoutExtension(document.PathName);
		bool endsWithUser = name.EndsWith("_" + document.Application.Username);
		if (endsWithUser)
		{
			name = name.Replace("_" + document.Application.Username, string.Empty);
		}
		bool isDetached = name.EndsWith("_detached");
		if (isDetached)
		{
			name = name.Replace("_detached", string.Empty);
		}
		return name;
	}

	/// <summary>
	/// Same cleanup as GetDocumentBaseName, but the extension of the original path is put back, so
	/// "Tower_detached_user1.rvt" gives "Tower.rvt".
	/// </summary>
	public static string GetDocumentFileName(Document document)
	{
		string pathName = document.PathName;
		string name = Path.GetFileNameWithoutExtension(pathName);
		bool endsWithUser = name.EndsWith("_" + document.Application.Username);
		if (endsWithUser)
		{
			name = name.Replace("_" + document.Application.Username, string.Empty);
		}
		bool isDetached = name.EndsWith("_detached");
		if (isDetached)
		{
			name = name.Replace("_detached", string.Empty);
		}
		return name + Path.GetExtension(pathName);
	}

	/// <summary>
	/// Searches trial rotations for a small-area box around the points in plan, using X and Z. It
	/// takes the Y range as the height and writes the result as XML twice: once in the points' own
	/// frame and once shifted by offset, rotated by angle and placed at origin.
	/// </summary>
	private static void ComputeOrientedBounds(List<XYZ> points, Vector3 offset, double padding, Vector3 origin, double angle, out string localBox, out string worldBox)
	{
		XYZ point = default(XYZ);
		Vector3 rotated = default(Vector3);
		Vector3 center = default(Vector3);
		double bestAngle = 0.0;
		double bestWidth = double.MaxValue;
		double bestDepth = double.MaxValue;
		// Sixteen angles from 0 to 1.5 radians in 0.1 steps are tried; the float step picks up
		// rounding but the next step, near 1.6, ends the loop.
		for (float step = 0f; step < 1.5707963267948966; step += 0.1f)
		{
			// Points are rotated by minus the trial angle, so the extents measured here are the
			// width and depth of a box turned by plus that angle.
			Identifier rotation = Identifier.FromAngle(-step);
			Point2D min = new Point2D(double.MaxValue, double.MaxValue);
			Point2D max = new Point2D(double.MinValue, double.MinValue);
			foreach (XYZ current in points)
			{
				point = current;
				rotated = rotation.Apply(new Vector3(point.X, point.Y, point.Z));
				bool belowMinX = rotated.X < min.X;
				if (belowMinX)
				{
					min.X = rotated.X;
				}
				bool belowMinY = rotated.Z < min.Y;
				if (belowMinY)
				{
					min.Y = rotated.Z;
				}
				bool aboveMaxX = rotated.X > max.X;
				if (aboveMaxX)
				{
					max.X = rotated.X;
				}
				bool aboveMaxY = rotated.Z > max.Y;
				if (aboveMaxY)
				{
					max.Y = rotated.Z;
				}
			}
			double width = max.X - min.X;
			double depth = max.Y - min.Y;
			// The first trial always wins because the starting product of two MaxValues is
			// infinity. Later trials must be strictly smaller, so on a tie the smaller angle is
			// kept.
			bool smaller = width * depth < bestWidth * bestDepth;
			if (smaller)
			{
				bestWidth = width;
				bestDepth = depth;
				bestAngle = step;
				// The midpoint of the rotated extents is turned back by plus the angle to give the
				// centre in the points' frame; its Y is replaced below.
				center = Identifier.FromAngle(step).Apply(new Vector3((min.X + max.X) / 2.0, 0.0, (min.Y + max.Y) / 2.0));
			}
		}
		// Height comes from the unrotated Y values, kept apart from the plan search above, which
		// uses only X and Z.
		double maxY = double.MinValue;
		double minY = double.MaxValue;
		foreach (XYZ current in points)
		{
			bool belowMin = current.Y < minY;
			if (belowMin)
			{
				minY = current.Y;
			}
			bool aboveMax = current.Y > maxY;
			if (aboveMax)
			{
				maxY = current.Y;
			}
		}
		center.Y = (maxY + minY) / 2.0;
		Vector3 size;
		// The longer plan side is always stored first. When depth is longer, the two are swapped
		// and a quarter turn is added, so a 2 by 4 footprint found at angle 0 is written as 4 by 2
		// at about 1.5708.
		if (bestWidth >= bestDepth)
		{
			size = new Vector3(bestWidth, maxY - minY, bestDepth);
		}
		else
		{
			size = new Vector3(bestDepth, maxY - minY, bestWidth);
			bestAngle += 1.5707963705062866;
		}
		// Padding is added once to each whole dimension, so it is split across both sides, unlike
		// the per-side margin in ParseBoxFromXml.
		size += new Vector3(padding, padding, padding);
		// With no points the dimensions are set to zero instead of the values left over from the
		// empty search; the centre stays at its default.
		bool noPoints = points.Count == 0;
		if (noPoints)
		{
			size = Vector3.Zero();
		}
		// The local box keeps the centre in Size and the dimensions in Position; the angle is
		// written in the invariant round-trip format, which ParseBoxFromXml parses with the
		// invariant culture.
		localBox = string.Concat(new string[]
		{
			"<BoundingElement2D Size=\"",
			center.ToString2("R"),
			"\" Position=\"",
			size.ToString2("R"),
			"\" Angle=\"",
			bestAngle.ToString("R", CultureInfo.InvariantCulture),
			"\" />"
		});
		// For the world box the caller's angle is added, and the local centre is shifted by
		// offset, rotated by angle and then placed at origin; the dimensions stay the same.
		bestAngle += angle;
		center = origin + Identifier.FromAngle(angle).Apply(offset + center);
		worldBox = string.Concat(new string[]
		{
			"<BoundingElement2D Size=\"",
			center.ToString2("R"),
			"\" Position=\"",
			size.ToString2("R"),
			"\" Angle=\"",
			bestAngle.ToString("R", CultureInfo.InvariantCulture),
			"\" />"
		});
	}

	/// <summary>
	/// Mutates exportFile, exportSettings, levelEntries, levelsById and the skipped and unchanged
	/// maps; hash receives the drawing's content hash even when the sheet ends up skipped.
	/// </summary>
	private static void ExportSheet(UploadSession.ExportItem item, ExportFile exportFile, UploadSession session, UploadSession.FileLinkInfo link, byte[] salt, Vector3 offset, double rotation, List<ExportOptions2> exportSettings, List<LevelUserEntry> levelEntries, Dictionary<long, LevelUserEntry> levelsById, ref Dictionary<string, string> skippedViews, ref string hash, Dictionary<string, string> previousHashes, ref Dictionary<string, string> unchangedViews)
	{
		SheetExportContext context = new SheetExportContext();
		context.ExportOptions = session;
		context.TargetFile = item;
		// Full transform for positions, combining rotation with the offset translation; direction
		// vectors later use the rotation alone.
		Identifier transform = Identifier.FromAngle(rotation) * Identifier.FromTranslation(offset);
		Document document = context.ExportOptions.GetDocument();
		List<ExtentManifestWriter> createdFiles = new List<ExtentManifestWriter>();
		context.OwnerView = (document.GetElement(ElementIdExtensions.ToElementId(context.TargetFile.ViewId)) as View);
		// For sheets this level is overwritten by CreateSheetFile below; for other views it is the
		// view's own generated level, or null.
		Level level = (context.OwnerView == null) ? null : context.OwnerView.GenLevel;
		FileLogger.Info("-----> Starting processing of sheet/view: " + ((context.OwnerView == null) ? null : context.OwnerView.Name), null);
		context.Sheet = context.OwnerView as ViewSheet;
		if (context.Sheet != null)
		{
			string sheetName = SelectionPage.FormatName(context.TargetFile.Name, context.TargetFile.Number, context.ExportOptions.documentVersion);
			context.ViewBox = CreateSheetFile(document, salt, exportFile.WorkingDirectory(), context.Sheet, context.TargetFile.ViewportId, sheetName, out level, context.ExportOptions.isIncluded);
			bool isPublished = context.ExportOptions.isPublished;
			if (isPublished)
			{
				// Published sheets take their lock flag from includeFamilies, while published
				// views take it from includeRooms.
				context.ViewBox.IsLocked = context.ExportOptions.includeFamilies;
			}
		}
		else
		{
			context.ViewBox = CreateDwfSheetFile(document, salt, exportFile.WorkingDirectory(), context.OwnerView);
			bool isPublished = context.ExportOptions.isPublished;
			if (isPublished)
			{
				context.ViewBox.IsLocked = context.ExportOptions.includeRooms;
			}
		}
		string drawingPath = exportFile.WorkingDirectory() + "\\" + context.ViewBox.Path;
		Dictionary<string, string[]> layerMap = DwfxExporter.CreateLayerMap(new SheetSummary(context.ViewBox, rotation));
		CacheManager cacheManager = new CacheManager();
		List<EmbeddedFile> embeddedFiles = ProjectLoader2.LoadEmbeddedFiles(drawingPath);
		Dictionary<string, byte[]> entryBytes = cacheManager.LoadEntryBytes(embeddedFiles);
		// The entries added by UpdateZipEntries are removed again by RemoveZipEntries once the
		// drawing is read, so they are present only while DrawingLoader parses it.
		cacheManager.UpdateZipEntries(drawingPath, entryBytes, embeddedFiles);
		List<DrawingLoader.Sheet> sheets = DrawingLoader.ReadDrawingWithOptions(drawingPath, false, false, true, true, layerMap, false, new Func<string, List<LayoutElement>, bool>(LoggingBridge.CheckItemExists));
		// Only the first sheet returned from the drawing supplies entities and layers.
		context.ViewElements = sheets[0].Entities;
		context.ExportRecords = sheets[0].Layers;
		cacheManager.RemoveZipEntries(drawingPath, entryBytes);
		DateTime creationTime = File.GetCreationTime(drawingPath);
		string creationText = creationTime.ToString();
		string earlierCreationText = creationTime.AddSeconds(-1.0).ToString();
		// The content hash covers each layer's XML, followed by the XML of every element whose
		// LastIndex matches that layer, in list order, so reordering layers or elements changes
		// it.
		MD5 md = MD5.Create();
		foreach (DrawingLoader.LayerInfo layer in context.ExportRecords)
		{
			MemoryStream memoryStream = new MemoryStream();
			layer.ToXml().Save(memoryStream);
			byte[] array = memoryStream.ToArray();
			md.TransformBlock(array, 0, array.Length, null, 0);
			foreach (LayoutElement element in context.ViewElements)
			{
				MemoryStream memoryStream2 = new MemoryStream();
				bool onLayer = element.LastIndex == layer.Index;
				if (onLayer)
				{
					XElement xelement = element.ToXml(false, 5);
					bool isLabel = element is TextLabel;
					if (isLabel)
					{
						// A label whose ViewSectionBox equals the drawing file's creation time, or
						// one second before it, is blanked before hashing, so a printed export
						// time does not make an otherwise identical sheet look changed.
						bool isCreationStamp = xelement.Attribute("ViewSectionBox").Value.ToString() == creationText || xelement.Attribute("ViewSectionBox").Value.ToString() == earlierCreationText;
						if (isCreationStamp)
						{
							xelement.SetAttributeValue("ViewSectionBox", string.Empty);
						}
					}
					xelement.Save(memoryStream2);
					array = memoryStream2.ToArray();
					md.TransformBlock(array, 0, array.Length, null, 0);
				}
			}
		}
		md.TransformFinalBlock(new byte[0], 0, 0);
		hash = BytesToHex(md.Hash);
		bool unchanged = false;
		// Previous hashes are keyed by the target's ParentId; a target with no previous hash is
		// never treated as unchanged.
		bool knownHash = previousHashes.ContainsKey(context.TargetFile.ParentId);
		if (knownHash)
		{
			unchanged = (previousHashes[context.TargetFile.ParentId] == hash);
		}
		Bounds bounds = DrawingLoader.CollectEntities(context.ViewElements, false, false, null);
		bool outsideSheet = false;
		bool hasSheet = context.Sheet != null;
		if (hasSheet)
		{
			BoundingBoxUV outline = GeometryConversion.ConvertFeetToMetres(context.Sheet.Outline);
			Bounds sheetBounds = new Bounds(new Point2D(outline.Min.U, outline.Min.V), new Point2D(outline.Max.U, outline.Max.V));
			outsideSheet = !bounds.Intersects(sheetBounds);
		}
		// A result counts as empty when its entities are under about 1e-9 wide or, for a sheet,
		// lie wholly outside the sheet outline converted to metres; the empty check is made before
		// the unchanged one.
		bool isEmpty = bounds.GetSize().X < 9.999999717180685E-10 || outsideSheet;
		if (isEmpty)
		{
			FileLogger.Info(string.Concat(new string[]
			{
				"  -> Nothing to export on ",
				(context.Sheet != null) ? "sheet" : "view",
				", skipping: ",
				context.OwnerView.Name
			}), null);
			// Empty and unchanged results both delete the drawing file; a failed delete is only
			// logged.
			skippedViews[context.TargetFile.Key] = context.OwnerView.Name;
			try
			{
				File.Delete(drawingPath);
			}
			catch (Exception ex)
			{
				FileLogger.Error("  -> ERROR trying to delete file: " + context.ViewBox.Path, ex);
			}
		}
		else
		{
			if (unchanged)
			{
				FileLogger.Info(string.Concat(new string[]
				{
					"  -> Unchanged ",
					(context.Sheet != null) ? "sheet" : "view",
					", skipping: ",
					context.OwnerView.Name
				}), null);
				// Dictionary.Add throws if the same ParentId is reported unchanged twice.
				unchangedViews.Add(context.TargetFile.ParentId, context.TargetFile.Name);
				try
				{
					File.Delete(drawingPath);
				}
				catch (Exception ex2)
				{
					FileLogger.Error("  -> ERROR trying to delete file: " + context.ViewBox.Path + " .. this is NOT a critical error", ex2);
				}
			}
			else
			{
				Action<string> exportAction = new Action<string>(context.ExportSheet);
				createdFiles.Add(context.ViewBox);
				// An extra copy is made only for sheets, when modelOwner is non-empty and
				// modelKind is an existing folder. The lowercased modelOwner picks the export
				// routine, and any other value does nothing.
				bool exportCopy = context.Sheet != null && context.ExportOptions.modelOwner != string.Empty && Directory.Exists(context.ExportOptions.modelKind);
				if (exportCopy)
				{
					// Any failure in the extra copy is swallowed, so it never stops the main
					// export.
					try
					{
						string copyName = context.Sheet.SheetNumber + "_" + context.ExportOptions.modelOwner;
						char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
						for (int i = 0; i < invalidFileNameChars.Length; i++)
						{
							char c = invalidFileNameChars[i];
							// Each character not allowed in file names is replaced by an
							// underscore.
							copyName = copyName.Replace(c.ToString() ?? string.Empty, "_");
						}
						string copyFolder = context.ExportOptions.modelKind;
						string format = context.ExportOptions.modelOwner.ToLower();
						if (!(format == "pdf"))
						{
							if (format == "nwd")
							{
								ExportViewToDwf(context.OwnerView, copyFolder, copyName);
							}
							else if (format == "ifc")
							{
								DwgExporter.ExportDwgWithDefaults(document, copyFolder, copyName, context.OwnerView, salt);
							}
							else if (format == "rvt")
							{
								exportAction(Path.Combine(copyFolder, copyName));
							}
						}
						else
						{
							File.Copy(Path.Combine(exportFile.WorkingDirectory(), context.ViewBox.Path), Path.Combine(copyFolder, copyName));
						}
					}
					catch (Exception)
					{
					}
				}
				bool notPublished = !context.ExportOptions.isPublished;
				if (notPublished)
				{
					// Unpublished exports write one native file, a box upload metadata file linked
					// from the view box's Notes, and a placeholder entry naming the native file.
					exportFile.Label = MakeUniqueFileName(context.OwnerView, exportFile.WorkingDirectory(), ".CALBEDEX.rvt");
					exportAction(Path.Combine(exportFile.WorkingDirectory(), exportFile.Label));
					// Single throws unless exactly one box CAD file matches this target.
					BoxCADFile boxFile = context.ExportOptions.boxCadFiles.Single(new Func<BoxCADFile, bool>(context.MatchesBoxFile));
					ExcludedItem metadataFile = WriteBoxUploadMetadata(exportFile.WorkingDirectory(), boxFile, exportFile.Label, context.ExportOptions.endDate, context.ExportOptions.startDate);
					exportFile.Files.Add(metadataFile);
					context.ViewBox.Notes = metadataFile.Path;
					ExcludedItem nativeFile = new ExcludedItem(exportFile.Label);
					nativeFile.IsPlaceholder = true;
					// An export file may hold only one placeholder native entry; a second one
					// throws before it is added.
					bool hasNativeFile = exportFile.Files.Any((FileReference file) => file.IsPlaceholder);
					if (hasNativeFile)
					{
						throw new Exception(string.Concat(new string[]
						{
							"File ",
							exportFile.Identifier,
							" already contains Native file: ",
							exportFile.Files.First((FileReference file) => file.IsPlaceholder).Path,
							" - trying to add second native file: ",
							nativeFile.Path
						}));
					}
					exportFile.Files.Add(nativeFile);
					exportFile.archiveFileName = nativeFile.Path;
				}
				else
				{
					bool isPublished = context.ExportOptions.isPublished;
					if (isPublished)
					{
						string fileName = string.Empty;
						// Published files are named from the view name, with characters not
						// allowed in file names replaced by underscores.
						string safeName = string.Join("_", context.OwnerView.Name.Split(Path.GetInvalidFileNameChars()));
						bool sheetExport = context.Sheet != null;
						if (sheetExport)
						{
							int counter = 0;
							string extension = ".CALBEDEX.rvt";
							fileName = safeName + extension;
							// If the name is taken, numbered names are tried: "Level
							// 1.CALBEDEX.rvt", then "Level 1_0.CALBEDEX.rvt", then "Level
							// 1_1.CALBEDEX.rvt", and so on.
							while (File.Exists(Path.Combine(exportFile.WorkingDirectory(), fileName)))
							{
								int suffix = counter++;
								fileName = safeName + "_" + suffix.ToString() + extension;
							}
							exportAction(Path.Combine(exportFile.WorkingDirectory(), fileName));
						}
						else
						{
							int counter = 0;
							string extension = ".ifc";
							fileName = safeName + extension;
							while (File.Exists(Path.Combine(exportFile.WorkingDirectory(), fileName)))
							{
								int suffix = counter++;
								fileName = safeName + "_" + suffix.ToString() + extension;
							}
							exportAction(Path.Combine(exportFile.WorkingDirectory(), fileName));
							// Views get both outputs under the same .ifc name: exportAction runs
							// first, then DwgExporter writes into the working directory.
							DwgExporter.ExportDwgWithDefaults(document, exportFile.WorkingDirectory(), fileName, context.OwnerView, salt);
						}
						ExcludedItem publishedFile = new ExcludedItem(fileName);
						publishedFile.IsPlaceholder = true;
						exportFile.Files.Add(publishedFile);
						exportFile.archiveFileName = publishedFile.Path;
						bool notSelected = !context.ExportOptions.isSelectedForUpload;
						// The FM metadata file is written once per session, because setting
						// isSelectedForUpload stops later published sheets from writing it again.
						if (notSelected)
						{
							ExcludedItem fmMetadata = WriteFmMetadata(exportFile.WorkingDirectory(), context.ExportOptions);
							exportFile.Files.Add(fmMetadata);
							context.ExportOptions.isSelectedForUpload = true;
						}
					}
				}
				// Discipline comes from the view parameter named by linkId and is blank when the
				// view lacks it; without linkId, linkName is used as given. A bad parameter is
				// logged and the discipline is left unchanged.
				if (link.linkId != null)
				{
					try
					{
						context.ViewBox.ViewType = context.OwnerView.ParametersMap.Contains(link.linkId) ? RevitElementHelpers.GetParameterDisplayValue(context.OwnerView.ParametersMap[link.linkId], document) : string.Empty;
					}
					catch (Exception ex3)
					{
						FileLogger.Error("  -> Error occurred in trying to resolve discipline! Cause: Parameter encountered in Project Constants (" + link.linkId + ") is invalid: " + ex3.Message, ex3);
					}
				}
				else
				{
					context.ViewBox.ViewType = link.linkName;
				}
				// Sub-discipline is read the same way from linkPath, but there is no fallback when
				// linkPath is null.
				if (link.linkPath != null)
				{
					try
					{
						context.ViewBox.Level = context.OwnerView.ParametersMap.Contains(link.linkPath) ? RevitElementHelpers.GetParameterDisplayValue(context.OwnerView.ParametersMap[link.linkPath], document) : string.Empty;
					}
					catch (Exception ex4)
					{
						FileLogger.Error("  -> Error occurred in trying to resolve sub-discipline! Cause: Parameter encountered in Project Constants (" + link.linkPath + ") is invalid: " + ex4.Message, ex4);
					}
				}
				// Sheets keep the Sheet kind. Plain views write their grid XML and map their Revit
				// view type, and any unlisted type becomes Drawing.
				ViewType2 kind = ViewType2.Sheet;
				bool noSheet = context.Sheet == null;
				if (noSheet)
				{
					FileReference gridFile = WriteGridXml(document, context.OwnerView, context.ViewBox, exportFile.WorkingDirectory(), null);
					bool hasGridFile = gridFile != null;
					if (hasGridFile)
					{
						exportFile.Files.Add(gridFile);
					}
					switch (context.OwnerView.ViewType)
					{
					case ViewType.AreaPlan:
						kind = ViewType2.AreaPlan;
						break;
					case ViewType.CeilingPlan:
						kind = ViewType2.CeilingPlan;
						break;
					case ViewType.Detail:
						kind = ViewType2.Detail;
						break;
					case ViewType.Elevation:
						kind = ViewType2.Elevation;
						break;
					case ViewType.EngineeringPlan:
						kind = ViewType2.EngineeringPlan;
						break;
					case ViewType.FloorPlan:
						kind = ViewType2.FloorPlan;
						break;
					case ViewType.Section:
						kind = ViewType2.Section;
						break;
					default:
						kind = ViewType2.Drawing;
						break;
					}
				}
				else if (context.TargetFile.ViewportId.HasValue)
				{
					// For a sheet exported through one viewport, grid XML is written from that
					// viewport's view, with the sheet passed along.
					Viewport viewport = (Viewport)document.GetElement(ElementIdExtensions.ToElementId(context.TargetFile.ViewportId.Value));
					View view = (View)document.GetElement(viewport.ViewId);
					GridXmlFile gridXmlFile = WriteGridXml(document, view, context.ViewBox, exportFile.WorkingDirectory(), context.Sheet);
					bool hasGridXmlFile = gridXmlFile != null;
					if (hasGridXmlFile)
					{
						exportFile.Files.Add(gridXmlFile);
					}
				}
				Identifier rotationOnly = Identifier.FromAngle(rotation);
				// The origin is a position and gets the full rotation plus offset; the two axes
				// are directions and are only rotated.
				Vector3 minimum = transform.Apply(XyzConversions.ToPoint(context.ViewBox.Origin));
				Vector3 middle = rotationOnly.Apply(XyzConversions.ToPoint(context.ViewBox.AxisU));
				Vector3 maximum = rotationOnly.Apply(XyzConversions.ToPoint(context.ViewBox.AxisV));
				ExportOptions2 settings = new ExportOptions2();
				settings.ParentId = context.TargetFile.ParentId;
				settings.Name = context.ViewBox.SheetNumber;
				// Elevation is the view box's Rotation value shifted by offset.Y, or NaN when it
				// has none.
				settings.SetElevation(new double?(context.ViewBox.Rotation.HasValue ? (context.ViewBox.Rotation.Value + offset.Y) : double.NaN));
				settings.BuildingStorey = null;
				settings.Box_Minimum = new Vector3?(new Vector3
				{
					X = minimum.X,
					Y = minimum.Y,
					Z = minimum.Z
				});
				settings.Box_Middle = new Vector3?(new Vector3
				{
					X = middle.X,
					Y = middle.Y,
					Z = middle.Z
				});
				settings.Box_Maximum = new Vector3?(new Vector3
				{
					X = maximum.X,
					Y = maximum.Y,
					Z = maximum.Z
				});
				settings.Discipline = context.ViewBox.ViewType;
				settings.SubDiscipline = context.ViewBox.Level;
				settings.SetKind(kind);
				// HasModel is true for a positive viewport id, or for any kind other than Sheet
				// and Drawing.
				settings.SetHasModel((context.TargetFile.ViewportId.HasValue && context.TargetFile.ViewportId.Value > 0L) || (kind != ViewType2.Sheet && kind != ViewType2.Drawing));
				DbeSheetFile dbeSheetFile = context.ViewBox as DbeSheetFile;
				bool isSheetFile = dbeSheetFile != null;
				if (isSheetFile)
				{
					settings.SetSheetNumber(dbeSheetFile.Number);
					// Sheet files get their sheet number, and the name is rebuilt through
					// SelectionPage.FormatName with that number.
					settings.Name = SelectionPage.FormatName(settings.Name, settings.GetSheetNumber(), context.ExportOptions.documentVersion);
				}
				// Levels are recorded only when the session includes them. levelsById is shared
				// across calls, so a level met on an earlier sheet reuses its entry and code.
				bool assignLevel = level != null && context.ExportOptions.isIncluded;
				if (assignLevel)
				{
					LevelUserEntry levelEntry = null;
					bool isNewLevel = !levelsById.TryGetValue(ElementIdExtensions.ToLong(level.Id), out levelEntry);
					if (isNewLevel)
					{
						levelEntry = new LevelUserEntry();
						// Elevation is the level's project elevation in metres plus offset.Y, and
						// the code is a salted hash of the level's UniqueId.
						levelEntry.SetElevation(GeometryConversion.ConvertFeetToMetres(level.ProjectElevation) + offset.Y);
						levelEntry.SetIsActive(true);
						levelEntry.Name = level.Name;
						levelEntry.SetCode(RevitElementHelpers.ComputeSaltedHash(level.UniqueId, salt));
						levelsById.Add(ElementIdExtensions.ToLong(level.Id), levelEntry);
					}
					settings.BuildingStorey = levelEntry.GetCode();
				}
				exportFile.ExportSettings = settings;
				exportSettings.Add(settings);
			}
		}
		// Appends every entry currently in levelsById, not only the levels met in this call.
		levelEntries.AddRange(levelsById.Values);
		// The drawing file is listed only when the sheet was exported; skipped drawings were
		// deleted above.
		exportFile.Files.AddRange(createdFiles.Cast<FileReference>());
		// Any other top-level file in the working directory that is not yet listed, matched
		// through the lowercased file name, is added as an ExcludedItem.
		foreach (string filePath in Directory.GetFiles(exportFile.WorkingDirectory(), "*", SearchOption.TopDirectoryOnly))
		{
			CaseInsensitiveNameFilter nameFilter = new CaseInsensitiveNameFilter();
			string fileName = Path.GetFileName(filePath);
			nameFilter.ExpectedName = fileName.ToLower();
			bool notListed = exportFile.Files.Where(new Func<FileReference, bool>(nameFilter.MatchesName)).Count() <= 0;
			if (notListed)
			{
				exportFile.Files.Add(new ExcludedItem(fileName));
			}
		}
	}

	/// <summary>
	/// Rotates in the X and Z plane about the Y axis; an angle of pi/2 turns (1, 0, 0) into about
	/// (0, 0, 1).
	/// </summary>
	private static Vector3 RotateAroundY(Vector3 point, double angle)
	{
		double cos = Math.Cos(angle);
		double sin = Math.Sin(angle);
		return new Vector3(point.X * cos - point.Z * sin, point.Y, point.Z * cos + point.X * sin);
	}

	/// <summary>
	/// Updates the entries collected by ExportSheet from the session's level list and returns only
	/// the entries that matched; session levels with no entry are skipped.
	/// </summary>
	private static void AssignSheetLevels(UploadSession session, List<ExportOptions2> exportSettings, Dictionary<long, LevelUserEntry> levelsById, out List<LevelUserEntry> levels)
	{
		levels = new List<LevelUserEntry>();
		foreach (UploadSession.LevelInfo2 levelInfo in session.levels)
		{
			LevelUserEntry entry;
			bool missing = !levelsById.TryGetValue(levelInfo.levelId, out entry);
			if (!missing)
			{
				// A level without a name keeps its code and takes its display name from the
				// sanitized levelCode.
				bool unnamed = levelInfo.levelName == null;
				if (unnamed)
				{
					entry.SetDescription(levelInfo.levelDescription);
					entry.SetUserType(levelInfo.userType);
					entry.Name = TextSanitizer.Sanitize(levelInfo.levelCode, "/");
					levels.Add(entry);
				}
				else
				{
					// Settings that point at the old code are rewritten to the new name before
					// SetCode replaces the code, because the comparison needs the old value.
					foreach (ExportOptions2 settings in exportSettings)
					{
						bool sameStorey = settings.BuildingStorey == entry.GetCode();
						if (sameStorey)
						{
							settings.BuildingStorey = levelInfo.levelName;
						}
					}
					entry.SetCode(levelInfo.levelName);
					entry.SetDescription(levelInfo.levelDescription);
					entry.SetUserType(levelInfo.userType);
					// A missing elevation becomes 0.0.
					entry.SetElevation(levelInfo.elevation.HasValue ? levelInfo.elevation.Value : 0.0);
					entry.SetIsActive(true);
					entry.Name = TextSanitizer.Sanitize(entry.Name, "/");
					levels.Add(entry);
				}
			}
		}
	}
}
