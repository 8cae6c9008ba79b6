/*
 * Declares a single proxy configuration check for a destination URL.
 */
namespace WelroLio.Core.Network
{
    public interface IProxyServerModel
    {
        void CheckProxyConfigurationForUrl( string destinationUrl );
    }
}
