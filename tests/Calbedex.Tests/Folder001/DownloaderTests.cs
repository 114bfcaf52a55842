using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Calbedex.Tests.Folder001
{
    // The HTTP downloader (002's ContentDownloader; 001's HttpDownloader is the same class under
    // another name) against a local listener: a stream request is tried again only when its
    // callback asks so (the batch rules are in Folder002/ContentDownloaderTests).
    public class DownloaderTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;
        private int requests;

        public DownloaderTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            root = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(root);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                Interlocked.Increment(ref requests);
                string name = ctx.Request.Url.AbsolutePath.Trim('/');
                ctx.Response.StatusCode = name == "missing" ? 404 : 200;
                byte[] body = Encoding.ASCII.GetBytes(name);
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose() => listener.Close();

        [Theory]
        [InlineData(true, 2, false)]
        [InlineData(false, 1, true)]
        public void AStreamIsRequestedAgainOnlyWhenItsCallbackAborts(bool abort, int expectedRequests, bool expectError)
        {
            using var downloader = new ContentDownloader();
            var finished = new ManualResetEventSlim();
            bool errored = false;
            int calls = 0;
            downloader.DownloadStreamWithRetry(root + "a", stream =>
            {
                if (Interlocked.Increment(ref calls) == 1)
                {
                    if (abort) throw new RetryableException();
                    throw new InvalidDataException();
                }
                finished.Set();
            }, ex => { errored = ex is InvalidDataException; finished.Set(); }, 3);
            Assert.True(finished.Wait(10000));
            Assert.Equal(expectedRequests, requests);
            Assert.Equal(expectError, errored);
        }
    }
}
