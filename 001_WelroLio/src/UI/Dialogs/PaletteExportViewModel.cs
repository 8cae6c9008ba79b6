/*
 * Drives the palette export options dialog. From the export file type, the palette's bridge state,
 * the environment's bridged-only setting and an optional spectral permission plugin, it decides
 * which color types (original, bridged, both) and which color spaces can be chosen, and which
 * start out selected. The constructor runs these steps in a fixed order, and if nothing is left to
 * choose it continues at once. Continue and Cancel set ProceedWithExport and pass CloseRequested
 * to the delegate helper; callers then read ExportSettings, which is built from the current type
 * and spaces.
 */
namespace WelroLio.UI.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using WelroLio.Core.Config;
    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.ImportExport;
    using WelroLio.Core.StateTrackers;
    using WelroLio.Core.Utility;
    using Properties;
    using Command;
    using WelroLio.UI.Models;
    using WelroLio.UI.Core;

    public class PaletteExportViewModel : ViewModelBase, IPaletteExportViewModel
    {
        private readonly Palette _palette;
        private readonly IFileImportExportOptionProvider _fileImportExportOptionProvider;
        private readonly IPaletteExportSettingsFactory _paletteExportSettingsFactory;
        private readonly IBridgeEnvironmentOptions _bridgeEnvironmentOptions;
        private readonly IDelegateHelperWrapper _delegateHelperWrapper;
        private ICommand _continueCommand;
        private ICommand _cancelCommand;

        public event Action CloseRequested;

        public PaletteExportViewModel(Palette palette, FileImportExportTypes fileType,
            IFileImportExportOptionProvider fileImportExportOptionProvider,
            ISelectedIlluminantProvider selectedIlluminantProvider,
            IPaletteExportSettingsFactory paletteExportSettingsFactory,
            IBridgeEnvironmentOptions bridgeEnvironmentOptions,
            IDelegateHelperWrapper delegateHelperWrapper,
            IAppPluginLoader appPluginLoader)
        {
            _palette = palette;
            _fileImportExportOptionProvider = fileImportExportOptionProvider;
            _paletteExportSettingsFactory = paletteExportSettingsFactory;
            _bridgeEnvironmentOptions = bridgeEnvironmentOptions;
            _delegateHelperWrapper = delegateHelperWrapper;

            ISpectralValuesPermissionProvider spectralValuesPermissionProvider =
                appPluginLoader.LoadSingleOptionalPluginInstance<ISpectralValuesPermissionProvider>();

            // Set first, because building the illuminant labels and the availability and default
            // rules all switch on it. InitializeLists must also run before
            // InitializeCurrentSelections, which looks items up in those lists.
            CurrentFileExportOptionType = fileType;
            InitializeLists(selectedIlluminantProvider);
            InitializeCurrentSelections(spectralValuesPermissionProvider);

            // Runs last because it counts the availability flags set by the steps above.
            ImmediatelyCloseIfNoSelectionsToMake();
        }

        private void InitializeLists(ISelectedIlluminantProvider selectedIlluminantProvider)
        {
            ColorTypes = new List<EnumNamedItem<ColorExportTypes>>
            {
                new EnumNamedItem<ColorExportTypes>(ColorExportTypes.Original, Resources.ExportPaletteViewModel_Original),
                new EnumNamedItem<ColorExportTypes>(ColorExportTypes.Bridged, Resources.ExportPaletteViewModel_Bridged),
                new EnumNamedItem<ColorExportTypes>(ColorExportTypes.Both, Resources.ExportPaletteViewModel_Both)
            };

            // Used only to label the Lab and LCh entries, whose descriptions are formatted with
            // this name.
            string illuminantName = GetIlluminantNameBasedOnFileType(selectedIlluminantProvider);

            ColorSpaceList = new List<EnumNamedItem<ColorSpaces>>
            {
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Cmyk, Resources.ExportPaletteViewModel_CMYK),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Html, Resources.ExportPaletteViewModel_HTML),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Lab, string.Format(Resources.EditColorViewModel_Display_Lab_Description, illuminantName)),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Lch, string.Format(Resources.EditColorViewModel_Display_Lch_Description, illuminantName)),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.sRgb, Resources.EditColorViewModel_sRGB),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Spectral, Resources.ExportPaletteViewModel_Spectral),
            };
        }

        private string GetIlluminantNameBasedOnFileType(ISelectedIlluminantProvider selectedIlluminantProvider)
        {
            string illuminantName;
            switch (CurrentFileExportOptionType)
            {
                // ASE, QCL and ACO exports label Lab and LCh with the default D50 illuminant; ACB
                // and any other type use the user's selected illuminant.
                case FileImportExportTypes.AdobeAse:
                case FileImportExportTypes.QuarkQcl:
                case FileImportExportTypes.AdobeAco:
                    illuminantName = IlluminantStateTracker.DefaultD50Illuminant.Name;
                    break;
                case FileImportExportTypes.AdobeAcb:
                default:
                    illuminantName = selectedIlluminantProvider.SelectedIlluminant.Name;
                    break;
            }
            return illuminantName;
        }

        private void InitializeCurrentSelections(ISpectralValuesPermissionProvider spectralValuesPermissionProvider)
        {
            EnumNamedItem<ColorExportTypes> originalColorTypeItem = GetColorTypeItem(ColorExportTypes.Original);
            EnumNamedItem<ColorExportTypes> bothColorTypeItem = GetColorTypeItem(ColorExportTypes.Both);
            EnumNamedItem<ColorExportTypes> bridgedColorTypeItem = GetColorTypeItem(ColorExportTypes.Bridged);

            bool showOnlyBridged = _bridgeEnvironmentOptions.IsOnlyBridgedColorInfoShown;
            // Original and bridged can be told apart only when the palette has a bridge and the
            // environment is not set to show bridged info alone.
            bool bridgedInfoIsAvailable = _palette.HasBridgeToItem && !showOnlyBridged;

            originalColorTypeItem.IsAvailable = bridgedInfoIsAvailable;
            bridgedColorTypeItem.IsAvailable = bridgedInfoIsAvailable;
            // Both additionally needs one of the three CxF file types.
            bothColorTypeItem.IsAvailable = bridgedInfoIsAvailable && CurrentFileTypeSupportsBothColorTypes;

            if (showOnlyBridged)
            {
                // The bridged item becomes current even though its IsAvailable was just set to
                // false, so every type is unavailable and ShouldShowColorTypes reports false.
                CurrentColorType = bridgedColorTypeItem;
            }
            else
            {
                // A generated-bridge palette exported as CxF starts on Both.
                // CurrentFileTypeSupportsBothColorTypes is true for the same three types as
                // IsCxFType, so Both is always available whenever it is chosen here.
                bool paletteIsCxfType = bridgedInfoIsAvailable && _palette.PaletteType == PaletteTypes.GeneratedBridge && IsCxFType;
                CurrentColorType = paletteIsCxfType ? bothColorTypeItem : originalColorTypeItem;
            }

            SetAvailableColorSpacesFromFileType();

            EnumNamedItem<ColorSpaces> spectralColorSpaceItem = GetColorSpaceItem(ColorSpaces.Spectral);
            // The plugin can only take Spectral away; a missing plugin (null) leaves Spectral as
            // the file type set it.
            if (spectralColorSpaceItem.IsAvailable)
            {
                spectralColorSpaceItem.IsAvailable = spectralValuesPermissionProvider == null || spectralValuesPermissionProvider.CanExportSpectralColorValues;
            }

            // Must exist before SetDefaultCurrentColorSpaces runs, because that method adds into
            // it.
            CurrentColorSpaces = new ObservableCollection<EnumNamedItem<ColorSpaces>>();
            SetDefaultCurrentColorSpaces();
        }
        
        private bool IsCxFType
        {
            get
            {
                switch (CurrentFileExportOptionType)
                {
                    case FileImportExportTypes.Cxf2:
                    case FileImportExportTypes.Cxf2Compressed:
                    case FileImportExportTypes.Cxf3:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private void ImmediatelyCloseIfNoSelectionsToMake()
        {
            // Example: an ASE export of a palette without a bridge has every color space disabled
            // by file type and every color type unavailable. The dialog then continues straight
            // away with Lab and Original selected.
            int numAvailableColorTypes = ColorTypes.Count(item => item.IsAvailable);
            int numAvailableColorSpaces = ColorSpaceList.Count(item => item.IsAvailable);
            if (numAvailableColorTypes == 0 && numAvailableColorSpaces == 0)
            {
                // ProceedWithExport becomes true, so ShouldShowUIToUser reports false to the
                // caller.
                Continue();
            }
        }

        private bool CurrentFileTypeSupportsBothColorTypes
        {
            get
            {
                switch (CurrentFileExportOptionType)
                {
                    case FileImportExportTypes.Cxf2:
                    case FileImportExportTypes.Cxf2Compressed:
                    case FileImportExportTypes.Cxf3:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private void SetAvailableColorSpacesFromFileType()
        {
            switch (CurrentFileExportOptionType)
            {
                case FileImportExportTypes.Cxf3: //CxF3 doesn't support these color spaces
                    GetColorSpaceItem(ColorSpaces.Cmyk).IsAvailable = false;
                    GetColorSpaceItem(ColorSpaces.Html).IsAvailable = false;
                    break;
                case FileImportExportTypes.Cxf2:
                case FileImportExportTypes.Cxf2Compressed:
                    //CXF2 supports all color spaces in the enum
                    break;
                // Non-CxF types offer no color space choice; their fixed spaces come from
                // SetDefaultCurrentColorSpaces, which adds them without checking availability.
                default:
                    DisableAllColorSpaces();
                    break;
            }
        }

        private void DisableAllColorSpaces()
        {
            foreach (EnumNamedItem<ColorSpaces> item in ColorSpaceList)
            {
                item.IsAvailable = false;
            }
        }

        private void SetDefaultCurrentColorSpaces()
        {
            switch (CurrentFileExportOptionType)
            {
                case FileImportExportTypes.AdobeAse:
                case FileImportExportTypes.AdobeAco:
                    AddCurrentColorSpace(ColorSpaces.Lab, false); //We are overriding the default selected colorspaces because we could have an unwanted spectral ColorSpace set from a previous export
                    break;
                case FileImportExportTypes.CorelColor:
                    AddCurrentColorSpace(ColorSpaces.sRgb, false); //We are overriding the default selected colorspaces because we could have an unwanted spectral ColorSpace set from a previous export
                    break;
                case FileImportExportTypes.Cxf2:
                case FileImportExportTypes.Cxf2Compressed:
                case FileImportExportTypes.Cxf3:
                    AddCurrentColorSpace(ColorSpaces.Lab, false); //We are overriding the default selected colorspaces because we could have an unwanted ColorSpace set from a previous export
                    // Unlike Lab, Spectral is added only if it is still available, which for these
                    // three types depends only on the permission plugin.
                    AddCurrentColorSpace(ColorSpaces.Spectral, true);
                    break;
                case FileImportExportTypes.QuarkQcl:
                    AddCurrentColorSpace(ColorSpaces.Lab, false); //We are overriding the default selected colorspaces because we could have an unwanted spectral ColorSpace set from a previous export
                    break;
                default:
                    // Any type not listed above, AdobeAcb included, makes the constructor throw.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void AddCurrentColorSpace(ColorSpaces colorSpace, bool shouldRespectIsAvailable)
        {
            EnumNamedItem<ColorSpaces> colorSpaceItem = GetColorSpaceItem(colorSpace);
            // With shouldRespectIsAvailable false the item is added even when it is disabled,
            // which is how non-CxF types get their fixed space.
            if (shouldRespectIsAvailable && !colorSpaceItem.IsAvailable)
            {
                return;
            }
            CurrentColorSpaces.Add(colorSpaceItem);
        }
        
        public List<FileImportExportOption> FileExportOptions
        {
            get { return _fileImportExportOptionProvider.ExportOptions; }
        }

        public FileImportExportTypes CurrentFileExportOptionType { get; private set; }

        public List<EnumNamedItem<ColorExportTypes>> ColorTypes { get; private set; }

        private EnumNamedItem<ColorExportTypes> GetColorTypeItem(ColorExportTypes colorExportType)
        {
            // First throws if no item has the value; every value looked up here is among the three
            // items built in InitializeLists.
            return ColorTypes.Where(each => each.Value == colorExportType).First();
        }

        public EnumNamedItem<ColorExportTypes> CurrentColorType { get; set; }

        public List<EnumNamedItem<ColorSpaces>> ColorSpaceList { get; private set; }
        
        private EnumNamedItem<ColorSpaces> GetColorSpaceItem(ColorSpaces colorSpace)
        {
            // Same lookup rule as GetColorTypeItem, applied to the six color space items.
            return ColorSpaceList.Where(each => each.Value == colorSpace).First();
        }

        public ObservableCollection<EnumNamedItem<ColorSpaces>> CurrentColorSpaces { get; private set; }

        public bool ShouldShowUIToUser
        {
            // Continue makes this false; Cancel makes it true.
            get { return !ProceedWithExport; }
        }

        /// <summary>
        /// True only when at least one color type item is available for choosing.
        /// </summary>
        public bool ShouldShowColorTypes
        {
            get { return ColorTypes.Any(item => item.IsAvailable); }
        } 

        public bool ProceedWithExport { get; private set; }
        public IPaletteExportSettings ExportSettings
        {
            get
            {
                IEnumerable<ColorSpaces> selectedColorSpaces = CurrentColorSpaces.Select(each => each.Value);
                // Built anew on each read from the current type and the selected spaces.
                return _paletteExportSettingsFactory.Create(CurrentColorType.Value, false, selectedColorSpaces);
            }
        }

        public ICommand ContinueCommand
        {
            // Created on first read and then reused, so every binding gets the same command
            // instance.
            get { return _continueCommand ?? (_continueCommand = new RelayCommand(Continue, CanContinue)); }
        }

        private bool CanContinue()
        {
            // Continue is enabled only when a color type is chosen and at least one color space is
            // selected.
            return CurrentColorType != null && CurrentColorSpaces.Count > 0;
        }

        private void Continue()
        {
            ProceedWithExport = true;
            FireCloseRequested();
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel)); }
        }

        private void Cancel()
        {
            ProceedWithExport = false;
            FireCloseRequested();
        }

        private void FireCloseRequested()
        {
            // Continue and Cancel both end here, so CloseRequested goes out the same way whichever
            // one closes the dialog, including the automatic continue from the constructor.
            _delegateHelperWrapper.BeginInvoke(CloseRequested);
        }
    }
}
