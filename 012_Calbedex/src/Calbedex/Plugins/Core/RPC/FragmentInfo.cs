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
    public class FragmentInfo
    {
        public string FileID { get; set; } = "";
        /// <summary>
        /// Defaults to a one-byte array, not an empty one, so an unset fragment still reports a
        /// length of 1 and a zero-length check never matches it.
        /// </summary>
        public byte[] FileData { get; set; } = new byte[1];
        public string GeometrySelection { get; set; } = "";
        public string BoundingVolume { get; set; } = "";
        public int RoomCount { get; set; }
        public int PolygonCount { get; set; }
        public bool IsMainFile { get; set; }
        /// <summary>
        /// The three members below are optional; when a payload omits them they keep their declared
        /// defaults of 0, null and null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int GrossPolygonCount { get; set; }
        [DataMember(IsRequired = false)]
        public string? PayloadGuid { get; set; } = null;
        [DataMember(IsRequired = false)]
        public DrawingInfo? Drawing { get; set; } = null;
    }
}
