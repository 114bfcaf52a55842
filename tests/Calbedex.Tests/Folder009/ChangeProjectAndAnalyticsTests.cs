using System;
using System.Net;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.RPC.Commands;
using Calbedex.Plugins.Revit;
using Calbedex.Tests.WebBridge;
using Newtonsoft.Json.Linq;
using TalbeZa.Core.SharedCommands;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// Change project (the picker, SessionController) as far as it runs before its WPF window: the
    /// sign-in it asks for first; and the page's analytics question (MatomoConfig).
    /// </summary>
    [Collection("Dialogs")]
    public class ChangeProjectAndAnalyticsTests
    {
        private sealed class Connection(TextEventArgs principal) : IRemoteConnection
        {
            public int SignIns;
            public TextEventArgs Connect(string address, nint handle) { SignIns++; return principal; }
            public TextEventArgs Connect(string address, nint handle, BimSoftware software) => Connect(address, handle);
            public void Disconnect() { }
            public NetworkCredential GetCredentials() => null;
            public UploadItem GetCurrentProject() => null;
            public void AddSessionExpired(EventHandler<bool> handler) { }
            public void RemoveSessionExpired(EventHandler<bool> handler) { }
        }

        [Theory]
        [InlineData(false)] // the login is closed
        [InlineData(true)]  // a login without a key is no session
        public void ChangeProject_WithoutASignIn_OpensNoPickerAndLeavesNoSession(bool emptyKey)
        {
            var connection = new Connection(emptyKey ? new TextEventArgs(string.Empty, null, null) : null);
            MessageBoxService.SetService(new Dialogs(connection));
            string message = null;

            Result result = new ChangeProject().Execute(null, ref message, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            Assert.Equal(1, connection.SignIns);
            Assert.False(AuthSession.IsInitialized());
            Assert.False(StoreProvider.HasStore());
        }

        [Fact]
        public void ThePagesAnalyticsQuestion_WithoutAPluginConfig_IsAnsweredOff()
        {
            StoreProvider.SetStoreFactory(null); // no session: no environment, so no config source

            Assert.Null(SharedCommandsRoutingTests.Route(new SessionCommands()).Invoke("GetMatomoConfig", new JObject()));
            Assert.False(ConfigCache.IsLoaded());
        }
    }
}
