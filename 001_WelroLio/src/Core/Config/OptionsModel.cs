/*
 * Holds the user's application options, reading and writing each one through an OptionItem that
 * carries a key and a default. Items flagged ShouldStoreInCommonLocation are routed to an injected
 * ICommonOptionsModel: reads fall back to it when there is no local value, and writes go to it
 * after any local copy is removed. Load and Save handle the local store first and then the common
 * store. Sync locations live in an observable collection that Load reconciles with the stored
 * array and OnStartingDataSave writes back. Setters raise PropertyChanged, naming the option key.
 */
using System.Configuration;
using System.Linq;
using WelroLio.Core.Network;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;

namespace WelroLio.Core.Config
{
	[InjectedSingleton]
	public class OptionsModel : BaseOptionsModel, IOptionsModel
	{
	    /// <summary>
	    /// The two types passed to the base are the value types of the PortalCredentials and
	    /// SyncLocations options declared below. The options file path comes from appFileUtility.
	    /// </summary>
	    public OptionsModel(
            IFileUtility fileUtility, 
            IDelegateHelper delegateHelper, 
            ILogger logger,
            IAppFileUtility appFileUtility,
            ICommonOptionsModel commonOptionsModel) :
            base(fileUtility, delegateHelper, logger, appFileUtility.GetUserOptionsFilePath(), typeof(PortalCredentials), typeof(Synchronization.SyncLocation[]))
	    {
	        _commonOptionsModel = commonOptionsModel;
            // The common model's load and save events are handed to the base FireOptionsLoaded and
            // FireOptionsSaved handlers.
            _commonOptionsModel.OptionsLoaded += FireOptionsLoaded;
            _commonOptionsModel.OptionsSaved += FireOptionsSaved;
            // Every add or remove on SyncLocations, including those Load makes, raises
            // PropertyChanged for SyncLocations.
            SyncLocations.CollectionChanged += (sender, e) => NotifyPropertyChanged(nameof(SyncLocations));
	    }

	    /// <summary>
	    /// Reconciles the collection in place instead of replacing it. Example: if the collection
	    /// holds A and B and the stored array holds B and C, A is removed, C is added and the
	    /// existing B object is kept, which raises two notifications.
	    /// </summary>
	    public override void Load()
	    {
            base.Load();

            // Load common options as well
            if (_commonOptionsModel != null)
            {
                // Load skips the common store when no common model was injected.
                _commonOptionsModel.Load();
            }

            // The stored locations come back without their file option (it is not serialized), so they are matched
            // by folder, extension and type: only the differences change the collection the options watcher follows.
            var storedLocations = GetValue(Options.SyncLocations) ?? new Synchronization.SyncLocation[0];
            // ToList takes a snapshot of the entries to remove, because removing from the
            // ObservableCollection while enumerating it would throw. A null stored option becomes
            // an empty array, which removes every current location.
            foreach (var location in SyncLocations.Where(l => !storedLocations.Any(s => IsSameLocation(s, l))).ToList())
            {
                SyncLocations.Remove(location);
            }
            // Each candidate is checked against the collection as it stands at that moment, so
            // duplicates in the stored array are added only once.
            foreach (var location in storedLocations.Where(s => !SyncLocations.Any(l => IsSameLocation(s, l))))
            {
                SyncLocations.Add(location);
            }
	    }

	    /// <summary>
	    /// Compares only folder, extension and file type. Any other members of SyncLocation do not
	    /// affect the match.
	    /// </summary>
	    private static bool IsSameLocation(Synchronization.SyncLocation x, Synchronization.SyncLocation y)
	    {
	        return x.Directory == y.Directory && x.Extension == y.Extension && x.FileType == y.FileType;
	    }

	    /// <summary>
	    /// An empty collection is stored as null, which Load turns back into an empty array.
	    /// Calling the base setter also bypasses this class's routing to the common location.
	    /// </summary>
	    protected override void OnStartingDataSave()
	    {
	        // The base setter: storing the locations is no option change to announce.
	        base.SetValue(Options.SyncLocations, SyncLocations.Count > 0 ? SyncLocations.ToArray() : null);
	    }

        /// <summary>
        /// Saves the local store first, then the common store.
        /// </summary>
        public override void Save()
        {
            // Save the local options
            base.Save();

            // Save the common options as well
            _commonOptionsModel.Save();
        }

	    /// <summary>
	    /// A local value always wins. Example: a common-flagged item with no local value is read
	    /// from the common model, but once a local value exists that value is returned instead.
	    /// Items without the flag are always read locally.
	    /// </summary>
	    public override T GetValue<T>(OptionItem<T> optionItem)
	    {
	        if (base.HasValueFor(optionItem) || !optionItem.ShouldStoreInCommonLocation)
	        {
	            return base.GetValue(optionItem);
	        }

            // Not there in the local location, check the common location
	        return _commonOptionsModel.GetValue(optionItem);
	    }

	    /// <summary>
	    /// Both branches raise PropertyChanged with the option key.
	    /// </summary>
	    public override void SetValue<T>(OptionItem<T> optionItem, T value)
	    {
	        if (!optionItem.ShouldStoreInCommonLocation)
	        {
	            base.SetValue(optionItem, value);
	            NotifyPropertyChanged(optionItem.Key);
	            return;
	        }

	        // Make sure the option does not exist in the local location, if it should be stored in the common location
            base.RemoveOption(optionItem);

	        // The local copy is removed just above because GetValue prefers a local value, so a
	        // leftover one would hide the value written here. base.RemoveOption clears only the
	        // local store.
	        _commonOptionsModel.SetValue(optionItem, value);
	        NotifyPropertyChanged(optionItem.Key);
	    }

	    // Option keys are the names of the properties that read them.
	    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	    private void NotifyPropertyChanged(string propertyName)
	    {
	        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
	    }

	    /// <summary>
	    /// The common store is consulted only for items flagged for the common location.
	    /// </summary>
	    public override bool HasValueFor<T>(OptionItem<T> optionItem)
	    {
	        return
                base.HasValueFor(optionItem) ||
	            (optionItem.ShouldStoreInCommonLocation && _commonOptionsModel.HasValueFor(optionItem));
	    }

	    public override bool RemoveOption<T>(OptionItem<T> optionItem)
	    {
	        // The non-short-circuiting | makes both removals run even when the local one succeeds,
	        // and the result is true if either store held the option. Unlike GetValue, this clears
	        // the common store whatever the item's flag is.
	        return base.RemoveOption(optionItem) | _commonOptionsModel.RemoveOption(optionItem);
	    }

	    /// <summary>
	    /// Created once and never replaced, so the constructor's CollectionChanged handler and any
	    /// bindings stay attached while Load edits it in place.
	    /// </summary>
	    public System.Collections.ObjectModel.ObservableCollection<Synchronization.SyncLocation> SyncLocations { get; } = new System.Collections.ObjectModel.ObservableCollection<Synchronization.SyncLocation>();

	    #region ColorGridViewOptionsModel props

        public string UICultureName
        {
            get { return GetValue(Options.UICultureName); }
            set { SetValue(Options.UICultureName, value); }
        }

        /// <summary>
        /// Distinguishes a stored culture name from the null default.
        /// </summary>
        public bool IsUICultureNameSpecified
        {
            get { return HasValueFor(Options.UICultureName); }
        }

	    /// <summary>
	    /// This and several other properties below have no setter, so this model only reads those
	    /// options.
	    /// </summary>
	    public string AutoUpdateUrl
	    {
	        get { return GetValue(Options.AutoUpdateUrl); }
	    }

	    public string ActivationUrl
	    {
	        get { return GetValue(Options.ActivationUrl); }
	    }

		public bool IsBridgeSplitColorVisible
		{
			get { return GetValue(Options.IsBridgeSplitColorVisible); }
			set { SetValue(Options.IsBridgeSplitColorVisible, value); }
		}

		public bool IsOnlyBridgedColorInfoShown
		{
			get { return GetValue(Options.IsOnlyBridgedColorInfoShown); }
			set { SetValue(Options.IsOnlyBridgedColorInfoShown, value); }
		}

        public bool CanShowDisplayGamutWarnings
        {
            get { return GetValue(Options.CanShowDisplayGamutWarnings); }
            set { SetValue(Options.CanShowDisplayGamutWarnings, value); }
        }

        public bool CanShowBridgeGamutWarnings
        {
            get { return GetValue(Options.CanShowBridgeGamutWarnings); }
            set { SetValue(Options.CanShowBridgeGamutWarnings, value); }
        }

        public bool CanShowHiddenColorValues
        {
            get { return GetValue(Options.CanShowHiddenColorValues); }
        }

        public string LastSelectedPaletteDataPath
        {
            get { return GetValue(Options.LastSelectedPaletteDataPath); }
            set { SetValue(Options.LastSelectedPaletteDataPath, value); }
        }

        public string LastSelectedDeviceName
	    {
            get { return GetValue(Options.LastSelectedDeviceName); }
            set { SetValue(Options.LastSelectedDeviceName, value); }
        }

	    public string LastSelectedLightingName
	    {
            get { return GetValue(Options.LastSelectedLightingName); }
            set { SetValue(Options.LastSelectedLightingName, value); }
	    }

	    public string LastSelectedDeltaEToleranceId
	    {
	        get { return GetValue(Options.LastSelectedDeltaEToleranceId); }
            set { SetValue(Options.LastSelectedDeltaEToleranceId, value); }
	    }

        public bool UseStandardActivationMode
	    {
            get { return GetValue(Options.UseStandardActivationMode); }
            set { SetValue(Options.UseStandardActivationMode, value); }
	    }

	    public bool ShowWelcomeDialogOnStartup { get { return GetValue(UIOptions.ShowWelcomeDialogOnStartup); } set { SetValue(UIOptions.ShowWelcomeDialogOnStartup, value); } }
	    public bool IsNewPaletteDialogShown { get { return GetValue(UIOptions.IsNewPaletteDialogShown); } set { SetValue(UIOptions.IsNewPaletteDialogShown, value); } }
	    public bool BrowsePaletteAtCreationTime { get { return GetValue(UIOptions.BrowsePaletteAtCreationTime); } set { SetValue(UIOptions.BrowsePaletteAtCreationTime, value); } }

	    /// <summary>
	    /// All three items pass false for both trailing arguments.
	    /// </summary>
	    private static class UIOptions
	    {
	        public static readonly OptionItem<bool> ShowWelcomeDialogOnStartup = new OptionItem<bool>("ShowWelcomeDialogOnStartup", true, false, false);
	        public static readonly OptionItem<bool> IsNewPaletteDialogShown = new OptionItem<bool>("IsNewPaletteDialogShown", false, false, false);
	        public static readonly OptionItem<bool> BrowsePaletteAtCreationTime = new OptionItem<bool>("BrowsePaletteAtCreationTime", false, false, false);
	    }

        public bool ShouldSaveIntermediateExportFile
        {
            get { return GetValue(Options.ShouldSaveIntermediateExportFile); }
        }

	    public bool AllowUnsignedSslCertificates
	    {
	        get { return GetValue(Options.AllowUnsignedSslCertificates); }
	    }

	    public bool ShouldSaveUnencryptedFanDecks
	    {
	        get { return GetValue(Options.ShouldSaveUnencryptedFanDecks); }
            set { SetValue(Options.ShouldSaveUnencryptedFanDecks, value); }
	    }

        public bool ShouldUseExternalSave
        {
            get { return GetValue(Options.ShouldUseExternalSave); }
            set { SetValue(Options.ShouldUseExternalSave, value); }
        }

	    public string PortalAddress
	    {
	        get { return GetValue(Options.PortalAddress); }
	    }

	    public PortalCredentials PortalCredentials
	    {
	        get { return GetValue(Options.PortalCredentials); }
	        set { SetValue(Options.PortalCredentials, value); }
	    }

	    public string ConnectionCheckUrl
	    {
	        get { return GetValue(Options.ConnectionCheckUrl); }
	    }

	    public string UserActivationCode
	    {
	        get { return GetValue(Options.UserActivationCode); }
	        set { SetValue(Options.UserActivationCode, value); }
	    }

	    public bool CheckForUpdatesAtLaunch
	    {
	        get { return GetValue(Options.CheckForUpdatesAtLaunch); }
	        set { SetValue(Options.CheckForUpdatesAtLaunch, value); }
	    }

	    public bool RunAppDiscoveryOnStartup
	    {
	        get { return GetValue(Options.RunAppDiscoveryOnStartup); }
	        set { SetValue(Options.RunAppDiscoveryOnStartup, value); }
	    }

	    public bool LoadDefaultImageContainerAtStartup
	    {
	        get { return GetValue(Options.LoadDefaultImageContainerAtStartup); }
	        set { SetValue(Options.LoadDefaultImageContainerAtStartup, value); }
	    }

	    public string AutoBridgeToItemName
	    {
	        get { return GetValue(Options.AutoBridgeToItemName); }
	        set { SetValue(Options.AutoBridgeToItemName, value); }
	    }

	    public double GridColorCornerRadius
	    {
	        get { return GetValue(Options.GridColorCornerRadius); }
	        set { SetValue(Options.GridColorCornerRadius, value); }
	    }

	    #endregion // ColorGridViewOptionsModel props
		
	    /// <summary>
	    /// Each OptionItem takes a key, a default and two flags, and the key is also the name
	    /// PropertyChanged reports. These fields are set once when the class is first used, so the
	    /// AppSettings lookups below read the configuration only once.
	    /// </summary>
	    private static class Options
	    {
	        public static readonly OptionItem<string> UICultureName = new OptionItem<string>(
                "UICultureName",
                null,
                false,
                false);
	        public static readonly OptionItem<string> AutoUpdateUrl = new OptionItem<string>(
	            "AutoUpdateUrl",
	            "https://updates.example/colormanager/win/feed/feed.xml",
	            false,
	            true);
	        /// <summary>
	        /// If the ActivationUrl app setting is missing, the default is null.
	        /// </summary>
	        public static readonly OptionItem<string> ActivationUrl = new OptionItem<string>(
	            "ActivationUrl",
	            ConfigurationManager.AppSettings["ActivationUrl"],
	            false,
                true);
	        public static readonly OptionItem<string> PortalAddress = new OptionItem<string>(
	            "PortalAddress",
	            ConfigurationManager.AppSettings["PortalAddress"],
	            false,
	            true);
	        public static readonly OptionItem<PortalCredentials> PortalCredentials = new OptionItem<PortalCredentials>(
	            "PortalCredentials",
	            Web.PortalCredentials.Empty,
	            false,
	            false);
	        public static readonly OptionItem<string> ConnectionCheckUrl = new OptionItem<string>(
	            "ConnectionCheckUrl",
	            NetworkConnVerifier.UrlToVerify,
	            false,
	            true);
	        public static readonly OptionItem<string> UserActivationCode = new OptionItem<string>(
	            "UserActivationCode",
	            null,
	            false,
	            false);
	        /// <summary>
	        /// Defaults to null, which Load treats as no locations.
	        /// </summary>
	        public static readonly OptionItem<Synchronization.SyncLocation[]> SyncLocations = new OptionItem<Synchronization.SyncLocation[]>(
	            "SyncLocations",
	            null,
	            false,
	            false);
	        public static readonly OptionItem<bool> CheckForUpdatesAtLaunch = new OptionItem<bool>(
	            "CheckForUpdatesAtLaunch",
	            true,
	            false,
	            false);
	        public static readonly OptionItem<bool> RunAppDiscoveryOnStartup = new OptionItem<bool>(
	            "RunAppDiscoveryOnStartup",
	            true,
	            false,
	            false);
	        public static readonly OptionItem<bool> LoadDefaultImageContainerAtStartup = new OptionItem<bool>(
	            "LoadDefaultImageContainerAtStartup",
	            true,
	            false,
	            false);
	        public static readonly OptionItem<string> AutoBridgeToItemName = new OptionItem<string>(
	            "AutoBridgeToItemName",
	            null,
	            false,
	            false);
	        public static readonly OptionItem<double> GridColorCornerRadius = new OptionItem<double>(
	            "GridColorCornerRadius",
	            0d,
	            false,
	            false);

            public static readonly OptionItem<bool> IsBridgeSplitColorVisible = new OptionItem<bool>(
                "IsBridgeSplitColorVisible",
                true,
                true,
                false);
            public static readonly OptionItem<bool> IsOnlyBridgedColorInfoShown = new OptionItem<bool>("IsOnlyBridgedColorInfoShown", false, true, false);
            public static readonly OptionItem<bool> CanShowDisplayGamutWarnings = new OptionItem<bool>(
                "CanShowDisplayGamutWarnings",
                true,
                true,
                false);
            public static readonly OptionItem<bool> CanShowBridgeGamutWarnings = new OptionItem<bool>(
                "CanShowBridgeGamutWarnings",
                true,
                true,
                false);
            public static readonly OptionItem<bool> CanShowHiddenColorValues = new OptionItem<bool>(
                "CanShowHiddenColorValues", 
                false,
                false,
                false);
            public static readonly OptionItem<string> LastSelectedPaletteDataPath = new OptionItem<string>(
                "LastSelectedPaletteDataPath",
                null,
                true,
                false);
            public static readonly OptionItem<string> LastSelectedDeviceName = new OptionItem<string>(
                "LastSelectedDeviceName",
                null,
                true,
                false);
	        public static readonly OptionItem<string> LastSelectedLightingName = new OptionItem<string>(
	            "LastSelectedLightingName",
                null,
                true,
                false);
            public static readonly OptionItem<string> LastSelectedDeltaEToleranceId = new OptionItem<string>(
                "LastSelectedDeltaEToleranceId",
                null,
                true,
                false);
	        /// <summary>
	        /// The stored key differs from the property name UseStandardActivationMode, so the
	        /// saved file and PropertyChanged both use DeviceMunkiControl.
	        /// </summary>
	        public static readonly OptionItem<bool> UseStandardActivationMode = new OptionItem<bool>(
                "DeviceMunkiControl",
	            true,
                false,
                false);
			public static readonly OptionItem<bool> ShouldSaveIntermediateExportFile = new OptionItem<bool>(
                "ShouldSaveIntermediateExportFile",
                false,
                false,
                false);
	        public static readonly OptionItem<bool> AllowUnsignedSslCertificates = new OptionItem<bool>(
	            "AllowUnsignedSslCertificates",
	            false,
                false,
                false);
	        public static readonly OptionItem<bool> ShouldSaveUnencryptedFanDecks = new OptionItem<bool>(
	            "ShouldSaveUnencryptedFanDecks",
	            false,
                false,
                false);
	        public static readonly OptionItem<bool> ShouldUseExternalSave = new OptionItem<bool>(
	            "ShouldUseExternalSave",
	            true,
                false,
                false);
        }

	    /// <summary>
	    /// The constructor subscribes to this model's events, and Save calls it after the local
	    /// save.
	    /// </summary>
	    private readonly ICommonOptionsModel _commonOptionsModel;

        /// <summary>The measurement mode chosen per device name, Spot (the first candidate mode) until one is chosen.</summary>
        public Device.DeviceModes GetDeviceMode(string deviceName) { Device.DeviceModes mode; return System.Enum.TryParse(GetValue(new OptionItem<string>("DeviceMode_" + deviceName)), out mode) ? mode : Device.DeviceModes.Spot; }
        /// <summary>
        /// Builds one key per device, so device X maps to DeviceMode_X, and stores the enum name
        /// for GetDeviceMode to parse back. An unset or unparsable value reads as Spot.
        /// PropertyChanged reports the built key.
        /// </summary>
        public void SetDeviceMode(string deviceName, Device.DeviceModes deviceMode) { SetValue(new OptionItem<string>("DeviceMode_" + deviceName), deviceMode.ToString()); }
	    /// <summary>
	    /// The color is stored as its Text string and wrapped in a new OptionsColor on every read,
	    /// so each get returns a fresh object.
	    /// </summary>
	    public OptionsColor GridBackgroundColor { get { return new OptionsColor(GetValue(DialogOptions.GridBackgroundColor)); } set { SetValue(DialogOptions.GridBackgroundColor, value.Text); } }
	    public bool IsGridColorWidthHeightAuto { get { return GetValue(DialogOptions.IsGridColorWidthHeightAuto); } set { SetValue(DialogOptions.IsGridColorWidthHeightAuto, value); } }
	    public double GridColorWidthHeight { get { return GetValue(DialogOptions.GridColorWidthHeight); } set { SetValue(DialogOptions.GridColorWidthHeight, value); } }
	    /// <summary>
	    /// Goes through the property setter, so the 90.0 default is written explicitly and
	    /// PropertyChanged fires. The stored option is not removed.
	    /// </summary>
	    public void SetDefaultGridColorWidthHeight() { GridColorWidthHeight = DialogOptions.GridColorWidthHeight.DefaultValue; }
	    public bool IsDeltaEToleranceVisible { get { return GetValue(DialogOptions.IsDeltaEToleranceVisible); } }
	    public bool CreatePaletteInAutoFolder { get { return GetValue(DialogOptions.CreatePaletteInAutoFolder); } set { SetValue(DialogOptions.CreatePaletteInAutoFolder, value); } }

	    private static class DialogOptions
	    {
	        public static readonly OptionItem<string> GridBackgroundColor = new OptionItem<string>("GridBackgroundColor", "#FFFFFFFF", false, false);
	        public static readonly OptionItem<bool> IsGridColorWidthHeightAuto = new OptionItem<bool>("IsGridColorWidthHeightAuto", true, false, false);
	        public static readonly OptionItem<double> GridColorWidthHeight = new OptionItem<double>("GridColorWidthHeight", 90.0, false, false);
	        public static readonly OptionItem<bool> IsDeltaEToleranceVisible = new OptionItem<bool>("IsDeltaEToleranceVisible", true, false, false);
	        public static readonly OptionItem<bool> CreatePaletteInAutoFolder = new OptionItem<bool>("CreatePaletteInAutoFolder", false, false, false);
	    }

	    /// <summary>The format the library palettes are stored in at shutdown: CxF unless set otherwise.</summary>
	    public ImportExport.DataStorageFormats DataStorageFormat { get { return GetValue(DataStorageFormatOption); } }
	    private static readonly OptionItem<ImportExport.DataStorageFormats> DataStorageFormatOption = new OptionItem<ImportExport.DataStorageFormats>("DataStorageFormat", ImportExport.DataStorageFormats.Cxf, false, false);
	}
}
