
/*
 * Forwards each shared web view command to WebViewSharedCommandsBehaviour, which must be set
 * before any command is called.
 */
namespace TalbeZa.Core.SharedCommands
{
    internal class WebViewSharedCommands : PluginCommands
    {
        public override string CommandsNamespace => "WebViewSharedCommands";

        public WebViewCommandsBehaviour WebViewSharedCommandsBehaviour { get; set; }

        public string GetAuth()
        {
            // The value returned as auth is the behaviour's build label.
            return WebViewSharedCommandsBehaviour.GetBuildLabel();
        }

        public Identifier2? GetProjectID()
        {
            // The project id returned is the behaviour's optional seed, which may be null.
            return WebViewSharedCommandsBehaviour.GetOptionalSeed();
        }

        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.CloseProgram();
        }

        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            // The new dialog height in pixels is passed to ReportProgress.
            WebViewSharedCommandsBehaviour.ReportProgress(heightInPixels);
        }

        public virtual bool IsLoggedIn()
        {
            return WebViewSharedCommandsBehaviour.IsLoggedInWrapper();
        }
    }
}
