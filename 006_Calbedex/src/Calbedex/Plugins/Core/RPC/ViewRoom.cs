/*
 * Holds a room's name and unique identifier as two plain string properties, each reading and
 * writing its own private field with no checks, so both stay null until assigned.
 */
namespace Calbedex.Plugins.Core.RPC
{
    #pragma warning disable CS1591, CS0108, CS0612, CS3021, IDE1006

    public class ViewRoom
    {
        private string _Name;

        private string _UniqueID;

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public string UniqueID
        {
            get
            {
                return this._UniqueID;
            }
            set
            {
                this._UniqueID = value;
            }
        }
    }
}
