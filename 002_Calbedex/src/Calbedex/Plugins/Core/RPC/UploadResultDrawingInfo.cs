/*
 * Pairs a drawing's external identifier with a numeric ID as two plain read/write properties; the
 * ID reads as 0 and the identifier as null until set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class UploadResultDrawingInfo
    {
        private string externalID;
        private int id;

        public string ExternalID
        {
            get
            {
                return this.externalID;
            }
            set
            {
                this.externalID = value;
            }
        }

        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
    }
}
