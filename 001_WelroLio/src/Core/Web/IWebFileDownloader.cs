/*
 * The download call returns nothing and reports only through the progress and completed events, so
 * handlers must be attached before calling BeginDownloadData. Retrying defaults to true, and
 * userData to null.
 */
using System;

namespace WelroLio.Core.Web
{
	public interface IWebFileDownloader
	{
		event Action<WebFileDownloadProgressEventArgs> WebFileDownloadProgress;
		event Action<WebFileDownloadCompletedEventArgs> WebFileDownloadCompleted;

		int BufferSize { get; set; }
		int BufferReadTimeoutMs { get; set; }

		void BeginDownloadData(
			string downloadUrl, bool shouldRetryFailingDownload = true, object userData = null);
	}
}
