using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Container class for supplying available mapping information for building models, views and sheets
    /// </summary>
    public class DrawingExportSettings
    {
        /// <summary>
        /// Container for building model export data that is available for the user to select from
        /// </summary>
        public ViewBuildingModel BuildingModel { get; set; }

        /// <summary>
        /// Collection of Revit Sheet fragments available for selection
        /// </summary>
        public List<ViewFragment> Sheets { get; set; }

        /// <summary>
        /// Collection of Revit View fragments available for selection
        /// </summary>
        public List<ViewFragment> Views { get; set; }

        /// <summary>
        /// Map of Revit rooms to Calbedex rooms
        /// </summary>
        [DataMember(IsRequired = false)] public List<ViewRoom> Rooms { get; set; }
    }
}
