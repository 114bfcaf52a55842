/*
 * Wraps a set of remote commands as typed methods over an XML request and response base client.
 * Each public method starts from CreateCommand, which builds a request from the command name and
 * protocol version and adds the client id and program given to the constructor. The method then
 * chains its own parameters and passes the builder to ExecuteRequest. Methods that return data
 * cast the result of Serializer.ReadMember, which every one of them calls with its expected type
 * and the same pair of key arguments; void methods discard the response. The nested classes and
 * enums are the shapes those calls send and read back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace c
{
    /// <summary>
    /// The constructor sets the client state, and CreateCommand reads it on each request, so the
    /// fields apply to every command this instance sends.
    /// </summary>
    internal class BuildingModelServiceClient : XmlApiClientBase
    {
        protected string _clientId;
        protected BuildingModelServiceClient.CADServiceCommandsCADProgramEnum _program;
        /// <summary>
        /// Passed as the version to each RequestBuilder that CreateCommand makes. It is protected
        /// and not readonly, so a derived class that changes it changes every later command.
        /// </summary>
        protected int _protocolVersion = 1;

        /// <summary>
        /// Client id and program are only stored here, with no null or range check, so a bad value
        /// shows up only in the requests built later.
        /// </summary>
        public BuildingModelServiceClient(string clientId, BuildingModelServiceClient.CADServiceCommandsCADProgramEnum program, string endpoint, string token = null) : base(endpoint, token, false)
        {
            _clientId = clientId;
            _program = program;
        }

        /// <summary>
        /// Every command must start here, not with a bare XmlApiClientBase.RequestBuilder. This adds the client id and
        /// program parameters that each request carries ahead of its own parameters.
        /// </summary>
        protected XmlApiClientBase.RequestBuilder CreateCommand(string commandName)
        {
            XmlApiClientBase.RequestBuilder command = new XmlApiClientBase.RequestBuilder(commandName, _protocolVersion);
            // The client id is added first and the program second, and both come before any
            // parameter the caller chains on after CreateCommand returns.
            command.AddAttribute(ash.lkz(1842202511), _clientId);
            // The program enum goes through the generic AddObject overload while the string id uses AddAttribute.
            // Keep that split when adding parameters of enum or complex type.
            command.AddObject<BuildingModelServiceClient.CADServiceCommandsCADProgramEnum>(ash.lkz(1842202516), _program);
            // The builder is returned unsent; the caller chains its parameters and hands it to
            // ExecuteRequest.
            return command;
        }

        public void UploadCapturedDataElement(string contentId, int captureCampaignId, string fileName, BuildingModelServiceClient.CaptureElementTypeEnum captureType, DateTime captureTimestamp, BuildingModelServiceClient.AppAABB capturedBox)
        {
            // Sends one capture record and ignores the response, so the caller gets nothing back.
            // The content id, campaign id and file name go as attributes; the enum, timestamp and
            // box go through AddObject.
            ExecuteRequest(CreateCommand(ash.lkz(1842202534))
                .AddAttribute(ash.lkz(1842202555), contentId)
                .AddAttribute<int>(ash.lkz(1842202569), captureCampaignId)
                .AddAttribute(ash.lkz(1842202587), fileName)
                .AddObject<BuildingModelServiceClient.CaptureElementTypeEnum>(ash.lkz(1842202614), captureType)
                .AddObject<DateTime>(ash.lkz(1842202375), captureTimestamp)
                .AddObject<BuildingModelServiceClient.AppAABB>(ash.lkz(1842202387), capturedBox));
        }

        public BuildingModelServiceClient.ViewCaptureGroup CreateCaptureGroup(int siteId, string name)
        {
            // The site id key is the same one used by GetCaptureGroups, GetExportSettings,
            // GetDrawingModelData, GetBuildings and SelectBuildingModel.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842202392)).AddAttribute<int>(ash.lkz(1842202418), siteId).AddAttribute(ash.lkz(1842202437), name));
            // The result is cast straight to the target type. A null result passes through this
            // reference cast as null, while an object of another type makes the cast throw
            // InvalidCastException.
            return (BuildingModelServiceClient.ViewCaptureGroup)Serializer.ReadMember(typeof(BuildingModelServiceClient.ViewCaptureGroup), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public List<BuildingModelServiceClient.ViewCaptureGroup> GetCaptureGroups(int siteId)
        {
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842202459)).AddAttribute<int>(ash.lkz(1842202418), siteId));
            // The list comes back exactly as ReadMember built it. Callers should check for null,
            // since the cast lets null through.
            return (List<BuildingModelServiceClient.ViewCaptureGroup>)Serializer.ReadMember(typeof(List<BuildingModelServiceClient.ViewCaptureGroup>), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public List<string> GetExternalIds(int firstId, int secondId)
        {
            // Both ids go as int attributes under keys that no other command here uses, in
            // parameter order.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842202494)).AddAttribute<int>(ash.lkz(1842201750), firstId).AddAttribute<int>(ash.lkz(1842201754), secondId));
            return (List<string>)Serializer.ReadMember(typeof(List<string>), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public List<BuildingModelServiceClient.ViewBuildingModel> GetBuildingModels(int buildingId)
        {
            // The building id key is shared with GetBuildingStatus, GetDrawingExportSettings,
            // GetLevelMapping, GetSiteRestrictions and SelectBuildingModel, but
            // UploadBuildingModel uses a different one.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201773)).AddAttribute<int>(ash.lkz(1842201797), buildingId));
            return (List<BuildingModelServiceClient.ViewBuildingModel>)Serializer.ReadMember(typeof(List<BuildingModelServiceClient.ViewBuildingModel>), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public BuildingModelServiceClient.BuildingStatus GetBuildingStatus(int buildingId)
        {
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201812)).AddAttribute<int>(ash.lkz(1842201797), buildingId));
            // Status in the result is a BuildingStatusEnum, whose 0 value is InvalidValue.
            return (BuildingModelServiceClient.BuildingStatus)Serializer.ReadMember(typeof(BuildingModelServiceClient.BuildingStatus), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        /// <summary>
        /// The model id is nullable and goes through AddObject, so a call without a model id is still a
        /// valid request. Building and model ids use the same keys as in GetLevelMapping.
        /// </summary>
        public BuildingModelServiceClient.DrawingExportSettings GetDrawingExportSettings(int buildingId, int? buildingModelId)
        {
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201836)).AddAttribute<int>(ash.lkz(1842201797), buildingId).AddObject<int?>(ash.lkz(1842201613), buildingModelId));
            // Of the members in the returned DrawingExportSettings, only Rooms is marked not
            // required.
            return (BuildingModelServiceClient.DrawingExportSettings)Serializer.ReadMember(typeof(BuildingModelServiceClient.DrawingExportSettings), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public BuildingModelServiceClient.ExportSettings GetExportSettings(int siteId, string modelName, string externalId, int buildingModelId)
        {
            // Here buildingModelId is a plain int sent with AddAttribute, so unlike the nullable
            // model ids elsewhere it cannot be left out. The external id key matches
            // SelectBuildingModel, but modelName uses a different key than it does there.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201639)).AddAttribute<int>(ash.lkz(1842202418), siteId).AddAttribute(ash.lkz(1842201663), modelName).AddAttribute(ash.lkz(1842202122), externalId).AddAttribute<int>(ash.lkz(1842201613), buildingModelId));
            return (BuildingModelServiceClient.ExportSettings)Serializer.ReadMember(typeof(BuildingModelServiceClient.ExportSettings), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public BuildingModelServiceClient.LevelMapping GetLevelMapping(int buildingId, int? buildingModelId)
        {
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201687)).AddAttribute<int>(ash.lkz(1842201797), buildingId).AddObject<int?>(ash.lkz(1842201613), buildingModelId));
            // Levels in the result have nullable elevations, while each elevation mapping pairs a
            // plain elevation with an external id.
            return (BuildingModelServiceClient.LevelMapping)Serializer.ReadMember(typeof(BuildingModelServiceClient.LevelMapping), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public BuildingModelServiceClient.DrawingModelData GetDrawingModelData(int siteId, string drawingExternalId)
        {
            // The drawing external id key is used only by this command.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201703)).AddAttribute<int>(ash.lkz(1842202418), siteId).AddAttribute(ash.lkz(1842201725), drawingExternalId));
            return (BuildingModelServiceClient.DrawingModelData)Serializer.ReadMember(typeof(BuildingModelServiceClient.DrawingModelData), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public List<BuildingModelServiceClient.ViewBuilding> GetBuildings(int siteId)
        {
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842202005)).AddAttribute<int>(ash.lkz(1842202418), siteId));
            return (List<BuildingModelServiceClient.ViewBuilding>)Serializer.ReadMember(typeof(List<BuildingModelServiceClient.ViewBuilding>), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public BuildingModelServiceClient.SiteRestrictions GetSiteRestrictions(int buildingId, int? buildingModelBaseId)
        {
            // buildingModelBaseId goes under its own key, not the one the buildingModelId
            // parameters share elsewhere, so the two ids are not interchangeable in the request.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842202030)).AddAttribute<int>(ash.lkz(1842201797), buildingId).AddObject<int?>(ash.lkz(1842202052), buildingModelBaseId));
            return (BuildingModelServiceClient.SiteRestrictions)Serializer.ReadMember(typeof(BuildingModelServiceClient.SiteRestrictions), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public List<BuildingModelServiceClient.ViewSite> GetSites()
        {
            // Takes no parameters of its own, so the request carries only what CreateCommand adds.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842202078)));
            return (List<BuildingModelServiceClient.ViewSite>)Serializer.ReadMember(typeof(List<BuildingModelServiceClient.ViewSite>), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public void SendText(string text)
        {
            // Same shape as SendMessage, but with a separate command name and parameter key, so
            // the two are distinct requests; the response is discarded.
            ExecuteRequest(CreateCommand(ash.lkz(1842202091)).AddAttribute(ash.lkz(1842202108), text));
        }

        public void SendMessage(string message)
        {
            // Fire-and-forget like SendText: nothing is read from the response.
            ExecuteRequest(CreateCommand(ash.lkz(1842201858)).AddAttribute(ash.lkz(1842201887), message));
        }

        public BuildingModelServiceClient.UploadResult UploadBuildingModel(List<BuildingModelServiceClient.LevelInfo> levels, List<BuildingModelServiceClient.FragmentInfo> fragments, List<string> externalIds, int buildingId, int? buildingModelId, bool surroundings, string modelName, string fileName, string externalId, string payloadGuid)
        {
            // Building id and model id use keys that differ from those the query commands above
            // use for the same ids, so copying a parameter line from another method here would
            // change the request. The lists go through AddObject, and each FragmentInfo carries
            // its whole file as a byte array, so the request holds all fragment data at once.
            // payloadGuid is sent at the top level, and FragmentInfo also has an optional
            // PayloadGuid; nothing here checks that they agree.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201892))
                .AddObject<List<BuildingModelServiceClient.LevelInfo>>(ash.lkz(1842201911), levels)
                .AddObject<List<BuildingModelServiceClient.FragmentInfo>>(ash.lkz(1842201914), fragments)
                .AddObject<List<string>>(ash.lkz(1842201930), externalIds)
                .AddAttribute<int>(ash.lkz(1842201955), buildingId)
                .AddObject<int?>(ash.lkz(1842201970), buildingModelId)
                .AddAttribute<bool>(ash.lkz(1842201228), surroundings)
                .AddAttribute(ash.lkz(1842201241), modelName)
                .AddAttribute(ash.lkz(1842201257), fileName)
                .AddAttribute(ash.lkz(1842201282), externalId)
                .AddAttribute(ash.lkz(1842201297), payloadGuid));
            return (BuildingModelServiceClient.UploadResult)Serializer.ReadMember(typeof(BuildingModelServiceClient.UploadResult), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public BuildingModelServiceClient.BuildingModelSelection SelectBuildingModel(int siteId, int buildingId, int? buildingModelId, string modelName, string externalId)
        {
            // Chains five parameters in a fixed order: site, building, optional model id, model
            // name, external id.
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201314)).AddAttribute<int>(ash.lkz(1842202418), siteId).AddAttribute<int>(ash.lkz(1842201797), buildingId).AddObject<int?>(ash.lkz(1842201613), buildingModelId).AddAttribute(ash.lkz(1842201101), modelName).AddAttribute(ash.lkz(1842202122), externalId));
            return (BuildingModelServiceClient.BuildingModelSelection)Serializer.ReadMember(typeof(BuildingModelServiceClient.BuildingModelSelection), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public void Reset()
        {
            // Sends only the command name with the client id and program and discards the
            // response. This class holds no other state that could be cleared locally.
            ExecuteRequest(CreateCommand(ash.lkz(1842201115)));
        }

        public bool Validate(string value)
        {
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201128)).AddAttribute(ash.lkz(1842201154), value));
            // The value is unboxed to bool, so a null from ReadMember makes this cast throw
            // NullReferenceException instead of yielding false.
            return (bool)Serializer.ReadMember(typeof(bool), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        public BuildingModelServiceClient.ResponseVersionInfo CheckVersion(string version)
        {
            XElement response = ExecuteRequest(CreateCommand(ash.lkz(1842201182)).AddAttribute(ash.lkz(1842201207), version));
            // The version string is sent unchanged; any comparison is left to the reply, and its
            // flags come back in ResponseVersionInfo.
            return (BuildingModelServiceClient.ResponseVersionInfo)Serializer.ReadMember(typeof(BuildingModelServiceClient.ResponseVersionInfo), ash.lkz(1842203953), XmlDataSerializer.NullValue(), response, ash.lkz(1842202442), null);
        }

        /// <summary>
        /// Axis-aligned box as three min/max pairs. Nothing here enforces that min is not above
        /// max, so a box with XMin 5 and XMax 2 is sent unchanged.
        /// </summary>
        public class AppAABB
        {
            public double XMin { get; set; }

            public double XMax { get; set; }

            public double YMin { get; set; }

            public double YMax { get; set; }

            public double ZMin { get; set; }

            public double ZMax { get; set; }
        }

        /// <summary>
        /// ShowMsgBox, Title and DisplayMessage arrive together in the result; nothing in this
        /// class shows them, so acting on them is left to the caller.
        /// </summary>
        public class BuildingModelSelection
        {
            public string BuildingModelExternalId { get; set; }

            public bool ShowMsgBox { get; set; }

            public string DisplayMessage { get; set; }

            public string Title { get; set; }
        }

        public class BuildingStatus
        {
            public string Name { get; set; }

            public BuildingStatusEnum Status { get; set; }

            public string StatusDetail { get; set; }

            public int SiteRightsID { get; set; }
        }

        /// <summary>
        /// Sheets and Views share the ViewFragment type, and only Rooms carries
        /// DataMember(IsRequired = false).
        /// </summary>
        public class DrawingExportSettings
        {
            public ViewBuildingModel BuildingModel { get; set; }

            public List<ViewFragment> Sheets { get; set; }

            public List<ViewFragment> Views { get; set; }

            [DataMember(IsRequired = false)]
            public List<ViewRoom> Rooms { get; set; }
        }

        /// <summary>
        /// OriginalElevation and Scale are nullable; Scale is the only member marked not required.
        /// Type defaults to 0, which is DrawingTypeEnum.Drawing.
        /// </summary>
        public class DrawingInfo
        {
            public string ExternalID { get; set; }

            public string LevelExternalID { get; set; }

            public string Name { get; set; }

            public string DrawingNumber { get; set; }

            public bool Mapped { get; set; }

            public double? OriginalElevation { get; set; }

            public DrawingInfoVec3 Origin { get; set; }

            public DrawingInfoVec3 UVec { get; set; }

            public DrawingInfoVec3 VVec { get; set; }

            public string Discipline { get; set; }

            public string SubDiscipline { get; set; }

            public DrawingTypeEnum Type { get; set; }

            [DataMember(IsRequired = false)]
            public double? Scale { get; set; }
        }

        public class DrawingInfoVec3
        {
            public double X { get; set; }

            public double Y { get; set; }

            public double Z { get; set; }
        }

        public class DrawingModelData
        {
            public ViewBuildingModel BuildingModel { get; set; }

            public string FragmentExternalID { get; set; }
        }

        public class ExportSettings
        {
            public int SelectedSiteID { get; set; }

            public int SelectedBuildingID { get; set; }

            public string SelectedBuildingName { get; set; }

            public int SelectedModelID { get; set; }

            public string SelectedModelName { get; set; }

            public string ModelConflictMessage { get; set; }
        }

        /// <summary>
        /// Sent inside UploadBuildingModel's fragment list. The last three members are marked not
        /// required; left unset on the client side, GrossPolygonCount stays 0 and PayloadGuid and
        /// Drawing stay null.
        /// </summary>
        public class FragmentInfo
        {
            public string FileID { get; set; }

            public byte[] FileData { get; set; }

            public string GeometrySelection { get; set; }

            public string BoundingVolume { get; set; }

            public int RoomCount { get; set; }

            public int PolygonCount { get; set; }

            public bool IsMainFile { get; set; }

            [DataMember(IsRequired = false)]
            public int GrossPolygonCount { get; set; }

            [DataMember(IsRequired = false)]
            public string PayloadGuid { get; set; }

            [DataMember(IsRequired = false)]
            public DrawingInfo Drawing { get; set; }
        }

        /// <summary>
        /// UserType is a non-nullable enum, so a LevelInfo built without setting it sends 0, which
        /// is LevelUserTypeEnum.Invalid.
        /// </summary>
        public class LevelInfo
        {
            public string ExternalID { get; set; }

            public string Name { get; set; }

            public double Elevation { get; set; }

            public bool Has3D { get; set; }

            [DataMember(IsRequired = false)]
            public string DefaultDrawingExternalID { get; set; }

            [DataMember(IsRequired = false)]
            public LevelUserTypeEnum UserType { get; set; }
        }

        /// <summary>
        /// Levels and ElevationMappings are separate lists in the result; nothing here links them,
        /// though both carry external ids.
        /// </summary>
        public class LevelMapping
        {
            public List<ViewLevel> Levels { get; set; }

            public List<ResponseLevelsElevationMapping> ElevationMappings { get; set; }
        }

        public class ResponseLevelsElevationMapping
        {
            public double Elevation { get; set; }

            public string ExternalID { get; set; }
        }

        public class ResponseVersionInfo
        {
            public bool VersionValid { get; set; }

            public bool NewVersionAvailable { get; set; }

            public string ExtraInformation { get; set; }
        }

        public class SiteRestrictions
        {
            public int MaxBuildingPolygons { get; set; }

            public int UsedBuildingPolygons { get; set; }

            public int MaxDrawings { get; set; }

            public int UsedDrawings { get; set; }

            public bool HasElements { get; set; }

            public bool Surroundings { get; set; }

            [DataMember(IsRequired = false)]
            public bool LevelsAllowed { get; set; }
        }

        /// <summary>
        /// Drawings pairs each drawing external id with an integer ID, alongside the two building
        /// model ids.
        /// </summary>
        public class UploadResult
        {
            public int BuildingModelBaseID { get; set; }

            public int BuildingModelID { get; set; }

            public List<UploadResultDrawingInfo> Drawings { get; set; }
        }

        public class UploadResultDrawingInfo
        {
            public string ExternalID { get; set; }

            public int ID { get; set; }
        }

        /// <summary>
        /// Tag is the only member marked not required; the other four carry no marker.
        /// </summary>
        public class ViewBuilding
        {
            public int BuildingID { get; set; }

            public int BaseID { get; set; }

            public string Name { get; set; }

            public string CachePath { get; set; }

            [DataMember(IsRequired = false)]
            public string Tag { get; set; }
        }

        /// <summary>
        /// UploadedDate is nullable here but not in ViewFragment. FileType defaults to 0, which
        /// names no FileTypeEnum member.
        /// </summary>
        public class ViewBuildingModel
        {
            public int ID { get; set; }

            public int BuildingID { get; set; }

            public string Name { get; set; }

            public string ExternalID { get; set; }

            public bool Surroundings { get; set; }

            [DataMember(IsRequired = false)]
            public string FileName { get; set; }

            [DataMember(IsRequired = false)]
            public DateTime? UploadedDate { get; set; }

            public ViewFragment MainUpload { get; set; }

            [DataMember(IsRequired = false)]
            public FileTypeEnum FileType { get; set; }
        }

        public class ViewCaptureGroup
        {
            public int ID { get; set; }

            public string Name { get; set; }
        }

        public class ViewFragment
        {
            public string FileName { get; set; }

            public string ExternalID { get; set; }

            public string GeometrySelection { get; set; }

            public string BoundingVolume { get; set; }

            public DateTime UploadedDate { get; set; }

            public bool IsMainFile { get; set; }

            public string PackagePath { get; set; }

            public string SheetName { get; set; }

            public string DrawingExternalID { get; set; }
        }

        public class ViewLevel
        {
            public string Name { get; set; }

            public string ExternalID { get; set; }

            public double? Elevation { get; set; }

            public string DefaultDrawingName { get; set; }

            public string DefaultDrawingExternalID { get; set; }

            public LevelUserTypeEnum UserType { get; set; }
        }

        public class ViewRoom
        {
            public string Name { get; set; }

            public string UniqueID { get; set; }
        }

        /// <summary>
        /// Applications is a list of ViewSiteApplicationTypeEnum values, and ProxyUrl is the only
        /// member marked not required.
        /// </summary>
        public class ViewSite
        {
            public int ID { get; set; }

            public string Name { get; set; }

            public List<ViewSiteApplicationTypeEnum> Applications { get; set; }

            public int AdminSiteRightsID { get; set; }

            [DataMember(IsRequired = false)]
            public string ProxyUrl { get; set; }
        }

        /// <summary>
        /// No member is 0, so a default value names no program. The constructor takes whatever
        /// value it is given.
        /// </summary>
        public enum CADServiceCommandsCADProgramEnum
        {
            Revit = 1, ArchiCAD = 2, Navisworks = 3, Tekla = 4,
        }

        /// <summary>
        /// Invalid is the 0 default, so an unset capture type reads as Invalid.
        /// </summary>
        public enum CaptureElementTypeEnum
        {
            Invalid = 0, Pointcloud = 1, Image360 = 2, Image2D = 3,
        }

        /// <summary>
        /// Values run from 0 to 7 with no gaps, and 0 is InvalidValue.
        /// </summary>
        public enum BuildingStatusEnum
        {
            InvalidValue = 0, Empty = 1, ProcessingModels = 2, ProcessingPreview = 3, AwaitingAcceptance = 4, ProcessingFull = 5, Failed = 6, Ready = 7,
        }

        /// <summary>
        /// Values are explicit and grouped with gaps: 0 to 5, then 20 and 21, then 30. A new member
        /// needs its own explicit unused number, since an implicit one placed after Elevation would
        /// get 6 and one after Sheet would get 31.
        /// </summary>
        public enum DrawingTypeEnum
        {
            Drawing = 0, FloorPlan = 1, CeilingPlan = 2, EngineeringPlan = 3, AreaPlan = 4, Elevation = 5, Section = 20, Detail = 21, Sheet = 30,
        }

        /// <summary>
        /// Starts at 1, so 0 is unnamed. ArchiCAD, Navisworks and Tekla have different numbers here
        /// (6, 7, 8) than in CADServiceCommandsCADProgramEnum (2, 3, 4), so a cast by value between
        /// the two enums maps to the wrong member.
        /// </summary>
        public enum FileTypeEnum
        {
            Revit = 1, DWG = 2, Image = 3, IFC = 4, Paper = 5, ArchiCAD = 6, Navisworks = 7, Tekla = 8, PropertyAddon = 9, LandXML = 10, CalbedexBIM = 11,
        }

        public enum LevelUserTypeEnum
        {
            /// <summary>
            /// Invalid is 0, the default for LevelInfo.UserType and ViewLevel.UserType when not
            /// set.
            /// </summary>
            Invalid = 0, Unknown = 1, Normal = 2, InsertedStorey = 3, TopStorey = 4, Mezzanin = 5, CrawlSpace = 6, Parterre = 7,
        }

        public enum ViewSiteApplicationTypeEnum
        {
            /// <summary>
            /// Unknown is the 0 default for any unset application entry.
            /// </summary>
            Unknown = 0, CalbedexQA = 1, CalbedexBV = 2, CyvaNix = 3, CalbedexBP = 4, CalbedexFreeBIM = 5,
        }
    }
}
