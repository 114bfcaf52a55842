using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class VersionParser
    {
        public List<int> ClientVersionNumbers;
    }
}
