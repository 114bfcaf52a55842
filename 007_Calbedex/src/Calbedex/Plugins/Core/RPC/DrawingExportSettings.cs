/*
 * Bundles the building model with the sheets, views and rooms chosen for a drawing export. Rooms
 * is the only member marked as not required.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingExportSettings
    {
        public ViewBuildingModel BuildingModel { get; set; }
        public List<ViewFragment> Sheets { get; set; }
        public List<ViewFragment> Views { get; set; }
        [DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms { get; set; }
    }
}
