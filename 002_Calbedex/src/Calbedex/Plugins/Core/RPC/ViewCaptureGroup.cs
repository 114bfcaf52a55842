/*
 * Holds a numeric ID and a name for a capture group. Both are plain read-write values with no
 * checks.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ViewCaptureGroup
    {
        public int ID
        {
            get { return _iD; }
            set { _iD = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private int _iD;
        private string _name;
    }
}
