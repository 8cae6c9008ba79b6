/*
 * Client for the sync web service. It opens and closes a device session, lists available files of
 * a FileTypes kind for a session, and checks whether a device is registered. Each operation has a
 * blocking form and a Begin and End pair in the standard asynchronous programming model. The
 * signatures match the SyncSvcSoap contract one for one.
 */
using System;
using WelroLio.Capsure.SyncWebService;

namespace WelroLio.Capsure.Core.WebService
{
    public interface ISyncWebServiceClient
    {
        string EndpointAddress { get; }
        DeviceSession OpenDeviceSession( string deviceID, string securityKey, int securityType, string language );
        IAsyncResult BeginOpenDeviceSession( string deviceID, string securityKey, int securityType, string language, AsyncCallback callback, object asyncState );
        /// <summary>
        /// Each End method must receive the IAsyncResult returned by its matching Begin call, as
        /// the asynchronous pattern requires.
        /// </summary>
        DeviceSession EndOpenDeviceSession( IAsyncResult result );
        DeviceSession CloseDeviceSession( string sessionID );
        IAsyncResult BeginCloseDeviceSession( string sessionID, AsyncCallback callback, object asyncState );
        DeviceSession EndCloseDeviceSession( IAsyncResult result );
        AvailableFiles GetAvailableFiles( string SessionID, FileTypes FileType );
        IAsyncResult BeginGetAvailableFiles( string SessionID, FileTypes FileType, AsyncCallback callback, object asyncState );
        AvailableFiles EndGetAvailableFiles( IAsyncResult result );
        bool IsDeviceRegistered( string deviceID );
        IAsyncResult BeginIsDeviceRegistered( string deviceID, AsyncCallback callback, object asyncState );
        bool EndIsDeviceRegistered( IAsyncResult result );
    }
}
