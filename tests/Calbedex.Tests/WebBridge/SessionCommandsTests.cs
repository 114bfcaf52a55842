using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC.Commands;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// The page's session questions, routed to SessionCommands, answered from the session store
    /// that StoreProvider hands out.
    /// </summary>
    [Collection("StoreProvider")]
    public class SessionCommandsTests : IDisposable
    {
        private sealed class Session : IViewHost
        {
            public ProjectAccessor State = new ProjectAccessor(null);
            public bool Readable;
            public ModuleRegistry GetViewModel() => null;
            public IWorkspace GetToolbar() => null;
            public BuildConfiguration GetPanel() => null;
            public ProjectAccessor GetState() => State;
            public void AddActivated(EventHandler<ActivationArgs> handler) { }
            public void RemoveActivated(EventHandler<ActivationArgs> handler) { }
            public void AddLoaded(EventHandler<EventArgs> handler) { }
            public void RemoveLoaded(EventHandler<EventArgs> handler) { }
            public void AddClosed(EventHandler<ItemEventArgs> handler) { }
            public void RemoveClosed(EventHandler<ItemEventArgs> handler) { }
            public void Show() { }
            public void AddChild(UploadItem item) { }
            public void RemoveChild(UploadItem item) { }
            public void Refresh() { }
            public string GetRootPath() => null;
            public DeploymentEnvironment GetOwner() => DeploymentEnvironment.None;
            public bool CanRead() => Readable;
            public bool CanWrite() => State.HasSource();
            public bool CanDelete() => false;
            public bool CheckAccess(PluginFeature feature, bool defaultValue) => State.HasRole(feature);
            public string GetDisplayName() => "Ada Lovelace";
            public string GetDescription() => "ada@example.org";
        }

        public void Dispose() => StoreProvider.SetStoreFactory(null);

        private static object Ask(string method, string json = "{}")
        {
            return SharedCommandsRoutingTests.Route(new SessionCommands()).Invoke(method, JObject.Parse(json));
        }

        private static UploadItem Project(bool blocked, params PluginFeature[] modules)
        {
            var item = new UploadItem(new UploadPayload { FileName = "Tower" }) { Actions = new List<PluginFeature>(modules) };
            item.SetBlocked(blocked);
            return item;
        }

        [Fact]
        public void SignedInSession_AnswersTheUserAndProject()
        {
            var session = new Session { Readable = true, State = new ProjectAccessor(Project(false, PluginFeature.Upload)) };
            StoreProvider.SetStoreFactory(() => session);

            Assert.Equal(true, Ask("IsLoggedIn"));
            Assert.Equal("Tower", Ask("GetProjectName"));
            Assert.Equal(false, Ask("IsProjectBlocked"));
            Assert.Equal("ada@example.org", Ask("GetUserEmail"));
            Assert.Equal("Ada Lovelace", Ask("GetUserFullName"));
        }

        [Fact]
        public void NoSession_IsSignedOutBlockedAndGrantsNoModule()
        {
            Assert.Equal(false, Ask("IsLoggedIn"));
            Assert.Equal(true, Ask("IsProjectBlocked"));
            Assert.Null(Ask("GetProjectName"));
            Assert.Equal(false, Ask("IsModulePermittedForProject", "{\"module\": \"Upload\"}"));
        }

        [Theory]
        [InlineData("Upload", true)]
        [InlineData("Comments", false)]
        [InlineData("NoSuchModule", false)]
        public void ModulePermission_FollowsTheProjectsModules(string module, bool expected)
        {
            var session = new Session { State = new ProjectAccessor(Project(true, PluginFeature.Upload)) };
            StoreProvider.SetStoreFactory(() => session);

            Assert.Equal(expected, Ask("IsModulePermittedForProject", "{\"module\": \"" + module + "\"}"));
        }

        [Fact]
        public void AnUnknownModuleName_IsNotPermitted_WhereTheProjectHoldsTheDefaultModule()
        {
            StoreProvider.SetStoreFactory(() => new Session { State = new ProjectAccessor(Project(false, PluginFeature.Unknown)) });

            Assert.Equal(false, Ask("IsModulePermittedForProject", "{\"module\": \"NoSuchModule\"}"));
        }

        [Fact]
        public void BlockedProject_IsReportedBlocked()
        {
            StoreProvider.SetStoreFactory(() => new Session { State = new ProjectAccessor(Project(true)) });

            Assert.Equal(true, Ask("IsProjectBlocked"));
        }

        [Fact]
        public void SharedCommands_WithTheWindowsBehaviour_AnswerTheSessionsProjectAndSignInAndClose()
        {
            var project = Project(false);
            project.Key = new Identifier2(42);
            StoreProvider.SetStoreFactory(() => new Session { Readable = true, State = new ProjectAccessor(project) });
            bool closed = false;
            var route = SharedCommandsRoutingTests.Route(new TalbeZa.Core.SharedCommands.WebViewSharedCommands { WebViewSharedCommandsBehaviour = new ResizeBehaviour { CloseWindow = () => closed = true } });

            Assert.Equal(new Identifier2(42), route.Invoke("GetProjectID", new JObject()));
            Assert.Equal(true, route.Invoke("IsLoggedIn", new JObject()));
            // The page's close request reaches the close its host handed in.
            route.Invoke("CloseProgram", new JObject());
            Assert.True(closed);
            StoreProvider.SetStoreFactory(null);
            Assert.Null(route.Invoke("GetProjectID", new JObject()));
            Assert.Null(route.Invoke("GetAuth", new JObject()));
        }
    }
}
