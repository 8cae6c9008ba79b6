using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

namespace WelroLio.Capsure.SyncWebService
{
    [Serializable]
    [XmlType( Namespace = "http://sync.devicevendor.example/v3/SyncSVC" )]
    [GeneratedCode( "System.Xml", "2.0.50727.4927" )]
    public enum FileTypes
    {
        Any = 0,
        Fandeck = 1,
        Firmware = 2,
        DeviceSettings = 3,
        DeviceRights = 4,
        ApplicationRights = 5,
        Bootloader = 6,
        WelcomeScreen = 7,
        MeasurementScreen = 8,
        InversionMatrix = 9,
        StartSound = 10,
        EndSound = 11,
        MulticolorSound = 12
    }

    [ServiceContract( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", ConfigurationName = "SyncWebService.SyncSvcHttpGet" )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public interface SyncSvcHttpGet
    {
        [OperationContract( Action = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/OpenDeviceSessionRequest", ReplyAction = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/OpenDeviceSessionResponse" )]
        [XmlSerializerFormat]
        OpenDeviceSessionResponse OpenDeviceSession( OpenDeviceSessionRequest request );

        [OperationContract( AsyncPattern = true, Action = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/OpenDeviceSessionRequest", ReplyAction = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/OpenDeviceSessionResponse" )]
        IAsyncResult BeginOpenDeviceSession( OpenDeviceSessionRequest request, AsyncCallback callback, object asyncState );

        OpenDeviceSessionResponse EndOpenDeviceSession( IAsyncResult result );

        [OperationContract( Action = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/CloseDeviceSessionRequest", ReplyAction = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/CloseDeviceSessionResponse" )]
        [XmlSerializerFormat]
        CloseDeviceSessionResponse CloseDeviceSession( CloseDeviceSessionRequest request );

        [OperationContract( AsyncPattern = true, Action = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/CloseDeviceSessionRequest", ReplyAction = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/CloseDeviceSessionResponse" )]
        IAsyncResult BeginCloseDeviceSession( CloseDeviceSessionRequest request, AsyncCallback callback, object asyncState );

        CloseDeviceSessionResponse EndCloseDeviceSession( IAsyncResult result );

        [OperationContract( Action = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/GetAvailableFilesRequest", ReplyAction = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/GetAvailableFilesResponse" )]
        [XmlSerializerFormat]
        GetAvailableFilesResponse GetAvailableFiles( GetAvailableFilesRequest request );

        [OperationContract( AsyncPattern = true, Action = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/GetAvailableFilesRequest", ReplyAction = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/GetAvailableFilesResponse" )]
        IAsyncResult BeginGetAvailableFiles( GetAvailableFilesRequest request, AsyncCallback callback, object asyncState );

        GetAvailableFilesResponse EndGetAvailableFiles( IAsyncResult result );

        [XmlSerializerFormat]
        [OperationContract( Action = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/IsDeviceRegisteredRequest", ReplyAction = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/IsDeviceRegisteredResponse" )]
        IsDeviceRegisteredResponse IsDeviceRegistered( IsDeviceRegisteredRequest request );

        [OperationContract( AsyncPattern = true, Action = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/IsDeviceRegisteredRequest", ReplyAction = "http://sync.devicevendor.example/v3/SyncSVC/SyncSvcHttpGet/IsDeviceRegisteredResponse" )]
        IAsyncResult BeginIsDeviceRegistered( IsDeviceRegisteredRequest request, AsyncCallback callback, object asyncState );

        IsDeviceRegisteredResponse EndIsDeviceRegistered( IAsyncResult result );
    }

    [ServiceContract( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", ConfigurationName = "SyncWebService.SyncSvcSoap" )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public interface SyncSvcSoap
    {
        [XmlSerializerFormat]
        [OperationContract( Action = "http://sync.devicevendor.example/v3/SyncSVC/OpenDeviceSession", ReplyAction = "*" )]
        DeviceSession OpenDeviceSession( string deviceID, string securityKey, int securityType, string language );

        [OperationContract( AsyncPattern = true, Action = "http://sync.devicevendor.example/v3/SyncSVC/OpenDeviceSession", ReplyAction = "*" )]
        IAsyncResult BeginOpenDeviceSession( string deviceID, string securityKey, int securityType, string language, AsyncCallback callback, object asyncState );

        DeviceSession EndOpenDeviceSession( IAsyncResult result );

        [OperationContract( Action = "http://sync.devicevendor.example/v3/SyncSVC/CloseDeviceSession", ReplyAction = "*" )]
        [XmlSerializerFormat]
        DeviceSession CloseDeviceSession( string sessionID );

        [OperationContract( AsyncPattern = true, Action = "http://sync.devicevendor.example/v3/SyncSVC/CloseDeviceSession", ReplyAction = "*" )]
        IAsyncResult BeginCloseDeviceSession( string sessionID, AsyncCallback callback, object asyncState );

        DeviceSession EndCloseDeviceSession( IAsyncResult result );

        [OperationContract( Action = "http://sync.devicevendor.example/v3/SyncSVC/GetAvailableFiles", ReplyAction = "*" )]
        [XmlSerializerFormat]
        AvailableFiles GetAvailableFiles( string SessionID, FileTypes FileType );

        [OperationContract( AsyncPattern = true, Action = "http://sync.devicevendor.example/v3/SyncSVC/GetAvailableFiles", ReplyAction = "*" )]
        IAsyncResult BeginGetAvailableFiles( string SessionID, FileTypes FileType, AsyncCallback callback, object asyncState );

        AvailableFiles EndGetAvailableFiles( IAsyncResult result );

        [OperationContract( Action = "http://sync.devicevendor.example/v3/SyncSVC/IsDeviceRegistered", ReplyAction = "*" )]
        [XmlSerializerFormat]
        bool IsDeviceRegistered( string deviceID );

        [OperationContract( AsyncPattern = true, Action = "http://sync.devicevendor.example/v3/SyncSVC/IsDeviceRegistered", ReplyAction = "*" )]
        IAsyncResult BeginIsDeviceRegistered( string deviceID, AsyncCallback callback, object asyncState );

        bool EndIsDeviceRegistered( IAsyncResult result );
    }
}
