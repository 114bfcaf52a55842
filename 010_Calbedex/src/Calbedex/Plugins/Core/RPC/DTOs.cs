/*
 * Plain property-bag types for RPC describing sites, buildings, capture groups, levels, rooms and
 * uploaded fragments, with no behaviour of their own. A ViewBuildingModel links to its main
 * ViewFragment through MainUpload, and ViewSite lists its application types as enum values. Some
 * optional members carry DataMember(IsRequired = false).
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// FileName and UploadedDate here repeat fields found on MainUpload, and nothing in these types
    /// keeps the two copies in step.
    /// </summary>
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
        public DateTime? UploadedDate { get; set; }

        public ViewFragment MainUpload { get; set; }

        [DataMember(IsRequired = false)]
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
        /// Unlike the nullable building date, this is non-nullable, so an unset fragment reports
        /// DateTime.MinValue.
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
        /// Nullable, so an unknown elevation is null rather than 0.
        /// </summary>
        public double? Elevation { get; set; }

        public string DefaultDrawingName { get; set; }

        public string DefaultDrawingExternalID { get; set; }

        public LevelUserTypeEnum UserType { get; set; }
    }

    public class ViewRoom
    {
        public string Name { get; set; }
        public string UniqueID { get; set; }
    }

    public class ViewSite
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// There is no initializer, so this list is null until a caller assigns one.
        /// </summary>
        public List<ViewSiteApplicationTypeEnum> Applications { get; set; }
        public int AdminSiteRightsID { get; set; }
        [DataMember(IsRequired = false)]
        public string ProxyUrl { get; set; }
    }
}
