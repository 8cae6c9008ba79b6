/*
 * Opens the help documentation through the injected launcher. When the launcher reports failure,
 * it logs an error and shows a message dialog with installation-error text instead.
 */
using log4net;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using System.Reflection;
using System.Windows;

using WelroLio.UI.Core;
namespace WelroLio.Core.UI
{
    [InjectedSingleton]
    public class HelpDocShower : IHelpDocShower
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        private readonly IHelpDocLauncher _helpDocLauncher;
        private readonly IDialogShower _dialogShower;

        public HelpDocShower(IHelpDocLauncher helpDocLauncher, IDialogShower dialogShower)
        {
            _helpDocLauncher = helpDocLauncher;
            _dialogShower = dialogShower;
        }

        public void ShowHelp()
        {
            // A false return is the only failure handled here; exceptions thrown by LaunchDocument
            // are not caught and reach the caller.
            if (!_helpDocLauncher.LaunchDocument())
            {
                if (IsLogErrorEnabled)
                {
                    Log.Error("Unable to launch help documentation (installation may be corrupted).");
                }
                _dialogShower.ShowMessageDialog(Properties.Resources.HelpDocShower_InstallationError, Properties.Resources.HelpDocShower_InstallationError_Help, MessageBoxImage.Hand);
            }
        }
    }
}
