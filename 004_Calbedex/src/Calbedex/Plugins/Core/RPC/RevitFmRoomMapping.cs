using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class RevitFmRoomMapping
    {
        public string CyvaNixMatchName;
        public string RevitParameterName;
    }
}
