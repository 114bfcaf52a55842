using System;
using System.Collections.Generic;
using System.Net;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The session's project data source (ApiCacheClient): which failures of the platform's API
    /// count as the client's own error; the project picker's check of a picked project
    /// (EntryLoader).
    /// </summary>
    public class SessionTests
    {
        private sealed class Session : IViewHost
        {
            public bool SignedInWithMfa;
            public ModuleRegistry GetViewModel() => null;
            public IWorkspace GetToolbar() => null;
            public BuildConfiguration GetPanel() => null;
            public ProjectAccessor GetState() => new ProjectAccessor(null);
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
            public bool CanRead() => true;
            public bool CanWrite() => false;
            public bool CanDelete() => SignedInWithMfa;
            public bool CheckAccess(PluginFeature feature, bool defaultValue) => false;
            public string GetDisplayName() => string.Empty;
            public string GetDescription() => string.Empty;
        }

        [Theory]
        [InlineData(true, false, "Failure")] // a pending project to upload to needs an MFA sign-in
        [InlineData(true, true, "Success")]
        [InlineData(false, false, "Success")]
        public void PickedProject_PendingUploadProjectNeedsMfa(bool pending, bool mfa, string expected)
        {
            var project = new UploadItem(new UploadPayload { FileName = "Tower", Parts = new List<ApplicationCode> { ApplicationCode.Transfer } });
            project.SetPending(pending);

            Assert.Equal(expected, EntryLoader.ValidateEntry(new Session { SignedInWithMfa = mfa }, project).GetStatus().ToString());
            Assert.Equal(ValidationStatus.Warning, EntryLoader.ValidateEntry(new Session(), null).GetStatus());
        }

        [Theory]
        [InlineData(HttpStatusCode.BadRequest, true)]
        [InlineData((HttpStatusCode)499, true)]
        [InlineData(HttpStatusCode.InternalServerError, false)]
        [InlineData(HttpStatusCode.Redirect, false)]
        public void StatusErrorIsTheClientsOnlyFrom400To499(HttpStatusCode status, bool clientError)
        {
            Assert.Equal(clientError, ApiCacheClient.IsClientError<ProjectKey>(new HttpStatusException("failed", status)));
        }

        [Fact]
        public void OtherFailuresAreNotClientErrors()
        {
            Assert.False(ApiCacheClient.IsClientError<ProjectKey>(new WebException("offline")));
        }
    }
}
