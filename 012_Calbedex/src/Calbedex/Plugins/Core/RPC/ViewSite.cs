/*
 * Holds one site's identifier, name, application types, admin rights identifier and proxy URL as
 * plain get/set properties over private fields, with no validation or defaults.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewSite
    {
        private int _id;
        private string _name;
        private List<ViewSiteApplicationTypeEnum> _applications;
        private int _adminSiteRightsId;
        private string _proxyUrl;

        public int ID
        {
            get => _id;
            set => _id = value;
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// The setter stores the caller's list reference, so both sides share one list; it stays
        /// null until assigned.
        /// </summary>
        public List<ViewSiteApplicationTypeEnum> Applications
        {
            get => _applications;
            set => _applications = value;
        }

        public int AdminSiteRightsID
        {
            get => _adminSiteRightsId;
            set => _adminSiteRightsId = value;
        }

        /// <summary>
        /// Only this property carries a DataMember attribute, marking it as not required.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ProxyUrl
        {
            get => _proxyUrl;
            set => _proxyUrl = value;
        }
    }
}
