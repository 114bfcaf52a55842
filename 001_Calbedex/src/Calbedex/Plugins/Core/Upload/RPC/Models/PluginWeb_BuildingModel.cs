namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// Model calss for Plugin web (Revit) BuildingModel
    /// </summary>
    internal class PluginWeb_BuildingModel
    {
        /// <summary>
        /// This is a plain data shape sent to the window, and it has no rules of its own.
        /// </summary>
        public int Id { get; set; }
        public int BuildingId { get; set; }
        public string MainNativeFileGuid { get; set; }
        public string ExternalId { get; set; }
        public string FileName { get; set; }
        public bool IsInitialUpload { get; set; }
    }
}
