using System;
using System.Net;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The session's project data source (ApiCacheClient): which failures of the platform's API
    /// count as the client's own error.
    /// </summary>
    public class SessionTests
    {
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
