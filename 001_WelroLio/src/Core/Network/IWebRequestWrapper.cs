/*
 * Declares the Begin and End pair of the asynchronous response pattern. EndGetResponse takes the
 * IAsyncResult that BeginGetResponse returned.
 */
using System;
using System.Net;

namespace WelroLio.Core.Network
{
    public interface IWebRequestWrapper
    {
        IAsyncResult BeginGetResponse(AsyncCallback callback, Object state);
        WebResponse EndGetResponse(IAsyncResult asyncResult);
    }
}
