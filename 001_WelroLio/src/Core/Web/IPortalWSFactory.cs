/*
 * Creates IPortalWSClient instances, so callers get a client without naming its concrete type.
 */
namespace WelroLio.Core.Web
{
    public interface IPortalWSFactory
    {
        IPortalWSClient CreatePortalWSClient();
    }
}
