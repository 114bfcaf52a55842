
/*
 * Names the shared web view routing client service and defines the boxsync and plugins module
 * names.
 */
namespace TalbeZa.Core.SharedClientServices
{
    internal class WebViewSharedRoutingClientService : ServiceClientBase
    {
        public const string BOXSYNC_MODULE = "boxsync";
        public const string PLUGINS_MODULE = "plugins";

        public override string ClientServiceNamespace =>  "WebViewSharedRoutingClientService"; 
    }
}
