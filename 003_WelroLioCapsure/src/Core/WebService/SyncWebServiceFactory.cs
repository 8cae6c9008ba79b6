using WelroLio.Capsure.SyncWebService;
using WelroLio.Core.Config;

namespace WelroLio.Capsure.Core.WebService
{
    /// <summary>
    /// Creates the sync service client; its endpoint comes from the program's config
    /// (client endpoint "SyncWebService.SyncSvcSoap").
    /// </summary>
    [InjectedSingleton]
    public class SyncWebServiceFactory : ISyncWebServiceFactory
    {
        private ISyncWebServiceClient _syncWebServiceClient;

        public ISyncWebServiceClient SyncWebServiceClient
        {
            get { return _syncWebServiceClient ?? (_syncWebServiceClient = new SyncSvcSoapClient()); }
        }
    }
}
