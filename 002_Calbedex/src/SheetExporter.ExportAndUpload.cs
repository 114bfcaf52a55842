/*
 * Turns one model upload job into packaged archives and sends them to the server in two phases: an
 * export phase and then an upload phase. The export phase checks quotas and file validity,
 * optionally builds one main record from rooms, the chosen 3D view and a CAD or metadata file,
 * then builds one record per changed view or sheet. Every record is packaged into an archive with
 * the same project fields. The upload phase reads each archive into memory, reserves file ids,
 * uploads the manifest files in chunks and completes the session with rooms, contexts and deleted
 * titles. Each failure becomes an ExportOutcome carrying the steps reached so far.
 */
using App.Cad.Api;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Exceptions;
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using File = System.IO.File;

public sealed partial class SheetExporter
{
    /// <summary>
    /// Exports the 3D view, rooms and changed views of a model and uploads the resulting packages.
    /// </summary>
    private static ExportOutcome ExportAndUpload(ModelUploadJob DBConfig, List<XElement> xmlTags, Vector3 origin, double elevation, Vector3 offset, string internalModelId, bool ShowMessageBoxes, out ViewOptions SelfCheckResponse, bool SyncDocument)
    {
        // Setup runs before any document access so that later logging and formatting calls have
        // their handlers in place.
        PdfFormatter.Initialize();
        ExportPipeline.SetTraceHandler(Logger.Trace);
        Logger.Verbose(StringResolver.ResolveString(-1736848755), null);
        Document document = DBConfig.GetDocument();
        // Regeneration is requested only when SyncDocument is set; the same flag is also passed to
        // the geometry export further down.
        if (SyncDocument)
        {
            document.Regenerate();
        }
        // The model name as UTF-8 bytes is handed to every writer that embeds file info: rooms,
        // sheet document, grid index and sheet bundles.
        byte[] infoFile = Encoding.UTF8.GetBytes(DBConfig.ModelName);

        string modelName = GetModelFileName(document);
        Logger.Info(string.Format(StringResolver.ResolveString(-1736920746), new object[] { DBConfig.FileCount, DBConfig.FailedCount, modelName, DBConfig.Generation }), null);

        SelfCheckResponse = new ViewOptions();

        int nTriangles = 0;
        int nComps = 0;
        int nRooms = 0;
        double area = 0d;
        string exportResultString = string.Empty;

        string footprintXml = null;
        // completedSteps records how far the export got and is returned with every outcome, so a
        // caller can tell at which stage a failure happened.
        List<ElementBlockKind> completedSteps = new List<ElementBlockKind>();
        List<DrawingRecord> drawings = new List<DrawingRecord>();
        Dictionary<long, ExportRoomInfo> roomDataSet = new Dictionary<long, ExportRoomInfo>();
        List<ExportRoomInfo> roomDataList = new List<ExportRoomInfo>();
        // This is a deferred LINQ query, so it is evaluated again each time it is enumerated (here
        // at validation and at upload completion) and reflects the lists' contents at that moment.
        // Pending changes come first, then regular changes, keeping only Delete entries.
        IEnumerable<ModelUploadJob.ChangeRecord> deletedChanges = DBConfig.PendingChanges.Concat(DBConfig.Changes)
            .Where(change => change.Kind == ModelUploadJob.ChangeRecord.ChangeKind.Delete);
        Dictionary<string, string> filesToDelete = new Dictionary<string, string>();
        Dictionary<string, string> viewsErrorMessages = new Dictionary<string, string>();
        Dictionary<string, string> calbedexFileIds = new Dictionary<string, string>();
        // result is the main model record and stays null unless the job is dirty; later reference
        // comparisons with it pick out the main model among all results.
        CadFileRecord result = null;
        List<CadFileRecord> results = new List<CadFileRecord>();
        bool any3DFile = false;
        ModelExporter exporter;

        try
        {
            exporter = DBConfig.CreateCredentials();
            // The view options returned here supply the triangle quota (GetOrder, GetPriority) and
            // the GetDefault flag that decides level remapping; a null reply ends the export at
            // once.
            SelfCheckResponse = exporter.GetViewOptions(DBConfig.FileCount, new int?(DBConfig.FailedCount));

            if (SelfCheckResponse == null)
            {
                Logger.Error(StringResolver.ResolveString(-1736920944), null);
                return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736838227), completedSteps, exportResultString);
            }

            string versionInformation;
            // A true return means the status checks found a reason to stop; the step marker is
            // added before returning so the outcome shows the checks were reached.
            if (UploadStatusChecks(DBConfig, SelfCheckResponse, out versionInformation))
            {
                completedSteps.Add(ElementBlockKind.EXPORTVIEWS);
                return ExportOutcome.FromStatus(ModelStatus.Error, versionInformation, completedSteps, exportResultString);
            }

            if (DBConfig.CadSettings != null)
            {
                if (DBConfig.CadSettings.UploadAllHiddden)
                {
                    Logger.Info(StringResolver.ResolveString(-1736920868), null);
                    // When UploadAllHiddden is set, the job's file list is replaced before
                    // validation, so the checks below and any3DFile both see the new list.
                    DBConfig.Files = UploadSheetFiles(DBConfig);
                }

                Logger.Info(StringResolver.ResolveString(-1736887171), null);

                // Validation gets the authors of every deleted change and returns the offending
                // entries; null or an empty list means everything passed.
                List<string> invalidFileExtension =
                    ValidateUpload(DBConfig,
                    deletedChanges.Select(change => change.Author).ToList());

                if (invalidFileExtension != null && invalidFileExtension.Any())
                {
                    // Outside developer mode any invalid entry stops the export. With message
                    // boxes the user is shown the list and the outcome is Canceled; without them
                    // it is Error with the same joined list as message.
                    if (!DBConfig.Context.IsDeveloperMode())
                    {
                        if (ShowMessageBoxes)
                        {
                            System.Windows.MessageBox.Show(StringResolver.ResolveString(-1736921034) + string.Join(StringResolver.ResolveString(-1736853736), invalidFileExtension), StringResolver.ResolveString(-1736920483));
                            return ExportOutcome.FromStatus(ModelStatus.Canceled, string.Join(StringResolver.ResolveString(-1736853736), invalidFileExtension), completedSteps, exportResultString);
                        }
                        else
                        {
                            return ExportOutcome.FromStatus(ModelStatus.Error, string.Join(StringResolver.ResolveString(-1736853736), invalidFileExtension), completedSteps, exportResultString);
                        }

                    }
                    else if (invalidFileExtension.Count() > 1 || !invalidFileExtension.Contains(StringResolver.ResolveString(-1736879835)))
                    {
                        if (ShowMessageBoxes)
                        {
                            System.Windows.MessageBox.Show(StringResolver.ResolveString(-1736921034) + string.Join(StringResolver.ResolveString(-1736853736), invalidFileExtension), StringResolver.ResolveString(-1736920483));
                            return ExportOutcome.FromStatus(ModelStatus.Canceled, string.Join(StringResolver.ResolveString(-1736853736), invalidFileExtension), completedSteps, exportResultString);
                        }
                        else
                        {
                            return ExportOutcome.FromStatus(ModelStatus.Error, string.Join(StringResolver.ResolveString(-1736853736), invalidFileExtension), completedSteps, exportResultString);
                        }
                    }
                }

                any3DFile = DBConfig.Files.Any();

                // Sheet info is looked up only when there are files, the log text box setting is
                // on and no EndLevel has been stored yet, so an existing EndLevel is never
                // overwritten here.
                if (any3DFile && DBConfig.CadSettings.ShowUploadLogTextBox && !DBConfig.EndLevel.HasValue)
                {
                    Tuple<EntityId?, string> changeIndex = GetSheetInfo(DBConfig, DBConfig.Phase);

                    if (changeIndex.Item2 != null) //There is an error
                    {
                        if (ShowMessageBoxes)
                        {
                            System.Windows.MessageBox.Show(changeIndex.Item2, StringResolver.ResolveString(-1736920483));
                            return ExportOutcome.FromStatus(ModelStatus.Canceled, changeIndex.Item2, completedSteps, exportResultString);
                        }
                        else
                        {
                            return ExportOutcome.FromStatus(ModelStatus.Error, changeIndex.Item2, completedSteps, exportResultString);
                        }
                    }
                    // The stored EndLevel is later passed to UploadCadFile together with
                    // StartLevel.
                    DBConfig.EndLevel = changeIndex.Item1;
                }
            }

            // EXPORT ==============================

            Logger.Info(StringResolver.ResolveString(-1736920985), null);

            // The main model record is built only for a dirty job; a job that is not dirty uploads
            // just the per-change view and sheet records.
            if (DBConfig.IsDirty)
            {
                result = new CadFileRecord();

                string roomExportLog;
                ElementRecord rooms;
                //Export Rooms, Furniture and Spaces:
                if (!DBConfig.IsPublished && DBConfig.HasChanges)
                {
                    result.IsRevit = true;
                    completedSteps.Add(ElementBlockKind.EXPORTROOMS);
                    Logger.Info(StringResolver.ResolveString(-1736921017), null);

                    rooms = ExtractSheetGeometry(document, infoFile, result.GetRootPath(), DBConfig.Title, DBConfig.GetLevelNames(), DBConfig.Description, out area, out roomExportLog, out nComps, out nRooms, XyzPointExtensions.ToXYZ(offset));

                    if (rooms != null && nComps > 0)
                    {
                        result.Documents.Add(rooms);
                    }

                    exportResultString += roomExportLog;
                }

                // FileSize's value, when present, is converted to an element id and looked up;
                // anything that is not a View3D leaves view null and skips the whole 3D branch.
                View3D view = DBConfig.FileSize.HasValue ? DBConfig.GetDocument().GetElement(ElementIdConverter.ToElementId(DBConfig.FileSize.Value)) as View3D : null;

                if (view != null)
                {
                    result.IsRevit = true;
                    ElementIndexTable indexTable = new ElementIndexTable();
                    completedSteps.Add(ElementBlockKind.EXPORT3D);

                    Logger.Info(StringResolver.ResolveString(-1736917075) + view.Name + StringResolver.ResolveString(-1736854329), null);
                    string modelFileName = StringResolver.ResolveString(-1736917072);
                    // The same DocumentContext instance is shared by the geometry export and
                    // WriteSheetDocument, and its ProcessedElements count is read after the
                    // geometry pass.
                    DocumentContext switchId = new DocumentContext(XyzPointExtensions.ToXYZ(offset));
                    GeometryExporter threeD = new GeometryExporter();
                    threeD.ElementIndexes = indexTable;
                    double modelArea = 0d;
                    List<XYZ> viewDirections = new List<XYZ>();

                    // The call writes the geometry file under the record's root path and returns
                    // the triangle count. It also fills modelArea and viewDirections, which feed
                    // the model file entry and the oriented box fit below.
                    nTriangles = threeD.ExportGeometry(document, Path.Combine(result.GetRootPath(), modelFileName), false, SyncDocument, view, out modelArea, viewDirections, 1f, XyzPointExtensions.ToXYZ(offset), switchId);
                    if (switchId.ProcessedElements > 0)
                    {
                        Logger.Info(StringResolver.ResolveString(-1736917120) + switchId.ProcessedElements.ToString() + StringResolver.ResolveString(-1736917093), null);
                    }

                    Logger.Info(StringResolver.ResolveString(-1736917043), null);

                    string orientedBox;
                    // The fit uses the negated offset and yields two strings: orientedBox is
                    // stored in the model file entry and footprintXml is sent with the main upload
                    // context.
                    FitOrientedBox(viewDirections, -offset, 0.5, origin, elevation, out orientedBox, out footprintXml);
                    // The own footprint is parsed with 20 as the second argument, while other
                    // models' footprints below are parsed with 0.
                    BoundingBox2 footprint = ParseFootprintXml(footprintXml, 20d);

                    if (ShowMessageBoxes)
                    {
                        Logger.Info(StringResolver.ResolveString(-1736917036), null);
                        int similarlabelledViews = 0;
                        int otherLabelledView = 0;
                        // Every other revision of this model with a stored footprint is sorted
                        // into an overlapping or non-overlapping tally; the entry whose revision
                        // index equals FailedCount is skipped.
                        foreach (ModelRecord model in exporter.GetModels(DBConfig.FileCount))
                        {
                            if (DBConfig.FailedCount != model.GetRevisionIndex())
                            {
                                if (!string.IsNullOrEmpty(model.GetFootprint()?.GetXml()))
                                {
                                    try
                                    {
                                        BoundingBox2 otherFootprint = ParseFootprintXml(model.GetFootprint().GetXml(), 0d);
                                        if (footprint.Intersects(otherFootprint))
                                        {
                                            similarlabelledViews++;
                                        }
                                        else
                                        {
                                            otherLabelledView++;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        // The prompt appears only when at least one other footprint was compared
                        // and none overlapped. Answering Yes cancels with null steps and log text;
                        // No continues the export.
                        if (otherLabelledView > 0 && similarlabelledViews == 0 && MessageBox.Show(StringResolver.ResolveString(-1736917193), StringResolver.ResolveString(-1736917350), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            return ExportOutcome.FromStatus(ModelStatus.Canceled, StringResolver.ResolveString(-1736917274), null, null);
                        }
                    }
                    completedSteps.Add(ElementBlockKind.VALIDATION_COMPLEXITY);
                    Logger.Info(StringResolver.ResolveString(-1736917261), null);

                    // A hard cap of 120,000,000 triangles applies regardless of the project's
                    // quota.
                    if (nTriangles > 120000000)
                    {
                        return ExportOutcome.FromStatus(ModelStatus.Error, TriangleCountFormatter.FormatLimitExceeded(nTriangles), completedSteps, exportResultString);
                    }

                    // The quota check adds the triangles already counted by GetOrder to this
                    // export. For example, with 9,000,000 new triangles, an order of 3,000,000 and
                    // a priority of 10,000,000, the total 12,000,000 exceeds the limit and the
                    // message reports Ceiling(12,000,000 × 100 / 10,000,000 − 100) = 20 percent
                    // over.
                    if (nTriangles + SelfCheckResponse.GetOrder() > SelfCheckResponse.GetPriority())
                    {
                        return ExportOutcome.FromStatus(ModelStatus.Error, string.Format(StringResolver.ResolveString(-1736917289), Math.Ceiling((nTriangles + SelfCheckResponse.GetOrder()) * 100d / SelfCheckResponse.GetPriority() - 100d)) + StringResolver.ResolveString(-1736853736) + string.Format(StringResolver.ResolveString(-1736917475), SelfCheckResponse.GetPriority()) + StringResolver.ResolveString(-1736853736) + string.Format(StringResolver.ResolveString(-1736917434), SelfCheckResponse.GetOrder()) + StringResolver.ResolveString(-1736853736) + string.Format(StringResolver.ResolveString(-1736917600), nTriangles) + StringResolver.ResolveString(-1736917632), completedSteps, exportResultString);
                    }

                    completedSteps.Add(ElementBlockKind.PROPERTIES);
                    Logger.Info(StringResolver.ResolveString(-1736917742), null);
                    // The sheet document is always added to the record, unlike the grid/level
                    // index and parameter files, which are added only when non-null.
                    ElementRecord viewPropsSketchup = WriteSheetDocument(document, infoFile, result.GetRootPath(), indexTable, view, switchId);
                    result.Documents.Add(viewPropsSketchup);
                    // A failure while building the grid/level index is only logged; the export
                    // goes on without that file.
                    try
                    {
                        Logger.Info(StringResolver.ResolveString(-1736917643), null);
                        ExportPropertiesFile viewProps = CreateGridLevelIndex(document, result.GetRootPath(), infoFile, offset);
                        if (viewProps != null)
                        {
                            result.Documents.Add(viewProps);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.Message, e);
                    }

                    int failedParameters;
                    // Parameter export keeps going past individual failures, reports their count
                    // through failedParameters and logs them as an error without stopping.
                    ElementRecord parameterFile = ExportParameterFile.Create(document, result.GetRootPath(), indexTable, view, offset, out failedParameters);
                    if (failedParameters > 0)
                    {
                        Logger.Error(StringResolver.ResolveString(-1736917120) + failedParameters.ToString() + StringResolver.ResolveString(-1736917693), null);
                    }
                    if (parameterFile != null)
                    {
                        result.Documents.Add(parameterFile);
                    }

                    // The element count comes from the index table filled by the geometry and
                    // property passes. At 16,777,216 (2^24) or more a dialog is shown, but the
                    // export still continues.
                    int elementCount = indexTable.GetCount();
                    if (elementCount >= 16777216)
                    {
                        TaskDialog.Show(StringResolver.ResolveString(-1736841953), StringResolver.ResolveString(-1736841205));
                    }

                    ExportModelFile modelFile = new ExportModelFile(modelFileName, elementCount, nTriangles, modelArea, orientedBox);
                    modelFile.IsSelected = true;
                    // Each record may hold at most one selected document, and that one is the
                    // model file, so any earlier selected document is treated as a broken state
                    // and throws.
                    if (result.Documents.Any(record => record.IsSelected))
                    {
                        throw new Exception(StringResolver.ResolveString(-1736917879) + result.Source + StringResolver.ResolveString(-1736917865) + result.Documents.First(record => record.IsSelected).FileName + StringResolver.ResolveString(-1736917819) + modelFile.FileName);
                    }
                    result.Documents.Add(modelFile);
                    // ManifestFileName names the file the upload phase reads from the root path
                    // and sends in chunks.
                    result.ManifestFileName = modelFile.FileName;

                    XElement viewElement = new XElement(StringResolver.ResolveString(-1736917806));
                    viewElement.SetAttributeValue(StringResolver.ResolveString(-1736917806), view.Name);
                    viewElement.SetAttributeValue(StringResolver.ResolveString(-1736917979), view.DetailLevel);
                    result.ExtraElements.Add(viewElement);
                }
                else
                {
                    // Without a 3D view the triangle count is reset to 0, so the main upload
                    // context reports no triangles.
                    nTriangles = 0;
                    Logger.Warning(StringResolver.ResolveString(-1736917961), null);
                }

                // Exactly one of three things completes the main record: the single file marked
                // ModelFile (Single throws if several are marked), else a metadata file when the
                // job is valid and not yet cancelled, else the export fails.
                if (any3DFile && DBConfig.Files.Exists(file => file.ModelFile))
                {
                    BoxCADFile cadFile = DBConfig.Files.Single(file => file.ModelFile);
                    ExportResult5 uploadedFile = UploadCadFile(result.GetRootPath(), cadFile, null, DBConfig.EndLevel, DBConfig.StartLevel);
                    result.Documents.Add(uploadedFile);
                }
                else if (DBConfig.IsValid && !DBConfig.IsCancelled)
                {
                    ExportResult5 metadataFile = ExportFmMetadata(result.GetRootPath(), DBConfig);
                    result.Documents.Add(metadataFile);
                    // Setting IsCancelled after writing metadata means a later run on the same job
                    // takes the error branch instead of writing metadata again.
                    DBConfig.IsCancelled = true;
                }
                else
                {
                    return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736917990), completedSteps, exportResultString);
                }

                result.Source = internalModelId;
                // The comment starts as the view's UniqueId, or empty, and the XML payload is
                // appended to it during packaging.
                result.Comment = view != null ? view.UniqueId : string.Empty;
                results.Add(result);
            }

            Dictionary<string, string> kayMap = new Dictionary<string, string>();
            // The map from link id to extracted attribute is built only when the flag is set;
            // links whose content yields no attribute are left out. A duplicate id makes Add
            // throw, which the general handler turns into an Error outcome.
            if (DBConfig.IsEnabledFlag)
            {
                ProjectData terms = DBConfig.CreateCredentials().GetProjectData(DBConfig.FileCount, new int?(DBConfig.FailedCount));
                foreach (ExportLinkItem term in terms.GetSourceFiles().Concat(terms.GetOutputFiles()))
                {
                    string key = ExtractXmlAttribute(term.GetContent());
                    if (key != null)
                    {
                        kayMap.Add(term.GetId(), key);
                    }
                }
            }

            if (!DBConfig.IsPublished)
            {
                // Step markers distinguish view changes (pending) from sheet changes; both kinds
                // are processed in one loop, pending changes first.
                if (DBConfig.Changes.Count > 0 || DBConfig.PendingChanges.Count > 0)
                {
                    if (DBConfig.PendingChanges.Count > 0)
                    {
                        completedSteps.Add(ElementBlockKind.EXPORTVIEWS);
                    }
                    if (DBConfig.Changes.Count > 0)
                    {
                        completedSteps.Add(ElementBlockKind.EXPORTSHEETS);
                    }
                    Logger.Info(StringResolver.ResolveString(-1736918110) + DBConfig.SecondaryReference?.ToString() + StringResolver.ResolveString(-1736918133) + DBConfig.PrimaryReference?.ToString() + StringResolver.ResolveString(-1736854329), null);

                    foreach (ModelUploadJob.ChangeRecord change in DBConfig.PendingChanges.Concat(DBConfig.Changes))
                    {
                        // Deletions are not exported here; their titles go to CompleteUpload
                        // through deletedChanges.
                        if (change.Kind != ModelUploadJob.ChangeRecord.ChangeKind.Delete)
                        {
                            // Sheets use the secondary reference entry and every other element
                            // uses the primary one.
                            ModelUploadJob.ReferenceEntry reference = document.GetElement(ElementIdConverter.ToElementId(change.RecordId)) is ViewSheet ? DBConfig.SecondaryReference : DBConfig.PrimaryReference;
                            CadFileRecord viewres = new CadFileRecord();
                            string errorString = string.Empty;

                            // A change may go ahead only if an uploaded file matches it or the job
                            // is valid; otherwise the whole export stops with an error.
                            if (!(any3DFile && DBConfig.Files.Exists(file => MatchesExternalId(file, change))) && !DBConfig.IsValid)
                            {
                                return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736917990), completedSteps, exportResultString);
                            }

                            // ExportSheetBundle fills viewres and the shared drawing and room
                            // collections. Through its ref arguments it can add to filesToDelete
                            // and viewsErrorMessages and set errorString, which is then used as
                            // the record's payload key.
                            ExportSheetBundle(change, viewres, DBConfig, reference, infoFile, origin, elevation, drawings, roomDataList, roomDataSet, ref filesToDelete, ref errorString, kayMap, ref viewsErrorMessages);
                            // Records whose title was put into filesToDelete are dropped.
                            if (!filesToDelete.ContainsKey(change.RecordTitle))
                            {
                                // A record is also dropped when the map holds an entry for this
                                // author equal to the errorString just produced.
                                if (!kayMap.ContainsKey(change.Author) || kayMap[change.Author] != errorString)
                                {
                                    viewres.Source = change.RecordTitle;
                                    viewres.Comment = null;
                                    if (change.SourceViewId.HasValue && change.SourceViewId.Value > 0L)
                                    {
                                        // When a positive source view id exists, its UniqueId
                                        // replaces the null comment; the element is assumed to
                                        // exist, since a missing one would throw and end in the
                                        // general handler.
                                        viewres.Comment = document.GetElement(ElementIdConverter.ToElementId(change.SourceViewId.Value)).UniqueId;
                                    }
                                    // The errorString is stored under the record title so
                                    // packaging can pass it to BuildXmlPayload; a repeated title
                                    // would make Add throw.
                                    calbedexFileIds.Add(viewres.Source, errorString);
                                    results.Add(viewres);
                                }
                            }
                        }
                    }
                }
            }

            // The dialog lists a single name in one phrasing and several names joined in another.
            // Anything but OK cancels the whole export with null steps and log text.
            if (filesToDelete.Count > 0 & ShowMessageBoxes)
            {
                string identifierString = string.Empty;
                if (filesToDelete.Count == 1)
                {
                    identifierString = StringResolver.ResolveString(-1736918128) + filesToDelete.Values.First() + StringResolver.ResolveString(-1736918020);
                }
                else if (filesToDelete.Count > 1)
                {
                    identifierString = StringResolver.ResolveString(-1736918066) + string.Join(StringResolver.ResolveString(-1736887642), filesToDelete.Values) + StringResolver.ResolveString(-1736918053);
                }
                if (MessageBox.Show(identifierString + StringResolver.ResolveString(-1736918234), StringResolver.ResolveString(-1736918145), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    return ExportOutcome.FromStatus(ModelStatus.Canceled, StringResolver.ResolveString(-1736918197), null, null);
                }
            }

            // When the default flag is set, roomDataList is rebuilt from the drawings and the room
            // set; otherwise it stays as ExportSheetBundle filled it.
            if (SelfCheckResponse.GetDefault())
            {
                ApplyLevelRemap(DBConfig, drawings, roomDataSet, out roomDataList);
            }

            completedSteps.Add(ElementBlockKind.PACKAGING);
            // Every record, main and per-change alike, gets the same project name, XML tags, code,
            // origin, elevation, unit and room list before its archive is written.
            foreach (CadFileRecord res in results)
            {
                res.ProjectName = modelName;
                res.ExtraElements.AddRange(xmlTags);
                res.ProjectCode = DBConfig.ModelName;
                res.Origin = origin;
                res.Elevation = elevation;
                res.Unit = offset;
                res.Levels = roomDataList;

                // Records without a stored errorString still get a payload, built from null.
                if (calbedexFileIds.ContainsKey(res.Source))
                {
                    res.Comment += DBConfig.BuildXmlPayload(calbedexFileIds[res.Source]);
                }
                else
                {
                    res.Comment += DBConfig.BuildXmlPayload(null);
                }

                // Export writes the record's archive, stamped with the host application's version
                // name and build, to the path the upload phase reads through ArchivePath.
                res.Export(document.Application.VersionName + StringResolver.ResolveString(-1736837719) + document.Application.VersionBuild);
            }

            Logger.Verbose(StringResolver.ResolveString(-1736849101), null);

            long totalSize = results.Sum(GetFileSize);
            // The limit is 750 × 1024 × 1024 = 786,432,000 bytes across all archives. The message
            // shows whole megabytes by integer division, so 800,000,000 bytes is reported as 762.
            if (totalSize > 750L * 1024 * 1024)
            {
                throw new ExportLimitException(string.Format(StringResolver.ResolveString(-1736918353), totalSize / 1024L / 1024L, ServicesConfiguration.MaximumFileSize / 1024 / 1024));
            }

            // In developer mode the run stops after packaging and before any upload, returning
            // Error.
            if (DBConfig.Context.IsDeveloperMode())
            {
                MessageBox.Show(StringResolver.ResolveString(-1736918333));
                return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736918475), completedSteps, exportResultString);
            }
        }
        catch (UploadProcessorBase<ExportRequest2>.ExportDataException supportException)
        {
            Logger.Critical(supportException.GetType()?.ToString() + StringResolver.ResolveString(-1736918511), supportException);
            return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736918425) + supportException.Message, completedSteps, exportResultString);
        }
        catch (ExportLimitException friendlyException)
        {
            Logger.Critical(string.Format(StringResolver.ResolveString(-1736918599), friendlyException.GetType()), friendlyException);
            return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736918645) + friendlyException.Message, completedSteps, exportResultString);
        }
        catch (ServerException serverException)
        {
            Logger.Critical(StringResolver.ResolveString(-1736849154) + serverException.ErrorCode + StringResolver.ResolveString(-1736853839) + serverException.Message, serverException);
            return ExportOutcome.FromStatus(ModelStatus.Error, serverException.Message, completedSteps, exportResultString);
        }
        catch (ApiClientBase.ServiceException serviceException)
        {
            Logger.Critical(StringResolver.ResolveString(-1736849154) + serviceException.ErrorCode + StringResolver.ResolveString(-1736853839) + serviceException.Message, serviceException);
            return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736918550), completedSteps, exportResultString);
        }
        catch (MissingMemberException missingMemberException)
        {
            // For missing members the log also lists the loaded assembly names, and the exception
            // itself is not attached.
            Logger.Critical(string.Format(StringResolver.ResolveString(-1736918743), new object[] { missingMemberException.GetType(), missingMemberException.Message, Environment.NewLine, JoinAssemblyNames() }), null);
            return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736918720), completedSteps, exportResultString);
        }
        catch (OutOfMemoryException outOfMemEx)
        {
            Logger.Critical(string.Format(StringResolver.ResolveString(-1736918881), outOfMemEx.GetType(), outOfMemEx.Message), outOfMemEx);
            return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736918847), completedSteps, exportResultString);
        }
        catch (Exception ex)
        {
            Logger.Critical(string.Format(StringResolver.ResolveString(-1736918881), ex.GetType(), ex.Message), ex);
            return ExportOutcome.FromStatus(ModelStatus.Error, StringResolver.ResolveString(-1736918945), completedSteps, exportResultString);
        }
        // Upload ===============================
        try
        {
            Logger.Verbose(StringResolver.ResolveString(-1736887215), null);
            completedSteps.Add(ElementBlockKind.UPLOADING);
            List<global::ExportContext2> filesToUpload = new List<global::ExportContext2>();
            int totalFileSize = 0;
            int fileSizeInKilobytes;
            foreach (CadFileRecord res in results)
            {
                // Each archive is read fully into memory and then deleted from disk. A failed
                // delete is only logged, and the bytes already read are still uploaded.
                byte[] file = File.ReadAllBytes(res.ArchivePath);
                string fileSizeMessage = StringResolver.ResolveString(-1736844791);
                fileSizeInKilobytes = file.Length / 1024;
                Logger.Info(fileSizeMessage + fileSizeInKilobytes.ToString() + StringResolver.ResolveString(-1736844605), null);
                try
                {
                    File.Delete(res.ArchivePath);
                }
                catch (Exception e)
                {
                    Logger.Error(StringResolver.ResolveString(-1736923243) + res.ArchivePath + StringResolver.ResolveString(-1736923192) + e.Message, e);
                }
                totalFileSize += file.Length;
                // At most one selected document per record is allowed here as well, just before
                // the record is turned into an upload context.
                if (res.Documents.Count(record => record.IsSelected) > 1)
                {
                    throw new Exception(StringResolver.ResolveString(-1736844779) + res.Source);
                }

                global::ExportContext2 fileToUpload = new global::ExportContext2()
                {
                    // result is compared by reference, so only the main model record gets the
                    // footprint and, below, the triangle, room and component counts and the
                    // main-model flag; when result is null no context matches.
                    Footprint = res == result ? footprintXml : null,
                    FileAsByteArray = file,
                    InternalModelId = res.Source,
                    ExternalModelId = res.Comment,
                    Header = res.Header,
                };

                // filesToUpload is filled in the same order as results, so index i refers to the
                // same record in both lists during the chunk upload.
                filesToUpload.Add(fileToUpload);

                if (res == result)
                {
                    fileToUpload.TriangleCount = nTriangles;
                    fileToUpload.RoomCount = nRooms;
                    fileToUpload.ComponentCount = nComps;
                    fileToUpload.SetMainModel(true);
                }
            }

            ExportOptions options = DBConfig.Context.Options;
            ChunkUploader uploader = new ChunkUploader(options.GetUploadUrl(), 20);
            string exportErrorMsg = string.Empty;
            ModelStatus exportStatus = ModelStatus.Success;
            string projectId = DBConfig.ProjectId;
            options = DBConfig.Context.Options;
            ModelExporter session = new UploadSession(projectId, options.AccessToken, 20);

            string text = StringResolver.ResolveString(-1736844553);
            fileSizeInKilobytes = totalFileSize / 1024;
            Logger.Info(text + fileSizeInKilobytes.ToString() + StringResolver.ResolveString(-1736844605), null);

            try
            {
                // The session steps must run in this order: start, reserve ids, upload the files
                // in chunks, then complete. Any exception here is caught below and mapped to a
                // status.
                session.StartUpload();
                // The number of ids reserved is the number of records that have any enabled
                // document or are marked IsRevit.
                int fileCount = results.Count(res => res.Documents.Any(IsRecordEnabled) || res.IsRevit);
                List<string> fileIds = session.ReserveFileIds(DBConfig.RetryCount, new UploadSlotRequest(fileCount));
                int fileIdIndex = 0;

                for (int i = 0; i < filesToUpload.Count; i++)
                {
                    global::ExportContext2 fileToUpload = filesToUpload[i];
                    CadFileRecord writer = results[i];
                    // fileIdIndex advances only when a record is actually uploaded, so reserved
                    // ids are handed out in order to uploaded records only. Contexts of other
                    // records keep no FileId.
                    if (writer.Documents.Any(record => IsRevitExport(record, writer)))
                    {
                        string filename = Path.Combine(writer.GetRootPath(), writer.ManifestFileName);
                        string fileId = fileIds[fileIdIndex];
                        byte[] content = File.ReadAllBytes(filename);
                        // The hash is computed from the exact bytes sent, and the upload is made
                        // under the manifest file's bare name.
                        string fileHash = FileHasher.ComputeHash(content);
                        uploader.UploadFile(content, Path.GetFileName(filename), fileId, fileHash);
                        fileToUpload.FileId = fileId;
                        fileIdIndex++;
                    }
                }

                // Completion receives every upload context, including those without a FileId,
                // along with the room list and the titles of deleted changes evaluated from the
                // deferred query.
                session.CompleteUpload(roomDataList.ToList(), filesToUpload.ToList(), deletedChanges.Select(change => change.RecordTitle).ToList(), DBConfig.FileCount, new int?(DBConfig.FailedCount), DBConfig.IsPublished, DBConfig.Revision, modelName, DBConfig.ModelName, DBConfig.Template);
            }
            catch (TimedTask.ValidationException2 validationException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736923174);
                exportStatus = ModelStatus.Error;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + validationException.Message, validationException);
            }
            catch (AuthenticationException authenticationException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736923381);
                exportStatus = ModelStatus.Unauthorized;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + authenticationException.Message, authenticationException);
            }
            catch (ClientException clientException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736923174);
                exportStatus = ModelStatus.Error;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + clientException.Message, clientException);
            }
            catch (ServerException serverException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736843012);
                exportStatus = ModelStatus.Error;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + serverException.Message, serverException);
            }
            catch (ChangeDuringUploadException changeDuringUploadException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736843012);
                exportStatus = ModelStatus.Error;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + changeDuringUploadException.Message, changeDuringUploadException);
            }
            catch (UploadInProgressException uploadInProgressException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736843012);
                exportStatus = ModelStatus.Error;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + uploadInProgressException.Message, uploadInProgressException);
            }
            catch (ApiClientBase.AccessException accessDeniedException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736842847);
                exportStatus = ModelStatus.Unavailable;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + accessDeniedException.Message, accessDeniedException);
            }
            catch (ApiClientBase.NetworkException networkException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736842860);
                exportStatus = ModelStatus.Unavailable;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + networkException.Message, networkException);
            }
            catch (ApiClientBase.ServiceException serviceException)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736923322);
                exportStatus = ModelStatus.Error;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + serviceException.Message, serviceException);
            }
            catch (Exception exception)
            {
                exportErrorMsg = StringResolver.ResolveString(-1736842860);
                exportStatus = ModelStatus.Unavailable;
                Logger.Error(exportErrorMsg + StringResolver.ResolveString(-1736853839) + exception.Message, exception);
            }

            Logger.Verbose(StringResolver.ResolveString(-1736923515), null);

            // Any caught session failure returns its status and message; only an uninterrupted
            // session adds the COMPLETE step.
            if (exportStatus != ModelStatus.Success)
            {
                return ExportOutcome.FromStatus(exportStatus, exportErrorMsg, completedSteps, exportResultString);
            }

            completedSteps.Add(ElementBlockKind.COMPLETE);
            return ExportOutcome.Completed(exportResultString, completedSteps);
        }
        catch (Exception ex)
        {
            Logger.Error(ex.GetType()?.ToString() + StringResolver.ResolveString(-1736849249), ex);
            return ExportOutcome.FromStatus(ModelStatus.Unavailable, StringResolver.ResolveString(-1736923415), completedSteps, exportResultString);
        }
        finally
        {
            // Cleanup temporary directories
            foreach (CadFileRecord res in results)
            {
                // Each record is disposed when the upload phase exits, whether by success, a
                // mapped failure or this handler.
                res.Dispose();
            }
        }
    }
}
