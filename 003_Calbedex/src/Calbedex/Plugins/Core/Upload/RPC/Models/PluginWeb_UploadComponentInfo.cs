using Calbedex.Plugins.Core.DataFile;
using System.Collections.Generic;
#if CORE2020 && !CALBEDEX_INSTALLER || CORE2021 || CORE2022
using Microsoft.VisualBasic.CompilerServices;
#endif

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_UploadComponentInfo
    {
        public PluginWeb_UploadLayout Layout { get; set; }

        public List<PluginWeb_File> UploadFiles { get; set; }

        public List<string> LastUploadedFiles { get; set; }
    }
}
