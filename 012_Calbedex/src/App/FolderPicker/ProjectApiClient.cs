using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace App.FolderPicker {
    /// <summary>
    /// Client for the project service. Every public call builds one request with BuildRequest,
    /// sends it through ExecuteRequest, and for calls with a result, turns the
    /// returned XElement into the requested type through SerializationHelper.ReadMember. No call here
    /// keeps state between requests beyond the three fields below, so one instance can be reused
    /// for many calls.
    /// </summary>
    internal class ProjectApiClient : ApiClientBase {
        /// <summary>
        /// access token. 
        /// </summary>
        protected string clientToken;
        
        /// <summary>
        /// Sent with every request by BuildRequest. The enum has no member with value 0, so an
        /// instance built without the constructor would send a value with no name.
        /// </summary>
        protected CADServiceCommandsCADProgramEnum cadProgram;
        
        /// <summary>
        /// Passed to every ApiRequest. Changing it affects all calls at once, because no method
        /// here sets a version of its own.
        /// </summary>
        protected int apiVersion = 1;

        /// <summary>
        /// The third argument to the base constructor is always false for this client. The access
        /// token and program are only stored here and are first used when a request is built.
        /// </summary>
        public ProjectApiClient(string accessToken, CADServiceCommandsCADProgramEnum program, string url, string proxyUrl = null) 
            :base(url, proxyUrl, false) {
            clientToken = accessToken;
            cadProgram = program;
        }
        
        /// <summary>
        /// Every request starts with the same two arguments, the token and the CAD program, added
        /// before any method-specific argument. Callers chain their own arguments onto the returned
        /// request, so these two always come first.
        /// </summary>
        protected ApiRequest BuildRequest(string methodName) {
            ApiRequest request = new ApiRequest(methodName, apiVersion);
            request.AddAttribute(StringDecoder.huy(-1556208618), clientToken);
            request.AddObject(StringDecoder.huy(-1556208627), cadProgram);
            return request;
        }

        /// <summary>
        /// Records one capture element in the given group and reads nothing back. The enum, the
        /// date and the box go through AddObject, like the other nullable, enum and object values in this
        /// file. The plain strings and ints go through AddAttribute.
        /// </summary>
        public void AddCaptureElement(
            string elementName,
            int groupId,
            string elementId,
            CaptureElementTypeEnum elementType,
            System.DateTime captureDate,
            AppAABB boundingBox) {
            // The response is not read. Whatever the call reports beyond its return value is lost
            // here.
            ExecuteRequest(
                BuildRequest(StringDecoder.huy(-1556208577)).AddAttribute(StringDecoder.huy(-1556208606), elementName).AddAttribute(StringDecoder.huy(-1556208560), groupId).AddAttribute(StringDecoder.huy(-1556208574), elementId).AddObject(StringDecoder.huy(-1556208529), elementType).AddObject(StringDecoder.huy(-1556208482), captureDate).AddObject(StringDecoder.huy(-1556208502), boundingBox));
        }

        /// <summary>
        /// Gets the view capture group.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="appID">The application id.</param>
        /// <returns>Returns the view capture group.</returns>
        public ViewCaptureGroup GetCaptureGroup(int projectId, string appID) {
            // The project id is sent under the same key used for the project id in
            // GetCaptureGroups, GetExportSettings, GetDrawingModelData and
            // GetBuildingModelSelection. Keep these in step if the key changes.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556208511)).AddAttribute(StringDecoder.huy(-1556208469), projectId).AddAttribute(StringDecoder.huy(-1556208420), appID));
            // Every result in this class is read with the same second and fifth ReadMember arguments and
            // a fresh SerializationContext.NullValue(). Only the target type differs from call to call.
            return (ViewCaptureGroup)SerializationHelper.ReadMember(typeof(ViewCaptureGroup), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the view capture groups.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>Returns the view capture groups.</returns>
        public List<ViewCaptureGroup> GetCaptureGroups(int projectId) {
            // Same call shape as GetCaptureGroup without the application id, but the result is
            // read as a list.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556208446)).AddAttribute(StringDecoder.huy(-1556208469), projectId));
            return (List<ViewCaptureGroup>)SerializationHelper.ReadMember(typeof(List<ViewCaptureGroup>), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the fragment external IDs.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <param name="projectId">The project id.</param>
        /// <returns>Returns the fragment external IDs.</returns>
        public List<string> GetFragmentExternalIds(int groupId, int projectId) {
            // The group and project ids use keys of their own here, not the project key shared by
            // the capture-group calls.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556208409)).AddAttribute(StringDecoder.huy(-1556207857), groupId).AddAttribute(StringDecoder.huy(-1556207869), projectId));
            return (List<string>)SerializationHelper.ReadMember(typeof(List<string>), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// The id is sent under the key that GetBuildingStatus, GetDrawingExportSettings,
        /// GetLevelMapping and GetBuildingModelSelection use for their building or building-model
        /// id.
        /// </summary>
        public List<ViewBuildingModel> GetBuildingModels(int id) {
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556207820)).AddAttribute(StringDecoder.huy(-1556207780), id));
            return (List<ViewBuildingModel>)SerializationHelper.ReadMember(typeof(List<ViewBuildingModel>), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the building status by building ID.
        /// </summary>
        /// <param name="id">The building ID.</param>
        /// <returns>Returns the building status.</returns>
        public BuildingStatus GetBuildingStatus(int id) {
            // The result can have a Status of InvalidValue, the enum's 0 value, if the status is
            // never set.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556207795)).AddAttribute(StringDecoder.huy(-1556207780), id));
            return (BuildingStatus)SerializationHelper.ReadMember(typeof(BuildingStatus), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the drawing export settings by building model and export setting ID.
        /// </summary>
        /// <param name="id">The building model ID.</param>
        /// <param name="exportSettingsID">The export setting ID.</param>
        /// <returns>Returns the drawing export settings.</returns>
        public DrawingExportSettings GetDrawingExportSettings(int id, int? exportSettingsID) {
            // exportSettingsID is nullable, so it goes through AddObject rather than AddAttribute. A null value
            // is passed on as it stands.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556207755)).AddAttribute(StringDecoder.huy(-1556207780), id).AddObject(StringDecoder.huy(-1556207724), exportSettingsID));
            return (DrawingExportSettings)SerializationHelper.ReadMember(typeof(DrawingExportSettings), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the export settings.
        /// </summary>
        /// <param name="id">The building model ID.</param>
        /// <param name="exportSettingName">The export setting name.</param>
        /// <param name="exportSettings">The export settings string.</param>
        /// <param name="exportSettingsID">The export setting ID.</param>
        /// <returns>Returns the export settings.</returns>
        public ExportSettings GetExportSettings(int id, string exportSettingName, string exportSettings, int exportSettingsID) {
            // Unlike GetDrawingExportSettings, the export setting id here is a plain int, yet it
            // is sent under the same key. It is passed through AddAttribute.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556207682)).AddAttribute(StringDecoder.huy(-1556208469), id).AddAttribute(StringDecoder.huy(-1556207706), exportSettingName).AddAttribute(StringDecoder.huy(-1556208237), exportSettings).AddAttribute(StringDecoder.huy(-1556207724), exportSettingsID));
            return (ExportSettings)SerializationHelper.ReadMember(typeof(ExportSettings), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the level mapping by building model and export setting ID.
        /// </summary>
        /// <param name="id">The building model ID.</param>
        /// <param name="exportSettingsID">The export setting ID.</param>
        /// <returns>Returns the level mapping.</returns>
        public LevelMapping GetLevelMapping(int id, int? exportSettingsID) {
            // Same arguments and keys as GetDrawingExportSettings. Only the method name and the
            // result type differ.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556207666)).AddAttribute(StringDecoder.huy(-1556207780), id).AddObject(StringDecoder.huy(-1556207724), exportSettingsID));
            return (LevelMapping)SerializationHelper.ReadMember(typeof(LevelMapping), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the drawing model data by building model and external ID.
        /// </summary>
        /// <param name="id">The building model ID.</param>
        /// <param name="externalId">The external ID.</param>
        /// <returns>Returns the drawing model data.</returns>
        public DrawingModelData GetDrawingModelData(int id, string externalId) {
            // The id goes under the project key, not the building key, even though the doc comment
            // calls it a building model id.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556207618)).AddAttribute(StringDecoder.huy(-1556208469), id).AddAttribute(StringDecoder.huy(-1556207644), externalId));
            return (DrawingModelData)SerializationHelper.ReadMember(typeof(DrawingModelData), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the buildings by site ID.
        /// </summary>
        /// <param name="id">The site ID.</param>
        /// <returns>Returns the buildings by sites.</returns>
        public List<ViewBuilding> GetBuildings(int id) {
            // The id goes under the project key.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556208116)).AddAttribute(StringDecoder.huy(-1556208469), id));
            return (List<ViewBuilding>)SerializationHelper.ReadMember(typeof(List<ViewBuilding>), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }
        
        /// <summary>
        /// Gets the site restrictions.
        /// </summary>
        /// <param name="siteId">The site ID.</param>
        /// <param name="buildingId">The building ID.</param>
        /// <returns>Returns the site restrictions.</returns>
        public SiteRestrictions GetSiteRestrictions(int siteId, int? buildingId) {
            // buildingId may be null and goes through AddObject. The siteId goes under the key that
            // other calls use for a building id.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556208073)).AddAttribute(StringDecoder.huy(-1556207780), siteId).AddObject(StringDecoder.huy(-1556208035), buildingId));
            return (SiteRestrictions)SerializationHelper.ReadMember(typeof(SiteRestrictions), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Gets the sites.
        /// </summary>
        /// <returns>Returns the sites.</returns>
        public List<ViewSite> GetSites() {
            // Carries only the token and program added by BuildRequest.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556208057)));
            return (List<ViewSite>)SerializationHelper.ReadMember(typeof(List<ViewSite>), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }
        
        /// <summary>
        /// Sets the project name.
        /// </summary>
        /// <param name="projectName">The project name.</param>
        public void SetProjectName(string projectName) {
            // Sends the name and reads nothing back.
            ExecuteRequest(BuildRequest(StringDecoder.huy(-1556208014))
                .AddAttribute(StringDecoder.huy(-1556208027), projectName));
        }

        /// <summary>
        /// Sets the project description.
        /// </summary>
        /// <param name="projectDescription">The project description.</param>
        public void SetProjectDescription(string projectDescription) {
            // Sends the description and reads nothing back.
            ExecuteRequest(BuildRequest(StringDecoder.huy(-1556207973))
                .AddAttribute(StringDecoder.huy(-1556207994), projectDescription));
        }

        /// <summary>
        /// Uploads the building model.
        /// </summary>
        /// <param name="levels">The levels.</param>
        /// <param name="fragments">The fragments.</param>
        /// <param name="sites">The sites.</param>
        /// <param name="selectedSite">The selected site ID.</param>
        /// <param name="selectedBuilding">The selected building ID.</param>
        /// <param name="crops">If set to <c>true</c> create crop boxes for models, otherwise do not.</param>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="projectDescription">The project description.</param>
        /// <param name="siteName">Name of the site.</param>
        /// <param name="buildingName">Name of the building.</param>
        /// <returns>
        /// Returns the upload result.
        /// </returns>
        public UploadResult UploadModel(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> sites, int selectedSite, int? selectedBuilding, bool crops, string projectName, string projectDescription, string siteName, string buildingName) {
            // The largest request. levels, fragments, sites and the nullable selectedBuilding go
            // through AddObject, and the scalars go through AddAttribute. Each FragmentInfo carries its file
            // bytes in FileData, so the request grows with the total size of all fragments.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556207939)).AddObject(StringDecoder.huy(-1556207954), levels).AddObject(StringDecoder.huy(-1556207965), fragments).AddObject(StringDecoder.huy(-1556207917), sites).AddAttribute(StringDecoder.huy(-1556207878), selectedSite).AddObject(StringDecoder.huy(-1556207893), selectedBuilding).AddAttribute(StringDecoder.huy(-1556209387), crops).AddAttribute(StringDecoder.huy(-1556209408), projectName).AddAttribute(StringDecoder.huy(-1556209360), projectDescription).AddAttribute(StringDecoder.huy(-1556209317), siteName).AddAttribute(StringDecoder.huy(-1556209336), buildingName));
            return (UploadResult)SerializationHelper.ReadMember(typeof(UploadResult), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }
        
        /// <summary>
        /// Gets the selected building model ID and external ID.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="buildingID">The building ID.</param>
        /// <param name="exportSettingsID">The export setting ID.</param>
        /// <param name="applicationID">The application ID.</param>
        /// <param name="exportSettings">The export settings string.</param>
        /// <returns>Returns the building model selection.</returns>
        public BuildingModelSelection GetBuildingModelSelection(int projectID, int buildingID, int? exportSettingsID, string applicationID, string exportSettings) {
            // exportSettings is sent under the same key as in GetExportSettings, and
            // exportSettingsID under the shared export-setting key.
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556209285)).AddAttribute(StringDecoder.huy(-1556208469), projectID).AddAttribute(StringDecoder.huy(-1556207780), buildingID).AddObject(StringDecoder.huy(-1556207724), exportSettingsID).AddAttribute(StringDecoder.huy(-1556209260), applicationID).AddAttribute(StringDecoder.huy(-1556208237), exportSettings));
            return (BuildingModelSelection)SerializationHelper.ReadMember(typeof(BuildingModelSelection), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }
        
        /// <summary>
        /// The response is not used. This call is made only for its effect, and it returns nothing
        /// either way.
        /// </summary>
        public void CheckConnection() {
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556209278)));
        }

        /// <summary>
        /// The result is cast to the value type bool. If ReadMember returns null, the unboxing cast throws
        /// instead of yielding false.
        /// </summary>
        public bool HasFeature(string key) {
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556209231)).AddAttribute(StringDecoder.huy(-1556209189), key));
            return (bool)SerializationHelper.ReadMember(typeof(bool), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// The version string is sent as given. How it is compared is decided by the reply, read
        /// into ResponseVersionInfo.
        /// </summary>
        public ResponseVersionInfo GetVersionInfo(string version) {
            XElement response = ExecuteRequest(BuildRequest(StringDecoder.huy(-1556209209)).AddAttribute(StringDecoder.huy(-1556209170), version));
            return (ResponseVersionInfo)SerializationHelper.ReadMember(typeof(ResponseVersionInfo), StringDecoder.huy(-1556205912), SerializationContext.NullValue(), response, StringDecoder.huy(-1556208429), null);
        }

        /// <summary>
        /// Class AppAABB.
        /// </summary>
        public class AppAABB {
            private double xminField;
            private double xmaxField;
            private double yminField;
            private double ymaxField;
            private double zminField;
            private double zmaxField;

            /// <summary>
            /// Gets or sets the X min.
            /// </summary>
            /// <value>The X min.</value>
            public double XMin {
                get {
                    return this.xminField;
                }
                set {
                    this.xminField = value;
                }
            }

            /// <summary>
            /// Gets or sets the X max.
            /// </summary>
            /// <value>The X max.</value>
            public double XMax {
                get {
                    return this.xmaxField;
                }
                set {
                    this.xmaxField = value;
                }
            }

            /// <summary>
            /// Gets or sets the Y min.
            /// </summary>
            /// <value>The Y min.</value>
            public double YMin {
                get {
                    return this.yminField;
                }
                set {
                    this.yminField = value;
                }
            }

            /// <summary>
            /// Gets or sets the Y max.
            /// </summary>
            /// <value>The Y max.</value>
            public double YMax {
                get {
                    return this.ymaxField;
                }
                set {
                    this.ymaxField = value;
                }
            }

            /// <summary>
            /// Gets or sets the Z min.
            /// </summary>
            /// <value>The Z min.</value>
            public double ZMin {
                get {
                    return this.zminField;
                }
                set {
                    this.zminField = value;
                }
            }

            /// <summary>
            /// Gets or sets the Z max.
            /// </summary>
            /// <value>The Z max.</value>
            public double ZMax {
                get {
                    return this.zmaxField;
                }
                set {
                    this.zmaxField = value;
                }
            }
        }

        /// <summary>
        /// Class BuildingModelSelection.
        /// </summary>
        public class BuildingModelSelection {
            private string buildingModelExternalIdField;
            private bool showMsgBoxField;
            private string displayMessageField;
            private string titleField;

            /// <summary>
            /// Gets or sets the external id of the building model.
            /// </summary>
            /// <value>The external id.</value>
            public string BuildingModelExternalId {
                get {
                    return this.buildingModelExternalIdField;
                }
                set {
                    this.buildingModelExternalIdField = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether if the message box should be shown or not.
            /// </summary>
            /// <value>A value indicating whether if the message box should be shown or not.</value>
            public bool ShowMsgBox {
                get {
                    return this.showMsgBoxField;
                }
                set {
                    this.showMsgBoxField = value;
                }
            }

            /// <summary>
            /// Gets or sets the display message.
            /// </summary>
            /// <value>The display message.</value>
            public string DisplayMessage {
                get {
                    return this.displayMessageField;
                }
                set {
                    this.displayMessageField = value;
                }
            }

            /// <summary>
            /// Gets or sets the title.
            /// </summary>
            /// <value>The title.</value>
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
        /// Class BuildingStatus.
        /// </summary>
        public class BuildingStatus {
            private string nameField;
            private BuildingStatusEnum statusField;
            private string statusDetailField;
            private int siteRightsIDField;
            
            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// Gets or sets the status.
            /// </summary>
            /// <value>The status.</value>
            public BuildingStatusEnum Status {
                get {
                    return this.statusField;
                }
                set {
                    this.statusField = value;
                }
            }

            /// <summary>
            /// Gets or sets the status detail.
            /// </summary>
            /// <value>The status detail.</value>
            public string StatusDetail {
                get {
                    return this.statusDetailField;
                }
                set {
                    this.statusDetailField = value;
                }
            }

            /// <summary>
            /// Gets or sets the site rights unique identifier.
            /// </summary>
            /// <value>The site rights unique identifier.</value>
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
        /// Class DrawingExportSettings.
        /// </summary>
        public class DrawingExportSettings {
            private ViewBuildingModel buildingModelField;
            private List<ViewFragment> sheetsField;
            private List<ViewFragment> viewsField;
            private List<ViewRoom> roomsField;

            /// <summary>
            /// Gets or sets the building model.
            /// </summary>
            /// <value>The building model.</value>
            public ViewBuildingModel BuildingModel {
                get {
                    return this.buildingModelField;
                }
                set {
                    this.buildingModelField = value;
                }
            }

            /// <summary>
            /// Gets or sets the sheets that belongs to the building model.
            /// </summary>
            /// <value>The sheets.</value>
            public List<ViewFragment> Sheets {
                get {
                    return this.sheetsField;
                }
                set {
                    this.sheetsField = value;
                }
            }

            /// <summary>
            /// Gets or sets the views that belongs to the building model.
            /// </summary>
            /// <value>The views.</value>
            public List<ViewFragment> Views {
                get {
                    return this.viewsField;
                }
                set {
                    this.viewsField = value;
                }
            }

            /// <summary>
            /// Gets or sets the rooms that belongs to the building model.
            /// </summary>
            /// <value>The rooms.</value>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public List<ViewRoom> Rooms {
                get {
                    return this.roomsField;
                }
                set {
                    this.roomsField = value;
                }
            }
        }

        /// <summary>
        /// Class DrawingInfo.
        /// </summary>
        public class DrawingInfo {
            private string externalIDField;
            private string levelExternalIDField;
            private string nameField;
            private string drawingNumberField;
            private bool mappedField;
            private Nullable<double> originalElevationField;
            private DrawingInfoVec3 originField;
            private DrawingInfoVec3 uVecField;
            private DrawingInfoVec3 vVecField;
            private string disciplineField;
            private string subDisciplineField;
            private DrawingTypeEnum typeField;
            private Nullable<double> scaleField;

            /// <summary>
            /// Gets or sets the drawing external unique identifier.
            /// </summary>
            /// <value>The drawing external unique identifier.</value>
            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets the level external unique identifier.
            /// </summary>
            /// <value>The level external unique identifier.</value>
            public string LevelExternalID {
                get {
                    return this.levelExternalIDField;
                }
                set {
                    this.levelExternalIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// Gets or sets the drawing number.
            /// </summary>
            /// <value>The drawing number.</value>
            public string DrawingNumber {
                get {
                    return this.drawingNumberField;
                }
                set {
                    this.drawingNumberField = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether if the drawing is mapped or not.
            /// </summary>
            /// <value>A value indicating whether if the drawing is mapped or not.</value>
            public bool Mapped {
                get {
                    return this.mappedField;
                }
                set {
                    this.mappedField = value;
                }
            }

            /// <summary>
            /// Gets or sets the original elevation.
            /// </summary>
            /// <value>The original elevation.</value>
            public Nullable<double> OriginalElevation {
                get {
                    return this.originalElevationField;
                }
                set {
                    this.originalElevationField = value;
                }
            }

            /// <summary>
            /// Gets or sets the origin.
            /// </summary>
            /// <value>The origin.</value>
            public DrawingInfoVec3 Origin {
                get {
                    return this.originField;
                }
                set {
                    this.originField = value;
                }
            }

            /// <summary>
            /// Gets or sets the u vector.
            /// </summary>
            /// <value>The u vector.</value>
            public DrawingInfoVec3 UVec {
                get {
                    return this.uVecField;
                }
                set {
                    this.uVecField = value;
                }
            }

            /// <summary>
            /// Gets or sets the v vector.
            /// </summary>
            /// <value>The v vector.</value>
            public DrawingInfoVec3 VVec {
                get {
                    return this.vVecField;
                }
                set {
                    this.vVecField = value;
                }
            }

            /// <summary>
            /// Gets or sets the discipline.
            /// </summary>
            /// <value>The discipline.</value>
            public string Discipline {
                get {
                    return this.disciplineField;
                }
                set {
                    this.disciplineField = value;
                }
            }

            /// <summary>
            /// Gets or sets the sub discipline.
            /// </summary>
            /// <value>The sub discipline.</value>
            public string SubDiscipline {
                get {
                    return this.subDisciplineField;
                }
                set {
                    this.subDisciplineField = value;
                }
            }

            /// <summary>
            /// Gets or sets the type.
            /// </summary>
            /// <value>The type.</value>
            public DrawingTypeEnum Type {
                get {
                    return this.typeField;
                }
                set {
                    this.typeField = value;
                }
            }

            /// <summary>
            /// Gets or sets the scale.
            /// </summary>
            /// <value>The scale.</value>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public Nullable<double> Scale {
                get {
                    return this.scaleField;
                }
                set {
                    this.scaleField = value;
                }
            }
        }
        
        /// <summary>
        /// Class DrawingInfoVec3.
        /// </summary>
        public class DrawingInfoVec3 {
            private double xField;
            private double yField;
            private double zField;

            /// <summary>
            /// Gets or sets the x.
            /// </summary>
            /// <value>The x.</value>
            public double X {
                get {
                    return this.xField;
                }
                set {
                    this.xField = value;
                }
            }

            /// <summary>
            /// Gets or sets the y.
            /// </summary>
            /// <value>The y.</value>
            public double Y {
                get {
                    return this.yField;
                }
                set {
                    this.yField = value;
                }
            }

            /// <summary>
            /// Gets or sets the z.
            /// </summary>
            /// <value>The z.</value>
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
        /// Class DrawingModelData.
        /// </summary>
        public class DrawingModelData {
            private ViewBuildingModel buildingModelField;
            private string fragmentExternalIDField;

            /// <summary>
            /// Gets or sets the building model.
            /// </summary>
            /// <value>The building model.</value>
            public ViewBuildingModel BuildingModel {
                get {
                    return this.buildingModelField;
                }
                set {
                    this.buildingModelField = value;
                }
            }

            /// <summary>
            /// Gets or sets the fragment external unique identifier.
            /// </summary>
            /// <value>The fragment external unique identifier.</value>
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
        /// Class ExportSettings.
        /// </summary>
        public class ExportSettings {
            private int selectedSiteIDField;
            private int selectedBuildingIDField;
            private string selectedBuildingNameField;
            private int selectedModelIDField;
            private string selectedModelNameField;
            private string modelConflictMessageField;

            /// <summary>
            /// Gets or sets the selected site id.
            /// </summary>
            /// <value>The selected site id.</value>
            public int SelectedSiteID {
                get {
                    return this.selectedSiteIDField;
                }
                set {
                    this.selectedSiteIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets the selected building id.
            /// </summary>
            /// <value>The selected building id.</value>
            public int SelectedBuildingID {
                get {
                    return this.selectedBuildingIDField;
                }
                set {
                    this.selectedBuildingIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets the selected building name.
            /// </summary>
            /// <value>The selected building name.</value>
            public string SelectedBuildingName {
                get {
                    return this.selectedBuildingNameField;
                }
                set {
                    this.selectedBuildingNameField = value;
                }
            }

            /// <summary>
            /// Gets or sets the selected model id.
            /// </summary>
            /// <value>The selected model id.</value>
            public int SelectedModelID {
                get {
                    return this.selectedModelIDField;
                }
                set {
                    this.selectedModelIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets the name of the selected model.
            /// </summary>
            /// <value>The name of the selected model.</value>
            public string SelectedModelName {
                get {
                    return this.selectedModelNameField;
                }
                set {
                    this.selectedModelNameField = value;
                }
            }

            /// <summary>
            /// Gets or sets the model conflict message.
            /// </summary>
            /// <value>The model conflict message.</value>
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
        /// Class FragmentInfo.
        /// </summary>
        public class FragmentInfo {
            private string fileIDField;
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
            /// Gets or sets the gross polygon count.
            /// The accumilated numbers of polygons in the main upload and all attached uploads
            /// </summary>
            /// <value>The gross polygon count.</value>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public int GrossPolygonCount {
                get {
                    return this.grossPolygonCountField;
                }
                set {
                    this.grossPolygonCountField = value;
                }
            }

            /// <summary>
            /// Gets or sets the payload unique identifier.
            /// </summary>
            /// <value>The payload unique identifier.</value>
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
            /// Gets or sets the drawing.
            /// </summary>
            /// <value>The drawing.</value>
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
        /// Class LevelInfo.
        /// </summary>
        public class LevelInfo {
            private string externalIDField;
            private string nameField;
            private double elevationField;
            private bool has3DField;
            private string defaultDrawingExternalIDField;
            private LevelUserTypeEnum userTypeField;

            /// <summary>
            /// Gets or sets the level external unique identifier.
            /// </summary>
            /// <value>The level external unique identifier.</value>
            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// Gets or sets the elevation.
            /// </summary>
            /// <value>The elevation.</value>
            public double Elevation {
                get {
                    return this.elevationField;
                }
                set {
                    this.elevationField = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating if the level has 3D or not.
            /// </summary>
            /// <value>A value indicating if the level has 3D or not.</value>
            public bool Has3D {
                get {
                    return this.has3DField;
                }
                set {
                    this.has3DField = value;
                }
            }

            /// <summary>
            /// Gets or sets the default drawing external unique identifier.
            /// </summary>
            /// <value>The default drawing external unique identifier.</value>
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
            /// Gets or sets the type of the user.
            /// </summary>
            /// <value>The type of the user.</value>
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
        /// Class LevelMapping.
        /// </summary>
        public class LevelMapping {
            private List<ViewLevel> levelsField;
            private List<ResponseLevelsElevationMapping> elevationMappingsField;

            /// <summary>
            /// Gets or sets the levels.
            /// </summary>
            /// <value>The levels.</value>
            public List<ViewLevel> Levels {
                get {
                    return this.levelsField;
                }
                set {
                    this.levelsField = value;
                }
            }

            /// <summary>
            /// Gets or sets the elevation mappings.
            /// </summary>
            /// <value>The elevation mappings.</value>
            public List<ResponseLevelsElevationMapping> ElevationMappings {
                get {
                    return this.elevationMappingsField;
                }
                set {
                    this.elevationMappingsField = value;
                }
            }
        }

        /// <summary>
        /// Class ResponseLevelsElevationMapping.
        /// </summary>
        public class ResponseLevelsElevationMapping {
            private double elevationField;
            private string externalIDField;

            /// <summary>
            /// Gets or sets the elevation.
            /// </summary>
            /// <value>The elevation.</value>
            public double Elevation {
                get {
                    return this.elevationField;
                }
                set {
                    this.elevationField = value;
                }
            }

            /// <summary>
            /// Gets or sets the external unique identifier.
            /// </summary>
            /// <value>The external unique identifier.</value>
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
        /// Class ResponseVersionInfo.
        /// </summary>
        public class ResponseVersionInfo {
            private bool versionValidField;
            private bool newVersionAvailableField;
            private string extraInformationField;

            /// <summary>
            /// Gets or sets a value indicating whether if the version is valid or not.
            /// </summary>
            /// <value>A value indicating whether if the version is valid or not.</value>
            public bool VersionValid {
                get {
                    return this.versionValidField;
                }
                set {
                    this.versionValidField = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether if a new version is available or not.
            /// </summary>
            /// <value>A value indicating whether if a new version is available or not.</value>
            public bool NewVersionAvailable {
                get {
                    return this.newVersionAvailableField;
                }
                set {
                    this.newVersionAvailableField = value;
                }
            }
        
            /// <summary>
            /// Gets or sets the extra information.
            /// </summary>
            /// <value>The extra information.</value>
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
        /// Class SiteRestrictions.
        /// </summary>
        public class SiteRestrictions {
            private int maxBuildingPolygonsField;
            private int usedBuildingPolygonsField;
            private int maxDrawingsField;
            private int usedDrawingsField;
            private bool hasElementsField;
            private bool surroundingsField;
            private bool levelsAllowedField;

            /// <summary>
            /// Gets or sets the maximum building polygons.
            /// </summary>
            /// <value>The maximum building polygons.</value>
            public int MaxBuildingPolygons {
                get {
                    return this.maxBuildingPolygonsField;
                }
                set {
                    this.maxBuildingPolygonsField = value;
                }
            }

            /// <summary>
            /// Gets or sets the used building polygons.
            /// </summary>
            /// <value>The used building polygons.</value>
            public int UsedBuildingPolygons {
                get {
                    return this.usedBuildingPolygonsField;
                }
                set {
                    this.usedBuildingPolygonsField = value;
                }
            }

            /// <summary>
            /// Gets or sets the maximum drawings.
            /// </summary>
            /// <value>The maximum drawings.</value>
            public int MaxDrawings {
                get {
                    return this.maxDrawingsField;
                }
                set {
                    this.maxDrawingsField = value;
                }
            }

            /// <summary>
            /// Gets or sets the used drawings.
            /// </summary>
            /// <value>The used drawings.</value>
            public int UsedDrawings {
                get {
                    return this.usedDrawingsField;
                }
                set {
                    this.usedDrawingsField = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance has elements.
            /// </summary>
            /// <value><c>true</c> if this instance has elements; otherwise, <c>false</c>.</value>
            public bool HasElements {
                get {
                    return this.hasElementsField;
                }
                set {
                    this.hasElementsField = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance has surroundings.
            /// </summary>
            /// <value><c>true</c> if this instance has surroundings; otherwise, <c>false</c>.</value>
            public bool Surroundings {
                get {
                    return this.surroundingsField;
                }
                set {
                    this.surroundingsField = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance has levels allowed.
            /// </summary>
            /// <value><c>true</c> if this instance has levels allowed; otherwise, <c>false</c>.</value>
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
        /// Class UploadResult.
        /// </summary>
        public class UploadResult {
            private int buildingModelBaseIDField;
            private int buildingModelIDField;
            private List<UploadResultDrawingInfo> drawingsField;

            /// <summary>
            /// Gets or sets the building model base id.
            /// </summary>
            /// <value>The building model base id.</value>
            public int BuildingModelBaseID {
                get {
                    return this.buildingModelBaseIDField;
                }
                set {
                    this.buildingModelBaseIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets the building model id.
            /// </summary>
            /// <value>The building model id.</value>
            public int BuildingModelID {
                get {
                    return this.buildingModelIDField;
                }
                set {
                    this.buildingModelIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets the drawings.
            /// </summary>
            /// <value>The drawings.</value>
            public List<UploadResultDrawingInfo> Drawings {
                get {
                    return this.drawingsField;
                }
                set {
                    this.drawingsField = value;
                }
            }
        }
        
        /// <summary>
        /// Class UploadResultDrawingInfo.
        /// </summary>
        public class UploadResultDrawingInfo {
            private string externalIDField;
            private int iDField;

            /// <summary>
            /// Gets or sets External ID.
            /// </summary>
            /// <value>The External ID.</value>
            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets ID.
            /// </summary>
            /// <value>The ID.</value>
            public int ID {
                get {
                    return this.iDField;
                }
                set {
                    this.iDField = value;
                }
            }
        }

        /// <summary>
        /// Class ViewBuilding.
        /// </summary>
        public class ViewBuilding {
            private int buildingIDField;
            private int baseIDField;
            private string nameField;
            private string cachePathField;
            private string tagField;

            /// <summary>
            /// Gets or sets building ID.
            /// </summary>
            /// <value>The building ID.</value>
            public int BuildingID {
                get {
                    return this.buildingIDField;
                }
                set {
                    this.buildingIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets base ID.
            /// </summary>
            /// <value>The base ID.</value>
            public int BaseID {
                get {
                    return this.baseIDField;
                }
                set {
                    this.baseIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets Name.
            /// </summary>
            /// <value>The Name.</value>
            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// Gets or sets Cache path.
            /// </summary>
            /// <value>The Cache path.</value>
            public string CachePath {
                get {
                    return this.cachePathField;
                }
                set {
                    this.cachePathField = value;
                }
            }

            /// <summary>
            /// Gets or sets Tag.
            /// </summary>
            /// <value>The Tag.</value>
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
        /// Class ViewBuildingModel.
        /// </summary>
        public class ViewBuildingModel {
            private int iDField;
            private int buildingIDField;
            private string nameField;
            private string externalIDField;
            private bool surroundingsField;
            private string fileNameField;
            private Nullable<System.DateTime> uploadedDateField;
            private ViewFragment mainUploadField;
            private FileTypeEnum fileTypeField;

            /// <summary>
            /// Gets or sets ID.
            /// </summary>
            /// <value>The ID.</value>
            public int ID {
                get {
                    return this.iDField;
                }
                set {
                    this.iDField = value;
                }
            }

            /// <summary>
            /// Gets or sets building ID.
            /// </summary>
            /// <value>The building ID.</value>
            public int BuildingID {
                get {
                    return this.buildingIDField;
                }
                set {
                    this.buildingIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets Name.
            /// </summary>
            /// <value>The Name.</value>
            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// Gets or sets External ID.
            /// </summary>
            /// <value>The External ID.</value>
            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets Surroundings.
            /// </summary>
            /// <value>The Surroundings.</value>
            public bool Surroundings {
                get {
                    return this.surroundingsField;
                }
                set {
                    this.surroundingsField = value;
                }
            }

            /// <summary>
            /// Gets or sets File name.
            /// </summary>
            /// <value>The File name.</value>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public string FileName {
                get {
                    return this.fileNameField;
                }
                set {
                    this.fileNameField = value;
                }
            }

            /// <summary>
            /// Gets or sets Uploaded date.
            /// </summary>
            /// <value>The Uploaded date.</value>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
            public Nullable<System.DateTime> UploadedDate {
                get {
                    return this.uploadedDateField;
                }
                set {
                    this.uploadedDateField = value;
                }
            }

            /// <summary>
            /// Gets or sets Main upload.
            /// </summary>
            /// <value>The Main upload.</value>
            public ViewFragment MainUpload {
                get {
                    return this.mainUploadField;
                }
                set {
                    this.mainUploadField = value;
                }
            }

            /// <summary>
            /// Gets or sets File type.
            /// </summary>
            /// <value>The File type.</value>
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
        /// Class ViewCaptureGroup.
        /// </summary>
        public class ViewCaptureGroup {
            private int iDField;
            private string nameField;

            /// <summary>
            /// Gets or sets ID.
            /// </summary>
            /// <value>The ID.</value>
            public int ID {
                get {
                    return this.iDField;
                }
                set {
                    this.iDField = value;
                }
            }

            /// <summary>
            /// Gets or sets Name.
            /// </summary>
            /// <value>The Name.</value>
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
        /// Fragment as read back from the service. UploadedDate is a plain DateTime, so an unset
        /// value reads as DateTime.MinValue rather than null.
        /// </summary>
        public class ViewFragment {
            private string fileNameField;
            private string externalIDField;
            private string geometrySelectionField;
            private string boundingVolumeField;
            private System.DateTime uploadedDateField;
            private bool isMainFileField;
            private string packagePathField;
            private string sheetNameField;
            private string drawingExternalIDField;

            /// <summary>
            /// Gets or sets File name.
            /// </summary>
            /// <value>The File name.</value>
            public string FileName {
                get {
                    return this.fileNameField;
                }
                set {
                    this.fileNameField = value;
                }
            }

            /// <summary>
            /// Gets or sets External ID.
            /// </summary>
            /// <value>The External ID.</value>
            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets Geometry selection.
            /// </summary>
            /// <value>The Geometry selection.</value>
            public string GeometrySelection {
                get {
                    return this.geometrySelectionField;
                }
                set {
                    this.geometrySelectionField = value;
                }
            }

            /// <summary>
            /// Gets or sets Bounding volume.
            /// </summary>
            /// <value>The Bounding volume.</value>
            public string BoundingVolume {
                get {
                    return this.boundingVolumeField;
                }
                set {
                    this.boundingVolumeField = value;
                }
            }

            /// <summary>
            /// Gets or sets Uploaded date.
            /// </summary>
            /// <value>The Uploaded date.</value>
            public System.DateTime UploadedDate {
                get {
                    return this.uploadedDateField;
                }
                set {
                    this.uploadedDateField = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether if this is the main file or not.
            /// </summary>
            /// <value>A value indicating whether if this is the main file or not.</value>
            public bool IsMainFile {
                get {
                    return this.isMainFileField;
                }
                set {
                    this.isMainFileField = value;
                }
            }

            /// <summary>
            /// Gets or sets Package path.
            /// </summary>
            /// <value>The Package path.</value>
            public string PackagePath {
                get {
                    return this.packagePathField;
                }
                set {
                    this.packagePathField = value;
                }
            }

            /// <summary>
            /// Gets or sets Sheet name.
            /// </summary>
            /// <value>The Sheet name.</value>
            public string SheetName {
                get {
                    return this.sheetNameField;
                }
                set {
                    this.sheetNameField = value;
                }
            }

            /// <summary>
            /// Gets or sets Drawing external ID.
            /// </summary>
            /// <value>The Drawing external ID.</value>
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
        /// Class ViewLevel.
        /// </summary>
        public class ViewLevel {
            private string nameField;
            private string externalIDField;
            private Nullable<double> elevationField;
            private string defaultDrawingNameField;
            private string defaultDrawingExternalIDField;
            private LevelUserTypeEnum userTypeField;

            /// <summary>
            /// Gets or sets Name.
            /// </summary>
            /// <value>The Name.</value>
            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// Gets or sets External ID.
            /// </summary>
            /// <value>The External ID.</value>
            public string ExternalID {
                get {
                    return this.externalIDField;
                }
                set {
                    this.externalIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets Elevation.
            /// </summary>
            /// <value>The Elevation.</value>
            public Nullable<double> Elevation {
                get {
                    return this.elevationField;
                }
                set {
                    this.elevationField = value;
                }
            }
        
            /// <summary>
            /// Gets or sets Default drawing name.
            /// </summary>
            /// <value>The Default drawing name.</value>
            public string DefaultDrawingName {
                get {
                    return this.defaultDrawingNameField;
                }
                set {
                    this.defaultDrawingNameField = value;
                }
            }

            /// <summary>
            /// Gets or sets Default drawing external ID.
            /// </summary>
            /// <value>The Default drawing external ID.</value>
            public string DefaultDrawingExternalID {
                get {
                    return this.defaultDrawingExternalIDField;
                }
                set {
                    this.defaultDrawingExternalIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets User type.
            /// </summary>
            /// <value>The User type.</value>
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
        /// Class ViewRoom.
        /// </summary>
        public class ViewRoom {
            private string nameField;
            private string uniqueIDField;

            /// <summary>
            /// Gets or sets Name.
            /// </summary>
            /// <value>The Name.</value>
            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// Gets or sets Unique ID.
            /// </summary>
            /// <value>The Unique ID.</value>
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
        /// Class ViewSite.
        /// </summary>
        public class ViewSite {
            private int iDField;
            private string nameField;
            private List<ViewSiteApplicationTypeEnum> applicationsField;
            private int adminSiteRightsIDField;
            private string proxyUrlField;

            /// <summary>
            /// Gets or sets ID.
            /// </summary>
            /// <value>The ID.</value>
            public int ID {
                get {
                    return this.iDField;
                }
                set {
                    this.iDField = value;
                }
            }

            /// <summary>
            /// Gets or sets Name.
            /// </summary>
            /// <value>The Name.</value>
            public string Name {
                get {
                    return this.nameField;
                }
                set {
                    this.nameField = value;
                }
            }

            /// <summary>
            /// Gets or sets Applications.
            /// </summary>
            /// <value>The Applications.</value>
            public List<ViewSiteApplicationTypeEnum> Applications {
                get {
                    return this.applicationsField;
                }
                set {
                    this.applicationsField = value;
                }
            }

            /// <summary>
            /// Gets or sets Admin site rights ID.
            /// </summary>
            /// <value>The Admin site rights ID.</value>
            public int AdminSiteRightsID {
                get {
                    return this.adminSiteRightsIDField;
                }
                set {
                    this.adminSiteRightsIDField = value;
                }
            }

            /// <summary>
            /// Gets or sets proxy URL.
            /// </summary>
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

        /// <summary>
        /// Numbers are explicit, so renaming a member keeps its value. Changing a number would
        /// change the int sent or read for it. 0 is InvalidValue, which is also what an unset
        /// status holds.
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
        /// Starts at 1, so default(CADServiceCommandsCADProgramEnum) is 0 and matches no member.
        /// </summary>
        public enum CADServiceCommandsCADProgramEnum : int {
            Revit = 1,
            ArchiCAD = 2,
            Navisworks = 3,
            Tekla = 4,
        }
        
        /// <summary>
        /// 0 is Invalid, the value an unset element type holds.
        /// </summary>
        public enum CaptureElementTypeEnum : int {
            Invalid = 0,
            Pointcloud = 1,
            Image360 = 2,
            Image2D = 3,
        }
        
        /// <summary>
        /// The numbers jump from 5 to 20, and from 21 to 30. Keep the explicit values when adding
        /// members, since an int with no member still converts to this enum without error.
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
        /// Starts at 1, so 0 matches no member.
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
        /// 0 is Invalid, the default for LevelInfo.UserType and ViewLevel.UserType when unset.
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
        /// 0 is Unknown, the value an unset entry holds.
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
