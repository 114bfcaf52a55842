/*
 * Notifies the shared web view client of a language change by passing the reflected UpdateLanguage
 * method and the language to SendNotification.
 */
namespace TalbeZa.Core.SharedClientServices
{
    internal class WebViewSharedLanguageClientService : ServiceClientBase
    {
        public override string ClientServiceNamespace =>  "WebViewSharedLanguageClientService";

        public void UpdateLanguage(Language language)
        {
            SendNotification(System.Reflection.MethodBase.GetCurrentMethod(),
                new object[] { language });
        }
    }
}
