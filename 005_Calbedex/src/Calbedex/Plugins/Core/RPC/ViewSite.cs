/*
 * Carries a site's numeric ID, name, application types, admin-rights ID and proxy URL as settable
 * properties whose setters store values with no checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewSite
    {
        /// <summary>
        /// Both int IDs start at -1 and the reference fields start null, so an unassigned value
        /// reads back as -1 or null.
        /// </summary>
        private int ID_ = -1;
        private string Name_ = null;
        /// <summary>
        /// The getter and setter pass this list by reference, so changes a caller makes to it later
        /// also show through here.
        /// </summary>
        private List<ViewSiteApplicationTypeEnum> Applications_ = null;
        private int AdminSiteRightsID_ = -1;
        private string ProxyUrl_;
        
        public int ID
        {
            get => ID_;
            set => this.ID_ = value;
        }

        public string Name
        {
            get => Name_;
            set => this.Name_ = value;
        }
        
        public List<ViewSiteApplicationTypeEnum> Applications
        {
            get => Applications_;
            set => this.Applications_ = value;
        }
        
        public int AdminSiteRightsID
        {
            get => AdminSiteRightsID_;
            set => this.AdminSiteRightsID_ = value;
        }
        
        [DataMember(IsRequired = false)]
        public string ProxyUrl
        {
            get => ProxyUrl_;
            set => this.ProxyUrl_ = value;
        }
    }
}
