using System;
using System.Collections.Generic;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // 007's settings for the platform's REST client: defaults on creation, rules checked before use.
    public class ServiceClientOptionsTests
    {
        [Fact]
        public void CreateKeepsOnlyGivenTokensAndDefaultsAZeroTimeout()
        {
            ServiceClientOptions options = ServiceClientOptions.Create("https://host", "id", "", null, null, TimeSpan.Zero, 2, 0);

            Assert.Equal(AuthMethod.NordeBexAuth, Assert.Single(options.GetCredentials()).Key);
            Assert.Equal(TimeSpan.FromSeconds(30), options.GetTimeout());
            options.Validate();
        }

        [Theory]
        [InlineData("", 2, 0)]
        [InlineData("https://host", 2, -1)]
        [InlineData("https://host", 0, 0)]
        public void ABrokenRuleIsLoggedAndThrown(string endpoint, int concurrency, int retries)
        {
            var logged = new List<Exception>();
            ServiceClientOptions options = ServiceClientOptions.Create(endpoint, "id", "token", (message, error) => logged.Add(error), null, TimeSpan.FromSeconds(5), concurrency, retries);

            AppException thrown = Assert.Throws<AppException>(() => options.Validate());
            Assert.Same(thrown, Assert.Single(logged));
        }
    }
}
