namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for model that accepts, stores, and persists UI options
    /// regarding the preferences window.
    /// </summary>
    public interface IOptionsModel : IColorGridViewOptions, IBridgeEnvironmentOptions
    {
        /// <summary>
        /// UI culture name chosen by the user.
        /// </summary>
        string UICultureName { get; set; }
        System.Collections.ObjectModel.ObservableCollection<Synchronization.SyncLocation> SyncLocations { get; }

        /// <summary>
        /// True if a UI culture name was set.
        /// </summary>
        bool IsUICultureNameSpecified { get; }
        bool ShowWelcomeDialogOnStartup { get; set; }
        bool IsNewPaletteDialogShown { get; set; }
        bool BrowsePaletteAtCreationTime { get; set; }

        /// <summary>
        /// URL used for auto update.
        /// </summary>
        string AutoUpdateUrl { get; }

        /// <summary>
        /// URL used for activation.
        /// </summary>
        string ActivationUrl { get; }

        /// <summary>
        /// Last palette data path the user selected.
        /// </summary>
        string LastSelectedPaletteDataPath { get; set; }

        /// <summary>
        /// Last device the user selected.
        /// </summary>
        string LastSelectedDeviceName { get; set; }

        /// <summary>
        /// Last lighting the user selected.
        /// </summary>
        string LastSelectedLightingName { get; set; }

        /// <summary>
        /// ObjectId of the last delta E tolerance the user selected.
        /// </summary>
        string LastSelectedDeltaEToleranceId { get; set; }

        /// <summary>
        /// Whether the standard activation mode is used.
        /// </summary>
        bool UseStandardActivationMode { get; set; }

        /// <summary>
        /// Whether the intermediate export file is kept.
        /// </summary>
        bool ShouldSaveIntermediateExportFile { get; }

        /// <summary>
        /// Whether unsigned SSL certificates are accepted.
        /// </summary>
        bool AllowUnsignedSslCertificates { get; }

        /// <summary>
        /// Whether fan decks are saved unencrypted.
        /// </summary>
        bool ShouldSaveUnencryptedFanDecks { get; set; }

        /// <summary>
        /// Whether saving is done externally.
        /// </summary>
        bool ShouldUseExternalSave { get; set; }

        /// <summary>
        /// Address of the portal web service (palette upload, search, update check).
        /// </summary>
        string PortalAddress { get; }

        /// <summary>
        /// Portal login remembered by the upload dialog; PortalCredentials.Empty when none.
        /// </summary>
        Web.PortalCredentials PortalCredentials { get; set; }

        /// <summary>
        /// Address the network connection check requests.
        /// </summary>
        string ConnectionCheckUrl { get; }

        /// <summary>
        /// The activation code (serial number) the user last entered.
        /// </summary>
        string UserActivationCode { get; set; }

        bool CheckForUpdatesAtLaunch { get; set; }
        bool RunAppDiscoveryOnStartup { get; set; }
        bool LoadDefaultImageContainerAtStartup { get; set; }
        OptionsColor GridBackgroundColor { get; set; }
        bool IsGridColorWidthHeightAuto { get; set; }
        double GridColorWidthHeight { get; set; }
        void SetDefaultGridColorWidthHeight();
        bool IsDeltaEToleranceVisible { get; }
        bool CreatePaletteInAutoFolder { get; set; }

        /// <summary>
        /// Raised with the option's name when an option is set, and as "SyncLocations" when the sync locations change.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Name of the item palettes without a bridge-to item are bridged to automatically.
        /// </summary>
        string AutoBridgeToItemName { get; set; }

        /// <summary>
        /// Corner radius of the colour swatches in the grid.
        /// </summary>
        double GridColorCornerRadius { get; set; }

        Device.DeviceModes GetDeviceMode(string deviceName);
        void SetDeviceMode(string deviceName, Device.DeviceModes deviceMode);
        ImportExport.DataStorageFormats DataStorageFormat { get; }
    }
}
