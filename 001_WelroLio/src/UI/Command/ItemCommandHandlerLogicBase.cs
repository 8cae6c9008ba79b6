/*
 * Shared steps for command logic that creates palette items: adding an item to a container and
 * expanding it, and opening the new palette for browsing when the options ask for it.
 */
using System.Windows;
using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Command
{
    public abstract class ItemCommandHandlerLogicBase
    {
        protected readonly IDispatcherWrapper _dispatcherWrapper;
        private readonly IOptionsModel _optionsModel;
        private readonly IBrowsePaletteLauncher _browsePaletteLauncher;

        protected ItemCommandHandlerLogicBase(IDispatcherWrapper dispatcherWrapper, IOptionsModel optionsModel, IBrowsePaletteLauncher browsePaletteLauncher)
        {
            _dispatcherWrapper = dispatcherWrapper;
            _optionsModel = optionsModel;
            _browsePaletteLauncher = browsePaletteLauncher;
        }

        protected void AddCreatedPaletteItem(ContainerItem whereToAddItem, IItem item)
        {
            whereToAddItem.Items.Add(item);
            // Expanding after the add keeps the new item visible in its container.
            whereToAddItem.IsExpanded = true;
        }

        protected void BrowsePalette(Palette palette)
        {
            // The browse-at-creation option is read on each call, so a change takes effect for the
            // next created item.
            if (_optionsModel.BrowsePaletteAtCreationTime)
            {
                _browsePaletteLauncher.BrowsePalette(palette);
            }
        }
    }
}
