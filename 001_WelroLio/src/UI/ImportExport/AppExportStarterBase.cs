/*
 * Base for export starters that keeps the activity item shown for one export and uses it to report
 * palette color loading. RecreateActivityItem must run before CheckPaletteColorsLoaded, since the
 * check writes to ActivityItem, which is null after construction or ClearActivityItem.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;

namespace WelroLio.UI.ImportExport
{
    public abstract class AppExportStarterBase
    {
        protected readonly IAppPluginExportActivityItemFactory _appPluginExportActivityItemFactory;
        private readonly IPaletteColorDataLoader _paletteColorDataLoader;
        protected readonly IDelegateHelper _delegateHelper;

        protected AppExportStarterBase(IAppPluginExportActivityItemFactory appPluginExportActivityItemFactory, IPaletteColorDataLoader paletteColorDataLoader, IDelegateHelper delegateHelper)
        {
            _appPluginExportActivityItemFactory = appPluginExportActivityItemFactory;
            _paletteColorDataLoader = paletteColorDataLoader;
            _delegateHelper = delegateHelper;
        }

        protected IAppPluginExportActivityItem ActivityItem
        {
            get;
            private set;
        }

        protected void RecreateActivityItem(IAppExportPlugin appExportPlugin, IPalette palette)
        {
            // Replaces the current item with a new one from the factory, labelled with the plugin
            // display name and palette name.
            ActivityItem = _appPluginExportActivityItemFactory.CreateAndAddItem(appExportPlugin.DisplayName, palette.Name);
        }

        protected void CheckPaletteColorsLoaded(IPalette palette, bool shouldLoadTintColors = false)
        {
            // When colors are already loaded nothing is shown; otherwise the item shows the
            // loading status with the palette name, the colors are loaded, and the message
            // switches to the exporting text.
            if (!_paletteColorDataLoader.AreColorsLoaded(palette, shouldLoadTintColors))
            {
                ActivityItem.Message = string.Format(WelroLio.Properties.Resources.AppExportStarter_LoadingPaletteStatus, palette.Name);
                _paletteColorDataLoader.LoadColors(palette, null, null, shouldLoadTintColors);
                ActivityItem.SetMessageToExportingPalette();
            }
        }

        protected void ClearActivityItem()
        {
            ActivityItem = null;
        }
    }
}
