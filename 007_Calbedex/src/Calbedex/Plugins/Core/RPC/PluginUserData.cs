/*
 * Plain data holder with two nullable properties; either may be null.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginUserData
    {
        public ulong? LatestProjectID { get; set; }
        public DateTime? LastLogProjectOpen { get; set; }
    }
}
