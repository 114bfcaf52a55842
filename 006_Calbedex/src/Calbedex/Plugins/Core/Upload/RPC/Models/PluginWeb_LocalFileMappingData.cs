/*
 * Pairs a local file's name and GUID with a dropdown of choices and a model flag.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_LocalFileMappingData
{
    public string LocalFileName { get; set; }
    public string NativeFileGuid { get; set; }
    /// <summary>
    /// Starts as an empty string rather than null, unlike the other string properties.
    /// </summary>
    public string SheetNumber { get; set; } = string.Empty;
    public BoxPropertyDropdown CalbedexFiles { get; set; }
    public bool IsModel { get; set; }
}
