/*
 * Serves upload data from one Revit document: views, 3D views, levels, rooms, parameter values, a
 * project record and PNG snapshots of views. Many queries draw on a view list that GetViews builds
 * once under a lock and then keeps for the instance's lifetime, so views added later are not seen.
 * Several reads fill a captured result inside ActionRunner.Run delegates. GetRevisions ties the
 * pieces together into one CadFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public sealed class ProjectExporter : IUploadDataProvider
{
	public ProjectExporter(Document document)
	{
		this.doc = document;
	}

	/// <summary>
	/// Builds the view list on the first call only; the lock makes concurrent first calls share one
	/// collection, and the cached list is never refreshed.
	/// </summary>
	private List<View> GetViews()
	{
		object obj = this.views_lock;
		lock (obj)
		{
			if (this.views == null)
			{
				FileLogger.Info(StringResolver.Resolve(539546603), null);
				this.views = RevitElementHelpers.GetAllDrawings(this.doc, true, true).ToList<View>();
			}
		}
		return this.views;
	}

	/// <summary>
	/// Lists non-template 3D views; only the view whose UniqueId matches the active view is marked
	/// enabled, and FolderPath carries the element id as a decimal string.
	/// </summary>
	public List<ExportOptionsData> GetSheets()
	{
		List<ExportOptionsData> result = new List<ExportOptionsData>();
		ActionRunner.Run(delegate
		{
			View activeView = RevitElementHelpers.GetActiveView(this.doc);
			foreach (View3D view3D in RevitElementHelpers.GetNonTemplate3DViews(this.doc))
			{
				ExportOptionsData item = new ExportOptionsData();
				item.Name = view3D.Name;
				item.SetFolderPath(ElementIdExtensions.ToLong(view3D.Id).ToString());
				item.Guid = view3D.UniqueId;
				item.SetEnabled(activeView != null && view3D.UniqueId == activeView.UniqueId);
				result.Add(item);
			}
		}, null);
		return result;
	}

	/// <summary>
	/// Names come from project information first, then from the cached views; Distinct drops
	/// duplicates and Sort uses the default culture-aware string comparison.
	/// </summary>
	public List<string> GetParameterNames()
	{
		List<string> list = new List<string>();
		ActionRunner.Run(delegate
		{
			ParameterMapIterator parameterMapIterator = this.doc.ProjectInformation.ParametersMap.ForwardIterator();
			while (parameterMapIterator.MoveNext())
			{
				list.Add(parameterMapIterator.Key);
			}
			// Reassigning the captured list inside the delegate is what makes the returned
			// variable hold the merged, sorted result.
			list = list.Concat(ParameterNameCollector.CollectParameterNames(this.GetViews(), false, false)).Distinct<string>().ToList<string>();
			list.Sort();
		}, null);
		return list;
	}

	public List<XElement> GetProjectXml(out Vector3 offset, out double rotation)
	{
		return CyneLinExport.CollectBasePointElements(this.doc, out offset, out rotation);
	}

	/// <summary>
	/// Returns the display value from the first cached view with this UniqueId that has the
	/// parameter; an empty string comes back when none matches or when reading the value throws,
	/// which is logged.
	/// </summary>
	public string BuildKey(string guid, string paramName)
	{
		foreach (View item in this.GetViews().Where((View x) => x.UniqueId == guid && x.ParametersMap.Contains(paramName)))
		{
			Element element = item;
			string result;
			try
			{
				result = RevitElementHelpers.GetParameterDisplayValue(element.ParametersMap[paramName], this.doc);
			}
			catch (Exception ex)
			{
				FileLogger.Error(string.Format(StringResolver.Resolve(539546416), paramName, element.Name, element.GetType()), ex);
				break;
			}
			return result;
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps each cached view's UniqueId to its display value, skipping views without the parameter;
	/// Dictionary.Add would throw if one UniqueId appeared twice.
	/// </summary>
	public Dictionary<string, string> GetProperties(string paramName)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		ActionRunner.Run(delegate
		{
			List<View> views = this.GetViews();
			foreach (View item in views)
			{
				Element element = item;
				if (element.ParametersMap.Contains(paramName))
				{
					string value = RevitElementHelpers.GetParameterDisplayValue(element.ParametersMap[paramName], this.doc);
					result.Add(element.UniqueId, value);
				}
			}
		}, null);
		return result;
	}

	/// <summary>
	/// Makes one DrawingFile per cached view; only sheets get a sheet number and a viewport list of
	/// primary viewports, so other views carry null for both.
	/// </summary>
	public List<DrawingFile> GetMappedFiles()
	{
		List<DrawingFile> result = new List<DrawingFile>();
		foreach (View view in this.GetViews())
		{
			string sheetNumber = null;
			List<PluginData> viewports = null;
			ViewSheet viewSheet = view as ViewSheet;
			if (viewSheet != null)
			{
				sheetNumber = viewSheet.SheetNumber;
				viewports = new List<PluginData>();
				foreach (ExportHelper.SheetExporter.ViewEntry viewEntry in ExportHelper.SheetExporter.GetViewportInfos(viewSheet, false))
				{
					if (viewEntry.IsPrimary)
					{
						PluginData pluginData = new PluginData
						{
							Name = viewEntry.View.Name
						};
						pluginData.Description = viewEntry.View.GenLevel?.UniqueId;
						pluginData.SetNote(viewEntry.ViewId.ToString());
						pluginData.Guid = viewEntry.Viewport.UniqueId;
						viewports.Add(pluginData);
					}
				}
			}
			DrawingFile drawingFile = new DrawingFile();
			drawingFile.Guid = view.UniqueId;
			drawingFile.SetTitle(ElementIdExtensions.ToLong(view.Id).ToString());
			drawingFile.Name = view.Name;
			drawingFile.Description = this.doc.ProjectInformation.UniqueId;
			drawingFile.Category = sheetNumber;
			drawingFile.SetEntries(viewports);
			result.Add(drawingFile);
		}
		return result;
	}

	/// <summary>
	/// Returns a fresh empty list on each call; GetRevisions uses it as the CadFile descriptors.
	/// </summary>
	public List<PluginStateData> GetRooms()
	{
		return new List<PluginStateData>();
	}

	/// <summary>
	/// Groups cached views by associated level: two plans on one level and a third on another give
	/// two entries, the first listing both plan UniqueIds in toa.
	/// </summary>
	public List<ComponentModel2> GetLevels()
	{
		List<ComponentModel2> list = new List<ComponentModel2>();
		foreach (View view in this.GetViews())
		{
			if (view.GenLevel == null)
			{
				continue;
			}
			if (list.Exists((ComponentModel2 x) => x.Guid == view.GenLevel.UniqueId))
			{
				ComponentModel2 existing = list.Find((ComponentModel2 x) => x.Guid == view.GenLevel.UniqueId);
				if (!existing.toa.Exists((string x) => x == view.UniqueId))
				{
					existing.toa.Add(view.UniqueId);
				}
			}
			else
			{
				long levelId = view.GenLevel.Id.IntegerValue;
				ComponentModel2 level = new ComponentModel2();
				level.Guid = view.GenLevel.UniqueId;
				level.Name = view.GenLevel.Name;
				level.toa = new List<string>
				{
					view.UniqueId
				};
				// ProjectElevation is in feet and is stored in metres, so 10 ft becomes 3.048.
				level.SetElevation(GeometryConversion.ConvertFeetToMetres(view.GenLevel.ProjectElevation));
				level.tob = null;
				level.SetLevelId(levelId);
				list.Add(level);
			}
		}
		// Only the offset from the base-point data is used here; its Y is added as-is to every
		// level elevation.
		Vector3 offset;
		double rotation;
		this.GetProjectXml(out offset, out rotation);
		// Exact zero skips the second pass; adding zero would leave every elevation unchanged
		// anyway.
		if (offset.Y == 0.0)
		{
			return list;
		}
		foreach (ComponentModel2 component in list)
		{
			// Assumes GetElevation returns the value set by SetElevation, so each level is shifted once by offset.Y.
			component.SetElevation(component.GetElevation() + offset.Y);
		}
		return list;
	}

	public List<CadFile> GetRevisions()
	{
		Vector3 originCoordinate;
		double num;
		List<XElement> projectXml = this.GetProjectXml(out originCoordinate, out num);
		Vector3 projectOffset = this.GetProjectOffset();
		List<CadFile> result = new List<CadFile>();
		CadFile cadFile = new CadFile();
		cadFile.Guid = this.doc.ProjectInformation.UniqueId;
		cadFile.SetIdentifier(ExportUtils.GetExportId(this.doc, this.doc.ProjectInformation.Id));
		cadFile.Name = CyneLinExport.GetDocumentBaseName(this.doc);
		cadFile.tew = CyneLinExport.GetDocumentFileName(this.doc);
		cadFile.SetDescriptors(this.GetRooms());
		cadFile.SetEntries(this.GetSheets());
		cadFile.SetTags(this.GetRoomList());
		cadFile.tex = projectXml;
		// The negated project centre, the origin from the base-point data and the rotation go to
		// diz, div and dix in that order.
		cadFile.diz(projectOffset);
		cadFile.div(originCoordinate);
		cadFile.dix(num);
		result.Add(cadFile);
		return result;
	}

	/// <summary>
	/// Negating the centre gives the shift that moves it to the origin: a centre at (10, 5, 0)
	/// yields (-10, -5, 0).
	/// </summary>
	public Vector3 GetProjectOffset()
	{
		return -CyneLinExport.ComputeProjectCenter(this.doc);
	}

	/// <summary>
	/// Collects every room instance; Title holds the room's level UniqueId, or null when the room
	/// has no level, and Description the created phase id as text.
	/// </summary>
	private List<PluginOptions> GetRoomList()
	{
		List<PluginOptions> list = new List<PluginOptions>();
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(this.doc);
		filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms);
		foreach (Element element in filteredElementCollector.WhereElementIsNotElementType())
		{
			Room room = (Room)element;
			List<PluginOptions> list2 = list;
			PluginOptions result = new PluginOptions
			{
				Guid = room.UniqueId,
				Name = room.Name
			};
			Level level = room.Level;
			result.SetTitle((level != null) ? level.UniqueId : null);
			result.SetDescription(room.CreatedPhaseId.ToString());
			list2.Add(result);
		}
		return list;
	}

	/// <summary>
	/// Yields null when no cached view has this UniqueId, since getViewImage returns null for a
	/// null view.
	/// </summary>
	public byte[] ReadBytes(string guid)
	{
		return this.getViewImage((from x in this.GetViews()
		where x.UniqueId == guid
		select x).FirstOrDefault<View>());
	}

	/// <summary>
	/// Logs the lookup and the found view's title, then returns the ViewType enum name, or null for
	/// an unknown UniqueId.
	/// </summary>
	public string GetViewTypeFromGuid(string guid)
	{
		Logger.LogTrace(StringResolver.Resolve(539546370) + guid, null);
		View arg = this.GetViews().FirstOrDefault((View x) => x.UniqueId == guid);
		Logger.LogTrace(StringResolver.Resolve(539546468) + ((arg != null) ? arg.Title : null), null);
		if (arg == null)
		{
			return null;
		}
		return arg.ViewType.ToString();
	}

	/// <summary>
	/// Exports one view as a 512-pixel PNG fitted horizontally to a temp location, reads the bytes
	/// back and deletes the file whether or not the read succeeded.
	/// </summary>
	private byte[] getViewImage(View view)
	{
		if (view == null)
		{
			return null;
		}
		string text = TempFiles.CreateUniqueId(StringResolver.Resolve(539529826));
		if (string.IsNullOrWhiteSpace(text))
		{
			throw new ExportException2(StringResolver.Resolve(539546450) + view.Title);
		}
		ImageExportOptions imageExportOptions = new ImageExportOptions
		{
			PixelSize = 512,
			FilePath = text,
			ZoomType = ZoomFitType.FitToPage,
			FitDirection = FitDirectionType.Horizontal,
			HLRandWFViewsFileType = ImageFileType.PNG,
			ShadowViewsFileType = ImageFileType.PNG,
			ImageResolution = ImageResolution.DPI_600,
			ExportRange = ExportRange.SetOfViews
		};
		imageExportOptions.SetViewsAndSheets(new List<ElementId>
		{
			view.Id
		});
		// The export appends this per-view name to the base path, so it is needed to rebuild the
		// written file's path below.
		string imageFileName = ImageExportOptions.GetFileName(this.doc, view.Id);
		ActionRunner.Run(delegate
		{
			this.doc.ExportImage(imageExportOptions);
		}, null);
		string directoryName = Path.GetDirectoryName(text);
		if (string.IsNullOrWhiteSpace(directoryName))
		{
			throw new ExportException2(StringResolver.Resolve(539546271) + text);
		}
		// With a temp path dir\x.png and a view name N, the file read is dir\xN.png.
		string text2 = Path.Combine(directoryName, Path.GetFileNameWithoutExtension(text) + imageFileName + Path.GetExtension(text));
		byte[] result;
		try
		{
			result = File.ReadAllBytes(text2);
		}
		catch (Exception ex)
		{
			throw new ExportException2(StringResolver.Resolve(539546346) + text2, ex);
		}
		finally
		{
			File.Delete(text2);
		}
		return result;
	}

	/// <summary>
	/// Returns mapped files in the order of the requested UniqueIds; unknown ones are logged and
	/// skipped, and an empty mapping logs one warning per requested id.
	/// </summary>
	public List<DrawingFile> GetSheetColumns(List<string> views)
	{
		List<DrawingFile> list = new List<DrawingFile>();
		List<DrawingFile> sheet = this.GetMappedFiles();
		foreach (string guid in views)
		{
			if (sheet != null && sheet.ToList<DrawingFile>().Count > 0)
			{
				DrawingFile drawingFile = sheet.ToList<DrawingFile>().Find((DrawingFile x) => x.Guid == guid);
				if (drawingFile != null)
				{
					list.Add(drawingFile);
				}
				else
				{
					FileLogger.Warn(StringResolver.Resolve(539546174) + guid + StringResolver.Resolve(539598418), null);
				}
			}
			else
			{
				FileLogger.Warn(StringResolver.Resolve(539546135), null);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns true only when fileType is -997 and a non-template 3D view matching the model's
	/// entry id exists with a detail level other than Fine; every other case returns false.
	/// </summary>
	public bool IsFineDetail3DView(EntityId fileType, PluginWeb_File model)
	{
		if ((long)fileType == -997L)
		{
			string modelUid = CadProgramProperty.GetEntryId(model);
			View3D view3D = RevitElementHelpers.GetNonTemplate3DViews(this.doc)?.Find((View3D obj) => obj.UniqueId == modelUid);
			if (view3D != null)
			{
				return view3D == null || view3D.DetailLevel != ViewDetailLevel.Fine;
			}
		}
		return false;
	}

	public string GetProjectId()
	{
		return CyneLinExport.GetDocumentFileName(this.doc);
	}

	private Document doc;

	/// <summary>
	/// Cache filled by GetViews; null until its first call.
	/// </summary>
	private List<View> views;

	private readonly object views_lock = new object();
}
