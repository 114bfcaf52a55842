using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
#if CORE2020 && !CALBEDEX_INSTALLER || CORE2021 || CORE2022
using Microsoft.VisualBasic.CompilerServices;
#endif

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_PropertyChanges
    {
        public string Guid { get; set; }

        public List<KeyValueRPC_IDObject> Changes { get; set; }
    }
}
