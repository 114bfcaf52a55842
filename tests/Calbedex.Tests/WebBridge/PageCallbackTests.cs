using System;
using System.Collections.Concurrent;
using Calbedex.Plugins.Core.Comments;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// Calls from C# to the page: a client service is bound to one bridge's queues.
    /// </summary>
    public class PageCallbackTests
    {
        [Fact]
        public void ServiceIsBoundToTheBridgeOnlyOnce()
        {
            var service = new CommentClientService();
            service.Initialize(new BlockingCollection<MethodInvocation>(), new BlockingCollection<ConnectionInfo>());

            Assert.Throws<Exception>(() => service.Initialize(new BlockingCollection<MethodInvocation>(), new BlockingCollection<ConnectionInfo>()));
        }
    }
}
