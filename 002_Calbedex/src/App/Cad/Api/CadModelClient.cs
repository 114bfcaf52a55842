/*
 * Wraps a set of remote commands for a CAD model service. Each public method starts a request with
 * BuildRequest, adds its own named values, passes the request to the inherited Execute and, if
 * data comes back, converts the XElement reply into one of the nested classes with Deserializer.
 * The project id and CAD program given to the constructor are state shared by every call, and the
 * apiVersion field is stamped on each request as well. The nested classes and enums are plain
 * property bags with only get and set, used both as upload payloads (LevelInfo, FragmentInfo,
 * AppAABB) and as reply shapes (ViewSite, UploadResult and the rest). The client keeps no state
 * that changes between calls, so the methods need no call order and each one is a single round
 * trip.
 */
namespace App.Cad.Api {
    /// <summary>
    /// Internal, so the client and all of its public nested types can be reached only inside this
    /// assembly. Execute is not declared here and comes from ApiClientBase or above. The client
    /// adds no state beyond the three protected fields below.
    /// </summary>
    internal class CadModelClient : ApiClientBase {

        /// <summary>
        /// BuildRequest adds this to every request. The constructor stores it as given with no null
        /// or empty check, so a null id is sent with every call. It is protected and writable, so a
        /// subclass that changes it affects the requests built after that change.
        /// </summary>
        protected string projectId;

        /// <summary>
        /// Added to every request right after the project id. The enum has no member for 0, so a
        /// value cast from an int such as 0 or 5 is still accepted here and sent even though no
        /// name matches it.
        /// </summary>
        protected CADServiceCommandsCADProgramEnum cadProgram;

        /// <summary>
        /// Passed to the ApiRequest constructor on every request. Only this initializer sets it, so
        /// each call from this class goes out as version 1 unless a subclass assigns another value
        /// before calling a method.
        /// </summary>
        protected int apiVersion = 1;

        /// <summary>
        /// Stores the two identity values and forwards the service address and token to the base
        /// constructor. This constructor sends no request itself. The token defaults to null, and
        /// the third base argument is always false.
        /// </summary>
        public CadModelClient(string projectId, CADServiceCommandsCADProgramEnum cadProgram, string serviceUrl, string authToken = null) : base(serviceUrl, authToken, false) {
            this.projectId = projectId;
            this.cadProgram = cadProgram;
        }

        /// <summary>
        /// Common start of every request. It creates an ApiRequest for the given command with the
        /// current apiVersion, then adds the project id and the CAD program, in that order. Each
        /// public method chains its own values onto the returned object, so these two always come
        /// first and no method repeats them. The fields are read at call time, so a subclass change
        /// to projectId or cadProgram is picked up by the next request.
        /// </summary>
        protected ApiRequest BuildRequest(string method) {
            ApiRequest request = new ApiRequest(method, this.apiVersion);
            request.AddValue(StringResolver.ResolveString(-1736851804), this.projectId);
            request.AddObject<CADServiceCommandsCADProgramEnum>(StringResolver.ResolveString(-1736851777), this.cadProgram);
            return request;
        }

        /// <summary>
        /// Registers one capture for the project and returns nothing. The element type, the date
        /// and the bounding box go through AddObject, while the strings and the int go through
        /// AddValue. The other methods split values the same way: AddObject for enums, dates,
        /// nullables, lists and objects, AddValue for ints, bools and strings.
        /// </summary>
        public void SubmitCapture(string name, int captureGroupId, string fileName, CaptureElementTypeEnum elementType, System.DateTime capturedDate, AppAABB boundingBox) {
            // The chained Add calls return the request, so the finished object is held in a local
            // before Execute runs. The six values follow the parameter order: name, group id, file
            // name, element type, capture date, then box.
            ApiRequest request = this.BuildRequest(StringResolver.ResolveString(-1736851827))
                .AddValue(StringResolver.ResolveString(-1736851824), name)
                .AddValue<int>(StringResolver.ResolveString(-1736851742), captureGroupId)
                .AddValue(StringResolver.ResolveString(-1736851728), fileName)
                .AddObject<CaptureElementTypeEnum>(StringResolver.ResolveString(-1736851747), elementType)
                .AddObject<System.DateTime>(StringResolver.ResolveString(-1736851924), capturedDate)
                .AddObject<AppAABB>(StringResolver.ResolveString(-1736851912), boundingBox);
            // The XElement that Execute returns is dropped, so none of the stored capture's
            // details reach the caller.
            this.Execute(request);
        }

        /// <summary>
        /// Looks up one capture group by site and name. Casting a null result to this class gives
        /// null rather than throwing, so callers must check for null. A result of any other type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public ViewCaptureGroup GetViewCaptureGroup(int siteId, string name) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736851917))
                .AddValue<int>(StringResolver.ResolveString(-1736851943), siteId)
                .AddValue(StringResolver.ResolveString(-1736851858), name));
            // Every reading method ends with this same Deserialize call: the target type, the same
            // two resolved strings, a fresh writer from MetadataXmlWriter.Create, the reply
            // element and a trailing null. Only the target type and the cast change between
            // methods, so a new reading method can copy this line and swap those two parts.
            return (ViewCaptureGroup)Deserializer.Deserialize(typeof(ViewCaptureGroup), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Same command shape as GetViewCaptureGroup but without the name, and siteId goes under
        /// the same resolved key. A null result passes the cast as null, which is not the same as
        /// an empty list, so iterate only after a null check.
        /// </summary>
        public System.Collections.Generic.List<ViewCaptureGroup> GetViewCaptureGroups(int siteId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736851856))
                .AddValue<int>(StringResolver.ResolveString(-1736851943), siteId));
            return (System.Collections.Generic.List<ViewCaptureGroup>)Deserializer.Deserialize(typeof(System.Collections.Generic.List<ViewCaptureGroup>), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Asks for the file names that belong to one fragment of one building model. Both ids are
        /// plain ints added with AddValue&lt;int&gt;, the model id first and then the fragment id.
        /// The reply is cast to List&lt;string&gt;.
        /// </summary>
        public System.Collections.Generic.List<string> GetFragmentFileNames(int buildingModelId, int fragmentId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736851883))
                .AddValue<int>(StringResolver.ResolveString(-1736852035), buildingModelId)
                .AddValue<int>(StringResolver.ResolveString(-1736852047), fragmentId));
            return (System.Collections.Generic.List<string>)Deserializer.Deserialize(typeof(System.Collections.Generic.List<string>), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Lists the building models of one building. The buildingId goes under the same resolved
        /// key that GetBuildingStatus, GetDrawingExportSettings, GetLevelMapping,
        /// GetSiteRestrictions and GetBuildingModelSelection use, so these methods change together
        /// if that key changes.
        /// </summary>
        public System.Collections.Generic.List<ViewBuildingModel> GetViewBuildingModels(int buildingId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852090))
                .AddValue<int>(StringResolver.ResolveString(-1736851986), buildingId));
            return (System.Collections.Generic.List<ViewBuildingModel>)Deserializer.Deserialize(typeof(System.Collections.Generic.List<ViewBuildingModel>), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Returns one BuildingStatus for the building. Its Status enum puts InvalidValue at 0, so
        /// a status left at its default reads as InvalidValue rather than as any processing state.
        /// </summary>
        public BuildingStatus GetBuildingStatus(int buildingId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736851969))
                .AddValue<int>(StringResolver.ResolveString(-1736851986), buildingId));
            return (BuildingStatus)Deserializer.Deserialize(typeof(BuildingStatus), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// buildingModelId is nullable and goes through AddObject, unlike the int ids, which use
        /// AddValue&lt;int&gt;. The signature allows null, and null is passed to AddObject as it
        /// is.
        /// </summary>
        public DrawingExportSettings GetDrawingExportSettings(int buildingId, System.Nullable<int> buildingModelId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852025))
                .AddValue<int>(StringResolver.ResolveString(-1736851986), buildingId)
                .AddObject<System.Nullable<int>>(StringResolver.ResolveString(-1736852186), buildingModelId));
            return (DrawingExportSettings)Deserializer.Deserialize(typeof(DrawingExportSettings), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Here buildingModelId is a plain int added with AddValue&lt;int&gt;, but it uses the same
        /// resolved key that GetDrawingExportSettings, GetLevelMapping and
        /// GetBuildingModelSelection use for their nullable id. A caller therefore always sends a
        /// number for it. documentId shares its key with GetBuildingModelSelection.
        /// </summary>
        public ExportSettings GetExportSettings(int siteId, string modelName, string documentId, int buildingModelId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852212))
                .AddValue<int>(StringResolver.ResolveString(-1736851943), siteId)
                .AddValue(StringResolver.ResolveString(-1736852204), modelName)
                .AddValue(StringResolver.ResolveString(-1736851679), documentId)
                .AddValue<int>(StringResolver.ResolveString(-1736852186), buildingModelId));
            return (ExportSettings)Deserializer.Deserialize(typeof(ExportSettings), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Fetches the levels and elevation mappings of a building, optionally narrowed by a
        /// nullable model id that is sent the same way as in GetDrawingExportSettings. The result
        /// is one LevelMapping holding two lists that this code does not match to each other.
        /// </summary>
        public LevelMapping GetLevelMapping(int buildingId, System.Nullable<int> buildingModelId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852100))
                .AddValue<int>(StringResolver.ResolveString(-1736851986), buildingId)
                .AddObject<System.Nullable<int>>(StringResolver.ResolveString(-1736852186), buildingModelId));
            return (LevelMapping)Deserializer.Deserialize(typeof(LevelMapping), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Resolves a drawing, given by its external string id within a site, to a DrawingModelData
        /// that pairs a ViewBuildingModel with a fragment external id.
        /// </summary>
        public DrawingModelData GetDrawingModelData(int siteId, string drawingExternalId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852148))
                .AddValue<int>(StringResolver.ResolveString(-1736851943), siteId)
                .AddValue(StringResolver.ResolveString(-1736852138), drawingExternalId));
            return (DrawingModelData)Deserializer.Deserialize(typeof(DrawingModelData), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Lists the buildings of a site. siteId uses the same resolved key as the two
        /// capture-group methods, GetExportSettings, GetDrawingModelData and
        /// GetBuildingModelSelection.
        /// </summary>
        public System.Collections.Generic.List<ViewBuilding> GetViewBuildings(int siteId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852290))
                .AddValue<int>(StringResolver.ResolveString(-1736851943), siteId));
            return (System.Collections.Generic.List<ViewBuilding>)Deserializer.Deserialize(typeof(System.Collections.Generic.List<ViewBuilding>), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Another method with an optional id, here buildingModelBaseId, sent through AddObject
        /// under a key of its own rather than the key the optional model ids share. The reply holds
        /// limits and counters in SiteRestrictions.
        /// </summary>
        public SiteRestrictions GetSiteRestrictions(int buildingId, System.Nullable<int> buildingModelBaseId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852347))
                .AddValue<int>(StringResolver.ResolveString(-1736851986), buildingId)
                .AddObject<System.Nullable<int>>(StringResolver.ResolveString(-1736852241), buildingModelBaseId));
            return (SiteRestrictions)Deserializer.Deserialize(typeof(SiteRestrictions), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// The only reading method with no parameters. The request carries just the project id and
        /// CAD program from BuildRequest, so those two fields are all this client sends to pick the
        /// list.
        /// </summary>
        public System.Collections.Generic.List<ViewSite> GetViewSites() {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852235)));
            return (System.Collections.Generic.List<ViewSite>)Deserializer.Deserialize(typeof(System.Collections.Generic.List<ViewSite>), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Removes an entity named by its external id. The reply is discarded, so the caller learns
        /// nothing here about whether anything matched.
        /// </summary>
        public void DeleteEntity(string externalId) {
            this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852288))
                .AddValue(StringResolver.ResolveString(-1736852265), externalId));
        }

        /// <summary>
        /// Same shape as DeleteEntity but with its own command and key. The two methods are not
        /// interchangeable because each resolves a different command string.
        /// </summary>
        public void DeleteSubEntity(string externalId) {
            this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852439))
                .AddValue(StringResolver.ResolveString(-1736852428), externalId));
        }

        /// <summary>
        /// The largest request in the client: ten values follow the common two, in parameter order.
        /// The three lists and the nullable model id go through AddObject. Each FragmentInfo
        /// carries its FileData byte array, so the whole payload sits in memory when Execute is
        /// called. The building and model ids use keys of their own here, not the keys the reading
        /// methods share.
        /// </summary>
        public UploadResult UploadModel(System.Collections.Generic.List<LevelInfo> levels, System.Collections.Generic.List<FragmentInfo> fragments, System.Collections.Generic.List<string> removedFragments, int buildingId, System.Nullable<int> buildingModelId, bool surroundings, string modelName, string modelExternalId, string fileName, string programVersion) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852465))
                .AddObject<System.Collections.Generic.List<LevelInfo>>(StringResolver.ResolveString(-1736852452), levels)
                .AddObject<System.Collections.Generic.List<FragmentInfo>>(StringResolver.ResolveString(-1736852463), fragments)
                .AddObject<System.Collections.Generic.List<string>>(StringResolver.ResolveString(-1736852383), removedFragments)
                .AddValue<int>(StringResolver.ResolveString(-1736852408), buildingId)
                .AddObject<System.Nullable<int>>(StringResolver.ResolveString(-1736852391), buildingModelId)
                .AddValue<bool>(StringResolver.ResolveString(-1736852569), surroundings)
                .AddValue(StringResolver.ResolveString(-1736852558), modelName)
                .AddValue(StringResolver.ResolveString(-1736852606), modelExternalId)
                .AddValue(StringResolver.ResolveString(-1736852503), fileName)
                .AddValue(StringResolver.ResolveString(-1736852486), programVersion));
            // A null result casts to a null UploadResult, so reading BuildingModelID or Drawings
            // straight off the return value would throw NullReferenceException in that case.
            return (UploadResult)Deserializer.Deserialize(typeof(UploadResult), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Sends the site, the building, the optional model, the model name and the document id.
        /// documentId uses the same key as in GetExportSettings, while modelName uses a key that
        /// differs from the one GetExportSettings uses for its modelName. The reply carries a model
        /// external id, plus a message, a title and a flag that go with it.
        /// </summary>
        public BuildingModelSelection GetBuildingModelSelection(int siteId, int buildingId, System.Nullable<int> buildingModelId, string modelName, string documentId) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852535))
                .AddValue<int>(StringResolver.ResolveString(-1736851943), siteId)
                .AddValue<int>(StringResolver.ResolveString(-1736851986), buildingId)
                .AddObject<System.Nullable<int>>(StringResolver.ResolveString(-1736852186), buildingModelId)
                .AddValue(StringResolver.ResolveString(-1736852698), modelName)
                .AddValue(StringResolver.ResolveString(-1736851679), documentId));
            return (BuildingModelSelection)Deserializer.Deserialize(typeof(BuildingModelSelection), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Sends a request carrying only the common values and discards the reply. Its only effect
        /// is whether Execute completes.
        /// </summary>
        public void Ping() {
            this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852688)));
        }

        /// <summary>
        /// Asks whether a named feature is available. The result is unboxed with a (bool) cast: a
        /// boxed true or false passes, a null result throws NullReferenceException, and any other
        /// boxed type throws InvalidCastException. A missing answer therefore never reads as false.
        /// </summary>
        public bool HasFeature(string featureName) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852733))
                .AddValue(StringResolver.ResolveString(-1736852631), featureName));
            return (bool)Deserializer.Deserialize(typeof(bool), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Sends a version string and returns validity, new-version and extra-text fields.
        /// BuildRequest has already put the client's apiVersion on the request, so two version
        /// values go together: that int and this string.
        /// </summary>
        public ResponseVersionInfo GetVersionInfo(string version) {
            System.Xml.Linq.XElement response = this.Execute(this.BuildRequest(StringResolver.ResolveString(-1736852619))
                .AddValue(StringResolver.ResolveString(-1736852644), version));
            return (ResponseVersionInfo)Deserializer.Deserialize(typeof(ResponseVersionInfo), StringResolver.ResolveString(-1736854502), MetadataXmlWriter.Create(), response, StringResolver.ResolveString(-1736851871), null);
        }

        /// <summary>
        /// Values are given explicitly from 1 to 4, and cadProgram sends one of them on every
        /// request. There is no member for 0, so default(CADServiceCommandsCADProgramEnum) has no
        /// name and a switch over this enum needs a default branch to catch it.
        /// </summary>
        public enum CADServiceCommandsCADProgramEnum {
            Revit = 1,
            ArchiCAD = 2,
            Navisworks = 3,
            Tekla = 4,
        }

        /// <summary>
        /// Invalid takes 0, so a field of this type that was never set reads as Invalid.
        /// SubmitCapture sends the value it is given without checking it.
        /// </summary>
        public enum CaptureElementTypeEnum {
            Invalid = 0,
            Pointcloud = 1,
            Image360 = 2,
            Image2D = 3,
        }

        /// <summary>
        /// An axis-aligned box given as six independent doubles, sent only by SubmitCapture.
        /// Nothing ties the bounds together: a box with XMin 5 and XMax 2 is stored and sent as
        /// given, and an unset box is all zeros, a point at the origin. The size along an axis is
        /// Max minus Min, for example 5 − 2 = 3 when XMin is 2 and XMax is 5.
        /// </summary>
        public class AppAABB {

            private double xMinField;

            private double xMaxField;

            private double yMinField;

            private double yMaxField;

            private double zMinField;

            private double zMaxField;

            public double XMin {
                get {
                    return this.xMinField;
                }
                set {
                    this.xMinField = value;
                }
            }

            public double XMax {
                get {
                    return this.xMaxField;
                }
                set {
                    this.xMaxField = value;
                }
            }

            public double YMin {
                get {
                    return this.yMinField;
                }
                set {
                    this.yMinField = value;
                }
            }

            public double YMax {
                get {
                    return this.yMaxField;
                }
                set {
                    this.yMaxField = value;
                }
            }

            public double ZMin {
                get {
                    return this.zMinField;
                }
                set {
                    this.zMinField = value;
                }
            }

            public double ZMax {
                get {
                    return this.zMaxField;
                }
                set {
                    this.zMaxField = value;
                }
            }
        }

        /// <summary>
        /// Reply of GetBuildingModelSelection. Besides the chosen model's external id it holds a
        /// Title, a DisplayMessage and ShowMsgBox. These are plain values, and this class neither
        /// shows nor checks them.
        /// </summary>
        public class BuildingModelSelection {

            private string buildingModelExternalIdField;

            private bool showMsgBoxField;

            private string displayMessageField;

            private string titleField;

            public string BuildingModelExternalId {
                get {
                    return this.buildingModelExternalIdField;
                }
                set {
                    this.buildingModelExternalIdField = value;
                }
            }

            public bool ShowMsgBox {
                get {
                    return this.showMsgBoxField;
                }
                set {
                    this.showMsgBoxField = value;
                }
            }

            public string DisplayMessage {
                get {
                    return this.displayMessageField;
                }
                set {
                    this.displayMessageField = value;
                }
            }

            public string Title {
                get {
                    return this.titleField;
                }
                set {
                    this.titleField = value;
                }
            }
        }

        /// <summary>
        /// Reply of GetBuildingStatus: a name, a status enum, a free-text detail and an int rights
        /// id.
        /// </summary>
        public class BuildingStatus {

            private string nameField;

            private BuildingStatusEnum statusField;

            private string statusDetailField;

            /// <summary>
            /// An int rights id, which reads as 0 when not set. ViewSite has a similar
            /// AdminSiteRightsID, but nothing in these classes links the two.
            /// </summary>
            private int siteRightsIDField;

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            public BuildingStatusEnum Status {
                get {
                    return this.statusField;
                }
                set {
                    this.statusField = value;
                }
            }

            public string StatusDetail {
                get {
                    return this.statusDetailField;
                }
                set {
                    this.statusDetailField = value;
                }
            }

            public int SiteRightsID {
                get {
                    return this.siteRightsIDField;
                }
                set {
                    this.siteRightsIDField = value;
                }
            }
        }

        /// <summary>
        /// Reply of GetDrawingExportSettings. Sheets and Views both hold ViewFragment, so which
        /// list a fragment sits in is what tells a sheet from a view, not any field of the
        /// fragment.
        /// </summary>
        public class DrawingExportSettings {

            private ViewBuildingModel buildingModelField;

            private System.Collections.Generic.List<ViewFragment> sheetsField;

            private System.Collections.Generic.List<ViewFragment> viewsField;

            private System.Collections.Generic.List<ViewRoom> roomsField;

            public ViewBuildingModel BuildingModel {
                get {
                    return this.buildingModelField;
                }
                set {
                    this.buildingModelField = value;
                }
            }

            public System.Collections.Generic.List<ViewFragment> Sheets {
                get {
                    return this.sheetsField;
                }
                set {
                    this.sheetsField = value;
                }
            }

            public System.Collections.Generic.List<ViewFragment> Views {
                get {
                    return this.viewsField;
                }
                set {
                    this.viewsField = value;
                }
            }

            /// <summary>
            /// Rooms is the only member of this class marked DataMemberAttribute with
            /// IsRequired=false. Under data-contract rules that element may be missing from the
            /// reply, and the list then keeps its default of null rather than becoming empty.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public System.Collections.Generic.List<ViewRoom> Rooms {
                get {
                    return this.roomsField;
                }
                set {
                    this.roomsField = value;
                }
            }
        }

        /// <summary>
        /// Drawing metadata attached to an uploaded fragment through FragmentInfo.Drawing. The
        /// three placement vectors are separate DrawingInfoVec3 references that start as null. The
        /// elevation and the scale are nullable, so "not given" is kept apart from 0.
        /// </summary>
        public class DrawingInfo {

            private string externalIDField;

            private string levelExternalIDField;

            private string nameField;

            private string drawingNumberField;

            private bool mappedField;

            /// <summary>
            /// Nullable, so null and 0.0 differ: a drawing at elevation 0 carries 0, while an
            /// elevation that was never set stays null.
            /// </summary>
            private System.Nullable<double> originalElevationField;

            private DrawingInfoVec3 originField;

            private DrawingInfoVec3 uVecField;

            private DrawingInfoVec3 vVecField;

            private string disciplineField;

            private string subDisciplineField;

            private DrawingTypeEnum typeField;

            private System.Nullable<double> scaleField;

            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            public string LevelExternalID {
                get {
                    return this.levelExternalIDField;
                }
                set {
                    this.levelExternalIDField = value;
                }
            }

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            public string DrawingNumber {
                get {
                    return this.drawingNumberField;
                }
                set {
                    this.drawingNumberField = value;
                }
            }

            public bool Mapped {
                get {
                    return this.mappedField;
                }
                set {
                    this.mappedField = value;
                }
            }

            public System.Nullable<double> OriginalElevation {
                get {
                    return this.originalElevationField;
                }
                set {
                    this.originalElevationField = value;
                }
            }

            public DrawingInfoVec3 Origin {
                get {
                    return this.originField;
                }
                set {
                    this.originField = value;
                }
            }

            public DrawingInfoVec3 UVec {
                get {
                    return this.uVecField;
                }
                set {
                    this.uVecField = value;
                }
            }

            public DrawingInfoVec3 VVec {
                get {
                    return this.vVecField;
                }
                set {
                    this.vVecField = value;
                }
            }

            public string Discipline {
                get {
                    return this.disciplineField;
                }
                set {
                    this.disciplineField = value;
                }
            }

            public string SubDiscipline {
                get {
                    return this.subDisciplineField;
                }
                set {
                    this.subDisciplineField = value;
                }
            }

            /// <summary>
            /// When never set, Type reads as Drawing, the member with value 0.
            /// </summary>
            public DrawingTypeEnum Type {
                get {
                    return this.typeField;
                }
                set {
                    this.typeField = value;
                }
            }

            /// <summary>
            /// Scale is both optional under data-contract rules and nullable, so an element missing
            /// from the data and a null value both leave it without a value.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public System.Nullable<double> Scale {
                get {
                    return this.scaleField;
                }
                set {
                    this.scaleField = value;
                }
            }
        }

        /// <summary>
        /// A plain three-double vector used for the drawing origin and its two direction vectors.
        /// Nothing here normalises it or checks its length: (3, 4, 0) keeps its length of 5 as
        /// given.
        /// </summary>
        public class DrawingInfoVec3 {

            private double xField;

            private double yField;

            private double zField;

            public double X {
                get {
                    return this.xField;
                }
                set {
                    this.xField = value;
                }
            }

            public double Y {
                get {
                    return this.yField;
                }
                set {
                    this.yField = value;
                }
            }

            public double Z {
                get {
                    return this.zField;
                }
                set {
                    this.zField = value;
                }
            }
        }

        /// <summary>
        /// Reply of GetDrawingModelData: the model that holds the drawing and the external id of
        /// the fragment inside that model.
        /// </summary>
        public class DrawingModelData {

            private ViewBuildingModel buildingModelField;

            private string fragmentExternalIDField;

            public ViewBuildingModel BuildingModel {
                get {
                    return this.buildingModelField;
                }
                set {
                    this.buildingModelField = value;
                }
            }

            public string FragmentExternalID {
                get {
                    return this.fragmentExternalIDField;
                }
                set {
                    this.fragmentExternalIDField = value;
                }
            }
        }

        /// <summary>
        /// Reply of GetExportSettings. The three ids are plain ints, so any of them that was never
        /// set reads as 0. ModelConflictMessage is the only text field with no id beside it.
        /// </summary>
        public class ExportSettings {

            private int selectedSiteIDField;

            private int selectedBuildingIDField;

            private string selectedBuildingNameField;

            private int selectedModelIDField;

            private string selectedModelNameField;

            private string modelConflictMessageField;

            public int SelectedSiteID {
                get {
                    return this.selectedSiteIDField;
                }
                set {
                    this.selectedSiteIDField = value;
                }
            }

            public int SelectedBuildingID {
                get {
                    return this.selectedBuildingIDField;
                }
                set {
                    this.selectedBuildingIDField = value;
                }
            }

            public string SelectedBuildingName {
                get {
                    return this.selectedBuildingNameField;
                }
                set {
                    this.selectedBuildingNameField = value;
                }
            }

            public int SelectedModelID {
                get {
                    return this.selectedModelIDField;
                }
                set {
                    this.selectedModelIDField = value;
                }
            }

            public string SelectedModelName {
                get {
                    return this.selectedModelNameField;
                }
                set {
                    this.selectedModelNameField = value;
                }
            }

            public string ModelConflictMessage {
                get {
                    return this.modelConflictMessageField;
                }
                set {
                    this.modelConflictMessageField = value;
                }
            }
        }

        /// <summary>
        /// One uploaded file in the fragments list of UploadModel. Its last three members are
        /// optional under data-contract rules; the first seven are not.
        /// </summary>
        public class FragmentInfo {

            private string fileIDField;

            /// <summary>
            /// Raw file content. The property passes the same array reference in and out with no
            /// copy, so changing the bytes after assignment changes what UploadModel sends. A large
            /// file is held whole in memory for as long as this object lives.
            /// </summary>
            private byte[] fileDataField;

            private string geometrySelectionField;

            private string boundingVolumeField;

            private int roomCountField;

            private int polygonCountField;

            private bool isMainFileField;

            private int grossPolygonCountField;

            private string payloadGuidField;

            private DrawingInfo drawingField;

            public string FileID {
                get {
                    return this.fileIDField;
                }
                set {
                    this.fileIDField = value;
                }
            }

            public byte[] FileData {
                get {
                    return this.fileDataField;
                }
                set {
                    this.fileDataField = value;
                }
            }

            public string GeometrySelection {
                get {
                    return this.geometrySelectionField;
                }
                set {
                    this.geometrySelectionField = value;
                }
            }

            /// <summary>
            /// BoundingVolume is a string, not an AppAABB. This class does not define its text
            /// format.
            /// </summary>
            public string BoundingVolume {
                get {
                    return this.boundingVolumeField;
                }
                set {
                    this.boundingVolumeField = value;
                }
            }

            public int RoomCount {
                get {
                    return this.roomCountField;
                }
                set {
                    this.roomCountField = value;
                }
            }

            public int PolygonCount {
                get {
                    return this.polygonCountField;
                }
                set {
                    this.polygonCountField = value;
                }
            }

            public bool IsMainFile {
                get {
                    return this.isMainFileField;
                }
                set {
                    this.isMainFileField = value;
                }
            }

            /// <summary>
            /// GrossPolygonCount is an int held beside PolygonCount. Nothing here relates the two,
            /// and an unset count is 0.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public int GrossPolygonCount {
                get {
                    return this.grossPolygonCountField;
                }
                set {
                    this.grossPolygonCountField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string PayloadGuid {
                get {
                    return this.payloadGuidField;
                }
                set {
                    this.payloadGuidField = value;
                }
            }

            /// <summary>
            /// Drawing is optional under data-contract rules and stays null when not assigned.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public DrawingInfo Drawing {
                get {
                    return this.drawingField;
                }
                set {
                    this.drawingField = value;
                }
            }
        }

        /// <summary>
        /// Numbered 1 to 11 with no member for 0. ViewBuildingModel.FileType is optional, so if it
        /// is left out it stays at 0, which matches no name here.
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
            CalbedexBIM = 11,
        }

        /// <summary>
        /// One level in the levels list of UploadModel. Elevation is a plain double, unlike the
        /// nullable ViewLevel.Elevation in replies, so every uploaded level carries a number, 0
        /// when unset.
        /// </summary>
        public class LevelInfo {

            private string externalIDField;

            private string nameField;

            private double elevationField;

            private bool has3DField;

            private string defaultDrawingExternalIDField;

            private LevelUserTypeEnum userTypeField;

            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            public double Elevation {
                get {
                    return this.elevationField;
                }
                set {
                    this.elevationField = value;
                }
            }

            public bool Has3D {
                get {
                    return this.has3DField;
                }
                set {
                    this.has3DField = value;
                }
            }

            /// <summary>
            /// DefaultDrawingExternalID is optional and may stay null. ViewLevel carries the same
            /// id together with a DefaultDrawingName.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string DefaultDrawingExternalID {
                get {
                    return this.defaultDrawingExternalIDField;
                }
                set {
                    this.defaultDrawingExternalIDField = value;
                }
            }

            /// <summary>
            /// UserType is optional. When it is absent it keeps the enum default, Invalid (0).
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public LevelUserTypeEnum UserType {
                get {
                    return this.userTypeField;
                }
                set {
                    this.userTypeField = value;
                }
            }
        }

        /// <summary>
        /// Invalid at 0 and Unknown at 1 are different values. A field that was never set holds 0,
        /// while Unknown has to be assigned on purpose.
        /// </summary>
        public enum LevelUserTypeEnum {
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
        /// Reply of GetLevelMapping. The two lists come back side by side, and this class does not
        /// pair a ViewLevel with an elevation mapping. Any matching, for example through the
        /// ExternalID both types carry, is left to the caller.
        /// </summary>
        public class LevelMapping {

            private System.Collections.Generic.List<ViewLevel> levelsField;

            private System.Collections.Generic.List<ResponseLevelsElevationMapping> elevationMappingsField;

            public System.Collections.Generic.List<ViewLevel> Levels {
                get {
                    return this.levelsField;
                }
                set {
                    this.levelsField = value;
                }
            }

            public System.Collections.Generic.List<ResponseLevelsElevationMapping> ElevationMappings {
                get {
                    return this.elevationMappingsField;
                }
                set {
                    this.elevationMappingsField = value;
                }
            }
        }

        /// <summary>
        /// One elevation paired with an external id. Both are plain values, so an unset elevation
        /// is 0 and an unset id is null.
        /// </summary>
        public class ResponseLevelsElevationMapping {

            private double elevationField;

            private string externalIDField;

            public double Elevation {
                get {
                    return this.elevationField;
                }
                set {
                    this.elevationField = value;
                }
            }

            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }
        }

        /// <summary>
        /// Reply of GetVersionInfo: two flags and a text. Both flags default to false, so a result
        /// in which neither was set reads as invalid and as having no newer version.
        /// </summary>
        public class ResponseVersionInfo {

            private bool versionValidField;

            private bool newVersionAvailableField;

            private string extraInformationField;

            public bool VersionValid {
                get {
                    return this.versionValidField;
                }
                set {
                    this.versionValidField = value;
                }
            }

            public bool NewVersionAvailable {
                get {
                    return this.newVersionAvailableField;
                }
                set {
                    this.newVersionAvailableField = value;
                }
            }

            public string ExtraInformation {
                get {
                    return this.extraInformationField;
                }
                set {
                    this.extraInformationField = value;
                }
            }
        }

        /// <summary>
        /// Reply of GetSiteRestrictions. The counters come in Max and Used pairs for polygons and
        /// for drawings. The class keeps each pair apart, so headroom, such as 10 max minus 7 used
        /// leaving 3, is a subtraction the caller does.
        /// </summary>
        public class SiteRestrictions {

            private int maxBuildingPolygonsField;

            private int usedBuildingPolygonsField;

            private int maxDrawingsField;

            private int usedDrawingsField;

            private bool hasElementsField;

            private bool surroundingsField;

            private bool levelsAllowedField;

            public int MaxBuildingPolygons {
                get {
                    return this.maxBuildingPolygonsField;
                }
                set {
                    this.maxBuildingPolygonsField = value;
                }
            }

            public int UsedBuildingPolygons {
                get {
                    return this.usedBuildingPolygonsField;
                }
                set {
                    this.usedBuildingPolygonsField = value;
                }
            }

            public int MaxDrawings {
                get {
                    return this.maxDrawingsField;
                }
                set {
                    this.maxDrawingsField = value;
                }
            }

            public int UsedDrawings {
                get {
                    return this.usedDrawingsField;
                }
                set {
                    this.usedDrawingsField = value;
                }
            }

            public bool HasElements {
                get {
                    return this.hasElementsField;
                }
                set {
                    this.hasElementsField = value;
                }
            }

            public bool Surroundings {
                get {
                    return this.surroundingsField;
                }
                set {
                    this.surroundingsField = value;
                }
            }

            /// <summary>
            /// LevelsAllowed is the only optional member here. When it is absent it stays false.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public bool LevelsAllowed {
                get {
                    return this.levelsAllowedField;
                }
                set {
                    this.levelsAllowedField = value;
                }
            }
        }

        /// <summary>
        /// Reply of UploadModel: two int model ids and a list of drawing entries. The list is null
        /// until assigned.
        /// </summary>
        public class UploadResult {

            private int buildingModelBaseIDField;

            private int buildingModelIDField;

            private System.Collections.Generic.List<UploadResultDrawingInfo> drawingsField;

            public int BuildingModelBaseID {
                get {
                    return this.buildingModelBaseIDField;
                }
                set {
                    this.buildingModelBaseIDField = value;
                }
            }

            public int BuildingModelID {
                get {
                    return this.buildingModelIDField;
                }
                set {
                    this.buildingModelIDField = value;
                }
            }

            public System.Collections.Generic.List<UploadResultDrawingInfo> Drawings {
                get {
                    return this.drawingsField;
                }
                set {
                    this.drawingsField = value;
                }
            }
        }

        /// <summary>
        /// Each entry pairs a drawing's external string id with an int ID. Both are plain values
        /// with no check.
        /// </summary>
        public class UploadResultDrawingInfo {

            private string externalIDField;

            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            private int idField;

            public int ID {
                get {
                    return this.idField;
                }
                set {
                    this.idField = value;
                }
            }
        }

        /// <summary>
        /// One building of a site, from GetViewBuildings. BuildingID and BaseID are separate ints,
        /// and Tag is the only optional member.
        /// </summary>
        public class ViewBuilding {

            private int buildingIDField;

            private int baseIDField;

            private string nameField;

            private string cachePathField;

            private string tagField;

            public int BuildingID {
                get {
                    return this.buildingIDField;
                }
                set {
                    this.buildingIDField = value;
                }
            }

            public int BaseID {
                get {
                    return this.baseIDField;
                }
                set {
                    this.baseIDField = value;
                }
            }

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            public string CachePath {
                get {
                    return this.cachePathField;
                }
                set {
                    this.cachePathField = value;
                }
            }

            /// <summary>
            /// Tag is optional and stays null when the reply leaves it out.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string Tag {
                get {
                    return this.tagField;
                }
                set {
                    this.tagField = value;
                }
            }
        }

        /// <summary>
        /// Model record used in several replies: directly by GetViewBuildingModels, and nested in
        /// DrawingExportSettings and DrawingModelData. Three members are optional, FileName,
        /// UploadedDate and FileType, so a reply may leave any of them out.
        /// </summary>
        public class ViewBuildingModel {

            private int idField;

            private int buildingIDField;

            private string nameField;

            private string externalIDField;

            private bool surroundingsField;

            private string fileNameField;

            /// <summary>
            /// Nullable and optional, unlike ViewFragment.UploadedDate, which is a plain DateTime
            /// and reads as DateTime.MinValue when unset.
            /// </summary>
            private System.Nullable<System.DateTime> uploadedDateField;

            private ViewFragment mainUploadField;

            private FileTypeEnum fileTypeField;

            public int ID {
                get {
                    return this.idField;
                }
                set {
                    this.idField = value;
                }
            }

            public int BuildingID {
                get {
                    return this.buildingIDField;
                }
                set {
                    this.buildingIDField = value;
                }
            }

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            public bool Surroundings {
                get {
                    return this.surroundingsField;
                }
                set {
                    this.surroundingsField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string FileName {
                get {
                    return this.fileNameField;
                }
                set {
                    this.fileNameField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public System.Nullable<System.DateTime> UploadedDate {
                get {
                    return this.uploadedDateField;
                }
                set {
                    this.uploadedDateField = value;
                }
            }

            /// <summary>
            /// MainUpload is a single ViewFragment reference, not a list, and it is null until set.
            /// </summary>
            public ViewFragment MainUpload {
                get {
                    return this.mainUploadField;
                }
                set {
                    this.mainUploadField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public FileTypeEnum FileType {
                get {
                    return this.fileTypeField;
                }
                set {
                    this.fileTypeField = value;
                }
            }
        }

        /// <summary>
        /// Id and name of a capture group. Both GetViewCaptureGroup and GetViewCaptureGroups return
        /// this shape.
        /// </summary>
        public class ViewCaptureGroup {

            private int idField;

            private string nameField;

            public int ID {
                get {
                    return this.idField;
                }
                set {
                    this.idField = value;
                }
            }

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }
        }

        /// <summary>
        /// Fragment record used for the Sheets and Views lists of DrawingExportSettings and for
        /// ViewBuildingModel.MainUpload. None of its members is marked optional.
        /// </summary>
        public class ViewFragment {

            private string fileNameField;

            private string externalIDField;

            private string geometrySelectionField;

            private string boundingVolumeField;

            /// <summary>
            /// A plain DateTime, so an unset date is DateTime.MinValue and cannot be told apart
            /// from a real date equal to it.
            /// </summary>
            private System.DateTime uploadedDateField;

            private bool isMainFileField;

            private string packagePathField;

            private string sheetNameField;

            private string drawingExternalIDField;

            public string FileName {
                get {
                    return this.fileNameField;
                }
                set {
                    this.fileNameField = value;
                }
            }

            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            public string GeometrySelection {
                get {
                    return this.geometrySelectionField;
                }
                set {
                    this.geometrySelectionField = value;
                }
            }

            public string BoundingVolume {
                get {
                    return this.boundingVolumeField;
                }
                set {
                    this.boundingVolumeField = value;
                }
            }

            public System.DateTime UploadedDate {
                get {
                    return this.uploadedDateField;
                }
                set {
                    this.uploadedDateField = value;
                }
            }

            public bool IsMainFile {
                get {
                    return this.isMainFileField;
                }
                set {
                    this.isMainFileField = value;
                }
            }

            public string PackagePath {
                get {
                    return this.packagePathField;
                }
                set {
                    this.packagePathField = value;
                }
            }

            public string SheetName {
                get {
                    return this.sheetNameField;
                }
                set {
                    this.sheetNameField = value;
                }
            }

            public string DrawingExternalID {
                get {
                    return this.drawingExternalIDField;
                }
                set {
                    this.drawingExternalIDField = value;
                }
            }
        }

        /// <summary>
        /// One level in a LevelMapping reply. Elevation is nullable here, so a level can come back
        /// with no elevation at all. A caller copying it into LevelInfo, whose Elevation is a plain
        /// double, must supply a number itself, because reading .Value on null throws
        /// InvalidOperationException.
        /// </summary>
        public class ViewLevel {

            private string nameField;

            private string externalIDField;

            private System.Nullable<double> elevationField;

            private string defaultDrawingNameField;

            private string defaultDrawingExternalIDField;

            private LevelUserTypeEnum userTypeField;

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            public System.Nullable<double> Elevation {
                get {
                    return this.elevationField;
                }
                set {
                    this.elevationField = value;
                }
            }

            public string DefaultDrawingName {
                get {
                    return this.defaultDrawingNameField;
                }
                set {
                    this.defaultDrawingNameField = value;
                }
            }

            public string DefaultDrawingExternalID {
                get {
                    return this.defaultDrawingExternalIDField;
                }
                set {
                    this.defaultDrawingExternalIDField = value;
                }
            }

            public LevelUserTypeEnum UserType {
                get {
                    return this.userTypeField;
                }
                set {
                    this.userTypeField = value;
                }
            }
        }

        /// <summary>
        /// A room entry with a name and a string unique id, listed in DrawingExportSettings.Rooms.
        /// </summary>
        public class ViewRoom {

            private string nameField;

            private string uniqueIDField;

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            public string UniqueID {
                get {
                    return this.uniqueIDField;
                }
                set {
                    this.uniqueIDField = value;
                }
            }
        }

        /// <summary>
        /// Values are explicit and not contiguous: 0 to 5, then 20, 21 and 30. An int cast into
        /// this enum is kept even when it falls in a gap, so (DrawingTypeEnum)10 is a legal value
        /// with no name, and Enum.IsDefined is how to test membership.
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
            Sheet = 30,
        }

        /// <summary>
        /// Numbered from InvalidValue 0 to Ready 7, with Failed at 6. A test such as Status &gt;=
        /// ProcessingFull is true for Failed (6) as well as for Ready (7), so comparing for
        /// equality with a named member is the exact test.
        /// </summary>
        public enum BuildingStatusEnum {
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
        /// Element type of ViewSite.Applications. Unknown at 0 is the default value.
        /// </summary>
        public enum ViewSiteApplicationTypeEnum {
            Unknown = 0,
            CalbedexQA = 1,
            CalbedexBV = 2,
            CyvaNix = 3,
            CalbedexBP = 4,
            CalbedexFreeBIM = 5,
        }

        /// <summary>
        /// One site from GetViewSites. Applications is a list of enum values and is null until set,
        /// and ProxyUrl is the only optional member.
        /// </summary>
        public class ViewSite {

            private int idField;

            private string nameField;

            private System.Collections.Generic.List<ViewSiteApplicationTypeEnum> applicationsField;

            private int adminSiteRightsIDField;

            private string proxyUrlField;

            public int ID {
                get {
                    return this.idField;
                }
                set {
                    this.idField = value;
                }
            }

            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// A site may list several applications, and List does not stop the same value
            /// appearing more than once.
            /// </summary>
            public System.Collections.Generic.List<ViewSiteApplicationTypeEnum> Applications {
                get {
                    return this.applicationsField;
                }
                set {
                    this.applicationsField = value;
                }
            }

            public int AdminSiteRightsID {
                get {
                    return this.adminSiteRightsIDField;
                }
                set {
                    this.adminSiteRightsIDField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string ProxyUrl {
                get {
                    return this.proxyUrlField;
                }
                set {
                    this.proxyUrlField = value;
                }
            }
        }
    }
}
