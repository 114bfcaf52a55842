/*
 * Exports one Revit sheet or view into an upload bundle, and supplies the geometry and naming
 * helpers used along the way. ExportSheetBundle produces the export file and reloads it as drawing
 * entities. It hashes those entities to detect unchanged content, then deletes, skips or registers
 * the output with a manifest and header record. Levels met during export are collected in a shared
 * dictionary keyed by level element id. ApplyLevelRemap later renames those levels from the job
 * settings and repoints each sheet's LevelRef. FitOrientedBox and ParseFootprintXml turn vertex
 * sets and footprint XML into rotated bounding boxes.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Revit;
using System.Collections.Generic;
using System.Globalization;
using Calbedex.Plugins.Core.RPC;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Text;
using App.Cad.Api;

using View = Autodesk.Revit.DB.View;

public sealed partial class SheetExporter
{
    private static string JoinAssemblyNames()
    {
        // Each loaded assembly is described by a shared handler, and duplicates are dropped before
        // joining.
        var versions = AppDomain.CurrentDomain.GetAssemblies().Select(DelegateCache.DelegateHandlers.DescribeAssembly);
        // Sorting by the string form makes the joined text independent of the order in which
        // assemblies were loaded.
        return string.Join(",", versions.Distinct().OrderBy(a => a.ToString()).ToList());
    }


    /// <summary>
    /// Reads a footprint XML element with Min, Max and Rotation attributes and returns the 2D box
    /// that encloses its rotated corners.
    /// </summary>
    private static BoundingBox2 ParseFootprintXml(string content, double itemOffset)
    {
        var element = XElement.Parse(content);
        // The root name is lower-cased before the check, so "BoundingBox" and "boundingbox" are
        // both accepted; any other root throws with the whole content in the message.
        if (element.Name.LocalName.ToLower() != "boundingbox")
            throw new Exception("Unexpected element: " + content);

        var min = Vector3.Parse(element.Attribute("Min").Value);
        // The item offset is added twice to Max on every axis, so an offset of 0.5 enlarges each
        // Max component by 1.0.
        var max = Vector3.Parse(element.Attribute("Max").Value) + new Vector3(itemOffset * 2, itemOffset * 2, itemOffset * 2);

        // Rotation is parsed with the invariant culture, so a value written as "1.57" reads the
        // same on any machine locale.
        FontMetrics trans = FontMetrics.CreateRotation(double.Parse(element.Attribute("Rotation").Value, CultureInfo.InvariantCulture));

        var vertices = new Vector3[]
        {
        new Vector3(-max.X, -max.Y, -max.Z),
        new Vector3(-max.X, max.Y, max.Z),
        new Vector3(max.X, 0, -max.Z),
        new Vector3(max.X, 0, max.Z),
        };

        var res = new BoundingBox2();
        // Each corner is halved, rotated, then shifted by Min, and the result grows the box one
        // point at a time.
        foreach (var vertex in vertices)
            res.Expand(min + trans.Transform(vertex * 0.5));

        return res;
    }

    public static string GetBaseModelName(Document doc)
    {
        // The "_" + Username suffix check guards the Replace, but Replace then removes every
        // occurrence of that text in the title. For user "user1", "Tower_user1.rvt" gives "Tower".
        string docTitle = Path.GetFileNameWithoutExtension(doc.PathName);
        if (docTitle.EndsWith("_" + doc.Application.Username))
            docTitle = docTitle.Replace("_" + doc.Application.Username, string.Empty);
        // Path.GetFileNameWithoutExtension strips only the last extension, so "Tower.nwc.rvt"
        // first becomes "Tower.nwc" and this step reduces it to "Tower".
        if (docTitle.EndsWith(".nwc"))
            docTitle = docTitle.Replace(".nwc", string.Empty);
        return docTitle;
    }

    public static string GetModelFileName(Document doc)
    {
        var docPath = doc.PathName;
        string docTitle = Path.GetFileNameWithoutExtension(docPath);
        if (docTitle.EndsWith("_" + doc.Application.Username))
            docTitle = docTitle.Replace("_" + doc.Application.Username, string.Empty);
        if (docTitle.EndsWith(".nwc"))
            docTitle = docTitle.Replace(".nwc", string.Empty);
        // The original extension is re-appended after cleaning, so "Tower_user1.rvt" with user
        // "user1" yields "Tower.rvt".
        return docTitle + Path.GetExtension(docPath);
    }

    /// <summary>
    /// Searches rotation angles for the smallest-area footprint of the vertices. It writes two
    /// descriptions built the same way: boundingBox uses local values, while rotate has extraAngle,
    /// localOffset and translation applied.
    /// </summary>
    private static void FitOrientedBox(List<XYZ> vertices, Vector3 localOffset, double itemOffset, Vector3 translation, double extraAngle, out string boundingBox, out string rotate)
    {
        #region Lav BoundingBox med rektangel der bruger 2 assen med mindst størrelse
        //
        // Bounding Box inklusiv rotation med den mindst mulige størrelse i 2 dimentioner
        // 
        Vector3 retranslation = default(Vector3); // translation to return the model to the original overall old position

        double angle = 0.0;
        double minWidth = double.MaxValue;
        double minheight = double.MaxValue;
        // The step is 0.1 radians below PI/2, so about 16 angles from 0 to 1.5 are tried; a
        // quarter turn is enough because the swap below covers the other orientation.
        for (float deg = 0.0f; deg < Math.PI/2; deg+=0.1f)
        {
            var rad = deg;
            FontMetrics trans = FontMetrics.CreateRotation(-rad);

            Point2D2 clipMax = new Point2D2(double.MaxValue, double.MaxValue);
            Point2D2 clipMin = new Point2D2(double.MinValue, double.MinValue);

            foreach (var v in vertices)
            {
                // Each vertex is rotated by the negative angle, and its X and Z give the footprint
                // extents; Y is handled separately as height.
                var transpoint = trans.Transform(new Vector3(v.X, v.Y, v.Z));

                // clipMax collects the smallest X and Z seen and clipMin the largest, so clipMin
                // minus clipMax is the positive extent.
                if (transpoint.X < clipMax.X)
                    clipMax.X = transpoint.X; 
                
                if (transpoint.Z < clipMax.Y)
                    clipMax.Y = transpoint.Z;

                if (transpoint.X > clipMin.X)
                    clipMin.X = transpoint.X;
                
                if (transpoint.Z > clipMin.Y)
                    clipMin.Y = transpoint.Z;
            }

            double width = clipMin.X - clipMax.X;
            double height = clipMin.Y - clipMax.Y;

            // The angle is kept only when the area strictly shrinks. For example, a 4 by 2
            // footprint (area 8) replaces an earlier 5 by 2 (area 10), but a later tie does not.
            if (width*height < minWidth * minheight)
            {
                minWidth = width;
                minheight = height;
                angle = rad;

                // The footprint centre is rotated back by the positive angle, so retranslation is
                // expressed in the vertices' own frame.
                retranslation = FontMetrics.CreateRotation(rad).Transform(new Vector3((clipMax.X + clipMin.X) / 2.0, 0, (clipMax.Y + clipMin.Y) / 2.0));
            }

        }

        // find the center of the max model size so that we can calculate the new offset
        double max_extent_start = double.MinValue;
        // max_extent_end ends as the minimum Y and max_extent_start as the maximum, so their
        // difference is the vertical size and their average the vertical centre.
        double max_extent_end = double.MaxValue;
        foreach (var v in vertices)
        {
            if (v.Y < max_extent_end)
                max_extent_end = v.Y;

            if (v.Y > max_extent_start)
                max_extent_start = v.Y;
        }
        retranslation.Y = (max_extent_start + max_extent_end) / 2.0;

        Vector3 reBoundingBox;
        // The larger footprint side always goes into X. If width is 2 and height is 5, the box
        // becomes (5, h, 2) and the angle gains a quarter turn to match.
        if (minWidth >= minheight)
        {
            reBoundingBox = new Vector3(minWidth, max_extent_start - max_extent_end, minheight);
        }
        else
        {
            reBoundingBox = new Vector3(minheight, max_extent_start - max_extent_end, minWidth);
            angle += (float)Math.PI / 2f;
        }

        // The item offset is added once per axis here, unlike the doubled offset used in
        // ParseFootprintXml.
        reBoundingBox += new Vector3(itemOffset, itemOffset, itemOffset);

        // With no vertices the extents stay at their sentinel values, so the size is forced to
        // zero while the strings are still produced.
        if (vertices.Count == 0)
        {
         reBoundingBox = Vector3.GetZero();
        }

        boundingBox = StringResolver.ResolveString(-1736923617) + retranslation.Format("F2") + StringResolver.ResolveString(-1736923529) + reBoundingBox.Format("F2") + StringResolver.ResolveString(-1736923578) + angle.ToString("F2", CultureInfo.InvariantCulture) + StringResolver.ResolveString(-1736923567);


        // The extra angle and world translation are applied only after boundingBox is written, so
        // the two outputs differ only in position and angle.
        angle += extraAngle;
        retranslation = translation + FontMetrics.CreateRotation(extraAngle).Transform(localOffset + retranslation);

        rotate = StringResolver.ResolveString(-1736923617) + retranslation.Format("F2") + StringResolver.ResolveString(-1736923529) + reBoundingBox.Format("F2") + StringResolver.ResolveString(-1736923578) + angle.ToString("F2", CultureInfo.InvariantCulture) + StringResolver.ResolveString(-1736923567);
        #endregion
    }

    /// <summary>
    /// Exports one requested sheet or view and decides its fate by content hash. Empty or unchanged
    /// output is deleted and recorded in del or old. Otherwise the file is registered in
    /// file.Documents with a manifest, and a DrawingRecord is appended to sheets. levelDict is
    /// shared across calls so each Revit level is created only once.
    /// </summary>
    private static void ExportSheetBundle(ModelUploadJob.ChangeRecord record, CadFileRecord file, ModelUploadJob job, ModelUploadJob.ReferenceEntry reference, byte[] key, Vector3 projectBase, double modelRotation, List<DrawingRecord> sheets, List<ExportRoomInfo> levelArr, Dictionary<long, ExportRoomInfo> levelDict, ref Dictionary<string, string> del, ref string status, Dictionary<string, string> docids, ref Dictionary<string, string> old)
    {
        ExportContext2 context = new ExportContext2();
        context.Options = job;
        context.Request = record;
        // Model rotation and project base translation are combined into one transform, later used
        // to place the exported item's translation in project coordinates.
        FontMetrics l = FontMetrics.CreateRotation(modelRotation) * FontMetrics.CreateTranslation(projectBase);

        //Lav contexts
        Document doc = context.Options.GetDocument();
        List<ExportBounds> merged = new List<ExportBounds>();

        // The view comes from the request's RecordId. Its generating level is the default, but the
        // sheet branch can replace it through CreateSheetFile's out parameter.
        context.SourceView = doc.GetElement(ElementIdConverter.ToElementId(context.Request.RecordId)) as View;
        Level oldlevel;
        if (context.SourceView == null)
            oldlevel = null;
        else
            oldlevel = context.SourceView.GenLevel;
        Logger.Log("Generating File : " + (context.SourceView != null ? context.SourceView.Name : null), null);

        context.Sheet = context.SourceView as ViewSheet;
        if (context.Sheet != null)
        {
            string sheetName = NameBuilder.Combine(context.Request.Comment, context.Request.Hash, context.Options.Version);
            // A ViewSheet takes the sheet path and its StateFlag follows IsSynced; any other view
            // goes through CreateDwfxFile and follows IsLocked.
            context.Bounds = CreateSheetFile(doc, key, file.GetRootPath(), context.Sheet, context.Request.ViewportId, sheetName, out oldlevel, context.Options.IsMerged);

            if (context.Options.IsValid)
                context.Bounds.StateFlag = context.Options.IsSynced;
        }
        else
        {
            context.Bounds = CreateDwfxFile(doc, key, file.GetRootPath(), context.SourceView);
            if (context.Options.IsValid)
                context.Bounds.StateFlag = context.Options.IsLocked;
        }

        string testExport = string.Concat(file.GetRootPath(), StringResolver.ResolveString(-1736853764), context.Bounds.FileName);

        Dictionary<string, string[]> layerMap = DataLoader.LoadLayerMap(new LayerMapInput(context.Bounds, modelRotation));
        FileCache cache = new FileCache();
        // Embedded images are read and detached before loading, then restored once the entities
        // have been read, so the file on disk ends with its images back.
        List<ImageElement> images = ProjectLoader.ReadLayerList(testExport);
        Dictionary<string, byte[]> imageData = cache.LoadImages(images);
        cache.DetachImages(testExport, imageData, images);
        List<DrawingLoader.Drawing> exportDocument = DrawingLoader.LoadFile(testExport, false, false, true, true, layerMap, false, new Func<string, List<Element2>, bool>(ExportPipeline.AcceptElements));
        // Only the first drawing returned by the loader supplies entities and layers.
        context.Elements = exportDocument[0].Entities;
        context.Sections = exportDocument[0].Layers;
        cache.RestoreImages(testExport, imageData);

        DateTime created = File.GetCreationTime(testExport);
        string createdText = created.ToString();
        string createdEarlierText = created.AddSeconds(-1).ToString();
        string dateAttribute = StringResolver.ResolveString(-1736923727);
        MD5 md5 = MD5.Create();
        // The hash covers each layer's XML followed by the XML of every element on that layer, so
        // the same content in the same order gives the same status.
        foreach (DrawingLoader.LayerInfo layer in context.Sections)
        {
            MemoryStream layerStream = new MemoryStream();
            layer.ToXml().Save(layerStream);
            byte[] data = layerStream.ToArray();
            md5.TransformBlock(data, 0, data.Length, null, 0);
            foreach (Element2 element in context.Elements)
            {
                MemoryStream elementStream = new MemoryStream();
                if (element.LayerIndex == layer.Index)
                {
                    XElement xml = element.ToXml(false, 5);
                    if (element is PathText)
                    {
                        // A text whose date attribute equals the export file's creation time, or
                        // one second earlier, is blanked before hashing. This keeps a freshly
                        // stamped export date from changing the hash.
                        if (xml.Attribute(dateAttribute).Value == createdText || xml.Attribute(dateAttribute).Value == createdEarlierText)
                            xml.SetAttributeValue(dateAttribute, string.Empty);
                    }
                    xml.Save(elementStream);
                    data = elementStream.ToArray();
                    md5.TransformBlock(data, 0, data.Length, null, 0);
                }
            }
        }
        // TransformFinalBlock with an empty array closes the running MD5 so that Hash can be read.
        md5.TransformFinalBlock(new byte[0], 0, 0);
        status = ToHexString(md5.Hash);

        bool oldversiongood = false;
        // docids maps the request Author to a previously stored hash; only an exact match counts
        // as unchanged.
        if (docids.ContainsKey(context.Request.Author))
            oldversiongood = docids[context.Request.Author] == status;

        BoundingBox3 extent = DrawingLoader.ExpandEntities(context.Elements, false, false, null);

        // Calculate size of the view from the outline of the view in the Revit project
        bool outsideOutline = false;
        if (context.Sheet != null)
        {
            // A sheet whose entities do not intersect its own outline is treated like an empty
            // export.
            BoundingBoxUV outline = UnitConverter.Convert(context.Sheet.Outline);
            BoundingBox3 view_outline = new BoundingBox3(new Point2D2(outline.Min.U, outline.Min.V), new Point2D2(outline.Max.U, outline.Max.V));
            outsideOutline = !extent.Intersects(view_outline);
        }

        // A width below 1e-9 or an outline miss aborts this item. The view name is recorded in del
        // under RecordTitle and the temporary file is removed, with a failed delete only logged.
        if (extent.GetSize().X < 1e-9f | outsideOutline)
        {
            Logger.Log("The item of " + ((context.Sheet != null)? "sheet " : "the 3D view") + "is empty after restriction, aborting. View name: " + context.SourceView.Name, null);
            del[context.Request.RecordTitle] = context.SourceView.Name;
            try
            {
                File.Delete(Path.Combine(file.GetRootPath(), context.Bounds.FileName));
            }
            catch (Exception e)
            {
                Logger.LogError("Could not remove temp file " + context.Bounds.FileName, e);
            }
        }
        else if (oldversiongood)
        {
            Logger.Log("The item of " + ((context.Sheet != null) ? "sheet " : "the 3D view") + "has not changed. View name: " + context.SourceView.Name, null);
            // Dictionary.Add throws if the same Author is already present in old.
            old.Add(context.Request.Author, context.Request.Comment);
            try
            {
                File.Delete(Path.Combine(file.GetRootPath(), context.Bounds.FileName));
            }
            catch (Exception e)
            {
                Logger.LogError("Could not remove temp file " + context.Bounds.FileName + "_", e);
            }
        }
        else
        {
            // The delegate wraps context.ExportSheet so the same export call can target the extra
            // copy folder or the bundle folder.
            Action<string> setFilename = context.ExportSheet;

            merged.Add(context.Bounds);

            // An extra copy runs only for sheets when UserName is non-empty and the UserEmail path
            // is an existing directory. UserName selects the method: id copies the file, name
            // exports a DWF, parameter uses SheetCopier. Any exception is swallowed, so a failed
            // copy never stops the main export.
            if (context.Sheet != null && context.Options.UserName != string.Empty && Directory.Exists(context.Options.UserEmail))
            {
                try
                {
                    string filename = context.Sheet.SheetNumber + "_" + context.Options.UserName;
                    foreach (var ch in Path.GetInvalidFileNameChars())
                    {
                        filename = filename.Replace(ch.ToString() ?? string.Empty, "_");
                    }
                    var folderPath = context.Options.UserEmail;

                    string option = context.Options.UserName.ToLower();
                    if (option == "id")
                        File.Copy(Path.Combine(file.GetRootPath(), context.Bounds.FileName), Path.Combine(folderPath, filename));
                    else if (option == "name")
                        ExportViewDwf(context.SourceView, folderPath, filename);
                    else if (option == "parameter")
                        SheetCopier.Export(doc, folderPath, filename, context.SourceView, key);
                    else if (option == StringResolver.ResolveString(-1736924022))
                        setFilename(Path.Combine(folderPath, filename));
                }
                catch (Exception) { }
            }

            if (!context.Options.IsValid)
            {
                file.Description = GetUniqueFileName(context.SourceView, file.GetRootPath(), "heat.svg");
                setFilename(Path.Combine(file.GetRootPath(), file.Description));

                // Single throws unless exactly one job file matches this request.
                BoxCADFile cadFile = context.Options.Files.Single(context.MatchesRequest);
                ExportResult5 uploaded = UploadCadFile(file.GetRootPath(), cadFile, file.Description, context.Options.EndLevel, context.Options.StartLevel);
                file.Documents.Add(uploaded);
                context.Bounds.UploadedFileName = uploaded.FileName;

                ExportResult5 manifest = new ExportResult5(file.Description);
                manifest.IsManifest = true;
                // Finding an existing manifest throws, so this path adds at most one manifest per
                // CadFileRecord.
                if (file.Documents.Any(x => x.IsManifest))
                {
                    throw new Exception(StringResolver.ResolveString(-1736924004) + file.Source + StringResolver.ResolveString(-1736917865) + file.Documents.First(DelegateCache.DelegateHandlers.IsRecordVisible).FileName + StringResolver.ResolveString(-1736917819) + manifest.FileName);
                }
                file.Documents.Add(manifest);
                file.ManifestFileName = manifest.FileName;
            }
            else if (context.Options.IsValid)
            {
                string fileName = string.Empty;
                string safeName = string.Join("_", context.SourceView.Name.Split(Path.GetInvalidFileNameChars()));
                if (context.Sheet != null)
                {
                    int counter = 0;
                    string extension = "heat.svg";
                    fileName = safeName + extension;
                    // Names are tried until one is free. If "Level 1heat.svg" exists, the next
                    // tries are "Level 1_0heat.svg", then "Level 1_1heat.svg".
                    while (File.Exists(Path.Combine(file.GetRootPath(), fileName)))
                    {
                        fileName = safeName + "_" + (counter++).ToString() + extension;
                    }
                    setFilename(Path.Combine(file.GetRootPath(), fileName));
                }
                else
                {
                    int counter = 0;
                    string extension = StringResolver.ResolveString(-1736923923);
                    fileName = safeName + extension;
                    while (File.Exists(Path.Combine(file.GetRootPath(), fileName)))
                    {
                        fileName = safeName + "_" + (counter++).ToString() + extension;
                    }
                    setFilename(Path.Combine(file.GetRootPath(), fileName));
                    SheetCopier.Export(doc, file.GetRootPath(), fileName, context.SourceView, key);
                }

                ExportResult5 manifest = new ExportResult5(fileName);
                manifest.IsManifest = true;
                file.Documents.Add(manifest);
                file.ManifestFileName = manifest.FileName;

                // IsCancelled works as a once-only flag here: metadata is written for the first
                // item and then the flag is set, so later items skip it.
                if (!context.Options.IsCancelled)
                {
                    ExportResult5 metadata = ExportFmMetadata(file.GetRootPath(), context.Options);
                    file.Documents.Add(metadata);
                    context.Options.IsCancelled = true;
                }
            }

            if (reference.DisciplineParameter != null)
            {
                try
                {
                    // Discipline is read from the named view parameter when the view has it,
                    // otherwise set empty; a failed read is logged and leaves Discipline
                    // unchanged.
                    context.Bounds.Discipline = context.SourceView.ParametersMap.Contains(reference.DisciplineParameter) ?
                        IdMapper.GetParameterValue(context.SourceView.ParametersMap[reference.DisciplineParameter], doc) :
                        string.Empty;
                }
                catch (Exception e)
                {
                    Logger.LogError(StringResolver.ResolveString(-1736923936) + reference.DisciplineParameter + StringResolver.ResolveString(-1736853839) + e.Message, e);
                }
            }
            else
            {
                // Without a discipline parameter, the reference's fixed Code is used.
                context.Bounds.Discipline = reference.Code;
            }

            if (reference.Revision != null)
            {
                try
                {
                    context.Bounds.SubDiscipline = context.SourceView.ParametersMap.Contains(reference.Revision) ?
                        IdMapper.GetParameterValue(context.SourceView.ParametersMap[reference.Revision], doc) :
                        string.Empty;
                }
                catch (Exception e)
                {
                    Logger.LogError(StringResolver.ResolveString(-1736923942) + reference.Revision + StringResolver.ResolveString(-1736853839) + e.Message, e);
                }
            }

            ViewType2 discObjType = ViewType2.Sheet;

            // Handle sheet differently to views, since a sheet could be a type of a view for some reason.
            if (context.Sheet == null)
            {
                ViewIndexFile df = WriteGridXml(doc, context.SourceView, context.Bounds, file.GetRootPath(), null);

                if (df != null)
                {
                    file.Documents.Add(df);
                }

                // Plain views map their Revit view type onto ViewType2, and any type not listed
                // becomes Drawing.
                switch (context.SourceView.ViewType)
                {
                    case ViewType.AreaPlan: discObjType = ViewType2.AreaPlan; break;
                    case ViewType.CeilingPlan: discObjType = ViewType2.CeilingPlan; break;
                    case ViewType.Detail: discObjType = ViewType2.Detail; break;
                    case ViewType.Elevation: discObjType = ViewType2.Elevation; break;
                    case ViewType.EngineeringPlan: discObjType = ViewType2.EngineeringPlan; break;
                    case ViewType.FloorPlan: discObjType = ViewType2.FloorPlan; break;
                    case ViewType.Section: discObjType = ViewType2.Section; break;
                    default: discObjType = ViewType2.Drawing; break;
                }
            }
            else if (context.Request.ViewportId.HasValue)
            {
                // For a viewport request, grid data is written for the view placed on the sheet,
                // with the sheet passed along for context.
                Viewport viewport = (Viewport)doc.GetElement(ElementIdConverter.ToElementId(context.Request.ViewportId.Value));
                View viewOnSheet = (View)doc.GetElement(viewport.ViewId);
                ViewIndexFile df = WriteGridXml(doc, viewOnSheet, context.Bounds, file.GetRootPath(), context.Sheet);

                if (df != null)
                {
                    file.Documents.Add(df);
                }
            }

            FontMetrics rotation = FontMetrics.CreateRotation(modelRotation);
            // Translation gets the full rotation and base offset, while plan offset and origin are
            // only rotated.
            Vector3 translation = l.Transform(XyzPointExtensions.ToPoint3D(context.Bounds.Translation));
            Vector3 planOffset = rotation.Transform(XyzPointExtensions.ToPoint3D(context.Bounds.PlanOffset));
            Vector3 planOrigin = rotation.Transform(XyzPointExtensions.ToPoint3D(context.Bounds.PlanOrigin));

            DrawingRecord pt = new DrawingRecord();
            pt.Id = context.Request.Author;
            pt.Name = context.Bounds.ItemName;
            // Elevation is shifted by the project base Y; a missing elevation becomes NaN.
            pt.SetElevation(context.Bounds.Elevation.HasValue ? context.Bounds.Elevation.Value + projectBase.Y : double.NaN);
            pt.LevelRef = null;
            pt.Translation = translation;
            pt.ProjectRotation = planOffset;
            pt.ProjectOrigin = planOrigin;
            pt.Discipline = context.Bounds.Discipline;
            pt.SubDiscipline = context.Bounds.SubDiscipline;
            pt.SetViewType(discObjType);
            // && binds tighter than ||, so the record is a drawing when the viewport id is
            // positive, or when the type is neither Sheet nor 0.
            pt.SetIsDrawing(context.Request.ViewportId.HasValue && context.Request.ViewportId.Value > 0L || discObjType != ViewType2.Sheet && discObjType != 0);

            var dbSheet = context.Bounds as DbeSheetFile;
            if (dbSheet != null)
            {
                pt.SetSheetNumber(dbSheet.Number);
                // Sheet files add the sheet number into the displayed name.
                pt.Name = NameBuilder.Combine(pt.Name, pt.GetSheetNumber(), context.Options.Version);
            }

            if (oldlevel != null && context.Options.IsMerged)
            {
                ExportRoomInfo ob = null;
                // Levels are keyed by element id, so the first item on a level creates its
                // ExportRoomInfo and later items reuse it.
                if (!levelDict.TryGetValue(ElementIdConverter.ToLong(oldlevel.Id), out ob))
                {
                    //create new level
                    ob = new ExportRoomInfo();
                    ob.SetElevation(UnitConverter.Convert(oldlevel.ProjectElevation) + projectBase.Y);
                    ob.SetIsGlobal(true);
                    ob.Name = oldlevel.Name;
                    // The level's UniqueId is mapped with the key, and sheets point to it through
                    // LevelRef until ApplyLevelRemap rewrites it.
                    ob.SetUniqueId(IdMapper.MapUniqueId(oldlevel.UniqueId, key));

                    levelDict.Add(ElementIdConverter.ToLong(oldlevel.Id), ob);
                }

                pt.LevelRef = ob.GetUniqueId();
            }

            file.Header = pt;
            sheets.Add(pt);
        }

        // Every level currently in levelDict is appended, including those added by earlier calls.
        levelArr.AddRange(levelDict.Values);
        // merged holds the export bounds only when the export branch ran; skipped items add
        // nothing here.
        file.Documents.AddRange(merged.Cast<ElementRecord>());
        foreach (string path in Directory.GetFiles(file.GetRootPath(), StringResolver.ResolveString(-1736924145), SearchOption.TopDirectoryOnly))
        {
            FileNameFilter filter = new FileNameFilter();
            string name = Path.GetFileName(path);
            filter.ExpectedName = name.ToLower();
            // A file in the root folder matching the search pattern is added only if no document
            // already matches its lower-cased name.
            if (file.Documents.Where(filter.MatchesName).Count() <= 0)
            {
                file.Documents.Add(new ExportResult5(name));
            }
        }
    }

    /// <summary>
    /// Rotates a vector in the X–Z plane and leaves Y unchanged. With angle PI/2, (1,0,0) becomes
    /// (0,0,1).
    /// </summary>
    private static Vector3 RotateAroundY(Vector3 vector, double angle)
    {
        double cos = Math.Cos(angle);
        double sin = Math.Sin(angle);
        return new Vector3(vector.X * cos - vector.Z * sin, vector.Y, vector.Z * cos + vector.X * sin);
    }

    /// <summary>
    /// Builds the final level list from job.Levels, including only entries whose LevelId exists in
    /// levelDict.
    /// </summary>
    private static void ApplyLevelRemap(ModelUploadJob job, List<DrawingRecord> sheets, Dictionary<long, ExportRoomInfo> levelDict, out List<ExportRoomInfo> levels)
    {
        levels = new List<ExportRoomInfo>();
        foreach (ModelUploadJob.LevelEntry entry in job.Levels)
        {
            ExportRoomInfo level;
            if (!levelDict.TryGetValue(entry.LevelId, out level))
                continue;

            // An entry without LevelName keeps its mapped UniqueId; only category, user type and a
            // name sanitized from LevelCode are applied.
            if (entry.LevelName == null)
            {
                level.SetCategory(entry.Category);
                level.SetUserType(entry.UserType);
                level.Name = TextSanitizer.Sanitize(entry.LevelCode, StringResolver.ResolveString(-1736853736));
                levels.Add(level);
                continue;
            }

            // Sheets are repointed before SetUniqueId, because the match compares against the
            // level's old UniqueId.
            foreach (DrawingRecord sheet in sheets)
            {
                if (sheet.LevelRef == level.GetUniqueId())
                    sheet.LevelRef = entry.LevelName;
            }

            level.SetUniqueId(entry.LevelName);
            level.SetCategory(entry.Category);
            level.SetUserType(entry.UserType);
            // A missing elevation becomes 0 instead of keeping the elevation computed during
            // export.
            level.SetElevation(entry.Elevation.HasValue ? entry.Elevation.Value : 0d);
            level.SetIsGlobal(true);
            level.Name = TextSanitizer.Sanitize(level.Name, StringResolver.ResolveString(-1736853736));
            levels.Add(level);
        }
    }
}
