using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginUserData
    {
    public EntityId? LatestProjectID { get; set; }
    /// <summary>
    /// Null when no project open has been recorded.
    /// </summary>
    public System.DateTime? LastLogProjectOpen { get; set; }
    }
}
