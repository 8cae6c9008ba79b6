using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ServiceModel.Channels;
using WelroLio.Capsure.Core.WebService;

namespace WelroLio.Capsure.SyncWebService
{
    /// <summary>
    /// The client of the sync service contract (SOAP). The parameterless constructor takes its endpoint from the
    /// program's config (client endpoint with contract "SyncWebService.SyncSvcSoap").
    /// </summary>
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class SyncSvcSoapClient : ClientBase<SyncSvcSoap>, SyncSvcSoap, ISyncWebServiceClient
    {
        public SyncSvcSoapClient()
        {
        }

        public SyncSvcSoapClient( Binding binding, EndpointAddress remoteAddress ) : base( binding, remoteAddress )
        {
        }

        public string EndpointAddress
        {
            get { return Endpoint.Address.Uri.ToString(); }
        }

        public DeviceSession OpenDeviceSession( string deviceID, string securityKey, int securityType, string language )
        {
            return Channel.OpenDeviceSession( deviceID, securityKey, securityType, language );
        }

        public IAsyncResult BeginOpenDeviceSession( string deviceID, string securityKey, int securityType, string language, AsyncCallback callback, object asyncState )
        {
            return Channel.BeginOpenDeviceSession( deviceID, securityKey, securityType, language, callback, asyncState );
        }

        public DeviceSession EndOpenDeviceSession( IAsyncResult result )
        {
            return Channel.EndOpenDeviceSession( result );
        }

        public DeviceSession CloseDeviceSession( string sessionID )
        {
            return Channel.CloseDeviceSession( sessionID );
        }

        public IAsyncResult BeginCloseDeviceSession( string sessionID, AsyncCallback callback, object asyncState )
        {
            return Channel.BeginCloseDeviceSession( sessionID, callback, asyncState );
        }

        public DeviceSession EndCloseDeviceSession( IAsyncResult result )
        {
            return Channel.EndCloseDeviceSession( result );
        }

        public AvailableFiles GetAvailableFiles( string SessionID, FileTypes FileType )
        {
            return Channel.GetAvailableFiles( SessionID, FileType );
        }

        public IAsyncResult BeginGetAvailableFiles( string SessionID, FileTypes FileType, AsyncCallback callback, object asyncState )
        {
            return Channel.BeginGetAvailableFiles( SessionID, FileType, callback, asyncState );
        }

        public AvailableFiles EndGetAvailableFiles( IAsyncResult result )
        {
            return Channel.EndGetAvailableFiles( result );
        }

        public bool IsDeviceRegistered( string deviceID )
        {
            return Channel.IsDeviceRegistered( deviceID );
        }

        public IAsyncResult BeginIsDeviceRegistered( string deviceID, AsyncCallback callback, object asyncState )
        {
            return Channel.BeginIsDeviceRegistered( deviceID, callback, asyncState );
        }

        public bool EndIsDeviceRegistered( IAsyncResult result )
        {
            return Channel.EndIsDeviceRegistered( result );
        }
    }
}
