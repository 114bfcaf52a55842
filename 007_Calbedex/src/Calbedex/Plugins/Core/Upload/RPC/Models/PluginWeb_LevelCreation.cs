/*
 * Adds a source model file name and an IsExisting flag to the shared level fields.
 */
using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LevelCreation : PluginWeb_LevelDataShared
    {
        public string SourceModelFileName { get; set; }

        public bool IsExisting { get; set; }
    }
}
