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
    public class DrawingInfoVec3
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
