/*
 * Wraps a remote service as typed calls. Each public method builds a request through
 * GetWebRequest, chains named headers onto it, and passes it to the inherited SendRequest. When a
 * method returns data, ResponseReader.Read turns the XElement reply into one of the nested
 * classes. GetWebRequest stamps every request with RequestVersion and two headers taken from
 * constructor state, so those values are shared by every call an instance makes. Strings, ints and
 * the single bool go through AddHeader; enums, nullable ints, dates, lists and objects go through
 * AddSerializedHeader. Command and header names come from StringTable by number, and several
 * numbers are reused across methods for the same kind of argument.
 */
namespace ZalroRix.Services
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Linq;

    /// <summary>
    /// Each instance is bound to one external ID and one program value, and both are sent with
    /// every request. Talking for a different ID therefore needs a new instance. The fields are
    /// protected, so a derived client can read or replace them, and the new values then apply to
    /// all later calls. SendRequest, which every method uses, comes from WebServiceClient.
    /// </summary>
    internal class NewFASPService : WebServiceClient
    {

        /// <summary>
        /// Set from the constructor's ExternalID argument. GetWebRequest sends it as the ExternalID
        /// header; nothing in this class combines it with serverUrl.
        /// </summary>
        protected string RelativeUrl;

        /// <summary>
        /// Fixed at construction and sent as a serialized header on every request, so one instance
        /// always reports the same program value.
        /// </summary>
        protected CADServiceCommandsCADProgramEnum CADProgram;

        /// <summary>
        /// Passed into every WebRequest this instance builds. Because the field is protected and
        /// not readonly, changing it changes the version on every request made afterwards.
        /// </summary>
        protected int RequestVersion = 1;

        /// <summary>
        /// serverUrl and apiKey go straight to the base class, and apiKey defaults to null when
        /// omitted. The third base argument is always false for this client.
        /// </summary>
        public NewFASPService(string ExternalID, CADServiceCommandsCADProgramEnum CADProgram, string serverUrl, string apiKey = null) : 
                base(serverUrl, apiKey, false)
        {
            // The external ID is stored under RelativeUrl. GetWebRequest reads it back for each
            // call, so changing this field later changes the header on later requests.
            this.RelativeUrl = ExternalID;
            this.CADProgram = CADProgram;
        }

        /// <summary>
        /// Every public method starts here. It creates a WebRequest for the command name with
        /// RequestVersion, then adds the two per-instance headers before the caller chains its own
        /// headers. It returns the request object so that further AddHeader or AddSerializedHeader
        /// calls can be chained onto it.
        /// </summary>
        protected WebRequest GetWebRequest(string QueryString)
        {
            // QueryString is the command name each caller fetches from StringTable; this method
            // passes it on unchanged.
            WebRequest Result = new WebRequest(QueryString, RequestVersion);
            // Uses a literal header name, while the public methods look their header names up in
            // StringTable.
            Result.AddHeader("ExternalID", RelativeUrl);
            // The program enum goes through AddSerializedHeader, like every other enum-valued
            // header in this class.
            Result.AddSerializedHeader("CADProgram", CADProgram);
            return Result;
        }

        /// <summary>
        /// Registers one captured element. The reply from SendRequest is not read, so no server
        /// data reaches the caller. The id and name strings and the group int go as plain headers;
        /// the enum type, the date and the box are serialized. ViewCaptureGroup, which
        /// CreateCaptureGroup and GetCaptureGroups return, carries an int ID of the same type as
        /// captureGroupId.
        /// </summary>
        public void RegisterCaptureElement(string externalId, int captureGroupId, string name, CaptureElementTypeEnum type, DateTime capturedDate, AppAABB boundingBox)
        {
            // Each Add call returns the request, so the whole chain is one expression handed to
            // SendRequest. The order of the Add calls is the order in which the headers are
            // attached.
            SendRequest(GetWebRequest(StringTable.Get(-1148589069))
                .AddHeader(StringTable.Get(-1148589074), externalId)
                .AddHeader(StringTable.Get(-1148589156), captureGroupId)
                .AddHeader(StringTable.Get(-1148589170), name)
                .AddSerializedHeader(StringTable.Get(-1148589149), type)
                .AddSerializedHeader(StringTable.Get(-1148589230), capturedDate)
                .AddSerializedHeader(StringTable.Get(-1148589242), boundingBox));
        }

        /// <summary>
        /// Sends a site ID and a name, then reads the reply as a single ViewCaptureGroup. The
        /// siteId header key (-1148589209) is reused by GetCaptureGroups, GetExportSettings,
        /// GetDrawingModelData, GetBuildings and SelectBuildingModel, so all of them send the site
        /// under one header name.
        /// </summary>
        public ViewCaptureGroup CreateCaptureGroup(int siteId, string name)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589235))
                .AddHeader(StringTable.Get(-1148589209), siteId)
                .AddHeader(StringTable.Get(-1148589296), name));
            // ResponseReader.Read receives the target type, a fixed StringTable entry, the
            // known-type registry, the XML reply, a second fixed entry and null; every reading
            // method here passes the same two entries and null. Read returns object, so the result
            // is cast: a reply of a different type throws InvalidCastException, while a null
            // result passes through as null.
            return (ViewCaptureGroup)ResponseReader.Read(typeof(ViewCaptureGroup), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Lists the capture groups of one site. The reply is read as List&lt;ViewCaptureGroup&gt;,
        /// so the target type passed to Read must match the cast on the same line.
        /// </summary>
        public List<ViewCaptureGroup> GetCaptureGroups(int siteId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589298))
                .AddHeader(StringTable.Get(-1148589209), siteId));
            return (List<ViewCaptureGroup>)ResponseReader.Read(typeof(List<ViewCaptureGroup>), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Sends ownerId and groupId under keys that no other method in this class uses, and reads
        /// the reply as a plain list of strings.
        /// </summary>
        public List<string> GetExternalIDs(int ownerId, int groupId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589269))
                .AddHeader(StringTable.Get(-1148589885), ownerId)
                .AddHeader(StringTable.Get(-1148589873), groupId));
            return (List<string>)ResponseReader.Read(typeof(List<string>), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Lists the models of one building. buildingId travels under key -1148589936, which
        /// GetBuildingStatus, GetDrawingExportSettings, GetLevelMapping, GetSiteRestrictions and
        /// SelectBuildingModel also use.
        /// </summary>
        public List<ViewBuildingModel> GetBuildingModels(int buildingId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589832))
                .AddHeader(StringTable.Get(-1148589936), buildingId));
            return (List<ViewBuildingModel>)ResponseReader.Read(typeof(List<ViewBuildingModel>), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Reads one BuildingStatus. Its SiteRightsID is an int, the same type GetSiteRestrictions
        /// accepts as its optional siteRightsId argument.
        /// </summary>
        public BuildingStatus GetBuildingStatus(int buildingId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589951))
                .AddHeader(StringTable.Get(-1148589936), buildingId));
            return (BuildingStatus)ResponseReader.Read(typeof(BuildingStatus), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// modelId is nullable and goes through AddSerializedHeader, so a null is handed to the
        /// serializer rather than skipped. How a null is written is left to AddSerializedHeader.
        /// </summary>
        public DrawingExportSettings GetDrawingExportSettings(int buildingId, int? modelId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589895))
                .AddHeader(StringTable.Get(-1148589936), buildingId)
                .AddSerializedHeader(StringTable.Get(-1148589992), modelId));
            return (DrawingExportSettings)ResponseReader.Read(typeof(DrawingExportSettings), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Unlike the other reading calls, modelId here is a plain int sent through AddHeader. It
        /// uses key -1148589992, which GetDrawingExportSettings, GetLevelMapping and
        /// SelectBuildingModel use with AddSerializedHeader for an int?, so do not assume the same
        /// encoding across these calls. modelName shares key -1148589473 with SelectBuildingModel.
        /// </summary>
        public ExportSettings GetExportSettings(int siteId, string buildingName, string modelName, int modelId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589966))
                .AddHeader(StringTable.Get(-1148589209), siteId)
                .AddHeader(StringTable.Get(-1148589974), buildingName)
                .AddHeader(StringTable.Get(-1148589473), modelName)
                .AddHeader(StringTable.Get(-1148589992), modelId));
            return (ExportSettings)ResponseReader.Read(typeof(ExportSettings), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Reads the levels and elevation mappings for a building, optionally narrowed by a
        /// nullable model ID that is serialized the same way as in GetDrawingExportSettings.
        /// </summary>
        public LevelMapping GetLevelMapping(int buildingId, int? modelId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148590078))
                .AddHeader(StringTable.Get(-1148589936), buildingId)
                .AddSerializedHeader(StringTable.Get(-1148589992), modelId));
            return (LevelMapping)ResponseReader.Read(typeof(LevelMapping), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Sends the site and a fragment external ID (key -1148590040, used only here). The reply
        /// pairs a ViewBuildingModel with a FragmentExternalID string.
        /// </summary>
        public DrawingModelData GetDrawingModelData(int siteId, string fragmentExternalId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148590030))
                .AddHeader(StringTable.Get(-1148589209), siteId)
                .AddHeader(StringTable.Get(-1148590040), fragmentExternalId));
            return (DrawingModelData)ResponseReader.Read(typeof(DrawingModelData), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Lists the buildings of one site as ViewBuilding objects, using the shared siteId key.
        /// </summary>
        public List<ViewBuilding> GetBuildings(int siteId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589632))
                .AddHeader(StringTable.Get(-1148589209), siteId));
            return (List<ViewBuilding>)ResponseReader.Read(typeof(List<ViewBuilding>), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// siteRightsId is nullable and serialized under key -1148589679, which only this method
        /// uses. The reply carries the limit and usage counts in SiteRestrictions.
        /// </summary>
        public SiteRestrictions GetSiteRestrictions(int buildingId, int? siteRightsId)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589573))
                .AddHeader(StringTable.Get(-1148589936), buildingId)
                .AddSerializedHeader(StringTable.Get(-1148589679), siteRightsId));
            return (SiteRestrictions)ResponseReader.Read(typeof(SiteRestrictions), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Takes no arguments. Apart from the two headers GetWebRequest adds, the request carries
        /// only the command name, and the reply is read as a list of ViewSite.
        /// </summary>
        public List<ViewSite> GetSites()
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589685)));
            return (List<ViewSite>)ResponseReader.Read(typeof(List<ViewSite>), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Sends a status message and ignores the reply. Its header key (-1148589655) differs from
        /// ReportError's (-1148589750), so the two methods differ in the header as well as the
        /// command.
        /// </summary>
        public void ReportStatus(string message)
        {
            SendRequest(GetWebRequest(StringTable.Get(-1148589634))
                .AddHeader(StringTable.Get(-1148589655), message));
        }

        /// <summary>
        /// Same pattern as ReportStatus, with its own command and header key. No reply is read.
        /// </summary>
        public void ReportError(string message)
        {
            SendRequest(GetWebRequest(StringTable.Get(-1148589737))
                .AddHeader(StringTable.Get(-1148589750), message));
        }

        /// <summary>
        /// Sends a whole model export in one request. The levels, fragments and removed file IDs
        /// are serialized as lists, and each FragmentInfo may carry its file bytes in FileData.
        /// targetId, surroundings, the names, externalId and comment go as plain headers. The
        /// nullable modelId is serialized under key -1148589785, not the -1148589992 key used by
        /// the reading calls.
        /// </summary>
        public UploadResult Upload(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> removedFileIds, int targetId, int? modelId, bool surroundings, string modelName, string fileName, string externalId, string comment)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148589711))
                .AddSerializedHeader(StringTable.Get(-1148589726), levels)
                .AddSerializedHeader(StringTable.Get(-1148589713), fragments)
                .AddSerializedHeader(StringTable.Get(-1148589793), removedFileIds)
                .AddHeader(StringTable.Get(-1148589770), targetId)
                .AddSerializedHeader(StringTable.Get(-1148589785), modelId)
                .AddHeader(StringTable.Get(-1148588327), surroundings)
                .AddHeader(StringTable.Get(-1148588340), modelName)
                .AddHeader(StringTable.Get(-1148588292), fileName)
                .AddHeader(StringTable.Get(-1148588393), externalId)
                .AddHeader(StringTable.Get(-1148588412), comment));
            // The reply becomes an UploadResult holding the model base ID, the model ID and one
            // UploadResultDrawingInfo per drawing, each mapping an ExternalID to a numeric ID.
            return (UploadResult)ResponseReader.Read(typeof(UploadResult), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Sends the site, the building, an optional serialized model ID, a display message and a
        /// model name, all under the keys the other methods use for those arguments. It reads back
        /// a BuildingModelSelection.
        /// </summary>
        public BuildingModelSelection SelectBuildingModel(int siteId, int buildingId, int? modelId, string displayMessage, string modelName)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148588361))
                .AddHeader(StringTable.Get(-1148589209), siteId)
                .AddHeader(StringTable.Get(-1148589936), buildingId)
                .AddSerializedHeader(StringTable.Get(-1148589992), modelId)
                .AddHeader(StringTable.Get(-1148588456), displayMessage)
                .AddHeader(StringTable.Get(-1148589473), modelName));
            // The result carries a model external ID, a ShowMsgBox flag, a DisplayMessage and a
            // Title. This method itself does nothing with them beyond returning them.
            return (BuildingModelSelection)ResponseReader.Read(typeof(BuildingModelSelection), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Sends only the command and the two per-instance headers and discards the reply, so the
        /// caller learns only whether SendRequest returns normally.
        /// </summary>
        public void Ping()
        {
            SendRequest(GetWebRequest(StringTable.Get(-1148588466)));
        }

        /// <summary>
        /// The reply is read as bool. Because Read returns object, the cast unboxes, so a null
        /// result throws NullReferenceException instead of giving false.
        /// </summary>
        public bool Validate(string value)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148588419))
                .AddHeader(StringTable.Get(-1148588521), value));
            return (bool)ResponseReader.Read(typeof(bool), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }

        /// <summary>
        /// Sends a version string and returns the server's view of it as ResponseVersionInfo:
        /// whether it is valid, whether a newer one exists, and any extra text.
        /// </summary>
        public ResponseVersionInfo CheckVersion(string version)
        {
            XElement response = SendRequest(GetWebRequest(StringTable.Get(-1148588533))
                .AddHeader(StringTable.Get(-1148588510), version));
            return (ResponseVersionInfo)ResponseReader.Read(typeof(ResponseVersionInfo), StringTable.Get(-1148591772), KnownTypeRegistry.GetTypes(), response, StringTable.Get(-1148589281), null);
        }
        
        #region AppAABB
        /// <summary>
        /// Box given by a minimum and a maximum on each of X, Y and Z, sent by
        /// RegisterCaptureElement. Every field defaults to 0, and nothing here checks that a Min is
        /// at or below its Max, so callers must set all six values themselves.
        /// </summary>
        public class AppAABB
        {
            
            /// <summary>
            /// Each axis has a min field and a max field; the properties below read and write them
            /// directly, with no checks.
            /// </summary>
            private double XMinField;
            
            private double XMaxField;
            
            private double YMinField;
            
            private double YMaxField;
            
            private double ZMinField;
            
            private double ZMaxField;
            
            public double XMin
            {
                get
                {
                    return this.XMinField;
                }
                set
                {
                    this.XMinField = value;
                }
            }
            
            public double XMax
            {
                get
                {
                    return this.XMaxField;
                }
                set
                {
                    this.XMaxField = value;
                }
            }
            
            public double YMin
            {
                get
                {
                    return this.YMinField;
                }
                set
                {
                    this.YMinField = value;
                }
            }
            
            public double YMax
            {
                get
                {
                    return this.YMaxField;
                }
                set
                {
                    this.YMaxField = value;
                }
            }
            
            public double ZMin
            {
                get
                {
                    return this.ZMinField;
                }
                set
                {
                    this.ZMinField = value;
                }
            }
            
            public double ZMax
            {
                get
                {
                    return this.ZMaxField;
                }
                set
                {
                    this.ZMaxField = value;
                }
            }
        }
        #endregion
        
        #region BuildingModelSelection
        /// <summary>
        /// Reply type of SelectBuildingModel. It carries only the four values below and does not
        /// act on ShowMsgBox itself.
        /// </summary>
        public class BuildingModelSelection
        {
            
            private string BuildingModelExternalIdField;
            
            /// <summary>
            /// Defaults to false when the reader does not set it.
            /// </summary>
            private bool ShowMsgBoxField;
            
            private string DisplayMessageField;
            
            private string TitleField;
            
            public string BuildingModelExternalId
            {
                get
                {
                    return this.BuildingModelExternalIdField;
                }
                set
                {
                    this.BuildingModelExternalIdField = value;
                }
            }
            
            public bool ShowMsgBox
            {
                get
                {
                    return this.ShowMsgBoxField;
                }
                set
                {
                    this.ShowMsgBoxField = value;
                }
            }
            
            public string DisplayMessage
            {
                get
                {
                    return this.DisplayMessageField;
                }
                set
                {
                    this.DisplayMessageField = value;
                }
            }
            
            public string Title
            {
                get
                {
                    return this.TitleField;
                }
                set
                {
                    this.TitleField = value;
                }
            }
        }
        #endregion
        
        #region BuildingStatus
        /// <summary>
        /// Reply type of GetBuildingStatus. Status defaults to BuildingStatusEnum.InvalidValue (0),
        /// so an unset status reads as InvalidValue rather than as any processing state.
        /// </summary>
        public class BuildingStatus
        {
            
            private string NameField;
            
            private BuildingStatusEnum StatusField;
            
            private string StatusDetailField;
            
            /// <summary>
            /// An int, so an unset value reads as 0. This is the kind of value GetSiteRestrictions
            /// takes as siteRightsId.
            /// </summary>
            private int SiteRightsIDField;
            
            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
            
            public BuildingStatusEnum Status
            {
                get
                {
                    return this.StatusField;
                }
                set
                {
                    this.StatusField = value;
                }
            }
            
            public string StatusDetail
            {
                get
                {
                    return this.StatusDetailField;
                }
                set
                {
                    this.StatusDetailField = value;
                }
            }
            
            public int SiteRightsID
            {
                get
                {
                    return this.SiteRightsIDField;
                }
                set
                {
                    this.SiteRightsIDField = value;
                }
            }
        }
        #endregion
        
        #region DrawingExportSettings
        /// <summary>
        /// Reply type of GetDrawingExportSettings. No field is initialised here, so any list the
        /// reader does not fill stays null and must be checked before iterating. Sheets and Views
        /// are both lists of ViewFragment.
        /// </summary>
        public class DrawingExportSettings
        {
            
            private ViewBuildingModel BuildingModelField;
            
            private System.Collections.Generic.List<ViewFragment> SheetsField;
            
            private System.Collections.Generic.List<ViewFragment> ViewsField;
            
            private System.Collections.Generic.List<ViewRoom> RoomsField;
            
            public ViewBuildingModel BuildingModel
            {
                get
                {
                    return this.BuildingModelField;
                }
                set
                {
                    this.BuildingModelField = value;
                }
            }
            
            public System.Collections.Generic.List<ViewFragment> Sheets
            {
                get
                {
                    return this.SheetsField;
                }
                set
                {
                    this.SheetsField = value;
                }
            }
            
            public System.Collections.Generic.List<ViewFragment> Views
            {
                get
                {
                    return this.ViewsField;
                }
                set
                {
                    this.ViewsField = value;
                }
            }
            
            /// <summary>
            /// The attribute marks Rooms as not required for serializers that read
            /// DataMemberAttribute. When no value arrives, the list keeps its default of null.
            /// </summary>
            [DataMemberAttribute(IsRequired=false)]
            public System.Collections.Generic.List<ViewRoom> Rooms
            {
                get
                {
                    return this.RoomsField;
                }
                set
                {
                    this.RoomsField = value;
                }
            }
        }
        #endregion
        
        #region DrawingInfo
        /// <summary>
        /// Describes one drawing and travels inside FragmentInfo.Drawing in an Upload. It mixes
        /// plain values, nullable doubles and three vector objects.
        /// </summary>
        public class DrawingInfo
        {
            
            private string ExternalIDField;
            
            private string LevelExternalIDField;
            
            private string NameField;
            
            private string DrawingNumberField;
            
            private bool MappedField;
            
            /// <summary>
            /// Nullable, so "no elevation" is distinct from an elevation of 0.
            /// </summary>
            private System.Nullable<double> OriginalElevationField;
            
            /// <summary>
            /// Origin, UVec and VVec are separate DrawingInfoVec3 references. Each starts as null
            /// and must be assigned its own object.
            /// </summary>
            private DrawingInfoVec3 OriginField;
            
            private DrawingInfoVec3 UVecField;
            
            private DrawingInfoVec3 VVecField;
            
            private string DisciplineField;
            
            private string SubDisciplineField;
            
            /// <summary>
            /// DrawingTypeEnum's zero member is Drawing, so an unset Type reads as Drawing rather
            /// than as an invalid value.
            /// </summary>
            private DrawingTypeEnum TypeField;
            
            private System.Nullable<double> ScaleField;
            
            public string ExternalID
            {
                get
                {
                    return this.ExternalIDField;
                }
                set
                {
                    this.ExternalIDField = value;
                }
            }
            
            public string LevelExternalID
            {
                get
                {
                    return this.LevelExternalIDField;
                }
                set
                {
                    this.LevelExternalIDField = value;
                }
            }
            
            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
            
            public string DrawingNumber
            {
                get
                {
                    return this.DrawingNumberField;
                }
                set
                {
                    this.DrawingNumberField = value;
                }
            }
            
            public bool Mapped
            {
                get
                {
                    return this.MappedField;
                }
                set
                {
                    this.MappedField = value;
                }
            }
            
            public System.Nullable<double> OriginalElevation
            {
                get
                {
                    return this.OriginalElevationField;
                }
                set
                {
                    this.OriginalElevationField = value;
                }
            }
            
            public DrawingInfoVec3 Origin
            {
                get
                {
                    return this.OriginField;
                }
                set
                {
                    this.OriginField = value;
                }
            }
            
            public DrawingInfoVec3 UVec
            {
                get
                {
                    return this.UVecField;
                }
                set
                {
                    this.UVecField = value;
                }
            }
            
            public DrawingInfoVec3 VVec
            {
                get
                {
                    return this.VVecField;
                }
                set
                {
                    this.VVecField = value;
                }
            }
            
            public string Discipline
            {
                get
                {
                    return this.DisciplineField;
                }
                set
                {
                    this.DisciplineField = value;
                }
            }
            
            public string SubDiscipline
            {
                get
                {
                    return this.SubDisciplineField;
                }
                set
                {
                    this.SubDisciplineField = value;
                }
            }
            
            public DrawingTypeEnum Type
            {
                get
                {
                    return this.TypeField;
                }
                set
                {
                    this.TypeField = value;
                }
            }

             /// <summary>
             /// Optional for serializers that honour DataMemberAttribute; being nullable, it stays
             /// null when absent, which keeps "no scale" apart from 0.
             /// </summary>
             [DataMemberAttribute(IsRequired=false)]
            public System.Nullable<double> Scale
            {
                get
                {
                    return this.ScaleField;
                }
                set
                {
                    this.ScaleField = value;
                }
            }

        }
        #endregion
        
        #region DrawingInfoVec3
        /// <summary>
        /// Three doubles that default to 0. It is a class, so assigning one instance to both Origin
        /// and UVec makes a later change to X, Y or Z show through both properties.
        /// </summary>
        public class DrawingInfoVec3
        {
            
            private double XField;
            
            private double YField;
            
            private double ZField;
            
            public double X
            {
                get
                {
                    return this.XField;
                }
                set
                {
                    this.XField = value;
                }
            }
            
            public double Y
            {
                get
                {
                    return this.YField;
                }
                set
                {
                    this.YField = value;
                }
            }
            
            public double Z
            {
                get
                {
                    return this.ZField;
                }
                set
                {
                    this.ZField = value;
                }
            }
        }
        #endregion
        
        #region DrawingModelData
        /// <summary>
        /// Reply type of GetDrawingModelData: the model a fragment belongs to, together with that
        /// fragment's external ID as echoed by the server.
        /// </summary>
        public class DrawingModelData
        {
            
            private ViewBuildingModel BuildingModelField;
            
            private string FragmentExternalIDField;
            
            public ViewBuildingModel BuildingModel
            {
                get
                {
                    return this.BuildingModelField;
                }
                set
                {
                    this.BuildingModelField = value;
                }
            }
            
            public string FragmentExternalID
            {
                get
                {
                    return this.FragmentExternalIDField;
                }
                set
                {
                    this.FragmentExternalIDField = value;
                }
            }
        }
        #endregion
        
        #region ExportSettings
        /// <summary>
        /// Reply type of GetExportSettings. The ID fields are non-nullable ints, so an ID the
        /// reader does not set reads as 0. ModelConflictMessage is null unless the reply sets it.
        /// </summary>
        public class ExportSettings
        {
            
            private int SelectedSiteIDField;
            
            private int SelectedBuildingIDField;
            
            private string SelectedBuildingNameField;
            
            /// <summary>
            /// Non-nullable, matching the plain int modelId that GetExportSettings sends.
            /// </summary>
            private int SelectedModelIDField;
            
            private string SelectedModelNameField;
            
            private string ModelConflictMessageField;
            
            public int SelectedSiteID
            {
                get
                {
                    return this.SelectedSiteIDField;
                }
                set
                {
                    this.SelectedSiteIDField = value;
                }
            }
            
            public int SelectedBuildingID
            {
                get
                {
                    return this.SelectedBuildingIDField;
                }
                set
                {
                    this.SelectedBuildingIDField = value;
                }
            }
            
            public string SelectedBuildingName
            {
                get
                {
                    return this.SelectedBuildingNameField;
                }
                set
                {
                    this.SelectedBuildingNameField = value;
                }
            }
            
            public int SelectedModelID
            {
                get
                {
                    return this.SelectedModelIDField;
                }
                set
                {
                    this.SelectedModelIDField = value;
                }
            }
            
            public string SelectedModelName
            {
                get
                {
                    return this.SelectedModelNameField;
                }
                set
                {
                    this.SelectedModelNameField = value;
                }
            }
            
            public string ModelConflictMessage
            {
                get
                {
                    return this.ModelConflictMessageField;
                }
                set
                {
                    this.ModelConflictMessageField = value;
                }
            }
        }
        #endregion
        
        #region FragmentInfo
        /// <summary>
        /// One file in an Upload. FileData holds the raw bytes by reference, so changing the array
        /// after building the FragmentInfo but before Upload changes what is serialized.
        /// </summary>
        public class FragmentInfo
        {
            
            private string FileIDField;
            
            private byte[] FileDataField;
            
            private string GeometrySelectionField;
            
            private string BoundingVolumeField;
            
            private int RoomCountField;
            
            private int PolygonCountField;
            
            /// <summary>
            /// Marks the fragment as the model's main file; ViewFragment has a field of the same
            /// name for data read back.
            /// </summary>
            private bool IsMainFileField;
            
            private int GrossPolygonCountField;
            
            private string PayloadGuidField;
            
            private DrawingInfo DrawingField;
            
            public string FileID
            {
                get
                {
                    return this.FileIDField;
                }
                set
                {
                    this.FileIDField = value;
                }
            }
            
            public byte[] FileData
            {
                get
                {
                    return this.FileDataField;
                }
                set
                {
                    this.FileDataField = value;
                }
            }
            
            public string GeometrySelection
            {
                get
                {
                    return this.GeometrySelectionField;
                }
                set
                {
                    this.GeometrySelectionField = value;
                }
            }
            
            public string BoundingVolume
            {
                get
                {
                    return this.BoundingVolumeField;
                }
                set
                {
                    this.BoundingVolumeField = value;
                }
            }
            
            public int RoomCount
            {
                get
                {
                    return this.RoomCountField;
                }
                set
                {
                    this.RoomCountField = value;
                }
            }
            
            public int PolygonCount
            {
                get
                {
                    return this.PolygonCountField;
                }
                set
                {
                    this.PolygonCountField = value;
                }
            }
            
            public bool IsMainFile
            {
                get
                {
                    return this.IsMainFileField;
                }
                set
                {
                    this.IsMainFileField = value;
                }
            }
            
            /// <summary>
            /// Optional; as an int it reads 0 when absent, so an absent count and a count of zero
            /// look alike.
            /// </summary>
            [DataMemberAttribute(IsRequired=false)]
            public int GrossPolygonCount
            {
                get
                {
                    return this.GrossPolygonCountField;
                }
                set
                {
                    this.GrossPolygonCountField = value;
                }
            }
            
            /// <summary>
            /// Optional string, null when absent.
            /// </summary>
            [DataMemberAttribute(IsRequired=false)]
            public string PayloadGuid
            {
                get
                {
                    return this.PayloadGuidField;
                }
                set
                {
                    this.PayloadGuidField = value;
                }
            }
            
            /// <summary>
            /// Optional drawing description; null means the fragment carries no DrawingInfo.
            /// </summary>
            [DataMemberAttribute(IsRequired=false)]
            public DrawingInfo Drawing
            {
                get
                {
                    return this.DrawingField;
                }
                set
                {
                    this.DrawingField = value;
                }
            }
        }
        #endregion
        
        #region LevelInfo
        /// <summary>
        /// One level sent in Upload's levels list. Elevation here is a non-nullable double, unlike
        /// ViewLevel.Elevation, so a level sent up always carries a number.
        /// </summary>
        public class LevelInfo
        {
            
            private string ExternalIDField;
            
            private string NameField;
            
            private double ElevationField;
            
            private bool Has3DField;
            
            private string DefaultDrawingExternalIDField;
            
            private LevelUserTypeEnum UserTypeField;
            
            public string ExternalID
            {
                get
                {
                    return this.ExternalIDField;
                }
                set
                {
                    this.ExternalIDField = value;
                }
            }
            
            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
            
            public double Elevation
            {
                get
                {
                    return this.ElevationField;
                }
                set
                {
                    this.ElevationField = value;
                }
            }
            
            public bool Has3D
            {
                get
                {
                    return this.Has3DField;
                }
                set
                {
                    this.Has3DField = value;
                }
            }
            
            /// <summary>
            /// Optional reference from the level to a drawing by external ID; null when unset.
            /// </summary>
            [DataMemberAttribute(IsRequired=false)]
            public string DefaultDrawingExternalID
            {
                get
                {
                    return this.DefaultDrawingExternalIDField;
                }
                set
                {
                    this.DefaultDrawingExternalIDField = value;
                }
            }
            
            /// <summary>
            /// Optional; if unset, it reads as LevelUserTypeEnum.Invalid (0).
            /// </summary>
            [DataMemberAttribute(IsRequired=false)]
            public LevelUserTypeEnum UserType
            {
                get
                {
                    return this.UserTypeField;
                }
                set
                {
                    this.UserTypeField = value;
                }
            }
        }
        #endregion
        
        #region LevelMapping
        /// <summary>
        /// Reply type of GetLevelMapping: the levels, plus a separate list pairing elevations with
        /// external IDs. Both lists are null unless the reader fills them.
        /// </summary>
        public class LevelMapping
        {
            
            private System.Collections.Generic.List<ViewLevel> LevelsField;
            
            private System.Collections.Generic.List<ResponseLevelsElevationMapping> ElevationMappingsField;
            
            public System.Collections.Generic.List<ViewLevel> Levels
            {
                get
                {
                    return this.LevelsField;
                }
                set
                {
                    this.LevelsField = value;
                }
            }
            
            public System.Collections.Generic.List<ResponseLevelsElevationMapping> ElevationMappings
            {
                get
                {
                    return this.ElevationMappingsField;
                }
                set
                {
                    this.ElevationMappingsField = value;
                }
            }
        }
        #endregion
        
        #region ResponseLevelsElevationMapping
        /// <summary>
        /// One entry of LevelMapping.ElevationMappings, linking a double elevation to an external
        /// ID string.
        /// </summary>
        public class ResponseLevelsElevationMapping
        {
            
            private double ElevationField;
            
            private string ExternalIDField;
            
            public double Elevation
            {
                get
                {
                    return this.ElevationField;
                }
                set
                {
                    this.ElevationField = value;
                }
            }
            
            public string ExternalID
            {
                get
                {
                    return this.ExternalIDField;
                }
                set
                {
                    this.ExternalIDField = value;
                }
            }
        }
        #endregion
        
        #region ResponseVersionInfo
        /// <summary>
        /// Reply type of CheckVersion. The two flags default to false, so a reply that sets neither
        /// reads as invalid, with no newer version available.
        /// </summary>
        public class ResponseVersionInfo
        {
            
            private bool VersionValidField;
            
            private bool NewVersionAvailableField;
            
            private string ExtraInformationField;
            
            public bool VersionValid
            {
                get
                {
                    return this.VersionValidField;
                }
                set
                {
                    this.VersionValidField = value;
                }
            }
            
            public bool NewVersionAvailable
            {
                get
                {
                    return this.NewVersionAvailableField;
                }
                set
                {
                    this.NewVersionAvailableField = value;
                }
            }
            
            public string ExtraInformation
            {
                get
                {
                    return this.ExtraInformationField;
                }
                set
                {
                    this.ExtraInformationField = value;
                }
            }
        }
        #endregion
        
        #region SiteRestrictions
        /// <summary>
        /// Reply type of GetSiteRestrictions. Limits and usage come as separate max and used pairs,
        /// and nothing here computes the remaining amount; with MaxDrawings 50 and UsedDrawings 48,
        /// the caller must work out 50 - 48 = 2 itself.
        /// </summary>
        public class SiteRestrictions
        {
            
            private int MaxBuildingPolygonsField;
            
            private int UsedBuildingPolygonsField;
            
            private int MaxDrawingsField;
            
            private int UsedDrawingsField;
            
            private bool HasElementsField;
            
            private bool SurroundingsField;
            
            private bool LevelsAllowedField;
            
            public int MaxBuildingPolygons
            {
                get
                {
                    return this.MaxBuildingPolygonsField;
                }
                set
                {
                    this.MaxBuildingPolygonsField = value;
                }
            }
            
            public int UsedBuildingPolygons
            {
                get
                {
                    return this.UsedBuildingPolygonsField;
                }
                set
                {
                    this.UsedBuildingPolygonsField = value;
                }
            }
            
            public int MaxDrawings
            {
                get
                {
                    return this.MaxDrawingsField;
                }
                set
                {
                    this.MaxDrawingsField = value;
                }
            }
            
            public int UsedDrawings
            {
                get
                {
                    return this.UsedDrawingsField;
                }
                set
                {
                    this.UsedDrawingsField = value;
                }
            }
            
            public bool HasElements
            {
                get
                {
                    return this.HasElementsField;
                }
                set
                {
                    this.HasElementsField = value;
                }
            }
            
            public bool Surroundings
            {
                get
                {
                    return this.SurroundingsField;
                }
                set
                {
                    this.SurroundingsField = value;
                }
            }
            
            /// <summary>
            /// Optional bool; when absent it reads false, the same as an explicit false.
            /// </summary>
            [DataMemberAttribute(IsRequired=false)]
            public bool LevelsAllowed
            {
                get
                {
                    return this.LevelsAllowedField;
                }
                set
                {
                    this.LevelsAllowedField = value;
                }
            }
        }
        #endregion
        
        #region UploadResult
        /// <summary>
        /// Reply type of Upload. Drawings stays null unless the reader fills it.
        /// </summary>
        public class UploadResult
        {
            
            private int BuildingModelBaseIDField;
            
            private int BuildingModelIDField;
            
            private System.Collections.Generic.List<UploadResultDrawingInfo> DrawingsField;
            
            public int BuildingModelBaseID
            {
                get
                {
                    return this.BuildingModelBaseIDField;
                }
                set
                {
                    this.BuildingModelBaseIDField = value;
                }
            }
            
            public int BuildingModelID
            {
                get
                {
                    return this.BuildingModelIDField;
                }
                set
                {
                    this.BuildingModelIDField = value;
                }
            }
            
            public System.Collections.Generic.List<UploadResultDrawingInfo> Drawings
            {
                get
                {
                    return this.DrawingsField;
                }
                set
                {
                    this.DrawingsField = value;
                }
            }
        }
        #endregion
        
        #region UploadResultDrawingInfo
        /// <summary>
        /// Maps a drawing's external ID, as sent in the upload, to the numeric ID in the result.
        /// </summary>
        public class UploadResultDrawingInfo
        {
            
            private string ExternalIDField;
            
            private int IDField;
            
            public string ExternalID
            {
                get
                {
                    return this.ExternalIDField;
                }
                set
                {
                    this.ExternalIDField = value;
                }
            }
            
            public int ID
            {
                get
                {
                    return this.IDField;
                }
                set
                {
                    this.IDField = value;
                }
            }
        }
        #endregion
        
        #region ViewBuilding
        /// <summary>
        /// One entry from GetBuildings. It carries both a BuildingID and a BaseID, and an optional
        /// Tag that stays null when absent.
        /// </summary>
        public class ViewBuilding
        {
            
            private int BuildingIDField;
            
            private int BaseIDField;
            
            private string NameField;
            
            private string CachePathField;
            
            private string TagField;
            
            public int BuildingID
            {
                get
                {
                    return this.BuildingIDField;
                }
                set
                {
                    this.BuildingIDField = value;
                }
            }
            
            public int BaseID
            {
                get
                {
                    return this.BaseIDField;
                }
                set
                {
                    this.BaseIDField = value;
                }
            }
            
            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
            
            public string CachePath
            {
                get
                {
                    return this.CachePathField;
                }
                set
                {
                    this.CachePathField = value;
                }
            }
            
            [DataMemberAttribute(IsRequired=false)]
            public string Tag
            {
                get
                {
                    return this.TagField;
                }
                set
                {
                    this.TagField = value;
                }
            }
        }
        #endregion
        
        #region ViewBuildingModel
        /// <summary>
        /// One model from GetBuildingModels, also nested in DrawingExportSettings and
        /// DrawingModelData. UploadedDate is nullable here, while ViewFragment.UploadedDate is not.
        /// </summary>
        public class ViewBuildingModel
        {
            
            private int IDField;
            
            private int BuildingIDField;
            
            private string NameField;
            
            private string ExternalIDField;
            
            private bool SurroundingsField;
            
            private string FileNameField;
            
            private System.Nullable<System.DateTime> UploadedDateField;
            
            /// <summary>
            /// A nested ViewFragment; null unless the reader sets it.
            /// </summary>
            private ViewFragment MainUploadField;
            
            private FileTypeEnum FileTypeField;
            
            public int ID
            {
                get
                {
                    return this.IDField;
                }
                set
                {
                    this.IDField = value;
                }
            }
            
            public int BuildingID
            {
                get
                {
                    return this.BuildingIDField;
                }
                set
                {
                    this.BuildingIDField = value;
                }
            }
            
            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
            
            public string ExternalID
            {
                get
                {
                    return this.ExternalIDField;
                }
                set
                {
                    this.ExternalIDField = value;
                }
            }
            
            public bool Surroundings
            {
                get
                {
                    return this.SurroundingsField;
                }
                set
                {
                    this.SurroundingsField = value;
                }
            }
            
            [DataMemberAttribute(IsRequired=false)]
            public string FileName
            {
                get
                {
                    return this.FileNameField;
                }
                set
                {
                    this.FileNameField = value;
                }
            }
            
            [DataMemberAttribute(IsRequired=false)]
            public System.Nullable<System.DateTime> UploadedDate
            {
                get
                {
                    return this.UploadedDateField;
                }
                set
                {
                    this.UploadedDateField = value;
                }
            }
            
            public ViewFragment MainUpload
            {
                get
                {
                    return this.MainUploadField;
                }
                set
                {
                    this.MainUploadField = value;
                }
            }
            
            /// <summary>
            /// Optional; FileTypeEnum has no zero member, so an unset FileType holds 0, which
            /// matches none of its names.
            /// </summary>
            [DataMemberAttribute(IsRequired=false)]
            public FileTypeEnum FileType
            {
                get
                {
                    return this.FileTypeField;
                }
                set
                {
                    this.FileTypeField = value;
                }
            }
        }
        #endregion
        
        #region ViewCaptureGroup
        /// <summary>
        /// A capture group as returned by CreateCaptureGroup and GetCaptureGroups; ID is the int
        /// value a caller can pass as captureGroupId.
        /// </summary>
        public class ViewCaptureGroup
        {
            
            private int IDField;
            
            private string NameField;
            
            public int ID
            {
                get
                {
                    return this.IDField;
                }
                set
                {
                    this.IDField = value;
                }
            }
            
            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
        }
        #endregion
        
        #region ViewFragment
        /// <summary>
        /// One stored file of a model, used for sheets, views and MainUpload.
        /// </summary>
        public class ViewFragment
        {
            
            private string FileNameField;
            
            private string ExternalIDField;
            
            private string GeometrySelectionField;
            
            private string BoundingVolumeField;
            
            /// <summary>
            /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
            /// </summary>
            private System.DateTime UploadedDateField;
            
            private bool IsMainFileField;
            
            private string PackagePathField;
            
            private string SheetNameField;
            
            private string DrawingExternalIDField;
            
            public string FileName
            {
                get
                {
                    return this.FileNameField;
                }
                set
                {
                    this.FileNameField = value;
                }
            }
            
            public string ExternalID
            {
                get
                {
                    return this.ExternalIDField;
                }
                set
                {
                    this.ExternalIDField = value;
                }
            }
            
            public string GeometrySelection
            {
                get
                {
                    return this.GeometrySelectionField;
                }
                set
                {
                    this.GeometrySelectionField = value;
                }
            }
            
            public string BoundingVolume
            {
                get
                {
                    return this.BoundingVolumeField;
                }
                set
                {
                    this.BoundingVolumeField = value;
                }
            }
            
            public System.DateTime UploadedDate
            {
                get
                {
                    return this.UploadedDateField;
                }
                set
                {
                    this.UploadedDateField = value;
                }
            }
            
            public bool IsMainFile
            {
                get
                {
                    return this.IsMainFileField;
                }
                set
                {
                    this.IsMainFileField = value;
                }
            }
            
            public string PackagePath
            {
                get
                {
                    return this.PackagePathField;
                }
                set
                {
                    this.PackagePathField = value;
                }
            }
            
            public string SheetName
            {
                get
                {
                    return this.SheetNameField;
                }
                set
                {
                    this.SheetNameField = value;
                }
            }
            
            public string DrawingExternalID
            {
                get
                {
                    return this.DrawingExternalIDField;
                }
                set
                {
                    this.DrawingExternalIDField = value;
                }
            }
        }
        #endregion
        
        #region ViewLevel
        /// <summary>
        /// One level in LevelMapping. Elevation is nullable here, so a level may come back with no
        /// elevation at all.
        /// </summary>
        public class ViewLevel
        {
            
            private string NameField;
            
            private string ExternalIDField;
            
            private System.Nullable<double> ElevationField;
            
            private string DefaultDrawingNameField;
            
            private string DefaultDrawingExternalIDField;
            
            /// <summary>
            /// No attribute here, unlike LevelInfo.UserType; if not set, it still reads Invalid
            /// (0).
            /// </summary>
            private LevelUserTypeEnum UserTypeField;
            
            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
            
            public string ExternalID
            {
                get
                {
                    return this.ExternalIDField;
                }
                set
                {
                    this.ExternalIDField = value;
                }
            }
            
            public System.Nullable<double> Elevation
            {
                get
                {
                    return this.ElevationField;
                }
                set
                {
                    this.ElevationField = value;
                }
            }
            
            public string DefaultDrawingName
            {
                get
                {
                    return this.DefaultDrawingNameField;
                }
                set
                {
                    this.DefaultDrawingNameField = value;
                }
            }
            
            public string DefaultDrawingExternalID
            {
                get
                {
                    return this.DefaultDrawingExternalIDField;
                }
                set
                {
                    this.DefaultDrawingExternalIDField = value;
                }
            }
            
            public LevelUserTypeEnum UserType
            {
                get
                {
                    return this.UserTypeField;
                }
                set
                {
                    this.UserTypeField = value;
                }
            }
        }
        #endregion
        
        #region ViewRoom
        /// <summary>
        /// A room named in DrawingExportSettings.Rooms, with a string unique ID.
        /// </summary>
        public class ViewRoom
        {
            
            private string NameField;
            
            private string UniqueIDField;
            
            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
            
            public string UniqueID
            {
                get
                {
                    return this.UniqueIDField;
                }
                set
                {
                    this.UniqueIDField = value;
                }
            }
        }
        #endregion
        
        #region ViewSite
        /// <summary>
        /// One entry from GetSites. Applications lists the application values enabled for the site
        /// and is null if not filled. ProxyUrl is optional and null when absent.
        /// </summary>
        public class ViewSite
        {
            
            private int IDField;
            
            private string NameField;
            
            private System.Collections.Generic.List<ViewSiteApplicationTypeEnum> ApplicationsField;

            private int AdminSiteRightsIDField;

            private string ProxyUrlField;

            public int ID
            {
                get
                {
                    return this.IDField;
                }
                set
                {
                    this.IDField = value;
                }
            }

            public string Name
            {
                get
                {
                    return this.NameField;
                }
                set
                {
                    this.NameField = value;
                }
            }
            
            public System.Collections.Generic.List<ViewSiteApplicationTypeEnum> Applications
            {
                get
                {
                    return this.ApplicationsField;
                }
                set
                {
                    this.ApplicationsField = value;
                }
            }

            public int AdminSiteRightsID
            {
                get
                {
                    return this.AdminSiteRightsIDField;
                }
                set
                {
                    this.AdminSiteRightsIDField = value;
                }
            }
            
            [DataMemberAttribute(IsRequired=false)]
            public string ProxyUrl
            {
                get
                {
                    return this.ProxyUrlField;
                }
                set
                {
                    this.ProxyUrlField = value;
                }
            }
        }
        #endregion
        
        #region BuildingStatusEnum
        /// <summary>
        /// Values are explicit. The zero member is InvalidValue, so any default-initialised
        /// BuildingStatus.Status reads as InvalidValue.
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
        #endregion
        
        #region CADServiceCommandsCADProgramEnum
        /// <summary>
        /// Numbering starts at 1, so default(CADServiceCommandsCADProgramEnum), which is 0, matches
        /// no named member. The constructor takes a value of this type, and GetWebRequest sends it
        /// on every call.
        /// </summary>
        public enum CADServiceCommandsCADProgramEnum
        {
            
            Revit = 1,
            
            ArchiCAD = 2,
            
            Navisworks = 3,
            
            Tekla = 4,
        }
        #endregion
        
        #region CaptureElementTypeEnum
        /// <summary>
        /// Zero is Invalid, so an unset type reads as Invalid. RegisterCaptureElement serializes
        /// the value it is given without checking it.
        /// </summary>
        public enum CaptureElementTypeEnum
        {
            
            Invalid = 0,
            
            Pointcloud = 1,
            
            Image360 = 2,
            
            Image2D = 3,
        }
        #endregion
        
        #region DrawingTypeEnum
        /// <summary>
        /// Values are explicit and not contiguous (5, then 20, 21 and 30), so a new member cannot
        /// be numbered as the previous member plus one. Zero is Drawing, which is also the default
        /// of DrawingInfo.Type.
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
        #endregion
        
        #region FileTypeEnum
        /// <summary>
        /// Starts at 1 with no zero member, so an unset field of this type holds a value outside
        /// the named set.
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
        #endregion
        
        #region LevelUserTypeEnum
        /// <summary>
        /// Zero is Invalid and 1 is Unknown, so an unset value (Invalid) differs from a value
        /// explicitly marked Unknown.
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
        #endregion
        
        #region ViewSiteApplicationTypeEnum
        /// <summary>
        /// Zero is Unknown, so a default value reads as Unknown. The members are the values
        /// ViewSite.Applications can list.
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
        #endregion
    }
}
