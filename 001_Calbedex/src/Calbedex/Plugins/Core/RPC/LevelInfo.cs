using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Level data sent to Calbedex. Members marked IsRequired = false may be absent from the
    /// payload. UserType then keeps LevelUserTypeEnum.Default, and DefaultDrawingExternalID stays
    /// null.
    /// </summary>
    public class LevelInfo
    {
        /// <summary>
        /// ExternalID. Uniquely identifies a drawing relative to a building
        /// </summary>
        public string ExternalID { get; set; }

        /// <summary>
        /// Show in the viewer. Visible to all users
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Elevation. Negative value indicates that it is below sea level
        /// </summary>
        public double Elevation { get; set; }

        /// <summary>
        /// Used when uploading data - context attribute in extractor.json
        /// </summary>
        public bool Has3D { get; set; }

        /// <summary>
        /// ExternalID of the Calbedex Drawing corresponding to this level (optional)
        /// </summary>
        [DataMember(IsRequired = false)] public string DefaultDrawingExternalID { get; set; }

        /// <summary>
        /// Level / Floor Type in Calbedex. If set to something else than 0 or 1,
        /// nothing meaningful will show in the Viewer floor indicator.
        /// </summary>
        [DataMember(IsRequired = false)] public LevelUserTypeEnum UserType { get; set; } = LevelUserTypeEnum.Default;
    }
}
