/*
 * Bundles the upload view's layout, its files and the last uploaded files. Both lists start null.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_UploadComponentInfo
    {
        public PluginWeb_UploadLayout Layout { get; set; }

        public List<PluginWeb_File> UploadFiles { get; set; }

        public List<string> LastUploadedFiles { get; set; }
    }
}
