using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Provides the project data of a given Revit document.
/// </summary>
public sealed class RevitProjectExporter(Document doc) : IDataProvider
{
	private Document doc = doc;
	private readonly object modelViewsLock = new(), viewSheetSetsLock = new();
	private List<View> modelViewsCache;
	private List<ViewSheetSet> viewSheetSetsCache;

	/// <summary>
	/// Gets the list of Views.
	/// </summary>
	/// <value>
	/// The model Views.
	/// </value>
	private List<View> modelViews
	{
		get
		{
			lock (modelViewsLock)
			{
				// The list is built lazily on first access and then cached for the exporter's
				// lifetime. The lock keeps concurrent first calls from building it twice. Views
				// added to the document later are not picked up.
				if (modelViewsCache is null)
				{
					FileLogger.Debug(StringTable.Get(1874172799), null);
					modelViewsCache = RevitDocumentHelpers.GetAllDrawings(doc, true, true).ToList();
				}

				return modelViewsCache;
			}
		}
	}

	/// <summary>
	/// Gets the list of ViewSheetSets.
	/// </summary>
	/// <value>
	/// The view sheet sets.
	/// </value>
	private List<ViewSheetSet> viewSheetSets
	{
		get
		{
			lock (viewSheetSetsLock)
			{
				// This cache is built on first use and held under its own lock, like the view
				// list.
				if (viewSheetSetsCache is null)
				{
					FileLogger.Debug(StringTable.Get(1874172676), null);
					viewSheetSetsCache = RevitDocumentHelpers.GetViewSheetSets(doc).ToList();
				}

				return viewSheetSetsCache;
			}
		}
	}

	#region Get Operations
	/// <summary>
	/// Gets the non-template 3D views of the document.
	/// </summary>
	/// <returns>A list of the 3D views, with the active view marked as enabled.</returns>
	public List<PluginData> Get3DViews()
	{
		List<PluginData> items = [];
		ThreadHelper.Send(() =>
		{
			View activeView = RevitDocumentHelpers.GetActiveView(doc);
			foreach (View3D view in RevitDocumentHelpers.GetNonTemplate3DViews(doc))
			{
				PluginData item = new PluginData();
				item.Name = view.Name;
				item.SetLabel(ElementIdExtensions.ToLong(view.Id).ToString());
				item.Guid = view.UniqueId;
				item.SetEnabled(activeView is not null && view.UniqueId == activeView.UniqueId);
				items.Add(item);
			}
		}, null);

		return items;
	}

	/// <summary>
	/// Gets a list of the current project's <see cref="Parameter"/> names.
	/// </summary>
	/// <returns>A list of the current project's <see cref="Parameter"/> names.</returns>
	public List<string> GetNames()
	{
		List<string> paramList = [];
		ThreadHelper.Send(() =>
		{
			ParameterMapIterator projectInfoParams = doc.ProjectInformation.ParametersMap.ForwardIterator();
			while (projectInfoParams.MoveNext())
			{
				paramList.Add(projectInfoParams.Key);
			}

			// Project-information names come first, then shared parameter names from the cached
			// views. Distinct drops duplicates, and the final list is sorted with the default
			// string comparer.
			paramList = paramList.Concat(ViewParameterNames.CollectSharedParameterNames(modelViews, false, false)).Distinct().ToList();
			paramList.Sort();
		}, null);

		return paramList;
	}

	/// <summary>
	/// Gets the value of a parameter of the view with the given unique id.
	/// </summary>
	/// <param name="uniqueId">The unique id of the view.</param>
	/// <param name="parameterName">The parameter name.</param>
	/// <returns>The parameter value, or an empty string.</returns>
	public string GetParameterValue(string uniqueId, string parameterName)
	{
		// Only the first view matching both the id and the parameter is tried. On an exception the
		// loop stops and an empty string is returned, never a partial value.
		foreach (View current in modelViews.Where(element => element.UniqueId == uniqueId && element.ParametersMap.Contains(parameterName)))
		{
			try
			{
				return RevitDocumentHelpers.GetParameterDisplayValue(current.ParametersMap[parameterName], doc);
			}
			catch (Exception ex)
			{
				FileLogger.Error($"{StringTable.Get(1874172613)}{parameterName}{StringTable.Get(1874172656)}{current.Name}{StringTable.Get(1874172575)}{current.GetType()}", ex);
				break;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Gets the values of a parameter for all views and the project information.
	/// </summary>
	/// <param name="parameterName">The parameter name.</param>
	/// <returns>The parameter values by element unique id.</returns>
	public Dictionary<string, string> GetParameterValues(string parameterName)
	{
		Dictionary<string, string> values = new();
		ThreadHelper.Send(() =>
		{
			foreach (View current in modelViews)
			{
				if (!current.ParametersMap.Contains(parameterName))
					continue;

				string item = RevitDocumentHelpers.GetParameterDisplayValue(current.ParametersMap[parameterName], doc);
				// Dictionary.Add throws if two entries share a unique id. This includes a view
				// whose id equals the project information id.
				values.Add(current.UniqueId, item);
			}

			if (doc.ProjectInformation.ParametersMap.Contains(parameterName))
			{
				string projectValue = RevitDocumentHelpers.GetParameterDisplayValue(doc.ProjectInformation.ParametersMap[parameterName], doc);
				values.Add(doc.ProjectInformation.UniqueId, projectValue);
			}
		}, null);

		return values;
	}

	/// <summary>
	/// Gets the views of the model, with the plan viewports of each sheet.
	/// </summary>
	/// <returns>A list of <see cref="ProjectInfo"/>s.</returns>
	public List<ProjectInfo> GetItemsA()
	{
		List<ProjectInfo> items = [];
		foreach (View view in modelViews)
		{
			string sheetNumber = null;
			List<PluginEntry> entries = null;
			if (view is ViewSheet sheet)
			{
				sheetNumber = sheet.SheetNumber;
				entries = [];
				// Only plan viewports become entries. A sheet with none still gets an empty list,
				// while non-sheet views get a null list and a null category.
				foreach (SheetViewportExport.ViewportInfo record in SheetViewportExport.GetViewportInfos(sheet, false))
				{
					if (record.IsPlanLike)
					{
						PluginEntry entry = new PluginEntry { Name = record.View.Name, ItemName = record.View.UniqueId };
						entry.ItemCode = record.View.GenLevel?.UniqueId;
						entry.SetLabel(record.ViewportElementId.ToString());
						entry.Guid = record.Viewport.UniqueId;
						entries.Add(entry);
					}
				}
			}

			ProjectInfo info = new ProjectInfo();
			info.Guid = view.UniqueId;
			info.SetTitle(ElementIdExtensions.ToLong(view.Id).ToString());
			info.Name = view.Name;
			info.Reference = doc.ProjectInformation.UniqueId;
			info.Category = sheetNumber;
			info.SetItems(entries);
			items.Add(info);
		}

		return items;
	}

	/// <summary>
	/// Gets the project data records.
	/// </summary>
	/// <returns>An empty list.</returns>
	public List<ProjectDataRecord> GetProjectDataRecords() => [];
	#endregion

	/// <summary>
	/// Gets the 2D levels.
	/// </summary>
	/// <returns>The 2D levels.</returns>
	public List<ViewOptions2> GetItemsE()
	{
		List<ViewOptions2> levels = new();
		foreach (View item in modelViews)
		{
			if (item.GenLevel is null)
				continue;

			// Each level appears once. Further views on the same level only add their unique id to
			// its tags, skipping duplicates.
			if (levels.Exists(lvl => lvl.Guid == item.GenLevel.UniqueId))
			{
				ViewOptions2 level = levels.Find(lvl => lvl.Guid == item.GenLevel.UniqueId);
				if (!level.Tags.Exists(id => id == item.UniqueId))
					level.Tags.Add(item.UniqueId);
				continue;
			}

			long levelId = item.GenLevel.Id.Value;
			ViewOptions2 newLevel = new ViewOptions2 { Guid = item.GenLevel.UniqueId, Name = item.GenLevel.Name };
			newLevel.Tags = new List<string> { item.UniqueId };
			newLevel.SetElevation(UnitConversion.FeetToMeters(item.GenLevel.ProjectElevation));
			// The level's element id value is stored through SetLevelId.
			newLevel.SetLevelId(levelId);
			levels.Add(newLevel);
		}

		// Only the Y part of the offset is used. Here it is added to each level's elevation,
		// already in meters. A zero Y leaves the levels unchanged.
		GetOffset(doc, out Vector32 offset, out _);
		if (offset.Y == 0d)
			return levels;

		foreach (ViewOptions2 level in levels)
			level.SetElevation(level.GetElevation() + offset.Y);

		return levels;
	}

	/// <summary>
	/// Gets the Revit document offset.
	/// </summary>
	/// <param name="doc">The document.</param>
	/// <param name="offset">The offset.</param>
	/// <param name="rotation">The rotation.</param>
	/// <returns>The georeference elements of the base points.</returns>
	static List<XElement> GetOffset(Document doc, out Vector32 offset, out double rotation)
	{
		offset = Vector32.Zero();
		rotation = 0;

		FilteredElementCollector fec = new FilteredElementCollector(doc);
		List<XElement> geometry = [];
		foreach (BasePoint basePoint in fec.WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(BasePoint))).OfType<BasePoint>())
		{
			bool isShared = basePoint.IsShared;
			bool hasAngle = false;
			double easting = 0;
			double elevation = 0;
			double angle = 0;
			double northing = 0;
			string angleString = string.Empty;
			foreach (Parameter para in basePoint.Parameters)
			{
				if (para.Definition is not InternalDefinition definition)
					continue;

				switch (definition.BuiltInParameter)
				{
					case BuiltInParameter.BASEPOINT_ELEVATION_PARAM:
						elevation = para.AsDouble();
						break;
					case BuiltInParameter.BASEPOINT_EASTWEST_PARAM:
						easting = para.AsDouble();
						break;
					case BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM:
						northing = para.AsDouble();
						break;
					case BuiltInParameter.BASEPOINT_ANGLETON_PARAM:
						angle = para.AsDouble();
						angleString = para.AsString();
						hasAngle = true;
						break;
				}
			}

			// This fallback runs only when the angle string is non-empty and the double is exactly
			// zero. It parses the text minus its last character, with commas read as dots. For
			// example, "12,5" plus the suffix gives 12.5 degrees, about 0.218 radians.
			if (!string.IsNullOrEmpty(angleString) && angle == 0d)
			{
				if (angleString.EndsWith(StringTable.Get(1874172562)))
				{
					// If parsing fails, TryParse leaves the angle at 0, so the conversion below
					// still yields 0 after the message box is shown.
					if (!double.TryParse(angleString.Substring(0, angleString.Length - 1).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out angle))
						MessageBox.Show(StringTable.Get(1874172553));

					angle = angle * Math.PI / 180d;
				}
				else
				{
					MessageBox.Show(StringTable.Get(1874172585));
				}
			}

			BoundingBoxXYZ boundingBox = basePoint.get_BoundingBox(null);
			XElement element = new XElement(StringTable.Get(1874172540));
			XYZ position = UnitConversion.FeetToMeters(new XYZ(easting, northing, elevation));
			XYZ center = new XYZ(0d, 0d, 0d);
			element.SetAttributeValue(StringTable.Get(1874088733), UnitConversion.FormatXYZ(position));
			element.SetAttributeValue(StringTable.Get(1874172524), angle.ToString(StringTable.Get(1874172443), CultureInfo.InvariantCulture));
			if (boundingBox is not null)
			{
				XYZ middle = (boundingBox.Min + boundingBox.Max) / 2d;
				// The axes are reordered as (Y, Z, X), so the centre is in a Y-up frame, while
				// position keeps (east, north, elevation) order.
				center = UnitConversion.FeetToMeters(new XYZ(middle.Y, middle.Z, middle.X));
				element.SetAttributeValue(StringTable.Get(1874187202), UnitConversion.FormatXYZ(center));
			}

			element.SetAttributeValue(StringTable.Get(1874172428), isShared.ToString());
			geometry.Add(element);

			// Only a non-shared base point that has a bounding box sets the offset and rotation.
			// When several qualify, the last one in collector order wins. With none, the offset
			// stays zero.
			if (!isShared && boundingBox is not null)
			{
				// The angle is negated only when the angle parameter was found. Otherwise rotation
				// keeps its previous value.
				if (hasAngle)
					rotation = -angle;

				offset = PointExtensions.ToPoint(new XYZ(position.Y, position.Z, position.X));
				// Subtract the centre point rotated by the model rotation, then turn the result a
				// quarter turn about Y. If the order changes, the offset comes out in the wrong
				// frame.
				offset = offset - Matrix4x4.CreateRotationY(rotation).TransformPoint(PointExtensions.ToPoint(center));
				offset = Matrix4x4.CreateRotationY(Math.PI / 2).TransformPoint(offset);
			}
		}

		// The quarter turn is always added, even when no base point qualified. So the smallest
		// rotation returned is PI/2.
		rotation = rotation + Math.PI / 2;
		return geometry;
	}

	/// <summary>
	/// Gets the current project model.
	/// </summary>
	/// <returns>A list with the <see cref="PluginConfig"/> that corresponds to the Revit document.</returns>
	public List<PluginConfig> GetItemsC()
	{
		List<XElement> geometry = GetOffset(doc, out _, out _);
		List<PluginConfig> models = new();
		PluginConfig model = new PluginConfig { Guid = doc.ProjectInformation.UniqueId };
		model.SetIdentifier(ExportUtils.GetExportId(doc, doc.ProjectInformation.Id));
		model.Name = GetProjectName(doc);
		model.DisplayName = GetProjectModelFileName(doc);
		model.SetDescriptors(GetProjectDataRecords());
		model.SetEntries(Get3DViews());
		model.SetTags(GetRooms());
		model.ExtraElements = geometry;
		model.SetConfiguration(Vector32.Zero());
		models.Add(model);

		return models;
	}

	/// <summary>
	/// Gets the name of the project.
	/// </summary>
	/// <param name="doc">The document.</param>
	/// <returns>The project name.</returns>
	static string GetProjectName(Document doc)
	{
		string modelName = Path.GetFileNameWithoutExtension(doc.PathName);

		// A trailing separator plus the current user name is stripped. Replace removes every
		// occurrence, not only the trailing one.
		if (modelName.EndsWith(StringTable.Get(1874104204) + doc.Application.Username))
			modelName = modelName.Replace(StringTable.Get(1874104204) + doc.Application.Username, string.Empty);

		if (modelName.EndsWith(StringTable.Get(1874172479)))
			modelName = modelName.Replace(StringTable.Get(1874172479), string.Empty);

		return modelName;
	}

	/// <summary>
	/// Gets the file name of the project model (with extension).
	/// </summary>
	/// <param name="doc">The document.</param>
	/// <returns>The project model file name.</returns>
	static string GetProjectModelFileName(Document doc)
	{
		string path = doc.PathName;
		string modelName = Path.GetFileNameWithoutExtension(path);

		if (modelName.EndsWith(StringTable.Get(1874104204) + doc.Application.Username))
			modelName = modelName.Replace(StringTable.Get(1874104204) + doc.Application.Username, string.Empty);

		if (modelName.EndsWith(StringTable.Get(1874172479)))
			modelName = modelName.Replace(StringTable.Get(1874172479), string.Empty);

		// The extension comes from the full path, so it keeps its original casing.
		return modelName + Path.GetExtension(path);
	}

	/// <summary>
	/// Gets the model rooms.
	/// </summary>
	/// <returns>The rooms.</returns>
	private List<PluginOptions> GetRooms()
	{
		List<PluginOptions> rooms = [];
		FilteredElementCollector fec = new FilteredElementCollector(doc);
		fec.OfCategory(BuiltInCategory.OST_Rooms);
		foreach (Element e in fec.WhereElementIsNotElementType())
		{
			// The cast relies on the room category holding only Room instances. Any other element
			// type in it would throw.
			Room room = (Room)e;

			var roomData = new PluginOptions()
			{
				Guid = room.UniqueId,
				Name = room.Name
			};
			roomData.SetTitle((room.Level is null) ? null : room.Level.UniqueId);
			// The phase is sent as the text form of its element id.
			roomData.SetDescription(room.CreatedPhaseId.ToString());
			rooms.Add(roomData);
		}
		return rooms;
	}

	/// <summary>
	/// Gets an image of the view with the given unique id.
	/// </summary>
	/// <param name="uniqueId">The unique id of the view.</param>
	/// <returns>The image bytes, or <c>null</c> if the view was not found.</returns>
	public byte[] GetBytes(string uniqueId)
	{
		View view = modelViews.FirstOrDefault(element => element.UniqueId == uniqueId);
		if (view is null)
			return null;

		return ExportViewImage(view);
	}

	/// <summary>
	/// Gets the view type of the view with the given unique id.
	/// </summary>
	/// <param name="uniqueId">The unique id of the view.</param>
	/// <returns>The view type name, or <c>null</c> if the view was not found.</returns>
	public string GetSingleValue(string uniqueId)
	{
		FileLogger.Trace(StringTable.Get(1874172463) + uniqueId, null);
		View view = modelViews.FirstOrDefault(element => element.UniqueId == uniqueId);
		FileLogger.Trace(StringTable.Get(1874172369) + view?.Title, null);
		if (view is null)
			return null;

		return view.ViewType.ToString();
	}

	private byte[] ExportViewImage(View view)
	{
		if (view is null)
			return null;

		string tempFile = SessionFolders.CreateTempFile(StringTable.Get(1874188825));
		if (string.IsNullOrWhiteSpace(tempFile))
			throw new ExportException(StringTable.Get(1874172415) + view.Title);

		ImageExportOptions options = new ImageExportOptions()
		{
			PixelSize = 512,
			FilePath = tempFile,
			ZoomType = ZoomFitType.FitToPage,
			FitDirection = FitDirectionType.Horizontal,
			HLRandWFViewsFileType = ImageFileType.PNG,
			ShadowViewsFileType = ImageFileType.PNG,
			ImageResolution = ImageResolution.DPI_600,
			ExportRange = Autodesk.Revit.DB.ExportRange.SetOfViews
		};
		options.SetViewsAndSheets(new List<ElementId> { view.Id });
		string fileName = ImageExportOptions.GetFileName(doc, view.Id);
		// The export runs through ThreadHelper.Send, since the Revit API call goes through it like
		// the other document reads here.
		ThreadHelper.Send(() => doc.ExportImage(options), null);

		string directory = Path.GetDirectoryName(tempFile);
		if (string.IsNullOrWhiteSpace(directory))
			throw new ExportException(StringTable.Get(1874172300) + tempFile);

		// The export writes to the temp name with the view's file name inserted before the
		// extension. The bytes are read from that path, not from tempFile itself.
		string exportedFile = Path.Combine(directory, Path.GetFileNameWithoutExtension(tempFile) + fileName + Path.GetExtension(tempFile));
		try
		{
			return File.ReadAllBytes(exportedFile);
		}
		catch (Exception ex)
		{
			throw new ExportException(StringTable.Get(1874172247) + exportedFile, ex);
		}
		finally
		{
			// The exported file is deleted whether the read succeeds or not. The empty temp file
			// from CreateTempFile is left in place.
			File.Delete(exportedFile);
		}
	}

	/// <summary>
	/// Gets the views with the given unique ids.
	/// </summary>
	/// <param name="guids">The unique ids.</param>
	/// <returns>The matching <see cref="ProjectInfo"/>s.</returns>
	public List<ProjectInfo> GetItemsByNames(List<string> guids)
	{
		List<ProjectInfo> result = [];
		List<ProjectInfo> items = GetItemsA();
		foreach (string guid in guids)
		{
			// When no views exist, every requested id logs the same warning and the result stays
			// empty.
			if (items is not null && items.Count > 0)
			{
				ProjectInfo item = items.Find(info => info.Guid == guid);
				if (item is not null)
					result.Add(item);
				else
					FileLogger.Warn(StringTable.Get(1874172267) + guid + StringTable.Get(1874128287), null);
			}
			else
			{
				FileLogger.Warn(StringTable.Get(1874172164), null);
			}
		}

		return result;
	}

	/// <summary>
	/// Determines whether the specified model or model section should be uploaded.
	/// </summary>
	/// <param name="viewPropId">The element property context.</param>
	/// <param name="fileInformation">The file information.</param>
	/// <returns><c>true</c> if the specified model or model section should be uploaded; otherwise, <c>false</c>.</returns>
	public bool ShouldUploadFile(Identifier2 viewPropId, PluginWeb_File fileInformation)
	{
		// Only the -997 context is considered. Every other id returns false.
		if ((long)viewPropId == Identifier2.ActiveView)
		{
			// Expecting a View3D
			string uniqueId = FileMappingProvider.GetSelectedEntryId(fileInformation);

			View3D view = RevitDocumentHelpers.GetNonTemplate3DViews(doc)?.Find(i => i.UniqueId == uniqueId);

			// Upload is requested only for an existing non-template 3D view whose detail level is
			// not Fine.
			return view is not null && view.DetailLevel != ViewDetailLevel.Fine;
		}

		return false;
	}

	/// <summary>
	/// Gets the current Revit document name (with extension).
	/// </summary>
	/// <returns>A <see cref="string"/> representing the current Revit document name. For example: myCoolModel.Rvt</returns>
	public string GetName()
	{
		return GetProjectModelFileName(this.doc);
	}

	/// <summary>
	/// Gets the base points of the model.
	/// </summary>
	/// <returns>The base points.</returns>
	public List<LinkedPluginData> GetItemsD()
	{
		List<LinkedPluginData> basePoints = [];
		FilteredElementCollector fec = new FilteredElementCollector(doc);
		foreach (BasePoint basePoint in fec.WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(BasePoint))).OfType<BasePoint>())
		{
			LinkedPluginData item = new LinkedPluginData();
			bool isShared = basePoint.IsShared;
			bool hasAngle = false;
			double easting = 0;
			double elevation = 0;
			double angle = 0;
			double northing = 0;
			string angleString = string.Empty;
			foreach (Parameter para in basePoint.Parameters)
			{
				if (para.Definition is not InternalDefinition definition)
					continue;

				switch (definition.BuiltInParameter)
				{
					case BuiltInParameter.BASEPOINT_ELEVATION_PARAM:
						elevation = para.AsDouble();
						break;
					case BuiltInParameter.BASEPOINT_EASTWEST_PARAM:
						easting = para.AsDouble();
						break;
					case BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM:
						northing = para.AsDouble();
						break;
					case BuiltInParameter.BASEPOINT_ANGLETON_PARAM:
						angle = para.AsDouble();
						angleString = para.AsString();
						hasAngle = true;
						break;
				}
			}

			if (!string.IsNullOrEmpty(angleString) && angle == 0d)
			{
				if (angleString.EndsWith(StringTable.Get(1874172562)))
				{
					if (!double.TryParse(angleString.Substring(0, angleString.Length - 1).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out angle))
						MessageBox.Show(StringTable.Get(1874172553));

					angle = angle * Math.PI / 180d;
				}
				else
				{
					MessageBox.Show(StringTable.Get(1874172585));
				}
			}

			BoundingBoxXYZ boundingBox = basePoint.get_BoundingBox(null);
			XYZ position = UnitConversion.FeetToMeters(new XYZ(easting, northing, elevation));
			XYZ center = new XYZ(0d, 0d, 0d);
			if (boundingBox is not null)
			{
				XYZ middle = (boundingBox.Min + boundingBox.Max) / 2d;
				center = UnitConversion.FeetToMeters(new XYZ(middle.Y, middle.Z, middle.X));
			}

			item.Name = basePoint.IsShared ? StringTable.Get(1874172103) : StringTable.Get(1874172192);
			item.Guid = basePoint.UniqueId;
			item.SetStartItem(new Vector32(position.X, position.Y, position.Z));
			item.SetEndItem(new Vector32(center.X, center.Y, center.Z));
			item.SetIsEnabled(!isShared && boundingBox is not null);
			item.SetTolerance(hasAngle ? -angle : 0d);
			basePoints.Add(item);
		}

		return basePoints;
	}

	/// <summary>
	/// Gets the view sheet sets of the active document.
	/// </summary>
	/// <returns>
	/// A list of <see cref="FilteredPluginData"/>, or <c>null</c> if there are no view sheet sets.
	/// </returns>
	public List<FilteredPluginData> GetSheetSetItems()
	{
		// Null, not an empty list, signals that there are no sheet sets.
		if (viewSheetSets.Count == 0)
			return null;

		return [.. viewSheetSets.Select(Convert)];
	}

	/// <summary>
	/// Project browser and section views count as Plan, along with floor plans and elevations. Any
	/// unlisted view type maps to Other.
	/// </summary>
	static AccessLevel InferViewType(Autodesk.Revit.DB.ViewType viewType) => viewType switch
	{
		Autodesk.Revit.DB.ViewType.FloorPlan or Autodesk.Revit.DB.ViewType.Elevation or Autodesk.Revit.DB.ViewType.ProjectBrowser or Autodesk.Revit.DB.ViewType.Section => AccessLevel.Plan,
		Autodesk.Revit.DB.ViewType.DraftingView => AccessLevel.Drawing,
		Autodesk.Revit.DB.ViewType.ThreeD => AccessLevel.Model,
		_ => AccessLevel.Other,
	};

	/// <summary>
	/// Determines whether any view sheet set holds a view that can be downloaded.
	/// </summary>
	/// <returns><c>true</c> if such a view exists; otherwise, <c>false</c>.</returns>
	public bool HasViewSets() => viewSheetSets is List<ViewSheetSet> sets && sets.Where(viewSheetSet => viewSheetSet?.Views is not null).Any(viewSheetSet => viewSheetSet.Views.Cast<View>().Where(e => e is not null).Any(HasDownloadable));

	/// <inheritdoc />
	public Dictionary<Plugin_AbstractData, string> GetLookup() => [];

	FilteredPluginData Convert(ViewSheetSet viewSheetSet)
	{
		FilteredPluginData data = new FilteredPluginData()
		{
			Guid = viewSheetSet.UniqueId,
			Name = viewSheetSet.Name
		};
		data.SetItems(viewSheetSet.Views.Cast<View>().Select(Convert));
		return data;
	}

	AccessData Convert(View view)
	{
		AccessData data = new AccessData
		{
			Guid = view.UniqueId,
			Name = view.Name
		};
		data.SetAccess(InferViewType(view.ViewType));
		return data;
	}

	bool HasDownloadable(View e)
	{
		var viewType = InferViewType(e.ViewType);

		// Only Drawing and Plan views count as downloadable. 3D views do not.
		return viewType == AccessLevel.Drawing || viewType == AccessLevel.Plan;
	}
}
