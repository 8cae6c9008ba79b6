/*
 * Tests that two overlapping downloads each report their own user state. A local HttpListener
 * holds back the reply to "first" until the request for "second" has arrived, so the first
 * download is still running when the second one starts. Each body is the file name itself, so
 * every completion event can be checked by comparing its bytes with its user state.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using Xunit;

namespace WelroLio.Tests.Web
{
    public class WebFileDownloaderTests
    {
        [Fact]
        public void OverlappingDownloadsEachReportTheirOwnUserState()
        {
            // Binding a TcpListener to port 0 makes the system pick a free port. The listener is
            // stopped so that HttpListener can use that port for its prefix.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string prefix = string.Format("http://localhost:{0}/", ((IPEndPoint)listener.LocalEndpoint).Port);
            listener.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(prefix);
            server.Start();
            var secondRequested = new ManualResetEvent(false);
            // the first file is answered only once the second download has started
            new Thread(() =>
            {
                // Exactly two requests are accepted. Each is answered on its own thread, so the
                // waiting "first" handler does not block the accept of "second".
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context = server.GetContext();
                    string name = context.Request.Url.AbsolutePath.Trim('/');
                    new Thread(() =>
                    {
                        // "first" waits until "second" has set the event. That forces the
                        // downloads to overlap.
                        if (name == "first") secondRequested.WaitOne(); else secondRequested.Set();
                        byte[] body = Encoding.ASCII.GetBytes(name);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }).Start();
                }
            }) { IsBackground = true }.Start();

            var logger = LogWrapper.CreateLogWrapper();
            var delegateHelper = new DelegateHelper(logger);
            var downloader = new WebFileDownloader(delegateHelper, new RetryCountKeeper<string>(logger, delegateHelper), logger);
            var completed = new BlockingCollection<WebFileDownloadCompletedEventArgs>();
            // Events may arrive on other threads, and the collection takes them safely for the
            // loop below.
            downloader.WebFileDownloadCompleted += completed.Add;
            try
            {
                downloader.BeginDownloadData(prefix + "first", false, "first");
                downloader.BeginDownloadData(prefix + "second", false, "second");
                for (int i = 0; i < 2; i++)
                {
                    WebFileDownloadCompletedEventArgs args;
                    // The 10000 ms timeout fails the test instead of hanging it if a download
                    // never completes.
                    Assert.True(completed.TryTake(out args, 10000));
                    // If the user states were swapped, the body "first" would come paired with
                    // "second" and this check would fail.
                    Assert.Equal(Encoding.ASCII.GetString(args.BytesReceived), args.UserState);
                }
            }
            finally
            {
                // Closing in finally stops the listener even when an assert fails. The accept
                // thread is a background thread, so it does not keep the process alive.
                server.Close();
            }
        }
    }
}
