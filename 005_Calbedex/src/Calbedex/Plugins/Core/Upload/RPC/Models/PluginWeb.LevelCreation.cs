/*
 * Level data used when creating a level, adding the source model's file name and a flag marking an
 * already existing level.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LevelCreation : PluginWeb_LevelDataShared
    {
        /// <summary>
        /// Source model name
        /// </summary>
        public string SourceModelFileName { get; set; }

        public bool IsExisting { get; set; }
    }
}
