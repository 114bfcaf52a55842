using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.Client.Bim.GeneratedClients.CadPluginsClient
{
    /// <summary>
    /// The plugins service client. No command of it is called in the tree, so it holds what
    /// ExtendedCadPluginsClient gives it: the access token and the service URL.
    /// </summary>
    internal class CadPluginsClient : XmlApiClientBase
    {
        protected string accessToken;

        public CadPluginsClient(string accessToken, string serviceUrl)
            : base(serviceUrl, null)
        {
            this.accessToken = accessToken;
        }
    }

    /// <summary>
    /// A site as the plugins service sends it. ProxyUrl is optional and may be null.
    /// </summary>
    public class ViewSite
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public List<ApplicationTypeEnum> Applications { get; set; }

        public int AdminSiteRightsID { get; set; }

        [DataMember(IsRequired = false)]
        public string ProxyUrl { get; set; }
    }

    /// <summary>
    /// Unlike the CAD service's ViewSiteApplicationTypeEnum, this one has PureBIM.
    /// </summary>
    public enum ApplicationTypeEnum
    {
        Unknown = 0,
        CalbedexQA = 1,
        CalbedexBV = 2,
        CyvaNix = 3,
        CalbedexBP = 4,
        CalbedexFreeBIM = 5,
        PureBIM = 666
    }
}
