/*
 * Identifies a capture group by an integer ID and a string name, both passed through unchanged; ID
 * is 0 and Name is null until they are set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ViewCaptureGroup
    {

        private int iDField;
        private string nameField;

        public int ID
        {
            get
            {
                return this.iDField;
            }
            set
            {
                this.iDField = value;
            }
        }

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }
}
