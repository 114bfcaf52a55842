using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Level data sent to or received from the service, keyed by ExternalID.
    /// </summary>
    public class LevelInfo
    {
        private string m_ExternalID;
        private string m_Name;
        /// <summary>
        /// The value is passed through as it stands, with no unit conversion here.
        /// </summary>
        private double m_Elevation;
        private bool m_Has3D;
        private string m_DefaultDrawingExternalID;
        private LevelUserTypeEnum m_LevelUserType;

        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public double Elevation
        {
            get { return m_Elevation; }
            set { m_Elevation = value; }
        }
        public bool Has3D
        {
            get { return m_Has3D; }
            set { m_Has3D = value; }
        }
        /// <summary>
        /// A payload may leave this out, and it then stays null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID
        {
            get { return m_DefaultDrawingExternalID; }
            set { m_DefaultDrawingExternalID = value; }
        }
        /// <summary>
        /// If this is omitted, the enum keeps its default, the member whose value is 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType
        {
            get { return m_LevelUserType; }
            set { m_LevelUserType = value; }
        }
    }
    /// <summary>
    /// Pairs the level list with elevation-to-ExternalID mappings. Both lists can be null until
    /// they are assigned.
    /// </summary>
    public class LevelMapping
    {
        private List<ViewLevel> m_Levels;
        private List<ResponseLevelsElevationMapping> m_ElevationMappings;

        public List<ViewLevel> Levels
        {
            get { return m_Levels; }
            set { m_Levels = value; }
        }
        public List<ResponseLevelsElevationMapping> ElevationMappings
        {
            get { return m_ElevationMappings; }
            set { m_ElevationMappings = value; }
        }
    }
    /// <summary>
    /// Links an elevation to a level ExternalID. Matching on an exact double value breaks if
    /// elevations are rounded differently on each side.
    /// </summary>
    public class ResponseLevelsElevationMapping
    {
        private double m_Elevation;
        private string m_ExternalID;

        public double Elevation
        {
            get { return m_Elevation; }
            set { m_Elevation = value; }
        }
        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
    }
    /// <summary>
    /// Result of the version check. VersionValid and NewVersionAvailable are separate flags, so a
    /// valid version can still have a newer one available.
    /// </summary>
    public class ResponseVersionInfo
    {
        private bool m_versionValid;
        private bool m_newVersionAvailable;
        /// <summary>
        /// This can be null when the server sends no extra text.
        /// </summary>
        private string m_extraInformation;

        public bool VersionValid
        {
            get { return m_versionValid; }
            set { m_versionValid = value; }
        }
        public bool NewVersionAvailable
        {
            get { return m_newVersionAvailable; }
            set { m_newVersionAvailable = value; }
        }
        public string ExtraInformation
        {
            get { return m_extraInformation; }
            set { m_extraInformation = value; }
        }
    }
    /// <summary>
    /// Site limits reported by the server. The Max and Used pairs are stored as received, and
    /// nothing here checks that Used is no greater than Max.
    /// </summary>
    public class SiteRestrictions
    {
        private int m_MaxBuildingPolygons;
        private int m_UsedBuildingPolygons;
        private int m_MaxDrawings;
        private int m_UsedDrawings;
        private bool m_HasElements;
        private bool m_Surroundings;
        private bool m_LevelsAllowed;

        public int MaxBuildingPolygons
        {
            get { return m_MaxBuildingPolygons; }
            set { m_MaxBuildingPolygons = value; }
        }
        public int UsedBuildingPolygons
        {
            get { return m_UsedBuildingPolygons; }
            set { m_UsedBuildingPolygons = value; }
        }
        public int MaxDrawings
        {
            get { return m_MaxDrawings; }
            set { m_MaxDrawings = value; }
        }
        public int UsedDrawings
        {
            get { return m_UsedDrawings; }
            set { m_UsedDrawings = value; }
        }
        public bool HasElements
        {
            get { return m_HasElements; }
            set { m_HasElements = value; }
        }
        public bool Surroundings
        {
            get { return m_Surroundings; }
            set { m_Surroundings = value; }
        }
        /// <summary>
        /// If this is omitted, it reads as false, meaning levels are not allowed.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool LevelsAllowed
        {
            get { return m_LevelsAllowed; }
            set { m_LevelsAllowed = value; }
        }
    }
    /// <summary>
    /// IDs the server returns after an upload. Drawings pairs each sent ExternalID with the ID the
    /// server assigned to it.
    /// </summary>
    public class UploadResult
    {
        int m_BuildingModelBaseID;
        int m_BuildingModelID;
        /// <summary>
        /// This stays null, not empty, unless the response or the caller sets it.
        /// </summary>
        List<UploadResultDrawingInfo> m_Drawings;

        public int BuildingModelBaseID
        {
            get { return m_BuildingModelBaseID; }
            set { m_BuildingModelBaseID = value; }
        }
        public int BuildingModelID
        {
            get { return m_BuildingModelID; }
            set { m_BuildingModelID = value; }
        }
        public List<UploadResultDrawingInfo> Drawings
        {
            get { return m_Drawings; }
            set { m_Drawings = value; }
        }
    }
    /// <summary>
    /// Maps a client ExternalID to a server ID for one uploaded drawing.
    /// </summary>
    public class UploadResultDrawingInfo
    {
        private string m_ExternalID;
        private int m_ID;
        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
    }
    /// <summary>
    /// A building as listed by the service. CachePath refers to local storage and is not a server
    /// value.
    /// </summary>
    public class ViewBuilding
    {
        private int m_BuildingID;
        private int m_BaseID;
        private string m_Name;
        private string m_CachePath;
        private string m_Tag;

        public int BuildingID
        {
            get { return m_BuildingID; }
            set { m_BuildingID = value; }
        }
        public int BaseID
        {
            get { return m_BaseID; }
            set { m_BaseID = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string CachePath
        {
            get { return m_CachePath; }
            set { m_CachePath = value; }
        }
        /// <summary>
        /// An optional member; it stays null when it is absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }
    }
    /// <summary>
    /// A model file in a building. BuildingID refers to ViewBuilding.BuildingID.
    /// </summary>
    public class ViewBuildingModel
    {
        private int m_ID;
        private int m_BuildingID;
        private string m_Name;
        private string m_ExternalID;
        private bool m_Surroundings;
        private string m_FileName;
        /// <summary>
        /// This is nullable, so a model that has not been uploaded can carry no date.
        /// ViewFragment.UploadedDate, by contrast, is never null.
        /// </summary>
        private DateTime? m_UploadedDate;
        private ViewFragment m_ViewFragment;
        private FileTypeEnum m_FileType;

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public int BuildingID
        {
            get { return m_BuildingID; }
            set { m_BuildingID = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
        public bool Surroundings
        {
            get { return m_Surroundings; }
            set { m_Surroundings = value; }
        }
        /// <summary>
        /// An optional member, null when it is absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        [DataMember(IsRequired = false)]
        public DateTime? UploadedDate
        {
            get { return m_UploadedDate; }
            set { m_UploadedDate = value; }
        }
        /// <summary>
        /// The property name differs from the field name, and serialisation uses the property name
        /// MainUpload.
        /// </summary>
        public ViewFragment MainUpload
        {
            get { return m_ViewFragment; }
            set { m_ViewFragment = value; }
        }
        /// <summary>
        /// If this is omitted, it falls back to the enum's zero value.
        /// </summary>
        [DataMember(IsRequired = false)]
        public FileTypeEnum FileType
        {
            get { return m_FileType; }
            set { m_FileType = value; }
        }
    }
    public class ViewCaptureGroup
    {
        private int m_ID;
        private string m_Name;

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }
    /// <summary>
    /// One uploaded file of a model, either the main file or an extra sheet or drawing file.
    /// </summary>
    public class ViewFragment
    {
        private string m_FileName;
        private string m_ExternalID;
        private string m_GeometrySelection;
        private string m_BoudningVolume;
        /// <summary>
        /// A non-nullable DateTime, so an absent value reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime m_UploadedDate;
        private bool m_IsMainFile;
        private string m_PackagePath;
        private string m_SheetName;
        private string m_DrawingExternalID;

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
        public string GeometrySelection
        {
            get { return m_GeometrySelection; }
            set { m_GeometrySelection = value; }
        }
        public string BoundingVolume
        {
            get { return m_BoudningVolume; }
            set { m_BoudningVolume = value; }
        }
        public DateTime UploadedDate
        {
            get { return m_UploadedDate; }
            set { m_UploadedDate = value; }
        }
        /// <summary>
        /// Separates the main model file from secondary fragments that belong to it.
        /// </summary>
        public bool IsMainFile
        {
            get { return m_IsMainFile; }
            set { m_IsMainFile = value; }
        }
        public string PackagePath
        {
            get { return m_PackagePath; }
            set { m_PackagePath = value; }
        }
        public string SheetName
        {
            get { return m_SheetName; }
            set { m_SheetName = value; }
        }
        /// <summary>
        /// Points to a drawing's ExternalID and can be null for fragments that are not drawings.
        /// </summary>
        public string DrawingExternalID
        {
            get { return m_DrawingExternalID; }
            set { m_DrawingExternalID = value; }
        }
    }
}
