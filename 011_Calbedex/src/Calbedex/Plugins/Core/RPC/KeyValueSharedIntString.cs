using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Provides class details about an integer key and string value.
    /// </summary>
    public class KeyValueSharedIntString
    {
        /// <summary>
        /// Gets or sets Key.
        /// </summary>
        public int Key { get; set; }

        /// <summary>
        /// Gets or sets Value.
        /// </summary>
        public string Value { get; set; }
    }
}
