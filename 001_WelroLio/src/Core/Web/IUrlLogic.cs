using System.ServiceModel;

namespace WelroLio.Core.Web
{
	public interface IUrlLogic
	{
		/// <summary>
		/// A URL is secure when it uses HTTPS, and the default security mode follows from that.
		/// </summary>
		bool IsUrlSecure(string url);
		BasicHttpSecurityMode GetDefaultSecurityModeForUrl(string url);
		string GetSiteWithoutProtocol(string url);
		string GetRequestedFileNameWithoutExtension(string url);
		string GetBaseUrl(string url);
	}
}
