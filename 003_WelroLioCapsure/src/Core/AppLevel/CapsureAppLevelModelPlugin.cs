using WelroLio.Core.Config;
using WelroLio.Core.Update;

namespace WelroLio.Capsure.Core.AppLevel
{
    /// <summary>
    /// The edition's settings: the items AppLevelItems gives no default for; every other item keeps its default.
    /// </summary>
    public class CapsureAppLevelModelPlugin : AppLevelModelPluginBase, ICapsureAppLevelModelPlugin
    {
        public CapsureAppLevelModelPlugin()
        {
            // No application icon or logo of its own: windows and dialogs show none.
            AddCustomValue(AppLevelModel.AppLevelItems.AppIcon, null);
            AddCustomValue(AppLevelModel.AppLevelItems.AppLogo, null);
            AddCustomValue(AppLevelModel.AppLevelItems.AppLevelUrlAbbreviation, "WelroLio");
            AddCustomValue(AppLevelModel.AppLevelItems.HelpDocumentRelativePathFormat, @"Docs\{0}\Help.pdf");
            AddCustomValue(AppLevelModel.AppLevelItems.EulaDocumentRelativePathFormat, @"Docs\{0}\Eula.pdf");
            AddCustomValue(AppLevelModel.AppLevelItems.ActivationMode, ActivationModes.UserEnteredCode);
            AddCustomValue(AppLevelModel.AppLevelItems.ActivationProductName, "WelroLio");
            AddCustomValue(AppLevelModel.AppLevelItems.UpdateCheckMode, UpdateCheckModes.WebService);
        }

        public override string Title
        {
            get { return "WelroLio"; }
        }

        /// <summary>
        /// Not part of a suite with a title of its own.
        /// </summary>
        public override string SuiteTitle
        {
            get { return string.Empty; }
        }
    }
}
