/*
 * A client for a remote command service. Each public method builds a request with CreateRequest
 * and chains named parameters onto it. It then sends the request through the inherited
 * ExecuteRequest. Typed methods turn the returned XElement into one of the nested data types
 * through dkr.ReadMember and a cast. The void methods drop the response. The nested classes and
 * enums are the shapes sent in requests and read back from responses. The only state the methods
 * share is the three fields that CreateRequest reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;
namespace c {
	/// <summary>
	/// The base class fb supplies ExecuteRequest, which takes the request built here and returns an
	/// XElement.
	/// </summary>
	internal class CADServiceCommandsClient : fb {
		/// <summary>
		/// Sent with every request by CreateRequest. It is separate from the version argument that
		/// GetVersionInfo sends as its own parameter.
		/// </summary>
		protected string clientVersion;
		protected CADServiceCommandsCADProgramEnum cadProgram;
		/// <summary>
		/// Passed to every ft constructor. Each request reads the value current at the time it is
		/// created, so a subclass that changes this protected field affects only requests built
		/// after the change.
		/// </summary>
		protected int apiVersion = 1;
		/// <summary>
		/// The token defaults to null and goes to the base constructor with the endpoint and a
		/// fixed false. Only the client version and the program are kept here.
		/// </summary>
		public CADServiceCommandsClient(string clientVersion, CADServiceCommandsCADProgramEnum cadProgram, string endpoint, string token = null) : base(endpoint, token, false) {
			this.clientVersion = clientVersion;
			this.cadProgram = cadProgram;
		}
		/// <summary>
		/// Every public method starts from this request, so each call carries the command name,
		/// apiVersion, clientVersion and cadProgram before its own parameters. The methods chain
		/// AddAttribute and AddObject onto the returned ft.
		/// </summary>
		protected ft CreateRequest(string command) {
			ft request = new ft(command, apiVersion);
			// Plain string parameter, added with AddAttribute. The enum below goes through the generic AddObject
			// instead.
			request.AddAttribute(axo.msj(2100474163), clientVersion);
			// The enum value is serialized by AddObject. Renumbering CADServiceCommandsCADProgramEnum
			// would therefore change what the service receives.
			request.AddObject<CADServiceCommandsCADProgramEnum>(axo.msj(2100474152), cadProgram);
			return request;
		}
		/// <summary>
		/// Adds six parameters after the two from CreateRequest. fileId and name are plain strings
		/// and captureGroupId goes through the generic int AddAttribute. elementType, captureDate
		/// and boundingBox go through AddObject.
		/// </summary>
		public void RegisterCaptureElement(string fileId, int captureGroupId, string name, CaptureElementTypeEnum elementType, DateTime captureDate, AppAABB boundingBox) {
			// No response is read here. Only the side effect on the service counts, and the
			// bounding box and date are serialized as whole objects through AddObject.
			ExecuteRequest(CreateRequest(axo.msj(2100474138)).AddAttribute(axo.msj(2100474119), fileId).AddAttribute<int>(axo.msj(2100474229), captureGroupId).AddAttribute(axo.msj(2100474215), name).AddObject<CaptureElementTypeEnum>(axo.msj(2100474186), elementType).AddObject<DateTime>(axo.msj(2100474299), captureDate).AddObject<AppAABB>(axo.msj(2100474287), boundingBox));
		}
		/// <summary>
		/// siteId is added under the same parameter name used by GetCaptureGroups,
		/// GetExportSettings, GetDrawingModelData, GetBuildings and SelectBuildingModel. Changing
		/// it in one place therefore changes only that command.
		/// </summary>
		public ViewCaptureGroup AddCaptureGroup(int siteId, string name) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474276)).AddAttribute<int>(axo.msj(2100474254), siteId).AddAttribute(axo.msj(2100474361), name));
			// The same deserialization pattern is used by every typed method: target type, two
			// fixed names, the shared bhh.NullValue() argument, the response, and a null final argument.
			// Only the target type differs between methods.
			return (ViewCaptureGroup)dkr.ReadMember(typeof(ViewCaptureGroup), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// The cast after ReadMember throws InvalidCastException if the returned object is not a
		/// List&lt;ViewCaptureGroup&gt;. The same holds for each typed method and its own result
		/// type.
		/// </summary>
		public List<ViewCaptureGroup> GetCaptureGroups(int siteId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474343)).AddAttribute<int>(axo.msj(2100474254), siteId));
			return (List<ViewCaptureGroup>)dkr.ReadMember(typeof(List<ViewCaptureGroup>), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// The two ids go under two different parameter names. The result is read as a plain
		/// List&lt;string&gt; with the shared deserialization pattern.
		/// </summary>
		public List<string> GetStringList(int firstId, int secondId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474306)).AddAttribute<int>(axo.msj(2100474410), firstId).AddAttribute<int>(axo.msj(2100474406), secondId));
			return (List<string>)dkr.ReadMember(typeof(List<string>), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// Uses the same buildingId parameter name as GetBuildingStatus, GetDrawingExportSettings,
		/// GetLevelMapping, GetSiteRestrictions and SelectBuildingModel. UploadModel uses a
		/// different name for its buildingId.
		/// </summary>
		public List<ViewBuildingModel> GetBuildingModels(int buildingId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474385)).AddAttribute<int>(axo.msj(2100474489), buildingId));
			return (List<ViewBuildingModel>)dkr.ReadMember(typeof(List<ViewBuildingModel>), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// Same request shape as GetBuildingModels; only the command and the result type differ.
		/// </summary>
		public BuildingStatus GetBuildingStatus(int buildingId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474472)).AddAttribute<int>(axo.msj(2100474489), buildingId));
			return (BuildingStatus)dkr.ReadMember(typeof(BuildingStatus), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// modelId is nullable and is added through AddObject&lt;int?&gt;, so a request without a model
		/// can still be built. Compare GetExportSettings, where the model id is a required int
		/// added through AddAttribute.
		/// </summary>
		public DrawingExportSettings GetDrawingExportSettings(int buildingId, int? modelId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474448)).AddAttribute<int>(axo.msj(2100474489), buildingId).AddObject<int?>(axo.msj(2100474545), modelId));
			return (DrawingExportSettings)dkr.ReadMember(typeof(DrawingExportSettings), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// documentId uses the same parameter name as in SelectBuildingModel. modelId shares its
		/// name with the nullable model ids of other methods, but here an int is always sent.
		/// </summary>
		public ExportSettings GetExportSettings(int siteId, string documentName, string documentId, int modelId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474523)).AddAttribute<int>(axo.msj(2100474254), siteId).AddAttribute(axo.msj(2100474499), documentName).AddAttribute(axo.msj(2100474038), documentId).AddAttribute<int>(axo.msj(2100474545), modelId));
			return (ExportSettings)dkr.ReadMember(typeof(ExportSettings), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// Builds the same request shape as GetDrawingExportSettings: buildingId through
		/// AddAttribute and the nullable model id through AddObject. Only the command and the
		/// result type differ.
		/// </summary>
		public LevelMapping GetLevelMapping(int buildingId, int? modelId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474603)).AddAttribute<int>(axo.msj(2100474489), buildingId).AddObject<int?>(axo.msj(2100474545), modelId));
			return (LevelMapping)dkr.ReadMember(typeof(LevelMapping), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// externalId goes under a parameter name that no other method here uses.
		/// </summary>
		public DrawingModelData GetDrawingModelData(int siteId, string externalId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474587)).AddAttribute<int>(axo.msj(2100474254), siteId).AddAttribute(axo.msj(2100474561), externalId));
			return (DrawingModelData)dkr.ReadMember(typeof(DrawingModelData), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// Takes only siteId, under the shared site parameter name. The buildings come back as a
		/// list that ReadMember fills.
		/// </summary>
		public List<ViewBuilding> GetBuildings(int siteId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474665)).AddAttribute<int>(axo.msj(2100474254), siteId));
			return (List<ViewBuilding>)dkr.ReadMember(typeof(List<ViewBuilding>), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// baseId is nullable and is added through AddObject, like the model ids. It is sent under
		/// its own parameter name, not the model id name.
		/// </summary>
		public SiteRestrictions GetSiteRestrictions(int buildingId, int? baseId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474642)).AddAttribute<int>(axo.msj(2100474489), buildingId).AddObject<int?>(axo.msj(2100474744), baseId));
			return (SiteRestrictions)dkr.ReadMember(typeof(SiteRestrictions), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// No parameters beyond those CreateRequest adds, so the request carries only the command,
		/// apiVersion, clientVersion and cadProgram.
		/// </summary>
		public List<ViewSite> GetSites() {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474722)));
			return (List<ViewSite>)dkr.ReadMember(typeof(List<ViewSite>), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// The text goes under its own parameter name and the response is discarded.
		/// </summary>
		public void SendMessage(string text) {
			ExecuteRequest(CreateRequest(axo.msj(2100474711)).AddAttribute(axo.msj(2100474688), text));
		}
		/// <summary>
		/// Same shape as SendMessage, but with a different command and a different parameter name.
		/// The two cannot be swapped without changing what the service receives.
		/// </summary>
		public void SendLog(string text) {
			ExecuteRequest(CreateRequest(axo.msj(2100474814)).AddAttribute(axo.msj(2100474787), text));
		}
		/// <summary>
		/// The three lists and the nullable modelId go through AddObject, so FragmentInfo.FileData
		/// bytes travel inside this one request. buildingId, modelId and documentId use parameter
		/// names different from those in every other method here, so copying a name from another
		/// method would change the request.
		/// </summary>
		public UploadResult UploadModel(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> externalIds, int buildingId, int? modelId, bool isSurroundings, string fileName, string modelName, string documentId, string comment) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474776)).AddObject<List<LevelInfo>>(axo.msj(2100474763), levels).AddObject<List<FragmentInfo>>(axo.msj(2100474758), fragments).AddObject<List<string>>(axo.msj(2100474870), externalIds).AddAttribute<int>(axo.msj(2100474847), buildingId).AddObject<int?>(axo.msj(2100474830), modelId).AddAttribute<bool>(axo.msj(2100474928), isSurroundings).AddAttribute(axo.msj(2100474917), fileName).AddAttribute(axo.msj(2100474901), modelName).AddAttribute(axo.msj(2100475006), documentId).AddAttribute(axo.msj(2100474989), comment));
			return (UploadResult)dkr.ReadMember(typeof(UploadResult), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// siteId, buildingId, modelId and documentId reuse the names from the other methods.
		/// modelExternalId has its own name, and modelId is nullable and goes through AddObject.
		/// </summary>
		public BuildingModelSelection SelectBuildingModel(int siteId, int buildingId, int? modelId, string modelExternalId, string documentId) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100474974)).AddAttribute<int>(axo.msj(2100474254), siteId).AddAttribute<int>(axo.msj(2100474489), buildingId).AddObject<int?>(axo.msj(2100474545), modelId).AddAttribute(axo.msj(2100475057), modelExternalId).AddAttribute(axo.msj(2100474038), documentId));
			return (BuildingModelSelection)dkr.ReadMember(typeof(BuildingModelSelection), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// Sends a request with only the CreateRequest parameters and ignores the response.
		/// </summary>
		public void Ping() {
			ExecuteRequest(CreateRequest(axo.msj(2100475047)));
		}
		/// <summary>
		/// The result is unboxed to bool. If ReadMember returned null, the cast would throw
		/// NullReferenceException instead of yielding false.
		/// </summary>
		public bool Validate(string value) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100475028)).AddAttribute(axo.msj(2100475134), value));
			return (bool)dkr.ReadMember(typeof(bool), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// The version argument is sent as its own parameter, next to the clientVersion that
		/// CreateRequest already adds, so the request carries both values.
		/// </summary>
		public ResponseVersionInfo GetVersionInfo(string version) {
			XElement response = ExecuteRequest(CreateRequest(axo.msj(2100475106)).AddAttribute(axo.msj(2100475083), version));
			return (ResponseVersionInfo)dkr.ReadMember(typeof(ResponseVersionInfo), axo.msj(2100476813), bhh.NullValue(), response, axo.msj(2100474358), null);
		}
		/// <summary>
		/// Six axis bounds, sent whole through AddObject in RegisterCaptureElement. The setters
		/// store each value as given.
		/// </summary>
		public class AppAABB {
			private double xMin;
			private double xMax;
			private double yMin;
			private double yMax;
			private double zMin;
			private double zMax;
			public double XMin {
				get => xMin;
				set => xMin = value;
			}
			public double XMax {
				get => xMax;
				set => xMax = value;
			}
			public double YMin {
				get => yMin;
				set => yMin = value;
			}
			public double YMax {
				get => yMax;
				set => yMax = value;
			}
			public double ZMin {
				get => zMin;
				set => zMin = value;
			}
			public double ZMax {
				get => zMax;
				set => zMax = value;
			}
		}
		/// <summary>
		/// Result of SelectBuildingModel. It pairs a model external id with a message, a title and
		/// a flag, all of them filled from the response.
		/// </summary>
		public class BuildingModelSelection {
			private string buildingModelExternalId;
			private bool showMsgBox;
			private string displayMessage;
			private string title;
			public string BuildingModelExternalId {
				get => buildingModelExternalId;
				set => buildingModelExternalId = value;
			}
			public bool ShowMsgBox {
				get => showMsgBox;
				set => showMsgBox = value;
			}
			public string DisplayMessage {
				get => displayMessage;
				set => displayMessage = value;
			}
			public string Title {
				get => title;
				set => title = value;
			}
		}
		/// <summary>
		/// Result of GetBuildingStatus. If Status is never set, it keeps its default of 0, which is
		/// BuildingStatusEnum.InvalidValue.
		/// </summary>
		public class BuildingStatus {
			private string name;
			private BuildingStatusEnum status;
			private string statusDetail;
			private int siteRightsId;
			public string Name {
				get => name;
				set => name = value;
			}
			public BuildingStatusEnum Status {
				get => status;
				set => status = value;
			}
			public string StatusDetail {
				get => statusDetail;
				set => statusDetail = value;
			}
			public int SiteRightsID {
				get => siteRightsId;
				set => siteRightsId = value;
			}
		}
		/// <summary>
		/// The values are numbered explicitly, so renumbering changes what is read from responses.
		/// 0 is InvalidValue, which is also default(BuildingStatusEnum).
		/// </summary>
		public enum BuildingStatusEnum {
			InvalidValue = 0,
			Empty = 1,
			ProcessingModels = 2,
			ProcessingPreview = 3,
			AwaitingAcceptance = 4,
			ProcessingFull = 5,
			Failed = 6,
			Ready = 7
		}
		/// <summary>
		/// There is no member for 0, so default(CADServiceCommandsCADProgramEnum) is an unnamed
		/// value. The constructor always receives one explicitly.
		/// </summary>
		public enum CADServiceCommandsCADProgramEnum {
			Revit = 1,
			ArchiCAD = 2,
			Navisworks = 3,
			Tekla = 4
		}
		/// <summary>
		/// Invalid is 0 and so is the default value. RegisterCaptureElement sends whatever value it
		/// is given.
		/// </summary>
		public enum CaptureElementTypeEnum {
			Invalid = 0,
			Pointcloud = 1,
			Image360 = 2,
			Image2D = 3
		}
		/// <summary>
		/// Result of GetDrawingExportSettings. Only Rooms carries DataMember(IsRequired = false),
		/// which marks it optional; the other three properties have no attribute.
		/// </summary>
		public class DrawingExportSettings {
			private ViewBuildingModel buildingModel;
			private List<ViewFragment> sheets;
			private List<ViewFragment> views;
			private List<ViewRoom> rooms;
			public ViewBuildingModel BuildingModel {
				get => buildingModel;
				set => buildingModel = value;
			}
			public List<ViewFragment> Sheets {
				get => sheets;
				set => sheets = value;
			}
			public List<ViewFragment> Views {
				get => views;
				set => views = value;
			}
			[DataMember(IsRequired = false)]
			public List<ViewRoom> Rooms {
				get => rooms;
				set => rooms = value;
			}
		}
		/// <summary>
		/// Drawing metadata attached to FragmentInfo.Drawing. Origin, UVec and VVec are three
		/// DrawingInfoVec3 values, and OriginalElevation and Scale are nullable, so an absent value
		/// stays null rather than 0.
		/// </summary>
		public class DrawingInfo {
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
			private DrawingTypeEnum type;
			private double? scale;
			public string ExternalID {
				get => externalId;
				set => externalId = value;
			}
			public string LevelExternalID {
				get => levelExternalId;
				set => levelExternalId = value;
			}
			public string Name {
				get => name;
				set => name = value;
			}
			public string DrawingNumber {
				get => drawingNumber;
				set => drawingNumber = value;
			}
			public bool Mapped {
				get => mapped;
				set => mapped = value;
			}
			public double? OriginalElevation {
				get => originalElevation;
				set => originalElevation = value;
			}
			public DrawingInfoVec3 Origin {
				get => origin;
				set => origin = value;
			}
			public DrawingInfoVec3 UVec {
				get => uVec;
				set => uVec = value;
			}
			public DrawingInfoVec3 VVec {
				get => vVec;
				set => vVec = value;
			}
			public string Discipline {
				get => discipline;
				set => discipline = value;
			}
			public string SubDiscipline {
				get => subDiscipline;
				set => subDiscipline = value;
			}
			public DrawingTypeEnum Type {
				get => type;
				set => type = value;
			}
			[DataMember(IsRequired = false)]
			public double? Scale {
				get => scale;
				set => scale = value;
			}
		}
		/// <summary>
		/// Three plain coordinates used for the origin and the two direction vectors of
		/// DrawingInfo.
		/// </summary>
		public class DrawingInfoVec3 {
			private double x;
			private double y;
			private double z;
			public double X {
				get => x;
				set => x = value;
			}
			public double Y {
				get => y;
				set => y = value;
			}
			public double Z {
				get => z;
				set => z = value;
			}
		}
		/// <summary>
		/// Result of GetDrawingModelData: a building model plus one fragment external id.
		/// </summary>
		public class DrawingModelData {
			private ViewBuildingModel buildingModel;
			private string fragmentExternalId;
			public ViewBuildingModel BuildingModel {
				get => buildingModel;
				set => buildingModel = value;
			}
			public string FragmentExternalID {
				get => fragmentExternalId;
				set => fragmentExternalId = value;
			}
		}
		/// <summary>
		/// The values are not contiguous: 0 to 5, then 20, 21 and 30. Code must not treat them as a
		/// dense index. For example, (int)Section is 20, not 6. The default, 0, is Drawing.
		/// </summary>
		public enum DrawingTypeEnum {
			Drawing = 0,
			FloorPlan = 1,
			CeilingPlan = 2,
			EngineeringPlan = 3,
			AreaPlan = 4,
			Elevation = 5,
			Section = 20,
			Detail = 21,
			Sheet = 30
		}
		/// <summary>
		/// Numbering starts at 1, so ViewBuildingModel.FileType, which is marked optional, stays at
		/// the unnamed value 0 when it is never set.
		/// </summary>
		public enum FileTypeEnum {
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
			CalbedexBIM = 11
		}
		/// <summary>
		/// Result of GetExportSettings. The selected ids are plain ints, so a missing id shows as
		/// 0, not null.
		/// </summary>
		public class ExportSettings {
			private int selectedSiteId;
			private int selectedBuildingId;
			private string selectedBuildingName;
			private int selectedModelId;
			private string selectedModelName;
			private string modelConflictMessage;
			public int SelectedSiteID {
				get => selectedSiteId;
				set => selectedSiteId = value;
			}
			public int SelectedBuildingID {
				get => selectedBuildingId;
				set => selectedBuildingId = value;
			}
			public string SelectedBuildingName {
				get => selectedBuildingName;
				set => selectedBuildingName = value;
			}
			public int SelectedModelID {
				get => selectedModelId;
				set => selectedModelId = value;
			}
			public string SelectedModelName {
				get => selectedModelName;
				set => selectedModelName = value;
			}
			public string ModelConflictMessage {
				get => modelConflictMessage;
				set => modelConflictMessage = value;
			}
		}
		/// <summary>
		/// One uploaded file for UploadModel. FileData carries the raw bytes. GrossPolygonCount,
		/// PayloadGuid and Drawing are marked optional with DataMember(IsRequired = false).
		/// </summary>
		public class FragmentInfo {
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
			public string FileID {
				get => fileId;
				set => fileId = value;
			}
			public byte[] FileData {
				get => fileData;
				set => fileData = value;
			}
			public string GeometrySelection {
				get => geometrySelection;
				set => geometrySelection = value;
			}
			public string BoundingVolume {
				get => boundingVolume;
				set => boundingVolume = value;
			}
			public int RoomCount {
				get => roomCount;
				set => roomCount = value;
			}
			public int PolygonCount {
				get => polygonCount;
				set => polygonCount = value;
			}
			public bool IsMainFile {
				get => isMainFile;
				set => isMainFile = value;
			}
			[DataMember(IsRequired = false)]
			public int GrossPolygonCount {
				get => grossPolygonCount;
				set => grossPolygonCount = value;
			}
			[DataMember(IsRequired = false)]
			public string PayloadGuid {
				get => payloadGuid;
				set => payloadGuid = value;
			}
			[DataMember(IsRequired = false)]
			public DrawingInfo Drawing {
				get => drawing;
				set => drawing = value;
			}
		}
		/// <summary>
		/// One level sent in UploadModel's levels list. Elevation is a non-nullable double here,
		/// while ViewLevel.Elevation is nullable. UserType defaults to LevelUserTypeEnum.Invalid.
		/// </summary>
		public class LevelInfo {
			private string externalId;
			private string name;
			private double elevation;
			private bool has3D;
			private string defaultDrawingExternalId;
			private LevelUserTypeEnum userType;
			public string ExternalID {
				get => externalId;
				set => externalId = value;
			}
			public string Name {
				get => name;
				set => name = value;
			}
			public double Elevation {
				get => elevation;
				set => elevation = value;
			}
			public bool Has3D {
				get => has3D;
				set => has3D = value;
			}
			[DataMember(IsRequired = false)]
			public string DefaultDrawingExternalID {
				get => defaultDrawingExternalId;
				set => defaultDrawingExternalId = value;
			}
			[DataMember(IsRequired = false)]
			public LevelUserTypeEnum UserType {
				get => userType;
				set => userType = value;
			}
		}
		/// <summary>
		/// Result of GetLevelMapping: the known levels plus a separate list of
		/// elevation-to-external-id pairs.
		/// </summary>
		public class LevelMapping {
			private List<ViewLevel> levels;
			private List<ResponseLevelsElevationMapping> elevationMappings;
			public List<ViewLevel> Levels {
				get => levels;
				set => levels = value;
			}
			public List<ResponseLevelsElevationMapping> ElevationMappings {
				get => elevationMappings;
				set => elevationMappings = value;
			}
		}
		/// <summary>
		/// Invalid is 0 and the default, so an unset UserType in LevelInfo or ViewLevel reads as
		/// Invalid.
		/// </summary>
		public enum LevelUserTypeEnum {
			Invalid = 0,
			Unknown = 1,
			Normal = 2,
			InsertedStorey = 3,
			TopStorey = 4,
			Mezzanin = 5,
			CrawlSpace = 6,
			Parterre = 7
		}
		/// <summary>
		/// Pairs one elevation with one external id inside LevelMapping.ElevationMappings.
		/// </summary>
		public class ResponseLevelsElevationMapping {
			private double elevation;
			private string externalId;
			public double Elevation {
				get => elevation;
				set => elevation = value;
			}
			public string ExternalID {
				get => externalId;
				set => externalId = value;
			}
		}
		/// <summary>
		/// Result of GetVersionInfo. Both flags default to false if they are never set.
		/// </summary>
		public class ResponseVersionInfo {
			private bool versionValid;
			private bool newVersionAvailable;
			private string extraInformation;
			public bool VersionValid {
				get => versionValid;
				set => versionValid = value;
			}
			public bool NewVersionAvailable {
				get => newVersionAvailable;
				set => newVersionAvailable = value;
			}
			public string ExtraInformation {
				get => extraInformation;
				set => extraInformation = value;
			}
		}
		/// <summary>
		/// Result of GetSiteRestrictions. Building polygons and drawings each come as a Max and a
		/// Used pair of ints, and nothing here combines them. LevelsAllowed is the only member
		/// marked optional.
		/// </summary>
		public class SiteRestrictions {
			private int maxBuildingPolygons;
			private int usedBuildingPolygons;
			private int maxDrawings;
			private int usedDrawings;
			private bool hasElements;
			private bool surroundings;
			private bool levelsAllowed;
			public int MaxBuildingPolygons {
				get => maxBuildingPolygons;
				set => maxBuildingPolygons = value;
			}
			public int UsedBuildingPolygons {
				get => usedBuildingPolygons;
				set => usedBuildingPolygons = value;
			}
			public int MaxDrawings {
				get => maxDrawings;
				set => maxDrawings = value;
			}
			public int UsedDrawings {
				get => usedDrawings;
				set => usedDrawings = value;
			}
			public bool HasElements {
				get => hasElements;
				set => hasElements = value;
			}
			public bool Surroundings {
				get => surroundings;
				set => surroundings = value;
			}
			[DataMember(IsRequired = false)]
			public bool LevelsAllowed {
				get => levelsAllowed;
				set => levelsAllowed = value;
			}
		}
		/// <summary>
		/// Result of UploadModel. It holds the base id and the model id as ints, plus one
		/// ExternalID-to-ID entry for each drawing in Drawings.
		/// </summary>
		public class UploadResult {
			private int buildingModelBaseId;
			private int buildingModelId;
			private List<UploadResultDrawingInfo> drawings;
			public int BuildingModelBaseID {
				get => buildingModelBaseId;
				set => buildingModelBaseId = value;
			}
			public int BuildingModelID {
				get => buildingModelId;
				set => buildingModelId = value;
			}
			public List<UploadResultDrawingInfo> Drawings {
				get => drawings;
				set => drawings = value;
			}
		}
		/// <summary>
		/// Pairs an external id with an int id inside UploadResult.Drawings.
		/// </summary>
		public class UploadResultDrawingInfo {
			private string externalId;
			private int id;
			public string ExternalID {
				get => externalId;
				set => externalId = value;
			}
			public int ID {
				get => id;
				set => id = value;
			}
		}
		/// <summary>
		/// Element of the list from GetBuildings. BuildingID and BaseID are separate ints, and Tag
		/// is the only member marked optional.
		/// </summary>
		public class ViewBuilding {
			private int buildingId;
			private int baseId;
			private string name;
			private string cachePath;
			private string tag;
			public int BuildingID {
				get => buildingId;
				set => buildingId = value;
			}
			public int BaseID {
				get => baseId;
				set => baseId = value;
			}
			public string Name {
				get => name;
				set => name = value;
			}
			public string CachePath {
				get => cachePath;
				set => cachePath = value;
			}
			[DataMember(IsRequired = false)]
			public string Tag {
				get => tag;
				set => tag = value;
			}
		}
		/// <summary>
		/// Building model as returned in lists and settings. UploadedDate is nullable here, while
		/// ViewFragment.UploadedDate is a plain DateTime. FileName, UploadedDate and FileType are
		/// marked optional.
		/// </summary>
		public class ViewBuildingModel {
			private int id;
			private int buildingId;
			private string name;
			private string externalId;
			private bool surroundings;
			private string fileName;
			private DateTime? uploadedDate;
			private ViewFragment mainUpload;
			private FileTypeEnum fileType;
			public int ID {
				get => id;
				set => id = value;
			}
			public int BuildingID {
				get => buildingId;
				set => buildingId = value;
			}
			public string Name {
				get => name;
				set => name = value;
			}
			public string ExternalID {
				get => externalId;
				set => externalId = value;
			}
			public bool Surroundings {
				get => surroundings;
				set => surroundings = value;
			}
			[DataMember(IsRequired = false)]
			public string FileName {
				get => fileName;
				set => fileName = value;
			}
			[DataMember(IsRequired = false)]
			public DateTime? UploadedDate {
				get => uploadedDate;
				set => uploadedDate = value;
			}
			public ViewFragment MainUpload {
				get => mainUpload;
				set => mainUpload = value;
			}
			[DataMember(IsRequired = false)]
			public FileTypeEnum FileType {
				get => fileType;
				set => fileType = value;
			}
		}
		/// <summary>
		/// Id and name of a capture group. AddCaptureGroup returns one of these, and
		/// GetCaptureGroups returns a list of them.
		/// </summary>
		public class ViewCaptureGroup {
			private int id;
			private string name;
			public int ID {
				get => id;
				set => id = value;
			}
			public string Name {
				get => name;
				set => name = value;
			}
		}
		/// <summary>
		/// Fragment as returned by the service, used for sheets, views and MainUpload. UploadedDate
		/// is not nullable, so an unset date is DateTime.MinValue.
		/// </summary>
		public class ViewFragment {
			private string fileName;
			private string externalId;
			private string geometrySelection;
			private string boundingVolume;
			private DateTime uploadedDate;
			private bool isMainFile;
			private string packagePath;
			private string sheetName;
			private string drawingExternalId;
			public string FileName {
				get => fileName;
				set => fileName = value;
			}
			public string ExternalID {
				get => externalId;
				set => externalId = value;
			}
			public string GeometrySelection {
				get => geometrySelection;
				set => geometrySelection = value;
			}
			public string BoundingVolume {
				get => boundingVolume;
				set => boundingVolume = value;
			}
			public DateTime UploadedDate {
				get => uploadedDate;
				set => uploadedDate = value;
			}
			public bool IsMainFile {
				get => isMainFile;
				set => isMainFile = value;
			}
			public string PackagePath {
				get => packagePath;
				set => packagePath = value;
			}
			public string SheetName {
				get => sheetName;
				set => sheetName = value;
			}
			public string DrawingExternalID {
				get => drawingExternalId;
				set => drawingExternalId = value;
			}
		}
		/// <summary>
		/// Level as returned in LevelMapping. Elevation is nullable, so a level without an
		/// elevation reads as null.
		/// </summary>
		public class ViewLevel {
			private string name;
			private string externalId;
			private double? elevation;
			private string defaultDrawingName;
			private string defaultDrawingExternalId;
			private LevelUserTypeEnum userType;
			public string Name {
				get => name;
				set => name = value;
			}
			public string ExternalID {
				get => externalId;
				set => externalId = value;
			}
			public double? Elevation {
				get => elevation;
				set => elevation = value;
			}
			public string DefaultDrawingName {
				get => defaultDrawingName;
				set => defaultDrawingName = value;
			}
			public string DefaultDrawingExternalID {
				get => defaultDrawingExternalId;
				set => defaultDrawingExternalId = value;
			}
			public LevelUserTypeEnum UserType {
				get => userType;
				set => userType = value;
			}
		}
		/// <summary>
		/// Room name and unique id, listed in DrawingExportSettings.Rooms.
		/// </summary>
		public class ViewRoom {
			private string name;
			private string uniqueId;
			public string Name {
				get => name;
				set => name = value;
			}
			public string UniqueID {
				get => uniqueId;
				set => uniqueId = value;
			}
		}
		/// <summary>
		/// Element of the list from GetSites. Applications holds enum values, and ProxyUrl is the
		/// only member marked optional.
		/// </summary>
		public class ViewSite {
			private int id;
			private string name;
			private List<ViewSiteApplicationTypeEnum> applications;
			private int adminSiteRightsId;
			private string proxyUrl;
			public int ID {
				get => id;
				set => id = value;
			}
			public string Name {
				get => name;
				set => name = value;
			}
			public List<ViewSiteApplicationTypeEnum> Applications {
				get => applications;
				set => applications = value;
			}
			public int AdminSiteRightsID {
				get => adminSiteRightsId;
				set => adminSiteRightsId = value;
			}
			[DataMember(IsRequired = false)]
			public string ProxyUrl {
				get => proxyUrl;
				set => proxyUrl = value;
			}
		}
		/// <summary>
		/// Unknown is 0 and the default value, and the other members are numbered explicitly from 1
		/// to 5.
		/// </summary>
		public enum ViewSiteApplicationTypeEnum {
			Unknown = 0,
			CalbedexQA = 1,
			CalbedexBV = 2,
			CyvaNix = 3,
			CalbedexBP = 4,
			CalbedexFreeBIM = 5
		}
	}
}
