/*
 * A client for a remote command service: each public method turns its arguments into one request
 * and sends it, and most of them convert the XML reply into one of the nested data classes. Every
 * request starts in CreateRequest, which pairs a command key with apiVersion and attaches the
 * clientVersion and cadProgram captured by the constructor. Those three values are therefore
 * shared by every call on an instance. Each method then chains its own named parameters onto the
 * builder and hands it to the inherited SendRequest. It passes the returned XElement to
 * ResponseParser.Parse, each time with the same two StringTable keys and the KnownTypesProvider
 * type list. The methods do not depend on one another and the class imposes no call order; the
 * nested classes are plain property bags and the enums supply the integer codes they carry.
 */
namespace RevitPlugin.CadService {

    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Gets connection handling from ServiceClientBase through the constructor's base call and adds
    /// one typed method per remote command. Its own state is limited to the three protected fields
    /// below, which are not readonly, so a derived class can read or replace them before later
    /// requests are built.
    /// </summary>
    internal class CadServiceClient : ServiceClientBase {
        
        /// <summary>
        /// The version string supplied by the caller. CreateRequest reads it on every call, so
        /// assigning a new value after construction changes what all later requests carry.
        /// </summary>
        protected string clientVersion;
        
        /// <summary>
        /// The program code attached to each request. It goes through AddSerializedParameter rather
        /// than AddParameter, the same path this class uses for its other enum, nullable, date,
        /// object and list arguments.
        /// </summary>
        protected CadServiceClient.CADServiceCommandsCADProgramEnum cadProgram;
        
        /// <summary>
        /// Handed to the RequestBuilder constructor together with the command key. It starts at 1
        /// and nothing in this class changes it, so every request from an unmodified instance
        /// carries version 1.
        /// </summary>
        protected int apiVersion = 1;
        
        /// <summary>
        /// Stores the caller's version and program for use by later requests and forwards
        /// serviceUrl and proxyUrl to ServiceClientBase. When proxyUrl is omitted, null is passed
        /// on to the base constructor.
        /// </summary>
        public CadServiceClient(string clientVersion, CADServiceCommandsCADProgramEnum cadProgram, string serviceUrl, string proxyUrl = null) : 
                base(serviceUrl, proxyUrl, false) {
            this.clientVersion = clientVersion;
            this.cadProgram = cadProgram;
        }
        
        /// <summary>
        /// Every method in the class starts its request here. It creates a builder from the command
        /// key and apiVersion, then adds the client version and CAD program under fixed StringTable
        /// keys. Callers chain their own parameters after these, so the two shared parameters are
        /// always the first ones on the builder. Commands with no arguments of their own, as in
        /// Ping and GetSites, are sent with only these.
        /// </summary>
        protected ServiceClientBase.RequestBuilder CreateRequest(string command) {
            ServiceClientBase.RequestBuilder request = new ServiceClientBase.RequestBuilder(command, this.apiVersion);
            // Both shared parameters are added unconditionally, so a null clientVersion still
            // reaches the builder rather than being skipped here.
            request.AddParameter(StringTable.Get(-310391680), this.clientVersion);
            // The program enum takes the serialized path while the version string uses plain
            // AddParameter. The same builder instance is returned so the caller can keep chaining.
            request.AddSerializedParameter<CADServiceCommandsCADProgramEnum>(StringTable.Get(-310391653), this.cadProgram);
            return request;
        }
        
        /// <summary>
        /// Sends six values in one request: the name, group id and file id as plain parameters, and
        /// the element type, capture time and bounding box through AddSerializedParameter, because
        /// they are an enum, a DateTime and an AppAABB object. The XElement returned by SendRequest
        /// is not read, so the caller gets no data back, and no argument, including boundingBox, is
        /// checked before it is handed to the builder.
        /// </summary>
        public void AddCaptureElement(string name, int captureGroupId, string fileId, CaptureElementTypeEnum elementType, DateTime capturedAt, AppAABB boundingBox) {
            this.SendRequest(this.CreateRequest(StringTable.Get(-310391639)).AddParameter(StringTable.Get(-310391628), name).AddParameter<int>(StringTable.Get(-310391610), captureGroupId).AddParameter(StringTable.Get(-310391596), fileId).AddSerializedParameter<CaptureElementTypeEnum>(StringTable.Get(-310391559), elementType).AddSerializedParameter<DateTime>(StringTable.Get(-310391800), capturedAt).AddSerializedParameter<AppAABB>(StringTable.Get(-310391780), boundingBox));
        }
        
        /// <summary>
        /// Sends the site id and name and parses the reply as a single ViewCaptureGroup. The site
        /// id key is the same StringTable entry used by GetCaptureGroups, GetBuildings,
        /// GetDrawingModelData, GetExportSettings and SelectBuildingModel, so all of these send the
        /// site id under one name.
        /// </summary>
        public ViewCaptureGroup CreateCaptureGroup(int siteId, string name) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310391785)).AddParameter<int>(StringTable.Get(-310391747), siteId).AddParameter(StringTable.Get(-310391734), name));
            // ResponseParser.Parse receives the expected type, two StringTable keys, the
            // known-types list and the reply, and returns an object that the cast fixes to the
            // target type. A result of any other type throws InvalidCastException here, while a
            // null result passes through as null. Every parsing method below repeats this exact
            // call with only the target type changed.
            return ((ViewCaptureGroup)(ResponseParser.Parse(typeof(ViewCaptureGroup), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Sends the same site id parameter as CreateCaptureGroup but parses the reply as
        /// List&lt;ViewCaptureGroup&gt;, so any number of groups come back in one call. Whatever
        /// list Parse produced, empty or null included, is returned unchanged.
        /// </summary>
        public List<ViewCaptureGroup> GetCaptureGroups(int siteId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310391724)).AddParameter<int>(StringTable.Get(-310391747), siteId));
            return ((List<ViewCaptureGroup>)(ResponseParser.Parse(typeof(List<ViewCaptureGroup>), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Sends two integers under two different StringTable keys and reads the reply as a list of
        /// strings. Each key is bound to its argument position, so swapping the arguments swaps
        /// which key each value is sent under.
        /// </summary>
        public List<string> GetIdentifiers(int firstId, int secondId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310391695)).AddParameter<int>(StringTable.Get(-310390887), firstId).AddParameter<int>(StringTable.Get(-310390891), secondId));
            return ((List<string>)(ResponseParser.Parse(typeof(List<string>), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Sends only the building id and reads back a list of ViewBuildingModel. The building id
        /// key is shared with GetBuildingStatus, GetDrawingExportSettings, GetLevelMapping,
        /// GetSiteRestrictions and SelectBuildingModel.
        /// </summary>
        public List<ViewBuildingModel> GetBuildingModels(int buildingId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310390878)).AddParameter<int>(StringTable.Get(-310390838), buildingId));
            return ((List<ViewBuildingModel>)(ResponseParser.Parse(typeof(List<ViewBuildingModel>), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Sends the same single building id parameter as GetBuildingModels, but under a different
        /// command key, and expects one BuildingStatus in the reply. If the parser leaves Status
        /// unset, it reads as BuildingStatusEnum.InvalidValue, because that member is 0.
        /// </summary>
        public BuildingStatus GetBuildingStatus(int buildingId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310390821)).AddParameter<int>(StringTable.Get(-310390838), buildingId));
            return ((BuildingStatus)(ResponseParser.Parse(typeof(BuildingStatus), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// The model id is a Nullable&lt;int&gt; sent through AddSerializedParameter, and it is
        /// added whether or not it has a value; how a null is written is up to the builder.
        /// GetLevelMapping, GetExportSettings and SelectBuildingModel use the same model id key.
        /// </summary>
        public DrawingExportSettings GetDrawingExportSettings(int buildingId, Nullable<int> modelId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310390813)).AddParameter<int>(StringTable.Get(-310390838), buildingId).AddSerializedParameter<Nullable<int>>(StringTable.Get(-310391038), modelId));
            return ((DrawingExportSettings)(ResponseParser.Parse(typeof(DrawingExportSettings), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Sends four values: site id, building name, document path and model id. Here modelId is a
        /// plain int sent with AddParameter&lt;int&gt; under the same key the nullable model id
        /// uses elsewhere, so this command always carries a concrete number. The document path key
        /// matches the one in SelectBuildingModel but differs from the key Upload uses for its
        /// documentPath argument.
        /// </summary>
        public ExportSettings GetExportSettings(int siteId, string buildingName, string documentPath, int modelId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310391000)).AddParameter<int>(StringTable.Get(-310391747), siteId).AddParameter(StringTable.Get(-310390992), buildingName).AddParameter(StringTable.Get(-310391547), documentPath).AddParameter<int>(StringTable.Get(-310391038), modelId));
            return ((ExportSettings)(ResponseParser.Parse(typeof(ExportSettings), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Takes exactly the same parameters as GetDrawingExportSettings: a plain building id and a
        /// serialized nullable model id. Only the command key and the parsed type differ, and the
        /// result is a LevelMapping holding a level list and a list of elevation mappings.
        /// </summary>
        public LevelMapping GetLevelMapping(int buildingId, Nullable<int> modelId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310390952)).AddParameter<int>(StringTable.Get(-310390838), buildingId).AddSerializedParameter<Nullable<int>>(StringTable.Get(-310391038), modelId));
            return ((LevelMapping)(ResponseParser.Parse(typeof(LevelMapping), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Looks up by site id and an external id string rather than by numeric building or model
        /// id. The reply is one DrawingModelData holding a ViewBuildingModel and a fragment
        /// external id. externalId is added with plain AddParameter, so a null string reaches the
        /// builder unchanged.
        /// </summary>
        public DrawingModelData GetDrawingModelData(int siteId, string externalId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310390936)).AddParameter<int>(StringTable.Get(-310391747), siteId).AddParameter(StringTable.Get(-310390926), externalId));
            return ((DrawingModelData)(ResponseParser.Parse(typeof(DrawingModelData), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// A site-scoped list query: one site id goes in and a List&lt;ViewBuilding&gt; comes out,
        /// parsed the same way as the other list replies.
        /// </summary>
        public List<ViewBuilding> GetBuildings(int siteId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310391142)).AddParameter<int>(StringTable.Get(-310391747), siteId));
            return ((List<ViewBuilding>)(ResponseParser.Parse(typeof(List<ViewBuilding>), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Takes a building id and an optional model id, like GetLevelMapping. However, the
        /// optional id is sent under a different StringTable key from the modelId key used by the
        /// other methods, so switching it to that key would change what the service receives.
        /// </summary>
        public SiteRestrictions GetSiteRestrictions(int buildingId, Nullable<int> buildingModelId) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310391135)).AddParameter<int>(StringTable.Get(-310390838), buildingId).AddSerializedParameter<Nullable<int>>(StringTable.Get(-310391093), buildingModelId));
            return ((SiteRestrictions)(ResponseParser.Parse(typeof(SiteRestrictions), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// This is the only parsing query with no parameters of its own. The request holds just the
        /// shared client version and CAD program from CreateRequest, and the reply is parsed as a
        /// list of ViewSite.
        /// </summary>
        public List<ViewSite> GetSites() {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310391087)));
            return ((List<ViewSite>)(ResponseParser.Parse(typeof(List<ViewSite>), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Sends one string parameter and does not read the reply. SendLogEntry is built the same
        /// way but with its own command and parameter keys, so the two reach the service as
        /// distinct commands.
        /// </summary>
        public void SendNotice(string text) {
            this.SendRequest(this.CreateRequest(StringTable.Get(-310391068)).AddParameter(StringTable.Get(-310391053), text));
        }
        
        /// <summary>
        /// Mirrors SendNotice with a different command key and parameter key. The text is passed to
        /// the builder exactly as given, with no length or null check in this method.
        /// </summary>
        public void SendLogEntry(string text) {
            this.SendRequest(this.CreateRequest(StringTable.Get(-310391283)).AddParameter(StringTable.Get(-310391280), text));
        }
        
        /// <summary>
        /// Builds the largest request in the class. The three lists (levels, fragments, external
        /// ids) and the optional base model id go through AddSerializedParameter, while the target
        /// id, the surroundings flag and the four strings use plain AddParameter. Each FragmentInfo
        /// carries its file bytes in FileData, so the request grows with the combined size of all
        /// fragments' data. The reply is parsed into an UploadResult whose Drawings list pairs
        /// external ids with numeric ids.
        /// </summary>
        public UploadResult Upload(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> externalIds, int targetId, Nullable<int> baseModelId, bool surroundings, string fileName, string modelName, string documentPath, string comment) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310391253)).AddSerializedParameter<List<LevelInfo>>(StringTable.Get(-310391240), levels).AddSerializedParameter<List<FragmentInfo>>(StringTable.Get(-310391243), fragments).AddSerializedParameter<List<string>>(StringTable.Get(-310391227), externalIds).AddParameter<int>(StringTable.Get(-310391188), targetId).AddSerializedParameter<Nullable<int>>(StringTable.Get(-310391171), baseModelId).AddParameter<bool>(StringTable.Get(-310392445), surroundings).AddParameter(StringTable.Get(-310392426), fileName).AddParameter(StringTable.Get(-310392410), modelName).AddParameter(StringTable.Get(-310392371), documentPath).AddParameter(StringTable.Get(-310392354), comment));
            return ((UploadResult)(ResponseParser.Parse(typeof(UploadResult), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Sends the site, building, optional model id, model name and document path, and reads
        /// back a BuildingModelSelection. The model id uses the same key and the same serialized
        /// nullable form as in GetDrawingExportSettings. The model name key differs from the one
        /// Upload uses for its modelName argument.
        /// </summary>
        public BuildingModelSelection SelectBuildingModel(int siteId, int buildingId, Nullable<int> modelId, string modelName, string documentPath) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310392339)).AddParameter<int>(StringTable.Get(-310391747), siteId).AddParameter<int>(StringTable.Get(-310390838), buildingId).AddSerializedParameter<Nullable<int>>(StringTable.Get(-310391038), modelId).AddParameter(StringTable.Get(-310392574), modelName).AddParameter(StringTable.Get(-310391547), documentPath));
            return ((BuildingModelSelection)(ResponseParser.Parse(typeof(BuildingModelSelection), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// Builds a request with only the shared CreateRequest parameters and does not read the
        /// reply, so the only outcome the caller sees is whether SendRequest returns normally or
        /// throws.
        /// </summary>
        public void Ping() {
            this.SendRequest(this.CreateRequest(StringTable.Get(-310392556)));
        }
        
        /// <summary>
        /// Sends one string and parses the reply as bool. The cast unboxes the object returned by
        /// Parse, so a null result throws NullReferenceException and a boxed value of any other
        /// type throws InvalidCastException; neither case yields false.
        /// </summary>
        public bool IsValid(string value) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310392537)).AddParameter(StringTable.Get(-310392499), value));
            return ((bool)(ResponseParser.Parse(typeof(bool), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// The version being checked is the version argument, sent under its own key. It is
        /// independent of the clientVersion field that CreateRequest also attaches, so the two can
        /// differ and both reach the service in the same request.
        /// </summary>
        public ResponseVersionInfo GetVersionInfo(string version) {
            XElement response = this.SendRequest(this.CreateRequest(StringTable.Get(-310392495)).AddParameter(StringTable.Get(-310392456), version));
            return ((ResponseVersionInfo)(ResponseParser.Parse(typeof(ResponseVersionInfo), StringTable.Get(-310393282), KnownTypesProvider.GetKnownTypes(), response, StringTable.Get(-310391739), null)));
        }
        
        /// <summary>
        /// An axis-aligned box held as six independent doubles and sent serialized by
        /// AddCaptureElement. The setters store values unchanged, with no ordering check between
        /// each min and max, and a new instance is all zeros.
        /// </summary>
        public class AppAABB {
            
            private double XMinField;
            
            private double XMaxField;
            
            private double YMinField;
            
            private double YMaxField;
            
            private double ZMinField;
            
            private double ZMaxField;
            
            public double XMin {
                get {
                    return this.XMinField;
                }
                set {
                    this.XMinField = value;
                }
            }
            
            public double XMax {
                get {
                    return this.XMaxField;
                }
                set {
                    this.XMaxField = value;
                }
            }
            
            public double YMin {
                get {
                    return this.YMinField;
                }
                set {
                    this.YMinField = value;
                }
            }
            
            public double YMax {
                get {
                    return this.YMaxField;
                }
                set {
                    this.YMaxField = value;
                }
            }
            
            public double ZMin {
                get {
                    return this.ZMinField;
                }
                set {
                    this.ZMinField = value;
                }
            }
            
            public double ZMax {
                get {
                    return this.ZMaxField;
                }
                set {
                    this.ZMaxField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of SelectBuildingModel: an external id string plus a flag, a message and a
        /// title. The flag is false and the three strings are null unless the parsed reply sets
        /// them.
        /// </summary>
        public class BuildingModelSelection {
            
            private string BuildingModelExternalIdField;
            
            private bool ShowMsgBoxField;
            
            private string DisplayMessageField;
            
            private string TitleField;
            
            public string BuildingModelExternalId {
                get {
                    return this.BuildingModelExternalIdField;
                }
                set {
                    this.BuildingModelExternalIdField = value;
                }
            }
            
            public bool ShowMsgBox {
                get {
                    return this.ShowMsgBoxField;
                }
                set {
                    this.ShowMsgBoxField = value;
                }
            }
            
            public string DisplayMessage {
                get {
                    return this.DisplayMessageField;
                }
                set {
                    this.DisplayMessageField = value;
                }
            }
            
            public string Title {
                get {
                    return this.TitleField;
                }
                set {
                    this.TitleField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of GetBuildingStatus. Status uses BuildingStatusEnum, whose 0 member is
        /// InvalidValue, so an object created without a status value reads as InvalidValue.
        /// SiteRightsID is a plain int and defaults to 0.
        /// </summary>
        public class BuildingStatus {
            
            private string NameField;
            
            private BuildingStatusEnum StatusField;
            
            private string StatusDetailField;
            
            private int SiteRightsIDField;
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            public BuildingStatusEnum Status {
                get {
                    return this.StatusField;
                }
                set {
                    this.StatusField = value;
                }
            }
            
            public string StatusDetail {
                get {
                    return this.StatusDetailField;
                }
                set {
                    this.StatusDetailField = value;
                }
            }
            
            public int SiteRightsID {
                get {
                    return this.SiteRightsIDField;
                }
                set {
                    this.SiteRightsIDField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of GetDrawingExportSettings: one ViewBuildingModel, two ViewFragment lists and
        /// a room list. Sheets and Views share the ViewFragment type, so only the property an entry
        /// sits in tells which list it came from.
        /// </summary>
        public class DrawingExportSettings {
            
            private ViewBuildingModel BuildingModelField;
            
            private List<ViewFragment> SheetsField;
            
            private List<ViewFragment> ViewsField;
            
            private List<ViewRoom> RoomsField;
            
            public ViewBuildingModel BuildingModel {
                get {
                    return this.BuildingModelField;
                }
                set {
                    this.BuildingModelField = value;
                }
            }
            
            public List<ViewFragment> Sheets {
                get {
                    return this.SheetsField;
                }
                set {
                    this.SheetsField = value;
                }
            }
            
            public List<ViewFragment> Views {
                get {
                    return this.ViewsField;
                }
                set {
                    this.ViewsField = value;
                }
            }
            
            /// <summary>
            /// IsRequired=false marks Rooms as optional for data-contract serialization. If nothing
            /// sets it, Rooms stays null rather than becoming an empty list, so readers must check
            /// it before iterating.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public List<ViewRoom> Rooms {
                get {
                    return this.RoomsField;
                }
                set {
                    this.RoomsField = value;
                }
            }
        }
        
        /// <summary>
        /// A drawing description attached through FragmentInfo.Drawing, and therefore sent by
        /// Upload. Origin, UVec and VVec are three separate DrawingInfoVec3 references, each null
        /// until assigned. OriginalElevation and Scale are nullable, so having no value is distinct
        /// from having 0.
        /// </summary>
        public class DrawingInfo {
            
            private string ExternalIDField;
            
            private string LevelExternalIDField;
            
            private string NameField;
            
            private string DrawingNumberField;
            
            private bool MappedField;
            
            private Nullable<double> OriginalElevationField;
            
            private DrawingInfoVec3 OriginField;
            
            private DrawingInfoVec3 UVecField;
            
            private DrawingInfoVec3 VVecField;
            
            private string DisciplineField;
            
            private string SubDisciplineField;
            
            /// <summary>
            /// An unset Type holds DrawingTypeEnum.Drawing, the member whose value is 0.
            /// </summary>
            private DrawingTypeEnum TypeField;
            
            private Nullable<double> ScaleField;
            
            public string ExternalID {
                get {
                    return this.ExternalIDField;
                }
                set {
                    this.ExternalIDField = value;
                }
            }
            
            public string LevelExternalID {
                get {
                    return this.LevelExternalIDField;
                }
                set {
                    this.LevelExternalIDField = value;
                }
            }
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            public string DrawingNumber {
                get {
                    return this.DrawingNumberField;
                }
                set {
                    this.DrawingNumberField = value;
                }
            }
            
            public bool Mapped {
                get {
                    return this.MappedField;
                }
                set {
                    this.MappedField = value;
                }
            }
            
            public Nullable<double> OriginalElevation {
                get {
                    return this.OriginalElevationField;
                }
                set {
                    this.OriginalElevationField = value;
                }
            }
            
            public DrawingInfoVec3 Origin {
                get {
                    return this.OriginField;
                }
                set {
                    this.OriginField = value;
                }
            }
            
            public DrawingInfoVec3 UVec {
                get {
                    return this.UVecField;
                }
                set {
                    this.UVecField = value;
                }
            }
            
            public DrawingInfoVec3 VVec {
                get {
                    return this.VVecField;
                }
                set {
                    this.VVecField = value;
                }
            }
            
            public string Discipline {
                get {
                    return this.DisciplineField;
                }
                set {
                    this.DisciplineField = value;
                }
            }
            
            public string SubDiscipline {
                get {
                    return this.SubDisciplineField;
                }
                set {
                    this.SubDisciplineField = value;
                }
            }
            
            public DrawingTypeEnum Type {
                get {
                    return this.TypeField;
                }
                set {
                    this.TypeField = value;
                }
            }
            
            /// <summary>
            /// Optional in the same way as the other IsRequired=false members. A missing value
            /// leaves Scale null, which code can tell apart from an explicit 0.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public Nullable<double> Scale {
                get {
                    return this.ScaleField;
                }
                set {
                    this.ScaleField = value;
                }
            }
        }
        
        /// <summary>
        /// A three-component vector used for DrawingInfo's origin and its two other vectors.
        /// Because it is a class, two DrawingInfo objects assigned the same instance see each
        /// other's later edits to it.
        /// </summary>
        public class DrawingInfoVec3 {
            
            private double XField;
            
            private double YField;
            
            private double ZField;
            
            public double X {
                get {
                    return this.XField;
                }
                set {
                    this.XField = value;
                }
            }
            
            public double Y {
                get {
                    return this.YField;
                }
                set {
                    this.YField = value;
                }
            }
            
            public double Z {
                get {
                    return this.ZField;
                }
                set {
                    this.ZField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of GetDrawingModelData, combining the matched ViewBuildingModel with a
        /// fragment external id string; both are null unless the parsed reply sets them.
        /// </summary>
        public class DrawingModelData {
            
            private ViewBuildingModel BuildingModelField;
            
            private string FragmentExternalIDField;
            
            public ViewBuildingModel BuildingModel {
                get {
                    return this.BuildingModelField;
                }
                set {
                    this.BuildingModelField = value;
                }
            }
            
            public string FragmentExternalID {
                get {
                    return this.FragmentExternalIDField;
                }
                set {
                    this.FragmentExternalIDField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of GetExportSettings. The three ids are plain ints, so an unset id reads as 0,
        /// while the two names and ModelConflictMessage default to null.
        /// </summary>
        public class ExportSettings {
            
            private int SelectedSiteIDField;
            
            private int SelectedBuildingIDField;
            
            private string SelectedBuildingNameField;
            
            private int SelectedModelIDField;
            
            private string SelectedModelNameField;
            
            private string ModelConflictMessageField;
            
            public int SelectedSiteID {
                get {
                    return this.SelectedSiteIDField;
                }
                set {
                    this.SelectedSiteIDField = value;
                }
            }
            
            public int SelectedBuildingID {
                get {
                    return this.SelectedBuildingIDField;
                }
                set {
                    this.SelectedBuildingIDField = value;
                }
            }
            
            public string SelectedBuildingName {
                get {
                    return this.SelectedBuildingNameField;
                }
                set {
                    this.SelectedBuildingNameField = value;
                }
            }
            
            public int SelectedModelID {
                get {
                    return this.SelectedModelIDField;
                }
                set {
                    this.SelectedModelIDField = value;
                }
            }
            
            public string SelectedModelName {
                get {
                    return this.SelectedModelNameField;
                }
                set {
                    this.SelectedModelNameField = value;
                }
            }
            
            public string ModelConflictMessage {
                get {
                    return this.ModelConflictMessageField;
                }
                set {
                    this.ModelConflictMessageField = value;
                }
            }
        }
        
        /// <summary>
        /// One entry of Upload's fragments list. FileData holds a reference to the raw bytes, so
        /// the contents of every file stay in memory for as long as the list is referenced. Edits
        /// made to the array after it is assigned are also visible through FileData.
        /// </summary>
        public class FragmentInfo {
            
            private string FileIDField;
            
            private byte[] FileDataField;
            
            private string GeometrySelectionField;
            
            private string BoundingVolumeField;
            
            private int RoomCountField;
            
            private int PolygonCountField;
            
            private bool IsMainFileField;
            
            private int GrossPolygonCountField;
            
            private string PayloadGuidField;
            
            private DrawingInfo DrawingField;
            
            public string FileID {
                get {
                    return this.FileIDField;
                }
                set {
                    this.FileIDField = value;
                }
            }
            
            public byte[] FileData {
                get {
                    return this.FileDataField;
                }
                set {
                    this.FileDataField = value;
                }
            }
            
            public string GeometrySelection {
                get {
                    return this.GeometrySelectionField;
                }
                set {
                    this.GeometrySelectionField = value;
                }
            }
            
            public string BoundingVolume {
                get {
                    return this.BoundingVolumeField;
                }
                set {
                    this.BoundingVolumeField = value;
                }
            }
            
            public int RoomCount {
                get {
                    return this.RoomCountField;
                }
                set {
                    this.RoomCountField = value;
                }
            }
            
            public int PolygonCount {
                get {
                    return this.PolygonCountField;
                }
                set {
                    this.PolygonCountField = value;
                }
            }
            
            public bool IsMainFile {
                get {
                    return this.IsMainFileField;
                }
                set {
                    this.IsMainFileField = value;
                }
            }
            
            /// <summary>
            /// GrossPolygonCount, PayloadGuid and Drawing are the three members of this class
            /// marked optional. When not set they stay 0, null and null respectively.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public int GrossPolygonCount {
                get {
                    return this.GrossPolygonCountField;
                }
                set {
                    this.GrossPolygonCountField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string PayloadGuid {
                get {
                    return this.PayloadGuidField;
                }
                set {
                    this.PayloadGuidField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public DrawingInfo Drawing {
                get {
                    return this.DrawingField;
                }
                set {
                    this.DrawingField = value;
                }
            }
        }
        
        /// <summary>
        /// A level entry sent in Upload's levels list. Elevation is a plain double here, while
        /// ViewLevel uses Nullable&lt;double&gt;, so converting a ViewLevel into a LevelInfo needs
        /// an explicit value for the null case.
        /// </summary>
        public class LevelInfo {
            
            private string ExternalIDField;
            
            private string NameField;
            
            private double ElevationField;
            
            private bool Has3DField;
            
            private string DefaultDrawingExternalIDField;
            
            private LevelUserTypeEnum UserTypeField;
            
            public string ExternalID {
                get {
                    return this.ExternalIDField;
                }
                set {
                    this.ExternalIDField = value;
                }
            }
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            public double Elevation {
                get {
                    return this.ElevationField;
                }
                set {
                    this.ElevationField = value;
                }
            }
            
            public bool Has3D {
                get {
                    return this.Has3DField;
                }
                set {
                    this.Has3DField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string DefaultDrawingExternalID {
                get {
                    return this.DefaultDrawingExternalIDField;
                }
                set {
                    this.DefaultDrawingExternalIDField = value;
                }
            }
            
            /// <summary>
            /// An optional member; when unset it holds LevelUserTypeEnum.Invalid, the member whose
            /// value is 0.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public LevelUserTypeEnum UserType {
                get {
                    return this.UserTypeField;
                }
                set {
                    this.UserTypeField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of GetLevelMapping: a list of ViewLevel and a separate list of elevation
        /// mappings. The class holds no link between entries of the two lists beyond the ExternalID
        /// strings both types carry.
        /// </summary>
        public class LevelMapping {
            
            private List<ViewLevel> LevelsField;
            
            private List<ResponseLevelsElevationMapping> ElevationMappingsField;
            
            public List<ViewLevel> Levels {
                get {
                    return this.LevelsField;
                }
                set {
                    this.LevelsField = value;
                }
            }
            
            public List<ResponseLevelsElevationMapping> ElevationMappings {
                get {
                    return this.ElevationMappingsField;
                }
                set {
                    this.ElevationMappingsField = value;
                }
            }
        }
        
        /// <summary>
        /// One entry of LevelMapping.ElevationMappings, pairing a non-nullable elevation with an
        /// external id string. A missing elevation reads as 0.0 rather than null.
        /// </summary>
        public class ResponseLevelsElevationMapping {
            
            private double ElevationField;
            
            private string ExternalIDField;
            
            public double Elevation {
                get {
                    return this.ElevationField;
                }
                set {
                    this.ElevationField = value;
                }
            }
            
            public string ExternalID {
                get {
                    return this.ExternalIDField;
                }
                set {
                    this.ExternalIDField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of GetVersionInfo: two independent flags and a text field. Both flags are
        /// false on a new instance, so a reply that sets neither reads the same as one that sets
        /// both to false.
        /// </summary>
        public class ResponseVersionInfo {
            
            private bool VersionValidField;
            
            private bool NewVersionAvailableField;
            
            private string ExtraInformationField;
            
            public bool VersionValid {
                get {
                    return this.VersionValidField;
                }
                set {
                    this.VersionValidField = value;
                }
            }
            
            public bool NewVersionAvailable {
                get {
                    return this.NewVersionAvailableField;
                }
                set {
                    this.NewVersionAvailableField = value;
                }
            }
            
            public string ExtraInformation {
                get {
                    return this.ExtraInformationField;
                }
                set {
                    this.ExtraInformationField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of GetSiteRestrictions. It holds two pairs of int counts and three booleans
        /// and computes nothing from them; the counts default to 0 and the booleans to false.
        /// </summary>
        public class SiteRestrictions {
            
            private int MaxBuildingPolygonsField;
            
            private int UsedBuildingPolygonsField;
            
            private int MaxDrawingsField;
            
            private int UsedDrawingsField;
            
            private bool HasElementsField;
            
            private bool SurroundingsField;
            
            private bool LevelsAllowedField;
            
            public int MaxBuildingPolygons {
                get {
                    return this.MaxBuildingPolygonsField;
                }
                set {
                    this.MaxBuildingPolygonsField = value;
                }
            }
            
            public int UsedBuildingPolygons {
                get {
                    return this.UsedBuildingPolygonsField;
                }
                set {
                    this.UsedBuildingPolygonsField = value;
                }
            }
            
            public int MaxDrawings {
                get {
                    return this.MaxDrawingsField;
                }
                set {
                    this.MaxDrawingsField = value;
                }
            }
            
            public int UsedDrawings {
                get {
                    return this.UsedDrawingsField;
                }
                set {
                    this.UsedDrawingsField = value;
                }
            }
            
            public bool HasElements {
                get {
                    return this.HasElementsField;
                }
                set {
                    this.HasElementsField = value;
                }
            }
            
            public bool Surroundings {
                get {
                    return this.SurroundingsField;
                }
                set {
                    this.SurroundingsField = value;
                }
            }
            
            /// <summary>
            /// The only optional member of this class; when it is absent it reads as false.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public bool LevelsAllowed {
                get {
                    return this.LevelsAllowedField;
                }
                set {
                    this.LevelsAllowedField = value;
                }
            }
        }
        
        /// <summary>
        /// The reply of Upload: two model ids, plus a list linking each drawing's external id
        /// string to its numeric id.
        /// </summary>
        public class UploadResult {
            
            private int BuildingModelBaseIDField;
            
            private int BuildingModelIDField;
            
            private List<UploadResultDrawingInfo> DrawingsField;
            
            public int BuildingModelBaseID {
                get {
                    return this.BuildingModelBaseIDField;
                }
                set {
                    this.BuildingModelBaseIDField = value;
                }
            }
            
            public int BuildingModelID {
                get {
                    return this.BuildingModelIDField;
                }
                set {
                    this.BuildingModelIDField = value;
                }
            }
            
            public List<UploadResultDrawingInfo> Drawings {
                get {
                    return this.DrawingsField;
                }
                set {
                    this.DrawingsField = value;
                }
            }
        }
        
        /// <summary>
        /// One ExternalID-to-ID pair from UploadResult.Drawings; ID defaults to 0 and ExternalID to
        /// null.
        /// </summary>
        public class UploadResultDrawingInfo {
            
            private string ExternalIDField;
            
            private int IDField;
            
            public string ExternalID {
                get {
                    return this.ExternalIDField;
                }
                set {
                    this.ExternalIDField = value;
                }
            }
            
            public int ID {
                get {
                    return this.IDField;
                }
                set {
                    this.IDField = value;
                }
            }
        }
        
        /// <summary>
        /// One entry of the GetBuildings list. BuildingID and BaseID are separate ints; Tag is the
        /// only optional member and stays null when absent.
        /// </summary>
        public class ViewBuilding {
            
            private int BuildingIDField;
            
            private int BaseIDField;
            
            private string NameField;
            
            private string CachePathField;
            
            private string TagField;
            
            public int BuildingID {
                get {
                    return this.BuildingIDField;
                }
                set {
                    this.BuildingIDField = value;
                }
            }
            
            public int BaseID {
                get {
                    return this.BaseIDField;
                }
                set {
                    this.BaseIDField = value;
                }
            }
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            public string CachePath {
                get {
                    return this.CachePathField;
                }
                set {
                    this.CachePathField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string Tag {
                get {
                    return this.TagField;
                }
                set {
                    this.TagField = value;
                }
            }
        }
        
        /// <summary>
        /// A model entry returned by GetBuildingModels and embedded in DrawingExportSettings and
        /// DrawingModelData. UploadedDate is a Nullable&lt;DateTime&gt; here but a plain DateTime
        /// in ViewFragment, so only this type can hold a missing date as null. MainUpload is a
        /// ViewFragment reference that stays null unless set.
        /// </summary>
        public class ViewBuildingModel {
            
            private int IDField;
            
            private int BuildingIDField;
            
            private string NameField;
            
            private string ExternalIDField;
            
            private bool SurroundingsField;
            
            private string FileNameField;
            
            private Nullable<DateTime> UploadedDateField;
            
            private ViewFragment MainUploadField;
            
            private FileTypeEnum FileTypeField;
            
            public int ID {
                get {
                    return this.IDField;
                }
                set {
                    this.IDField = value;
                }
            }
            
            public int BuildingID {
                get {
                    return this.BuildingIDField;
                }
                set {
                    this.BuildingIDField = value;
                }
            }
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            public string ExternalID {
                get {
                    return this.ExternalIDField;
                }
                set {
                    this.ExternalIDField = value;
                }
            }
            
            public bool Surroundings {
                get {
                    return this.SurroundingsField;
                }
                set {
                    this.SurroundingsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string FileName {
                get {
                    return this.FileNameField;
                }
                set {
                    this.FileNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public Nullable<DateTime> UploadedDate {
                get {
                    return this.UploadedDateField;
                }
                set {
                    this.UploadedDateField = value;
                }
            }
            
            public ViewFragment MainUpload {
                get {
                    return this.MainUploadField;
                }
                set {
                    this.MainUploadField = value;
                }
            }
            
            /// <summary>
            /// An optional member. FileTypeEnum has no member with value 0, so an unset FileType
            /// holds 0, which matches none of the named values and prints as "0" from ToString.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public FileTypeEnum FileType {
                get {
                    return this.FileTypeField;
                }
                set {
                    this.FileTypeField = value;
                }
            }
        }
        
        /// <summary>
        /// An id and name pair, returned singly by CreateCaptureGroup and as a list by
        /// GetCaptureGroups.
        /// </summary>
        public class ViewCaptureGroup {
            
            private int IDField;
            
            private string NameField;
            
            public int ID {
                get {
                    return this.IDField;
                }
                set {
                    this.IDField = value;
                }
            }
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
        }
        
        /// <summary>
        /// A fragment entry used in the Sheets and Views lists of DrawingExportSettings and as
        /// ViewBuildingModel.MainUpload. UploadedDate is a non-nullable DateTime, so an unset date
        /// reads as DateTime.MinValue rather than null.
        /// </summary>
        public class ViewFragment {
            
            private string FileNameField;
            
            private string ExternalIDField;
            
            private string GeometrySelectionField;
            
            private string BoundingVolumeField;
            
            private DateTime UploadedDateField;
            
            private bool IsMainFileField;
            
            private string PackagePathField;
            
            private string SheetNameField;
            
            private string DrawingExternalIDField;
            
            public string FileName {
                get {
                    return this.FileNameField;
                }
                set {
                    this.FileNameField = value;
                }
            }
            
            public string ExternalID {
                get {
                    return this.ExternalIDField;
                }
                set {
                    this.ExternalIDField = value;
                }
            }
            
            public string GeometrySelection {
                get {
                    return this.GeometrySelectionField;
                }
                set {
                    this.GeometrySelectionField = value;
                }
            }
            
            public string BoundingVolume {
                get {
                    return this.BoundingVolumeField;
                }
                set {
                    this.BoundingVolumeField = value;
                }
            }
            
            public DateTime UploadedDate {
                get {
                    return this.UploadedDateField;
                }
                set {
                    this.UploadedDateField = value;
                }
            }
            
            public bool IsMainFile {
                get {
                    return this.IsMainFileField;
                }
                set {
                    this.IsMainFileField = value;
                }
            }
            
            public string PackagePath {
                get {
                    return this.PackagePathField;
                }
                set {
                    this.PackagePathField = value;
                }
            }
            
            public string SheetName {
                get {
                    return this.SheetNameField;
                }
                set {
                    this.SheetNameField = value;
                }
            }
            
            public string DrawingExternalID {
                get {
                    return this.DrawingExternalIDField;
                }
                set {
                    this.DrawingExternalIDField = value;
                }
            }
        }

        /// <summary>
        /// A level entry in LevelMapping.Levels. It carries both a default drawing name and a
        /// default drawing external id, whereas LevelInfo carries only the external id. Its
        /// Elevation is nullable.
        /// </summary>
        public class ViewLevel {
            
            private string NameField;
            
            private string ExternalIDField;
            
            private Nullable<double> ElevationField;
            
            private string DefaultDrawingNameField;
            
            private string DefaultDrawingExternalIDField;
            
            private LevelUserTypeEnum UserTypeField;
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            public string ExternalID {
                get {
                    return this.ExternalIDField;
                }
                set {
                    this.ExternalIDField = value;
                }
            }
            
            public Nullable<double> Elevation {
                get {
                    return this.ElevationField;
                }
                set {
                    this.ElevationField = value;
                }
            }
            
            public string DefaultDrawingName {
                get {
                    return this.DefaultDrawingNameField;
                }
                set {
                    this.DefaultDrawingNameField = value;
                }
            }
            
            public string DefaultDrawingExternalID {
                get {
                    return this.DefaultDrawingExternalIDField;
                }
                set {
                    this.DefaultDrawingExternalIDField = value;
                }
            }
            
            public LevelUserTypeEnum UserType {
                get {
                    return this.UserTypeField;
                }
                set {
                    this.UserTypeField = value;
                }
            }
        }
        
        /// <summary>
        /// A name and unique id pair, listed in DrawingExportSettings.Rooms.
        /// </summary>
        public class ViewRoom {
            
            private string NameField;
            
            private string UniqueIDField;
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            public string UniqueID {
                get {
                    return this.UniqueIDField;
                }
                set {
                    this.UniqueIDField = value;
                }
            }
        }
        
        /// <summary>
        /// One entry of the GetSites list. Applications is a list, so one site can carry several
        /// ViewSiteApplicationTypeEnum values, and it stays null rather than empty when nothing
        /// sets it.
        /// </summary>
        public class ViewSite {
            
            private int IDField;
            
            private string NameField;
            
            private List<ViewSiteApplicationTypeEnum> ApplicationsField;
            
            private int AdminSiteRightsIDField;
            
            private string ProxyUrlField;
            
            public int ID {
                get {
                    return this.IDField;
                }
                set {
                    this.IDField = value;
                }
            }
            
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            public List<ViewSiteApplicationTypeEnum> Applications {
                get {
                    return this.ApplicationsField;
                }
                set {
                    this.ApplicationsField = value;
                }
            }
            
            public int AdminSiteRightsID {
                get {
                    return this.AdminSiteRightsIDField;
                }
                set {
                    this.AdminSiteRightsIDField = value;
                }
            }
            
            /// <summary>
            /// The only optional member here; when absent it is null.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string ProxyUrl {
                get {
                    return this.ProxyUrlField;
                }
                set {
                    this.ProxyUrlField = value;
                }
            }
        }
        
        /// <summary>
        /// Integer codes for BuildingStatus.Status, running without gaps from 0 to 7. The explicit
        /// values fix each name's number, so reordering the members does not change what a given
        /// number means.
        /// </summary>
        public enum BuildingStatusEnum : int {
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
        /// Program codes stored in the cadProgram field and attached to every request. Numbering
        /// starts at 1, so default(CADServiceCommandsCADProgramEnum) is 0, which matches no member.
        /// </summary>
        public enum CADServiceCommandsCADProgramEnum : int {
            Revit = 1,
            ArchiCAD = 2,
            Navisworks = 3,
            Tekla = 4,
        }
        
        /// <summary>
        /// Element type codes passed to AddCaptureElement. Invalid is 0, so an uninitialised value
        /// reads as Invalid rather than as one of the other three types.
        /// </summary>
        public enum CaptureElementTypeEnum : int {
            Invalid = 0,
            Pointcloud = 1,
            Image360 = 2,
            Image2D = 3,
        }
        
        /// <summary>
        /// Codes for DrawingInfo.Type, which are not contiguous: 0 to 5, then 20, 21 and 30. A
        /// check such as value &lt;= 5 selects the first six names, and casting any other int, such
        /// as 10, yields a value with no name.
        /// </summary>
        public enum DrawingTypeEnum : int {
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
        /// Codes for ViewBuildingModel.FileType, contiguous from 1 to 11 with no member for 0.
        /// </summary>
        public enum FileTypeEnum : int {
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
        /// Codes used by both LevelInfo.UserType and ViewLevel.UserType. Invalid (0) is the value
        /// both properties hold until set, and Unknown (1) is a separate named value.
        /// </summary>
        public enum LevelUserTypeEnum : int {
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
        /// Codes stored in ViewSite.Applications, contiguous from 0 to 5. Unknown is 0, so a
        /// default element reads as Unknown.
        /// </summary>
        public enum ViewSiteApplicationTypeEnum : int {
            Unknown = 0,
            CalbedexQA = 1,
            CalbedexBV = 2,
            CyvaNix = 3,
            CalbedexBP = 4,
            CalbedexFreeBIM = 5,
        }
    }
}
