/*
 * Plain data-transfer classes for the RPC layer. They cover levels and their elevations, building
 * and building-model views, uploaded file fragments, upload results, version checks and site
 * limits. Every class is only private backing fields behind public get/set properties, with no
 * validation, defaults or side effects, so a value that is set is read back unchanged and an unset
 * member keeps its CLR default (null, 0, false, or the enum's zero value). The classes link by
 * type: LevelMapping holds ViewLevel and ResponseLevelsElevationMapping lists, UploadResult holds
 * UploadResultDrawingInfo entries, and ViewBuildingModel holds a ViewFragment. A few properties
 * carry DataMemberAttribute with IsRequired = false, which declares them optional for
 * data-contract serialization.
 */
namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Describes one level. Elevation is a plain double here, so a level whose elevation was never
    /// set reads as 0.0 and cannot be told apart from a real ground-level value. ViewLevel keeps
    /// Elevation nullable and can make that distinction, so copying from ViewLevel into this class
    /// needs a choice for the null case.
    /// </summary>
    public class LevelInfo
    {
        /// <summary>
        /// Backs the ExternalID property even though the field and property names differ, so a text
        /// search for either name alone finds only half of the uses.
        /// </summary>
        private string id_field;

        private string name_field;

        private double elevation_field;

        private bool has3D_field;

        private string defaultDrawingExternalID_field;

        /// <summary>
        /// Enum-typed, so an instance that never had UserType assigned holds the enum's zero value,
        /// whichever member has it.
        /// </summary>
        private LevelUserTypeEnum userType_field;

        public string ExternalID
        {
            get
            {
                return this.id_field;
            }
            set
            {
                this.id_field = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name_field;
            }
            set
            {
                this.name_field = value;
            }
        }

        public double Elevation
        {
            get
            {
                return this.elevation_field;
            }
            set
            {
                this.elevation_field = value;
            }
        }

        public bool Has3D
        {
            get
            {
                return this.has3D_field;
            }
            set
            {
                this.has3D_field = value;
            }
        }

        /// <summary>
        /// IsRequired = false marks this member as optional for data-contract serialization, so a
        /// payload that omits it leaves the field at null rather than failing.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string DefaultDrawingExternalID
        {
            get
            {
                return this.defaultDrawingExternalID_field;
            }
            set
            {
                this.defaultDrawingExternalID_field = value;
            }
        }

        /// <summary>
        /// Also optional; when a payload omits it, the property keeps the enum's zero value, the
        /// same as an instance built in code without setting it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public LevelUserTypeEnum UserType
        {
            get
            {
                return this.userType_field;
            }
            set
            {
                this.userType_field = value;
            }
        }
    }

    /// <summary>
    /// Groups two independent lists. Nothing here links a ViewLevel to its
    /// ResponseLevelsElevationMapping; the only key both shapes offer is their ExternalID string.
    /// Both lists are null until assigned, which is not the same as empty, so readers must check
    /// for null before iterating.
    /// </summary>
    public class LevelMapping
    {
        private System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.ViewLevel> levels_field;

        private System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.ResponseLevelsElevationMapping> elevationMappings_field;

        /// <summary>
        /// The setter stores the caller's list reference as is, so later changes made through
        /// either reference are seen by both.
        /// </summary>
        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.ViewLevel> Levels
        {
            get
            {
                return this.levels_field;
            }
            set
            {
                this.levels_field = value;
            }
        }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.ResponseLevelsElevationMapping> ElevationMappings
        {
            get
            {
                return this.elevationMappings_field;
            }
            set
            {
                this.elevationMappings_field = value;
            }
        }
    }


    /// <summary>
    /// A single elevation and ExternalID pair. As in LevelInfo, ExternalID is backed by a field
    /// named id_field, and Elevation is a non-nullable double, so 0.0 is the unset value.
    /// </summary>
    public class ResponseLevelsElevationMapping
    {
        private double elevation_field;

        private string id_field;

        public double Elevation
        {
            get
            {
                return this.elevation_field;
            }
            set
            {
                this.elevation_field = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.id_field;
            }
            set
            {
                this.id_field = value;
            }
        }
    }


    /// <summary>
    /// Holds three independent values. Nothing here ties them together, so any combination can be
    /// stored, such as VersionValid false with NewVersionAvailable true. ExtraInformation is free
    /// text and is null when unset.
    /// </summary>
    public class ResponseVersionInfo
    {
        private bool versionValid_field;

        private bool newVersionAvailable_field;

        private string extraInformation_field;

        public bool VersionValid
        {
            get
            {
                return this.versionValid_field;
            }
            set
            {
                this.versionValid_field = value;
            }
        }

        public bool NewVersionAvailable
        {
            get
            {
                return this.newVersionAvailable_field;
            }
            set
            {
                this.newVersionAvailable_field = value;
            }
        }

        public string ExtraInformation
        {
            get
            {
                return this.extraInformation_field;
            }
            set
            {
                this.extraInformation_field = value;
            }
        }
    }


    /// <summary>
    /// Pairs limits with usage counts: MaxBuildingPolygons with UsedBuildingPolygons, and
    /// MaxDrawings with UsedDrawings. The setters accept any int, so nothing here keeps a used
    /// count non-negative or at or below its max. For example, Max 3 with Used 5 is stored as
    /// given, and Max minus Used gives -2.
    /// </summary>
    public class SiteRestrictions
    {
        private int maxBuildingPolygons_field;

        private int usedBuildingPolygons_field;

        private int maxDrawings_field;

        private int usedDrawings_field;

        /// <summary>
        /// HasElements, Surroundings and LevelsAllowed are independent flags that all default to
        /// false.
        /// </summary>
        private bool hasElements_field;

        private bool surroundings_field;

        private bool levelsAllowed_field;

        public int MaxBuildingPolygons
        {
            get
            {
                return this.maxBuildingPolygons_field;
            }
            set
            {
                this.maxBuildingPolygons_field = value;
            }
        }

        public int UsedBuildingPolygons
        {
            get
            {
                return this.usedBuildingPolygons_field;
            }
            set
            {
                this.usedBuildingPolygons_field = value;
            }
        }

        public int MaxDrawings
        {
            get
            {
                return this.maxDrawings_field;
            }
            set
            {
                this.maxDrawings_field = value;
            }
        }

        public int UsedDrawings
        {
            get
            {
                return this.usedDrawings_field;
            }
            set
            {
                this.usedDrawings_field = value;
            }
        }

        public bool HasElements
        {
            get
            {
                return this.hasElements_field;
            }
            set
            {
                this.hasElements_field = value;
            }
        }

        public bool Surroundings
        {
            get
            {
                return this.surroundings_field;
            }
            set
            {
                this.surroundings_field = value;
            }
        }

        /// <summary>
        /// This is the only member of the class marked optional; a data-contract payload without it
        /// leaves LevelsAllowed false, the same as an explicit false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool LevelsAllowed
        {
            get
            {
                return this.levelsAllowed_field;
            }
            set
            {
                this.levelsAllowed_field = value;
            }
        }
    }


    /// <summary>
    /// Carries two integer model IDs plus the per-drawing results. Unset IDs read as 0, and
    /// Drawings stays null until assigned.
    /// </summary>
    public class UploadResult
    {
        private int buildingModelBaseID_field;

        private int buildingModelID_field;

        /// <summary>
        /// Each entry pairs a string ExternalID with an int ID. Duplicates of either are not
        /// prevented, so a lookup by ExternalID has to decide which match to use.
        /// </summary>
        private System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.UploadResultDrawingInfo> drawings_field;

        public int BuildingModelBaseID
        {
            get
            {
                return this.buildingModelBaseID_field;
            }
            set
            {
                this.buildingModelBaseID_field = value;
            }
        }

        public int BuildingModelID
        {
            get
            {
                return this.buildingModelID_field;
            }
            set
            {
                this.buildingModelID_field = value;
            }
        }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.UploadResultDrawingInfo> Drawings
        {
            get
            {
                return this.drawings_field;
            }
            set
            {
                this.drawings_field = value;
            }
        }
    }

    /// <summary>
    /// Unset members read as null for ExternalID and 0 for ID.
    /// </summary>
    public class UploadResultDrawingInfo
    {
        private string externalID_field;

        private int iD_field;

        public string ExternalID
        {
            get
            {
                return this.externalID_field;
            }
            set
            {
                this.externalID_field = value;
            }
        }

        public int ID
        {
            get
            {
                return this.iD_field;
            }
            set
            {
                this.iD_field = value;
            }
        }
    }

    /// <summary>
    /// Identifies a building by BuildingID and BaseID, both 0 when unset. CachePath and Tag are
    /// stored exactly as given; nothing here checks that the path exists or is well formed.
    /// </summary>
    public class ViewBuilding
    {
        private int buildingID_field;

        private int baseID_field;

        private string name_field;

        private string cachePath_field;

        private string tag_field;

        public int BuildingID
        {
            get
            {
                return this.buildingID_field;
            }
            set
            {
                this.buildingID_field = value;
            }
        }

        public int BaseID
        {
            get
            {
                return this.baseID_field;
            }
            set
            {
                this.baseID_field = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name_field;
            }
            set
            {
                this.name_field = value;
            }
        }

        public string CachePath
        {
            get
            {
                return this.cachePath_field;
            }
            set
            {
                this.cachePath_field = value;
            }
        }

        /// <summary>
        /// Optional for data-contract serialization; an omitted Tag stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string Tag
        {
            get
            {
                return this.tag_field;
            }
            set
            {
                this.tag_field = value;
            }
        }
    }

    /// <summary>
    /// Describes one building model. Its UploadedDate is nullable while ViewFragment.UploadedDate
    /// is not, so code copying a date between the two must pick a value for the null case.
    /// </summary>
    public class ViewBuildingModel
    {
        private int id_field;

        private int buildingID_field;

        private string name_field;

        private string externalID_field;

        private bool surroundings_field;

        private string fileName_field;

        /// <summary>
        /// HasValue false means no date was supplied, which is distinct from DateTime.MinValue, the
        /// value a ViewFragment reports when unset.
        /// </summary>
        private System.Nullable<System.DateTime> uploadedDate_field;

        /// <summary>
        /// Holds a reference to a ViewFragment and may be null. Nothing here checks that the
        /// referenced fragment has IsMainFile set to true.
        /// </summary>
        private Calbedex.Plugins.Core.RPC.ViewFragment mainUpload_field;

        /// <summary>
        /// Optional enum member; an omitted FileType keeps the enum's zero value.
        /// </summary>
        private FileTypeEnum fileType_field;

        public int ID
        {
            get
            {
                return this.id_field;
            }
            set
            {
                this.id_field = value;
            }
        }

        public int BuildingID
        {
            get
            {
                return this.buildingID_field;
            }
            set
            {
                this.buildingID_field = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name_field;
            }
            set
            {
                this.name_field = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.externalID_field;
            }
            set
            {
                this.externalID_field = value;
            }
        }

        public bool Surroundings
        {
            get
            {
                return this.surroundings_field;
            }
            set
            {
                this.surroundings_field = value;
            }
        }

        /// <summary>
        /// FileName, UploadedDate and FileType are the optional members of this class; Name,
        /// ExternalID and the IDs carry no such marking.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string FileName
        {
            get
            {
                return this.fileName_field;
            }
            set
            {
                this.fileName_field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<System.DateTime> UploadedDate
        {
            get
            {
                return this.uploadedDate_field;
            }
            set
            {
                this.uploadedDate_field = value;
            }
        }

        public Calbedex.Plugins.Core.RPC.ViewFragment MainUpload
        {
            get
            {
                return this.mainUpload_field;
            }
            set
            {
                this.mainUpload_field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public FileTypeEnum FileType
        {
            get
            {
                return this.fileType_field;
            }
            set
            {
                this.fileType_field = value;
            }
        }
    }

    /// <summary>
    /// A minimal ID and Name pair; ID reads 0 and Name reads null until assigned.
    /// </summary>
    public class ViewCaptureGroup
    {
        private int iD_field;

        private string name_field;

        public int ID
        {
            get
            {
                return this.iD_field;
            }
            set
            {
                this.iD_field = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name_field;
            }
            set
            {
                this.name_field = value;
            }
        }
    }

    /// <summary>
    /// Describes one uploaded file piece. GeometrySelection and BoundingVolume are opaque strings
    /// that are neither parsed nor validated here.
    /// </summary>
    public class ViewFragment
    {
        private string fileName_field;

        private string externalID_field;

        private string geometrySelection_field;

        private string boundingVolume_field;

        /// <summary>
        /// Non-nullable, so a fragment whose date was never set reads as DateTime.MinValue rather
        /// than as missing.
        /// </summary>
        private System.DateTime uploadedDate_field;

        private bool isMainFile_field;

        private string packagePath_field;

        private string sheetName_field;

        private string drawingExternalID_field;

        public string FileName
        {
            get
            {
                return this.fileName_field;
            }
            set
            {
                this.fileName_field = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.externalID_field;
            }
            set
            {
                this.externalID_field = value;
            }
        }

        public string GeometrySelection
        {
            get
            {
                return this.geometrySelection_field;
            }
            set
            {
                this.geometrySelection_field = value;
            }
        }

        public string BoundingVolume
        {
            get
            {
                return this.boundingVolume_field;
            }
            set
            {
                this.boundingVolume_field = value;
            }
        }

        public System.DateTime UploadedDate
        {
            get
            {
                return this.uploadedDate_field;
            }
            set
            {
                this.uploadedDate_field = value;
            }
        }

        /// <summary>
        /// Defaults to false. No check across fragments keeps just one of them marked as the main
        /// file.
        /// </summary>
        public bool IsMainFile
        {
            get
            {
                return this.isMainFile_field;
            }
            set
            {
                this.isMainFile_field = value;
            }
        }

        /// <summary>
        /// PackagePath, SheetName and DrawingExternalID are independent strings, each null until
        /// assigned.
        /// </summary>
        public string PackagePath
        {
            get
            {
                return this.packagePath_field;
            }
            set
            {
                this.packagePath_field = value;
            }
        }

        public string SheetName
        {
            get
            {
                return this.sheetName_field;
            }
            set
            {
                this.sheetName_field = value;
            }
        }

        public string DrawingExternalID
        {
            get
            {
                return this.drawingExternalID_field;
            }
            set
            {
                this.drawingExternalID_field = value;
            }
        }
    }

    /// <summary>
    /// Describes a level as a view. It differs from LevelInfo by a nullable Elevation and an added
    /// DefaultDrawingName, and it has no Has3D flag.
    /// </summary>
    public class ViewLevel
    {
        private string name_field;

        private string externalID_field;

        /// <summary>
        /// Nullable, so HasValue false marks a level with no known elevation, which is distinct
        /// from an elevation of 0.0.
        /// </summary>
        private System.Nullable<double> elevation_field;

        private string defaultDrawingName_field;

        private string defaultDrawingExternalID_field;

        private LevelUserTypeEnum userType_field;

        public string Name
        {
            get
            {
                return this.name_field;
            }
            set
            {
                this.name_field = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.externalID_field;
            }
            set
            {
                this.externalID_field = value;
            }
        }

        public System.Nullable<double> Elevation
        {
            get
            {
                return this.elevation_field;
            }
            set
            {
                this.elevation_field = value;
            }
        }

        public string DefaultDrawingName
        {
            get
            {
                return this.defaultDrawingName_field;
            }
            set
            {
                this.defaultDrawingName_field = value;
            }
        }

        /// <summary>
        /// Set independently of DefaultDrawingName; either can be null while the other holds a
        /// value.
        /// </summary>
        public string DefaultDrawingExternalID
        {
            get
            {
                return this.defaultDrawingExternalID_field;
            }
            set
            {
                this.defaultDrawingExternalID_field = value;
            }
        }

        /// <summary>
        /// Enum-typed with no optional marking here, unlike LevelInfo.UserType; it defaults to the
        /// enum's zero value.
        /// </summary>
        public LevelUserTypeEnum UserType
        {
            get
            {
                return this.userType_field;
            }
            set
            {
                this.userType_field = value;
            }
        }
    }
}
