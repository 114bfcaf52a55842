using System;
using System.Collections.Concurrent;
using Calbedex.Plugins.Core.Comments;
using Calbedex.Plugins.Core.Shared.Resources;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// Calls from C# to the page: a client service queues each call for the bridge to post.
    /// </summary>
    public class PageCallbackTests
    {
        [Fact]
        public void CommentService_ToastIsQueuedForTheCommentPageWithoutWaiting()
        {
            var requests = new BlockingCollection<MethodInvocation>();
            var service = new CommentClientService();
            service.Initialize(requests, new BlockingCollection<ConnectionInfo>());

            service.SendMessage("saved", MessageNotifier.MessageKind.success, 3000);

            MethodInvocation call = Assert.Single(requests);
            Assert.Equal(ClientCommandsNameSpaces.CommentClientService, call.TypeName);
            Assert.Equal("SendMessage", call.Method.Name);
            Assert.Equal(new object[] { "saved", MessageNotifier.MessageKind.success, 3000 }, call.Arguments);
            Assert.True(call.IsAsync);
            Assert.Equal(10, call.MethodName.Length);
        }

        [Fact]
        public void ServiceIsBoundToTheBridgeOnlyOnce()
        {
            var service = new CommentClientService();
            service.Initialize(new BlockingCollection<MethodInvocation>(), new BlockingCollection<ConnectionInfo>());

            Assert.Throws<Exception>(() => service.Initialize(new BlockingCollection<MethodInvocation>(), new BlockingCollection<ConnectionInfo>()));
        }
    }
}
