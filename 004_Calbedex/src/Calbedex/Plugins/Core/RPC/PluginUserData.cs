using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Both members are nullable, so a user who has never opened a project can be stored with both
    /// left null.
    /// </summary>
    public class PluginUserData
    {
         private long? _latestProjectID;
         /// <summary>
         /// This holds no DateTimeKind rule, so any time-zone handling is up to the code that fills
         /// and reads it.
         /// </summary>
         private System.DateTime? _lastLogProjectOpen;

         public long? LatestProjectID
         {
             get => _latestProjectID;
             set => _latestProjectID = value;
         }

         public System.DateTime? LastLogProjectOpen
         {
             get => _lastLogProjectOpen;
             set => _lastLogProjectOpen = value;
         }
    }
}
