using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Provides class details about a string key and string value.
    /// </summary>
    public class KeyValueShared
    {
        /// <summary>
        /// Gets or sets Key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets Value.
        /// </summary>
        public string Value { get; set; }
    }
}
