/*
 * Defines a plain data object carrying a building model identifier, plus a flag, text and title
 * for a message; its strings start empty, not null.
 */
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
    public class BuildingModelSelection
    {
        public string BuildingModelExternalId { get; set; } = "";
        /// <summary>
        /// Starts false, since it has no initializer.
        /// </summary>
        public bool ShowMsgBox { get; set; }
        public string DisplayMessage { get; set; } = "";
        public string Title { get; set; } = "";
    }
}
