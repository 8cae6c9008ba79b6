using System.CodeDom.Compiler;
using System.ServiceModel;

namespace WelroLio.PortalWS
{
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="urn:ActionWebService", ConfigurationName="PortalWS.BackendBackendPort")]
    public interface BackendBackendPort
    {
        [OperationContractAttribute(Action="/backend/api/UploadPalette", ReplyAction="*")]
        [XmlSerializerFormatAttribute(Style=OperationFormatStyle.Rpc, Use=OperationFormatUse.Encoded)]
        [return: MessageParameter(Name="return")]
        int UploadPalette(string cxf_data, string email_addresses, string email_message, bool @private, string email, string password);

        [OperationContractAttribute(Action="/backend/api/CheckUpdates", ReplyAction="*")]
        [XmlSerializerFormatAttribute(Style=OperationFormatStyle.Rpc, Use=OperationFormatUse.Encoded)]
        [return: MessageParameter(Name="return")]
        bool CheckUpdates(string type, string version);

        [OperationContractAttribute(Action="/backend/api/SemanticSearch", ReplyAction="*")]
        [XmlSerializerFormatAttribute(Style=OperationFormatStyle.Rpc, Use=OperationFormatUse.Encoded)]
        [return: MessageParameter(Name="return")]
        string SemanticSearch(string search_word);
    }
}
