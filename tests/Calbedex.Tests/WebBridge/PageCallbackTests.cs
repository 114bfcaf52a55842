using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using Calbedex.Plugins.Core.Comments;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// Calls from C# to the page: a client service is bound to one bridge's queues.
    /// </summary>
    public class PageCallbackTests
    {
        private sealed class AskingService : ServiceClientBase
        {
            public override string ClientServiceNamespace => "asking";

            public int Ask() => InvokeRemote<int>(MethodBase.GetCurrentMethod(), new object[0]);
        }

        [Fact]
        public void ServiceIsBoundToTheBridgeOnlyOnce()
        {
            var service = new CommentClientService();
            service.Initialize(new BlockingCollection<MethodInvocation>(), new BlockingCollection<ConnectionInfo>());

            Assert.Throws<Exception>(() => service.Initialize(new BlockingCollection<MethodInvocation>(), new BlockingCollection<ConnectionInfo>()));
        }

        [Fact]
        public void ALateAnswerToAnEarlierCallIsPassedOver()
        {
            var calls = new BlockingCollection<MethodInvocation>();
            var answers = new BlockingCollection<ConnectionInfo>();
            var service = new AskingService();
            service.Initialize(calls, answers);
            answers.Add(new ConnectionInfo { UserName = "late", Password = "{\"data\":1,\"error\":null}" });
            new Thread(() => answers.Add(new ConnectionInfo { UserName = calls.Take().MethodName, Password = "{\"data\":2,\"error\":null}" })) { IsBackground = true }.Start();

            Assert.Equal(2, service.Ask());
        }
    }
}
