/*
 * Pairs a drawing's ExternalID with the integer ID that the upload result assigns to it.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class UploadResultDrawingInfo
    {
        public string ExternalID { get; set; }
        public int ID { get; set; }
    }
}
