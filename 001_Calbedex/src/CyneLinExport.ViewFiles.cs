/*
 * Helpers for a partial export class that turns a Revit document's views, sheets, grids, levels
 * and rooms into files in an output directory, and that calls an XmlValueValidator to collect
 * remote CAD file entries, validate files and look up projects. View and sheet exporters first
 * reserve a file name through MakeUniqueFileName. That method numbers each view once through the
 * shared ViewIndices map and the ExportMode counter. The exporters then hand off to DwgExporter or
 * SheetViewportExporter and finally pass the placed views to AddViewsRecursively. Grid and level
 * data is written as XML with coordinates formatted in the invariant culture, and level
 * identifiers are salted hashes keyed by digOriginKey.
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
using System.Reflection;
using System.Text;
using System.Xml.Linq;

public sealed partial class CyneLinExport
{
    /// <summary>
    /// Builds one key/value pair for each item in itemChanges followed by pendingChanges whose
    /// state is New or Update; items in any other state are skipped. Each pair is keyed by the
    /// item's details path, and its value is formatted from the context project path, instance ID
    /// and document version. The pairs and the document's file name go to a fresh validator's
    /// GetCadFiles, together with the folder, chunk and retry settings from the session.
    /// </summary>
    private static List<BoxCADFile> CollectCadFiles(UploadSession session)
    {
        var keyValues = new List<KeyValueStringString>();
        foreach (var i in session.itemChanges.Concat(session.pendingChanges))
        {
            if (i.state != UploadSession.ExportItem.EState.New && i.state != UploadSession.ExportItem.EState.Update)
                continue;

            keyValues.Add(new KeyValueStringString()
            {
                Key = i.detailsPath,
                Value = SelectionPage.FormatName(i.contextProjectFilePath, i.boxCadInstanceID, session.documentVersion)
            });
        }

        // A new validator is built on each call from the session's two project IDs and a refresh
        // token, so nothing is kept between calls.
        var uploader = new XmlValueValidator(session.projectId, session.boxCadSettings.ProjectID, GetRefreshToken(), CADProgramEnum.Revit);

        var fn = Path.GetFileName(GetDocumentFileName(session.GetDocument()));
        // Replace removes every occurrence of the resolved substring from the file name, not just
        // the first one.
        fn = fn.Replace(StringResolver.Resolve(539581707), string.Empty);
        return uploader.GetCadFiles(keyValues, session.autoCreateFolders, fn, session.chunkIndex, session.maxRetries);
    }

    /// <summary>
    /// Returns null when the validator gives no result and otherwise returns its error list, so
    /// callers must tell a null result apart from an empty list.
    /// </summary>
    private static List<string> ValidateProject(UploadSession session, List<string> ids)
    {
        var uploader = new XmlValueValidator(session.projectId, session.boxCadSettings.ProjectID, GetRefreshToken(), CADProgramEnum.Revit);
        var validationResult = uploader.ValidateFilesWithCount(session.boxCadFiles, ids, session.maxRetries, false);

        if (validationResult == null)
            return null;

        return validationResult.errors;
    }

    /// <summary>
    /// On success, returns the project id with a null message. On any exception, returns a null id
    /// with a message: the two validator-specific exception types append their own text to a
    /// resolved prefix, and every other type gets one fixed message. Each failure is logged with
    /// its type and message before returning, so callers check Item1 for null instead of catching.
    /// </summary>
    private static Tuple<EntityId?, string> GetProjectInfo(UploadSession session, string filePath)
    {
        try
        {
            var uploader = new XmlValueValidator(session.projectId, session.boxCadSettings.ProjectID, GetRefreshToken(), CADProgramEnum.Revit);
            return new Tuple<EntityId?, string>(uploader.GetProject(filePath), null);
        }
        catch (Exception e)
        {
            string msg;
            if (e is XmlValueValidator.ElementValueException || e is XmlValueValidator.MissingElementException)
                msg = StringResolver.Resolve(539561623) + e.Message;
            else
                msg = StringResolver.Resolve(539561709);

            Logger.Crash(string.Format(StringResolver.Resolve(539531611), e.GetType(), e.Message),
                         e);

            return new Tuple<EntityId?, string>(null, msg);
        }
    }

    /// <summary>
    /// Parses the request from the first occurrence of a resolved marker to its end as XML and
    /// returns one attribute of the root. Returns null when the marker is absent or the root lacks
    /// the attribute. If the text after the marker is not well-formed XML, XDocument.Parse throws,
    /// and this method does not catch it.
    /// </summary>
    private static string ExtractXmlAttribute(string request)
    {
        var index = request.IndexOf(StringResolver.Resolve(539566173));
        if (index >= 0)
        {
            var xml = XDocument.Parse(request.Substring(index));
            if (xml.Root.Attribute(StringResolver.Resolve(539573156)) != null)
            {
                return xml.Root.Attribute(StringResolver.Resolve(539573156)).Value;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Appends each byte in array order, formatted with a resolved format string; an empty array
    /// yields an empty string.
    /// </summary>
    private static string BytesToHex(byte[] data)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            sb.Append(data[i].ToString(StringResolver.Resolve(539580599)));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Keeps ASCII letters, digits, '.', ',' and '_' and turns every other character into '-', so
    /// the length never changes; for example "A b/1" becomes "A-b-1". Non-ASCII letters such as 'é'
    /// also become '-', and null input throws when it is enumerated.
    /// </summary>
    public static string SanitizeFileName(string name)
    {
        var result = string.Empty;
        foreach (var c in name)
            result += (c >= 'a' && c <= 'z' ||
                       c >= 'A' && c <= 'Z' ||
                       c >= '0' && c <= '9' ||
                       c == '.' || c == ',' || c == '_') ? c : '-';
        return result;
    }

    /// <summary>
    /// On the first call for a view, takes the current ExportMode as that view's number, increments
    /// ExportMode and stores the number in ViewIndices, so later calls for the same view reuse the
    /// number with any suffix. If the numbered name plus suffix already exists in path, a resolved
    /// separator and a counter starting at 0 are appended until a free name is found. For example,
    /// with number 3, when "3"+suffix exists the next try is 3, the separator, then 0. The returned
    /// name includes the suffix.
    /// </summary>
    internal static string MakeUniqueFileName(View v,
                                              string path, string suffix)
    {
        int fileNameNumber;
        if (!ViewIndices.TryGetValue(v, out fileNameNumber))
        {
            int n = ExportMode;
            ExportMode++;
            fileNameNumber = n;
            ViewIndices.Add(v, fileNameNumber);
        }

        string fileName = fileNameNumber.ToString();
        int i = 0;
        while (File.Exists(Path.Combine(path, fileName + suffix)))
        {
            fileName = fileNameNumber + StringResolver.Resolve(539580607) + (i++);
        }

        return fileName + suffix;
    }

    /// <summary>
    /// Reserves a unique name for the sheet and lets SheetViewportExporter write the file and
    /// report, through levelToFocusOn, which level to focus on. Then adds the sheet's placed views
    /// to the result.
    /// </summary>
    private static DbeSheetFile CreateSheetFile(Document doc, byte[] digOriginKey,
                                                string dir, ViewSheet v, long? fileId, string contextProjectFilePath, out Level levelToFocusOn, bool separateLevelFiles)
    {

        var pdfFileName = MakeUniqueFileName(v, dir, StringResolver.Resolve(539622815));

        var dbeSheetFile = SheetViewportExporter.CreateSheetFile(doc, dir, pdfFileName, v, digOriginKey, fileId, contextProjectFilePath, out levelToFocusOn, separateLevelFiles);

        AddViewsRecursively(dbeSheetFile, doc, v);

        return dbeSheetFile;
    }

    /// <summary>
    /// Same flow as for sheets, but for a single view exported with DwgExporter's default settings.
    /// </summary>
    private static ExtentManifestWriter CreateViewFile(Document doc, byte[] digOriginKey,
                                                       string dir, View v)
    {

        var dwgFileName = MakeUniqueFileName(v, dir, StringResolver.Resolve(539531721));

        var file = DwgExporter.ExportDwgWithDefaults(doc, dir, dwgFileName, v, digOriginKey);

        AddViewsRecursively(file, doc, v);

        return file;
    }

    /// <summary>
    /// Exports the view with DWFx options on ARCH_E1 paper. It switches to ARCH_E when the larger
    /// side of the outline, converted from feet to metres, exceeds 0.84, and to portrait when the
    /// outline is taller than it is wide. For example, a 0.9 by 0.6 outline chooses ARCH_E in
    /// landscape.
    /// </summary>
    private static ExtentManifestWriter CreateDwfSheetFile(Document doc, byte[] digOriginKey, string dir, View v)
    {
        var dwfFileName = MakeUniqueFileName(v, dir, StringResolver.Resolve(539622815));

        var exporter = new DWFXExportOptions();
        exporter.CropBoxVisible = false;
        exporter.ExportingAreas = true;
        exporter.ExportObjectData = false;
        exporter.ImageFormat = DWFImageFormat.Lossless;
        exporter.StopOnError = false;
        exporter.PaperFormat = ExportPaperFormat.ARCH_E1;
        // Any failure while measuring the outline is swallowed, which leaves ARCH_E1 and the
        // default orientation in place so the export still runs.
        try
        {
            var boundingBox = GeometryConversion.ConvertFeetToMetres(v.Outline);
            var size = boundingBox.Max - boundingBox.Min;
            if (Math.Max(size.U, size.V) > 0.84)
            {
                exporter.PaperFormat = ExportPaperFormat.ARCH_E;
            }
            exporter.PortraitLayout = Math.Abs(size.U) < Math.Abs(size.V);
        }
        catch { }

        var result = DwgExporter.ExportDwg(doc, dir, dwfFileName, v, digOriginKey, exporter);

        // The result is marked locked before its placed views are added to it.
        result.IsLocked = true;
        AddViewsRecursively(result, doc, v);

        return result;
    }

    /// <summary>
    /// Uses the same options as the DWFx path but in plain DWF, with a fixed paper size and no
    /// outline check. It passes a fresh eight-byte array as the key and discards the returned
    /// manifest.
    /// </summary>
    private static void ExportViewToDwf(View view, string dir, string fileName)
    {
        var exporter = new DWFExportOptions();
        exporter.CropBoxVisible = false;
        exporter.ExportingAreas = true;
        exporter.ExportObjectData = false;
        exporter.ImageFormat = DWFImageFormat.Lossless;
        exporter.StopOnError = false;
        exporter.PaperFormat = ExportPaperFormat.ARCH_E1;

        DwgExporter.ExportDwg(view.Document, dir, fileName, view, new byte[8], exporter);
    }

    /// <summary>
    /// Names the file after levelToFocusOn when one is given and otherwise after v, so the file
    /// shares that view's number in ViewIndices. Writes one child element for each straight grid
    /// visible in v, holding its sanitized name and both endpoints mapped into the manifest's UV
    /// space. Each endpoint is written as two invariant-culture numbers joined by a resolved
    /// separator.
    /// </summary>
    private static GridXmlFile WriteGridXml(Document doc, View v, ExtentManifestWriter manifest, string dir, View levelToFocusOn)
    {
        var dsonFileName = MakeUniqueFileName(levelToFocusOn ?? v, dir, StringResolver.Resolve(539531589));
        var dson = new GridXmlFile(dsonFileName);

        var xDoc = new XDocument();
        var xml = new XElement(StringResolver.Resolve(539531445));

        xDoc.Add(xml);

        foreach (Autodesk.Revit.DB.Grid grid in new FilteredElementCollector(doc, v.Id).OfType<Autodesk.Revit.DB.Grid>())
        {
            // When the view has no straight grids, a root element with no children is still saved.
            if (grid.IsCurved) continue; // just skip the curved grid, because it's not straight forward. 

            var p1 = manifest.ToUv(grid.Curve.GetEndPoint(0));
            var p2 = manifest.ToUv(grid.Curve.GetEndPoint(1));

            var x1Y1 = p1.X.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + p1.Y.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture);
            var x2Y2 = p2.X.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + p2.Y.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture);

            var gridLineType = new XElement(StringResolver.Resolve(539531434));
            xml.Add(gridLineType);

            // set grid information
            gridLineType.SetAttributeValue(StringResolver.Resolve(539591293), TextSanitizer.Sanitize(grid.Name, StringResolver.Resolve(539593483)));
            gridLineType.SetAttributeValue(StringResolver.Resolve(539531423), x1Y1);
            gridLineType.SetAttributeValue(StringResolver.Resolve(539531411), x2Y2);
        }

        xDoc.Save(Path.Combine(dir, dsonFileName));
        return dson;
    }

    /// <summary>
    /// For a sheet, hands each viewport's placed view to the overload that takes the view twice;
    /// any other view is handed over as itself. A viewport whose view is not found is skipped.
    /// </summary>
    private static void AddViewsRecursively(ExtentManifestWriter manifest, Document doc, View view)
    {
        FilteredElementCollector collector = new FilteredElementCollector(doc);
        collector.OfClass(typeof(View));

        if (view is ViewSheet sheet)
        {
            foreach (ElementId id in sheet.GetAllViewports())
            {
                var viewport = doc.GetElement(id) as Viewport;
                var placedView = doc.GetElement(viewport.ViewId) as View;
                if (placedView != null)
                    AddViewsRecursively(manifest, doc, placedView, placedView);
            }
        }
        else
        {
            AddViewsRecursively(manifest, doc, view, view);
        }
    }

    /// <summary>
    /// Starts from the manifest's general UV mapping. When the manifest is a sheet file with
    /// viewports, it maps through the first viewport the context matches for the given view
    /// instead. With no match, or for a manifest that is not a sheet file, the general mapping is
    /// returned.
    /// </summary>
    private static Point2D ConvertPointToUV(XYZ point, ExtentManifestWriter manifest, View view)
    {
        var context = new ViewContext();
        context.ExpectedView = view;

        var result = manifest.ToUv(point);
        var sheetFile = manifest as DbeSheetFile;
        if (sheetFile != null)
        {
            if (sheetFile.Viewports != null)
            {
                var viewport = sheetFile.Viewports.FirstOrDefault(context.MatchesViewport);
                if (viewport != null)
                {
                    result = sheetFile.Revit2UV(point, viewport);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Scans the assembly that defines T.
    /// </summary>
    public static List<Type> GetTypesAssignableTo<T>()
    {
        return GetTypesAssignableTo<T>(Assembly.GetAssembly(typeof(T)));
    }

    /// <summary>
    /// Returns each type in the assembly that the filter matches for T; GetTypes throws
    /// ReflectionTypeLoadException if any type cannot be loaded.
    /// </summary>
    public static List<Type> GetTypesAssignableTo<T>(Assembly assembly)
    {
        var filter = new TypeFilter<T>();
        filter.TargetType = typeof(T);
        return assembly.GetTypes().Where(filter.Matches).ToList();
    }

    /// <summary>
    /// Collects every grid in the document grouped by name and every level ordered by elevation. If
    /// either set is empty, it writes nothing and returns null. Otherwise it saves one XML file
    /// under a fixed resolved name in dir, holding the element from BuildGridElement, and returns a
    /// provider with that name. Because the name is fixed, repeated calls overwrite the same file.
    /// </summary>
    private static LabelProvider2 ExportGridsAndLevels(Document doc, string dir, byte[] digOriginKey, Vector3 offset)
    {
        // grids
        var grids = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.Grid)).Cast<Autodesk.Revit.DB.Grid>();
        var gridsDictByName = grids.GroupBy(g => g.Name).ToList();

        // levels - with elevations
        var levels = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.Level)).Cast<Autodesk.Revit.DB.Level>();
        var sortedLevels = levels.OrderBy(level => level.Elevation).ToList();

        if (!CollectionHelpers.HasItems(gridsDictByName) || !sortedLevels.Any())
            return null;

        var xmlFileName = StringResolver.Resolve(539531461);

        var context = new LabelProvider2(xmlFileName);

        var xContent = BuildGridElement(doc, gridsDictByName, sortedLevels, digOriginKey, offset);

        var xDoc = new XDocument();
        var xRoot = new XElement(StringResolver.Resolve(539531316));
        xDoc.Add(xRoot);
        xRoot.Add(xContent);

        xDoc.Save(Path.Combine(dir, xmlFileName));

        return context;
    }

    /// <summary>
    /// Only the lowest level receives grid lines. Each grid name that occurs exactly once with a
    /// straight grid adds one line element, while names shared by several grids are dropped
    /// entirely. The highest level is added as a second, empty level element unless it is the same
    /// level, so one level yields one element and three levels yield two.
    /// </summary>
    private static XElement BuildGridElement(Document doc, IEnumerable<IGrouping<string, Autodesk.Revit.DB.Grid>> gridsDictByName, IList<Autodesk.Revit.DB.Level> sortedLevels, byte[] digOriginKey, Vector3 offset)
    {
        IGrouping<string, Autodesk.Revit.DB.Grid> singleGridsDict = null;

        var sitePlanDsonElement = new XElement(StringResolver.Resolve(539531301));

        var firstLevel = sortedLevels.FirstOrDefault();
        if (firstLevel == null) return null;  // no levels! 

        var levelGridElement = BuildLevelElement(digOriginKey, firstLevel, 0);

        foreach (var g in gridsDictByName)
        {
            singleGridsDict = g;
            if (singleGridsDict.Count() > 1) continue;

            var grid = singleGridsDict.FirstOrDefault();

            if (grid != null && !grid.IsCurved)
            {
                var p1 = GeometryConversion.ConvertFeetToMetres(grid.Curve.GetEndPoint(0));
                var p2 = GeometryConversion.ConvertFeetToMetres(grid.Curve.GetEndPoint(1));

                // Remaps the coordinates in metres: X becomes the negated sum of X and offset.Z,
                // and Y is shifted by offset.X. For p = (2, 5) and offset (1, 0, 3) this gives
                // (-5, 6), and the string below writes Y before X, giving 6, the separator, then
                // -5.
                p1 = new XYZ(-(p1.X + offset.Z), p1.Y + offset.X, p1.Z);
                p2 = new XYZ(-(p2.X + offset.Z), p2.Y + offset.X, p2.Z);

                var x1Y1 = p1.Y.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + p1.X.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture);
                var x2Y2 = p2.Y.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378) + p2.X.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture);

                var gridLineType = new XElement(StringResolver.Resolve(539531434));

                levelGridElement.Add(gridLineType);

                gridLineType.SetAttributeValue(StringResolver.Resolve(539591293), TextSanitizer.Sanitize(grid.Name, StringResolver.Resolve(539593483)));
                gridLineType.SetAttributeValue(StringResolver.Resolve(539531423), x1Y1);
                gridLineType.SetAttributeValue(StringResolver.Resolve(539531411), x2Y2);
            }
        }

        sitePlanDsonElement.Add(levelGridElement);

        var lastLevel = sortedLevels.LastOrDefault();
        if (lastLevel != null && lastLevel.UniqueId != firstLevel.UniqueId)
        {
            var levelGridElementLast = BuildLevelElement(digOriginKey, lastLevel, 0);
            sitePlanDsonElement.Add(levelGridElementLast);
        }

        return sitePlanDsonElement;
    }

    /// <summary>
    /// Identifies the level by a salted hash of its UniqueId with digOriginKey instead of the raw
    /// id. Records its elevation converted from feet to metres and formatted in the invariant
    /// culture.
    /// </summary>
    private static XElement BuildLevelElement(byte[] digOriginKey, Level level, byte triadArr)
    {
        var levelElement = new XElement(StringResolver.Resolve(539531445));
        levelElement.Add(new XAttribute(StringResolver.Resolve(539619831), RevitElementHelpers.ComputeSaltedHash(level.UniqueId, digOriginKey)));

        double elevationInMetres = GeometryConversion.ConvertFeetToMetres(level.Elevation);

        string elevationToString = elevationInMetres.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture);
        levelElement.Add(new XAttribute(StringResolver.Resolve(539619750), elevationToString));
        return levelElement;
    }

    /// <summary>
    /// Runs the room export in the order Initialize, Export, Release, then reads the scale, label
    /// and counts from the writer. The out values are set even when no rooms are found; in that
    /// case nothing is saved and null is returned.
    /// </summary>
    private static FileReference ExecuteExport(Document doc, byte[] digOriginKey, string dir, string viewName, Dictionary<long, string> names, string contextProjectFilePath, out double scale, out string label, out int roomCount, out int entryCount, XYZ offset)
    {
        var writer = new RoomAreaExporter.RoomReportWriter(dir, StringResolver.Resolve(539531289), digOriginKey, viewName, names, contextProjectFilePath);

        RoomAreaExporter.Initialize(doc);
        RoomAreaExporter.Export(doc, writer, offset);
        RoomAreaExporter.Release();

        scale = writer.GetScale();
        label = writer.GetLabel();
        roomCount = writer.RoomCount;
        entryCount = writer.GetEntryCount();

        if (roomCount <= 0)
            return null;

        return writer.Save();
    }

    /// <summary>
    /// Writes the XML built for the view to a fixed resolved file name in dir, replacing any
    /// earlier file of that name, and returns display info holding that same name.
    /// </summary>
    public static DisplayInfo ExportSheetBundle(Document doc, byte[] digOriginKey, string dir, CategoryIdResolver resolver, View view, SolidFaceCache cache)
    {
        var path = Path.Combine(dir, StringResolver.Resolve(539531273));
        var builder = new ElementXmlBuilder(doc, cache);
        builder.BuildXml(resolver, view, digOriginKey, doc).Save(path);
        return new DisplayInfo(StringResolver.Resolve(539531273));
    }

    /// <summary>
    /// Uses the element name alone when the family name is empty or equal to it; otherwise it joins
    /// the family name and the element name with a resolved separator. Any exception falls back to
    /// the element name, including the one raised when get_Parameter returns null for an element
    /// without the family parameter.
    /// </summary>
    private static string GetElementDisplayName(Element element)
    {
        string displayName;
        try
        {
            var familyName = element.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsValueString();
            if (element.Name.Equals(familyName) || string.IsNullOrEmpty(familyName))
                displayName = element.Name;
            else
                displayName = string.Concat(familyName, StringResolver.Resolve(539601613), element.Name);
        }
        catch (Exception)
        {
            displayName = element.Name;
        }
        return displayName;
    }

    private sealed partial class ElementFilter2
    {
        /// <summary>
        /// Predicate over Revit elements; it is null until assigned.
        /// </summary>
        public Func<Element, bool> Filter;
    }
}
