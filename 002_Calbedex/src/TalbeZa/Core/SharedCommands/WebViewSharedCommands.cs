/*
 * Serves the "webViewSharedCommands" namespace by handing each command to the IRecordSource held
 * in WebViewSharedCommandsBehaviour. That source has to be assigned before any command runs, or
 * the call throws a NullReferenceException.
 */
using TalbeZa.Core.SharedCommands;
using Newtonsoft.Json;
using System.Web.UI;
using System.Windows;

namespace TalbeZa.Core.SharedCommands
{
    internal class WebViewSharedCommands : CommandModule
    {
        public override string CommandsNamespace => "webViewSharedCommands";

        IRecordSource webViewSharedCommandsBehaviour;
        public IRecordSource WebViewSharedCommandsBehaviour
        {
            get
            {
                return this.webViewSharedCommandsBehaviour;
            }
            set
            {
                this.webViewSharedCommandsBehaviour = value;
            }
        }

        public string GetAuth()
        {
            return WebViewSharedCommandsBehaviour.GetName();
        }
        public EntityId? GetProjectID()
        {
            return WebViewSharedCommandsBehaviour.GetLinkedId();
        }
        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.Reset();
        }

        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            // Passes the reported dialog height in pixels to SetScale unchanged.
            WebViewSharedCommandsBehaviour.SetScale(heightInPixels);
        }
        /// <summary>
        /// Virtual so a subclass can replace the login check; by default it reports whether the
        /// record source has values.
        /// </summary>
        public virtual bool IsLoggedIn()
        {
            return WebViewSharedCommandsBehaviour.HasValues();
        }
    }
}
