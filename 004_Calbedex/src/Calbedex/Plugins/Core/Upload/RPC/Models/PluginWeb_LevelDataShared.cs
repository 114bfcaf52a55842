/*
 * Holds the level fields shared by the creation and mapping level models, on top of
 * Plugin_AbstractData: enable and export flags, an elevation and an optional list of source GUID
 * strings.
 */
using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_LevelDataShared : Plugin_AbstractData
{
    #region private variables
    private bool isEnabled;
    private bool isChosenForExport;
    private double elevation;
    /// <summary>
    /// Null is a separate state from an empty list here.
    /// </summary>
    private List<string>? sourceGuids;
    #endregion

    #region public properties
    public bool IsEnabled { get => isEnabled; set => isEnabled = value; }
    public bool IsChosenForExport { get => isChosenForExport; set => isChosenForExport = value; }
    public double Elevation { get => elevation; set => elevation = value; }
    public List<string>? SourceGuids { get => sourceGuids; set => sourceGuids = value; }
    #endregion
}
