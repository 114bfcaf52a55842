/*
 * Groups an upload layout, the files to upload and the last uploaded file names; all three are
 * null until set.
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
