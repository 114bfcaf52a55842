/*
 * Plain data shapes passed over RPC. They cover a version check result, site quota counters, an
 * upload result that pairs external drawing IDs with numeric IDs, and view records for sites,
 * buildings, models, fragments, levels, rooms and capture groups. The classes hold only
 * auto-properties with no logic or validation. Any list property starts as null, and any unset
 * number or flag keeps its type's default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ResponseVersionInfo
    {
        public bool VersionValid { get; set; }
        public bool NewVersionAvailable { get; set; }
        public string ExtraInformation { get; set; }
    }

    public class SiteRestrictions
    {
        /// <summary>
        /// Each limit and its usage count are separate plain ints with no check that usage stays
        /// within the limit. Headroom is their difference, so MaxDrawings 10 with UsedDrawings 7
        /// leaves 3.
        /// </summary>
        public int MaxBuildingPolygons { get; set; }
        public int UsedBuildingPolygons { get; set; }
        public int MaxDrawings { get; set; }
        public int UsedDrawings { get; set; }
        public bool HasElements { get; set; }
        public bool Surroundings { get; set; }
        [DataMember(IsRequired=false)]
        public bool LevelsAllowed { get; set; }
    }

    public class UploadResult
    {
        public Int32 BuildingModelBaseID { get; set; }
        public Int32 BuildingModelID { get; set; }
        /// <summary>
        /// Drawings has no initializer, so it stays null until assigned. Each entry pairs a
        /// drawing's ExternalID with its numeric ID.
        /// </summary>
        public List<UploadResultDrawingInfo> Drawings { get; set; }

    }

    public class UploadResultDrawingInfo
    {
        public string ExternalID { get; set; }
        public int ID { get; set; }
    }

    public class ViewBuilding
    {
        public int BuildingID { get; set; }
        public int BaseID { get; set; }
        public string Name { get; set; }
        public string CachePath { get; set; }
        [DataMember(IsRequired=false)]
        public string Tag { get; set; }
    }

    public class ViewBuildingModel
    {
        public int ID { get; set; }
        public int BuildingID { get; set; }
        public string Name { get; set; }
        public string ExternalID { get; set; }
        public bool Surroundings { get; set; }

        [DataMember(IsRequired = false)]
        public string FileName { get; set; }
        [DataMember(IsRequired = false)]
        public Nullable<DateTime> UploadedDate { get; set; }

        public ViewFragment MainUpload { get; set; }

        [DataMember(IsRequired=false)]
        public FileTypeEnum FileType { get; set; }
    }

    public class ViewCaptureGroup
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class ViewFragment
    {
        public string FileName { get; set; }
        public string ExternalID { get; set; }
        public string GeometrySelection { get; set; }
        public string BoundingVolume { get; set; }
        /// <summary>
        /// This property is not nullable, so if it is never set it holds default(DateTime), which
        /// is DateTime.MinValue.
        /// </summary>
        public DateTime UploadedDate { get; set; }
        public bool IsMainFile { get; set; }
        public string PackagePath { get; set; }
        public string SheetName { get; set; }
        public string DrawingExternalID { get; set; }
    }

    public class ViewLevel
    {
        public string Name { get; set; }
        public string ExternalID { get; set; }
        /// <summary>
        /// Null means no elevation is known, which stays distinct from an elevation of 0.
        /// </summary>
        public Nullable<Double> Elevation { get; set; }
        public string DefaultDrawingName { get; set; }
        public string DefaultDrawingExternalID { get; set; }
        public LevelUserTypeEnum UserType { get; set; }
    }

    public class ViewRoom
    {
        public String Name { get; set; }
        public String UniqueID { get; set; }
    }

    public class ViewSite
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Applications has no initializer, so it is null until assigned.
        /// </summary>
        public List<ViewSiteApplicationTypeEnum> Applications { get; set; }
        public int AdminSiteRightsID { get; set; }
        [DataMember(IsRequired=false)]
        public string ProxyUrl { get; set; }
    }
}
