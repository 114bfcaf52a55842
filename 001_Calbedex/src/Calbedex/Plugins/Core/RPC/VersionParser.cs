/*
 * Holds client version numbers as a list of integers and has no methods.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class VersionParser
    {
        public List<int> ClientVersionNumbers;
    }
}
