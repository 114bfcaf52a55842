namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Data container class containing selected destination project models for exporting Calbedex fragments
    /// </summary>
    public class ExportSettings
    {
        /// <summary>
        /// Selected Site ID where the destination project/models is located
        /// </summary>
        public int SelectedSiteID { get; set; }
        /// <summary>
        /// Selected Building ID where the destination project/models is located
        /// </summary>
        public int SelectedBuildingID { get; set; }

        /// <summary>
        /// Selected Building Name where the destination project/models is located
        /// </summary>
        public string SelectedBuildingName { get; set; }

        /// <summary>
        /// Selected Model ID where the destination project/models are located
        /// </summary>
        public int SelectedModelID { get; set; }

        /// <summary>
        /// Selected Model Name where the destination project/models are located
        /// </summary>
        public string SelectedModelName { get; set; }

        /// <summary>
        /// Message to inform about a model name change, where the destination project/models are located
        /// </summary>
        public string ModelConflictMessage { get; set; }
    }

}
