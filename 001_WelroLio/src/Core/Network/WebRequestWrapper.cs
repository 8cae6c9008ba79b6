/*
 * Wraps one WebRequest created for a URI and forwards the asynchronous begin and end calls to it,
 * so callers can use it through an interface.
 */
namespace WelroLio.Core.Network
{
    using System;
    using System.Net;

    public class WebRequestWrapper : IWebRequestWrapper
    {
        private readonly WebRequest _webRequest;

        public WebRequestWrapper(string requestUriString)
        {
            // WebRequest.Create picks the request type from the URI scheme.
            _webRequest = WebRequest.Create(requestUriString);
        }

        public IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
        {
            return _webRequest.BeginGetResponse(callback, state);
        }

        public WebResponse EndGetResponse(IAsyncResult asyncResult)
        {
            return _webRequest.EndGetResponse(asyncResult);
        }
    }
}
