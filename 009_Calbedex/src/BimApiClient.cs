/*
 * Wraps a set of remote operations as XML requests. Each public method starts a request with
 * CreateRequest, which adds the API version, the application name given to the constructor and the
 * CAD program. The method then chains its own parameters and sends the request through the base
 * class. Replies arrive as an XElement, and Serializer.ReadMember turns them into the declared
 * result type; every reading method passes the same two StringTable entries and the same null
 * handling. Every operation comes in two forms with identical request contents: a blocking one
 * that uses ExecuteRequest and a Task one that uses ExecuteAsync. The nested classes and enums are
 * the shapes these requests and replies carry.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml.Linq;

/// <summary>
/// The three protected fields are read by CreateRequest each time a request is built, so a subclass
/// that changes them affects every request built afterwards.
/// </summary>
internal class BimApiClient : XmlApiClientBase
{
    /// <summary>
    /// Set from the appName constructor argument and sent by CreateRequest as the appName attribute
    /// of every request.
    /// </summary>
    protected string AccessToken;

    /// <summary>
    /// Sent as the appProgram object on every request; it is Unknown (0) if the caller passed the
    /// enum's default value.
    /// </summary>
    protected CadProgramEnum CadProgram;

    /// <summary>
    /// Version number handed to each RequestBuilder; it starts at 1 and no code in this class
    /// changes it.
    /// </summary>
    protected int ApiVersion = 1;

    /// <summary>
    /// Passes null and false as the second and third base arguments, so of the values given to the
    /// base class, only the URL differs between instances.
    /// </summary>
    public BimApiClient(string appName, CadProgramEnum appProgram, string url) : base(url, null, false)
    {
        AccessToken = appName;
        CadProgram = appProgram;
    }

    /// <summary>
    /// Builds the header shared by every call: the method name and ApiVersion go to the builder,
    /// then appName and appProgram are attached before the caller chains its own parameters.
    /// FindViewBuildings, AllocateModels, AllocateModelsWithIds, ListViewBuildingModels,
    /// CreateViewCapture, GetLevelMapping and their Async forms then add a second appName attribute
    /// after this one.
    /// </summary>
    protected RequestBuilder CreateRequest(string method)
    {
        RequestBuilder request = new RequestBuilder(method, ApiVersion);
        request.AddAttribute("appName", AccessToken);
        request.AddObject("appProgram", CadProgram);
        return request;
    }

    public List<BoundingVolumeForModel> GetBoundingVolumes(long siteId)
    {
        // Throughout this class, strings and plain numbers or booleans go through AddAttribute,
        // while enums, DateTime, nullable values, lists and class objects go through AddObject;
        // new parameters should follow the same split.
        XElement xml = ExecuteRequest(CreateRequest("getBoundingVolumeForModels").AddAttribute("siteId", siteId));
        // The typeof argument and the cast name the same type in every reading method, so an edit
        // to the result type must change both together.
        return (List<BoundingVolumeForModel>)Serializer.ReadMember(typeof(List<BoundingVolumeForModel>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public List<ViewBuilding> ListViewBuildings(long siteId)
    {
        // Same request shape as FindViewBuildings without the extra appName parameter, sent under
        // the getViewBuildings method name.
        XElement xml = ExecuteRequest(CreateRequest("getViewBuildings").AddAttribute("siteId", siteId));
        return (List<ViewBuilding>)Serializer.ReadMember(typeof(List<ViewBuilding>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public List<ViewBuilding> FindViewBuildings(long siteId, string appName)
    {
        // Sends getViewBuildings2 with the caller's appName added after the header's own, and
        // reads back the same List<ViewBuilding> shape as ListViewBuildings.
        XElement xml = ExecuteRequest(CreateRequest("getViewBuildings2").AddAttribute("siteId", siteId).AddAttribute("appName", appName));
        return (List<ViewBuilding>)Serializer.ReadMember(typeof(List<ViewBuilding>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// The reply sorts outcomes into three lists: successful allocations, resolvable conflicts and
    /// unresolvable conflicts. The externalId and the allocateTo list travel together in one
    /// request.
    /// </summary>
    public ModelAllocationResult AllocateModels(string externalId, List<string> allocateTo, string appName, long siteId, bool addAllocationDataOnModel)
    {
        XElement xml = ExecuteRequest(CreateRequest("allocateModels").AddAttribute("externalId", externalId).AddObject("allocateTo", allocateTo).AddAttribute("appName", appName)
            .AddAttribute("siteId", siteId)
            .AddAttribute("addAllocationDataOnModel", addAllocationDataOnModel));
        return (ModelAllocationResult)Serializer.ReadMember(typeof(ModelAllocationResult), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// Variant without externalId, sent as allocateModels2; the parameter is spelled siteID, but
    /// the attribute key stays siteId.
    /// </summary>
    public ModelAllocationResult AllocateModelsWithIds(List<string> allocateTo, string appName, long siteID, bool addAllocationDataOnModel)
    {
        XElement xml = ExecuteRequest(CreateRequest("allocateModels2").AddObject("allocateTo", allocateTo).AddAttribute("appName", appName).AddAttribute("siteId", siteID)
            .AddAttribute("addAllocationDataOnModel", addAllocationDataOnModel));
        return (ModelAllocationResult)Serializer.ReadMember(typeof(ModelAllocationResult), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// buildingId is sent under the siteId key and extId under extID; the request carries these key
    /// spellings whatever the parameter names are.
    /// </summary>
    public ViewBuildingModel GetViewBuildingModel(long buildingId, string extId)
    {
        XElement xml = ExecuteRequest(CreateRequest("getViewBuildingModel").AddAttribute("siteId", buildingId).AddAttribute("extID", extId));
        return (ViewBuildingModel)Serializer.ReadMember(typeof(ViewBuildingModel), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public List<ViewBuildingModel> ListViewBuildingModels(long buildingId, string appName)
    {
        // buildingId again travels under the siteId key, as in GetViewBuildingModel.
        XElement xml = ExecuteRequest(CreateRequest("getViewBuildingModels").AddAttribute("siteId", buildingId).AddAttribute("appName", appName));
        return (List<ViewBuildingModel>)Serializer.ReadMember(typeof(List<ViewBuildingModel>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// Sends updateAppAndBoundingVolume and discards the returned XElement, so nothing is read
    /// back.
    /// </summary>
    public void CreateViewCapture(string externalID, long id, string appName, CaptureElementTypeEnum captureElementType, System.DateTime lastCaptureDate, AppAABB aabb)
    {
        ExecuteRequest(CreateRequest("updateAppAndBoundingVolume").AddAttribute("externalID", externalID).AddAttribute("id", id)
            .AddAttribute("appName", appName)
            .AddObject("captureElementType", captureElementType)
            .AddObject("lastCaptureDate", lastCaptureDate)
            .AddObject("aabb", aabb));
    }

    /// <summary>
    /// Looks up one group by name within a site and returns a single ViewCaptureGroup, where
    /// ListViewCaptureGroups returns the whole list.
    /// </summary>
    public ViewCaptureGroup GetViewCaptureGroup(long siteId, string groupName)
    {
        XElement xml = ExecuteRequest(CreateRequest("getViewCaptureGroup").AddAttribute("siteId", siteId).AddAttribute("groupName", groupName));
        return (ViewCaptureGroup)Serializer.ReadMember(typeof(ViewCaptureGroup), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public List<ViewCaptureGroup> ListViewCaptureGroups(long siteId)
    {
        XElement xml = ExecuteRequest(CreateRequest("getViewCaptureGroups").AddAttribute("siteId", siteId));
        return (List<ViewCaptureGroup>)Serializer.ReadMember(typeof(List<ViewCaptureGroup>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// Sends the local LevelInfo list and receives ViewLevel entries. LevelInfo.Elevation is a
    /// plain double, but ViewLevel.Elevation is nullable, so callers must handle a missing
    /// elevation in the reply.
    /// </summary>
    public List<ViewLevel> MapLevels(long buildingID, List<LevelInfo> levels)
    {
        XElement xml = ExecuteRequest(CreateRequest("getViewLevels").AddAttribute("siteId", buildingID).AddObject("levels", levels));
        return (List<ViewLevel>)Serializer.ReadMember(typeof(List<ViewLevel>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// Returns the level list and the elevation-to-external-id pairs together in one LevelMapping,
    /// not as two calls.
    /// </summary>
    public LevelMapping GetLevelMapping(long buildingId, string appName)
    {
        XElement xml = ExecuteRequest(CreateRequest("getLevelMapping").AddAttribute("siteId", buildingId).AddAttribute("appName", appName));
        return (LevelMapping)Serializer.ReadMember(typeof(LevelMapping), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public void CancelUpload(string uploadSlotGuid)
    {
        // Sends only uploadSlotGuid under the method name shown and discards the reply.
        ExecuteRequest(CreateRequest("uploadSketchupToP360").AddAttribute("uploadSlotGuid", uploadSlotGuid));
    }

    public List<ViewSite> ListSites()
    {
        // The only call with no parameters beyond the CreateRequest header.
        XElement xml = ExecuteRequest(CreateRequest("getViewSites"));
        return (List<ViewSite>)Serializer.ReadMember(typeof(List<ViewSite>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public SiteRestrictions GetSiteRestrictions(long siteId, long? buildingId)
    {
        // buildingId is nullable and goes through AddObject, so null can be passed.
        XElement xml = ExecuteRequest(CreateRequest("getSiteRestrictions").AddAttribute("siteId", siteId).AddObject("buildingId", buildingId));
        return (SiteRestrictions)Serializer.ReadMember(typeof(SiteRestrictions), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public PluginUploadResult Upload2dModel(long siteId, BuildingModel2dUpload buildingModel2dUpload, string geometryVisibility)
    {
        // This key is spelled siteID with a capital D, as in Upload3dModel, unlike the siteId used
        // elsewhere. The whole BuildingModel2dUpload, including the byte array in its UploadInfo,
        // goes in as one object, while geometryVisibility is a separate attribute.
        XElement xml = ExecuteRequest(CreateRequest("buildingModel2dUploadExtract").AddAttribute("siteID", siteId).AddObject("buildingModel2dUpload", buildingModel2dUpload).AddAttribute("geometryVisibility", geometryVisibility));
        return (PluginUploadResult)Serializer.ReadMember(typeof(PluginUploadResult), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public PluginUploadResult Upload3dModel(long siteId, BuildingModel3dUpload buildingModel3dUpload)
    {
        // Same pattern as Upload2dModel, without a geometryVisibility attribute; the result type
        // is the same PluginUploadResult.
        XElement xml = ExecuteRequest(CreateRequest("buildingModel3dUploadExtract").AddAttribute("siteID", siteId).AddObject("buildingModel3dUpload", buildingModel3dUpload));
        return (PluginUploadResult)Serializer.ReadMember(typeof(PluginUploadResult), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public List<string> ListUploadedFiles(long siteId, int maxAgeDays)
    {
        // Sends getUncommittedModelExtIds with an int age limit in days and reads back a plain
        // list of strings.
        XElement xml = ExecuteRequest(CreateRequest("getUncommittedModelExtIds").AddAttribute("siteId", siteId).AddAttribute("maxAgeDays", maxAgeDays));
        return (List<string>)Serializer.ReadMember(typeof(List<string>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// Each Async method repeats its blocking counterpart step for step, awaiting ExecuteAsync
    /// where the blocking form calls ExecuteRequest. A change to a request must be made in both
    /// copies, or the two forms will send different requests.
    /// </summary>
    public async Task<List<BoundingVolumeForModel>> GetBoundingVolumesAsync(long siteId)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getBoundingVolumeForModels").AddAttribute("siteId", siteId));
        return (List<BoundingVolumeForModel>)Serializer.ReadMember(typeof(List<BoundingVolumeForModel>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<List<ViewBuilding>> ListViewBuildingsAsync(long siteId)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getViewBuildings").AddAttribute("siteId", siteId));
        return (List<ViewBuilding>)Serializer.ReadMember(typeof(List<ViewBuilding>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<List<ViewBuilding>> FindViewBuildingsAsync(long siteId, string appName)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getViewBuildings2").AddAttribute("siteId", siteId).AddAttribute("appName", appName));
        return (List<ViewBuilding>)Serializer.ReadMember(typeof(List<ViewBuilding>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<ModelAllocationResult> AllocateModelsAsync(string externalId, List<string> allocateTo, string appName, long siteId, bool addAllocationDataOnModel)
    {
        XElement xml = await ExecuteAsync(CreateRequest("allocateModels").AddAttribute("externalId", externalId).AddObject("allocateTo", allocateTo).AddAttribute("appName", appName)
            .AddAttribute("siteId", siteId)
            .AddAttribute("addAllocationDataOnModel", addAllocationDataOnModel));
        return (ModelAllocationResult)Serializer.ReadMember(typeof(ModelAllocationResult), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<ModelAllocationResult> AllocateModelsWithIdsAsync(List<string> allocateTo, string appName, long siteID, bool addAllocationDataOnModel)
    {
        XElement xml = await ExecuteAsync(CreateRequest("allocateModels2").AddObject("allocateTo", allocateTo).AddAttribute("appName", appName).AddAttribute("siteId", siteID)
            .AddAttribute("addAllocationDataOnModel", addAllocationDataOnModel));
        return (ModelAllocationResult)Serializer.ReadMember(typeof(ModelAllocationResult), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<ViewBuildingModel> GetViewBuildingModelAsync(long buildingId, string extId)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getViewBuildingModel").AddAttribute("siteId", buildingId).AddAttribute("extID", extId));
        return (ViewBuildingModel)Serializer.ReadMember(typeof(ViewBuildingModel), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<List<ViewBuildingModel>> ListViewBuildingModelsAsync(long buildingId, string appName)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getViewBuildingModels").AddAttribute("siteId", buildingId).AddAttribute("appName", appName));
        return (List<ViewBuildingModel>)Serializer.ReadMember(typeof(List<ViewBuildingModel>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task CreateViewCaptureAsync(string externalID, long id, string appName, CaptureElementTypeEnum captureElementType, System.DateTime lastCaptureDate, AppAABB aabb)
    {
        // The reply is discarded here too, but awaiting it makes any exception from ExecuteAsync
        // surface through the returned Task.
        await ExecuteAsync(CreateRequest("updateAppAndBoundingVolume").AddAttribute("externalID", externalID).AddAttribute("id", id)
            .AddAttribute("appName", appName)
            .AddObject("captureElementType", captureElementType)
            .AddObject("lastCaptureDate", lastCaptureDate)
            .AddObject("aabb", aabb));
    }

    public async Task<ViewCaptureGroup> GetViewCaptureGroupAsync(long siteId, string groupName)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getViewCaptureGroup").AddAttribute("siteId", siteId).AddAttribute("groupName", groupName));
        return (ViewCaptureGroup)Serializer.ReadMember(typeof(ViewCaptureGroup), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<List<ViewCaptureGroup>> ListViewCaptureGroupsAsync(long siteId)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getViewCaptureGroups").AddAttribute("siteId", siteId));
        return (List<ViewCaptureGroup>)Serializer.ReadMember(typeof(List<ViewCaptureGroup>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<List<ViewLevel>> MapLevelsAsync(long buildingID, List<LevelInfo> levels)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getViewLevels").AddAttribute("siteId", buildingID).AddObject("levels", levels));
        return (List<ViewLevel>)Serializer.ReadMember(typeof(List<ViewLevel>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<LevelMapping> GetLevelMappingAsync(long buildingId, string appName)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getLevelMapping").AddAttribute("siteId", buildingId).AddAttribute("appName", appName));
        return (LevelMapping)Serializer.ReadMember(typeof(LevelMapping), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task CancelUploadAsync(string uploadSlotGuid)
    {
        // Like CancelUpload, this sends only the slot GUID and reads nothing back.
        await ExecuteAsync(CreateRequest("uploadSketchupToP360").AddAttribute("uploadSlotGuid", uploadSlotGuid));
    }

    public async Task<List<ViewSite>> ListSitesAsync()
    {
        XElement xml = await ExecuteAsync(CreateRequest("getViewSites"));
        return (List<ViewSite>)Serializer.ReadMember(typeof(List<ViewSite>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<SiteRestrictions> GetSiteRestrictionsAsync(long siteId, long? buildingId)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getSiteRestrictions").AddAttribute("siteId", siteId).AddObject("buildingId", buildingId));
        return (SiteRestrictions)Serializer.ReadMember(typeof(SiteRestrictions), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<PluginUploadResult> Upload2dModelAsync(long siteId, BuildingModel2dUpload buildingModel2dUpload, string geometryVisibility)
    {
        XElement xml = await ExecuteAsync(CreateRequest("buildingModel2dUploadExtract").AddAttribute("siteID", siteId).AddObject("buildingModel2dUpload", buildingModel2dUpload).AddAttribute("geometryVisibility", geometryVisibility));
        return (PluginUploadResult)Serializer.ReadMember(typeof(PluginUploadResult), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<PluginUploadResult> Upload3dModelAsync(long siteId, BuildingModel3dUpload buildingModel3dUpload)
    {
        XElement xml = await ExecuteAsync(CreateRequest("buildingModel3dUploadExtract").AddAttribute("siteID", siteId).AddObject("buildingModel3dUpload", buildingModel3dUpload));
        return (PluginUploadResult)Serializer.ReadMember(typeof(PluginUploadResult), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    public async Task<List<string>> ListUploadedFilesAsync(long siteId, int maxAgeDays)
    {
        XElement xml = await ExecuteAsync(CreateRequest("getUncommittedModelExtIds").AddAttribute("siteId", siteId).AddAttribute("maxAgeDays", maxAgeDays));
        return (List<string>)Serializer.ReadMember(typeof(List<string>), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), xml, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// Pairs a building model id with its bounding volume, which is kept as a string.
    /// </summary>
    public class BoundingVolumeForModel
    {
        public Int64 BuildingModelId;
        public String BoundingVolume;
    }

    /// <summary>
    /// Values are explicit and leave gaps at 6 to 19, 22 to 29 and 31 to 39. An integer such as 10
    /// casts to an unnamed DrawingTypeEnum instead of failing, so range checks need Enum.IsDefined.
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
        Document = 40,
    }

    /// <summary>
    /// Implicit numbering gives Invalid 0, Pointcloud 1, Image360 2 and Image2D 3, so a default
    /// value is Invalid.
    /// </summary>
    public enum CaptureElementTypeEnum
    {
        Invalid,
        Pointcloud,
        Image360,
        Image2D,
    }

    /// <summary>
    /// Only Invalid is numbered; the rest follow as 1 to 7, so Mezzanin is 5 and Parterre is 7.
    /// Inserting a member in the middle shifts every later value.
    /// </summary>
    public enum LevelUserTypeEnum
    {
        Invalid = 0,
        Unknown,
        Normal,
        InsertedStorey,
        TopStorey,
        Mezzanin,
        CrawlSpace,
        Parterre,
    };

    /// <summary>
    /// One local level as sent to MapLevels. Elevation is a plain double, so an unset value reads
    /// as 0.0 and cannot be told apart from a real zero.
    /// </summary>
    public class LevelInfo
    {
        public String ExternalID;
        public String Name;
        public Double Elevation;
        public Boolean Has3D;
        /// <summary>
        /// The two members declared not required keep their C# defaults when unset: null for
        /// DefaultDrawingExternalID and Invalid (0) for UserType.
        /// </summary>
        [DataMember(IsRequired = false)]
        public String DefaultDrawingExternalID;
        [DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType;
    }

    /// <summary>
    /// Nested in ViewBuildingModel; all three fields are strings and default to null.
    /// </summary>
    public class DrawingInfo
    {
        public String DrawingExternalId;
        public String DrawingName;
        public String DrawingNumber;
    }

    /// <summary>
    /// One entry in either conflict list of ModelAllocationResult, giving the conflicting model id
    /// and the external id involved.
    /// </summary>
    public class AllocationConflict
    {
        public Int64 ConflictingModelId;
        public String ExternalId;
    }

    /// <summary>
    /// UploadedDate is nullable, so an uncommitted model can carry no date.
    /// </summary>
    public class UncommittedModelInfo
    {
        public Int64 Id;
        public DateTime? UploadedDate;
    }

    /// <summary>
    /// Each list is null by default, not empty, so it stays null if it is never filled and must be
    /// checked before iterating.
    /// </summary>
    public class ModelAllocationResult
    {
        public List<SuccessfulAllocation> SuccessfulAllocations;
        public List<AllocationConflict> ResolvableConflicts;
        public List<AllocationConflict> UnresolvableConflicts;
    }

    public class SuccessfulAllocation
    {
        public Int64 ModelId;
        public String ExternalId;
    }

    /// <summary>
    /// Id is a plain Int64, but BuildingId is nullable; the nested UncommittedModelInfo and
    /// DrawingInfo stay null unless they are filled.
    /// </summary>
    public class ViewBuildingModel
    {
        public Int64 Id;
        public UncommittedModelInfo UncommittedModelInfo;
        public String ModelExternalId;
        public String FileName;
        public DateTime UploadDate;
        public String PackagePath;
        public String GeometrySelection;
        public String FileExternalId;
        public Int64? BuildingId;
        public String BoundingVolume;
        public DrawingInfo DrawingInfo;
    }

    public class ViewBuilding
    {
        public Int64 BuildingID;
        public Int64 BaseID;
        public String Name;
        public String CachePath;
        /// <summary>
        /// Tag is the only member of ViewBuilding declared not required, and it stays null when not
        /// filled.
        /// </summary>
        [DataMember(IsRequired = false)]
        public String Tag;
    }

    /// <summary>
    /// A box given as a minimum and a maximum per axis; for example, a 10 by 4 by 3 box at the
    /// origin has XMin 0, XMax 10, YMin 0, YMax 4, ZMin 0 and ZMax 3.
    /// </summary>
    public class AppAABB
    {
        public Double XMin;
        public Double XMax;
        public Double YMin;
        public Double YMax;
        public Double ZMin;
        public Double ZMax;
    }

    /// <summary>
    /// Shared part of both upload payloads. DbeData is a byte array sent inside the object, and it
    /// is null by default.
    /// </summary>
    public class UploadInfo
    {
        public String UploadSlotGuid;
        public String FileName;
        public String FileExternalId;
        public String GeometrySelection;
        public String BoundingVolume;
        public Byte[] DbeData;
    }

    /// <summary>
    /// Explicit values run from 0 to 4; Unknown is the default, and CreateRequest sends it if none
    /// was chosen.
    /// </summary>
    public enum CadProgramEnum
    {
        Unknown = 0,
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4,
    };

    /// <summary>
    /// Carried as a list in ViewSite.Applications; the values from 0 to 5 are consecutive.
    /// </summary>
    public enum ApplicationTypeEnum
    {
        Unknown = 0,
        CalbedexQA = 1,
        CalbedexBV = 2,
        CyvaNix = 3,
        CalbedexBP = 4,
        CalbedexFreeBIM = 5,
        /// <summary>
        /// Explicitly numbered, so the value does not follow on from CalbedexFreeBIM (5).
        /// </summary>
        PureBIM = 666
    };

    public class ViewCaptureGroup
    {
        public Int64 ID;
        public String Name;
    }

    /// <summary>
    /// One level in a reply. UserType here carries no DataMember attribute, unlike in LevelInfo,
    /// and defaults to Invalid.
    /// </summary>
    public class ViewLevel
    {
        public String Name;
        public String ExternalID;
        public Double? Elevation;
        public String DefaultDrawingName;
        public String DefaultDrawingExternalID;
        public LevelUserTypeEnum UserType;
    }

    /// <summary>
    /// Returned by GetLevelMapping; ElevationMappings pairs elevations with external ids apart from
    /// the Levels list.
    /// </summary>
    public class LevelMapping
    {
        public List<ViewLevel> Levels;
        public List<ResponseLevelsElevationMapping> ElevationMappings;
    }

    public class ResponseLevelsElevationMapping
    {
        public Double Elevation;
        public String ExternalID;
    }

    /// <summary>
    /// Applications lists the application types of the site. ProxyUrl is the only member declared
    /// not required, and it is null when unset.
    /// </summary>
    public class ViewSite
    {
        public Int64 ID;
        public String Name;
        public List<ApplicationTypeEnum> Applications;
        public Int64 AdminSiteRightsID;
        [DataMember(IsRequired = false)]
        public String ProxyUrl;
    }

    /// <summary>
    /// Limits come as Max and Used Int32 pairs for building polygons and drawings, followed by four
    /// feature flags.
    /// </summary>
    public class SiteRestrictions
    {
        public Int32 MaxBuildingPolygons;
        public Int32 UsedBuildingPolygons;
        public Int32 MaxDrawings;
        public Int32 UsedDrawings;
        public Boolean HasElements;
        public Boolean Surroundings;
        public Boolean Rooms;
        public Boolean Gridlines;

        /// <summary>
        /// LevelsAllowed is the only member declared not required, so it reads false when it is
        /// never filled.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Boolean LevelsAllowed;
    }

    /// <summary>
    /// Type defaults to Drawing (0) when not set. OriginalElevation and Scale are the only nullable
    /// numbers, so either can be left out, while Origin, UVec and VVec are three separate Vec3
    /// values that are null until assigned.
    /// </summary>
    public class BuildingModel2dUpload
    {
        public UploadInfo UploadInfo;
        public DrawingTypeEnum Type;
        public String DrawingName;
        public String DrawingNumber;
        public String DrawingExternalId;
        public String LevelExternalId;
        public String Discipline;
        public String SubDiscipline;
        public Boolean Mapped;
        public BuildingModel2dUploadVec3 Origin;
        public BuildingModel2dUploadVec3 UVec;
        public BuildingModel2dUploadVec3 VVec;
        public Double? OriginalElevation;
        public Double? Scale;
    }

    public class BuildingModel2dUploadVec3
    {
        public Double X;
        public Double Y;
        public Double Z;
    }

    /// <summary>
    /// Counts are Int32; UploadInfo carries the file data in the same shape as the 2D payload.
    /// </summary>
    public class BuildingModel3dUpload
    {
        public UploadInfo UploadInfo;
        public Int32 PolygonCount;
        public Int32 RoomCount;
        public Int32 GrossPolygonCount;
    }

    /// <summary>
    /// Returned by both upload calls; it holds the model id, a base model id and the model's
    /// external id.
    /// </summary>
    public class PluginUploadResult
    {
        public Int64 BuildingModelId;
        public Int64 BaseBuildingModelId;
        public String BuildingModelExternalId;
    }
}
