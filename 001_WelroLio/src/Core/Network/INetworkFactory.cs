/*
 * Declares factories for web request wrappers, built from a URI string, and for exception parsers,
 * built from a WebException.
 */
using System.Net;

namespace WelroLio.Core.Network
{
    public interface INetworkFactory
    {
        IWebRequestWrapper CreateWebRequestWrapper(string requestUriString);
        IWebExceptionParser CreateWebExceptionParser(WebException exc);
    }
}
