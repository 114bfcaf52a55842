/*
 * Bundles the upload view's layout, its file list and an optional list of last uploaded files.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_UploadComponentInfo
{
    public PluginWeb_UploadLayout Layout { get; set; }

    public List<PluginWeb_File> UploadFiles { get; set; }

    public List<string>? LastUploadedFiles { get; set; }
}
