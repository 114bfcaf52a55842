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
    public class DrawingInfo
    {
        public string ExternalID { get; set; } = "";
        public string LevelExternalID { get; set; } = "";
        public string Name { get; set; } = "";
        public string DrawingNumber { get; set; } = "";
        public bool Mapped { get; set; } = false;
        public double? OriginalElevation { get; set; }
        public DrawingInfoVec3? Origin { get; set; }
        public DrawingInfoVec3? UVec { get; set; }
        public DrawingInfoVec3? VVec { get; set; }
        public string Discipline { get; set; } = "";
        public string SubDiscipline { get; set; } = "";
        public DrawingTypeEnum Type { get; set; }
        /// <summary>
        /// Null means no scale was given, which differs from a scale of 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? Scale { get; set; }
    }
}
