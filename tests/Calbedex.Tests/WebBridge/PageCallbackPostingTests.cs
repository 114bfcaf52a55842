using System.Collections.Concurrent;
using System.Threading;
using Calbedex.Plugins.Core.Comments;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// The bridge's posting loop turns each queued page callback into the script line it posts to
    /// the page: the service's namespace, the request id, the method (camel case) and the arguments
    /// as JSON.
    /// </summary>
    public class PageCallbackPostingTests
    {
        [Fact]
        public void QueuedCallbackIsPostedWithItsServiceMethodAndArguments()
        {
            var invocations = new BlockingCollection<MethodInvocation>();
            var posted = new BlockingCollection<string>();
            var stop = new CancellationTokenSource();
            var loop = new Thread(new LogDispatcher(stop.Token, invocations, posted.Add, (m, e) => posted.Add("error " + e)).Run) { IsBackground = true };
            loop.Start();
            var service = new CommentClientService();
            service.Initialize(invocations, new BlockingCollection<ConnectionInfo>());

            service.SendMessage("saved", MessageNotifier.MessageKind.warning, 3000);

            Assert.True(posted.TryTake(out string script, 5000));
            stop.Cancel();
            loop.Join(5000);
            Assert.Contains(service.ClientServiceNamespace, script);
            Assert.Contains("sendMessage", script);
            Assert.Contains("[\"saved\",2,3000]", script);
        }
    }
}
