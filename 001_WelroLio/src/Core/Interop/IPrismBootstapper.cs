/*
 * Declares a single bootstrap call that reports its outcome as a bool.
 */
namespace WelroLio.Core.Interop
{
    public interface IPrismBootstapper
    {
        bool InitializePrism();
    }
}
