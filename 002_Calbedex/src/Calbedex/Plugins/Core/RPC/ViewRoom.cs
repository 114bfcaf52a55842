/*
 * Pairs a room's display name with its unique ID string. Both are null until set and are never
 * checked.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ViewRoom
    {
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string UniqueID
        {
            get { return _uniqueID; }
            set { _uniqueID = value; }
        }
        private string _name;
        private string _uniqueID;
    }
}
