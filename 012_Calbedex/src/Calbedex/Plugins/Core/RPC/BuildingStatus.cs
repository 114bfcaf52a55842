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
    public class BuildingStatus
    {
        public string Name { get; set; } = "";
        public BuildingStatusEnum Status { get; set; } = BuildingStatusEnum.NotInitialized;
        public string StatusDetail { get; set; } = "";
        /// <summary>
        /// Starts at -1 so an unassigned value can be told apart from an ID of 0.
        /// </summary>
        public int SiteRightsID { get; set; } = -1;
    }
}
