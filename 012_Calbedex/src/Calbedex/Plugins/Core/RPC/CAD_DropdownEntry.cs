/*
 * One selectable dropdown entry with a key, display text, details and a string Id, all null until
 * set. Key and Id are separate strings, and nothing requires them to match or to be unique across
 * a CAD_Dropdown's Entries.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_DropdownEntry
    {
        private string _key;
        private string _displayValue;
        private string _details;
        private string _id;

        public string Key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = value;
            }
        }

        public string DisplayValue
        {
            get
            {
                return _displayValue;
            }

            set
            {
                _displayValue = value;
            }
        }

        public string Details
        {
            get
            {
                return _details;
            }

            set
            {
                _details = value;
            }
        }

        /// <summary>
        /// Id is a string here, unlike the EntityId keys used by KeyValueRPC_IDString.
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }
    }
}
