/*
 * Inspects URLs and builds help and device-based registration URLs, and exposes fixed help,
 * portal, download and registration URLs. It also picks a WCF BasicHttpSecurityMode for a URL, so
 * a basic HTTP binding can be set from the URL alone.
 */
using System.ServiceModel;

namespace WelroLio.Core.Web
{
	public interface IUrlLogic
	{
		bool IsUrlSecure(string url);
		BasicHttpSecurityMode GetDefaultSecurityModeForUrl(string url);
		string GetSiteWithoutProtocol(string url);
		string GetRequestedFileNameWithoutExtension(string url);
		string GetBaseUrl(string url);
		string HelpMainUrl { get; }
		string BuildHelpPageUrl(string page);
		string PortalMainUrl { get; }
		string DownloadUpdatesUrl { get; }
		string RegistrationUrl { get; }
		string GetDeviceBasedRegistrationUrl(string deviceId);
	}
}
