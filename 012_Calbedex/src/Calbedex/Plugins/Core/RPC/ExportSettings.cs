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
    public class ExportSettings
    {
        public int SelectedSiteID { get; set; }
        public int SelectedBuildingID { get; set; }
        public string SelectedBuildingName { get; set; } = "";
        public int SelectedModelID { get; set; }
        public string SelectedModelName { get; set; } = "";
        public string ModelConflictMessage { get; set; } = "";
    }
}
