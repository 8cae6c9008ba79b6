/*
 * Creates the request wrapper and the web exception parser used by the connection verifier, so the
 * verifier gets them through an interface instead of constructing them.
 */
namespace WelroLio.Core.Network
{
    using System.Net;
    using Config;

    [InjectedSingleton]
    public class NetworkFactory : INetworkFactory
    {
        public IWebRequestWrapper CreateWebRequestWrapper(string requestUriString)
        {
            return new WebRequestWrapper(requestUriString);
        }

        public IWebExceptionParser CreateWebExceptionParser(WebException exc)
        {
            return new WebExceptionParser(exc);
        }
    }
}
