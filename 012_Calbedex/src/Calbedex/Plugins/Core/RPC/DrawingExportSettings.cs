using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Net.Http;
using System.Windows.Controls;
using System.Windows;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingExportSettings
    {
        public ViewBuildingModel? BuildingModel { get; set; }
        public List<ViewFragment>? Sheets { get; set; }
        public List<ViewFragment>? Views { get; set; }
        [DataMember(IsRequired = false)]
        public List<ViewRoom>? Rooms { get; set; }
    }
}
