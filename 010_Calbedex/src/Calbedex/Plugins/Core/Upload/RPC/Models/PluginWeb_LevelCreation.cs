namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// Represents a level to be created in the Calbedex web app.
    /// </summary>
    internal class PluginWeb_LevelCreation : PluginWeb_LevelDataShared
    {
        public string SourceModelFileName { get; set; }

        /// <summary>
        /// Marks whether the level to create already exists on the platform.
        /// </summary>
        public bool IsExisting { get; set; }
    }
}
