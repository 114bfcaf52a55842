/*
 * Identifies a capture group by integer ID and display name.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ViewCaptureGroup
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
