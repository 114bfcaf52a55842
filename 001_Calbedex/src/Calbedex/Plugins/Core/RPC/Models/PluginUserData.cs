/*
 * Carries a nullable EntityId and DateTime; either may be null.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    using System;

    public class PluginUserData
    {
        public EntityId? LatestProjectID { get; set; }

        public DateTime? LastLogProjectOpen { get; set; }
    }
}
