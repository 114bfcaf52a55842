/*
 * Plain data contracts exchanged with the web API: each class holds only auto-properties with no
 * logic, so reading and writing them is left to whatever serializer the caller uses. Several
 * members carry DataMemberAttribute with IsRequired = false, marking them as ones a reply may
 * omit. UploadResult nests a list of UploadResultDrawingInfo and ViewBuildingModel nests a
 * ViewFragment. The other classes stand alone apart from their enum-typed members.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ResponseVersionInfo
    {
        public bool VersionValid { get; set; }

        public bool NewVersionAvailable { get; set; }

        public string ExtraInformation { get; set; }
    }

    /// <summary>
    /// Pairs each Max count with a matching Used count for building polygons and drawings. Nothing
    /// here keeps Used at or below Max, so any such comparison is up to the caller.
    /// </summary>
    public class SiteRestrictions
    {
        public int MaxBuildingPolygons { get; set; }

        public int UsedBuildingPolygons { get; set; }

        public int MaxDrawings { get; set; }

        public int UsedDrawings { get; set; }

        public bool HasElements { get; set; }

        public bool Surroundings { get; set; }

        /// <summary>
        /// Marked not required, so a reply without this member can still be read; the property then
        /// keeps its default of false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool LevelsAllowed { get; set; }
    }

    public class UploadResult
    {
        public int BuildingModelBaseID { get; set; }

        public int BuildingModelID { get; set; }

        /// <summary>
        /// Has no initialiser, so it stays null unless a list is set or deserialized into it.
        /// </summary>
        public System.Collections.Generic.List<UploadResultDrawingInfo> Drawings { get; set; }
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

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string Tag { get; set; }
    }

    public class ViewBuildingModel
    {
        public int ID { get; set; }

        public int BuildingID { get; set; }

        public string Name { get; set; }

        public string ExternalID { get; set; }

        public bool Surroundings { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string FileName { get; set; }

        /// <summary>
        /// Nullable, unlike ViewFragment.UploadedDate, so a model can report no upload date at all.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<System.DateTime> UploadedDate { get; set; }

        /// <summary>
        /// Holds a single ViewFragment and is null when unset, since no default is assigned.
        /// </summary>
        public ViewFragment MainUpload { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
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
        /// Non-nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime UploadedDate { get; set; }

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
        /// Nullable, so a level can carry no elevation at all instead of a value of 0.
        /// </summary>
        public System.Nullable<double> Elevation { get; set; }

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
        /// A list of enum values rather than a flags value. Duplicates are not prevented here, and
        /// the list is null unless set.
        /// </summary>
        public System.Collections.Generic.List<ViewSiteApplicationTypeEnum> Applications { get; set; }

        public int AdminSiteRightsID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ProxyUrl { get; set; }
    }
}
