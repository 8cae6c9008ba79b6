/*
 * Exposes an ISyncWebServiceClient through one read-only property.
 */
namespace WelroLio.Capsure.Core.WebService
{
    public interface ISyncWebServiceFactory
    {
        ISyncWebServiceClient SyncWebServiceClient { get; }
    }
}
