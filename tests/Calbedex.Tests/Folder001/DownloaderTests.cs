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
    // another name) against a local listener: a batch keeps URL order, one failed request
    // fails the batch once, and a stream request is tried again only when its callback asks so.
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

        [Fact]
        public void ABatchKeepsTheOrderOfItsUrls()
        {
            using var downloader = new ContentDownloader();
            string[] got = null;
            WaitHandle done = downloader.DownloadBatch(new[] { root + "a", root + "b" }, true,
                streams => got = Array.ConvertAll(streams, s => Encoding.ASCII.GetString(s.ToArray())), ex => throw ex);
            Assert.True(done.WaitOne(10000));
            Assert.Equal(new[] { "a", "b" }, got);
        }

        [Fact]
        public void OneFailedRequestFailsTheBatchOnce()
        {
            using var downloader = new ContentDownloader();
            int failures = 0;
            bool completed = false;
            WaitHandle done = downloader.DownloadBatch(new[] { root + "missing", root + "a" }, true,
                streams => completed = true, ex => Interlocked.Increment(ref failures));
            Assert.True(done.WaitOne(10000));
            Assert.Equal(1, failures);
            Assert.False(completed);
        }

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
