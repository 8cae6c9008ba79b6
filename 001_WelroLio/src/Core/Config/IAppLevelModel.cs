using WelroLio.Core.ColorObjects;
using WelroLio.Core.Update;
using WelroLio.UI.Controls;
using WelroLio.UI.Dialogs;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for model that provides configuration data for workflows and other
    /// elements of main user interface shell.
    /// </summary>
    public interface IAppLevelModel : IAppLevelModelBase, IDeltaEDefaultsProvider, IIlluminantDefaultsProvider
    {
        /// <summary>
        /// Icon for app globe button, window icon for windows.
        /// </summary>
        BitmapFrame AppIcon { get; }

        /// <summary>
        /// Logo for windows.
        /// </summary>
        ImageSource AppLogo { get; }

        /// <summary>
        /// Name of product that app belongs to.
        /// </summary>
        string CompanyName { get; }
        
        /// <summary>
        /// Legal name for product that this app belongs to.
        /// </summary>
        string CompanyLegalName { get; }
        
        /// <summary>
        /// Company web site url.
        /// </summary>
        string CompanyUrl { get; }
        
        /// <summary>
        /// Product name with its version number appended.
        /// </summary>
        string ShortProductNameAndVersion { get; }

        /// <summary>
        /// Version number for app.
        /// </summary>
        string VersionNumber { get; }

        /// <summary>
        /// Abbreviation used for app when referenced from URLs.
        /// </summary>
        string AppLevelUrlAbbreviation { get; }

        /// <summary>
        /// Format string with integer input parameter for culture/locale to produce
        /// help document path.
        /// </summary>
        string HelpDocumentRelativePathFormat { get; }

        /// <summary>
        /// Format string with integer input parameter for culture/locale to produce
        /// EULA document path.
        /// </summary>
        string EulaDocumentRelativePathFormat { get; }

        /// <summary>
        /// Flag for whether easy-export file creation is allowed in the application.
        /// </summary>
        bool IsEasyExportAllowed { get; }

        /// <summary>
        /// Flag for whether workflows are allowed in the application.
        /// </summary>
        bool AreWorkflowsAllowed { get; }

        /// <summary>
        /// Flag for whether preferences are allowed in the application.
        /// </summary>
        bool ArePreferencesAllowed { get; }

        /// <summary>
        /// Flag for if Zenvira Live connection is configured to allow communication with
        /// non-Zenvira-hosted servers.
        /// </summary>
        bool AreCustomZenviraLiveServersAllowed { get; }

        /// <summary>
        /// Flag for if Zenvira Live connection is allowed and can support showing a 
        /// login UI.
        /// </summary>
        bool IsZenviraLiveLoginAllowed { get; }

        /// <summary>
        /// Flag for if Zenvira Live connection is allowed and can support showing
        /// all standards.
        /// </summary>
        bool AreAllZenviraLiveStandardsAllowed { get; }

        /// <summary>
        /// Flag for if customization of Delta E and its settings is allowed in
        /// the application.
        /// </summary>
        bool IsDeltaECustomizationAllowed { get; }

        /// <summary>
        /// Get the activation product name.
        /// <para/>
        /// Used by ApplicationActivationLibrary to looking for correct
        /// registry settings for application.
        /// </summary>
        string ActivationProductName { get; }
        
        /// <summary>
        /// Mode of app level activation, if any.
        /// </summary>
        ActivationModes ActivationMode { get; }

        /// <summary>
        /// Settings for handling Zenvira Color Manager URLs.
        /// </summary>
        string PcmUrl { get; }

        /// <summary>
        /// Base URL used for Zenvira Live.
        /// </summary>
        string ZenviraLiveUrl { get; }

        /// <summary>
        /// URL for the My Zenvira site.
        /// </summary>
        string MyZenviraUrl { get; }

        /// <summary>
        /// Store link for the My Zenvira iOS app.
        /// </summary>
        string MyZenviraITunesUrl { get; }

        /// <summary>
        /// Store link for the My Zenvira Android app.
        /// </summary>
        string MyZenviraPlayUrl { get; }
        UpdateCheckModes UpdateCheckMode { get; }
        bool IsRegistrationAllowed { get; }
        bool ShouldShowZenviraInfo { get; }
        ActivationLimits AllowedActivationLimit { get; }
        int NumberOfComputersAllowedForLimitedActivation { get; }
        bool IsShowingColorCategoryAllowed { get; }
        bool IsPrinterProfileAllowed { get; }
        bool IsDisplayProfileAllowed { get; }
        bool IsZenviraCrossBridgingAllowed { get; }
        bool IsBridgingToProfilesAllowed { get; }
        bool IsAutoBridgeToRequired { get; }
        bool ShouldShowBridgePalettes { get; }
        bool IsWelcomeScreenAllowed { get; }
        bool IsPortalLinkAllowed { get; }
        bool IsEditColorAllowed { get; }
        bool IsNewPaletteDialogShownDefault { get; }
        bool IsAppStartedWithDefaultImages { get; }
        HelpLinkSetTypes HelpLinkSetType { get; }
        ColorPainterStyles ColorDisplayStyle { get; }
        string UserPalettesRootNodeName { get; }
        string SystemPalettesRootNodeName { get; }
        string SystemPalettesHeader { get; }
        string SystemPaletteSetsHeader { get; }
        string AllSystemPalettesGroupName { get; }
        string DefaultImagesNodeName { get; }
        string ColorDragInstructions { get; }
        string LicensingBaseFileName { get; }
    }
}
