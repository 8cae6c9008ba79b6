/*
 * Downloads a URL's whole body on a background call and reports through two events: progress after
 * each chunk read, and one completion carrying either the bytes or the exception.
 * BeginDownloadData sets the shared retry limit and queues DownloadData. RequestDataFromUrl
 * follows redirects by re-entering DownloadData, and on failure asks the retry keeper to either
 * requeue BeginDownloadData or raise completion with the error. ReadDataFromResponseStream then
 * buffers the response in memory and raises completion.
 */
using System;
using System.IO;
using System.Net;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Web
{
    /// <summary>
    /// Immutable progress payload; UserState hands back the userData given to BeginDownloadData so
    /// handlers can tell downloads apart.
    /// </summary>
    [IsImmutable]
    public class WebFileDownloadProgressEventArgs : EventArgs
    {
        public WebFileDownloadProgressEventArgs(long totalBytesLength, long bytesReceivedLength, object userState)
        {
            TotalBytesLength = totalBytesLength;
            BytesReceivedLength = bytesReceivedLength;
            UserState = userState;
        }

        public long TotalBytesLength { get; private set; }

        public long BytesReceivedLength { get; private set; }

        public object UserState { get; private set; }
    }

    /// <summary>
    /// Immutable completion payload: BytesReceived is null when Error is set, and holds the full
    /// body when Error is null.
    /// </summary>
    [IsImmutable]
    public class WebFileDownloadCompletedEventArgs : EventArgs
    {
        public WebFileDownloadCompletedEventArgs(byte[] bytesReceived, Exception error, object userState)
        {
            BytesReceived = bytesReceived;
            Error = error;
            UserState = userState;
        }

        public byte[] BytesReceived { get; private set; }

        public Exception Error { get; private set; }

        public object UserState { get; private set; }
    }

    [InjectedSingleton]
    public class WebFileDownloader : IWebFileDownloader
    {
        public const int DefaultBufferSize = 4096;
        public const int DefaultBufferReadTimeoutMs = 5000;
        /// <summary>
        /// MaxRequestRetries becomes the keeper's MaxRetries when retrying is requested;
        /// MaxRequestRetryDelayMs is set once, in the constructor, as the keeper's RetryDelayMs.
        /// </summary>
        private const int MaxRequestRetries = 3;
        private const int MaxRequestRetryDelayMs = 60000;

        private readonly IDelegateHelper _delegateHelper;
        private readonly IRetryCountKeeper<string> _retryCountKeeper;
        private readonly ILogger _logger;

        public WebFileDownloader(IDelegateHelper delegateHelper, IRetryCountKeeper<string> retryCountKeeper, ILogger logger)
        {
            _delegateHelper = delegateHelper;
            _retryCountKeeper = retryCountKeeper;
            _logger = logger;
            
            BufferSize = DefaultBufferSize;
            BufferReadTimeoutMs = DefaultBufferReadTimeoutMs;
            ConfigureRetryCountKeeper();
        }

        private void ConfigureRetryCountKeeper()
        {
            _retryCountKeeper.RetryDelayMs = MaxRequestRetryDelayMs;
        }

        public int BufferSize
        {
            get;
            set;
        }

        public int BufferReadTimeoutMs
        {
            get;
            set;
        }

        public event Action<WebFileDownloadProgressEventArgs> WebFileDownloadProgress;

        public event Action<WebFileDownloadCompletedEventArgs> WebFileDownloadCompleted;

        public void BeginDownloadData(string downloadUrl, bool shouldRetryFailingDownload = true, object userData = null)
        {
            // Requests failing without any response will be retried up to a specified number of attempts (MaxRequestRetries)
            _retryCountKeeper.MaxRetries = shouldRetryFailingDownload ? MaxRequestRetries : 0;
            // MaxRetries lives on the one shared keeper, so the value set by the latest call
            // applies to every download then in flight. The download runs through the delegate
            // helper, and this method returns before any request is made.
            _delegateHelper.BeginInvoke<string, object>(DownloadData, downloadUrl, userData);
        }

        private void DownloadData(string downloadUrl, object userData)
        {
            WebResponse webResponse = RequestDataFromUrl(downloadUrl, userData);
            if (webResponse == null)
                return;
            ReadDataFromResponseStream(webResponse, userData);
        }

        private WebResponse RequestDataFromUrl(string downloadUrl, object userData)
        {
            // Uri parsing sits outside the try, so a malformed URL throws out of this method
            // instead of going through the retry path or raising completion.
            var uri = new Uri(downloadUrl.Trim());
            WebResponse webResponse;
            try
            {
                var webRequest = WebRequest.Create(uri);
                webResponse = webRequest.GetResponse();
                // An HTTP redirect will have its ResponseUri set to the actual url -- which we want to request from directly.
                if (webResponse.ResponseUri.AbsoluteUri != uri.AbsoluteUri)
                {
                    // This will recursively call itself until a request has
                    // been successfully made where the response URI matches the request URI.
                    string redirectedUrl = webResponse.ResponseUri.AbsoluteUri;
                    webResponse.Close();
                    DownloadData(redirectedUrl, userData);
                    // The redirected URL is downloaded synchronously on this thread; this response
                    // is closed before that.
                    return null; 
                }
            }
            catch (Exception exc)
            {
                // The retry passes on the flag read back from the keeper, so a download begun
                // without retries stays without them.
                bool shouldRetryFailingDownload = _retryCountKeeper.MaxRetries > 0;
                RetryOrFailAfterExc(downloadUrl, "Error downloading file from server", exc,
                    () => BeginDownloadData(downloadUrl, shouldRetryFailingDownload, userData),
                    () => FireWebFileDownloadCompleted(exc, userData));
                return null;
            }
            // Reached only for a direct, non-redirected response, which is recorded as a success
            // for this URL with the keeper.
            _retryCountKeeper.RecordSuccess(downloadUrl);
            return webResponse;
        }

        private void RetryOrFailAfterExc(string retryKey, string unlocalizedErrorMessage, Exception exc, Action retryAction, Action failAction)
        {
            int attempt;
            // The keeper numbers failures per key; the log entry reads like "Error downloading
            // file from server (attempt #2):" followed by a newline and the exception.
            _retryCountKeeper.RecordFailure(retryKey, out attempt);
            _logger.ErrorFormat("{0}:{1}{2}", string.Format(unlocalizedErrorMessage + " (attempt #{0})", attempt), Environment.NewLine, exc);
            // The keeper chooses between the two actions, so whether and when the download is
            // requeued depends on its MaxRetries and RetryDelayMs.
            _retryCountKeeper.RetryOrFail(retryKey, retryAction, failAction);
        }

        private void FireWebFileDownloadCompleted(Exception exc, object userData)
        {
            // Completion with a null byte array marks failure; handlers run through the delegate
            // helper rather than directly on this thread.
            _delegateHelper.BeginInvoke(WebFileDownloadCompleted, new WebFileDownloadCompletedEventArgs(null, exc, userData));
        }
        
        private void ReadDataFromResponseStream(WebResponse webResponse, object userData)
        {
            try
            {
                using (var memStream = new MemoryStream())
                {
                    using (var responseStream = webResponse.GetResponseStream())
                    {
                        // Each Read waits at most BufferReadTimeoutMs; a timeout throws and ends
                        // in the catch below.
                        responseStream.ReadTimeout = BufferReadTimeoutMs;
                        var buff = new byte[DefaultBufferSize];
                        var bytesTransferred = responseStream.Read(buff, 0, DefaultBufferSize);
                        while (bytesTransferred > 0)
                        {
                            memStream.Write(buff, 0, bytesTransferred);
                            bytesTransferred = responseStream.Read(buff, 0, DefaultBufferSize);
                            // Progress is raised after the next read, with the total taken from
                            // ContentLength (for HTTP, -1 when the server sends no length) and the
                            // bytes buffered so far.
                            _delegateHelper.BeginInvoke(WebFileDownloadProgress,
                                new WebFileDownloadProgressEventArgs(webResponse.ContentLength, memStream.Length, userData));
                        }
                    }
                    // Raised once the stream returns zero bytes, with the full body copied out of
                    // the memory stream.
                    _delegateHelper.BeginInvoke(WebFileDownloadCompleted,
                        new WebFileDownloadCompletedEventArgs(memStream.ToArray(), null, userData));
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading, including a timeout, is reported as completion with
                // an error and never goes to the retry keeper.
                FireWebFileDownloadCompleted(ex, userData);
            }
        }
    }
}
