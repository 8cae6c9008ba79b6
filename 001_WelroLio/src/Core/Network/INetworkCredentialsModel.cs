/*
 * Declares Windows identity names, the proxy credential user name and its setter, and a realm read
 * from a WebHeaderCollection.
 */
using System.Net;

namespace WelroLio.Core.Network
{
    public interface INetworkCredentialsModel
    {
        string WindowsIdentityFull { get; }
        string WindowsIdentityUserName { get; }
        string GetWindowsIdentityUserName( string windowsIdentityName );
        string DefaultProxyCredentialsUserName { get; }
        void SetDefaultWebProxyCredentials( string userName, string password );
        string GetRealm(WebHeaderCollection headers);
    }
}
