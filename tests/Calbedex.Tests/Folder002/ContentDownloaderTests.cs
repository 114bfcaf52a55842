using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Calbedex.Tests.Folder002
{
    // ContentDownloader fetches a batch of files at once (against a local listener here).
    public class ContentDownloaderTests
    {
        private static HttpListener Serve(out string root)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            root = "http://localhost:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        string name = context.Request.Url.AbsolutePath.Trim('/');
                        byte[] body = Encoding.ASCII.GetBytes(name);
                        context.Response.StatusCode = name == "missing" ? 404 : 200;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void ABatchHandsOverTheFilesInTheOrderAsked()
        {
            using (HttpListener listener = Serve(out string root))
            using (var downloader = new ContentDownloader())
            {
                string[] texts = null;
                WaitHandle done = downloader.DownloadBatch(new[] { root + "b", root + "a" }, true,
                    streams => texts = Array.ConvertAll(streams, s => new StreamReader(s).ReadToEnd()), null);
                Assert.True(done.WaitOne(10000));
                Assert.Equal(new[] { "b", "a" }, texts);
            }
        }

        [Fact]
        public void AFailingFileIsReportedOnceAndTheBatchIsNotHandedOver()
        {
            using (HttpListener listener = Serve(out string root))
            using (var downloader = new ContentDownloader())
            {
                int errors = 0;
                bool handedOver = false;
                WaitHandle done = downloader.DownloadBatch(new[] { root + "missing", root + "a" }, true,
                    streams => handedOver = true, ex => Interlocked.Increment(ref errors));
                Assert.True(done.WaitOne(10000));
                Assert.Equal(1, errors);
                Assert.False(handedOver);
            }
        }

        [Fact]
        public void AnEmptyBatchIsHandedOverAtOnce()
        {
            using (var downloader = new ContentDownloader())
            {
                MemoryStream[] handedOver = null;
                WaitHandle done = downloader.DownloadBatch(new string[0], true, streams => handedOver = streams, null);
                Assert.True(done.WaitOne(10000));
                Assert.Empty(handedOver);
            }
        }
    }
}
