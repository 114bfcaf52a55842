using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class RequestInfo
    {
        public string Authentication;
        public CyvaNixModuleEnum Module;
        public string ClientSoftwareName;
        public string ClientSoftwareVersion;

        /// <summary>
        /// The optional members below may be absent. They then read as false, 0 or null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool EnabledImpersonatorChanges;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int ViewID;

        public string ClientLanguageCode;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string HelpDeskSessionId;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string HelpDeskEmail;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string HelpDeskAccessToken;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ClientSoftwareDisplayVersion;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string MobilePlatform;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public VersionParser ClientVersion;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ClientIsFmApp;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ClientIsHelpDeskApp;

        public string Url;

        public string CustomerId;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string FullRequestMethodName;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ShortRequestMethodName;
    }
}
