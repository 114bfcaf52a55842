/*
 * Wraps a set of remote calls in typed methods and declares the nested enums and data classes
 * those calls send and read back. Each public method starts with CreateRequest, which builds an
 * ApiClientBase.HttpRequest for a url string and adds the access token and CAD program to it. The
 * method then chains one AddAttribute or AddObject call per argument and hands the request to the
 * inherited ExecuteRequest. Methods that return data pass the XElement that comes back to
 * XmlDeserializer.ReadMember with a target type and cast the result; the void methods discard it.
 * The only state shared between calls is the three protected fields set at construction, so one
 * instance uses the same token, program and version for every call.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace Box.FileSelection
{
    /// <summary>
    /// ApiClientBase supplies HttpRequest and ExecuteRequest. The constructor forwards baseUrl and
    /// etagC_ to it, so this class keeps only the values that are added to every request.
    /// </summary>
    internal class BuildingModelClient : ApiClientBase
    {
        #region fields

        /// <summary>
        /// Holds the value passed as apiKey to the constructor. CreateRequest attaches it to every
        /// request, and this class assigns it only in the constructor, so one instance sends the
        /// same token for its whole life.
        /// </summary>
        protected string accessToken;

        /// <summary>
        /// Sent through AddObject on every request. The constructor stores whatever it is given
        /// without checking it, so a cast value outside 1 to 4, including 0, is passed along
        /// unchanged.
        /// </summary>
        protected CADServiceCommandsCADProgramEnum cadProgram;

        /// <summary>
        /// Passed to the HttpRequest constructor in CreateRequest. It starts at 1, and nothing in
        /// this class assigns it again, so every request built here carries 1 unless a derived
        /// class sets it before calling.
        /// </summary>
        protected int apiVersion = 1;

        #endregion

        #region constructors

        /// <summary>
        /// Only stores values; this body sends nothing. The apiKey argument ends up in accessToken.
        /// etagC_ defaults to null and goes to the base constructor together with baseUrl and
        /// false.
        /// </summary>
        public BuildingModelClient(string apiKey, CADServiceCommandsCADProgramEnum cadProgram, string baseUrl, string etagC_ = null)
                : base(baseUrl, etagC_, false)
        {
            this.accessToken = apiKey;
            this.cadProgram = cadProgram;
        }

        #endregion

        /// <summary>
        /// The single builder that every public method goes through. It creates the request from
        /// the url string and apiVersion, then adds the token and cadProgram under fixed names
        /// taken from StringTable.mly. Callers chain their own entries onto the returned object, so
        /// these two entries are always added before any argument-specific entry. _url is copied
        /// into url unchanged.
        /// </summary>
        protected ApiClientBase.HttpRequest CreateRequest(string _url)
        {
            string url = _url;
            // The token is a string and goes through AddAttribute, while the enum goes through
            // AddObject. Across the class, strings, ints and the bool use AddAttribute, and enums,
            // DateTime, nullable ints, lists and AppAABB use AddObject. Keep to this split when
            // you add parameters.
            ApiClientBase.HttpRequest request = new ApiClientBase.HttpRequest(url, apiVersion).AddAttribute(StringTable.mly(1859495444), accessToken).AddObject(StringTable.mly(1859495439), cadProgram);
            return request;
        }

        /// <summary>
        /// Sends one capture record made from six arguments. The return value of ExecuteRequest is
        /// ignored, so the caller gets no id or result back.
        /// </summary>
        public void SubmitCapture(string platform, int control, string etag, CaptureElementTypeEnum elementType, DateTime stamp, AppAABB boundingBox)
        {
            // elementType, stamp and boundingBox are enum, DateTime and class values, so they go
            // through AddObject. control is an int and goes through AddAttribute. Nothing here
            // checks elementType, so CaptureElementTypeEnum.Invalid (0) is sent like any other
            // value, and a null boundingBox is passed on as null.
            ApiClientBase.HttpRequest request = CreateRequest(StringTable.mly(1859495485)).AddAttribute(StringTable.mly(1859495456), platform).AddAttribute<int>(StringTable.mly(1859495506), control).AddAttribute(StringTable.mly(1859495488), etag).AddObject<CaptureElementTypeEnum>(StringTable.mly(1859495533), elementType).AddObject<DateTime>(StringTable.mly(1859495580), stamp).AddObject<AppAABB>(StringTable.mly(1859495560), boundingBox);
            ExecuteRequest(request);
        }

        /// <summary>
        /// Reads one group, chosen by site and name. GetViewCaptureGroups uses the same siteId name
        /// but no name argument, and reads a list instead of a single object.
        /// </summary>
        public ViewCaptureGroup GetViewCaptureGroup(int siteId, string name)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495555)).AddAttribute<int>(StringTable.mly(1859495593), siteId).AddAttribute(StringTable.mly(1859495646), name));
            // Every reader in this class calls ReadMember with the same two StringTable.mly names,
            // ContextProvider.NullValue() and a trailing null, and changes only the target type.
            // The cast then fixes the result: a null result comes back as null, and an object of
            // another type throws InvalidCastException.
            return (ViewCaptureGroup)XmlDeserializer.ReadMember(typeof(ViewCaptureGroup), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Sends the same siteId entry as GetViewCaptureGroup but no name. If ReadMember yields
        /// null, the caller gets null rather than an empty list, so loops over the result need a
        /// null check.
        /// </summary>
        public List<ViewCaptureGroup> GetViewCaptureGroups(int siteId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495616)).AddAttribute<int>(StringTable.mly(1859495593), siteId));
            return (List<ViewCaptureGroup>)XmlDeserializer.ReadMember(typeof(List<ViewCaptureGroup>), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Takes the same pair of ids that UploadResult exposes as BuildingModelBaseID and
        /// BuildingModelID, so the fields of an upload result can be passed straight in. The two
        /// ids go under names used nowhere else in this class.
        /// </summary>
        public List<string> GetFragmentFileIds(int buildingModelBaseId, int buildingModelId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495653)).AddAttribute<int>(StringTable.mly(1859495181), buildingModelBaseId).AddAttribute<int>(StringTable.mly(1859495169), buildingModelId));
            return (List<string>)XmlDeserializer.ReadMember(typeof(List<string>), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Reads all models for one building. The buildingId entry uses the same name as
        /// GetBuildingStatus, GetDrawingExportSettings, GetLevelMapping, GetSiteRestrictions and
        /// GetBuildingModelSelection. UploadModelPackage uses a different name.
        /// </summary>
        public List<ViewBuildingModel> GetViewBuildingModels(int buildingId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495222)).AddAttribute<int>(StringTable.mly(1859495262), buildingId));
            return (List<ViewBuildingModel>)XmlDeserializer.ReadMember(typeof(List<ViewBuildingModel>), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// BuildingStatusEnum maps 0 to InvalidValue, so a Status left at its default reads as
        /// InvalidValue, not Empty.
        /// </summary>
        public BuildingStatus GetBuildingStatus(int buildingId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495247)).AddAttribute<int>(StringTable.mly(1859495262), buildingId));
            return (BuildingStatus)XmlDeserializer.ReadMember(typeof(BuildingStatus), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// modelId is int? and goes through AddObject. A null modelId is passed to the request as
        /// null; this method does not substitute a value. GetLevelMapping follows the same pattern
        /// with the same names.
        /// </summary>
        public DrawingExportSettings GetDrawingExportSettings(int buildingId, int? modelId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495287)).AddAttribute<int>(StringTable.mly(1859495262), buildingId).AddObject<int?>(StringTable.mly(1859495318), modelId));
            return (DrawingExportSettings)XmlDeserializer.ReadMember(typeof(DrawingExportSettings), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Here modelId is a plain int sent with AddAttribute, under the same name that
        /// GetDrawingExportSettings uses for its int? modelId. So a caller with no model in mind
        /// still has to pass some number. fileName shares its name with GetBuildingModelSelection.
        /// </summary>
        public ExportSettings GetExportSettings(int siteId, string buildingName, string fileName, int modelId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495356)).AddAttribute<int>(StringTable.mly(1859495593), siteId).AddAttribute(StringTable.mly(1859495332), buildingName).AddAttribute(StringTable.mly(1859495825), fileName).AddAttribute<int>(StringTable.mly(1859495318), modelId));
            return (ExportSettings)XmlDeserializer.ReadMember(typeof(ExportSettings), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Same request shape as GetDrawingExportSettings: the building id through AddAttribute and
        /// an optional model id through AddObject. It reads a LevelMapping whose two lists stay
        /// null unless they are filled.
        /// </summary>
        public LevelMapping GetLevelMapping(int buildingId, int? modelId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495372)).AddAttribute<int>(StringTable.mly(1859495262), buildingId).AddObject<int?>(StringTable.mly(1859495318), modelId));
            return (LevelMapping)XmlDeserializer.ReadMember(typeof(LevelMapping), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Adds the site id under the shared siteId name and the fragment id under a name used only
        /// here. The result holds the fragment id again next to its ViewBuildingModel.
        /// </summary>
        public DrawingModelData GetDrawingModelData(int siteId, string fragmentExternalId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495420)).AddAttribute<int>(StringTable.mly(1859495593), siteId).AddAttribute(StringTable.mly(1859495398), fragmentExternalId));
            return (DrawingModelData)XmlDeserializer.ReadMember(typeof(DrawingModelData), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Reads the buildings of one site as a List of ViewBuilding. Their int BuildingID values
        /// have the type that the buildingId parameters of the other readers take.
        /// </summary>
        public List<ViewBuilding> GetViewBuildings(int siteId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859494926)).AddAttribute<int>(StringTable.mly(1859495593), siteId));
            return (List<ViewBuilding>)XmlDeserializer.ReadMember(typeof(List<ViewBuilding>), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// siteRightsId is int? and goes through AddObject under a name used only here, so null is
        /// forwarded as null. BuildingStatus.SiteRightsID and ViewSite.AdminSiteRightsID are plain
        /// ints, and either can be passed here through implicit conversion.
        /// </summary>
        public SiteRestrictions GetSiteRestrictions(int buildingId, int? siteRightsId)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859494965)).AddAttribute<int>(StringTable.mly(1859495262), buildingId).AddObject<int?>(StringTable.mly(1859495007), siteRightsId));
            return (SiteRestrictions)XmlDeserializer.ReadMember(typeof(SiteRestrictions), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// The only reader without arguments of its own. The request carries only the entries that
        /// CreateRequest adds.
        /// </summary>
        public List<ViewSite> GetViewSites()
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859494981)));
            return (List<ViewSite>)XmlDeserializer.ReadMember(typeof(List<ViewSite>), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Sends one string under its own url and name and ignores the response. A null value is
        /// handed to AddAttribute as it is. SaveAlternateSetting has the same shape with different
        /// names.
        /// </summary>
        public void SaveStringSetting(string value)
        {
            ApiClientBase.HttpRequest request = CreateRequest(StringTable.mly(1859495024)).AddAttribute(StringTable.mly(1859495015), value);
            ExecuteRequest(request);
        }

        /// <summary>
        /// Same shape as SaveStringSetting, but it uses its own url and attribute names, so the two
        /// calls do not share a name. The response is discarded.
        /// </summary>
        public void SaveAlternateSetting(string value)
        {
            ApiClientBase.HttpRequest request = CreateRequest(StringTable.mly(1859495065)).AddAttribute(StringTable.mly(1859495044), value);
            ExecuteRequest(request);
        }

        /// <summary>
        /// Sends a whole model package in one request: three lists and seven scalar values.
        /// FragmentInfo has a byte[] FileData property, and each list goes to AddObject as a whole.
        /// buildingId, buildingModelId, fileName and externalId use names that differ from those
        /// the readers use for building id, model id, file name and external id. Do not copy a name
        /// between methods without checking it.
        /// </summary>
        public UploadResult UploadModelPackage(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> fileIds, int buildingId, int? buildingModelId, bool surroundings, string modelName, string fileName, string externalId, string comment)
        {
            // buildingModelId is int? and goes through AddObject, so a null is forwarded as null.
            // surroundings is the only bool in the class and goes through AddAttribute<bool>.
            // Argument order in the chain follows the parameter list.
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859495103)).AddObject<List<LevelInfo>>(StringTable.mly(1859495084), levels).AddObject<List<FragmentInfo>>(StringTable.mly(1859495073), fragments).AddObject<List<string>>(StringTable.mly(1859495121), fileIds).AddAttribute<int>(StringTable.mly(1859495160), buildingId).AddObject<int?>(StringTable.mly(1859495145), buildingModelId).AddAttribute<bool>(StringTable.mly(1859494679), surroundings).AddAttribute(StringTable.mly(1859494658), modelName).AddAttribute(StringTable.mly(1859494706), fileName).AddAttribute(StringTable.mly(1859494745), externalId).AddAttribute(StringTable.mly(1859494730), comment));
            // The UploadResult that comes back carries the base id and model id that
            // GetFragmentFileIds takes, plus a Drawings list that pairs ExternalID strings with
            // int IDs.
            return (UploadResult)XmlDeserializer.ReadMember(typeof(UploadResult), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Sends site, building, optional model, external id and file name. modelId is the only
        /// nullable one and goes through AddObject. The result carries a ShowMsgBox flag with
        /// DisplayMessage and Title strings.
        /// </summary>
        public BuildingModelSelection GetBuildingModelSelection(int siteId, int buildingId, int? modelId, string externalId, string fileName)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859494777)).AddAttribute<int>(StringTable.mly(1859495593), siteId).AddAttribute<int>(StringTable.mly(1859495262), buildingId).AddObject<int?>(StringTable.mly(1859495318), modelId).AddAttribute(StringTable.mly(1859494806), externalId).AddAttribute(StringTable.mly(1859495825), fileName));
            return (BuildingModelSelection)XmlDeserializer.ReadMember(typeof(BuildingModelSelection), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Sends a request with only the entries from CreateRequest and discards the response.
        /// Nothing is stored, so this object's state is the same after the call.
        /// </summary>
        public void LoadRootElement()
        {
            ExecuteRequest(CreateRequest(StringTable.mly(1859494784)));
        }

        /// <summary>
        /// Sends one string and reads a bool. Any failure inside ExecuteRequest or ReadMember
        /// propagates to the caller instead of being turned into false.
        /// </summary>
        public bool IsRequestValid(string value)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859494835)).AddAttribute(StringTable.mly(1859494873), value));
            // The (bool) cast unboxes the object. A null from ReadMember throws
            // NullReferenceException, and a value of another type throws InvalidCastException
            // instead of reading as false.
            return (bool)XmlDeserializer.ReadMember(typeof(bool), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Sends the version string under its own name and reads a ResponseVersionInfo. Its two
        /// bool fields default to false and ExtraInformation defaults to null.
        /// </summary>
        public ResponseVersionInfo GetResponseVersionInfo(string version)
        {
            XElement response = ExecuteRequest(CreateRequest(StringTable.mly(1859494853)).AddAttribute(StringTable.mly(1859494892), version));
            return (ResponseVersionInfo)XmlDeserializer.ReadMember(typeof(ResponseVersionInfo), StringTable.mly(1859497130), ContextProvider.NullValue(), response, StringTable.mly(1859495633), null);
        }

        /// <summary>
        /// Values 1 to 4 are set explicitly and none of them is 0, so
        /// default(CADServiceCommandsCADProgramEnum) is not a named member. This is the type of the
        /// cadProgram field that goes with every request.
        /// </summary>
        public enum CADServiceCommandsCADProgramEnum
        {
            Revit = 1,
            ArchiCAD = 2,
            Navisworks = 3,
            Tekla = 4
        }

        /// <summary>
        /// Numbers jump from 5 to 20 and from 21 to 30, so the values are not contiguous and cannot
        /// serve as array indexes or be counted through. Drawing is 0, which makes it the default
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
            Sheet = 30
        }

        /// <summary>
        /// Runs from 1 to 11 with no member at 0. So a ViewBuildingModel whose FileType is never
        /// set holds 0, which matches no name, and ToString returns "0".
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
            CalbedexBIM = 11
        }

        /// <summary>
        /// InvalidValue is 0 and is therefore the default of BuildingStatus.Status. The other
        /// members run from 1 to 7 in the order they are declared.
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
            Ready = 7
        }

        /// <summary>
        /// Unknown is 0, the default. ViewSite.Applications holds a List of these, so one site can
        /// list several values, or the same value twice, since a List does not reject duplicates.
        /// </summary>
        public enum ViewSiteApplicationTypeEnum
        {
            Unknown = 0,
            CalbedexQA = 1,
            CalbedexBV = 2,
            CyvaNix = 3,
            CalbedexBP = 4,
            CalbedexFreeBIM = 5
        }

        /// <summary>
        /// Invalid is 0 and Unknown is 1, so a level whose UserType is never set reads as Invalid,
        /// not Unknown. Both LevelInfo and ViewLevel use this type.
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
            Parterre = 7
        }

        /// <summary>
        /// Invalid is 0 and is the default of any unset field of this type. SubmitCapture is the
        /// only method that sends it.
        /// </summary>
        public enum CaptureElementTypeEnum
        {
            Invalid = 0,
            Pointcloud = 1,
            Image360 = 2,
            Image2D = 3
        }

        /// <summary>
        /// Holds six independent doubles that are all 0 until set. The setters store values as
        /// given and don't check that each Min is at most its Max, so a box with XMin 5 and XMax 2
        /// is kept as it is. SubmitCapture is the only method here that takes one.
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
                    return xMin;
                }
                set
                {
                    xMin = value;
                }
            }

            public double XMax
            {
                get
                {
                    return xMax;
                }
                set
                {
                    xMax = value;
                }
            }

            public double YMin
            {
                get
                {
                    return yMin;
                }
                set
                {
                    yMin = value;
                }
            }

            public double YMax
            {
                get
                {
                    return yMax;
                }
                set
                {
                    yMax = value;
                }
            }

            public double ZMin
            {
                get
                {
                    return zMin;
                }
                set
                {
                    zMin = value;
                }
            }

            public double ZMax
            {
                get
                {
                    return zMax;
                }
                set
                {
                    zMax = value;
                }
            }
        }

        /// <summary>
        /// Returned by GetBuildingModelSelection. The three strings are null and ShowMsgBox is
        /// false until they are filled, so code that reads DisplayMessage or Title has to allow for
        /// null.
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
                    return buildingModelExternalId;
                }
                set
                {
                    buildingModelExternalId = value;
                }
            }

            public bool ShowMsgBox
            {
                get
                {
                    return showMsgBox;
                }
                set
                {
                    showMsgBox = value;
                }
            }

            public string DisplayMessage
            {
                get
                {
                    return displayMessage;
                }
                set
                {
                    displayMessage = value;
                }
            }

            public string Title
            {
                get
                {
                    return title;
                }
                set
                {
                    title = value;
                }
            }
        }

        /// <summary>
        /// Returned by GetBuildingStatus. Name and StatusDetail start as null, Status as
        /// InvalidValue and SiteRightsID as 0, so a 0 id cannot be told apart from an id that was
        /// never set.
        /// </summary>
        public class BuildingStatus
        {
            private string name;

            private BuildingStatusEnum status;

            private string statusDetail;

            private int siteRightsID;

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public BuildingStatusEnum Status
            {
                get
                {
                    return status;
                }
                set
                {
                    status = value;
                }
            }

            public string StatusDetail
            {
                get
                {
                    return statusDetail;
                }
                set
                {
                    statusDetail = value;
                }
            }

            public int SiteRightsID
            {
                get
                {
                    return siteRightsID;
                }
                set
                {
                    siteRightsID = value;
                }
            }
        }

        /// <summary>
        /// Returned by GetDrawingExportSettings. Sheets and Views are both lists of ViewFragment.
        /// Of the four members, only Rooms carries DataMember(IsRequired = false), and all four are
        /// null until assigned.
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
                    return buildingModel;
                }
                set
                {
                    buildingModel = value;
                }
            }

            public List<ViewFragment> Sheets
            {
                get
                {
                    return sheets;
                }
                set
                {
                    sheets = value;
                }
            }

            public List<ViewFragment> Views
            {
                get
                {
                    return views;
                }
                set
                {
                    views = value;
                }
            }

            /// <summary>
            /// IsRequired = false marks Rooms as optional for a data-contract serializer. The
            /// unmarked members next to it carry no DataMember attribute at all.
            /// </summary>
            [DataMember(IsRequired = false)]
            public List<ViewRoom> Rooms
            {
                get
                {
                    return rooms;
                }
                set
                {
                    rooms = value;
                }
            }
        }

        /// <summary>
        /// Travels inside FragmentInfo.Drawing on upload. OriginalElevation and Scale are double?,
        /// so a missing value stays null instead of becoming 0. Origin, UVec and VVec are class
        /// references and stay null until set, so check them before reading X, Y or Z.
        /// </summary>
        public class DrawingInfo
        {
            private string externalID;

            private string levelExternalID;

            private string name;

            private string drawingNumber;

            private bool mapped;

            /// <summary>
            /// Nullable, so 0 and "no value" stay distinct. An elevation of 0 is stored as 0, while
            /// an unset one stays null.
            /// </summary>
            private double? originalElevation;

            private DrawingInfoVec3 origin;

            private DrawingInfoVec3 uVec;

            private DrawingInfoVec3 vVec;

            private string discipline;

            private string subDiscipline;

            /// <summary>
            /// Defaults to DrawingTypeEnum.Drawing (0), so an unset Type cannot be told apart from
            /// one that was set to Drawing on purpose.
            /// </summary>
            private DrawingTypeEnum type;

            private double? scale;

            public string ExternalID
            {
                get
                {
                    return externalID;
                }
                set
                {
                    externalID = value;
                }
            }

            public string LevelExternalID
            {
                get
                {
                    return levelExternalID;
                }
                set
                {
                    levelExternalID = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public string DrawingNumber
            {
                get
                {
                    return drawingNumber;
                }
                set
                {
                    drawingNumber = value;
                }
            }

            public bool Mapped
            {
                get
                {
                    return mapped;
                }
                set
                {
                    mapped = value;
                }
            }

            public double? OriginalElevation
            {
                get
                {
                    return originalElevation;
                }
                set
                {
                    originalElevation = value;
                }
            }

            public DrawingInfoVec3 Origin
            {
                get
                {
                    return origin;
                }
                set
                {
                    origin = value;
                }
            }

            public DrawingInfoVec3 UVec
            {
                get
                {
                    return uVec;
                }
                set
                {
                    uVec = value;
                }
            }

            public DrawingInfoVec3 VVec
            {
                get
                {
                    return vVec;
                }
                set
                {
                    vVec = value;
                }
            }

            public string Discipline
            {
                get
                {
                    return discipline;
                }
                set
                {
                    discipline = value;
                }
            }

            public string SubDiscipline
            {
                get
                {
                    return subDiscipline;
                }
                set
                {
                    subDiscipline = value;
                }
            }

            public DrawingTypeEnum Type
            {
                get
                {
                    return type;
                }
                set
                {
                    type = value;
                }
            }

            /// <summary>
            /// Scale is the only optional member of DrawingInfo. It is double?, so when it is left
            /// out it stays null rather than 0.
            /// </summary>
            [DataMember(IsRequired = false)]
            public double? Scale
            {
                get
                {
                    return scale;
                }
                set
                {
                    scale = value;
                }
            }
        }

        /// <summary>
        /// Holds three doubles, all 0 by default. Because it is a class, one instance assigned to
        /// both Origin and UVec is shared, and a change made through one property shows through the
        /// other.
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
                    return x;
                }
                set
                {
                    x = value;
                }
            }

            public double Y
            {
                get
                {
                    return y;
                }
                set
                {
                    y = value;
                }
            }

            public double Z
            {
                get
                {
                    return z;
                }
                set
                {
                    z = value;
                }
            }
        }

        /// <summary>
        /// Returned by GetDrawingModelData. It pairs a ViewBuildingModel reference with the
        /// fragment's external id. BuildingModel is null until set.
        /// </summary>
        public class DrawingModelData
        {
            private ViewBuildingModel buildingModel;

            private string fragmentExternalID;

            public ViewBuildingModel BuildingModel
            {
                get
                {
                    return buildingModel;
                }
                set
                {
                    buildingModel = value;
                }
            }

            public string FragmentExternalID
            {
                get
                {
                    return fragmentExternalID;
                }
                set
                {
                    fragmentExternalID = value;
                }
            }
        }

        /// <summary>
        /// Returned by GetExportSettings. The three id fields are ints that default to 0, and the
        /// three strings default to null, so an unfilled ModelConflictMessage reads as null rather
        /// than empty.
        /// </summary>
        public class ExportSettings
        {
            private int selectedSiteID;

            private int selectedBuildingID;

            private string selectedBuildingName;

            private int selectedModelID;

            private string selectedModelName;

            private string modelConflictMessage;

            public int SelectedSiteID
            {
                get
                {
                    return selectedSiteID;
                }
                set
                {
                    selectedSiteID = value;
                }
            }

            public int SelectedBuildingID
            {
                get
                {
                    return selectedBuildingID;
                }
                set
                {
                    selectedBuildingID = value;
                }
            }

            public string SelectedBuildingName
            {
                get
                {
                    return selectedBuildingName;
                }
                set
                {
                    selectedBuildingName = value;
                }
            }

            public int SelectedModelID
            {
                get
                {
                    return selectedModelID;
                }
                set
                {
                    selectedModelID = value;
                }
            }

            public string SelectedModelName
            {
                get
                {
                    return selectedModelName;
                }
                set
                {
                    selectedModelName = value;
                }
            }

            public string ModelConflictMessage
            {
                get
                {
                    return modelConflictMessage;
                }
                set
                {
                    modelConflictMessage = value;
                }
            }
        }

        /// <summary>
        /// One upload entry in the list sent by UploadModelPackage. RoomCount, PolygonCount and
        /// GrossPolygonCount are ints that default to 0. PayloadGuid is a string rather than a
        /// Guid, so its format is not checked here. The last three members are the only optional
        /// ones.
        /// </summary>
        public class FragmentInfo
        {
            private string fileID;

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
                    return fileID;
                }
                set
                {
                    fileID = value;
                }
            }

            /// <summary>
            /// The getter returns the stored array itself, not a copy, so writing into the returned
            /// array changes this fragment's data.
            /// </summary>
            public byte[] FileData
            {
                get
                {
                    return fileData;
                }
                set
                {
                    fileData = value;
                }
            }

            public string GeometrySelection
            {
                get
                {
                    return geometrySelection;
                }
                set
                {
                    geometrySelection = value;
                }
            }

            public string BoundingVolume
            {
                get
                {
                    return boundingVolume;
                }
                set
                {
                    boundingVolume = value;
                }
            }

            public int RoomCount
            {
                get
                {
                    return roomCount;
                }
                set
                {
                    roomCount = value;
                }
            }

            public int PolygonCount
            {
                get
                {
                    return polygonCount;
                }
                set
                {
                    polygonCount = value;
                }
            }

            public bool IsMainFile
            {
                get
                {
                    return isMainFile;
                }
                set
                {
                    isMainFile = value;
                }
            }

            /// <summary>
            /// GrossPolygonCount is an int, so when it is optional and left out it stays 0 rather
            /// than null.
            /// </summary>
            [DataMember(IsRequired = false)]
            public int GrossPolygonCount
            {
                get
                {
                    return grossPolygonCount;
                }
                set
                {
                    grossPolygonCount = value;
                }
            }

            /// <summary>
            /// A string, so any text is accepted, including null.
            /// </summary>
            [DataMember(IsRequired = false)]
            public string PayloadGuid
            {
                get
                {
                    return payloadGuid;
                }
                set
                {
                    payloadGuid = value;
                }
            }

            /// <summary>
            /// Optional. When it is set, it carries a DrawingInfo with its own vectors and scale
            /// for this fragment.
            /// </summary>
            [DataMember(IsRequired = false)]
            public DrawingInfo Drawing
            {
                get
                {
                    return drawing;
                }
                set
                {
                    drawing = value;
                }
            }
        }

        /// <summary>
        /// The upload-side level record, sent as a list by UploadModelPackage. Elevation is a plain
        /// double defaulting to 0, whereas ViewLevel.Elevation is double?. The last two members are
        /// optional.
        /// </summary>
        public class LevelInfo
        {
            private string externalID;

            private string name;

            private double elevation;

            private bool has3D;

            private string defaultDrawingExternalID;

            private LevelUserTypeEnum userType;

            public string ExternalID
            {
                get
                {
                    return externalID;
                }
                set
                {
                    externalID = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public double Elevation
            {
                get
                {
                    return elevation;
                }
                set
                {
                    elevation = value;
                }
            }

            public bool Has3D
            {
                get
                {
                    return has3D;
                }
                set
                {
                    has3D = value;
                }
            }

            /// <summary>
            /// Optional. It is a string, so null means no default drawing is given.
            /// </summary>
            [DataMember(IsRequired = false)]
            public string DefaultDrawingExternalID
            {
                get
                {
                    return defaultDrawingExternalID;
                }
                set
                {
                    defaultDrawingExternalID = value;
                }
            }

            /// <summary>
            /// Optional. When it is left out it keeps LevelUserTypeEnum.Invalid (0), not Unknown
            /// (1).
            /// </summary>
            [DataMember(IsRequired = false)]
            public LevelUserTypeEnum UserType
            {
                get
                {
                    return userType;
                }
                set
                {
                    userType = value;
                }
            }
        }

        /// <summary>
        /// Returned by GetLevelMapping. Both lists are null until set. The getters return the
        /// stored list objects, so adding to them changes this object.
        /// </summary>
        public class LevelMapping
        {
            private List<ViewLevel> levels;

            private List<ResponseLevelsElevationMapping> elevationMappings;

            public List<ViewLevel> Levels
            {
                get
                {
                    return levels;
                }
                set
                {
                    levels = value;
                }
            }

            public List<ResponseLevelsElevationMapping> ElevationMappings
            {
                get
                {
                    return elevationMappings;
                }
                set
                {
                    elevationMappings = value;
                }
            }
        }

        /// <summary>
        /// Pairs an elevation with an external id. Elevation is a plain double, so an unset one
        /// reads as 0.
        /// </summary>
        public class ResponseLevelsElevationMapping
        {
            private double elevation;

            private string externalID;

            public double Elevation
            {
                get
                {
                    return elevation;
                }
                set
                {
                    elevation = value;
                }
            }

            public string ExternalID
            {
                get
                {
                    return externalID;
                }
                set
                {
                    externalID = value;
                }
            }
        }

        /// <summary>
        /// Returned by GetResponseVersionInfo. VersionValid and NewVersionAvailable both default to
        /// false, so an unfilled object reads as "not valid, nothing new".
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
                    return versionValid;
                }
                set
                {
                    versionValid = value;
                }
            }

            public bool NewVersionAvailable
            {
                get
                {
                    return newVersionAvailable;
                }
                set
                {
                    newVersionAvailable = value;
                }
            }

            public string ExtraInformation
            {
                get
                {
                    return extraInformation;
                }
                set
                {
                    extraInformation = value;
                }
            }
        }

        /// <summary>
        /// Returned by GetSiteRestrictions. It holds Max and Used counts for building polygons and
        /// drawings as separate ints; nothing here compares them or computes what is left. The
        /// three bools default to false.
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
                    return maxBuildingPolygons;
                }
                set
                {
                    maxBuildingPolygons = value;
                }
            }

            public int UsedBuildingPolygons
            {
                get
                {
                    return usedBuildingPolygons;
                }
                set
                {
                    usedBuildingPolygons = value;
                }
            }

            public int MaxDrawings
            {
                get
                {
                    return maxDrawings;
                }
                set
                {
                    maxDrawings = value;
                }
            }

            public int UsedDrawings
            {
                get
                {
                    return usedDrawings;
                }
                set
                {
                    usedDrawings = value;
                }
            }

            public bool HasElements
            {
                get
                {
                    return hasElements;
                }
                set
                {
                    hasElements = value;
                }
            }

            public bool Surroundings
            {
                get
                {
                    return surroundings;
                }
                set
                {
                    surroundings = value;
                }
            }

            /// <summary>
            /// The only optional member of SiteRestrictions. When it is left out, it stays false.
            /// </summary>
            [DataMember(IsRequired = false)]
            public bool LevelsAllowed
            {
                get
                {
                    return levelsAllowed;
                }
                set
                {
                    levelsAllowed = value;
                }
            }
        }

        /// <summary>
        /// Returned by UploadModelPackage. Its two ids fit the parameters of GetFragmentFileIds.
        /// Drawings is null until set.
        /// </summary>
        public class UploadResult
        {
            private int buildingModelBaseID;

            private int buildingModelID;

            private List<UploadResultDrawingInfo> drawings;

            public int BuildingModelBaseID
            {
                get
                {
                    return buildingModelBaseID;
                }
                set
                {
                    buildingModelBaseID = value;
                }
            }

            public int BuildingModelID
            {
                get
                {
                    return buildingModelID;
                }
                set
                {
                    buildingModelID = value;
                }
            }

            public List<UploadResultDrawingInfo> Drawings
            {
                get
                {
                    return drawings;
                }
                set
                {
                    drawings = value;
                }
            }
        }

        /// <summary>
        /// One entry of UploadResult.Drawings. It pairs the ExternalID of a drawing with an int ID
        /// that defaults to 0.
        /// </summary>
        public class UploadResultDrawingInfo
        {
            private string externalID;

            private int id;

            public string ExternalID
            {
                get
                {
                    return externalID;
                }
                set
                {
                    externalID = value;
                }
            }

            public int ID
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }
        }

        /// <summary>
        /// One item of the list from GetViewBuildings. Name and CachePath are plain strings, and
        /// Tag is the one optional member.
        /// </summary>
        public class ViewBuilding
        {
            private int buildingID;

            private int baseID;

            private string name;

            private string cachePath;

            private string tag;

            public int BuildingID
            {
                get
                {
                    return buildingID;
                }
                set
                {
                    buildingID = value;
                }
            }

            public int BaseID
            {
                get
                {
                    return baseID;
                }
                set
                {
                    baseID = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public string CachePath
            {
                get
                {
                    return cachePath;
                }
                set
                {
                    cachePath = value;
                }
            }

            /// <summary>
            /// Optional. It stays null when it is not given.
            /// </summary>
            [DataMember(IsRequired = false)]
            public string Tag
            {
                get
                {
                    return tag;
                }
                set
                {
                    tag = value;
                }
            }
        }

        /// <summary>
        /// One item of GetViewBuildingModels, and also the model referenced by
        /// DrawingExportSettings and DrawingModelData. UploadedDate is DateTime? here but DateTime
        /// in ViewFragment.
        /// </summary>
        public class ViewBuildingModel
        {
            private int id;

            private int buildingID;

            private string name;

            private string externalID;

            private bool surroundings;

            private string fileName;

            private DateTime? uploadedDate;

            private ViewFragment mainUpload;

            private FileTypeEnum fileType;

            public int ID
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }

            public int BuildingID
            {
                get
                {
                    return buildingID;
                }
                set
                {
                    buildingID = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public string ExternalID
            {
                get
                {
                    return externalID;
                }
                set
                {
                    externalID = value;
                }
            }

            public bool Surroundings
            {
                get
                {
                    return surroundings;
                }
                set
                {
                    surroundings = value;
                }
            }

            /// <summary>
            /// Optional. It stays null when it is not given.
            /// </summary>
            [DataMember(IsRequired = false)]
            public string FileName
            {
                get
                {
                    return fileName;
                }
                set
                {
                    fileName = value;
                }
            }

            /// <summary>
            /// Nullable, so a model without a date keeps null rather than DateTime.MinValue.
            /// </summary>
            [DataMember(IsRequired = false)]
            public DateTime? UploadedDate
            {
                get
                {
                    return uploadedDate;
                }
                set
                {
                    uploadedDate = value;
                }
            }

            /// <summary>
            /// A ViewFragment reference that is null until set.
            /// </summary>
            public ViewFragment MainUpload
            {
                get
                {
                    return mainUpload;
                }
                set
                {
                    mainUpload = value;
                }
            }

            /// <summary>
            /// Optional. When it is left out it stays 0, which is not a FileTypeEnum member.
            /// </summary>
            [DataMember(IsRequired = false)]
            public FileTypeEnum FileType
            {
                get
                {
                    return fileType;
                }
                set
                {
                    fileType = value;
                }
            }
        }

        /// <summary>
        /// Returned singly by GetViewCaptureGroup and as a list by GetViewCaptureGroups. ID
        /// defaults to 0 and Name to null.
        /// </summary>
        public class ViewCaptureGroup
        {
            private int id;

            private string name;

            public int ID
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }
        }

        /// <summary>
        /// Used for DrawingExportSettings.Sheets and Views and for ViewBuildingModel.MainUpload.
        /// UploadedDate is a non-nullable DateTime, so an unset one reads as DateTime.MinValue, not
        /// null.
        /// </summary>
        public class ViewFragment
        {
            private string fileName;

            private string externalID;

            private string geometrySelection;

            private string boundingVolume;

            private DateTime uploadedDate;

            private bool isMainFile;

            private string packagePath;

            private string sheetName;

            private string drawingExternalID;

            public string FileName
            {
                get
                {
                    return fileName;
                }
                set
                {
                    fileName = value;
                }
            }

            public string ExternalID
            {
                get
                {
                    return externalID;
                }
                set
                {
                    externalID = value;
                }
            }

            public string GeometrySelection
            {
                get
                {
                    return geometrySelection;
                }
                set
                {
                    geometrySelection = value;
                }
            }

            public string BoundingVolume
            {
                get
                {
                    return boundingVolume;
                }
                set
                {
                    boundingVolume = value;
                }
            }

            public DateTime UploadedDate
            {
                get
                {
                    return uploadedDate;
                }
                set
                {
                    uploadedDate = value;
                }
            }

            public bool IsMainFile
            {
                get
                {
                    return isMainFile;
                }
                set
                {
                    isMainFile = value;
                }
            }

            public string PackagePath
            {
                get
                {
                    return packagePath;
                }
                set
                {
                    packagePath = value;
                }
            }

            public string SheetName
            {
                get
                {
                    return sheetName;
                }
                set
                {
                    sheetName = value;
                }
            }

            public string DrawingExternalID
            {
                get
                {
                    return drawingExternalID;
                }
                set
                {
                    drawingExternalID = value;
                }
            }
        }

        /// <summary>
        /// Read through LevelMapping.Levels. Elevation is double?, so a level without an elevation
        /// keeps null instead of 0. UserType defaults to Invalid.
        /// </summary>
        public class ViewLevel
        {
            private string name;

            private string externalID;

            private double? elevation;

            private string defaultDrawingName;

            private string defaultDrawingExternalID;

            private LevelUserTypeEnum userType;

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public string ExternalID
            {
                get
                {
                    return externalID;
                }
                set
                {
                    externalID = value;
                }
            }

            public double? Elevation
            {
                get
                {
                    return elevation;
                }
                set
                {
                    elevation = value;
                }
            }

            public string DefaultDrawingName
            {
                get
                {
                    return defaultDrawingName;
                }
                set
                {
                    defaultDrawingName = value;
                }
            }

            public string DefaultDrawingExternalID
            {
                get
                {
                    return defaultDrawingExternalID;
                }
                set
                {
                    defaultDrawingExternalID = value;
                }
            }

            public LevelUserTypeEnum UserType
            {
                get
                {
                    return userType;
                }
                set
                {
                    userType = value;
                }
            }
        }

        /// <summary>
        /// Listed in DrawingExportSettings.Rooms. Both members are plain strings that default to
        /// null.
        /// </summary>
        public class ViewRoom
        {
            private string name;

            private string uniqueID;

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public string UniqueID
            {
                get
                {
                    return uniqueID;
                }
                set
                {
                    uniqueID = value;
                }
            }
        }

        /// <summary>
        /// One item of GetViewSites. Applications is a list and may hold several
        /// ViewSiteApplicationTypeEnum values. ID and AdminSiteRightsID default to 0, and ProxyUrl
        /// is the one optional member.
        /// </summary>
        public class ViewSite
        {
            private int id;

            private string name;

            private List<ViewSiteApplicationTypeEnum> applications;

            private int adminSiteRightsID;

            private string proxyUrl;

            public int ID
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public List<ViewSiteApplicationTypeEnum> Applications
            {
                get
                {
                    return applications;
                }
                set
                {
                    applications = value;
                }
            }

            public int AdminSiteRightsID
            {
                get
                {
                    return adminSiteRightsID;
                }
                set
                {
                    adminSiteRightsID = value;
                }
            }

            /// <summary>
            /// Optional. It stays null when it is not given.
            /// </summary>
            [DataMember(IsRequired = false)]
            public string ProxyUrl
            {
                get
                {
                    return proxyUrl;
                }
                set
                {
                    proxyUrl = value;
                }
            }
        }
    }
}
