/*
 * Opens a help document, either the default one or one given by relative path, optionally showing
 * launch errors.
 */
namespace WelroLio.UI.Core
{
    public interface IHelpDocLauncher
    {
        bool LaunchDocument(bool showLaunchError = true);
       bool LaunchDocument(string documentRelativePath, bool showLaunchError = true);
    }
}
