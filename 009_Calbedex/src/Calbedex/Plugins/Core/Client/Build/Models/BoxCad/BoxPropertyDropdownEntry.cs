using System.Text.Json.Serialization;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    /// <summary>
    /// Boxcad Property - Dropdown Box model representation - Entry.
    /// </summary>
    public class BoxPropertyDropdownEntry
    {
        /// <summary>
        /// Entry key
        /// </summary>
        private string key;

        /// <summary>
        /// Entry key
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
        /// Entry display value
        /// </summary>
        private string displayValue;

        /// <summary>
        /// Entry display value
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
        /// Entry details
        /// </summary>
        private string details;

        /// <summary>
        /// Entry details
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
        /// Entry headline group id
        /// </summary>
        private int headlineGroupId;

        /// <summary>
        /// Entry headline group id
        /// </summary>
        public int HeadlineGroupId
        {
            get
            {
                return headlineGroupId;
            }
            set
            {
                headlineGroupId = value;
            }
        }

        /// <summary>
        /// Entry headline group name
        /// </summary>
        private string headlineGroupName;

        /// <summary>
        /// Entry headline group name
        /// </summary>
        public string HeadlineGroupName
        {
            get
            {
                return headlineGroupName;
            }
            set
            {
                headlineGroupName = value;
            }
        }

        /// <summary>
        /// Entry id
        /// </summary>
        private string id;

        /// <summary>
        /// Entry id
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

        /// <summary>
        /// Entry is disabled
        /// </summary>
        private bool isDisabled;

        /// <summary>
        /// Entry is disabled
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return isDisabled;
            }
            set
            {
                isDisabled = value;
            }
        }
    }
}
