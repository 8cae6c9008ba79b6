/*
 * Declares one call that launches a document and returns a bool.
 */
namespace WelroLio.Core.Utility
{
    public interface IHelpDocLauncher
    {
        bool LaunchDocument();
    }
}
