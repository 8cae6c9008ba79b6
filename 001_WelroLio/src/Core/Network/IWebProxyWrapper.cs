/*
 * Declares default web proxy setup, settable credentials, and proxy lookup for a destination given
 * as either a string or a Uri.
 */
using System;
using System.Net;

namespace WelroLio.Core.Network
{
    public interface IWebProxyWrapper
    {
        void SetDefaultWebProxy(string proxyServerUri, bool useCurrentDefaultCredentials);
        ICredentials DefaultWebProxyCredentials { get; set; }
        Uri GetProxy(string destinationUrl);
        Uri GetProxy(Uri destination);
    }
}
