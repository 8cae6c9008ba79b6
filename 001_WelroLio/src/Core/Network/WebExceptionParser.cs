/*
 * Exposes the HTTP status, server name and headers of the response carried by a WebException, for
 * the verifier's retry decisions.
 */
namespace WelroLio.Core.Network
{
    using System.Net;
    using Config;

    [InjectedSingleton]
    public class WebExceptionParser : IWebExceptionParser
    {
        private readonly HttpWebResponse _excResponse;

        public WebExceptionParser(WebException exc)
        {
            // A null response stays null; the other properties are usable only when HasResponse is
            // true.
            _excResponse = (HttpWebResponse)exc.Response;
        }

        public bool HasResponse { get { return !(_excResponse == null); } }
        public string ResponseServer { get { return _excResponse.Server; } }
        public HttpStatusCode ResponseStatusCode { get { return _excResponse.StatusCode; } }

        public WebHeaderCollection ResponseHeaders { get { return _excResponse.Headers; } }
    }
}
