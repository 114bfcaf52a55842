/*
 * Drives a Revit model export. StartExport signs the user in, builds the shared API client and
 * user session, loads the viewer window, and then hands the active document to RunExportJob.
 * RunExportJob checks the model file name, license status and base points, computes a centroid and
 * a base-point transform, shows the viewer, and repeats ExportAndUpload while the outcome asks for
 * a retry. Static fields carry state between calls: ApiClient and CurrentUser are set in
 * StartExport and read by the folder and identifier helpers. LastOutcome, together with the cached
 * project id and file count, is handed to OnIdling, which reports the result once Revit goes idle.
 * UploadCadFile and ExportFmMetadata each serialise a metadata object into a single XML document
 * in a given folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Calbedex.Plugins.Core.Logging;
using Calbedex.Plugins.Core.RPC;
using App.Cad.Api;
using Element = Autodesk.Revit.DB.Element;
using ElementFilter = Autodesk.Revit.DB.ElementFilter;

public sealed partial class SheetExporter
{
    public static bool IsEnabled;

    public static Autodesk.Revit.DB.Units DocumentUnits;

    /// <summary>
    /// Shared API client, created in StartExport; the fallback paths of GetSessionFolder and
    /// GetUserIdentifier, and RunExportJob and OnIdling, dereference it, so they need StartExport
    /// to have set it first.
    /// </summary>
    internal static global::ExportContext ApiClient;

    /// <summary>
    /// Set only when the client is online and authentication succeeds; while it is null, the
    /// helpers below fall back to ApiClient settings or to the caller's value.
    /// </summary>
    public static UserSession2 CurrentUser;
    /// <summary>
    /// Project id and file count of the upload job, captured at the end of StartExport so that
    /// OnIdling can build its ExportJob.
    /// </summary>
    private static string cachedToken;
    private static int cachedVersion;

    public static string DefaultKey = StringResolver.ResolveString(-1736919727);

    private static System.Windows.Media.ImageSource cachedIconSmall = null;
    private static System.Windows.Media.ImageSource cachedIconLarge = null;

    /// <summary>
    /// Outcome passed from StartExport to OnIdling, which clears it after use.
    /// </summary>
    public static ExportOutcome LastOutcome = null;
    private static int nextViewId = 1;

    internal static Dictionary<Autodesk.Revit.DB.View, int> ViewIndexMap = new Dictionary<Autodesk.Revit.DB.View, int>();

    /// <summary>
    /// Copies the file's identifiers, properties, status, PDF path, log id and package id into a
    /// BoxUploadMetaData, serialises it and saves it under a fixed file name in folder; the
    /// returned result carries only that file name.
    /// </summary>
    public static ExportResult5 UploadCadFile(string folder, BoxCADFile file, string pdfPath, EntityId? uploadLogId, EntityId? packageId)
    {
        var metaData = new BoxUploadMetaData
        {
            Filename = file.Name,
            FolderID = file.FolderID,
            MasterID = file.MasterID,
            AreaFileID = file.AreaFileID
        };
        // Each property is mapped through a cached delegate to a key/value pair; ToList
        // materialises the list before serialisation.
        metaData.Properties = file.Properties
            .Select<BoxCADProperty, KeyValueRPC_IDString>(DelegateCache.DelegateHandlers.ToKeyValue)
            .ToList();
        metaData.StatusCodeID = file.SelectedStatusID;
        metaData.DbePdfFilePath = pdfPath;
        metaData.UploadLogID = uploadLogId;
        metaData.SelectedPackageID = packageId;

        // ExportFmMetadata resolves the same file name, so both methods write to the same path
        // when given the same folder.
        string fileName = StringResolver.ResolveString(-1736847367);
        string path = Path.Combine(folder, fileName);
        var writer = new MetadataXmlWriter();
        XElement element = writer.Write(metaData, fileName);
        var document = new XDocument();
        document.Add(element);
        document.Save(path);
        return new ExportResult5(fileName);
    }

    /// <summary>
    /// Builds FM metadata from the job: each Parameters tuple becomes a room mapping, and each Tags
    /// tuple becomes a room-to-level pair with Item1 as the room and Item2 as the level unique id.
    /// </summary>
    public static ExportResult5 ExportFmMetadata(string folder, ModelUploadJob job)
    {
        var metaData = new FmMetaData();
        metaData.RoomMappings = job.Parameters
            .Select<Tuple<string, string>, RevitFmRoomMapping>(DelegateCache.DelegateHandlers.ToRoomMapping)
            .ToList();
        metaData.RoomLevelMappings = job.Tags
            .Select(mapping => new RoomLevelMapping
            {
                RoomUniqueId = mapping.Item1,
                LevelUniqueId = mapping.Item2
            })
            .ToList();
        metaData.SubmitChanges = job.IsActive;
        metaData.UpdateAreas = job.IsReady;
        // ManualFmImport is always true here, while the other flags and the building base id are
        // copied from the job.
        metaData.ManualFmImport = true;
        metaData.BuildingBaseId = job.UploadedCount;

        string fileName = StringResolver.ResolveString(-1736847367);
        string path = Path.Combine(folder, fileName);
        var writer = new MetadataXmlWriter();
        XElement element = writer.Write(metaData, fileName);
        var document = new XDocument();
        document.Add(element);
        document.Save(path);
        return new ExportResult5(fileName);
    }

    /// <summary>
    /// Emits one XML element per non-type BasePoint, holding its survey position, angle,
    /// bounding-box centre and shared flag. basePoint and rotation stay at zero unless a non-shared
    /// point with a bounding box is found. A quarter turn is added to rotation at the end in every
    /// case, so with no such point rotation returns π/2.
    /// </summary>
    public static List<XElement> CollectBasePointXml(Document document,
        out Vector3 basePoint, out double rotation)
    {
        basePoint = Vector3.CreateZero();
        rotation = 0;
        var collector = new FilteredElementCollector(document);
        List<XElement> result = new List<XElement>();
        foreach (var point in collector.WhereElementIsNotElementType().
        WherePasses(new ElementClassFilter(typeof(BasePoint))).OfType<BasePoint>())
        {
            var isShared = point.IsShared;
            var hasAngle = false;
            var northSouth = 0d;
            var eastWest = 0d;
            var angle = 0d;
            var elevation = 0d;
            var angleText = string.Empty;
            // Only built-in parameters are read, and each recognised one overwrites its local; a
            // point with none of them keeps zeros.
            foreach (Parameter parameter in point.Parameters)
            {
                var definition = parameter.Definition as InternalDefinition;
                if (definition != null)
                {
                    switch (definition.BuiltInParameter)
                    {
                        case BuiltInParameter.BASEPOINT_EASTWEST_PARAM:
                            eastWest = parameter.AsDouble();

                            break;
                        case BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM:
                            northSouth = parameter.AsDouble();

                            break;
                        case BuiltInParameter.BASEPOINT_ELEVATION_PARAM:
                            elevation = parameter.AsDouble();

                            break;
                        case BuiltInParameter.BASEPOINT_ANGLETON_PARAM:
                            angle = parameter.AsDouble();
                            angleText = parameter.AsString();
                            hasAngle = true;
                            break;
                    }
                }
            }

            // When the numeric angle is zero but a text form exists, the text is parsed instead.
            // It must end with the expected suffix, which is cut off, and commas become points
            // before an invariant-culture parse. For example, "45,5" followed by the suffix
            // becomes 45.5, then 45.5·π/180 ≈ 0.794.
            if (!String.IsNullOrEmpty(angleText) && angleText != string.Empty && angle == 0)
            {
                if (angleText.EndsWith(StringResolver.ResolveString(-1736919902)))
                {
                    angleText.Replace(',', '.');
                    if (!Double.
                        TryParse(
                            angleText.Substring(0, angleText.Length - 1).Replace(',', '.'),
                            NumberStyles.Any, CultureInfo.InvariantCulture, out angle))
                    {
                        // On failure TryParse sets angle to zero, so the conversion below still
                        // yields zero after the message.
                        System.Windows.Forms.MessageBox.Show(StringResolver.ResolveString(-1736919878));
                    }

                    angle = angle * Math.PI / 180;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(StringResolver.ResolveString(-1736919910));
                }
            }

            if (point.Location is LocationPoint locationPoint)
            {
                UnitConverter.ConvertPoint(locationPoint.Point);
            }

            // Passing null asks for the model-space box, which can be null; in that case the
            // centre attribute and the basePoint update are both skipped.
            var boundingBox = point.get_BoundingBox(null);

            var element = new XElement(StringResolver.ResolveString(-1736919857));

            // Axes are reordered to (north-south, elevation, east-west) before conversion, and the
            // bounding-box centre below uses the same Y, Z, X order, so both values share one
            // frame.
            var position = UnitConverter.ToModelUnits(new XYZ(northSouth, elevation, eastWest));
            var centre = new XYZ(0, 0, 0);

            element.SetAttributeValue(StringResolver.ResolveString(-1736851375), UnitConverter.Format(position));
            // The angle is written in radians with invariant culture, so the decimal separator
            // does not depend on the user's locale.
            element.SetAttributeValue(StringResolver.ResolveString(-1736919841),
                angle.ToString(StringResolver.ResolveString(-1736920024), CultureInfo.InvariantCulture));
            if (boundingBox != null)
            {
                var middle = (boundingBox.Min + boundingBox.Max) / 2;
                centre = UnitConverter.ToModelUnits(new XYZ(middle.Y, middle.Z, middle.X));

                element.SetAttributeValue(StringResolver.ResolveString(-1736920001), UnitConverter.Format(centre));
            }

            element.SetAttributeValue(StringResolver.ResolveString(-1736920050), isShared.ToString());

            result.Add(element);

            // Only a non-shared point with a bounding box sets the outputs; if several qualify,
            // the last one enumerated wins. Without an angle parameter, rotation keeps its
            // previous value.
            if (!isShared && boundingBox != null)
            {
                if (hasAngle)
                    rotation = -angle;

                // basePoint is the position minus the centre rotated by rotation, then given a
                // quarter turn. For example, with rotation 0, position (10,0,0) and centre
                // (2,0,0), the value is (8,0,0) before the quarter turn.
                basePoint = XyzPointExtensions.ToPoint3D(position);
                basePoint = basePoint - FontMetrics.Rotation(rotation)
                    .Apply(XyzPointExtensions.ToPoint3D(centre));
                basePoint = FontMetrics.Rotation(Math.PI / 2).Apply(basePoint);
            }
        }

        // The quarter turn is added even when no qualifying point was found, matching the quarter
        // turn applied to basePoint above.
        rotation = rotation + Math.PI / 2;
        return result;
    }

    /// <summary>
    /// Averages the bounding-box centres of up to 100 elements from six categories. If none are
    /// found, it retries with up to 100 element types that pass IsTypeCandidate, and logs an error
    /// and returns zero when both passes yield nothing. The average is reordered and converted like
    /// the base point, and its Y is zeroed; RunExportJob passes its negation on to ExportAndUpload.
    /// </summary>
    public static Vector3 ComputeCentroid(Document document)
    {
        var filter = new ElementFilter2();
        var centres = new List<XYZ>();
        XYZ sum = XYZ.Zero;
        var categoryFilters = new List<ElementFilter>
        {
            new ElementCategoryFilter(BuiltInCategory.OST_Walls),
            new ElementCategoryFilter(unchecked((BuiltInCategory)(-2008163))),
            new ElementCategoryFilter(BuiltInCategory.OST_CableTray),
            new ElementCategoryFilter(BuiltInCategory.OST_Conduit),
            new ElementCategoryFilter(BuiltInCategory.OST_PipeCurves),
            new ElementCategoryFilter(BuiltInCategory.OST_DuctCurves)
        };
        var collector = new FilteredElementCollector(document).WherePasses(new LogicalOrFilter(categoryFilters));
        try
        {
            // The filter runs before Take(100), so the limit counts only elements that passed it.
            // An exception ends the loop, but the centres gathered so far are kept.
            foreach (Element element in collector.Where(DelegateCache.DelegateHandlers.HasBoundingBox).Take(100))
            {
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                XYZ centre = (box.Min + box.Max) / 2;
                centres.Add(centre);
                sum += centre;
            }
        }
        catch (Exception ex)
        {
            Logger.Error(StringResolver.ResolveString(-1736920061), ex);
        }

        // The predicate is set whether or not the fallback pass runs.
        filter.ElementPredicate = DelegateCache.DelegateHandlers.IsTypeCandidate;
        if (centres.Count < 1)
        {
            try
            {
                Logger.Info(StringResolver.ResolveString(-1736919939), null);
                foreach (Element element in new FilteredElementCollector(document).WhereElementIsElementType()
                    .Where(filter.Matches).Take(100))
                {
                    BoundingBoxXYZ box = element.get_BoundingBox(null);
                    XYZ centre = (box.Min + box.Max) / 2;
                    centres.Add(centre);
                    sum += centre;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(-1736920061), ex);
            }
        }

        if (centres.Count < 1)
        {
            Logger.Error(StringResolver.ResolveString(-1736920137), null);
            return Vector3.CreateZero();
        }

        // For example, centres (0,0,0) and (4,2,6) average to (2,1,3), which is reordered to
        // (1,3,2) before conversion; the converted Y is then set to 0.
        sum /= centres.Count;
        Vector3 converted = XyzPointExtensions.ToPoint3D(UnitConverter.ToModelUnits(new XYZ(sum.Y, sum.Z, sum.X)));
        Vector3 result = converted.Copy;
        result.Y = 0;
        return result;
    }

    /// <summary>
    /// An element with no category is checked as id 0; otherwise its category id is looked up in
    /// BuiltInCategory.
    /// </summary>
    private static bool IsCategoryDefined(Element element)
    {
        var type = typeof(BuiltInCategory);
        long categoryId = element.Category != null
            ? ElementIdConverter.ToValue(element.Category.Id)
            : 0L;
        return Enum.IsDefined(type, (int)categoryId);
    }

    /// <summary>
    /// Prefers a subfolder of the signed-in user's folder; with no user or an empty folder, it
    /// falls back to the API client's settings.
    /// </summary>
    public static string GetSessionFolder()
    {
        if (CurrentUser != null)
        {
            string folder = CurrentUser.GetFolder();
            if (!string.IsNullOrEmpty(folder))
            {
                return PathHelper.Combine(folder, StringResolver.ResolveString(-1736866847));
            }
        }

        return ApiClient.Settings.GetSessionFolder();
    }

    /// <summary>
    /// Prefers the session user's id and falls back to the API client's settings when there is no
    /// user or the id is empty.
    /// </summary>
    public static string GetUserIdentifier()
    {
        if (CurrentUser != null)
        {
            string userId = CurrentUser.GetUserId();
            if (!string.IsNullOrEmpty(userId))
            {
                return userId;
            }
        }

        return ApiClient.Settings.GetUserIdentifier();
    }

    /// <summary>
    /// Unlike the two helpers above, any exception from the user lookup is swallowed, and the
    /// caller's fallback is returned instead of a settings value.
    /// </summary>
    public static string ResolvePath(string fallback)
    {
        try
        {
            if (CurrentUser != null)
            {
                string folder = CurrentUser.GetFolder();
                if (!string.IsNullOrEmpty(folder))
                {
                    return PathHelper.Combine(folder, StringResolver.ResolveString(-1736920423));
                }
            }
        }
        catch { }

        return fallback;
    }

    /// <summary>
    /// The order matters: the login must succeed before the client is built, and the client must
    /// exist before authentication and the viewer load. The window stays open through RunExportJob
    /// because the viewer callbacks go through the context that holds it.
    /// </summary>
    internal static void StartExport(UIApplication app)
    {
        var context = new ExportContext();
        context.UiApplication = app;
        Logger.Setup(LogLevel.None);
        GetStatusTextMapper();

        LoginInfo login = MessageBoxService.GetSession()
            .Login(StringResolver.ResolveString(-1736866088), Process.GetCurrentProcess().MainWindowHandle);
        // A cancelled or failed login returns before any static field is changed.
        if (login == null)
        {
            return;
        }

        context.window = new ViewerWindow();
        context.window.GetUploadJob().ProjectId = login.GetProjectId();

        ApiClient = new global::ExportContext(SessionMapper.Map(login));
        PluginSettings.Initialize(DelegateCache.DelegateHandlers.GetEnvironment);

        try
        {
            // Offline clients skip authentication and leave CurrentUser as it was; an
            // authentication failure is only logged, so the export continues without a new user
            // session.
            if (!ApiClient.IsOffline())
            {
                var authClient = new AuthClient(StringResolver.ResolveString(-1736864594) + login.GetHost(),
                    ApiClient.GetCredentials());
                CurrentUser = UserSession2.Create(authClient.Authenticate(login.GetProjectId()).User.Guid,
                    login.GetProjectId(), ApiClient);
            }
        }
        catch (Exception ex)
        {
            Logger.Error(StringResolver.ResolveString(-1736920347) + ex.Message, ex);
        }

        Dispatcher2.Initialize();

        context.window.Load(context.UiApplication.ActiveUIDocument.Document);

        ExportOutcome outcome = RunExportJob(context.UiApplication.ActiveUIDocument.Document, ApiClient,
            new Func<Vector3, ModelUploadJob>(context.ShowViewer),
            new Func<ModelUploadJob>(context.ShowAtMainWindow));
        context.window.Close();
        // A null outcome means the export was stopped or refused, so nothing is queued for idle
        // time.
        if (outcome == null)
        {
            return;
        }

        LastOutcome = outcome;
        cachedToken = context.window.GetUploadJob().ProjectId;
        cachedVersion = context.window.GetUploadJob().FileCount;
        // The result is shown from the Idling handler after the window has closed, using the
        // cached values set just above.
        context.UiApplication.Idling += OnIdling;
    }

    /// <summary>
    /// Closes a task dialog when its id matches one resolved value or its message ends with
    /// another; the non-short-circuit | evaluates both tests.
    /// </summary>
    public static void OnDialogBoxShowing(object sender, DialogBoxShowingEventArgs e)
    {
        if (e is TaskDialogShowingEventArgs args)
        {
            if (args.DialogId.Equals(StringResolver.ResolveString(-1736920359)) | args.Message.EndsWith(StringResolver.ResolveString(-1736920548)))
                args.OverrideResult((int) (TaskDialogResult.Close));
        }
    }

    public static string WithPrefix(string name)
    {
        var prefix = StringResolver.ResolveString(-1736920504);
        var result = prefix + name;
        return result;
    }

    /// <summary>
    /// Returns a mapper from status text to display text. Null or non-string input and unrecognised
    /// statuses give null; three statuses share one result, two others share a second, and one has
    /// its own.
    /// </summary>
    public static Func<object, string> GetStatusTextMapper()
    {
        return arg =>
        {
            var status = arg as string;

            if (status == null)
                return null;

            if (status == StringResolver.ResolveString(-1736919147) ||
                status == StringResolver.ResolveString(-1736919068) ||
                status == StringResolver.ResolveString(-1736866917))
                return StringResolver.ResolveString(-1736919097);

            if (status == StringResolver.ResolveString(-1736864447))
                return StringResolver.ResolveString(-1736866088);

            if (status == StringResolver.ResolveString(-1736919048))
                return StringResolver.ResolveString(-1736866088);

            if (status == StringResolver.ResolveString(-1736919053))
                return StringResolver.ResolveString(-1736919248);

            return null;
        };
    }

    /// <summary>
    /// Returns null whenever the export stops early: an empty file name, a non-legacy license
    /// status, no base points, a disabled job from showViewer, or a retry the user cancels.
    /// Otherwise it returns the final ExportAndUpload outcome.
    /// </summary>
    internal static ExportOutcome RunExportJob(Document document, global::ExportContext context,
        Func<Vector3, ModelUploadJob> showViewer, Func<ModelUploadJob> showAgain)
    {
        string fileName = GetModelFileName(document);
        if (fileName == string.Empty || fileName == null)
        {
            TaskDialog.Show(StringResolver.ResolveString(-1736920483), StringResolver.ResolveString(-1736920495));
            return null;
        }

        var exporters = new List<ModelExporter>();
        foreach (ExportOptions options in ApiClient.GetExportOptions())
        {
            exporters.Add(new ModelExporter(string.Empty, options.Endpoint, null));
        }

        StatusWrapper status = LicenseService.GetStatus();
        // When the status is not legacy, the user may open the license page, but the export stops
        // either way.
        if (!status.IsLegacyStatus())
        {
            if (System.Windows.MessageBox.Show(StringResolver.ResolveString(-1736876893),
                    StringResolver.ResolveString(-1736920830),
                    System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                Process.Start(new ProcessStartInfo(context.GetLicenseUrl()) { UseShellExecute = true });
            }

            return null;
        }

        Vector3 centroid = ComputeCentroid(document);
        Vector3 basePoint = Vector3.CreateZero();
        double rotation = 0;
        // The initial values of basePoint and rotation are replaced by the out parameters.
        List<XElement> basePoints = CollectBasePointXml(document, out basePoint, out rotation);
        if (basePoints.Count == 0)
        {
            TaskDialog.Show(StringResolver.ResolveString(-1736920830), StringResolver.ResolveString(-1736920726));
            return null;
        }

        string projectUniqueId = document.ProjectInformation.UniqueId.ToString();
        System.Timers.Timer timer = TimerFactory.GetInstance()
            .StartTimer(id => id.StartsWith(StringResolver.ResolveString(-1736919195)));

        // The viewer is given the computed base point and returns the job the user configured.
        ModelUploadJob job = showViewer(basePoint);
        if (!job.IsEnabled)
        {
            return null;
        }

        ViewOptions viewOptions;
        // The negated centroid and the base-point data are computed once above and reused
        // unchanged on every retry.
        ExportOutcome outcome = ExportAndUpload(job, basePoints, basePoint, rotation, -centroid, projectUniqueId,
            showAgain != null, out viewOptions, true);
        // Retries only while the status is Retry and a showAgain callback exists; each retry asks
        // the user again, and a null or disabled job ends the export with null.
        while (outcome != null && outcome.Status == ModelStatus.Retry && showAgain != null)
        {
            job = showAgain();
            if (job == null || !job.IsEnabled)
            {
                return null;
            }

            outcome = ExportAndUpload(job, basePoints, basePoint, rotation, -centroid, projectUniqueId,
                showAgain != null, out viewOptions, true);
        }

        timer.Stop();
        // An outcome with no parts gets a single PACKAGING entry.
        if (outcome.Parts.Count == 0)
        {
            outcome.Parts.Add(ElementBlockKind.PACKAGING);
        }

        try
        {
            // For Failed or Warning outcomes, a report with the message and the log text is sent;
            // any error while sending is ignored, so the outcome is still returned.
            if (outcome.Status == ModelStatus.Failed || outcome.Status == ModelStatus.Warning)
            {
                new ModelExporter(job.ProjectId, ApiClient.Settings.Endpoint, null)
                    .SendReport(outcome.Message + StringResolver.ResolveString(-1736853736) + Logger.GetLogText());
            }
        }
        catch (Exception)
        {
        }

        return outcome;
    }

    /// <summary>
    /// Unsubscribes first so that it runs once per subscription, then builds an ExportJob from the
    /// cached project id and file count and shows it delayed at the main window's top-left corner.
    /// Exceptions are swallowed, and LastOutcome is cleared in every case.
    /// </summary>
    private static void OnIdling(object sender, IdlingEventArgs e)
    {
        try
        {
            var uiApp = sender as UIApplication;
            if (uiApp != null)
            {
                uiApp.Idling -= OnIdling;
            }

            if (LastOutcome != null)
            {
                var job = new ExportJob(cachedToken, cachedVersion, ApiClient);
                job.SetOutcome(LastOutcome);

                // With a sender that is not a UIApplication, the null-conditional chain passes
                // null coordinates.
                TimerFactory.GetInstance().ShowDelayed(job,
                    uiApp?.ActiveUIDocument.Application.MainWindowExtents.Left,
                    uiApp?.ActiveUIDocument.Application.MainWindowExtents.Top);
            }
        }
        catch (Exception)
        {
        }

        LastOutcome = null;
    }
}
