/*
 * Wraps a set of named remote commands for a CAD add-in, together with the plain data classes
 * their replies are read into and the enums whose numeric codes travel with them. Each public
 * method starts from CreateCommand, which stamps the request with the revit id and CAD program
 * stored by the constructor. The method then chains its own arguments onto that builder and passes
 * the result to ExecuteRequest. Methods with a result hand the returned XElement to pxk.ReadMember
 * with the wanted type and cast what comes back. The nested classes hold nothing but private
 * fields behind get/set properties, so their defaults (null for references and nullables, 0 or
 * false otherwise) are what a caller sees for any member that was never set.
 */
using System.Runtime.Serialization;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Net.Http;
namespace c
{
/// <summary>
/// Client for the construction-management service's command API. Every call is built by
/// CreateCommand, sent through the inherited ExecuteRequest, and its XML reply is
/// turned into the declared return type.
/// </summary>
internal class CadServiceClient : bmx
{
    /// <summary>
    /// Set once by the constructor and attached by CreateCommand to every request under the key
    /// rvtid. Being protected and not readonly, a derived class could replace it, and every command
    /// created after that would carry the new value.
    /// </summary>
    protected string revitId;
    /// <summary>
    /// Sent with every request under absprog through AddObject. CADServiceCommandsCADProgramEnum
    /// has no member for 0, so a default value of this type would name no program; here it is taken
    /// from the constructor argument.
    /// </summary>
    protected CADServiceCommandsCADProgramEnum cadProgram;
    /// <summary>
    /// Passed to every bmx.bng builder when CreateCommand runs. The value is read afresh on each
    /// call, so changing it affects only commands created afterwards. Nothing in this class changes
    /// it from 1.
    /// </summary>
    protected int commandVersion = 1;
    /// <summary>
    /// Hands url and the optional proxyUrl, which defaults to null, to the base class together with
    /// a fixed false. It then stores the two values CreateCommand needs, so they must be set here
    /// before any command method can build a request.
    /// </summary>
    public CadServiceClient(string revitId, CADServiceCommandsCADProgramEnum cadProgram, string url, string proxyUrl = null)
        : base(url, proxyUrl, false)
    {
        this.revitId = revitId;
        this.cadProgram = cadProgram;
    }
    /// <summary>
    /// Starts a builder for the given command name and adds the two values common to all requests.
    /// Every caller passes a name ending in a slash, such as "GetSites/". Callers keep chaining
    /// their own AddAttribute and AddObject calls onto the returned builder before passing the
    /// chain to ExecuteRequest. For example, GetSites adds nothing more, so its request carries
    /// only rvtid and absprog.
    /// </summary>
    protected bmx.bng CreateCommand(string command)
    {
        bmx.bng builder = new bmx.bng(command, this.commandVersion);
        // The value this chain returns is discarded and builder itself is returned. So this relies
        // on AddAttribute and AddObject recording their entries on builder rather than on some
        // other object; otherwise both common values would be lost.
        builder.AddAttribute("rvtid", this.revitId).AddObject("absprog", this.cadProgram);
        return builder;
    }
    /// <summary>
    /// Sends a capture description and ignores the XElement that ExecuteRequest returns. A caller
    /// therefore learns of a problem only through whatever ExecuteRequest itself does on failure.
    /// siteId is a string here, while the getters below take an int for the same jlsid key.
    /// </summary>
    public void AddViewCapture(string siteId, int captureId, string captureName, CaptureElementTypeEnum captureType, DateTime captureTime, AppAABB boundingBox)
    {
        // The enum, the DateTime and the AppAABB box go through AddObject, and the plain ids and names
        // through AddAttribute. Throughout this file, AddObject is used for nullable, enum, list and object
        // arguments.
        this.ExecuteRequest(this.CreateCommand("AddViewCapture/").AddAttribute("jlsid", siteId).AddAttribute("capid", captureId).AddAttribute("capname", captureName).AddObject("captype", captureType).AddObject("captime", captureTime).AddObject("boundbox", boundingBox));
    }
    /// <summary>
    /// Looks up one capture group by site and name, sending both as attributes.
    /// </summary>
    public ViewCaptureGroup GetViewCapture(int siteId, string captureName)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetViewCapture/").AddAttribute("jlsid", siteId).AddAttribute("capname", captureName));
        // Every getter in this class ends with this same call shape: only the type passed first
        // and the matching cast change. The cast must name the same type given to ReadMember; if
        // ReadMember returned an object of another type, the cast would throw
        // InvalidCastException. For the class types, a null result would pass through the cast as
        // null.
        return ((ViewCaptureGroup)pxk.ReadMember(typeof(ViewCaptureGroup), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Same request as GetViewCapture without the capname attribute, read as a list of groups
    /// instead of a single one.
    /// </summary>
    public List<ViewCaptureGroup> GetViewCaptureGroupList(int siteId)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetViewCaptureGroupList/").AddAttribute("jlsid", siteId));
        return ((List<ViewCaptureGroup>)pxk.ReadMember(typeof(List<ViewCaptureGroup>), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// type is a plain int sent under the key type. Nothing in this method ties it to
    /// CaptureElementTypeEnum or checks its range. The reply is read as a list of strings.
    /// </summary>
    public List<string> GetViewCaptureNameList(int siteId, int type)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetViewCaptureNameList/").AddAttribute("jlsid", siteId).AddAttribute("type", type));
        return ((List<string>)pxk.ReadMember(typeof(List<string>), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Keyed by building id under buildingid rather than by site id. The reply is a list of
    /// ViewBuildingModel, each of which may carry a MainUpload fragment.
    /// </summary>
    public List<ViewBuildingModel> GetBuildingModels(int buildingId)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetBuildingModels/").AddAttribute("buildingid", buildingId));
        return ((List<ViewBuildingModel>)pxk.ReadMember(typeof(List<ViewBuildingModel>), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Reads one BuildingStatus, whose Status holds a BuildingStatusEnum code.
    /// </summary>
    public BuildingStatus GetBuildingStatus(int buildingId)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetBuildingStatus/").AddAttribute("buildingid", buildingId));
        return ((BuildingStatus)pxk.ReadMember(typeof(BuildingStatus), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// modelId is nullable and goes through AddObject, so a call can be made with no specific model.
    /// </summary>
    public DrawingExportSettings GetBuildingIfcExportSettings(int buildingId, int? modelId)
    {
        // AddObject receives the int? itself, so a null modelId is handed to the builder as null,
        // and how that is encoded is up to AddObject.
        XElement response = this.ExecuteRequest(this.CreateCommand("GetBuildingIFCExportSettings/").AddAttribute("buildingid", buildingId).AddObject("modelid", modelId));
        return ((DrawingExportSettings)pxk.ReadMember(typeof(DrawingExportSettings), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Unlike GetLevels and GetBuildingIfcExportSettings, the model id here is a required int and
    /// goes through AddAttribute. Callers must always supply a model.
    /// </summary>
    public ExportSettings GetExportSettings(int siteId, string buildingTag, string buildingName, int activeModelId)
    {
        // All four arguments go out through AddAttribute. The building tag and name pair is the
        // same one SelectActiveBuildingModel sends.
        XElement response = this.ExecuteRequest(this.CreateCommand("GetExportSettings/").AddAttribute("jlsid", siteId).AddAttribute("buildingtag", buildingTag).AddAttribute("buildingname", buildingName).AddAttribute("modelid", activeModelId));
        // In the ExportSettings read here, all ids are non-nullable ints, so an id that was never
        // filled reads as 0 rather than null.
        return ((ExportSettings)pxk.ReadMember(typeof(ExportSettings), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Same argument shape as GetBuildingIfcExportSettings: a required building id and an optional
    /// modelId through AddObject. The reply is a LevelMapping.
    /// </summary>
    public LevelMapping GetLevels(int buildingId, int? modelId)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetLevels/").AddAttribute("buildingid", buildingId).AddObject("modelid", modelId));
        return ((LevelMapping)pxk.ReadMember(typeof(LevelMapping), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// apiLevelId is a string, sent as apilvlid next to the site id. The reply names one building
    /// model and one fragment external id.
    /// </summary>
    public DrawingModelData GetIfcData(int siteId, string apiLevelId)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetIFCData/").AddAttribute("jlsid", siteId).AddAttribute("apilvlid", apiLevelId));
        return ((DrawingModelData)pxk.ReadMember(typeof(DrawingModelData), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Reads the buildings of one site as a list of ViewBuilding.
    /// </summary>
    public List<ViewBuilding> GetJlsBuildings(int siteId)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetJlsBuildings/").AddAttribute("jlsid", siteId));
        return ((List<ViewBuilding>)pxk.ReadMember(typeof(List<ViewBuilding>), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Returns the polygon and drawing quotas and the usage counts for a building. The second id is
    /// optional and goes through AddObject.
    /// </summary>
    public SiteRestrictions GetJlsSiteRestrictions(int buildingId, int? restrictionBuildingId)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetJlsSiteRestrictions/").AddAttribute("buildingid", buildingId).AddObject("buildingid", restrictionBuildingId));
        return ((SiteRestrictions)pxk.ReadMember(typeof(SiteRestrictions), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Adds no arguments of its own, so the request carries only the rvtid and absprog values that
    /// CreateCommand supplies.
    /// </summary>
    public List<ViewSite> GetSites()
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("GetSites/"));
        return ((List<ViewSite>)pxk.ReadMember(typeof(List<ViewSite>), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Sends the site id under jlsid and discards the reply. As in AddViewCapture, siteId is a
    /// string here.
    /// </summary>
    public void PingJlsToken(string siteId)
    {
        this.ExecuteRequest(this.CreateCommand("PingJlsToken/").AddAttribute("jlsid", siteId));
    }
    /// <summary>
    /// Sends tokenRevitId under rvtid and discards the reply.
    /// </summary>
    public void PingRvtToken(string tokenRevitId)
    {
        this.ExecuteRequest(this.CreateCommand("PingRvtToken/").AddAttribute("rvtid", tokenRevitId));
    }
    /// <summary>
    /// Everything for one import goes out in a single request: the level list, the fragment list
    /// with each file's bytes in FileData, and the deletedLevels strings. The whole payload is
    /// therefore in memory when the builder is filled. isReplace is sent under hetpostisreplace.
    /// buildingId is nullable, so an import can be sent without one.
    /// </summary>
    public UploadResult PostRevitImportIfcSimple(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> deletedLevels, int siteId, int? buildingId, bool isReplace, string uploadGuid, string sourceFileName, string sourceFileLocation, string revitLogin)
    {
        // The lists go through AddObject, and scalar strings and the bool through AddAttribute. uploadGuid ties
        // the request to one upload. The UploadResult maps drawing external ids to the ids the
        // service assigns.
        XElement response = this.ExecuteRequest(this.CreateCommand("PostRevitImportIFCSimple/").AddObject("levelsinfo", levels).AddObject("fragmentsinfo", fragments).AddObject("deletedlevels", deletedLevels).AddAttribute("jlsid", siteId).AddObject("buildingid", buildingId).AddAttribute("hetpostisreplace", isReplace).AddAttribute("uploadguid", uploadGuid).AddAttribute("sourcefilename", sourceFileName).AddAttribute("sourcefilelocation", sourceFileLocation).AddAttribute("rvtlogin", revitLogin));
        return ((UploadResult)pxk.ReadMember(typeof(UploadResult), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Combines required site and building ids with an optional modelId, plus the building tag and
    /// name. The reply carries a model external id together with a flag, a message and a title.
    /// </summary>
    public BuildingModelSelection SelectActiveBuildingModel(int siteId, int buildingId, int? modelId, string buildingTag, string buildingName)
    {
        XElement response = this.ExecuteRequest(this.CreateCommand("SelectActiveBuildingModel/").AddAttribute("jlsid", siteId).AddAttribute("buildingid", buildingId).AddObject("modelid", modelId).AddAttribute("buildingtag", buildingTag).AddAttribute("buildingname", buildingName));
        return ((BuildingModelSelection)pxk.ReadMember(typeof(BuildingModelSelection), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    public void SetBuildingIfcExportSettings()
    {
        XElement response;
        response = this.ExecuteRequest(this.CreateCommand("SetBuildingIFCExportSettings/"));
    }
    /// <summary>
    /// The cast to bool unboxes the object ReadMember returns. Unlike the reference-type casts in
    /// the other getters, which let null through, a null here would throw NullReferenceException
    /// instead of yielding false.
    /// </summary>
    public bool SetHetApiUrl(string url)
    {
        XElement response = this.ExecuteRequest((this.CreateCommand("SetHETAPIURL/").AddAttribute("hetapiurl", url)));
        return ((bool)pxk.ReadMember(typeof(bool), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// Sends the caller's version string under version and reads ResponseVersionInfo back.
    /// </summary>
    public ResponseVersionInfo VersionCheck(string version)
    {
        XElement response = this.ExecuteRequest((this.CreateCommand("VersionCheck/").AddAttribute("version", version)));
        return ((ResponseVersionInfo)pxk.ReadMember(typeof(ResponseVersionInfo), "", bs.NullValue(), response, "Rvt_FromXElement", null));
    }
    /// <summary>
    /// A box given by a minimum and a maximum on each of three axes. It is sent whole as the
    /// boundbox object in AddViewCapture. A new instance has all six values at 0.0, and the setters
    /// store whatever they are given, with no check that a minimum stays at or below its maximum.
    /// </summary>
    public class AppAABB
    {
        private double xMin;
        private double xMax;
        private double yMin;
        private double yMax;
        private double zMin;
        private double zMax;
        public double XMin
        {
            get
            {
                return this.xMin;
            }
            set
            {
                this.xMin = value;
            }
        }
        public double XMax
        {
            get
            {
                return this.xMax;
            }
            set
            {
                this.xMax = value;
            }
        }
        public double YMin
        {
            get
            {
                return this.yMin;
            }
            set
            {
                this.yMin = value;
            }
        }
        public double YMax
        {
            get
            {
                return this.yMax;
            }
            set
            {
                this.yMax = value;
            }
        }
        public double ZMin
        {
            get
            {
                return this.zMin;
            }
            set
            {
                this.zMin = value;
            }
        }
        public double ZMax
        {
            get
            {
                return this.zMax;
            }
            set
            {
                this.zMax = value;
            }
        }
    }

    /// <summary>
    /// Reply of SelectActiveBuildingModel. An instance whose members were never set has ShowMsgBox
    /// false and all three strings null.
    /// </summary>
    public class BuildingModelSelection
    {
        private string buildingModelExternalId;
        private bool showMsgBox;
        private string displayMessage;
        private string title;
        public string BuildingModelExternalId
        {
            get
            {
                return this.buildingModelExternalId;
            }
            set
            {
                this.buildingModelExternalId = value;
            }
        }
        public bool ShowMsgBox
        {
            get
            {
                return this.showMsgBox;
            }
            set
            {
                this.showMsgBox = value;
            }
        }
        public string DisplayMessage
        {
            get
            {
                return this.displayMessage;
            }
            set
            {
                this.displayMessage = value;
            }
        }
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
    }

    /// <summary>
    /// Reply of GetBuildingStatus. An unset Status is 0, which BuildingStatusEnum names
    /// InvalidValue, so 0 tells a never-filled status apart from the codes 1 to 7. SiteRightsID is
    /// a plain int and is 0 when unset.
    /// </summary>
    public class BuildingStatus
    {
        private string name;
        private BuildingStatusEnum status;
        private string statusDetail;
        private int siteRightsId;
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public BuildingStatusEnum Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }
        public string StatusDetail
        {
            get
            {
                return this.statusDetail;
            }
            set
            {
                this.statusDetail = value;
            }
        }
        public int SiteRightsID
        {
            get
            {
                return this.siteRightsId;
            }
            set
            {
                this.siteRightsId = value;
            }
        }
    }

    /// <summary>
    /// Reply of GetBuildingIfcExportSettings: the model plus its sheets and views, both lists of
    /// ViewFragment, and its rooms. All three lists start null rather than empty, so code must
    /// check them before iterating. Rooms is the only member here flagged with
    /// DataMember(IsRequired = false).
    /// </summary>
    public class DrawingExportSettings
    {
        private ViewBuildingModel buildingModel;
        private List<ViewFragment> sheets;
        private List<ViewFragment> views;
        private List<ViewRoom> rooms;
        public ViewBuildingModel BuildingModel
        {
            get
            {
                return this.buildingModel;
            }
            set
            {
                this.buildingModel = value;
            }
        }
        public List<ViewFragment> Sheets
        {
            get
            {
                return this.sheets;
            }
            set
            {
                this.sheets = value;
            }
        }
        public List<ViewFragment> Views
        {
            get
            {
                return this.views;
            }
            set
            {
                this.views = value;
            }
        }
        [DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms
        {
            get
            {
                return this.rooms;
            }
            set
            {
                this.rooms = value;
            }
        }
    }

    /// <summary>
    /// One drawing, attached to a FragmentInfo in an upload. It holds its external id and the
    /// external id of its level, a name and number, three DrawingInfoVec3 values (Origin, UVec and
    /// VVec), and a discipline pair, type and scale. OriginalElevation and Scale are nullable, so
    /// an unset value is null rather than 0. Scale is the only member flagged optional through
    /// DataMember.
    /// </summary>
    public class DrawingInfo
    {
        private string externalId;
        private string levelExternalId;
        private string name;
        private string drawingNumber;
        private bool mapped;
        private double? originalElevation;
        private DrawingInfoVec3 origin;
        private DrawingInfoVec3 uVec;
        private DrawingInfoVec3 vVec;
        private string discipline;
        private string subDiscipline;
        /// <summary>
        /// An unset type is 0, which DrawingTypeEnum names Drawing. A DrawingInfo whose Type was
        /// never set therefore reads as Drawing, not as an invalid value.
        /// </summary>
        private DrawingTypeEnum type;
        private double? scale;
        public string ExternalID
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
        public string LevelExternalID
        {
            get
            {
                return this.levelExternalId;
            }
            set
            {
                this.levelExternalId = value;
            }
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string DrawingNumber
        {
            get
            {
                return this.drawingNumber;
            }
            set
            {
                this.drawingNumber = value;
            }
        }
        public bool Mapped
        {
            get
            {
                return this.mapped;
            }
            set
            {
                this.mapped = value;
            }
        }
        public double? OriginalElevation
        {
            get
            {
                return this.originalElevation;
            }
            set
            {
                this.originalElevation = value;
            }
        }
        public DrawingInfoVec3 Origin
        {
            get
            {
                return this.origin;
            }
            set
            {
                this.origin = value;
            }
        }
        public DrawingInfoVec3 UVec
        {
            get
            {
                return this.uVec;
            }
            set
            {
                this.uVec = value;
            }
        }
        public DrawingInfoVec3 VVec
        {
            get
            {
                return this.vVec;
            }
            set
            {
                this.vVec = value;
            }
        }
        public string Discipline
        {
            get
            {
                return this.discipline;
            }
            set
            {
                this.discipline = value;
            }
        }
        public string SubDiscipline
        {
            get
            {
                return this.subDiscipline;
            }
            set
            {
                this.subDiscipline = value;
            }
        }
        public DrawingTypeEnum Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }
        [DataMember(IsRequired = false)]
        public double? Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
            }
        }
    }
    /// <summary>
    /// Three doubles, 0.0 until set, used in this file only by DrawingInfo's Origin, UVec and VVec.
    /// Because this is a class, one instance assigned to two of those properties is shared, so
    /// changing its X through one property changes it for the other too.
    /// </summary>
    public class DrawingInfoVec3
    {
        private double x;
        private double y;
        private double z;
        public double X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }
        public double Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }
        public double Z
        {
            get
            {
                return this.z;
            }
            set
            {
                this.z = value;
            }
        }
    }

    /// <summary>
    /// Reply of GetIfcData: one building model and one fragment external id, both null until set.
    /// </summary>
    public class DrawingModelData
    {
        private ViewBuildingModel buildingModel;
        private string fragmentExternalId;
        public ViewBuildingModel BuildingModel
        {
            get
            {
                return this.buildingModel;
            }
            set
            {
                this.buildingModel = value;
            }
        }
        public string FragmentExternalID
        {
            get
            {
                return this.fragmentExternalId;
            }
            set
            {
                this.fragmentExternalId = value;
            }
        }
    }
    /// <summary>
    /// Reply of GetExportSettings. Site, building and model ids are non-nullable ints, so an unset
    /// id is 0. The two names and ModelConflictMessage are strings that stay null when absent.
    /// </summary>
    public class ExportSettings
    {
        private int selectedSiteId;
        private int selectedBuildingId;
        private string selectedBuildingName;
        private int selectedModelId;
        private string selectedModelName;
        private string modelConflictMessage;
        public int SelectedSiteID
        {
            get
            {
                return this.selectedSiteId;
            }
            set
            {
                this.selectedSiteId = value;
            }
        }
        public int SelectedBuildingID
        {
            get
            {
                return this.selectedBuildingId;
            }
            set
            {
                this.selectedBuildingId = value;
            }
        }
        public string SelectedBuildingName
        {
            get
            {
                return this.selectedBuildingName;
            }
            set
            {
                this.selectedBuildingName = value;
            }
        }
        public int SelectedModelID
        {
            get
            {
                return this.selectedModelId;
            }
            set
            {
                this.selectedModelId = value;
            }
        }
        public string SelectedModelName
        {
            get
            {
                return this.selectedModelName;
            }
            set
            {
                this.selectedModelName = value;
            }
        }
        public string ModelConflictMessage
        {
            get
            {
                return this.modelConflictMessage;
            }
            set
            {
                this.modelConflictMessage = value;
            }
        }
    }
    /// <summary>
    /// One file sent in the fragments list of PostRevitImportIfcSimple. FileData stores and returns
    /// the same array reference without copying it, so changing the array after assignment changes
    /// what is later sent. GrossPolygonCount, PayloadGuid and Drawing are the three members flagged
    /// optional through DataMember. The counts are ints that are 0 until set.
    /// </summary>
    public class FragmentInfo
    {
        private string fileId;
        private byte[] fileData;
        private string geometrySelection;
        private string boundingVolume;
        private int roomCount;
        private int polygonCount;
        private bool isMainFile;
        private int grossPolygonCount;
        private string payloadGuid;
        private DrawingInfo drawing;
        public string FileID
        {
            get
            {
                return this.fileId;
            }
            set
            {
                this.fileId = value;
            }
        }
        public byte[] FileData
        {
            get
            {
                return this.fileData;
            }
            set
            {
                this.fileData = value;
            }
        }
        public string GeometrySelection
        {
            get
            {
                return this.geometrySelection;
            }
            set
            {
                this.geometrySelection = value;
            }
        }
        public string BoundingVolume
        {
            get
            {
                return this.boundingVolume;
            }
            set
            {
                this.boundingVolume = value;
            }
        }
        public int RoomCount
        {
            get
            {
                return this.roomCount;
            }
            set
            {
                this.roomCount = value;
            }
        }
        public int PolygonCount
        {
            get
            {
                return this.polygonCount;
            }
            set
            {
                this.polygonCount = value;
            }
        }
        public bool IsMainFile
        {
            get
            {
                return this.isMainFile;
            }
            set
            {
                this.isMainFile = value;
            }
        }
        [DataMember(IsRequired = false)]
        public int GrossPolygonCount
        {
            get
            {
                return this.grossPolygonCount;
            }
            set
            {
                this.grossPolygonCount = value;
            }
        }
        [DataMember(IsRequired = false)]
        public string PayloadGuid
        {
            get
            {
                return this.payloadGuid;
            }
            set
            {
                this.payloadGuid = value;
            }
        }
        [DataMember(IsRequired = false)]
        public DrawingInfo Drawing
        {
            get
            {
                return this.drawing;
            }
            set
            {
                this.drawing = value;
            }
        }
    }
    /// <summary>
    /// One level sent in PostRevitImportIfcSimple. Elevation is a non-nullable double, unlike
    /// ViewLevel.Elevation, so a sent level always has a number, 0.0 if never set.
    /// DefaultDrawingExternalID and UserType are flagged optional, and an unset UserType is 0,
    /// named Invalid.
    /// </summary>
    public class LevelInfo
    {
        private string externalId;
        private string name;
        private double elevation;
        private bool has3D;
        private string defaultDrawingExternalId;
        private LevelUserTypeEnum userType;
        public string ExternalID
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public double Elevation
        {
            get
            {
                return this.elevation;
            }
            set
            {
                this.elevation = value;
            }
        }
        public bool Has3D
        {
            get
            {
                return this.has3D;
            }
            set
            {
                this.has3D = value;
            }
        }
        [DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID
        {
            get
            {
                return this.defaultDrawingExternalId;
            }
            set
            {
                this.defaultDrawingExternalId = value;
            }
        }
        [DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType
        {
            get
            {
                return this.userType;
            }
            set
            {
                this.userType = value;
            }
        }
    }
    /// <summary>
    /// Reply of GetLevels: a list of ViewLevel and a separate list of elevation and external id
    /// pairs. Both lists start null. Nothing in this class links the two lists; a caller matching
    /// them must do so itself, for example by ExternalID.
    /// </summary>
    public class LevelMapping
    {
        private List<ViewLevel> levels;
        private List<ResponseLevelsElevationMapping> elevationMappings;
        public List<ViewLevel> Levels
        {
            get
            {
                return this.levels;
            }
            set
            {
                this.levels = value;
            }
        }
        public List<ResponseLevelsElevationMapping> ElevationMappings
        {
            get
            {
                return this.elevationMappings;
            }
            set
            {
                this.elevationMappings = value;
            }
        }
    }

    /// <summary>
    /// Pairs an elevation with an external id. Unlike ViewLevel, the elevation here is a
    /// non-nullable double, so it reads as 0.0 rather than null when unset.
    /// </summary>
    public class ResponseLevelsElevationMapping
    {
        private double elevation;
        private string externalId;
        public double Elevation
        {
            get
            {
                return this.elevation;
            }
            set
            {
                this.elevation = value;
            }
        }
        public string ExternalID
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
    }
    /// <summary>
    /// Reply of VersionCheck. Both flags are false until set, so an instance that was never filled
    /// reads as an invalid version with no newer one available.
    /// </summary>
    public class ResponseVersionInfo
    {
        private bool versionValid;
        private bool newVersionAvailable;
        private string extraInformation;
        public bool VersionValid
        {
            get
            {
                return this.versionValid;
            }
            set
            {
                this.versionValid = value;
            }
        }
        public bool NewVersionAvailable
        {
            get
            {
                return this.newVersionAvailable;
            }
            set
            {
                this.newVersionAvailable = value;
            }
        }
        public string ExtraInformation
        {
            get
            {
                return this.extraInformation;
            }
            set
            {
                this.extraInformation = value;
            }
        }
    }

    /// <summary>
    /// Reply of GetJlsSiteRestrictions. Limits and usage are kept as separate ints, and nothing
    /// here computes a difference from them or checks that a used count stays within its maximum.
    /// LevelsAllowed is the only member flagged optional, and like the other flags it is false
    /// until set.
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
        public int MaxBuildingPolygons
        {
            get
            {
                return this.maxBuildingPolygons;
            }
            set
            {
                this.maxBuildingPolygons = value;
            }
        }
        public int UsedBuildingPolygons
        {
            get
            {
                return this.usedBuildingPolygons;
            }
            set
            {
                this.usedBuildingPolygons = value;
            }
        }
        public int MaxDrawings
        {
            get
            {
                return this.maxDrawings;
            }
            set
            {
                this.maxDrawings = value;
            }
        }
        public int UsedDrawings
        {
            get
            {
                return this.usedDrawings;
            }
            set
            {
                this.usedDrawings = value;
            }
        }
        public bool HasElements
        {
            get
            {
                return this.hasElements;
            }
            set
            {
                this.hasElements = value;
            }
        }
        public bool Surroundings
        {
            get
            {
                return this.surroundings;
            }
            set
            {
                this.surroundings = value;
            }
        }
        [DataMember(IsRequired = false)]
        public bool LevelsAllowed
        {
            get
            {
                return this.levelsAllowed;
            }
            set
            {
                this.levelsAllowed = value;
            }
        }
    }

    /// <summary>
    /// Reply of PostRevitImportIfcSimple. It holds two model ids, a base id and a model id, both 0
    /// when unset, and a Drawings list. Drawings is a list, not a dictionary, so a caller must
    /// search it to find a given external id, and nothing here prevents duplicate entries.
    /// </summary>
    public class UploadResult
    {
        private int buildingModelBaseId;
        private int buildingModelId;
        private List<UploadResultDrawingInfo> drawings;
        public int BuildingModelBaseID
        {
            get
            {
                return this.buildingModelBaseId;
            }
            set
            {
                this.buildingModelBaseId = value;
            }
        }
        public int BuildingModelID
        {
            get
            {
                return this.buildingModelId;
            }
            set
            {
                this.buildingModelId = value;
            }
        }
        public List<UploadResultDrawingInfo> Drawings
        {
            get
            {
                return this.drawings;
            }
            set
            {
                this.drawings = value;
            }
        }
    }
    /// <summary>
    /// One entry of UploadResult.Drawings. ID is 0 until set and ExternalID is null.
    /// </summary>
    public class UploadResultDrawingInfo
    {
        private string externalId;
        private int id;
        public string ExternalID
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
    }

    /// <summary>
    /// One entry of GetJlsBuildings. BuildingID and BaseID are separate ints. Tag is the only
    /// member flagged optional and stays null when absent.
    /// </summary>
    public class ViewBuilding
    {
        private int buildingId;
        private int baseId;
        private string name;
        private string cachePath;
        private string tag;
        public int BuildingID
        {
            get
            {
                return this.buildingId;
            }
            set
            {
                this.buildingId = value;
            }
        }
        public int BaseID
        {
            get
            {
                return this.baseId;
            }
            set
            {
                this.baseId = value;
            }
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string CachePath
        {
            get
            {
                return this.cachePath;
            }
            set
            {
                this.cachePath = value;
            }
        }
        [DataMember(IsRequired = false)]
        public string Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }
    }

    /// <summary>
    /// A model as read by GetBuildingModels and as embedded in DrawingExportSettings and
    /// DrawingModelData. UploadedDate is nullable here, unlike ViewFragment.UploadedDate. FileName,
    /// UploadedDate and FileType are flagged optional. FileTypeEnum has no member for 0, so an
    /// unset FileType holds a value that matches no name.
    /// </summary>
    public class ViewBuildingModel
    {
        private int id;
        private int buildingId;
        private string name;
        private string externalId;
        private bool surroundings;
        private string fileName;
        private DateTime? uploadedDate;
        private ViewFragment mainUpload;
        private FileTypeEnum fileType;
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public int BuildingID
        {
            get
            {
                return this.buildingId;
            }
            set
            {
                this.buildingId = value;
            }
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string ExternalID
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
        public bool Surroundings
        {
            get
            {
                return this.surroundings;
            }
            set
            {
                this.surroundings = value;
            }
        }
        [DataMember(IsRequired = false)]
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }
        [DataMember(IsRequired = false)]
        public DateTime? UploadedDate
        {
            get
            {
                return this.uploadedDate;
            }
            set
            {
                this.uploadedDate = value;
            }
        }
        public ViewFragment MainUpload
        {
            get
            {
                return this.mainUpload;
            }
            set
            {
                this.mainUpload = value;
            }
        }
        [DataMember(IsRequired = false)]
        public FileTypeEnum FileType
        {
            get
            {
                return this.fileType;
            }
            set
            {
                this.fileType = value;
            }
        }
    }
    /// <summary>
    /// Id and name of a capture group, as read by GetViewCapture and GetViewCaptureGroupList. ID is
    /// 0 until set.
    /// </summary>
    public class ViewCaptureGroup
    {
        private int id;
        private string name;
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
    }
    /// <summary>
    /// A stored file entry, used for the sheets and views in DrawingExportSettings and as
    /// ViewBuildingModel.MainUpload. UploadedDate is a non-nullable DateTime, so an unset value is
    /// DateTime.MinValue, not null. No member here is flagged optional.
    /// </summary>
    public class ViewFragment
    {
        private string fileName;
        private string externalId;
        private string geometrySelection;
        private string boundingVolume;
        private DateTime uploadedDate;
        private bool isMainFile;
        private string packagePath;
        private string sheetName;
        private string drawingExternalId;
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }
        public string ExternalID
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
        public string GeometrySelection
        {
            get
            {
                return this.geometrySelection;
            }
            set
            {
                this.geometrySelection = value;
            }
        }
        public string BoundingVolume
        {
            get
            {
                return this.boundingVolume;
            }
            set
            {
                this.boundingVolume = value;
            }
        }
        public DateTime UploadedDate
        {
            get
            {
                return this.uploadedDate;
            }
            set
            {
                this.uploadedDate = value;
            }
        }
        public bool IsMainFile
        {
            get
            {
                return this.isMainFile;
            }
            set
            {
                this.isMainFile = value;
            }
        }
        public string PackagePath
        {
            get
            {
                return this.packagePath;
            }
            set
            {
                this.packagePath = value;
            }
        }
        public string SheetName
        {
            get
            {
                return this.sheetName;
            }
            set
            {
                this.sheetName = value;
            }
        }
        public string DrawingExternalID
        {
            get
            {
                return this.drawingExternalId;
            }
            set
            {
                this.drawingExternalId = value;
            }
        }
    }

    /// <summary>
    /// One level in a LevelMapping reply. Elevation is nullable, so a level can come back with no
    /// elevation, unlike LevelInfo and ResponseLevelsElevationMapping. Next to the default drawing
    /// external id, it also carries that drawing's name.
    /// </summary>
    public class ViewLevel
    {
        private string name;
        private string externalId;
        private double? elevation;
        private string defaultDrawingName;
        private string defaultDrawingExternalId;
        private LevelUserTypeEnum userType;
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string ExternalID
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
        public double? Elevation
        {
            get
            {
                return this.elevation;
            }
            set
            {
                this.elevation = value;
            }
        }
        public string DefaultDrawingName
        {
            get
            {
                return this.defaultDrawingName;
            }
            set
            {
                this.defaultDrawingName = value;
            }
        }
        public string DefaultDrawingExternalID
        {
            get
            {
                return this.defaultDrawingExternalId;
            }
            set
            {
                this.defaultDrawingExternalId = value;
            }
        }
        public LevelUserTypeEnum UserType
        {
            get
            {
                return this.userType;
            }
            set
            {
                this.userType = value;
            }
        }
    }
    /// <summary>
    /// Name and unique id of one room, as listed in DrawingExportSettings.Rooms.
    /// </summary>
    public class ViewRoom
    {
        private string name;
        private string uniqueId;
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string UniqueID
        {
            get
            {
                return this.uniqueId;
            }
            set
            {
                this.uniqueId = value;
            }
        }
    }
    /// <summary>
    /// One entry of GetSites. Applications holds ViewSiteApplicationTypeEnum codes and starts null,
    /// so an empty list and a missing one are different states. ProxyUrl is the only member flagged
    /// optional.
    /// </summary>
    public class ViewSite
    {
        private int id;
        private string name;
        private List<ViewSiteApplicationTypeEnum> applications;
        private int adminSiteRightsId;
        private string proxyUrl;
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public List<ViewSiteApplicationTypeEnum> Applications
        {
            get
            {
                return this.applications;
            }
            set
            {
                this.applications = value;
            }
        }
        public int AdminSiteRightsID
        {
            get
            {
                return this.adminSiteRightsId;
            }
            set
            {
                this.adminSiteRightsId = value;
            }
        }
        [DataMember(IsRequired = false)]
        public string ProxyUrl
        {
            get
            {
                return this.proxyUrl;
            }
            set
            {
                this.proxyUrl = value;
            }
        }
    }

    /// <summary>
    /// Codes held by BuildingStatus.Status. 0 is InvalidValue, which is also the value of a field
    /// that was never set.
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
    /// Program sent with every request under absprog. Numbering starts at 1, so
    /// (CADServiceCommandsCADProgramEnum)0 is not a defined member.
    /// </summary>
    public enum CADServiceCommandsCADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4,
    }
    /// <summary>
    /// Capture kind sent by AddViewCapture under captype. 0 is Invalid, the same value a
    /// default-initialised variable of this type holds.
    /// </summary>
    public enum CaptureElementTypeEnum
    {
        Invalid = 0,
        Pointcloud = 1,
        Image360 = 2,
        Image2D = 3,
    }
    /// <summary>
    /// The numbers are not consecutive: 0 to 5, then 20, 21 and 30. Code that casts from an int
    /// must use these exact values. For example, (DrawingTypeEnum)6 compiles but is not a named
    /// member, and Enum.IsDefined returns false for it.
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
    /// Values run from 1 to 11 with no member for 0. A default FileTypeEnum, such as the FileType
    /// of a ViewBuildingModel that was never set, therefore matches no name, and ToString gives
    /// "0".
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
    /// Level kinds used by LevelInfo.UserType and ViewLevel.UserType. Invalid (0) and Unknown (1)
    /// are two distinct values, and only Invalid is what an unset field holds.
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
    /// Codes listed in ViewSite.Applications. 0 is Unknown, which is also the default value of this
    /// type.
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
