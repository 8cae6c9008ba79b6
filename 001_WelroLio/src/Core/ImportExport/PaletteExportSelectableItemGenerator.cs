/*
 * Builds the selectable color space list offered when exporting a palette, and reads back the
 * chosen items. Candidates come from the palette color space utility, are filtered to those the
 * target file format supports, and are wrapped through the injection container. Which items start
 * selected depends on whether the format accepts several color spaces.
 */
namespace WelroLio.Core.ImportExport
{
  using System.Collections.Generic;
  using System.Linq;

  using Config;

  using ColorObjectSupport;
  using ColorObjects;

    [InjectedSingleton]
    public class PaletteExportSelectableItemGenerator : IPaletteExportSelectableItemGenerator
    {
        private readonly IInjectionContainer _injectionContainer;

        private readonly IPaletteColorSpaceUtility _paletteColorSpaceUtility;

        private readonly bool canExportSpectralColorValues;

        public PaletteExportSelectableItemGenerator(IInjectionContainer injectionContainer,
            IAppPluginLoader appPluginLoader, IPaletteColorSpaceUtility paletteColorSpaceUtility)
        {
            _injectionContainer = injectionContainer;
            _paletteColorSpaceUtility = paletteColorSpaceUtility;

            // Does the plug-in support sending spectrals?
            var plugin = appPluginLoader.LoadSinglePluginInstance<ISpectralValuesPermissionProvider>();
            // Read once at construction; while it is false, GetColorSpaceItems is asked to leave
            // out spectral items.
            canExportSpectralColorValues = plugin.CanExportSpectralColorValues;
        }

        public IList<IPaletteExportColorSpaceSelectableItem> GetSelectableItems(IPalette palette, FileImportExportOption fileOption)
        {
            var colorSpaceItems = _paletteColorSpaceUtility.GetColorSpaceItems(palette, !canExportSpectralColorValues).ToList();

            var supportsMultipleColorSpaces = fileOption.SupportsMultipleColorSpaces;

            var result = new List<IPaletteExportColorSpaceSelectableItem>();

            var isFirst = true;
            foreach (var item in colorSpaceItems)
            {
                if (fileOption.SupportedColorSpaces.Contains(item.ColorSpace))
                {
                    // Based on our support, we want at least the first one selected
                    var selectableItem = ((IInjectionContainerImplementation) _injectionContainer)
                        .GetInstance<IPaletteExportColorSpaceSelectableItem, PaletteExportColorSpaceItem>(item);

                    // isFirst stays true for formats that accept several color spaces, so every
                    // supported item starts selected; otherwise only the first supported item
                    // does. Example: supported A, B and C for a single-space format gives A
                    // selected, and B and C not.
                    selectableItem.IsSelected = isFirst;
                    if (!supportsMultipleColorSpaces)
                    {
                        if (isFirst)
                        {
                            isFirst = false;
                        }
                    }

                    result.Add(selectableItem);
                }
            }

            return result;
        }

        public IList<PaletteExportColorSpaceItem> GetSelectedItems(IList<IPaletteExportColorSpaceSelectableItem> items)
        {
            // Returns the wrapped data items of the selected entries in list order, or an empty
            // list when none are selected.
            var result = items.Where(item => item.IsSelected).Select(item => item.DataItem).ToList();
            return result;
        }

        public IList<PaletteExportColorSpaceItem> GetDefaultSelectedItems(IPalette palette, FileImportExportOption fileOption)
        {
            // Gives the selection the export starts with before any user change.
            var selectableItems = GetSelectableItems(palette, fileOption);
            return GetSelectedItems(selectableItems);
        }
    }
}
