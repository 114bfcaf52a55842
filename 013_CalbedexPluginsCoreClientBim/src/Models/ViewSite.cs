using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    /// <summary>
    /// A site as the plugin sees it, whichever service it came from.
    /// </summary>
    public class ViewSite
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<ViewSiteApplicationType> Applications { get; set; }

        public int AdminSiteRightsId { get; set; }

        public string ProxyUrl { get; set; }
    }
}
