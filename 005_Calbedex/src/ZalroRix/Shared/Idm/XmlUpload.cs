/*
 * Builds named command requests that always carry the stored Address and CADProgram, runs them
 * through the inherited Execute, and turns the returned value into typed results. Every command
 * method starts from Request, which creates an XmlRequest holding the command name and Timeout. It
 * then chains Add or AddObject calls for its own parameters. Methods that return a value pass
 * Execute's result to XmlSerializerHelper.Deserialize with the target type and
 * SerializerTypes.GetKnownTypes(), then cast it to that type. The nested classes and enums define
 * the shapes of those parameters and results.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace ZalroRix.Shared.Idm
{
    /// <summary>
    /// Request and every command method read address and CADProgram, so both must be set by the
    /// constructor before any command runs. The nested types are declared public but sit inside an
    /// internal class, so they cannot be reached outside this assembly.
    /// </summary>
    internal class XmlUpload : XmlGateway
    {
        /// <summary>
        /// Written only by the constructor and copied into every request as the "Address" element.
        /// </summary>
        protected string address;
        /// <summary>
        /// Written only by the constructor and added to every request as the "CADProgram" element
        /// through AddObject.
        /// </summary>
        protected CADServiceCommandsCADProgramEnum CADProgram;
        /// <summary>
        /// Passed to each new XmlRequest when Request builds it. Because the field is protected and
        /// not readonly, a subclass can change the value for later requests.
        /// </summary>
        protected int Timeout = 1;

        /// <summary>
        /// apiKey, apiValue (null when omitted) and a fixed false go to the XmlGateway constructor.
        /// Address and CADProgram are only stored here.
        /// </summary>
        public XmlUpload(string Address, CADServiceCommandsCADProgramEnum CADProgram, string apiKey, string apiValue = null) : base(apiKey, apiValue, false)
        {
            this.address = Address;
            this.CADProgram = CADProgram;
        }

        /// <summary>
        /// Shared starting point for all commands. The AddRequestTag string becomes the command
        /// name, and Address and CADProgram are appended before the caller adds its own elements.
        /// For example, Request("CheckVersion") yields a request named CheckVersion that already
        /// holds Address and CADProgram.
        /// </summary>
        protected XmlRequest Request(string AddRequestTag)
        {
            var requestElement = new XmlRequest(AddRequestTag, Timeout);
            requestElement.Add("Address", address);
            // Enum, nullable, DateTime, list and object values go through AddObject, while plain
            // int, string and bool values use Add.
            requestElement.AddObject("CADProgram", CADProgram);

            return requestElement;
        }

        /// <summary>
        /// Holds a minimum and maximum per axis as six independent doubles. Nothing here checks
        /// that XMin ≤ XMax, YMin ≤ YMax or ZMin ≤ ZMax, so callers must supply consistent bounds.
        /// </summary>
        public class AppAABB
        {
            private double xMin;
            private double xMax;
            private double yMin;
            private double yMax;
            private double zMin;
            private double zMax;

            public double XMin { get => xMin; set => xMin = value; }
            public double XMax { get => xMax; set => xMax = value; }
            public double YMin { get => yMin; set => yMin = value; }
            public double YMax { get => yMax; set => yMax = value; }
            public double ZMin { get => zMin; set => zMin = value; }
            public double ZMax { get => zMax; set => zMax = value; }
        }

        /// <summary>
        /// Sends the UploadIFC command and discards whatever Execute returns, so the caller gets no
        /// result back. PointcloudType, ReferenceScanTime and the AppAABB instance are passed
        /// through AddObject.
        /// </summary>
        public void UploadIFC
        (
            string FilePath,
            int SiteId,
            string FileTypeExternalId,
            CaptureElementTypeEnum PointcloudType,
            DateTime ReferenceScanTime,
            AppAABB ReferenceScanLocation
        )
        {
            // Element names come from these string literals, not from the parameter names: SiteId
            // is sent as "SiteID" and FileTypeExternalId as "FileTypeExternalID". Renaming a
            // parameter changes nothing in the request, but editing a literal changes the element
            // sent.
            var xml = Request("UploadIFC")
                .Add("FilePath", FilePath)
                .Add("SiteID", SiteId)
                .Add("FileTypeExternalID", FileTypeExternalId)
                .AddObject("PointcloudType", PointcloudType)
                .AddObject("ReferenceScanTime", ReferenceScanTime)
                .AddObject("ReferenceScanLocation", ReferenceScanLocation);

            // The return value of Execute is ignored here.
            Execute(xml);
        }

        /// <summary>
        /// Sends Sanity and OriginalFileName and reads the reply back as a single ViewCaptureGroup.
        /// </summary>
        public ViewCaptureGroup UploadPointcloud
        (
            int Sanity,
            string OriginalFileName
        )
        {
            var xml = Execute(Request("UploadPointcloud")
                .Add("Sanity", Sanity)
                .Add("OriginalFileName", OriginalFileName));

            // The same Deserialize call pattern is used by each typed command: target type, three
            // null arguments and SerializerTypes.GetKnownTypes(), then a cast to that same type.
            // If the returned object is of another type, the cast throws InvalidCastException. If
            // it is null, the cast yields null for these reference types.
            return (ViewCaptureGroup)XmlSerializerHelper.Deserialize(typeof(ViewCaptureGroup), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Sends SiteID and expects a list of ViewCaptureGroup in return.
        /// </summary>
        public List<ViewCaptureGroup> GetPointcloudCaptures(int SiteID)
        {
            var xml = Execute(Request("GetPointcloudCaptures")
                .Add("SiteID", SiteID));
            return (List<ViewCaptureGroup>)XmlSerializerHelper.Deserialize(typeof(List<ViewCaptureGroup>), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// MainUploadFileType is sent as a plain int through Add, not as a FileTypeEnum through
        /// AddObject. A caller holding a FileTypeEnum must cast it, for example
        /// (int)FileTypeEnum.IFC gives 4.
        /// </summary>
        public List<string> GetPointcloudBuildings(int SiteID, int MainUploadFileType)
        {
            var xml = Execute(Request("GetPointcloudBuildings")
                .Add("SiteID", SiteID)
                .Add("MainUploadFileType", MainUploadFileType));

            // The reply is read as a list of plain strings.
            return (List<string>)XmlSerializerHelper.Deserialize(typeof(List<string>), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Returns the reply as ViewBuildingModel entries for the given SiteID.
        /// </summary>
        public List<ViewBuildingModel> GetPointcloudModels(int SiteID)
        {
            var xml = Execute(Request("GetPointcloudModels")
                .Add("SiteID", SiteID));
            return (List<ViewBuildingModel>)XmlSerializerHelper.Deserialize(typeof(List<ViewBuildingModel>), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// The ID parameter is sent under the element name "BuildingID".
        /// </summary>
        public BuildingStatus GetBuildingStatus(int ID)
        {
            var xml = Execute(Request("GetBuildingStatus")
                .Add("BuildingID", ID));
            return (BuildingStatus)XmlSerializerHelper.Deserialize(typeof(BuildingStatus), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// BaseID is nullable and goes through AddObject, so a null value is handed to AddObject
        /// rather than replaced by a number here.
        /// </summary>
        public DrawingExportSettings UpdateModelSelection
        (
            int SiteID,
            int? BaseID
        )
        {
            var xml = Execute(Request("UpdateModelSelection")
                .Add("SiteID", SiteID)
                .AddObject("BaseID", BaseID));
            return (DrawingExportSettings)XmlSerializerHelper.Deserialize(typeof(DrawingExportSettings), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Sends the site and building identifiers and names, and reads the reply as
        /// ExportSettings.
        /// </summary>
        public ExportSettings UpdateSiteBuilding
        (
            int SiteID,
            string SiteName,
            string BuildingName,
            int BuildingID
        )
        {
            var xml = Execute(Request("UpdateSiteBuilding")
                .Add("SiteID", SiteID)
                .Add("SiteName", SiteName)
                .Add("BuildingName", BuildingName)
                .Add("BuildingID", BuildingID));
            return (ExportSettings)XmlSerializerHelper.Deserialize(typeof(ExportSettings), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Add&lt;int&gt; names the type argument explicitly; with an int argument it resolves to
        /// the same generic call the other methods rely on through type inference.
        /// </summary>
        public LevelMapping UpdateStoresElevationMappings
        (
            int BuildingID,
            int? BuildingModelBaseID
        )
        {
            var xml = Execute(Request("UpdateStoresElevationMappings")
                .Add<int>("BuildingID", BuildingID)
                .AddObject("BuildingModelBaseID", BuildingModelBaseID));
            return (LevelMapping)XmlSerializerHelper.Deserialize(typeof(LevelMapping), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Sends both an integer ID and a Guid string, the latter as an ordinary string element,
        /// and reads the reply as DrawingModelData.
        /// </summary>
        public DrawingModelData GetDrawingModelData(int ID, string Guid)
        {
            var xml = Execute(Request("GetDrawingModelData")
                .Add("ID", ID)
                .Add("Guid", Guid));
            return (DrawingModelData)XmlSerializerHelper.Deserialize(typeof(DrawingModelData), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Lists the ViewBuilding entries returned for one SiteID.
        /// </summary>
        public List<ViewBuilding> SiteElementGetBuildings(int SiteID)
        {
            var xml = Execute(Request("SiteElementGetBuildings")
                .Add("SiteID", SiteID));
            return (List<ViewBuilding>)XmlSerializerHelper.Deserialize(typeof(List<ViewBuilding>), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// BuildingID is optional. Null is passed through AddObject, while SiteID is always sent as
        /// an int.
        /// </summary>
        public SiteRestrictions SiteRestrictionsGet(int SiteID, int? BuildingID)
        {
            var xml = Execute(Request("SiteRestrictionsGet")
                .Add("SiteID", SiteID)
                .AddObject("BuildingID", BuildingID));
            return (SiteRestrictions)XmlSerializerHelper.Deserialize(typeof(SiteRestrictions), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Adds no elements of its own, so the request holds only the Address and CADProgram that
        /// Request supplies.
        /// </summary>
        public List<ViewSite> SiteRestrictionsGetSites()
        {
            var xml = Execute(Request("SiteRestrictionsGetSites"));
            return (List<ViewSite>)XmlSerializerHelper.Deserialize(typeof(List<ViewSite>), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// The Where string is added verbatim as one element. Any result from Execute is discarded.
        /// </summary>
        public void DeleteBuilding(string Where)
        {
            var xml = Request("DeleteBuilding")
                .Add("Where", Where);
            Execute(xml);
        }

        /// <summary>
        /// Sends the url string under the element name "url" and returns nothing.
        /// </summary>
        public void UpdateLastCalbedexForgeLogin(string url)
        {
            var xml = Request("UpdateLastCalbedexForgeLogin")
                .Add("url", url);
            Execute(xml);
        }

        /// <summary>
        /// Carries the largest payload in this class: level and fragment lists, external IDs,
        /// building and base identifiers, a Delete flag and four descriptive strings. The reply is
        /// read as an UploadResult, which holds the model IDs and the drawing ID list.
        /// </summary>
        public UploadResult Initializeupload
        (
            List<LevelInfo> Levelarray,
            List<FragmentInfo> BuildingModelFragments,
            List<string> StoresExternalIds,
            int BuildingID,
            int? BuildingModelBaseID,
            bool Delete,
            string modelFileName,
            string bbdsocGuid,
            string hostVersion,
            string modelVersion
        )
        {
            // StoresExternalIds is sent under the element name "StoresExternalIDS" with a trailing
            // capital S, and the three lists all go through AddObject.
            var xml = Execute(Request("Initializeupload")
                .AddObject("Levelarray", Levelarray)
                .AddObject("BuildingModelFragments", BuildingModelFragments)
                .AddObject("StoresExternalIDS", StoresExternalIds)
                .Add("BuildingID", BuildingID)
                .AddObject("BuildingModelBaseID", BuildingModelBaseID)
                .Add("Delete", Delete)
                .Add("modelFileName", modelFileName)
                .Add("bbdsocGuid", bbdsocGuid)
                .Add("hostVersion", hostVersion)
                .Add("modelVersion", modelVersion));
            // The reply is cast to UploadResult, whose Drawings list pairs each drawing ExternalID
            // with a numeric ID.
            return (UploadResult)XmlSerializerHelper.Deserialize(typeof(UploadResult), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// UserID and FileName are sent alongside the building identifiers. BuildingModelBaseID may
        /// be null.
        /// </summary>
        public BuildingModelSelection SelectExternalIDForUpload
        (
            int BuildingID,
            int UserID,
            int? BuildingModelBaseID,
            string FileTypeExternalID,
            string FileName
        )
        {
            var xml = Execute(Request("SelectExternalIDForUpload")
                .Add("BuildingID", BuildingID)
                .Add("UserID", UserID)
                .AddObject("BuildingModelBaseID", BuildingModelBaseID)
                .Add("FileTypeExternalID", FileTypeExternalID)
                .Add("FileName", FileName));
            return (BuildingModelSelection)XmlSerializerHelper.Deserialize(typeof(BuildingModelSelection), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Sends a request that holds only the shared Address and CADProgram elements. Nothing is
        /// returned to the caller.
        /// </summary>
        public void DisableUncomittedDataCheck()
        {
            var xml = Execute(Request("DisableUncomittedDataCheck"));
        }

        /// <summary>
        /// The result is cast to the value type bool, so a null from Deserialize throws
        /// NullReferenceException on unboxing rather than yielding false.
        /// </summary>
        public bool UploadCacheImage(string AppEntityStatus)
        {
            var xml = Execute(Request("UploadCacheImage")
                .Add("AppEntityStatus", AppEntityStatus));
            return (bool)XmlSerializerHelper.Deserialize(typeof(bool), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Sends clientVersion as a string and returns the ResponseVersionInfo flags read from the
        /// reply.
        /// </summary>
        public ResponseVersionInfo CheckVersion(string clientVersion)
        {
            var xml = Execute(Request("CheckVersion")
                .Add("clientVersion", clientVersion));
            return (ResponseVersionInfo)XmlSerializerHelper.Deserialize(typeof(ResponseVersionInfo), null, SerializerTypes.GetKnownTypes(), xml, null, null);
        }

        /// <summary>
        /// Result of SelectExternalIDForUpload. It holds an external ID plus a flag, message and
        /// title, all filled from the reply.
        /// </summary>
        public class BuildingModelSelection
        {
            private string buildingModelExternalId;
            private bool showMsgBox;
            private string displayMessage;
            private string title;

            public string BuildingModelExternalId { get => buildingModelExternalId; set => buildingModelExternalId = value; }
            public bool ShowMsgBox { get => showMsgBox; set => showMsgBox = value; }
            public string DisplayMessage { get => displayMessage; set => displayMessage = value; }
            public string Title { get => title; set => title = value; }
        }

        /// <summary>
        /// Result of GetBuildingStatus.
        /// </summary>
        public class BuildingStatus
        {
            private string name;
            /// <summary>
            /// An unset status is 0, which is BuildingStatusEnum.InvalidValue.
            /// </summary>
            private BuildingStatusEnum status;
            private string statusDetail;
            private int siteRightsID;

            public string Name { get => name; set => name = value; }
            public BuildingStatusEnum Status { get => status; set => status = value; }
            public string StatusDetail { get => statusDetail; set => statusDetail = value; }
            public int SiteRightsID { get => siteRightsID; set => siteRightsID = value; }
        }

        /// <summary>
        /// Result of UpdateModelSelection, grouping one building model with its sheet, view and
        /// room lists.
        /// </summary>
        public class DrawingExportSettings
        {
            private ViewBuildingModel buildingModel;
            private List<ViewFragment> sheets;
            private List<ViewFragment> views;
            private List<ViewRoom> rooms;

            public ViewBuildingModel BuildingModel { get => buildingModel; set => buildingModel = value; }
            public List<ViewFragment> Sheets { get => sheets; set => sheets = value; }
            public List<ViewFragment> Views { get => views; set => views = value; }

            /// <summary>
            /// DataMember(IsRequired=false) marks Rooms as optional for serializers that read
            /// DataMember metadata. The same attribute marks the other optional members in this
            /// file.
            /// </summary>
            [DataMember(IsRequired=false)]
            public List<ViewRoom> Rooms { get => rooms; set => rooms = value; }
        }

        /// <summary>
        /// Per-drawing data carried inside FragmentInfo.Drawing. It holds placement as an origin
        /// and two vectors, plus naming and classification fields.
        /// </summary>
        public class DrawingInfo
        {
            private string externalID;
            private string levelExternalID;
            private string name;
            private string drawingNumber;
            private bool mapped;
            /// <summary>
            /// Nullable, so "no elevation" is kept apart from an elevation of 0.
            /// </summary>
            private double? originalElevation;
            private DrawingInfoVec3 origin;
            private DrawingInfoVec3 uVec;
            private DrawingInfoVec3 vVec;
            private string discipline;
            private string subDiscipline;
            /// <summary>
            /// An unset type is 0, which is DrawingTypeEnum.Drawing.
            /// </summary>
            private DrawingTypeEnum type;
            private double? scale;

            public string ExternalID { get => externalID; set => externalID = value; }
            public string LevelExternalID { get => levelExternalID; set => levelExternalID = value; }
            public string Name { get => name; set => name = value; }
            public string DrawingNumber { get => drawingNumber; set => drawingNumber = value; }
            public bool Mapped { get => mapped; set => mapped = value; }
            public double? OriginalElevation { get => originalElevation; set => originalElevation = value; }
            public DrawingInfoVec3 Origin { get => origin; set => origin = value; }
            public DrawingInfoVec3 UVec { get => uVec; set => uVec = value; }
            public DrawingInfoVec3 VVec { get => vVec; set => vVec = value; }
            public string Discipline { get => discipline; set => discipline = value; }
            public string SubDiscipline { get => subDiscipline; set => subDiscipline = value; }
            public DrawingTypeEnum Type { get => type; set => type = value; }

            [DataMember(IsRequired=false)]
            public double? Scale { get => scale; set => scale = value; }
        }

        /// <summary>
        /// Three plain doubles used for Origin, UVec and VVec in DrawingInfo.
        /// </summary>
        public class DrawingInfoVec3
        {
            private double x;
            private double y;
            private double z;

            public double X { get => x; set => x = value; }
            public double Y { get => y; set => y = value; }
            public double Z { get => z; set => z = value; }
        }

        /// <summary>
        /// Result of GetDrawingModelData.
        /// </summary>
        public class DrawingModelData
        {
            private ViewBuildingModel buildingModel;
            private string fragmentExternalID;

            public ViewBuildingModel BuildingModel { get => buildingModel; set => buildingModel = value; }
            public string FragmentExternalID { get => fragmentExternalID; set => fragmentExternalID = value; }
        }

        /// <summary>
        /// Result of UpdateSiteBuilding. IDs that the reply does not set stay 0.
        /// </summary>
        public class ExportSettings
        {
            private int selectedSiteID;
            private int selectedBuildingID;
            private string selectedBuildingName;
            private int selectedModelID;
            private string selectedModelName;
            private string modelConflictMessage;

            public int SelectedSiteID { get => selectedSiteID; set => selectedSiteID = value; }
            public int SelectedBuildingID { get => selectedBuildingID; set => selectedBuildingID = value; }
            public string SelectedBuildingName { get => selectedBuildingName; set => selectedBuildingName = value; }
            public int SelectedModelID { get => selectedModelID; set => selectedModelID = value; }
            public string SelectedModelName { get => selectedModelName; set => selectedModelName = value; }
            public string ModelConflictMessage { get => modelConflictMessage; set => modelConflictMessage = value; }
        }

        /// <summary>
        /// One entry of the BuildingModelFragments list sent by Initializeupload. It holds raw file
        /// bytes together with counts, geometry strings and an optional DrawingInfo.
        /// </summary>
        public class FragmentInfo
        {
            private string fileID;
            /// <summary>
            /// The byte array is stored by reference; the setter does not copy it.
            /// </summary>
            private byte[] fileData;
            private string geometrySelection;
            private string boundingVolume;
            private int roomCount;
            private int polygonCount;
            private bool isMainFile;
            private int grossPolygonCount;
            private string payloadGuid;
            private DrawingInfo drawing;

            public string FileID { get => fileID; set => fileID = value; }
            public byte[] FileData { get => fileData; set => fileData = value; }
            public string GeometrySelection { get => geometrySelection; set => geometrySelection = value; }
            public string BoundingVolume { get => boundingVolume; set => boundingVolume = value; }
            public int RoomCount { get => roomCount; set => roomCount = value; }
            public int PolygonCount { get => polygonCount; set => polygonCount = value; }
            public bool IsMainFile { get => isMainFile; set => isMainFile = value; }

            /// <summary>
            /// The three optional members below are flagged IsRequired=false. If a reply omits
            /// them, GrossPolygonCount stays 0 and the other two stay null.
            /// </summary>
            [DataMember(IsRequired=false)]
            public int GrossPolygonCount { get => grossPolygonCount; set => grossPolygonCount = value; }

            [DataMember(IsRequired = false)]
            public string PayloadGuid { get => payloadGuid; set => payloadGuid = value; }

            [DataMember(IsRequired = false)]
            public DrawingInfo Drawing { get => drawing; set => drawing = value; }
        }

        /// <summary>
        /// One entry of the Levelarray list sent by Initializeupload. Elevation here is a
        /// non-nullable double, unlike ViewLevel.Elevation.
        /// </summary>
        public class LevelInfo
        {
            private string externalID;
            private string name;
            private double elevation;
            private bool has3D;
            private string defaultDrawingExternalID;
            /// <summary>
            /// An unset value is 0, which is LevelUserTypeEnum.Invalid.
            /// </summary>
            private LevelUserTypeEnum userType;

            public string ExternalID { get => externalID; set => externalID = value; }
            public string Name { get => name; set => name = value; }
            public double Elevation { get => elevation; set => elevation = value; }
            public bool Has3D { get => has3D; set => has3D = value; }

            [DataMember(IsRequired=false)]
            public string DefaultDrawingExternalID { get => defaultDrawingExternalID; set => defaultDrawingExternalID = value; }

            [DataMember(IsRequired = false)]
            public LevelUserTypeEnum UserType { get => userType; set => userType = value; }
        }

        /// <summary>
        /// Result of UpdateStoresElevationMappings. It pairs the ViewLevel list with a separate
        /// list of elevation-to-ExternalID entries.
        /// </summary>
        public class LevelMapping
        {
            private List<ViewLevel> levels;
            private List<ResponseLevelsElevationMapping> elevationMappings;

            public List<ViewLevel> Levels { get => levels; set => levels = value; }
            public List<ResponseLevelsElevationMapping> ElevationMappings { get => elevationMappings; set => elevationMappings = value; }
        }

        /// <summary>
        /// One elevation value tied to an ExternalID, used only inside
        /// LevelMapping.ElevationMappings.
        /// </summary>
        public class ResponseLevelsElevationMapping
        {
            private double elevation;
            private string externalID;

            public double Elevation { get => elevation; set => elevation = value; }
            public string ExternalID { get => externalID; set => externalID = value; }
        }

        /// <summary>
        /// Result of CheckVersion, with two independent flags and an optional text.
        /// </summary>
        public class ResponseVersionInfo
        {
            private bool versionValid;
            private bool newVersionAvailable;
            private string extraInformation;

            public bool VersionValid { get => versionValid; set => versionValid = value; }
            public bool NewVersionAvailable { get => newVersionAvailable; set => newVersionAvailable = value; }
            public string ExtraInformation { get => extraInformation; set => extraInformation = value; }
        }

        /// <summary>
        /// Result of SiteRestrictionsGet. The Max and Used pairs are plain fields that this class
        /// never compares; any limit check belongs to the caller.
        /// </summary>
        public class SiteRestrictions
        {
            private int maxBuildingPolygons;
            private int usedBuildingPolygons;
            private int maxDrawings;
            private int usedDrawings;
            private bool hasElements;
            private bool surroundings;
            private bool levelsAllowed;

            public int MaxBuildingPolygons { get => maxBuildingPolygons; set => maxBuildingPolygons = value; }
            public int UsedBuildingPolygons { get => usedBuildingPolygons; set => usedBuildingPolygons = value; }
            public int MaxDrawings { get => maxDrawings; set => maxDrawings = value; }
            public int UsedDrawings { get => usedDrawings; set => usedDrawings = value; }
            public bool HasElements { get => hasElements; set => hasElements = value; }
            public bool Surroundings { get => surroundings; set => surroundings = value; }

            [DataMember(IsRequired=false)]
            public bool LevelsAllowed { get => levelsAllowed; set => levelsAllowed = value; }
        }

        /// <summary>
        /// Result of Initializeupload.
        /// </summary>
        public class UploadResult
        {
            private int buildingModelBaseID;
            private int buildingModelID;
            private List<UploadResultDrawingInfo> drawings;

            public int BuildingModelBaseID { get => buildingModelBaseID; set => buildingModelBaseID = value; }
            public int BuildingModelID { get => buildingModelID; set => buildingModelID = value; }
            public List<UploadResultDrawingInfo> Drawings { get => drawings; set => drawings = value; }
        }

        /// <summary>
        /// Pairs a drawing ExternalID with its numeric ID inside UploadResult.Drawings.
        /// </summary>
        public class UploadResultDrawingInfo
        {
            private string externalID;
            private int id;

            public string ExternalID { get => externalID; set => externalID = value; }
            public int ID { get => id; set => id = value; }
        }

        /// <summary>
        /// One entry returned by SiteElementGetBuildings. Tag is optional, while the other members
        /// have no DataMember attribute.
        /// </summary>
        public class ViewBuilding
        {
            private int buildingID;
            private int baseID;
            private string name;
            private string cachePath;
            private string tag;

            public int BuildingID { get => buildingID; set => buildingID = value; }
            public int BaseID { get => baseID; set => baseID = value; }
            public string Name { get => name; set => name = value; }
            public string CachePath { get => cachePath; set => cachePath = value; }

            [DataMember(IsRequired=false)]
            public string Tag { get => tag; set => tag = value; }
        }

        /// <summary>
        /// Model description shared by GetPointcloudModels, DrawingExportSettings and
        /// DrawingModelData.
        /// </summary>
        public class ViewBuildingModel
        {
            private int iD;
            private int buildingID;
            private string name;
            private string externalID;
            private bool surroundings;
            private string fileName;
            /// <summary>
            /// Nullable, so a model without an upload date stays null, while
            /// ViewFragment.UploadedDate falls back to default(DateTime).
            /// </summary>
            private DateTime? uploadedDate;
            private ViewFragment mainUpload;
            /// <summary>
            /// FileTypeEnum has no 0 member, so if the value is never assigned it stays 0, which
            /// matches no named value.
            /// </summary>
            private FileTypeEnum fileType;

            public int ID { get => iD; set => iD = value; }
            public int BuildingID { get => buildingID; set => buildingID = value; }
            public string Name { get => name; set => name = value; }
            public string ExternalID { get => externalID; set => externalID = value; }
            public bool Surroundings { get => surroundings; set => surroundings = value; }

            [DataMember(IsRequired=false)]
            public string FileName { get => fileName; set => fileName = value; }

            [DataMember(IsRequired=false)]
            public DateTime? UploadedDate { get => uploadedDate; set => uploadedDate = value; }

            public ViewFragment MainUpload { get => mainUpload; set => mainUpload = value; }
            
            [DataMember(IsRequired = false)]
            public FileTypeEnum FileType
            {
                get => fileType;
                set => fileType = value;
            }
        }

        /// <summary>
        /// Holds only an ID and a Name. It is the item type of UploadPointcloud and
        /// GetPointcloudCaptures.
        /// </summary>
        public class ViewCaptureGroup
        {
            private int id;
            private string name;

            public int ID { get => id; set => id = value; }
            public string Name { get => name; set => name = value; }
        }

        /// <summary>
        /// Fragment description used for DrawingExportSettings.Sheets and Views and for
        /// ViewBuildingModel.MainUpload.
        /// </summary>
        public class ViewFragment
        {
            private string fileName;
            private string externalID;
            private string geometrySelection;
            private string boundingVolume;
            /// <summary>
            /// Non-nullable, so an absent date reads as default(DateTime) rather than null.
            /// </summary>
            private DateTime uploadedDate;
            private bool isMainFile;
            private string packagePath;
            private string sheetName;
            private string drawingExternalID;

            public string FileName { get => fileName; set => fileName = value; }
            public string ExternalID { get => externalID; set => externalID = value; }
            public string GeometrySelection { get => geometrySelection; set => geometrySelection = value; }
            public string BoundingVolume { get => boundingVolume; set => boundingVolume = value; }
            public DateTime UploadedDate { get => uploadedDate; set => uploadedDate = value; }
            public bool IsMainFile { get => isMainFile; set => isMainFile = value; }
            public string PackagePath { get => packagePath; set => packagePath = value; }
            public string SheetName { get => sheetName; set => sheetName = value; }
            public string DrawingExternalID { get => drawingExternalID; set => drawingExternalID = value;}
        }

        /// <summary>
        /// Level entry inside LevelMapping.Levels. Its nullable Elevation allows levels without a
        /// value, unlike LevelInfo.
        /// </summary>
        public class ViewLevel
        {
            private string name;
            private string externalID;
            private double? elevation;
            private string defaultDrawingName;
            private string defaultDrawingExternalID;
            private LevelUserTypeEnum userType;

            public string Name { get => name; set => name = value; }
            public string ExternalID { get => externalID; set => externalID = value; }
            public double? Elevation { get => elevation; set => elevation = value; }
            public string DefaultDrawingName { get => defaultDrawingName; set => defaultDrawingName = value; }
            public string DefaultDrawingExternalID { get => defaultDrawingExternalID; set => defaultDrawingExternalID = value; }
            public LevelUserTypeEnum UserType { get => userType; set => userType = value; }
        }

        /// <summary>
        /// Room name and UniqueID pairs, listed in DrawingExportSettings.Rooms.
        /// </summary>
        public class ViewRoom
        {
            private string name;
            private string uniqueID;

            public string Name { get => name; set => name = value; }
            public string UniqueID { get => uniqueID; set => uniqueID = value; }
        }

        /// <summary>
        /// One entry returned by SiteRestrictionsGetSites.
        /// </summary>
        public class ViewSite
        {
            private int id;
            private string name;
            /// <summary>
            /// Holds the set of application types attached to the site, one
            /// ViewSiteApplicationTypeEnum per entry.
            /// </summary>
            private List<ViewSiteApplicationTypeEnum> applications;
            private int adminSiteRightsID;
            private string proxyUrl;

            public int ID { get => id; set => id = value; }
            public string Name { get => name; set => name = value; }
            public List<ViewSiteApplicationTypeEnum> Applications { get => applications; set => applications = value; }
            public int AdminSiteRightsID { get => adminSiteRightsID; set => adminSiteRightsID = value; }

            [DataMember(IsRequired=false)]
            public string ProxyUrl { get => proxyUrl; set => proxyUrl = value; }
        }

        /// <summary>
        /// Values are fixed explicitly from 0 to 7, so reordering the members does not change their
        /// numbers.
        /// </summary>
        public enum BuildingStatusEnum
        {
            InvalidValue = 0,
            Empty = 1,
            ProcessingModels = 2,
            ProcessingPreview = 3,
            AwaitingAcceptance = 4,
            ProcessingFull = 5,
            Failed = 6,
            Ready = 7,
        }

        /// <summary>
        /// The numbering starts at 1, so default(CADServiceCommandsCADProgramEnum) is 0, which
        /// matches none of the four members.
        /// </summary>
        public enum CADServiceCommandsCADProgramEnum
        {
            Revit = 1,
            ArchiCAD = 2,
            Navisworks = 3,
            Tekla = 4,
        }

        /// <summary>
        /// Type of the PointcloudType argument of UploadIFC. 0 is Invalid.
        /// </summary>
        public enum CaptureElementTypeEnum
        {
            Invalid = 0,
            Pointcloud = 1,
            Image360 = 2,
            Image2D = 3,
        }

        /// <summary>
        /// Numbers are not contiguous: 0 to 5, then 20 and 21, then 30. Casting any other int, such
        /// as 6, still compiles but yields an unnamed value.
        /// </summary>
        public enum DrawingTypeEnum
        {
            Drawing = 0,
            FloorPlan = 1,
            CeilingPlan = 2,
            EngineeringPlan = 3,
            AreaPlan = 4,
            Elevation = 5,
            Section = 20,
            Detail = 21,
            Sheet = 30,
        }

        /// <summary>
        /// Runs from 1 to 11 with no 0 member.
        /// </summary>
        public enum FileTypeEnum
        {
            Revit = 1,
            DWG = 2,
            Image = 3,
            IFC = 4,
            Paper = 5,
            ArchiCAD = 6,
            Navisworks = 7,
            Tekla = 8,
            PropertyAddon = 9,
            LandXML = 10,
            CalbedexBIM = 11,
        }

        /// <summary>
        /// 0 is Invalid and 1 is Unknown, so an unset field and an explicit Unknown can be told
        /// apart.
        /// </summary>
        public enum LevelUserTypeEnum
        {
            Invalid = 0,
            Unknown = 1,
            Normal = 2,
            InsertedStorey = 3,
            TopStorey = 4,
            Mezzanin = 5,
            CrawlSpace = 6,
            Parterre = 7,
        }

        /// <summary>
        /// Element type of ViewSite.Applications, with 0 as Unknown.
        /// </summary>
        public enum ViewSiteApplicationTypeEnum
        {
            Unknown = 0,
            CalbedexQA = 1,
            CalbedexBV = 2,
            CyvaNix = 3,
            CalbedexBP = 4,
            CalbedexFreeBIM = 5,
        }
    }
}
