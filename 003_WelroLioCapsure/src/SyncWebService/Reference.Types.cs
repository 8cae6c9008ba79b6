using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

namespace WelroLio.Capsure.SyncWebService
{
    // The data classes and messages of the sync service contract in Reference.cs (SOAP, XmlSerializer).

    [Serializable]
    [XmlType( Namespace = "http://sync.devicevendor.example/v3/SyncSVC" )]
    [GeneratedCode( "System.Xml", "2.0.50727.4927" )]
    public class DeviceSession
    {
        [XmlElement( Order = 0 )]
        public string SessionID { get; set; }

        [XmlElement( Order = 1 )]
        public string DeviceID { get; set; }
    }

    [Serializable]
    [XmlType( Namespace = "http://sync.devicevendor.example/v3/SyncSVC" )]
    [GeneratedCode( "System.Xml", "2.0.50727.4927" )]
    public class FileInfo
    {
        [XmlElement( Order = 0 )]
        public string FileID { get; set; }

        [XmlElement( Order = 1 )]
        public string Name { get; set; }

        [XmlElement( Order = 2 )]
        public FileTypes FileType { get; set; }

        [XmlElement( Order = 3 )]
        public string SKU { get; set; }

        [XmlElement( Order = 4 )]
        public string Version { get; set; }
    }

    [Serializable]
    [XmlType( Namespace = "http://sync.devicevendor.example/v3/SyncSVC" )]
    [GeneratedCode( "System.Xml", "2.0.50727.4927" )]
    public class AvailableFiles
    {
        [XmlArray( Order = 0 )]
        [XmlArrayItem( IsNullable = false )]
        public FileInfo[] Files { get; set; }
    }

    [MessageContract( WrapperName = "OpenDeviceSession", WrapperNamespace = "http://sync.devicevendor.example/v3/SyncSVC", IsWrapped = true )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class OpenDeviceSessionRequest
    {
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 0 )]
        public string deviceID;
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 1 )]
        public string securityKey;
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 2 )]
        public int securityType;
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 3 )]
        public string language;
    }

    [MessageContract( IsWrapped = false )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class OpenDeviceSessionResponse
    {
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 0 )]
        public DeviceSession DeviceSession;
    }

    [MessageContract( WrapperName = "CloseDeviceSession", WrapperNamespace = "http://sync.devicevendor.example/v3/SyncSVC", IsWrapped = true )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class CloseDeviceSessionRequest
    {
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 0 )]
        public string sessionID;
    }

    [MessageContract( IsWrapped = false )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class CloseDeviceSessionResponse
    {
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 0 )]
        public DeviceSession DeviceSession;
    }

    [MessageContract( WrapperName = "GetAvailableFiles", WrapperNamespace = "http://sync.devicevendor.example/v3/SyncSVC", IsWrapped = true )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class GetAvailableFilesRequest
    {
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 0 )]
        public string SessionID;
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 1 )]
        public FileTypes FileType;
    }

    [MessageContract( IsWrapped = false )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class GetAvailableFilesResponse
    {
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 0 )]
        public AvailableFiles AvailableFiles;
    }

    [MessageContract( WrapperName = "IsDeviceRegistered", WrapperNamespace = "http://sync.devicevendor.example/v3/SyncSVC", IsWrapped = true )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class IsDeviceRegisteredRequest
    {
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 0 )]
        public string deviceID;
    }

    [MessageContract( IsWrapped = false )]
    [GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
    public class IsDeviceRegisteredResponse
    {
        [MessageBodyMember( Namespace = "http://sync.devicevendor.example/v3/SyncSVC", Order = 0 )]
        public bool @boolean;
    }
}
