/*
 * Declares a PAC check that yields its URI through an out parameter, and a proxy list lookup for a
 * URL.
 */
namespace WelroLio.Core.Network
{
    public interface IProxyPacParser
    {
        bool ShouldUseProxyPacFile(out string pacUri);
        string GetProxyListForUrlUsingPac(string destinationUrl, string pacUri);
    }
}
