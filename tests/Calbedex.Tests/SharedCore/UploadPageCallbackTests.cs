using System.Collections.Concurrent;
using System.Threading;
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.SharedCore
{
    /// <summary>
    /// The upload window tells its page how an export went: the result's message is the file id,
    /// its success flag the processing flag, its limit the progress percent.
    /// </summary>
    public class UploadPageCallbackTests
    {
        [Fact]
        public void ExportResultIsPostedToTheUploadPage()
        {
            var invocations = new BlockingCollection<MethodInvocation>();
            var posted = new BlockingCollection<string>();
            var stop = new CancellationTokenSource();
            var loop = new Thread(new LogDispatcher(stop.Token, invocations, posted.Add, (m, e) => posted.Add("error " + e)).Run) { IsBackground = true };
            loop.Start();
            var service = new UploadClientService();
            service.Initialize(invocations, new BlockingCollection<ConnectionInfo>());

            service.ExportProcessingInfoUI(new PluginWeb_ExportResult(ExportResult2.CreateWithLimit(true, "file-7", 40)));

            Assert.True(posted.TryTake(out string script, 5000));
            stop.Cancel();
            loop.Join(5000);
            Assert.Contains("exportProcessingInfoUI", script);
            Assert.Contains("\"fileID\":\"file-7\"", script);
            Assert.Contains("\"processingFile\":true", script);
            Assert.Contains("\"percent\":40", script);
        }
    }
}
