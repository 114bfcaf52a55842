/*
 * Exports Revit 3D views, sheets and 2D views as an upload stage. ProcessItem writes the 3D
 * geometry archive and a plan-oriented bounding box. AddView3DItem, PrepareItem, FinishItem and
 * CleanupItem add further files to the same ExportPackage, while ProcessRelatedItem and
 * CompleteRelatedItem handle the sheet or view named by an upload. The document is tied to the
 * thread that last called BindDocument, and ProcessItem creates the exportSettings and
 * progressTracker fields that AddView3DItem and CleanupItem read, so those steps must run after it
 * for the same view. Most steps find earlier items in package.Items by type or by the
 * UseFileNameOnly flag, which several steps allow on only one item.
 */
using System.Linq;

internal sealed partial class SheetExporter
{
	public sealed partial class ViewExportStep : UploadProcessor<ModelFilter>
	{
		/// <summary>
		/// Revit document that every step reads through GetDocument; it is set only by
		/// BindDocument, together with ownerThread.
		/// </summary>
		private Autodesk.Revit.DB.Document document;
		/// <summary>
		/// Thread that last called BindDocument; GetDocument compares the current thread against it
		/// on every call.
		/// </summary>
		private System.Threading.Thread ownerThread;
		/// <summary>
		/// Id mapper that ProcessItem creates fresh for each 3D view and gives to the geometry
		/// exporter. AddView3DItem and CleanupItem reuse it, and it stays null until ProcessItem
		/// has run once.
		/// </summary>
		private CategoryIdMapper exportSettings;
		/// <summary>
		/// Tracker that ProcessItem builds from the export offset. Its FailureCount is logged after
		/// the export, and AddView3DItem passes it on to the schedule export.
		/// </summary>
		private CylinderKeyCache progressTracker;
		/// <summary>
		/// Installs the file log handler and then binds the document, so the constructing thread
		/// becomes the owner of the document.
		/// </summary>
		public ViewExportStep(Autodesk.Revit.DB.Document revitDocument) : base(CadSession.GetCadVersion(), CadSession.GetPluginVersionString())
		{
			LogForwarder.SetLogHandler(FileLogger.RecordEntry);
			BindDocument(revitDocument);
		}
		/// <summary>
		/// Rebinding moves ownership to the calling thread, so later GetDocument calls from the
		/// previous thread throw.
		/// </summary>
		public void BindDocument(Autodesk.Revit.DB.Document revitDocument)
		{
			ownerThread = System.Threading.Thread.CurrentThread;
			document = revitDocument;
		}
		public Autodesk.Revit.DB.Document GetDocument()
		{
			// A call from any thread other than the binder throws InvalidOperationException and
			// never touches the document.
			if (System.Threading.Thread.CurrentThread != ownerThread)
			{
				throw new System.InvalidOperationException(StringTable.kjf(1874166369));
			}
			return document;
		}
		public override void OnItemLoaded(ModelFilter filter)
		{
			// Regenerates the bound document when a filter item loads, so later element reads see
			// its updated state.
			GetDocument().Regenerate();
		}
		public override void AddView3DItem(ExportPackage package, ModelFilter filter, PluginWebFileModel file)
		{
			// The schedule XML is only added when the package already holds the geometry item (an
			// XmlElementWriter), which is added in ProcessItem.
			if (!package.Items.Exists(ExportFilters.ViewItemFilter ?? (ExportFilters.ViewItemFilter = ExportFilters.Instance.IsViewItem)))
			{
				return;
			}
			Autodesk.Revit.DB.View3D view;
			// A filter without an index gives no view. An index that resolves to a non-3D element
			// also ends the step, through the null check below.
			if (!filter.GetIndex().HasValue)
			{
				view = null;
			}
			else
			{
				Autodesk.Revit.DB.Document revitDocument = GetDocument();
				int? index = filter.GetIndex();
				view = revitDocument.GetElement(ElementIdExtensions.ToElementId(index.Value)) as Autodesk.Revit.DB.View3D;
			}
			if (view == null)
			{
				return;
			}
			// Uses the exportSettings and progressTracker left by ProcessItem for this view.
			FileReference2 schedule = SheetExporter.ExportScheduleXml(GetDocument(), package.WorkDirectory, exportSettings, view, progressTracker);
			package.Items.Add(schedule);
		}
		public override void CompleteRelatedItem(ExportPackage package, ModelFilter filter, PluginFileUpload upload)
		{
			// TryParse leaves viewId at 0 when the upload is null or its revision is not numeric.
			// The cast to View yields null when that id is not a view.
			int.TryParse(upload?.GetRevision(), out int viewId);
			Autodesk.Revit.DB.View view = GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId)) as Autodesk.Revit.DB.View;
			Autodesk.Revit.DB.ViewSheet sheet = view as Autodesk.Revit.DB.ViewSheet;
			// Needs the ElementPlacement item that ExportSheet adds; without it nothing is
			// written.
			if (!(package.Items.FirstOrDefault(ExportFilters.SheetItemFilter ?? (ExportFilters.SheetItemFilter = ExportFilters.Instance.IsSheetItem)) is ElementPlacement placement))
			{
				return;
			}
			// A plain view writes grids relative to its own placement and passes no sheet.
			if (sheet == null)
			{
				FileReference2 grids = SheetExporter.WriteGridsXml(GetDocument(), view, placement, package.WorkDirectory, null);
				if (grids != null)
				{
					package.Items.Add(grids);
				}
			}
			else if (upload != null && upload.GetSortOrder().HasValue)
			{
				// For a sheet, the upload's sort order is read as the id of a Viewport, and the
				// grids come from the view placed in it. Both casts are direct, so an id naming
				// another element type throws.
				Autodesk.Revit.DB.Viewport viewport = (Autodesk.Revit.DB.Viewport)GetDocument().GetElement(ElementIdExtensions.ToElementId(upload.GetSortOrder().Value));
				Autodesk.Revit.DB.View placedView = (Autodesk.Revit.DB.View)GetDocument().GetElement(viewport.ViewId);
				DisplayNameProvider placedGrids = SheetExporter.WriteGridsXml(GetDocument(), placedView, placement, package.WorkDirectory, sheet);
				if (placedGrids != null)
				{
					package.Items.Add(placedGrids);
				}
			}
		}
		public override void FinishItem(ExportPackage package, ModelFilter filter, PluginWebFileModel file, PluginFileEntry entry)
		{
			// A failure while exporting grids and levels is logged and swallowed, so the item
			// still completes.
			try
			{
				int? index = filter.GetIndex();
				Autodesk.Revit.DB.View3D view = index.HasValue ? GetDocument().GetElement(ElementIdExtensions.ToElementId(index.Value)) as Autodesk.Revit.DB.View3D : null;
				if (view == null)
				{
					return;
				}
				// Runs only once ProcessItem's XmlElementWriter is in the package. The building
				// model's external id goes in as UTF-8 bytes, along with the offset that
				// ProcessItem stored in entry.Extents.
				if (package.Items.Exists(ExportFilters.RoomLevelFilter ?? (ExportFilters.RoomLevelFilter = ExportFilters.Instance.IsSecondaryViewItem)))
				{
					byte[] externalId = System.Text.Encoding.UTF8.GetBytes(file.BuildingModelExternalId);
					LocalizedLabels labels = SheetExporter.ExportGridsAndLevels(GetDocument(), package.WorkDirectory, externalId, entry.Extents);
					if (labels != null)
					{
						package.Items.Add(labels);
					}
				}
			}
			catch (System.Exception innerException)
			{
				FileLogger.Error(StringTable.kjf(1874166311), innerException);
			}
		}
		public override void CleanupItem(ExportPackage package, ModelFilter filter, PluginWebFileModel file, PluginFileEntry entry)
		{
			// Family geometry is exported only when the 3D geometry item exists. The number of
			// elements that failed is logged, and a non-null result is still added.
			if (package.Items.Exists(ExportFilters.ViewItemExportFilter ?? (ExportFilters.ViewItemExportFilter = ExportFilters.Instance.IsTertiaryViewItem)))
			{
				Autodesk.Revit.DB.View3D view;
				if (!filter.GetIndex().HasValue)
				{
					view = null;
				}
				else
				{
					Autodesk.Revit.DB.Document revitDocument = GetDocument();
					int? index = filter.GetIndex();
					view = revitDocument.GetElement(ElementIdExtensions.ToElementId(index.Value)) as Autodesk.Revit.DB.View3D;
				}
				if (view == null)
				{
					return;
				}
				FileReference2 geometry = SheetExporter.BuildFamilyGeometryXml(GetDocument(), package.WorkDirectory, exportSettings, view, entry.Extents, out var failedCount);
				if (failedCount > 0)
				{
					FileLogger.Error($"{StringTable.kjf(1874166263)}{failedCount}{StringTable.kjf(1874166252)}", null);
				}
				if (geometry != null)
				{
					package.Items.Add(geometry);
				}
			}
		}
		/// <summary>
		/// Runs the export job at the offset held in entry.Extents, appends the returned view name
		/// to the batch message and copies the room and element counts onto the package.
		/// </summary>
		public override void PrepareItem(ExportPackage package, ModelFilter filter, PluginWebFileModel file, PluginFileEntry entry)
		{
			Autodesk.Revit.DB.XYZ location = new Autodesk.Revit.DB.XYZ(entry.Extents.X, entry.Extents.Y, entry.Extents.Z);
			RecordElementWriter writer = SheetExporter.RunExportJob(GetDocument(), package.WorkDirectory, filter.GetCode(), filter.namesById, filter.GetDescription(), out var fileWidth, out var viewName, out var roomCount, out var elementCount, location);
			package.Items.Add(writer);
			batch.Message += viewName;
			package.RoomCount = roomCount;
			package.ElementCount = elementCount;
		}
		public override System.Collections.Generic.List<PluginSettings> GetItemColumns()
		{
			try
			{
				System.Collections.Generic.List<PluginSettings> list = new System.Collections.Generic.List<PluginSettings>();
				// Reads the document field directly, so this step skips the owner-thread check
				// that GetDocument makes.
				Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(document);
				collector.OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_Rooms);
				if (collector.Any())
				{
					// Keeps only rooms that have a level, so ToRoomRecord can read Level.UniqueId.
					// Each room becomes a record of its UniqueId and its level's UniqueId.
					System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.Architecture.Room> rooms = collector
						.Where(ExportFilters.RoomElementFilter ?? (ExportFilters.RoomElementFilter = ExportFilters.Instance.HasRoomLevel))
						.Select(ExportFilters.RoomSelector ?? (ExportFilters.RoomSelector = ExportFilters.Instance.AsRoom));
					list.AddRange(rooms.Select(ExportFilters.RoomRecordSelector ?? (ExportFilters.RoomRecordSelector = ExportFilters.Instance.ToRoomRecord)));
				}
				return list;
			}
			catch (System.Exception ex)
			{
				// Any failure yields an empty list instead of propagating.
				FileLogger.Error(StringTable.kjf(1874166198), ex);
				return new System.Collections.Generic.List<PluginSettings>();
			}
		}
		public override ExportResult2 ProcessRelatedItem(ExportPackage package, ModelFilter filter, PluginFileUpload upload, PluginFileEntry entry)
		{
			// ExportSheet overwrites this value with a content hash of the drawing.
			string jsonModelReferenceData = string.Empty;
			ExportSheet(upload, package, filter, ref jsonModelReferenceData, entry);
			// IsEmptyOutput stores the upload's file GUID in batch.Properties when the drawing is
			// empty or lies off the sheet. Such uploads return here with their package fields left
			// unset.
			if (batch.Properties.ContainsKey(upload.GetNativeFileGuid()))
			{
				return null;
			}
			package.DocumentName = upload.GetNativeFileGuid();
			package.Caption = entry.Guid;
			package.GeometrySelection = null;
			package.Label = jsonModelReferenceData;
			return null;
		}
		public bool TryPrepareOutput(string directory, string fileName, string source, int? index, string title, out bool includeSnapshot)
		{
			includeSnapshot = false;
			return false;
		}
		public ExportResult2 ExportViewToResult(ExportPackage package, UploadContext context, string source)
		{
			// Casts back to ModelFilter, so the context must be one; ProcessItemNamed passes its
			// filter in this way.
			ModelFilter filter = (ModelFilter)context;
			int? index = filter.GetIndex();
			Autodesk.Revit.DB.View3D view = index.HasValue ? GetDocument().GetElement(ElementIdExtensions.ToElementId(index.Value)) as Autodesk.Revit.DB.View3D : null;
			if (view != null)
			{
				FileLogger.Debug(string.Concat(StringTable.kjf(1874166124), view.Name, StringTable.kjf(1874119910)), null);
				string fileName = StringTable.kjf(1874166033);
				// When TryPrepareOutput reports success, the output is registered like
				// ProcessItem's geometry file. Otherwise the step returns FAILED with
				// MessageTemplate105. A missing view returns null on neither path.
				if (TryPrepareOutput(package.WorkDirectory, fileName, source, filter.GetIndex(), filter.GetTitle(), out package.IncludeSnapshot))
				{
					NamedXmlElement element = new NamedXmlElement(fileName);
					element.UseFileNameOnly = true;
					// At most one package item may carry UseFileNameOnly, because it becomes
					// PackageFileName. A second one raises InvalidOperationException naming both
					// paths.
					if (package.Items.Any(ExportFilters.ExportedItemFilter ?? (ExportFilters.ExportedItemFilter = ExportFilters.Instance.HasExportFlag)))
					{
						throw new System.InvalidOperationException($"{StringTable.kjf(1874166017)}{package.DocumentName}{StringTable.kjf(1874166059)}{package.Items.First(ExportFilters.FirstExportedItemSelector ?? (ExportFilters.FirstExportedItemSelector = ExportFilters.Instance.HasExportFlagAt)).FilePath}{StringTable.kjf(1874166014)}{element.FilePath}");
					}
					package.Items.Add(element);
					package.PackageFileName = element.FilePath;
					// Records the view name and detail level. The name attribute uses the same
					// string-table entry as the element name.
					System.Xml.Linq.XElement xElement = new System.Xml.Linq.XElement(StringTable.kjf(1874165993));
					xElement.SetAttributeValue(StringTable.kjf(1874165993), view.Name);
					xElement.SetAttributeValue(StringTable.kjf(1874165918), view.DetailLevel);
					package.ExtraElements.Add(xElement);
					package.GeometrySelection = view.UniqueId;
				}
				else
				{
					return ExportResult2.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, MessageCatalog.MessageTemplate105, false, string.Empty);
				}
			}
			return null;
		}
		/// <summary>
		/// Forwards to ExportViewToResult, with the filter passed as an UploadContext.
		/// </summary>
		public override ExportResult2 ProcessItemNamed(ExportPackage package, ModelFilter filter, string source, PluginWebFileModel file, PluginFileEntry entry) => ExportViewToResult(package, (UploadContext)filter, source);
		/// <summary>
		/// Derives a rounded model origin, in meters, from the bounding-box centers of elements
		/// visible in the view. A null view, or a view with no boxed elements, gives zero.
		/// </summary>
		private static Vector32 ComputeSheetBounds(Autodesk.Revit.DB.Document revitDocument, Autodesk.Revit.DB.View3D view)
		{
			if (view == null)
			{
				return Vector32.Zero();
			}
			System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> centers = new System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>();
			// Collects element instances, not types, visible in the view. Elements without a
			// bounding box are dropped by the filter below.
			Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(revitDocument, view.Id).WhereElementIsNotElementType();
			try
			{
				centers = collector
					.Select(ExportFilters.BoundingBoxSelector ?? (ExportFilters.BoundingBoxSelector = ExportFilters.Instance.GetBoundingBox))
					.Where(ExportFilters.BoundingBoxFilter ?? (ExportFilters.BoundingBoxFilter = ExportFilters.Instance.HasBoundingBox))
					.Select(ExportFilters.BoxCenterSelector ?? (ExportFilters.BoxCenterSelector = ExportFilters.Instance.GetBoxCenter))
					.ToList();
			}
			catch (System.Exception ex)
			{
				// A failure while collecting leaves centers as the empty list, which falls through
				// to the zero result.
				FileLogger.Error(StringTable.kjf(1874165900), ex);
			}
			if (centers.Count < 1)
			{
				FileLogger.Warn(string.Concat(StringTable.kjf(1874165930), view.Name, StringTable.kjf(1874106913)), null);
				return Vector32.Zero();
			}
			// Averages at most the 50 centers with the smallest X²+Y², that is, those nearest the
			// origin in plan. The average is taken in feet and then converted to meters.
			int count = System.Math.Min(50, centers.Count);
			Vector32 center = PointExtensions.ToPoint(UnitConversion.FeetToMeters(centers.OrderBy(ExportFilters.XCoordinateKey ?? (ExportFilters.XCoordinateKey = ExportFilters.Instance.DotSquared)).Take(count).Aggregate((Autodesk.Revit.DB.XYZ sum, Autodesk.Revit.DB.XYZ next) => sum + next) / count));
			// Swizzles to YZX, clears the height and truncates X and Z toward zero to whole
			// hundreds. For example, a swizzled (257.3, 12, -183.9) becomes (200, 0, -100).
			Vector32 result = center.YZX;
			result.X = System.Math.Truncate(result.X / 100d) * 100d;
			result.Y = 0.0;
			result.Z = System.Math.Truncate(result.Z / 100d) * 100d;
			return result;
		}
		public override ExportResult2 ProcessItem(ExportPackage package, ModelFilter filter, PluginWebFileModel file, PluginFileEntry entry)
		{
			package.SetProgramType(BimSoftware.Revit);
			string jsonModelReferenceData = null;
			int? index = filter.GetIndex();
			Autodesk.Revit.DB.View3D view = index.HasValue ? GetDocument().GetElement(ElementIdExtensions.ToElementId(index.Value)) as Autodesk.Revit.DB.View3D : null;
			// The rounded origin is negated, so entry.Extents becomes an offset that moves the
			// model near zero. Later steps read it from entry.Extents, and ComputeOrientation
			// negates it again to return to world coordinates.
			entry.Extents = -ComputeSheetBounds(GetDocument(), view);
			Autodesk.Revit.DB.XYZ offset = new Autodesk.Revit.DB.XYZ(entry.Extents.X, entry.Extents.Y, entry.Extents.Z);
			int tileCount;
			// Without a 3D view nothing is exported: the tile count stays 0 and BoundingVolume
			// stays null.
			if (view == null)
			{
				tileCount = 0;
				FileLogger.Warn(StringTable.kjf(1874173845), null);
			}
			else
			{
				// A fresh mapper and tracker are made for each export. They stay in the fields for
				// AddView3DItem and CleanupItem.
				exportSettings = new CategoryIdMapper();
				FileLogger.Debug(string.Concat(StringTable.kjf(1874166124), view.Name, StringTable.kjf(1874119910)), null);
				string fileName = StringTable.kjf(1874165869);
				progressTracker = new CylinderKeyCache(offset);
				GeometryExporter exporter = new GeometryExporter
				{
					elementIdResolver = exportSettings
				};
				System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> points = new System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>();
				// Writes the geometry archive into the work directory and returns the tile count
				// that later becomes PolygonCount. The points list handed in is what
				// ComputeOrientation fits afterwards.
				tileCount = exporter.ExportToZip(GetDocument(), System.IO.Path.Combine(package.WorkDirectory, fileName), false, true, view, out double fileWidth, points, 1f, offset, progressTracker);
				if (progressTracker.FailureCount > 0)
				{
					FileLogger.Error(string.Concat(StringTable.kjf(1874166263), progressTracker.FailureCount.ToString(), StringTable.kjf(1874165789)), null);
				}
				FileLogger.Debug(StringTable.kjf(1874165811), null);
				// Fits a plan-oriented box around the exported points. Its world box is used for
				// the overlap test below and stored as the bounding volume.
				ComputeOrientation(points, -entry.Extents, 0.5, entry.Location, entry.Rotation, out var densityJson, out jsonModelReferenceData);
				// Grows this model's box by a margin of 20 on each side before testing it against
				// other models' boxes, which are parsed with no margin.
				BoundingBox2 bounds = ParseBoundingBox(jsonModelReferenceData, 20.0);
				FileLogger.Debug(StringTable.kjf(1874173916), null);
				int overlapping = 0;
				int separate = 0;
				// Compares against every other model record whose label is non-empty. Labels that
				// fail to parse are skipped and count neither as overlapping nor as separate.
				foreach (RecordInfo2 record in StoreProvider.GetCurrentToolbar().GetDocument().GetFolderTree(filter.RangeEnd))
				{
					if (file.GetBuildingModelId() != record.GetIdentifier() && !string.IsNullOrEmpty(record?.GetLabel()))
					{
						try
						{
							BoundingBox2 otherBounds = ParseBoundingBox(record.GetLabel(), 0.0);
							if (bounds.Overlaps(otherBounds))
							{
								overlapping++;
							}
							else
							{
								separate++;
							}
						}
						catch (System.Exception)
						{
						}
					}
				}
				// The dialog appears only when at least one other model was compared and none of
				// them overlaps. If the answer equals the default MessageBoxResult2, the step
				// returns REFILL_OPTIONS and adds no geometry file.
				if (separate > 0 && overlapping == 0 && MessageBoxService2.ShowDialogAndGetResult(MessageCatalog.MessageTemplate138.Render(), string.Empty, MessageCatalog.MessageTemplate137.Render(), MessageCatalog.MessageTemplate135.ToText(), MessageCatalog.MessageTemplate134.ToText()) == default(TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult2))
				{
					return ExportResult2.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.REFILL_OPTIONS, new MessageCatalog.FormattedMessage(StringTable.kjf(1874173945), System.Array.Empty<object>()), false, string.Empty);
				}
				// An entry count of 16777216 or more only shows a Revit task dialog; the export
				// still continues.
				int entryCount = exportSettings.EntryCount();
				if (entryCount >= 16777216)
				{
					Autodesk.Revit.UI.TaskDialog.Show(StringTable.kjf(1874173924), StringTable.kjf(1874109245));
				}
				// The writer carries the entry and tile counts, the file width from the export and
				// the local box string from ComputeOrientation.
				XmlElementWriter writer = new XmlElementWriter(fileName, entryCount, tileCount, fileWidth, densityJson);
				writer.UseFileNameOnly = true;
				// Applies the same single-UseFileNameOnly rule as ExportViewToResult before this
				// file becomes PackageFileName.
				if (package.Items.Any((FileReference2 item) => item.UseFileNameOnly))
				{
					throw new System.InvalidOperationException($"{StringTable.kjf(1874166017)}{package.DocumentName}{StringTable.kjf(1874166059)}{package.Items.First((FileReference2 item) => item.UseFileNameOnly).FilePath}{StringTable.kjf(1874166014)}{writer.FilePath}");
				}
				package.Items.Add(writer);
				package.PackageFileName = writer.FilePath;
				System.Xml.Linq.XElement xElement = new System.Xml.Linq.XElement(StringTable.kjf(1874165993));
				xElement.SetAttributeValue(StringTable.kjf(1874165993), view.Name);
				xElement.SetAttributeValue(StringTable.kjf(1874165918), view.DetailLevel);
				package.ExtraElements.Add(xElement);
			}
			package.DocumentName = file.GetNativeFileGuid();
			package.GeometrySelection = view != null ? view.UniqueId : string.Empty;
			package.BoundingVolume = jsonModelReferenceData;
			package.PolygonCount = tileCount;
			return null;
		}
		/// <summary>
		/// Builds an axis-aligned box from a box element that holds position, size and a Y
		/// rotation. Size is enlarged by twice the margin before four half-size corners are
		/// rotated. With size 10 and margin 20, the size becomes 50, so each side reaches 25 from
		/// the position. Throws when the lowercased root name differs from the expected tag.
		/// </summary>
		private static BoundingBox2 ParseBoundingBox(string xml, double margin)
		{
			System.Xml.Linq.XElement xElement = System.Xml.Linq.XElement.Parse(xml);
			if (xElement.Name.LocalName.ToLower() != StringTable.kjf(1874173882))
			{
				throw new System.Exception(string.Concat(StringTable.kjf(1874173864), xml));
			}
			Vector32 position = Vector32.Parse(xElement.Attribute(StringTable.kjf(1874093805)).Value);
			Vector32 size = Vector32.Parse(xElement.Attribute(StringTable.kjf(1874093792)).Value) + new Vector32(margin * 2.0, margin * 2.0, margin * 2.0);
			// The angle is parsed with the invariant culture, so a period is the decimal separator
			// whatever the user's locale.
			Matrix4x4 rotation = Matrix4x4.CreateRotationY(double.Parse(xElement.Attribute(StringTable.kjf(1874088324)).Value, System.Globalization.CultureInfo.InvariantCulture));
			Vector32[] corners = new Vector32[4]
			{
				new Vector32(0.0 - size.X, 0.0 - size.Y, 0.0 - size.Z),
				new Vector32(0.0 - size.X, size.Y, size.Z),
				new Vector32(size.X, 0.0, 0.0 - size.Z),
				new Vector32(size.X, 0.0, size.Z)
			};
			BoundingBox2 bounds = new BoundingBox2();
			foreach (Vector32 corner in corners)
			{
				// Each corner is halved, rotated about Y and shifted by position before
				// Encapsulate takes it into the result.
				bounds.Encapsulate(position + rotation.TransformPoint(corner * 0.5));
			}
			return bounds;
		}
		/// <summary>
		/// Fits a minimum-area rectangle in the X–Z plane by testing rotations about Y, and takes
		/// the height from the Y range. localBox keeps the box in export coordinates. worldBox adds
		/// the entry rotation and moves the center back by offset and origin.
		/// </summary>
		private static void ComputeOrientation(System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> points, Vector32 offset, double padding, Vector32 origin, double rotation, out string localBox, out string worldBox)
		{
			double angle = 0.0;
			double width = double.MaxValue;
			double depth = double.MaxValue;
			Vector32 center = default(Vector32);
			// The angle is accumulated as a float. Adding 0.1f fifteen times stays below π/2 and a
			// sixteenth addition passes it, so 16 angles from 0 to 1.5 are tested.
			for (float step = 0f; (double)step < System.Math.PI / 2.0; step += 0.1f)
			{
				// Points are turned by -step so the rectangle is axis-aligned in the turned frame.
				// The center found there is turned back by +step.
				Matrix4x4 turn = Matrix4x4.CreateRotationY(0.0 - (double)step);
				Vector2 min = new Vector2(double.MaxValue, double.MaxValue);
				Vector2 max = new Vector2(double.MinValue, double.MinValue);
				foreach (Autodesk.Revit.DB.XYZ point in points)
				{
					Vector32 turned = turn.TransformPoint(new Vector32(point.X, point.Y, point.Z));
					if (turned.X < min.X)
					{
						min.X = turned.X;
					}
					if (turned.Z < min.Y)
					{
						min.Y = turned.Z;
					}
					if (turned.X > max.X)
					{
						max.X = turned.X;
					}
					if (turned.Z > max.Y)
					{
						max.Y = turned.Z;
					}
				}
				double sizeX = max.X - min.X;
				double sizeZ = max.Y - min.Y;
				// The smaller area wins and ties keep the earlier angle. With no points the
				// products are infinite and never smaller, so center and angle stay zero.
				if (sizeX * sizeZ < width * depth)
				{
					width = sizeX;
					depth = sizeZ;
					angle = step;
					center = Matrix4x4.CreateRotationY(step).TransformPoint(new Vector32((min.X + max.X) / 2.0, 0.0, (min.Y + max.Y) / 2.0));
				}
			}
			double top = double.MinValue;
			double bottom = double.MaxValue;
			foreach (Autodesk.Revit.DB.XYZ point in points)
			{
				if (point.Y < bottom)
				{
					bottom = point.Y;
				}
				if (point.Y > top)
				{
					top = point.Y;
				}
			}
			// With no points, top and bottom stay at double.MinValue and double.MaxValue, whose
			// sum is exactly zero.
			center.Y = (top + bottom) / 2.0;
			Vector32 size;
			// Swaps so X is always the longer side and adds a quarter turn to compensate. For
			// example, width 4 and depth 10 become size X 10, Z 4, with angle plus π/2.
			if (width >= depth)
			{
				size = new Vector32(width, top - bottom, depth);
			}
			else
			{
				size = new Vector32(depth, top - bottom, width);
				angle += (float)(System.Math.PI / 2.0);
			}
			// Padding is added to the whole size, so the 0.5 from ProcessItem adds 0.25 on each
			// side.
			size += new Vector32(padding, padding, padding);
			// An empty point list yields zero size whatever the padding.
			if (points.Count == 0)
			{
				size = Vector32.Zero();
			}
			localBox = string.Concat(StringTable.kjf(1874173772), center.Format(StringTable.kjf(1874173808)), StringTable.kjf(1874173796), size.Format(StringTable.kjf(1874173808)), StringTable.kjf(1874173717), angle.ToString(StringTable.kjf(1874173808), System.Globalization.CultureInfo.InvariantCulture), StringTable.kjf(1874173698));
			angle += rotation;
			// The world center is the local center plus offset, rotated by the entry rotation
			// about Y and then moved by origin. Size is unchanged and the angle grows by the same
			// rotation.
			center = origin + Matrix4x4.CreateRotationY(rotation).TransformPoint(offset + center);
			worldBox = string.Concat(StringTable.kjf(1874173772), center.Format(StringTable.kjf(1874173808)), StringTable.kjf(1874173796), size.Format(StringTable.kjf(1874173808)), StringTable.kjf(1874173717), angle.ToString(StringTable.kjf(1874173808), System.Globalization.CultureInfo.InvariantCulture), StringTable.kjf(1874173698));
		}
		/// <summary>
		/// Exports the sheet or view named by the upload revision and reads back its drawing,
		/// setting modelReference to a content hash. Unless the output is empty, it writes the
		/// output files, labels the placement and records a viewport entry. Finally, unreferenced
		/// files matching a pattern in the work directory are added as items.
		/// </summary>
		private void ExportSheet(PluginFileUpload upload, ExportPackage package, ModelFilter filter, ref string modelReference, PluginFileEntry entry)
		{
			double rotation = entry.Rotation;
			Vector32 location = entry.Location;
			System.Collections.Generic.List<ElementPlacement> placements = new System.Collections.Generic.List<ElementPlacement>();
			// Rotation about Y followed by translation to the entry location; this transform is
			// passed to the viewport record.
			Matrix4x4 transform = Matrix4x4.CreateRotationY(rotation) * Matrix4x4.CreateTranslation(location);
			int.TryParse(upload?.GetRevision(), out var viewId);
			Autodesk.Revit.DB.View view = GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId)) as Autodesk.Revit.DB.View;
			// The level is only used when the filter's GetLevelsAllowed flag is set; an exported sheet may
			// replace it through ResolveSheetItem.
			Autodesk.Revit.DB.Level level = filter.GetFilter().GetLevelsAllowed() ? view?.GenLevel : null;
			FileLogger.Debug(view?.Name ?? string.Empty, null);
			Autodesk.Revit.DB.ViewSheet sheet = view as Autodesk.Revit.DB.ViewSheet;
			ElementPlacement placement = ResolveSheetItem(upload, package, filter, sheet, view, ref level);
			System.Collections.Generic.Dictionary<string, string[]> corners = ViewExportHelper.BuildCornerCoordinates(new ElementSnapshot(placement, rotation));
			string drawingPath = System.IO.Path.Combine(package.WorkDirectory, placement.FilePath);
			BundleCache cache = new BundleCache();
			// The archive's embedded streams are loaded and written into the drawing file, then
			// removed again once ReadDrawing has finished, so the read sees them.
			System.Collections.Generic.List<EmbeddedFile> embeddedFiles = PackageReader.LoadEntries(drawingPath);
			System.Collections.Generic.Dictionary<string, byte[]> streamsData = cache.LoadEntries(embeddedFiles);
			cache.WriteToArchive(drawingPath, streamsData, embeddedFiles);
			System.Collections.Generic.List<DrawingIo.DrawingSheet> drawingSheets = DrawingIo.ReadDrawing(drawingPath, false, true, true, true, corners, false, LogForwarder.Validate);
			// Only the first sheet returned by ReadDrawing is used, so it must return at least
			// one.
			System.Collections.Generic.List<DrawingIo.BlockRecord> records = drawingSheets[0].Records;
			System.Collections.Generic.List<ShapeBase> entities = drawingSheets[0].Entities;
			cache.RemoveFromArchive(drawingPath, streamsData);
			modelReference = SheetExporter.ComputeContentHash(drawingPath, records, entities);
			// An empty or off-sheet drawing skips all output. Its placement is never added, and
			// IsEmptyOutput has already deleted its file.
			if (!IsEmptyOutput(placement, sheet, view, entities, upload, package.WorkDirectory))
			{
				placements.Add(placement);
				// With the include-hidden flag, the output goes under a unique name kept in
				// package.Notes and becomes the package file. HasFlagNegative matches any item
				// that already carries UseFileNameOnly.
				if (filter.GetIncludeHidden())
				{
					package.Notes = SheetExporter.CreateUniqueFileName(view, package.WorkDirectory, StringTable.kjf(1874095767));
					WritePdf(System.IO.Path.Combine(package.WorkDirectory, package.Notes), sheet, placement, entities, records, filter);
					placement.Comment = StringTable.kjf(1874088697);
					FixedLabelProvider label = new FixedLabelProvider(package.Notes);
					label.UseFileNameOnly = true;
					if (package.Items.Any(ExportFilters.FileNameOnlyFilter ?? (ExportFilters.FileNameOnlyFilter = ExportFilters.Instance.HasFlagNegative)))
					{
						throw new System.InvalidOperationException($"{StringTable.kjf(1874173752)}{package.DocumentName}{StringTable.kjf(1874173735)}{package.Items.First((FileReference2 item) => item.UseFileNameOnly).FilePath}{StringTable.kjf(1874166014)}{label.FilePath}");
					}
					package.Items.Add(label);
					package.PackageFileName = label.FilePath;
				}
				else
				{
					string outputName = string.Empty;
					// Invalid file-name characters are replaced: the name is split on them and
					// rejoined with a string-table separator.
					string safeName = string.Join(StringTable.kjf(1874085065), view.Name.Split(System.IO.Path.GetInvalidFileNameChars()));
					if (sheet != null)
					{
						int counter = 0;
						string extension = StringTable.kjf(1874095767);
						outputName = safeName + extension;
						// This checks the name as written; retry names use the cleaned view name,
						// a counter and the extension.
						while (System.IO.File.Exists(System.IO.Path.Combine(package.WorkDirectory, outputName)))
						{
							outputName = safeName + StringTable.kjf(1874085065) + counter++ + extension;
						}
						WritePdf(System.IO.Path.Combine(package.WorkDirectory, outputName), sheet, placement, entities, records, filter);
					}
					else
					{
						// Non-sheet views use a different extension and write the drawing without
						// a sheet. outputName is then also passed to CreateDwgExport.
						int counter = 0;
						string extension = StringTable.kjf(1874173689);
						outputName = safeName + extension;
						while (System.IO.File.Exists(System.IO.Path.Combine(package.WorkDirectory, outputName)))
						{
							outputName = safeName + StringTable.kjf(1874085065) + counter++ + extension;
						}
						WritePdf(System.IO.Path.Combine(package.WorkDirectory, outputName), null, placement, entities, records, filter);
						SheetExporter.ExportOptionsFactory.CreateDwgExport(GetDocument(), package.WorkDirectory, outputName, view);
					}
					FixedLabelProvider outputLabel = new FixedLabelProvider(outputName);
					outputLabel.UseFileNameOnly = true;
					package.Items.Add(outputLabel);
					package.PackageFileName = outputLabel.FilePath;
				}
				// Sets Material and Color from the grouping's discipline and sub-discipline before
				// the viewport record is built from this placement.
				ApplyLabels(placement, view, filter.Grouping.GetDiscipline(), filter.Grouping.GetSubDiscipline());
				UploadSettings2 viewportRecord = SheetExporter.CreateViewportRecord(upload, filter, location, rotation, sheet, view, transform, placement, level);
				package.Project = viewportRecord;
				// The same viewport record is set on the package and appended to the filter's
				// messages.
				filter.messages.Add(viewportRecord);
			}
			package.Items.AddRange(placements);
			// An empty output adds no placement above. Every top-level work-directory file
			// matching the pattern whose lowercased name is not already an item's FilePath is
			// added as a FixedLabelProvider.
			string[] files = System.IO.Directory.GetFiles(package.WorkDirectory, StringTable.kjf(1874173678), System.IO.SearchOption.TopDirectoryOnly);
			foreach (string path in files)
			{
				// A new matcher is made per file, holding its lowercased name for the Any test.
				SheetExporter.ViewExportStep.FileNameMatcher matcher = new SheetExporter.ViewExportStep.FileNameMatcher();
				string fileName = System.IO.Path.GetFileName(path);
				matcher.fileName = fileName.ToLower();
				if (!package.Items.Any(matcher.MatchesFileName))
				{
					package.Items.Add(new FixedLabelProvider(fileName));
				}
			}
		}
		/// <summary>
		/// Views go through ExportViewToDwfx and leave level as it is. Sheets are exported with
		/// their sort order and a composed name, and the out parameter replaces level.
		/// </summary>
		private ElementPlacement ResolveSheetItem(PluginFileUpload upload, ExportPackage package, UploadContext context, Autodesk.Revit.DB.ViewSheet sheet, Autodesk.Revit.DB.View view, ref Autodesk.Revit.DB.Level level)
		{
			if (sheet == null)
			{
				return SheetExporter.ExportViewToDwfx(GetDocument(), package.WorkDirectory, view, context);
			}
			return SheetExporter.ExportSheet(GetDocument(), package.WorkDirectory, sheet, upload.GetSortOrder(), SheetExporter.ComposeName(upload.DisplayName, upload.GetSheetNumber(), context.GetDisciplineSource().GetMaxCount()), out level, context);
		}
		/// <summary>
		/// Material and Color each come from their pair's subtitle when one is set, otherwise from
		/// the view parameter named by the pair's title. Color is set only when Material ended
		/// non-empty, and a null primary leaves both untouched.
		/// </summary>
		private void ApplyLabels(ElementPlacement placement, Autodesk.Revit.DB.View view, TitleSubtitlePair primary, TitleSubtitlePair secondary)
		{
			if (primary != null)
			{
				if (!string.IsNullOrEmpty(primary.GetSubtitle()))
				{
					placement.Material = primary.GetSubtitle();
				}
				else
				{
					placement.Material = ReadParameterText(view, primary.GetTitle());
				}
				if (!string.IsNullOrEmpty(placement.Material) && secondary != null)
				{
					if (!string.IsNullOrEmpty(secondary.GetSubtitle()))
					{
						placement.Color = secondary.GetSubtitle();
					}
					else
					{
						placement.Color = ReadParameterText(view, secondary.GetTitle());
					}
				}
			}
		}
		private string ReadParameterText(Autodesk.Revit.DB.View view, string parameterName)
		{
			// Returns null when the view lacks the parameter or reading it throws; a failure is
			// logged with the parameter name.
			try
			{
				return view.ParametersMap.Contains(parameterName) ? RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[parameterName], GetDocument()) : null;
			}
			catch (System.Exception innerException)
			{
				FileLogger.Error(string.Concat(StringTable.kjf(1874173666), parameterName), innerException);
				return null;
			}
		}
		private bool IsEmptyOutput(ElementPlacement placement, Autodesk.Revit.DB.ViewSheet sheet, Autodesk.Revit.DB.View view, System.Collections.Generic.List<ShapeBase> entities, PluginFileUpload upload, string folder)
		{
			bool result = false;
			bool outsideSheet = false;
			// The output counts as empty when the flattened drawing is narrower than 1e-9 or, for
			// sheets, when its bounds miss the sheet outline converted from feet to meters.
			BoundingBox drawingBounds = DrawingIo.FlattenEntities(entities, false, false, null);
			if (sheet != null)
			{
				Autodesk.Revit.DB.BoundingBoxUV outline = UnitConversion.FeetToMeters(sheet.Outline);
				BoundingBox sheetBounds = new BoundingBox(new Vector2(outline.Min.U, outline.Min.V), new Vector2(outline.Max.U, outline.Max.V));
				outsideSheet = !drawingBounds.Intersects(sheetBounds);
			}
			if (drawingBounds.Size().X < 1E-09f || outsideSheet)
			{
				result = true;
				FileLogger.Debug(string.Concat(StringTable.kjf(1874173629), (sheet != null) ? StringTable.kjf(1874173606) : StringTable.kjf(1874165993), StringTable.kjf(1874129550), view.Name), null);
				// This marker under the upload's file GUID is what ProcessRelatedItem checks.
				// Deleting the placement file afterwards is best effort, and a failed delete is
				// only traced.
				batch.Properties[upload.GetNativeFileGuid()] = view.Name;
				try
				{
					System.IO.File.Delete(System.IO.Path.Combine(folder, placement.FilePath));
				}
				catch (System.Exception)
				{
					FileLogger.Trace(string.Concat(StringTable.kjf(1874173530), placement.FilePath), null);
				}
			}
			return result;
		}
		/// <summary>
		/// Writes the entities through LogForwarder.Export, clipped to the placement extent. Sheets
		/// always use scale 1. Other views get placement.Apply() with scale 1 in unscaled mode, or
		/// use placement.Scale otherwise.
		/// </summary>
		private static void WritePdf(string path, Autodesk.Revit.DB.ViewSheet sheet, ElementPlacement placement, System.Collections.Generic.List<ShapeBase> entities, System.Collections.Generic.List<DrawingIo.BlockRecord> records, UploadContext context)
		{
			int scale = 1;
			if (sheet == null)
			{
				if (context.GetDisciplineSource().GetImportMode().HasFlag(ViewOptions.UnScaledViews))
				{
					placement.Apply();
				}
				else
				{
					scale = placement.Scale;
				}
			}
			try
			{
				int pdfState = ConfigCache.GetInt(Calbedex.Plugins.Core.Config.PluginConfigKey.PurePdfState);
				ViewerSettings settings = new ViewerSettings();
				settings.SetRegion(new BoundingBox
				{
					Min = new Vector2(placement.GetExtent().Min.X, placement.GetExtent().Min.Y),
					Max = new Vector2(placement.GetExtent().Max.X, placement.GetExtent().Max.Y)
				});
				settings.SetAnchor(PivotMode.Origin);
				settings.SetProjection(default(ViewMode));
				settings.SetIsEnabled(true);
				settings.SetTempFolder(SessionFolders.GetBaseFolder());
				settings.SetUserUnit(scale);
				// Minimum width is enforced only for sheets, and only when the PurePdfState
				// setting is non-zero.
				settings.EnforceMinWidth = pdfState != 0 && sheet != null;
				LogForwarder.Export(entities, records, path, settings);
			}
			catch (ConstantsBase ex)
			{
				// Errors are rethrown as ResourceException. A ConstantsBase keeps a kind resolved
				// from it, and anything else gets MessageTemplate120.
				throw new ResourceException(ex.Message, KindExtensions.ResolveKind(ex), ex);
			}
			catch (System.Exception ex2)
			{
				throw new ResourceException(ex2.Message, MessageCatalog.MessageTemplate120, ex2);
			}
		}
	}
}
