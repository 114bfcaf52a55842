using Calbedex.Plugins.Core.RPC;
#if CORE2020 && !CALBEDEX_INSTALLER || CORE2021 || CORE2022
using Microsoft.VisualBasic.CompilerServices;
#endif

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LocalFileMappingData
    {
        public string LocalFileName { get; set; }

        public string NativeFileGuid { get; set; }

        public string SheetNumber { get; set; } = string.Empty;


        public CAD_Dropdown CalbedexFiles { get; set; }

        public bool IsModel { get; set; }
    }
}
