/*
 * Exposes a Revit document's views, sheets, levels, rooms, base points and view sheet sets through
 * IDataProvider by turning Revit elements into the plugin's model objects. The exportable views
 * and sheets, and the view sheet sets, are each collected once on first use and cached under their
 * own lock. Many public methods then read from those caches. Several calls into the Revit API,
 * such as listing 3D views, reading parameters and exporting images, run inside
 * UiDispatcher.Invoke. Base point parameters are read by getProjectPoint, which yields XML
 * location elements for GetProjects and an offset that GetLevels adds to elevations, and are read
 * again by GetBasePointInfos.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

public sealed class RevitProjectSource : IDataProvider
{
    /// <summary>
    /// Set once by the constructor; every query and cache load reads from this document.
    /// </summary>
    private readonly Document _doc;

    /// <summary>
    /// Null until the first _getViews call fills it; after that it is shared by all readers and
    /// guarded by _viewsLock.
    /// </summary>
    private List<View> views;

    /// <summary>
    /// Null until the first _getViewSets call fills it; guarded by _viewSetsLock.
    /// </summary>
    private List<ViewSheetSet> viewSets;

    /// <summary>
    /// Views and view sets have separate locks, so loading one cache does not block loading the
    /// other.
    /// </summary>
    private readonly object _viewsLock = new();

    private readonly object _viewSetsLock = new();

    public RevitProjectSource(Document doc)
    {
        this._doc = doc;
    }

    /// <summary>
    /// Loads the exportable views and sheets under the lock, so concurrent first callers load them
    /// only once. Every later caller gets the same list instance, so a change made to it is seen by
    /// all of them.
    /// </summary>
    private List<View> _getViews()
    {
        lock (_viewsLock)
        {
            if (views is null)
            {
                Logger.LogDebug("CustomVS Views", null);
                views = RevitHelpers.GetExportableViewsAndSheets(_doc, true, true).ToList();
            }

            return views;
        }
    }

    /// <summary>
    /// Works the same way as _getViews, but for view sheet sets.
    /// </summary>
    private List<ViewSheetSet> _getViewSets()
    {
        lock (_viewSetsLock)
        {
            if (viewSets == null)
            {
                Logger.LogDebug("CustomVS ViewSets", null);
                viewSets = RevitHelpers.GetViewSheetSets(_doc).ToList();
            }

            return viewSets;
        }
    }

    /// <summary>
    /// Builds one entry for each non-template 3D view, with its numeric element id as the title and
    /// its UniqueId as the Guid. The entry is flagged when it is the active view. The list is
    /// filled inside the dispatched delegate.
    /// </summary>
    public List<PluginStatusData> GetThreeDViewInfos()
    {
        List<PluginStatusData> result = new List<PluginStatusData>();
        UiDispatcher.Invoke(delegate
        {
            View rootView = RevitHelpers.GetActiveView(_doc);
            foreach (View3D view in RevitHelpers.GetNonTemplateViews3D(_doc))
            {
                PluginStatusData _this = new PluginStatusData
                {
                    Name = view.Name
                };
                _this.SetTitle(ElementIdExtensions.ToLong(view.Id).ToString());
                _this.Guid = view.UniqueId;
                // When there is no active view, rootView is null and no entry is flagged.
                _this.SetFlagged(rootView != null && view.UniqueId == rootView.UniqueId);

                result.Add(_this);
            }
        }, null);

        return result;
    }

    /// <summary>
    /// Returns the union of the project information parameter names and the view parameter names,
    /// without duplicates and sorted with the default string comparer. Example: project names
    /// {"Client"} and view names {"Client","Scale"} give ["Client","Scale"].
    /// </summary>
    public List<string> GetParameterNames()
    {
        List<string> list = new List<string>();
        UiDispatcher.Invoke(delegate
        {
            ParameterMapIterator projInfo = _doc.ProjectInformation.ParametersMap.ForwardIterator();
            while (projInfo.MoveNext())
            {
                list.Add(projInfo.Key);
            }

            IEnumerable<string> source = ParameterSource.GetParameterKeyNames(_getViews(), false, false);
            // Distinct removes names that exist on both the project information and the views.
            list = list.Concat(source).Distinct().ToList();
            list.Sort();
        }, null);
        return list;
    }

    /// <summary>
    /// The Where filter already skips views whose UniqueId differs or that lack the parameter. So
    /// the empty string is returned when no view matches, and also when reading the value throws.
    /// </summary>
    public string GetViewParameterValue(string guid, string parameterName)
    {
        foreach (View view in _getViews().Where((View v) => v.UniqueId == guid && v.ParametersMap.Contains(parameterName)))
        {
            try
            {
                return RevitHelpers.GetParameterDisplayValue(view.ParametersMap[parameterName], _doc);
            }
            catch (Exception ex)
            {
                Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372482683), parameterName, view.Name, view.GetType()), ex);
                // A failed read is logged and stops the search, so the method falls through to the
                // empty string.
                break;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Maps the UniqueId of each cached view that has the parameter to its display value, then adds
    /// the project information element's value if it has the parameter too. Dictionary.Add throws
    /// ArgumentException if a key repeats.
    /// </summary>
    public Dictionary<string, string> GetParameterValues(string parameterName)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        UiDispatcher.Invoke(delegate
        {
            foreach (View view in _getViews())
            {
                if (!view.ParametersMap.Contains(parameterName))
                {
                    continue;
                }

                string value = RevitHelpers.GetParameterDisplayValue(view.ParametersMap[parameterName], _doc);
                values.Add(view.UniqueId, value);
            }

            if (_doc.ProjectInformation.ParametersMap.Contains(parameterName))
            {
                string projectValue = RevitHelpers.GetParameterDisplayValue(_doc.ProjectInformation.ParametersMap[parameterName], _doc);
                values.Add(_doc.ProjectInformation.UniqueId, projectValue);
            }
        }, null);
        return values;
    }

    /// <summary>
    /// Produces one ProjectDetails for every cached view or sheet. Title carries the project
    /// information UniqueId, which ties each record to the project. Only sheets get a sheet number
    /// as Description and a list of viewport entries; other views keep null for both.
    /// </summary>
    public List<ProjectDetails> GetSheets()
    {
        List<ProjectDetails> list = new List<ProjectDetails>();
        foreach (View item in _getViews())
        {
            string sheetNumber = null;
            List<BoxPropertyInfo> viewPorts = null;
            if (item is ViewSheet viewSheet)
            {
                sheetNumber = viewSheet.SheetNumber;
                viewPorts = new List<BoxPropertyInfo>();
                using IEnumerator<RevitViewExporter.ViewportHelper.ViewportInfo2> enumerator2 = RevitViewExporter.ViewportHelper.GetViewportInfos(viewSheet, false).GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    RevitViewExporter.ViewportHelper.ViewportInfo2 current2 = enumerator2.Current;
                    // Only plan-like viewports become entries; all other viewports on the sheet
                    // are dropped.
                    if (current2.IsPlanLike)
                    {
                        BoxPropertyInfo viewPort = new BoxPropertyInfo
                        {
                            Name = current2.View.Name,
                            View_ExportId = current2.View.UniqueId,
                            Level_ExportId = current2.View.GenLevel?.UniqueId
                        };
                        // The viewport's element id is stored as a string through SetRevitViewId,
                        // and the Guid is the viewport's own UniqueId.
                        viewPort.SetRevitViewId(current2.ElementId.ToString());
                        viewPort.Guid = current2.Viewport.UniqueId;
                        viewPorts.Add(viewPort);
                    }
                }
            }

            ProjectDetails RPC_Data = new ProjectDetails
            {
                Guid = item.UniqueId
            };
            RPC_Data.SetSource(ElementIdExtensions.ToLong(item.Id).ToString());
            RPC_Data.Name = item.Name;
            RPC_Data.Title = _doc.ProjectInformation.UniqueId;
            RPC_Data.Description = sheetNumber;
            RPC_Data.SetEntries(viewPorts);
            list.Add(RPC_Data);
        }
        return list;
    }

    /// <summary>
    /// Always returns a new empty list; GetProjects passes it as the room data.
    /// </summary>
    public List<RoomExportData> GetEmptyItems()
    {
        return new List<RoomExportData>();
    }

    /// <summary>
    /// Groups the cached views by their generating level, giving one LevelInfo2 per level with the
    /// UniqueIds of its views and no duplicates. Views without a level are skipped. Each elevation
    /// is ProjectElevation converted from feet to meters and then shifted by the offset's Y.
    /// Example: a 10 ft level is 3.048 m, and with an offset Y of 2.0 it becomes 5.048.
    /// </summary>
    public List<LevelInfo2> GetLevels()
    {
        List<LevelInfo2> levels = new List<LevelInfo2>();
        foreach (View view in _getViews())
        {
            if (view.GenLevel == null)
            {
                continue;
            }

            // If the level is already listed, the view is only appended to that level's ViewGuids,
            // and only when it is not already there.
            if (levels.Exists((LevelInfo2 l) => l.Guid == view.GenLevel.UniqueId))
            {
                LevelInfo2 existing = levels.Find((LevelInfo2 l) => l.Guid == view.GenLevel.UniqueId);
                if (existing.ViewGuids.Exists((string g) => g == view.UniqueId))
                {
                    continue;
                }

                existing.ViewGuids.Add(view.UniqueId);
                continue;
            }

            long levelId = view.GenLevel.Id.IntegerValue;
            LevelInfo2 level = new LevelInfo2
            {
                Guid = view.GenLevel.UniqueId,
                Name = view.GenLevel.Name,
                ViewGuids = new List<string> { view.UniqueId }
            };
            level.SetElevation(UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation));
            level.SetLevelId(levelId);
            levels.Add(level);
        }

        // Both rotations in getProjectPoint are about the Y axis, so point.Y is the base point's
        // elevation minus its bounding box center height, in meters. Example: elevation 3 m and
        // center height 1 m give an offset of 2 m.
        getProjectPoint(_doc, out Vector32 point, out double angle);
        // An offset of exactly zero would change nothing, so the adjustment loop is skipped.
        if (point.Y == 0.0)
        {
            return levels;
        }

        foreach (LevelInfo2 level in levels)
        {
            level.SetElevation(level.GetElevation() + point.Y);
        }

        return levels;
    }

    /// <summary>
    /// Creates one ProjectLocation element for each BasePoint. It carries the XYZ (east-west,
    /// north-south, elevation in meters), the Angle in radians, IsShared and, when a bounding box
    /// exists, BoundingBoxCenter. The out values come from the non-shared base points that have a
    /// bounding box; if several qualify, the last one wins. If none qualifies, point stays zero.
    /// </summary>
    private static List<XElement> getProjectPoint(Document doc, out Vector32 point, out double n)
    {
        point = Vector32.Zero();
        n = 0.0;
        FilteredElementCollector collector = new FilteredElementCollector(doc);
        List<XElement> elements = new List<XElement>();
        foreach (BasePoint projectPosition in collector.WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(BasePoint))).OfType<BasePoint>())
        {
            BasePoint basePoint = projectPosition;
            bool isShared = basePoint.IsShared;
            bool flag = false;
            double num = 0.0;
            double num2 = 0.0;
            double angle = 0.0;
            double num3 = 0.0;
            string text = string.Empty;
            foreach (Parameter item in basePoint.Parameters)
            {
                // Only built-in parameters are matched below, so parameters with other definitions
                // are ignored.
                if (!(item.Definition is InternalDefinition definition))
                {
                    continue;
                }

                switch (definition.BuiltInParameter)
                {
                    case BuiltInParameter.BASEPOINT_ELEVATION_PARAM:
                        num2 = item.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_EASTWEST_PARAM:
                        num = item.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM:
                        num3 = item.AsDouble();
                        break;
                    // flag records that the angle parameter exists, whatever its value; it later
                    // decides whether n takes the negated angle.
                    case BuiltInParameter.BASEPOINT_ANGLETON_PARAM:
                        {
                            angle = item.AsDouble();
                            text = item.AsString();
                            flag = true;
                            break;
                        }
                }
            }

            // The text form of the angle is used only when the numeric value is zero and the text
            // is not empty. The number before the trailing "d" is parsed with commas turned into
            // dots and invariant culture, then converted from degrees to radians. Example: "90d"
            // gives 90, which becomes about 1.5708.
            if (text != null && text != string.Empty && angle == 0.0)
            {
                if (text.EndsWith("d"))
                {
                    // TryParse sets angle to 0 when it fails, so after the message the angle
                    // converts to 0.
                    if (!double.TryParse(text.Substring(0, text.Length - 1).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out angle))
                    {
                        MessageBox.Show("Angle parameter in Survey point is not a valid number");
                    }
                    angle = angle * Math.PI / 180.0;
                }
                else
                {
                    // Text without a trailing "d" shows this message and leaves the angle at 0.
                    MessageBox.Show("Revit Exporter: Unexpected format in Survey point angle, expected a string like this: 323,345,.22d , where the last d is there (obselete) to indicate degrees where 57 is 180 degrees");
                }
            }

            if (basePoint.Location is LocationPoint locationPoint)
            {
                UnitConverter.XyzFeetToMeters(locationPoint.Point);
            }

            BoundingBoxXYZ boundingBoxXYZ = basePoint.get_BoundingBox(null);
            XElement xElement = new XElement("ProjectLocation");
            // Survey coordinates in meters, in Revit X/Y/Z order: east-west, north-south,
            // elevation.
            XYZ item2 = UnitConverter.FeetToMeters(new XYZ(num, num3, num2));
            XYZ xyz = new XYZ(0.0, 0.0, 0.0);
            xElement.SetAttributeValue("XYZ", UnitConverter.AsCoordinateString(item2));
            // Written with up to ten decimals in invariant culture, so the XML does not depend on
            // the user's locale.
            xElement.SetAttributeValue("Angle", angle.ToString("0.##########", CultureInfo.InvariantCulture));
            if (boundingBoxXYZ != null)
            {
                XYZ xYZ2 = (boundingBoxXYZ.Min + boundingBoxXYZ.Max) / 2.0;
                // The bounding box center is reordered as (Y, Z, X) so that it uses the same Y-up
                // axis order as the Vector32 and Matrix4 math below.
                xyz = UnitConverter.FeetToMeters(new XYZ(xYZ2.Y, xYZ2.Z, xYZ2.X));
                xElement.SetAttributeValue("BoundingBoxCenter", UnitConverter.AsCoordinateString(xyz));
            }
            xElement.SetAttributeValue("IsShared", isShared.ToString());
            elements.Add(xElement);
            // Only a non-shared base point that has a bounding box sets the out values.
            if (!isShared && boundingBoxXYZ != null)
            {
                if (flag)
                {
                    n = 0.0 - angle;
                }
                // The coordinates are reordered to (north-south, elevation, east-west) to match
                // the Y-up center. The center, rotated by n, is subtracted, and the result is then
                // rotated a further quarter turn about Y.
                point = PointConverter.ToPoint3D(new XYZ(item2.Y, item2.Z, item2.X));
                point = point - Matrix4.RotationY(n).TransformPoint(PointConverter.ToPoint3D(xyz));
                point = Matrix4.RotationY(1.5707963267948966).TransformPoint(point);
            }
        }
        // The quarter turn is added after the loop, so n is π/2 even when no base point qualified.
        n += Math.PI / 2f;
        return elements;
    }

    /// <summary>
    /// Builds the single project record: project information UniqueId and export id, name and path
    /// from the file path, empty room data, the 3D views, the rooms and the ProjectLocation XML.
    /// The survey point is set to zero.
    /// </summary>
    public List<CadModel2> GetProjects()
    {
        Vector32 point;
        double num;
        List<XElement> elements = getProjectPoint(_doc, out point, out num);
        List<CadModel2> list = new List<CadModel2>();
        CadModel2 pluginWeb_ProjectInfo = new CadModel2
        {
            Guid = _doc.ProjectInformation.UniqueId
        };
        pluginWeb_ProjectInfo.SetExportId(ExportUtils.GetExportId(_doc, _doc.ProjectInformation.Id));
        pluginWeb_ProjectInfo.Name = fileNameNoExtension(_doc);
        pluginWeb_ProjectInfo.Path = pathNameNoExtension(_doc);
        pluginWeb_ProjectInfo.SetRoomData(GetEmptyItems());
        pluginWeb_ProjectInfo.SetViewPoints(GetThreeDViewInfos());
        pluginWeb_ProjectInfo.SetRooms(Get_Rooms());
        pluginWeb_ProjectInfo.Project_Coordinates = elements;
        pluginWeb_ProjectInfo.SetSurveyPoint(Vector32.Zero());
        list.Add(pluginWeb_ProjectInfo);
        return list;
    }

    /// <summary>
    /// Strips a "_" plus current user name suffix and then a ".0001" suffix from the extensionless
    /// file name. Example: user "ab" and "Model_ab.rvt" give "Model". Because of that order,
    /// "Model_ab.0001.rvt" gives "Model_ab".
    /// </summary>
    private static string fileNameNoExtension(Document doc)
    {
        string path = doc.PathName;
        string text = Path.GetFileNameWithoutExtension(path);
        // Replace removes every occurrence of the text, not only the trailing one.
        if (text.EndsWith("_" + doc.Application.Username))
        {
            text = text.Replace("_" + doc.Application.Username, string.Empty);
        }

        if (text.EndsWith(".0001"))
        {
            text = text.Replace(".0001", string.Empty);
        }
        return text;
    }

    /// <summary>
    /// Applies the same stripping as fileNameNoExtension, then appends the original extension.
    /// Example: "Model_ab.rvt" gives "Model.rvt".
    /// </summary>
    private static string pathNameNoExtension(Document doc)
    {
        string path = doc.PathName;
        string text = Path.GetFileNameWithoutExtension(path);
        if (text.EndsWith("_" + doc.Application.Username))
        {
            text = text.Replace("_" + doc.Application.Username, string.Empty);
        }

        if (text.EndsWith(".0001"))
        {
            text = text.Replace(".0001", string.Empty);
        }
        return text + Path.GetExtension(path);
    }

    /// <summary>
    /// Creates one PluginInfo per non-type element in the Rooms category. The title is the room's
    /// level UniqueId, or null when it has no level, and the summary is its created phase id.
    /// </summary>
    private List<PluginInfo> Get_Rooms()
    {
        List<PluginInfo> list = new List<PluginInfo>();
        FilteredElementCollector obj = new FilteredElementCollector(_doc);
        obj.OfCategory(BuiltInCategory.OST_Rooms);
        using IEnumerator<Element> enumerator = obj.WhereElementIsNotElementType().GetEnumerator();
        while (enumerator.MoveNext())
        {
            Room room = (Room)enumerator.Current;

            PluginInfo info = new PluginInfo
            {
                Guid = room.UniqueId,
                Name = room.Name
            };
            info.SetTitle(room.Level?.UniqueId);
            info.SetSummary(room.CreatedPhaseId.ToString());
            list.Add(info);
        }
        return list;
    }

    /// <summary>
    /// Returns null when no cached view has this UniqueId; otherwise returns the view rendered as
    /// PNG bytes.
    /// </summary>
    public byte[] GetViewImage(string guid)
    {
        View view = _getViews().FirstOrDefault((View v) => v.UniqueId == guid);
        if (view == null)
        {
            return null;
        }

        return SaveViewPortAsPng(view);
    }

    /// <summary>
    /// Returns the ViewType name, or null when no cached view matches.
    /// </summary>
    public string GetViewType(string guid)
    {
        Logger.LogTrace("GetViewType: " + guid, null);
        View obj = _getViews().FirstOrDefault((View v) => v.UniqueId == guid);
        Logger.LogTrace("GetViewType() =  " + obj?.Title, null);
        return obj?.ViewType.ToString();
    }

    /// <summary>
    /// Exports one view as a PNG, 512 pixels wide and fitted horizontally, into a session temp
    /// path, then reads and deletes it. Revit adds a per-view suffix to the name it writes. So for
    /// a temp path dir/a.png and suffix S from GetFileName, the file read is dir/aS.png.
    /// </summary>
    private byte[] SaveViewPortAsPng(View view)
    {
        if (view == null)
        {
            return null;
        }

        string outPath = SessionFolders.CreateTempFile(ResourceStringLoader.LookupString(1372466187));
        if (string.IsNullOrWhiteSpace(outPath))
        {
            // Without a usable temp path there is nowhere to export, so ExportException2 is
            // thrown.
            throw new ExportException2("Failed to retrieve export path for view: " + view.Title);
        }

        ImageExportOptions opt = new ImageExportOptions
        {
            PixelSize = 512,
            FilePath = outPath,
            ZoomType = ZoomFitType.FitToPage,
            FitDirection = FitDirectionType.Horizontal,
            HLRandWFViewsFileType = ImageFileType.PNG,
            ShadowViewsFileType = ImageFileType.PNG,
            ImageResolution = ImageResolution.DPI_600,
            ExportRange = ExportRange.SetOfViews
        };
        // ExportRange.SetOfViews exports only the views listed here, which is just this one view.
        opt.SetViewsAndSheets(new List<ElementId> { view.Id });
        string fileData = ImageExportOptions.GetFileName(_doc, view.Id);
        UiDispatcher.Invoke(delegate
        {
            // Only the export itself runs through the dispatcher; building the path and reading
            // the file happen on the calling thread.
            _doc.ExportImage(opt);
        }, null);
        string directoryName = Path.GetDirectoryName(outPath);
        if (string.IsNullOrWhiteSpace(directoryName))
        {
            throw new ExportException2("Failed to export image for view: " + outPath);
        }

        string text = Path.Combine(directoryName, Path.GetFileNameWithoutExtension(outPath) + fileData + Path.GetExtension(outPath));
        try
        {
            return File.ReadAllBytes(text);
        }
        catch (Exception ex)
        {
            throw new ExportException2("Failed to read image at: " + text, ex);
        }
        finally
        {
            // Runs whether the read succeeded or threw. File.Delete does not throw when the file
            // does not exist.
            File.Delete(text);
        }
    }

    /// <summary>
    /// Returns the sheet records for the given guids in request order, logging and skipping any
    /// guid that is not found. When GetSheets yields nothing, a warning is logged for each guid and
    /// the result is empty. GetSheets rebuilds the records on every call.
    /// </summary>
    public List<ProjectDetails> GetSelectedSheets(List<string> guids)
    {
        List<ProjectDetails> list = new List<ProjectDetails>();
        List<ProjectDetails> collection = GetSheets();
        foreach (string i in guids)
        {
            if (collection != null && collection.ToList().Count > 0)
            {
                ProjectDetails view = collection.ToList().Find((ProjectDetails e) => e.Guid == i);
                if (view != null)
                {
                    list.Add(view);
                }
                else
                {
                    Logger.LogWarning("SheetsInSet Not Found By Guid : " + i + ". Skipped!", null);
                }
            }
            else
            {
                Logger.LogWarning(ResourceStringLoader.LookupString(1372483255), null);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns true only for this particular entity id, when the selected entry is a non-template
    /// 3D view whose detail level is not Fine. Every other case returns false.
    /// </summary>
    public bool IsFileViewable(EntityId entityId, PluginWeb_File p_Data)
    {
        if ((long)entityId == -997L)
        {
            string guid = CadFilePropertyProvider.GetSelectedEntryId(p_Data);
            View3D view = RevitHelpers.GetNonTemplateViews3D(_doc)?.Find((View3D v) => v.UniqueId == guid);
            if (view != null)
            {
                return view.DetailLevel != ViewDetailLevel.Fine;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// The file name with its extension, after the user-name and ".0001" suffixes are stripped.
    /// </summary>
    public string GetFileName()
    {
        return pathNameNoExtension(_doc);
    }

    /// <summary>
    /// Creates one settings entry per BasePoint, using the same parameter reading as
    /// getProjectPoint. LowerBound holds the survey coordinates in meters. UpperBound holds the
    /// reordered bounding box center, or zero when there is no box. Enabled is set only for a
    /// non-shared point with a box. Tolerance is the negated angle when the angle parameter exists,
    /// otherwise 0.
    /// </summary>
    public List<PluginSettings3> GetBasePointInfos()
    {
        List<PluginSettings3> elements = new List<PluginSettings3>();
        FilteredElementCollector collector = new FilteredElementCollector(_doc);
        foreach (BasePoint point in collector.WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(BasePoint))).OfType<BasePoint>())
        {
            PluginSettings3 local = new PluginSettings3();
            bool isShared = point.IsShared;
            bool flag = false;
            double xvalue = 0.0;
            double zvalue = 0.0;
            double lowRevitCoordinatesSystem = 0.0;
            double yvalue = 0.0;
            string parametervalue = string.Empty;
            foreach (Parameter parameter in point.Parameters)
            {
                if (!(parameter.Definition is InternalDefinition internalParameter))
                {
                    continue;
                }

                switch (internalParameter.BuiltInParameter)
                {
                    case BuiltInParameter.BASEPOINT_ELEVATION_PARAM:
                        zvalue = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_EASTWEST_PARAM:
                        xvalue = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM:
                        yvalue = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_ANGLETON_PARAM:
                        lowRevitCoordinatesSystem = parameter.AsDouble();
                        parametervalue = parameter.AsString();
                        flag = true;
                        break;
                }
            }

            // Same fallback as in getProjectPoint: "90d" becomes about 1.5708 radians, and a
            // failed parse leaves 0.
            if (parametervalue != null && parametervalue != string.Empty && lowRevitCoordinatesSystem == 0.0)
            {
                if (parametervalue.EndsWith("d"))
                {
                    if (!double.TryParse(parametervalue.Substring(0, parametervalue.Length - 1).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out lowRevitCoordinatesSystem))
                    {
                        MessageBox.Show("Angle parameter in Survey point is not a valid number");
                    }
                    lowRevitCoordinatesSystem = ((lowRevitCoordinatesSystem * 3.141592653589793) / 180.0);
                }
                else
                {
                    MessageBox.Show("Revit Exporter: Unexpected format in Survey point angle, expected a string like this: 323,345,.22d , where the last d is there (obselete) to indicate degrees where 57 is 180 degrees");
                }
            }

            if (point.Location is LocationPoint location)
            {
                UnitConverter.XyzFeetToMeters(location.Point);
            }

            BoundingBoxXYZ boundingBoxXYZ = point.get_BoundingBox(null);
            XYZ xYZ3 = UnitConverter.FeetToMeters(new XYZ(xvalue, yvalue, zvalue));
            XYZ local_centerXYZ = new XYZ(0.0, 0.0, 0.0);
            if (boundingBoxXYZ != null)
            {
                XYZ xYZ4 = (boundingBoxXYZ.Min + boundingBoxXYZ.Max) / 2.0;
                local_centerXYZ = UnitConverter.FeetToMeters(new XYZ(xYZ4.Y, xYZ4.Z, xYZ4.X));
            }
            // Shared points are labelled "ProjectBase Point" and the rest "SurveyPoint Point".
            local.Name = (point.IsShared ? "ProjectBase Point" : "SurveyPoint Point");
            local.Guid = point.UniqueId;
            local.SetLowerBound(new Vector32(xYZ3.X, xYZ3.Y, xYZ3.Z));
            local.SetUpperBound(new Vector32(local_centerXYZ.X, local_centerXYZ.Y, local_centerXYZ.Z));
            local.SetEnabled(!isShared && boundingBoxXYZ != null);
            local.SetTolerance(flag ? (0.0 - lowRevitCoordinatesSystem) : 0.0);
            elements.Add(local);
        }
        return elements;
    }

    /// <summary>
    /// Returns null rather than an empty list when there are no sets, so callers must check for
    /// null.
    /// </summary>
    public List<FilterableData> GetViewSets()
    {
        if (_getViewSets().Count == 0)
        {
            return null;
        }

        return _getViewSets().Select(ToFilterableData).ToList();
    }

    /// <summary>
    /// Only floor plans, elevations, drafting views and sections count as 2D. Any other type not
    /// listed, for example ViewType.CeilingPlan, maps to Other.
    /// </summary>
    private ViewCategory GetViewCategory(ViewType viewType)
    {
        switch (viewType)
        {
            case ViewType.FloorPlan:
            case ViewType.Elevation:
            case ViewType.DraftingView:
            case ViewType.Section:
                return ViewCategory.View2D;
            case ViewType.DrawingSheet:
                return ViewCategory.Sheet;
            case ViewType.ThreeD:
                return ViewCategory.View3D;
            default:
                return ViewCategory.Other;
        }
    }

    /// <summary>
    /// True when any set has at least one non-null view that is a sheet or a 2D view. Null sets and
    /// sets with null Views are skipped.
    /// </summary>
    public bool HasViewSets()
    {
        List<ViewSheetSet> sets = _getViewSets();
        if (sets == null)
        {
            return false;
        }

        return sets.Where((ViewSheetSet s) => s?.Views != null)
            .Any((ViewSheetSet s) => s.Views.Cast<View>().Where((View v) => v != null).Any(IsSheetOrPlanView));
    }

    /// <summary>
    /// Always returns a new empty dictionary.
    /// </summary>
    public Dictionary<Plugin_AbstractData, string> GetAbstractDataMap()
    {
        return new Dictionary<Plugin_AbstractData, string>();
    }

    /// <summary>
    /// Converts a set into a FilterableData that keeps its UniqueId and name and lists each of its
    /// views as ModeData.
    /// </summary>
    private FilterableData ToFilterableData(ViewSheetSet viewSet)
    {
        FilterableData data = new FilterableData();
        data.Guid = viewSet.UniqueId;
        data.Name = viewSet.Name;
        data.SetItems(viewSet.Views.Cast<View>().Select(ToModeData));
        return data;
    }

    /// <summary>
    /// The mode is the view's category from GetViewCategory.
    /// </summary>
    private ModeData ToModeData(View view)
    {
        ModeData data = new ModeData();
        data.Guid = view.UniqueId;
        data.Name = view.Name;
        data.SetMode(GetViewCategory(view.ViewType));
        return data;
    }

    /// <summary>
    /// Used by HasViewSets to decide whether a set contains anything other than 3D views or views
    /// in the Other category.
    /// </summary>
    private bool IsSheetOrPlanView(View view)
    {
        ViewCategory category = GetViewCategory(view.ViewType);
        return category == ViewCategory.Sheet || category == ViewCategory.View2D;
    }
}
