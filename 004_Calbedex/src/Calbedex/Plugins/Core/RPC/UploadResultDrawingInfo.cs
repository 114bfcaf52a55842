/*
 * Pairs an external ID with a numeric ID for one uploaded drawing.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class UploadResultDrawingInfo
    {
        public string ExternalID { get; set; }

        public int ID { get; set; }
    }
}
