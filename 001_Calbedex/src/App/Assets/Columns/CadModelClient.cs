/*
 * Wraps a set of remote commands behind typed C# methods and defines the plain data types those
 * commands send and receive. Every public request method starts from BuildRequest, which creates a
 * RequestBuilder for one command name and the client's apiVersion and attaches the access token
 * and CAD program fixed at construction. The method then chains its own arguments onto that
 * builder and hands it to the inherited ExecuteRequest. When the command returns data, the method
 * reads a typed value out of the XElement reply with Serializer.ReadMember and casts it. The
 * nested classes hold values only, with no logic, and the nested enums fix the numeric codes used
 * for statuses, file types, drawing types and similar choices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;
namespace App.Assets.Columns
{
    /// <summary>
    /// The client is bound to one access token and one CAD program value. Both are set only in the
    /// constructor and are read again on every request through BuildRequest, so sending with a
    /// different token or program needs a new instance. The class keeps no other per-request state
    /// between calls.
    /// </summary>
    internal class CadModelClient : XmlApiClientBase
    {
        /// <summary>
        /// Forwarded with every command by BuildRequest. It is not checked for null or empty here,
        /// so whatever the caller passes is sent unchanged.
        /// </summary>
        protected string accessToken;

        /// <summary>
        /// BuildRequest adds this value with AddObject rather than AddAttribute, so the enum goes
        /// through the builder's object path instead of being written as a plain attribute value.
        /// </summary>
        protected CADServiceCommandsCADProgramEnum cadProgram;

        /// <summary>
        /// Passed to every RequestBuilder this class creates. It starts at 1 and nothing in this
        /// class changes it. Because it is protected and not readonly, a subclass can change it,
        /// and every request built afterwards then carries the new number.
        /// </summary>
        protected int apiVersion = 1;

        /// <summary>
        /// serviceUrl and proxyUrl go straight to the base constructor together with a fixed false,
        /// and proxyUrl is null when omitted. The token and program are stored afterwards without
        /// validation, so a null token only shows up when a request is built.
        /// </summary>
        public CadModelClient(string accessToken, CADServiceCommandsCADProgramEnum cadProgram, string serviceUrl, string proxyUrl = null) : base(serviceUrl, proxyUrl, false)
        {
            this.accessToken = accessToken;
            this.cadProgram = cadProgram;
        }

        /// <summary>
        /// This is the shared first step of every request method in this class. It fixes the
        /// command name and apiVersion, adds the token as an attribute and the program as an
        /// object, and returns the same builder so the caller can keep chaining. An entry that
        /// every command must carry belongs here, because no request method builds its
        /// RequestBuilder directly.
        /// </summary>
        protected XmlApiClientBase.RequestBuilder BuildRequest(string command)
        {
            XmlApiClientBase.RequestBuilder builder = new XmlApiClientBase.RequestBuilder(command, apiVersion);
            builder.AddAttribute(StringResolver.Resolve(539591351), accessToken);
            builder.AddObject(StringResolver.Resolve(539591340), cadProgram);
            return builder;
        }

        /// <summary>
        /// Sends one capture element and ignores the reply, so the caller sees failure only through
        /// what ExecuteRequest raises. The two JSON arguments are forwarded as strings with no
        /// parsing here. buildingId goes through AddAttribute, while captureType, captureDate and
        /// the AppAABB extents go through AddObject.
        /// </summary>
        public void PostCaptureElement(string propertiesJson, int buildingId, string captureElementJson, CaptureElementTypeEnum captureType, DateTime captureDate, AppAABB extents)
        {
            ExecuteRequest(BuildRequest(StringResolver.Resolve(539591326))
                .AddAttribute(StringResolver.Resolve(539591299), propertiesJson)
                .AddAttribute(StringResolver.Resolve(539591409), buildingId)
                .AddAttribute(StringResolver.Resolve(539591395), captureElementJson)
                .AddObject(StringResolver.Resolve(539591374), captureType)
                .AddObject(StringResolver.Resolve(539591231), captureDate)
                .AddObject(StringResolver.Resolve(539591211), extents));
        }

        /// <summary>
        /// Sends id and type as attributes and reads back a single ViewCaptureGroup. The resolved
        /// name used for id here is reused for the id argument of GetViewCaptureGroups,
        /// GetViewBuildings, GetExportSettings, GetDrawingModelData and GetBuildingModelSelection.
        /// </summary>
        public ViewCaptureGroup GetViewCaptureGroup(int id, string type)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539591200))
                .AddAttribute(StringResolver.Resolve(539591178), id)
                .AddAttribute(StringResolver.Resolve(539591293), type));
            // Every typed method in this class reads its reply the same way. ReadMember gets the
            // target type, two fixed resolved names, NullValue() and the reply element, and the
            // result is cast to the target type. Only the type argument and the cast differ from
            // method to method, so a new command that returns data can copy this line.
            return (ViewCaptureGroup)Serializer.ReadMember(typeof(ViewCaptureGroup), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// This is the list form of GetViewCaptureGroup. It sends only the id, under the same
        /// resolved name, and reads the reply as a List of ViewCaptureGroup.
        /// </summary>
        public List<ViewCaptureGroup> GetViewCaptureGroups(int id)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539591267))
                .AddAttribute(StringResolver.Resolve(539591178), id));
            return (List<ViewCaptureGroup>)Serializer.ReadMember(typeof(List<ViewCaptureGroup>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// skip and batch are sent as attributes exactly as given. Nothing here rejects negative or
        /// zero values, so a call such as skip -1, batch 0 is forwarded unchanged. The reply is
        /// read as a List of string.
        /// </summary>
        public List<string> GetStringList(int skip, int batch)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539591238))
                .AddAttribute(StringResolver.Resolve(539591086), skip)
                .AddAttribute(StringResolver.Resolve(539591074), batch));
            return (List<string>)Serializer.ReadMember(typeof(List<string>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// buildingId travels under a resolved name that differs from the one used for id in
        /// GetViewCaptureGroup and GetViewBuildings. When adding a command, the two integer keys
        /// are therefore not interchangeable. GetBuildingStatus, GetDrawingExportSettings,
        /// GetLevelMapping, GetSiteRestrictions and GetBuildingModelSelection reuse this same
        /// buildingId name.
        /// </summary>
        public List<ViewBuildingModel> GetViewBuildingModels(int buildingId)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539591061))
                .AddAttribute(StringResolver.Resolve(539591165), buildingId));
            return (List<ViewBuildingModel>)Serializer.ReadMember(typeof(List<ViewBuildingModel>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Sends only buildingId and reads a single BuildingStatus. Its Status member is an enum
        /// whose 0 value is InvalidValue.
        /// </summary>
        public BuildingStatus GetBuildingStatus(int buildingId)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539591148))
                .AddAttribute(StringResolver.Resolve(539591165), buildingId));
            return (BuildingStatus)Serializer.ReadMember(typeof(BuildingStatus), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// levelMappingId is an int? and goes through AddObject, so a null mapping reaches the
        /// builder as null rather than being rejected here. GetExportSettings uses the same
        /// resolved name for a non-nullable int passed through AddAttribute.
        /// </summary>
        public DrawingExportSettings GetDrawingExportSettings(int buildingId, int? levelMappingId)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539591124))
                .AddAttribute(StringResolver.Resolve(539591165), buildingId)
                .AddObject(StringResolver.Resolve(539590965), levelMappingId));
            return (DrawingExportSettings)Serializer.ReadMember(typeof(DrawingExportSettings), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Sends four values: id, the current site name, a revision string and a level mapping id.
        /// Unlike GetDrawingExportSettings, GetLevelMapping and GetBuildingModelSelection,
        /// levelMappingId here cannot be null, so the caller must supply a concrete number. The
        /// revision name is the same one GetBuildingModelSelection uses.
        /// </summary>
        public ExportSettings GetExportSettings(int id, string currentSiteName, string revision, int levelMappingId)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539590943))
                .AddAttribute(StringResolver.Resolve(539591178), id)
                .AddAttribute(StringResolver.Resolve(539590919), currentSiteName)
                .AddAttribute(StringResolver.Resolve(539591474), revision)
                .AddAttribute(StringResolver.Resolve(539590965), levelMappingId));
            return (ExportSettings)Serializer.ReadMember(typeof(ExportSettings), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Same arguments as GetDrawingExportSettings, buildingId plus an optional levelMappingId
        /// through AddObject, but a different command. The reply is read as a LevelMapping holding
        /// two separate lists.
        /// </summary>
        public LevelMapping GetLevelMapping(int buildingId, int? levelMappingId)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539591023))
                .AddAttribute(StringResolver.Resolve(539591165), buildingId)
                .AddObject(StringResolver.Resolve(539590965), levelMappingId));
            return (LevelMapping)Serializer.ReadMember(typeof(LevelMapping), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Sends the numeric id together with a drawing's string ExternalID. The reply pairs a
        /// ViewBuildingModel with a fragment ExternalID string.
        /// </summary>
        public DrawingModelData GetDrawingModelData(int id, string drawingExternalId)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539591007))
                .AddAttribute(StringResolver.Resolve(539591178), id)
                .AddAttribute(StringResolver.Resolve(539590981), drawingExternalId));
            return (DrawingModelData)Serializer.ReadMember(typeof(DrawingModelData), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Sends only id and reads a List of ViewBuilding.
        /// </summary>
        public List<ViewBuilding> GetViewBuildings(int id)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539590829))
                .AddAttribute(StringResolver.Resolve(539591178), id));
            return (List<ViewBuilding>)Serializer.ReadMember(typeof(List<ViewBuilding>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// ifcExport is an int? added with AddObject, as in UploadFragments, so both null and a
        /// number are accepted by this method and forwarded as given. The reply is read as
        /// SiteRestrictions.
        /// </summary>
        public SiteRestrictions GetSiteRestrictions(int buildingId, int? ifcExport)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539590806))
                .AddAttribute(StringResolver.Resolve(539591165), buildingId)
                .AddObject(StringResolver.Resolve(539590908), ifcExport));
            return (SiteRestrictions)Serializer.ReadMember(typeof(SiteRestrictions), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Apart from RequestCacheReset, this is the only command with no per-call arguments, so
        /// the token and program added by BuildRequest are all it sends. The reply is read as a
        /// List of ViewSite.
        /// </summary>
        public List<ViewSite> GetViewSites()
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539590886)));
            return (List<ViewSite>)Serializer.ReadMember(typeof(List<ViewSite>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Forwards the timeStamp string untouched and ignores the reply. No format is checked
        /// here, so the string must already be in whatever form the command expects.
        /// </summary>
        public void RemoveSiteEntry(string timeStamp)
        {
            ExecuteRequest(BuildRequest(StringResolver.Resolve(539590867))
                .AddAttribute(StringResolver.Resolve(539590852), timeStamp));
        }

        /// <summary>
        /// Same shape as RemoveSiteEntry, but with a version string under its own resolved name.
        /// Nothing is read back.
        /// </summary>
        public void RemoveBuildingEntry(string version)
        {
            ExecuteRequest(BuildRequest(StringResolver.Resolve(539590714))
                .AddAttribute(StringResolver.Resolve(539590695), version));
        }

        /// <summary>
        /// Packs a whole upload into one command. The level list, the fragment list (each
        /// FragmentInfo holding its own FileData bytes), the add-on database names and the nullable
        /// ifcExport go through AddObject. buildingId, reUpload, modelGuid, cadVersion and the
        /// source file path and name go through AddAttribute. The reply is read as UploadResult,
        /// which holds the resulting model ids and drawing ids.
        /// </summary>
        public UploadResult UploadFragments(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> addonDatabases, int buildingId, int? ifcExport, bool reUpload, string modelGuid, string cadVersion, string sourceFilePath, string sourceFileName)
        {
            // The buildingId name used here differs from the one the read commands use for
            // buildingId, and cadVersion also differs from the name in GetResponseVersion. Reusing
            // names across commands needs checking against these exact keys.
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539590684)).AddObject(StringResolver.Resolve(539590671), levels).AddObject(StringResolver.Resolve(539590658), fragments).AddObject(StringResolver.Resolve(539590770), addonDatabases).AddAttribute(StringResolver.Resolve(539590747), buildingId).AddObject(StringResolver.Resolve(539590730), ifcExport).AddAttribute(StringResolver.Resolve(539592628), reUpload).AddAttribute(StringResolver.Resolve(539592609), modelGuid).AddAttribute(StringResolver.Resolve(539592593), cadVersion).AddAttribute(StringResolver.Resolve(539592698), sourceFilePath).AddAttribute(StringResolver.Resolve(539592681), sourceFileName));
            return (UploadResult)Serializer.ReadMember(typeof(UploadResult), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Sends an id and a buildingId, a nullable level mapping through AddObject, a default
        /// model ExternalID and a revision. The id, buildingId, levelMappingId and revision names
        /// are the same ones the other commands use. The reply is read as a BuildingModelSelection,
        /// which carries a model ExternalID and message fields.
        /// </summary>
        public BuildingModelSelection GetBuildingModelSelection(int id, int buildingId, int? levelMappingId, string defaultModelExternalId, string revision)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539592666)).AddAttribute(StringResolver.Resolve(539591178), id).AddAttribute(StringResolver.Resolve(539591165), buildingId).AddObject(StringResolver.Resolve(539590965), levelMappingId).AddAttribute(StringResolver.Resolve(539592501), defaultModelExternalId).AddAttribute(StringResolver.Resolve(539591474), revision));
            return (BuildingModelSelection)Serializer.ReadMember(typeof(BuildingModelSelection), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Sends the command with only the shared token and program and does not read the reply.
        /// Returning without an exception from ExecuteRequest is the only outcome the caller sees.
        /// </summary>
        public void RequestCacheReset()
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539592483)));
        }

        /// <summary>
        /// applicationName is the only argument. The reply is read as a bool and unboxed directly
        /// with a cast, unlike the other methods, which cast to reference types.
        /// </summary>
        public bool IsFlagEnabled(string applicationName)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539592464))
                .AddAttribute(StringResolver.Resolve(539592570), applicationName));
            return (bool)Serializer.ReadMember(typeof(bool), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// Sends cadVersion and reads a ResponseVersionInfo, which holds two independent flags and
        /// a free-text string. Nothing in this class acts on the flags.
        /// </summary>
        public ResponseVersionInfo GetResponseVersion(string cadVersion)
        {
            XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539592550))
                .AddAttribute(StringResolver.Resolve(539592527), cadVersion));
            return (ResponseVersionInfo)Serializer.ReadMember(typeof(ResponseVersionInfo), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
        }

        /// <summary>
        /// An axis-aligned box stored as a separate minimum and maximum on each axis, and sent as
        /// the extents of PostCaptureElement. Nothing checks that a minimum is at most its maximum.
        /// For example, a box from x 0 to 10, y 0 to 5 and z 0 to 3 is XMin 0, XMax 10, YMin 0,
        /// YMax 5, ZMin 0, ZMax 3, and swapped values would be sent as given. A new instance has
        /// all six at 0.0.
        /// </summary>
        public class AppAABB
        {
            /// <summary>
            /// Each backing field in these nested classes is exposed one-to-one by a property
            /// below, with no conversion or validation in either accessor.
            /// </summary>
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
        /// The reply of GetBuildingModelSelection: a model ExternalID plus a bool and two strings.
        /// The class does not link ShowMsgBox to DisplayMessage or Title, so either can be set
        /// without the others, and a new instance has the flag false and all strings null.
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
        /// The reply of GetBuildingStatus, holding a name, an enum status, a detail string and a
        /// site rights id.
        /// </summary>
        public class BuildingStatus
        {
            private string name;

            /// <summary>
            /// A new instance holds 0, which is BuildingStatusEnum.InvalidValue, until a value is
            /// assigned.
            /// </summary>
            private BuildingStatusEnum status;

            private string statusDetail;

            private int siteRightsId;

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
                    return siteRightsId;
                }

                set
                {
                    siteRightsId = value;
                }
            }
        }

        /// <summary>
        /// The reply of GetDrawingExportSettings: one building model, two ViewFragment lists for
        /// sheets and views, and a room list. Rooms is the only member declared with DataMember
        /// IsRequired = false, so a reply may lack it. In that case the property stays null while
        /// the other lists may be filled.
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
            /// IsRequired = false marks this member as optional, so code reading Rooms should allow
            /// for null.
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
        /// Describes a drawing attached to an uploaded fragment through FragmentInfo.Drawing. It
        /// holds identifiers and naming fields, a level ExternalID, a mapped flag, and an origin
        /// point with two vectors given as DrawingInfoVec3. OriginalElevation and Scale are
        /// nullable, so "no value" stays distinct from 0. Scale is the only member declared not
        /// required.
        /// </summary>
        public class DrawingInfo
        {
            private string externalId;

            private string levelExternalId;

            private string name;

            private string drawingNumber;

            private bool mapped;

            /// <summary>
            /// Nullable, so an unknown elevation is null rather than 0.0, which would be a real
            /// elevation.
            /// </summary>
            private double? originalElevation;

            /// <summary>
            /// Origin, UVec and VVec are references and start as null on a new instance, so code
            /// that reads X, Y or Z must first make sure each one was assigned.
            /// </summary>
            private DrawingInfoVec3 origin;

            private DrawingInfoVec3 uVec;

            private DrawingInfoVec3 vVec;

            private string discipline;

            private string subDiscipline;

            /// <summary>
            /// Starts at DrawingTypeEnum.Drawing, value 0, when not assigned, so an unset type
            /// cannot be told apart from an explicit Drawing.
            /// </summary>
            private DrawingTypeEnum type;

            private double? scale;

            public string ExternalID
            {
                get
                {
                    return externalId;
                }

                set
                {
                    externalId = value;
                }
            }

            public string LevelExternalID
            {
                get
                {
                    return levelExternalId;
                }

                set
                {
                    levelExternalId = value;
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
            /// IsRequired = false marks Scale as optional. Together with its nullable type, this
            /// lets a drawing travel with no scale at all.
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
        /// Three doubles used for DrawingInfo's Origin, UVec and VVec. Because this is a class, it
        /// is a reference type: one instance assigned to two of those properties is shared, and
        /// changing X through one shows through the other. A new instance has all three components
        /// at 0.0.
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
        /// The reply of GetDrawingModelData: the building model that holds a drawing, plus the
        /// ExternalID of the fragment inside it. Either may be null if the reply does not fill it.
        /// </summary>
        public class DrawingModelData
        {
            private ViewBuildingModel buildingModel;

            private string fragmentExternalId;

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
                    return fragmentExternalId;
                }

                set
                {
                    fragmentExternalId = value;
                }
            }
        }

        /// <summary>
        /// The reply of GetExportSettings: selected site, building and model ids with their names,
        /// and a conflict message string. The ids are plain ints, so an unset one reads as 0 rather
        /// than null.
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
                    return selectedSiteId;
                }

                set
                {
                    selectedSiteId = value;
                }
            }

            public int SelectedBuildingID
            {
                get
                {
                    return selectedBuildingId;
                }

                set
                {
                    selectedBuildingId = value;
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
                    return selectedModelId;
                }

                set
                {
                    selectedModelId = value;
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
        /// One piece of a model sent in the fragments list of UploadFragments. It carries the raw
        /// file bytes, selection and bounding strings, room and polygon counts, a main-file flag,
        /// and an optional payload GUID and DrawingInfo. GrossPolygonCount, PayloadGuid and Drawing
        /// are declared not required. Nothing here relates PolygonCount to GrossPolygonCount or
        /// checks that the counts are non-negative.
        /// </summary>
        public class FragmentInfo
        {
            private string fileId;

            /// <summary>
            /// The setter stores the caller's array by reference, so changing that array after
            /// assignment changes what this object will send.
            /// </summary>
            private byte[] fileData;

            private string geometrySelection;

            private string boundingVolume;

            private int roomCount;

            private int polygonCount;

            /// <summary>
            /// A separate bool per fragment. Nothing in this class or in UploadFragments makes sure
            /// exactly one fragment in a list has it set.
            /// </summary>
            private bool isMainFile;

            private int grossPolygonCount;

            private string payloadGuid;

            private DrawingInfo drawing;

            public string FileID
            {
                get
                {
                    return fileId;
                }

                set
                {
                    fileId = value;
                }
            }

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
            /// IsRequired = false marks this member and the two that follow as optional. An unset
            /// GrossPolygonCount still reads as 0 because it is a plain int.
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
        /// One level sent in the levels list of UploadFragments. Elevation is a non-nullable double
        /// here, unlike ViewLevel.Elevation, so every uploaded level carries a number and an unset
        /// one reads as 0.0. DefaultDrawingExternalID and UserType are declared not required, and
        /// UserType starts at LevelUserTypeEnum.Invalid (0) unless assigned.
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
                    return externalId;
                }

                set
                {
                    externalId = value;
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

            [DataMember(IsRequired = false)]
            public string DefaultDrawingExternalID
            {
                get
                {
                    return defaultDrawingExternalId;
                }

                set
                {
                    defaultDrawingExternalId = value;
                }
            }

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
        /// The reply of GetLevelMapping: a list of ViewLevel and a list of elevation mappings. The
        /// two lists are independent. Both element types carry an ExternalID string, which is the
        /// only shared key visible here if a caller needs to pair them up.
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
        /// Pairs a non-nullable elevation with an ExternalID string, and is used as an element of
        /// LevelMapping.ElevationMappings.
        /// </summary>
        public class ResponseLevelsElevationMapping
        {
            private double elevation;

            private string externalId;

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
                    return externalId;
                }

                set
                {
                    externalId = value;
                }
            }
        }

        /// <summary>
        /// The reply of GetResponseVersion. VersionValid and NewVersionAvailable are separate flags
        /// with no rule between them here, so any of the four combinations can arrive, together
        /// with optional text in ExtraInformation.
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
        /// The reply of GetSiteRestrictions: maximum and used counts for polygons and drawings,
        /// plus three bool flags. The class does not compare used against maximum. For example,
        /// MaxDrawings 500 and UsedDrawings 480 are just two numbers here, and a remaining count of
        /// 500 − 480 = 20 would have to be computed by the caller. LevelsAllowed is the only member
        /// declared not required and reads false when absent.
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
        /// The reply of UploadFragments: the base id and id of the resulting building model, and a
        /// list of drawing results. Each UploadResultDrawingInfo pairs an ExternalID string with an
        /// int ID. DrawingInfo also carries an ExternalID, which is the only link between the two
        /// types visible here.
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
                    return buildingModelBaseId;
                }

                set
                {
                    buildingModelBaseId = value;
                }
            }

            public int BuildingModelID
            {
                get
                {
                    return buildingModelId;
                }

                set
                {
                    buildingModelId = value;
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
        /// A drawing ExternalID together with the numeric ID returned for it, used as an element of
        /// UploadResult.Drawings.
        /// </summary>
        public class UploadResultDrawingInfo
        {
            private string externalId;

            private int id;

            public string ExternalID
            {
                get
                {
                    return externalId;
                }

                set
                {
                    externalId = value;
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
        /// An element of the reply of GetViewBuildings, holding two ids, a name, a cache path
        /// string and an optional Tag. Tag is the only member declared not required, so it may be
        /// null.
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
                    return buildingId;
                }

                set
                {
                    buildingId = value;
                }
            }

            public int BaseID
            {
                get
                {
                    return baseId;
                }

                set
                {
                    baseId = value;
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
        /// A building model as returned in GetViewBuildingModels and embedded in
        /// DrawingExportSettings and DrawingModelData. UploadedDate is nullable here, while
        /// ViewFragment.UploadedDate is not. FileName, UploadedDate and FileType are declared not
        /// required. FileType has no named member for 0, so an unset value reads as a bare 0.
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

            /// <summary>
            /// A reference to a ViewFragment that is null unless the reply supplies it, so it must
            /// be checked before its members are read.
            /// </summary>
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
                    return buildingId;
                }

                set
                {
                    buildingId = value;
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
                    return externalId;
                }

                set
                {
                    externalId = value;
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
        /// An id and name pair, read by GetViewCaptureGroup and GetViewCaptureGroups.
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
        /// A stored file of a model, used in the Sheets and Views lists of DrawingExportSettings
        /// and as ViewBuildingModel.MainUpload. It repeats the GeometrySelection, BoundingVolume
        /// and IsMainFile fields of FragmentInfo, but has no file bytes. It adds a package path, a
        /// sheet name and a drawing ExternalID.
        /// </summary>
        public class ViewFragment
        {
            private string fileName;

            private string externalId;

            private string geometrySelection;

            private string boundingVolume;

            /// <summary>
            /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than
            /// null, unlike ViewBuildingModel.UploadedDate.
            /// </summary>
            private System.DateTime uploadedDate;

            private bool isMainFile;

            private string packagePath;

            private string sheetName;

            private string drawingExternalId;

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
                    return externalId;
                }

                set
                {
                    externalId = value;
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

            public System.DateTime UploadedDate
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
                    return drawingExternalId;
                }

                set
                {
                    drawingExternalId = value;
                }
            }
        }

        /// <summary>
        /// An element of LevelMapping.Levels. Elevation is nullable here, so a level with no
        /// elevation is null instead of 0.0, unlike LevelInfo.Elevation on the upload side.
        /// UserType starts at LevelUserTypeEnum.Invalid when not assigned.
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
                    return externalId;
                }

                set
                {
                    externalId = value;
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
                    return defaultDrawingExternalId;
                }

                set
                {
                    defaultDrawingExternalId = value;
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
        /// A room name and unique id, used as an element of DrawingExportSettings.Rooms.
        /// </summary>
        public class ViewRoom
        {
            private string name;

            private string uniqueId;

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
                    return uniqueId;
                }

                set
                {
                    uniqueId = value;
                }
            }
        }

        /// <summary>
        /// An element of the reply of GetViewSites, holding an id, a name, the list of application
        /// types enabled for the site, an admin site rights id and an optional ProxyUrl string.
        /// Applications is null unless the reply fills it, and ProxyUrl is the only member declared
        /// not required.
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
                    return adminSiteRightsId;
                }

                set
                {
                    adminSiteRightsId = value;
                }
            }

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

        /// <summary>
        /// 0 is InvalidValue, so a BuildingStatus whose Status was never set reads as InvalidValue.
        /// The named states run from 1 to 7 with no gaps, and renumbering them would change the
        /// value each name maps to.
        /// </summary>
        public enum BuildingStatusEnum : int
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
        /// The values start at 1 and there is no member for 0. default of this enum is therefore an
        /// unnamed 0, and the value passed to the constructor should be one of the four named
        /// members.
        /// </summary>
        public enum CADServiceCommandsCADProgramEnum : int
        {
            Revit = 1,
            ArchiCAD = 2,
            Navisworks = 3,
            Tekla = 4,
        }

        /// <summary>
        /// Invalid is 0, so an unset capture type equals Invalid. The three real kinds are 1 to 3.
        /// </summary>
        public enum CaptureElementTypeEnum : int
        {
            Invalid = 0,
            Pointcloud = 1,
            Image360 = 2,
            Image2D = 3,
        }

        /// <summary>
        /// The values are not contiguous: 0 to 5, then 20 and 21, then 30. A number such as 6 or 25
        /// matches no member. An unset value reads as Drawing, because Drawing is 0.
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
        /// Starts at 1 with no zero member and runs to 11 without gaps. A default or unset
        /// FileTypeEnum, as in a fresh ViewBuildingModel, is therefore an unnamed 0.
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
        /// Invalid (0) and Unknown (1) are separate values, so "not set" and "set to unknown" can
        /// be told apart. LevelInfo and ViewLevel both start at Invalid.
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
        /// Unknown is 0, so an unset element reads as Unknown. The named application types run from
        /// 1 to 5.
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
