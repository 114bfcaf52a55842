namespace TalbeZa.Core.SharedClientServices
{
    /// <summary>
    /// Client service for keeping the language of the web view in line with the plugin.
    /// </summary>
    internal class WebViewSharedLanguageClientService : RemoteCallClient
    {
        /// <summary>
        /// Resolves to "TalbeZaCoreSharedClientServices", which must match the namespace that the
        /// web side registers.
        /// </summary>
        public override string ClientServiceNamespace => nameof(TalbeZa) + nameof(Core) + nameof(SharedClientServices);

        /// <summary>
        /// Will run through the c# based native web view to update the language to what the language is in the C# plugin
        /// </summary>
        public void UpdateLanguage(Language language)
        {
            // The current method is passed in, so the notification is named after UpdateLanguage.
            SendNotification(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { language });
        }
    }

    internal class WebViewSharedRoutingClientService : RemoteCallClient
    {
        /// <summary>
        /// Routing calls sent through this client use the "routing" namespace.
        /// </summary>
        public override string ClientServiceNamespace => "routing";

        public const string BOXSYNC_MODULE = "boxsync";
        public const string PLUGINS_MODULE = "plugins";
    }
}
