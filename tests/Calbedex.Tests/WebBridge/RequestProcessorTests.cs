using System;
using System.Collections.Concurrent;
using System.Threading;
using TalbeZa.Core.SharedCommands;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// The bridge's request loop: each page message is handed to the command group registered
    /// under the message's modelSocket, and the answer is posted back to the page.
    /// </summary>
    public class RequestProcessorTests
    {
        private sealed class Loop : IDisposable
        {
            public readonly BlockingCollection<string> Requests = new BlockingCollection<string>();
            public readonly BlockingCollection<string> Posted = new BlockingCollection<string>();
            public readonly BlockingCollection<string> Errors = new BlockingCollection<string>();
            public readonly ConcurrentDictionary<string, RemoteCallSerializer<PluginCommands, object>> Groups =
                new ConcurrentDictionary<string, RemoteCallSerializer<PluginCommands, object>>();
            private readonly CancellationTokenSource stop = new CancellationTokenSource();
            private readonly Thread thread;

            public Loop()
            {
                var processor = new RequestProcessor(stop.Token, Groups, Requests, Posted.Add, (message, ex) => Errors.Add(message));
                thread = new Thread(processor.ProcessRequests) { IsBackground = true };
                thread.Start();
            }

            public void Dispose()
            {
                stop.Cancel();
                thread.Join(5000);
            }
        }

        [Fact]
        public void CallOnAnUnknownChannelIsAnsweredWithTheChannelsName()
        {
            using (var loop = new Loop())
            {
                loop.Groups["MessageBoxCommands"] = SharedCommandsRoutingTests.Route(new MessageBoxCommands());

                loop.Requests.Add("req1@GetMessageBoxInfo@{\"modelSocket\": \"NoSuchCommands\"}");

                Assert.True(loop.Posted.TryTake(out string posted, 5000));
                Assert.StartsWith("{\"method\":\"req1\"", posted);
                Assert.Contains("NoSuchCommands", posted);
                Assert.Empty(loop.Errors);
            }
        }

        [Theory]
        [InlineData("req1@GetMessageBoxInfo@{not json")]
        [InlineData("req1@GetMessageBoxInfo@{\"args\": {}}")]
        [InlineData("req1")]
        public void MalformedMessageIsReportedAndTheLoopGoesOn(string message)
        {
            using (var loop = new Loop())
            {
                loop.Requests.Add(message);
                loop.Requests.Add("req2@X@{\"modelSocket\": \"Other\"}");

                Assert.True(loop.Errors.TryTake(out string error, 5000));
                Assert.Equal("Consumer cache exception", error);
                Assert.True(loop.Posted.TryTake(out string posted, 5000));
                Assert.Contains("Other", posted);
            }
        }
    }
}
