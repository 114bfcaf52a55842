/*
 * Carries a site's numeric ID, name, list of application types, admin site rights ID and proxy URL
 * as settable properties over private fields, with no validation or derived values.
 */
namespace Calbedex.Plugins.Core.RPC
{
    #pragma warning disable CS1591, CS0108, CS0612, CS3021, IDE1006

    public class ViewSite
    {
        private int _ID;

        private string _Name;

        private System.Collections.Generic.List<ViewSiteApplicationTypeEnum> _Applications;

        private int _AdminSiteRightsID;
        private string _ProxyUrl;

        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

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

        /// <summary>
        /// The getter hands back the stored list itself, so adding to or removing from it changes
        /// this object; it is null until a list is assigned.
        /// </summary>
        public System.Collections.Generic.List<ViewSiteApplicationTypeEnum> Applications
        {
            get
            {
                return this._Applications;
            }
            set
            {
                this._Applications = value;
            }
        }

        public int AdminSiteRightsID
        {
            get
            {
                return this._AdminSiteRightsID;
            }
            set
            {
                this._AdminSiteRightsID = value;
            }
        }

        /// <summary>
        /// Marks ProxyUrl, alone among the members, as not required for data contract
        /// serialization.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public string ProxyUrl
        {
            get
            {
                return this._ProxyUrl;
            }
            set
            {
                this._ProxyUrl = value;
            }
        }
    }
}
