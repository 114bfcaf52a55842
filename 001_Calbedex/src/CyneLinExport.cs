/*
 * Runs one Revit export: at startup it reads a configuration, opens a settings window, gathers a
 * project center averaged from element bounding boxes and base-point data as XML elements, then
 * passes them to ExportProject. While the result asks for a server retry, it asks for a new
 * session and exports again. Static fields carry state from OnApplicationStartup to the Idling
 * handler: the API session, user account, pending job, project key and version. That handler
 * removes itself and shows a progress window for the pending job. Two writer methods serialize
 * upload metadata into an XML file in a temp folder and return its name.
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

using Calbedex.Plugins.Core.RPC;
using App.Assets.Columns;

public sealed partial class CyneLinExport
{
    public static bool IsActive;
    public static Units ProjectUnits;
    /// <summary>
    /// Built from the configuration in OnApplicationStartup; RunExportJob and the token getters
    /// read this field, so it must be set before they run.
    /// </summary>
    internal static ApiSession ApiSession;
    public static ShardSelector UserAccount;
    /// <summary>
    /// Copied from the settings window's session after a non-null export result, and handed to the
    /// progress window shown on idle.
    /// </summary>
    private static string ProjectKey;
    private static int ProjectVersion;
    public static string DefaultLabel = StringResolver.Resolve(539527565);
    static private System.Windows.Media.ImageSource SmallIcon = null;
    static private System.Windows.Media.ImageSource LargeIcon = null;
    /// <summary>
    /// Set by OnApplicationStartup only when RunExportJob returns a result; OnIdling shows it once
    /// and then clears it.
    /// </summary>
    public static CommandRequest PendingJob = null;
    private static int ExportMode = 1;
    internal static Dictionary<View, int> ViewIndices = new Dictionary<View, int>();

    /// <summary>
    /// Fills a BoxUploadMetaData from the CAD file, turning each property into a key/value pair of
    /// master id and string. It serializes that object to XML in tmpPath, and the returned item
    /// holds only the file name, not the full path.
    /// </summary>
    static public ExcludedItem WriteBoxUploadMetadata(string tmpPath, BoxCADFile cadFile, string pdfFilePath, EntityId? uploadLogID, EntityId? selectedPackageID)
    {
        var uploadMetaData = new BoxUploadMetaData
        {
            Filename = cadFile.Name,
            FolderID = cadFile.FolderID,
            MasterID = cadFile.MasterID,
            AreaFileID = cadFile.AreaFileID,

            StatusCodeID = cadFile.SelectedStatusID,
            Properties = cadFile.Properties.Select(add => new KeyValueRPC_IDString()
            {
                Key = add.PropertyDefinitionMasterID,
                Value = add.DummyString
            }).ToList(),
            DbePdfFilePath = pdfFilePath,
            UploadLogID = uploadLogID,
            SelectedPackageID = selectedPackageID
        };

        // The resolved name is used both as the file name and as the root element name passed to
        // ToElement. WriteFmMetadata resolves the same name, so in one folder the later call
        // replaces the earlier file.
        string xmldataFileName = StringResolver.Resolve(539620330);
        string xmlDataFileFullPath = Path.Combine(tmpPath, xmldataFileName);

        var un = new XElementSerializer();
        var xEle = un.ToElement(uploadMetaData, xmldataFileName);

        var xDoc = new XDocument();
        xDoc.Add(xEle);

        // XDocument.Save replaces any existing file at this path.
        xDoc.Save(xmlDataFileFullPath);

        return new ExcludedItem(xmldataFileName);
    }

    /// <summary>
    /// Fills an FmMetaData from the upload session and serializes it the same way as
    /// WriteBoxUploadMetadata, into the same file name. ManualFmImport is always set to true here.
    /// </summary>
    static public ExcludedItem WriteFmMetadata(string tmpPath, UploadSession publicSendToFMData)
    {
        FmMetaData meta_data = new FmMetaData();

        // Each level-mapping tuple gives the room unique id in Item1 and the level unique id in
        // Item2.
        meta_data.RoomMappings = publicSendToFMData.customProperties.Select(DelegateCache.Instance.CreateRoomMapping).ToList();
        meta_data.RoomLevelMappings = publicSendToFMData.levelMappings.Select(a => new RoomLevelMapping()
        {
            RoomUniqueId = a.Item1,
            LevelUniqueId = a.Item2,
        }).ToList();
        meta_data.SubmitChanges = publicSendToFMData.includeAnnotations;
        meta_data.UpdateAreas = publicSendToFMData.includeGroups;
        meta_data.ManualFmImport = true;
        meta_data.BuildingBaseId = publicSendToFMData.maxRetries;

        string xmlDataFileName = StringResolver.Resolve(539620330);
        string xmlDataFileFullPath = System.IO.Path.Combine(tmpPath, xmlDataFileName);

        XElementSerializer xmlUtility = new XElementSerializer();

        var xmlElem = xmlUtility.ToElement(meta_data, xmlDataFileName);

        var xDoc = new XDocument();
        xDoc.Add(xmlElem);

        xDoc.Save(xmlDataFileFullPath);
        return new ExcludedItem(xmlDataFileName);
    }

    /// <summary>
    /// Builds one XML element per non-type BasePoint, holding its position, angle, bounding-box
    /// center and shared flag. The non-shared base point with a bounding box also sets the out
    /// values: an offset point and an angle. With no base points, the method returns an empty list,
    /// a zero point and an angle of π/2.
    /// </summary>
    static public List<XElement> CollectBasePointElements(Document doc, out Vector3 bpd, out double angleToTN)
    {
        bpd = Vector3.Zero();
        angleToTN = 0;
        FilteredElementCollector coll = new FilteredElementCollector(doc);
        List<XElement> result = new List<XElement>();

        foreach (BasePoint BP in coll.WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(BasePoint))).OfType<BasePoint>())
        {
            bool isShared = BP.IsShared;
            bool isAngleFound = false;
            double miniY = 0;
            double miniX = 0;
            double angle = 0;
            double elevation = 0;
            string angleStr = string.Empty;
            // Only built-in parameters are read; other parameters are skipped. If a parameter is
            // missing, its value stays 0.
            foreach (Parameter p in BP.Parameters)
            {
                InternalDefinition definition = p.Definition as InternalDefinition;
                if (definition != null)
                {
                    switch (definition.BuiltInParameter)
                    {
                        case BuiltInParameter.BASEPOINT_EASTWEST_PARAM:
                            miniX = p.AsDouble();
                            break;
                        case BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM:
                            miniY = p.AsDouble();
                            break;
                        case BuiltInParameter.BASEPOINT_ELEVATION_PARAM:
                            elevation = p.AsDouble();
                            break;
                        case BuiltInParameter.BASEPOINT_ANGLETON_PARAM:
                            angle = p.AsDouble();
                            angleStr = p.AsString();
                            isAngleFound = true;
                            break;
                    }
                }
            }

            // The angle parameter may hold text instead of a number
            if (angleStr != null && angleStr != string.Empty && angle == 0)
            {
                // When the text ends with the resolved suffix, the last character is dropped and
                // commas become dots before an invariant parse. For example, "45,5" plus the
                // suffix parses as 45.5 and becomes about 0.794 radians. On a failed parse,
                // TryParse leaves angle at 0, a message is shown, and the result stays 0.
                if (angleStr.EndsWith(StringResolver.Resolve(539527676)))
                {
                    if (!double.TryParse(angleStr.Substring(0, angleStr.Length - 1).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out angle))
                    {
                        System.Windows.Forms.MessageBox.Show(StringResolver.Resolve(539527668));
                    }
                    angle = angle * Math.PI / 180d;
                }
                else
                {
                    // Text without the suffix only shows a message, and angle stays 0.
                    System.Windows.Forms.MessageBox.Show(StringResolver.Resolve(539527636));
                }
            }

            LocationPoint lp = BP.Location as LocationPoint;
            if (lp != null)
            {
                GeometryConversion.FormatXYZInMetres(lp.Point);
            }

            BoundingBoxXYZ bound = BP.get_BoundingBox(null);
            XElement e_uniqueId = new XElement(StringResolver.Resolve(539527463));
            // Reorders the axes to (north/south, elevation, east/west) before ConvertFeetToMetres.
            // For example, east/west 10 and north/south 20 at elevation 0 give (20, 0, 10) before
            // conversion.
            XYZ xyz = GeometryConversion.ConvertFeetToMetres(new XYZ(miniY, elevation, miniX));
            XYZ CenterPoint = new XYZ(0, 0, 0);

            e_uniqueId.SetAttributeValue(StringResolver.Resolve(539622466), GeometryConversion.FormatXYZ(xyz));
            e_uniqueId.SetAttributeValue(StringResolver.Resolve(539527447),
                angle.ToString(StringResolver.Resolve(539527430), CultureInfo.InvariantCulture));

            if (bound != null)
            {
                // Takes the midpoint of the bounding box and applies the same (Y, Z, X) reorder as
                // the position.
                XYZ midpoints = (bound.Min + bound.Max) / 2;
                CenterPoint = GeometryConversion.ConvertFeetToMetres(new XYZ(midpoints.Y, midpoints.Z, midpoints.X));

                e_uniqueId.SetAttributeValue(StringResolver.Resolve(539527543), GeometryConversion.FormatXYZ(CenterPoint));
            }

            e_uniqueId.SetAttributeValue(StringResolver.Resolve(539527528), isShared.ToString());

            result.Add(e_uniqueId);

            // Only a non-shared base point with a bounding box sets the outputs; if several
            // qualify, the last one wins. When no angle parameter was found, angleToTN keeps its
            // earlier value.
            if (!isShared && bound != null)
            {
                if (isAngleFound)
                {
                    angleToTN = -angle;
                }

                bpd = XyzConversions.ToPoint(xyz);
                // Subtracts the box center, rotated by angleToTN, from the position, then rotates
                // the difference by a further π/2.
                bpd = bpd - Identifier.FromAngle(angleToTN).Rotate(XyzConversions.ToPoint(CenterPoint));
                bpd = Identifier.FromAngle(Math.PI / 2).Rotate(bpd);
            }
        }

        // π/2 is added once after the loop, whether or not any base point set angleToTN.
        angleToTN = angleToTN + Math.PI / 2;
        return result;
    }

    /// <summary>
    /// Averages the bounding-box centers of up to 100 elements from the listed categories. If none
    /// are found, it falls back to element types whose category is a defined BuiltInCategory. If
    /// both are empty, it logs and returns zero. The average is converted, reordered through YZX,
    /// and its Y component is set to 0.
    /// </summary>
    public static Vector3 ComputeProjectCenter(Document doc)
    {
        List<XYZ> locations = new List<XYZ>();
        XYZ xyzTotal = XYZ.Zero;

        List<ElementFilter> elementFilters = new List<ElementFilter> {
            new ElementCategoryFilter(BuiltInCategory.OST_Walls),
            new ElementCategoryFilter((BuiltInCategory)(-2008163)),
            new ElementCategoryFilter(BuiltInCategory.OST_CableTray),
            new ElementCategoryFilter(BuiltInCategory.OST_Conduit),
            new ElementCategoryFilter(BuiltInCategory.OST_PipeCurves),
            new ElementCategoryFilter(BuiltInCategory.OST_DuctCurves)};
        FilteredElementCollector elements = new FilteredElementCollector(doc).WherePasses(new LogicalOrFilter(elementFilters));
        try
        {
            // Elements without a bounding box are skipped before the cap of 100 applies. The try
            // wraps the whole enumeration, so centers gathered before an exception are kept.
            foreach (Element element in elements.Where(e => e.get_BoundingBox(null) != null).Take(100))
            {
                BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);
                XYZ location = (boundingBox.Min + boundingBox.Max) / 2;
                locations.Add(location);
                xyzTotal += location;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(StringResolver.Resolve(539527515), ex);
        }

        // Used only by the fallback pass over element types.
        Func<Element, bool> filter = element => { return IsBuiltInCategoryElement(element); };
        if (locations.Count < 1)
        {
            try
            {
                Logger.LogInfo(StringResolver.Resolve(539527353), null);
                FilteredElementCollector elementTypes = new FilteredElementCollector(doc).WhereElementIsElementType();
                foreach (Element element in elementTypes.Where(filter)
                    .Where(e => e.get_BoundingBox(null) != null)
                    .Take(100))
                {
                    BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);
                    XYZ location = (boundingBox.Min + boundingBox.Max) / 2;
                    locations.Add(location);
                    xyzTotal += location;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(StringResolver.Resolve(539527515), ex);
            }
        }

        if (locations.Count < 1)
        {
            Logger.LogError(StringResolver.Resolve(539527407), null);
            return Vector3.Zero();
        }

        // Dividing here is safe because the check above returns when the count is zero. For
        // example, centers (0,0,0) and (10,20,4) average to (5,10,2) before conversion.
        xyzTotal /= locations.Count;
        Vector3 reversedPoint = XyzConversions.ToPoint(GeometryConversion.ConvertFeetToMetres(xyzTotal)).YZX;
        reversedPoint.Y = 0;
        return reversedPoint;
    }

    /// <summary>
    /// An element without a category yields id 0. The long id is cast to int before the enum
    /// lookup.
    /// </summary>
    private static bool IsBuiltInCategoryElement(Element element)
    {
        long categoryId = element.Category != null
            ? ElementIdExtensions.ToLong(element.Category.Id)
            : 0L;
        return Enum.IsDefined(typeof(BuiltInCategory), (int)categoryId);
    }

    /// <summary>
    /// Prefers the user account's value joined with a resolved path. When there is no account or
    /// the value is empty, it falls back to the current layout of ApiSession, which must be set by
    /// then.
    /// </summary>
    public static string GetAuthToken()
    {
        if (UserAccount != null)
        {
            string tmpStr = UserAccount.GetUserLanguage();
            if (!string.IsNullOrEmpty(tmpStr))
            {
                return UriCombiner.CombineUrl(tmpStr, StringResolver.Resolve(539607026));
            }
        }
        return ApiSession.Current.GetVariant();
    }

    /// <summary>
    /// Same fallback order as GetAuthToken, but returns the account's host name unchanged, with no
    /// path added.
    /// </summary>
    public static string GetRefreshToken()
    {
        if (UserAccount != null)
        {
            string tmpStr = UserAccount.GetHostName();
            if (!string.IsNullOrEmpty(tmpStr))
            {
                return tmpStr;
            }
        }
        return ApiSession.Current.GetRegion();
    }

    /// <summary>
    /// Like GetAuthToken with a different resolved path. Any exception is swallowed, and
    /// defaultValue replaces the ApiSession fallback.
    /// </summary>
    public static string GetTokenOrDefault(string defaultValue)
    {
        try
        {
            if (UserAccount != null)
            {
                string dt = UserAccount.GetUserLanguage();
                if (!string.IsNullOrEmpty(dt))
                {
                    return UriCombiner.CombineUrl(dt, StringResolver.Resolve(539529173));
                }
            }
        }
        catch
        {
            // Ignore the failure
        }
        return defaultValue;
    }

    /// <summary>
    /// Order matters: the configuration must exist before the session, window and user account are
    /// built. The export runs synchronously, and the progress window is deferred to the Idling
    /// event. A null configuration ends startup before any window is created.
    /// </summary>
    internal static void OnApplicationStartup(UIApplication app)
    {
        ExportContext context = new ExportContext();
        context.UiApp = app;
        Logger.SetLogLevel(Calbedex.Plugins.Core.Logging.LogLevel.None);
        GetObjectToStringFunc();

        ConfigChangedEventArgs config = StoreGateway.GetCurrentState().RequestConfig(StringResolver.Resolve(539605707), Process.GetCurrentProcess().MainWindowHandle);
        if (config == null)
        {
            return;
        }

        context.Window = new ExportSettingsWindow();
        // This projectId is read back into ProjectKey after the export completes.
        context.Window.GetSession().projectId = config.GetKey();
        ApiSession = new ApiSession(EnvironmentParser.ParseEnvironment(config));
        PluginConfigCache.SetEnvironmentProvider(DelegateCache.Instance.GetEnvironment);
        try
        {
            // Only an online session loads stored user data. A failure is logged, and UserAccount
            // keeps its previous value, so the token getters fall back to ApiSession.
            if (!ApiSession.IsOffline())
            {
                ApplicationStorage storage = new ApplicationStorage(StringResolver.Resolve(539603133) + config.GetValue(), ApiSession.GetStorageKey());
                UserAccount = ShardSelector.Create(storage.Load(config.GetKey()).User.Guid, config.GetKey(), ApiSession);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(StringResolver.Resolve(539529153) + ex.Message, ex);
        }

        ActionRunner.Initialize();
        // Needs an active document; the same document is then exported.
        context.Window.LoadDocument(context.UiApp.ActiveUIDocument.Document);
        CommandRequest request = RunExportJob(context.UiApp.ActiveUIDocument.Document, ApiSession,
            new Func<Vector3, UploadSession>(context.ShowWindow),
            new Func<UploadSession>(context.CreateWindow));
        // The settings window is closed whether or not the export produced a result.
        context.Window.Close();
        if (request == null)
        {
            return;
        }

        PendingJob = request;
        ProjectKey = context.Window.GetSession().projectId;
        ProjectVersion = context.Window.GetSession().retryCount;
        // The handler removes itself on its first call, so the progress window appears once per
        // startup.
        context.UiApp.Idling += new EventHandler<IdlingEventArgs>(OnIdling);
    }

    /// <summary>
    /// Closes a task dialog whose id matches or whose message ends with the resolved text. Other
    /// dialog kinds are left untouched.
    /// </summary>
    public static void HandleDialogShowing(Object sender, DialogBoxShowingEventArgs e)
    {
        TaskDialogShowingEventArgs args = e as TaskDialogShowingEventArgs;
        if (args != null)
        {
            if (args.DialogId.Equals(StringResolver.Resolve(539528981)) || args.Message.EndsWith(StringResolver.Resolve(539529050)))
            {
                args.OverrideResult((int)TaskDialogResult.Close);
            }
        }
    }

    public static string PrefixWithBase(string original)
    {
        return StringResolver.Resolve(539528870) + original;
    }

    public static Func<object, string> GetObjectToStringFunc()
    {
        return DelegateCache.Instance.MapKind;
    }

    /// <summary>
    /// Checks the preconditions (a saved file name, an available export service, at least one base
    /// point) before starting a progress timer. It then asks source for an upload session and
    /// exports. While the result says to retry the server and extraSource is given, it asks
    /// extraSource for a new session and exports again. Any step returning null aborts without a
    /// result.
    /// </summary>
    internal static CommandRequest RunExportJob(Document doc, ApiSession httpServerChoices,
                                    Func<Vector3, UploadSession> source,
                                    Func<UploadSession> extraSource)
    {
        String tmpPath = GetDocumentFileName(doc);
        if (tmpPath == string.Empty || tmpPath == null)
        {
            TaskDialog.Show(StringResolver.Resolve(539528857), StringResolver.Resolve(539528845));
            return null;
        }

        List<DocumentService> requests = new List<DocumentService>();
        foreach (ExportLayout httpServerChoice in ApiSession.GetLayouts())
        {
            requests.Add(new DocumentService(String.Empty, httpServerChoice.Code, new TimeSpan?()));
        }
        ExportServiceInfo restServerAvailabilityFilter = ProcessLauncher.GetCurrentStatus();

        // When the export service is unavailable, the user may open the status page, but the
        // method returns null either way.
        if (!restServerAvailabilityFilter.IsAvailable())
        {
            if (System.Windows.MessageBox.Show(StringResolver.Resolve(539582640), StringResolver.Resolve(539528796), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                Process.Start(new ProcessStartInfo(httpServerChoices.GetStatusPageUrl()) { UseShellExecute = true });
            }
            return null;
        }

        Vector3 basePointLocation = ComputeProjectCenter(doc);
        Vector3 lastCoordinateLocation = Vector3.Zero();
        var angleRevitRhino = 0.0;

        // The offset point from the base points is what the settings callback receives; the
        // project center is passed negated to ExportProject.
        List<XElement> latlon_angleRhinoRevit = CollectBasePointElements(doc, out lastCoordinateLocation, out angleRevitRhino);
        if (latlon_angleRhinoRevit.Count == 0)
        {
            TaskDialog.Show(StringResolver.Resolve(539528796), StringResolver.Resolve(539528772));
            return null;
        }
        var documentKey = doc.ProjectInformation.UniqueId.ToString();

        // Each exit after this point stops the timer: the two aborts and the normal end.
        System.Timers.Timer timer = DialogHost.GetInstance().StartProgressTimer(DelegateCache.Instance.HasPrefix);
        var publicSendToFMData = source(lastCoordinateLocation);
        // Returns when the flag is false, ending the export before anything is sent; the progress
        // timer started above is stopped first.
        if (!publicSendToFMData.isReadOnly)
        {
            timer.Stop();
            return null;
        }

        DisplayOptions displayOptions;
        var latlongPost_returnedMessagePair = ExportProject(publicSendToFMData,
            latlon_angleRhinoRevit, lastCoordinateLocation, angleRevitRhino,
            -basePointLocation, documentKey, extraSource != null,
            out displayOptions, true);

        // Each retry uses the freshly supplied session, while the geometry computed earlier is
        // reused unchanged.
        while (latlongPost_returnedMessagePair != null && latlongPost_returnedMessagePair.Kind == ExportState.FailureWaitForOkRetryServer && extraSource != null)
        {
            publicSendToFMData = extraSource();
            if (publicSendToFMData == null || !publicSendToFMData.isReadOnly)
            {
                timer.Stop();
                return null;
            }

            latlongPost_returnedMessagePair = ExportProject(publicSendToFMData,
                latlon_angleRhinoRevit, lastCoordinateLocation, angleRevitRhino,
                -basePointLocation, documentKey, extraSource != null,
                out displayOptions, true);
        }

        timer.Stop();

        // When no step was recorded, PACKAGING is added, so the returned entries are never empty.
        if (latlongPost_returnedMessagePair.Entries.Count == 0)
        {
            latlongPost_returnedMessagePair.Entries.Add(ExportStep.PACKAGING);
        }
        try
        {
            // Only success and process-error results are logged to the service, together with
            // session info. A logging failure is swallowed so the result is still returned.
            if (latlongPost_returnedMessagePair.Kind == ExportState.SuccessReceivedResponse
                || latlongPost_returnedMessagePair.Kind == ExportState.FailureProcessError)
            {
                string projectKey = publicSendToFMData.projectId;
                ExportLayout currentLayout = ApiSession.Current;
                new DocumentService(projectKey, currentLayout.Code, new TimeSpan?())
                    .LogResult(latlongPost_returnedMessagePair.Label + StringResolver.Resolve(539593483) + Logger.GetSessionInfo());
            }
        }
        catch (Exception) { }
        return latlongPost_returnedMessagePair;
    }

    /// <summary>
    /// Removes itself from Idling when the sender is a UIApplication. It then shows the pending job
    /// in a progress window placed at the main window's top-left, or at null positions when there
    /// is no application. PendingJob is cleared afterwards even if showing fails.
    /// </summary>
    private static void OnIdling(object sender, IdlingEventArgs e)
    {
        try
        {
            UIApplication app = sender as UIApplication;
            if (app != null)
            {
                app.Idling -= new EventHandler<IdlingEventArgs>(OnIdling);
            }

            if (PendingJob != null)
            {
                ExportProgressWindow progressWindow = new ExportProgressWindow(ProjectKey, ProjectVersion, ApiSession);
                progressWindow.LoadOutcome(PendingJob);
                int? left = app == null ? default(int?) : app.ActiveUIDocument.Application.MainWindowExtents.Left;
                int? top = app == null ? default(int?) : app.ActiveUIDocument.Application.MainWindowExtents.Top;
                DialogHost.GetInstance().ShowAt(progressWindow, left, top);
            }
        }
        catch (Exception) { }
        PendingJob = null;
    }
}
