/*
 * Describes one building's state as a name, a BuildingStatusEnum value, a free-text detail and an
 * integer SiteRightsID, all stored without validation.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class BuildingStatus
    {
        private string nameField;
        private BuildingStatusEnum statusField;
        private string statusDetailField;
        private int siteRightsIDField;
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
        /// <summary>
        /// A new instance starts at the enum's zero value rather than an explicitly chosen status,
        /// so callers that need a particular status must assign it.
        /// </summary>
        public BuildingStatusEnum Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }
        public string StatusDetail
        {
            get
            {
                return this.statusDetailField;
            }
            set
            {
                this.statusDetailField = value;
            }
        }
        /// <summary>
        /// Starts at 0 on a new instance, which reads the same as an ID explicitly set to 0.
        /// </summary>
        public int SiteRightsID
        {
            get
            {
                return this.siteRightsIDField;
            }
            set
            {
                this.siteRightsIDField = value;
            }
        }
    }
}
