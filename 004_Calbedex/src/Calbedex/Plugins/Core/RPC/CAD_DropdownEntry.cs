namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// An Entry for a dropdown
    /// </summary>
    public class CAD_DropdownEntry
    {
        private string key;
        private string displayValue;
        private string details;
        /// <summary>
        /// Kept as a string, so it is compared as text, not as a number.
        /// </summary>
        private string id;

        /// <summary>
        /// The key for the dropdown that refers to the entry in Calbedex
        /// </summary>
        public string Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
            }
        }

        /// <summary>
        /// The display value of the dropdown entry
        /// </summary>
        public string DisplayValue
        {
            get
            {
                return displayValue;
            }

            set
            {
                displayValue = value;
            }
        }

        /// <summary>
        /// The details of the entry
        /// </summary>
        public string Details
        {
            get
            {
                return details;
            }

            set
            {
                details = value;
            }
        }

        /// <summary>
        /// The Calbedex ID of the dropdown entry
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }
    }
}
