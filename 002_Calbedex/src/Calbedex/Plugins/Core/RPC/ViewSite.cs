/*
 * Holds a site's ID, name, application types, admin site rights ID and proxy URL as plain
 * read-write values with no validation.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewSite
    {
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Starts as null. The setter stores the list reference it is given, so later changes to
        /// that list show through this property.
        /// </summary>
        public List<ViewSiteApplicationTypeEnum> Applications
        {
            get { return _applications; }
            set { _applications = value; }
        }
        public int AdminSiteRightsID
        {
            get { return _adminSiteRightsID; }
            set { _adminSiteRightsID = value; }
        }

        /// <summary>
        /// The only member carrying a data member attribute, which marks it as not required.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        public string ProxyUrl
        {
            get { return _proxyUrl; }
            set { _proxyUrl = value; }
        }
        private int _id;
        private string _name;
        private List<ViewSiteApplicationTypeEnum> _applications;
        private int _adminSiteRightsID;
        private string _proxyUrl;
    }
}
