/*
 * Describes one choice in a BoxPropertyDropdown's Entries list: a key, the text shown, extra
 * details, a headline group given both as a numeric id and a name, a separate string Id, and a
 * disabled flag.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    public class BoxPropertyDropdownEntry
    {
        private string key;

        private string displayValue;

        private string details;

        /// <summary>
        /// An entry whose group id is never set keeps the int default of 0.
        /// </summary>
        private int headlineGroupId;

        private string headlineGroupName;

        private string id;

        /// <summary>
        /// Defaults to false, so an entry counts as enabled until this is set.
        /// </summary>
        private bool isDisabled;

        public string Key
        {
            get => this.key;
            set => this.key = value;
        }

        public string DisplayValue
        {
            get => this.displayValue;
            set => this.displayValue = value;
        }

        public string Details
        {
            get => this.details;
            set => this.details = value;
        }

        public int HeadlineGroupId
        {
            get => this.headlineGroupId;
            set => this.headlineGroupId = value;
        }

        public string HeadlineGroupName
        {
            get => this.headlineGroupName;
            set => this.headlineGroupName = value;
        }

        public string Id
        {
            get => this.id;
            set => this.id = value;
        }

        public bool IsDisabled
        {
            get => this.isDisabled;
            set => this.isDisabled = value;
        }
    }
}
