namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Building element in Calbedex RPC.
    /// </summary>
    public class ViewBuilding
    {
        /// <summary>
        /// Gets or sets the building identifier.
        /// </summary>
        public int BuildingID { get; set; }
        
        /// <summary>
        /// Gets or sets the base identifier.
        /// </summary>
        public int BaseID { get; set; }
        
        /// <summary>
        /// Gets or sets the building name.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the cache path.
        /// </summary>
        public string CachePath { get; set; }
        
        /// <summary>
        /// Gets or sets an arbitrary tag for the building element.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string Tag { get; set; }
    }
}
