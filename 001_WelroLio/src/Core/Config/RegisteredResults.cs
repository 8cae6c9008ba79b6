/*
 * Result of IsComputerRegistered: registered, not registered, an invalid code, or an invalid key
 * file.
 */
namespace WelroLio.Core.Config
{
    public enum RegisteredResults
    {
        Registered = 0,
        NotRegistered = 1,
        InvalidCode = 2,
        InvalidKeyFile = 3
    }
}
