/*
 * Declares read-only access to a web exception's response server, status code and headers, plus a
 * HasResponse flag.
 */
using System.Net;

namespace WelroLio.Core.Network
{
    public interface IWebExceptionParser
    {
        bool HasResponse { get; }
        string ResponseServer { get; }
        HttpStatusCode ResponseStatusCode { get; }
        WebHeaderCollection ResponseHeaders { get; }
    }
}
