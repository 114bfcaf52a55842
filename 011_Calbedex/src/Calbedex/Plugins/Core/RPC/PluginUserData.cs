/*
 * Records a user's latest project ID and last project-open time; both are nullable and start as
 * null.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginUserData
    {
        public int? LatestProjectID { get; set; }
        public DateTime? LastLogProjectOpen { get; set; }
    }
}
