using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Calbedex.Tests.Folder001
{
    // 001's request set-up: the default headers of an HTTP client.
    public class RequestSetupTests
    {
        [Fact]
        public void HeadersAreTrimmedAndAdded()
        {
            using var client = new HttpClient();
            client.AddDefaultHeaders(new Dictionary<string, string> { { " X-Site ", " 42 " } });
            Assert.Equal("42", client.DefaultRequestHeaders.GetValues("X-Site").Single());
            client.AddDefaultHeaders(null);
            Assert.Single(client.DefaultRequestHeaders);
        }

        [Theory]
        [InlineData("", "v")]
        [InlineData("X-Site", "")]
        public void ABlankNameOrValueAddsNothing(string name, string value)
        {
            using var client = new HttpClient();
            var headers = new Dictionary<string, string> { { "X-First", "1" }, { name, value } };
            Assert.Throws<AppException>(() => client.AddDefaultHeaders(headers));
            Assert.Empty(client.DefaultRequestHeaders);
        }

        [Fact]
        public void AHeaderThatHttpRefusesKeepsItsCause()
        {
            using var client = new HttpClient();
            var ex = Assert.Throws<AppException>(() => client.AddDefaultHeaders(new Dictionary<string, string> { { "Bad Name", "v" } }));
            Assert.NotNull(ex.InnerException);
        }
    }
}
