/*
 * Fans out one color-changed signal to the palette state tracker, the item state tracker and the
 * browse palette launcher, in that order. The signal comes from a direct NotifyColorChanged call
 * or from a change of the current display index or the selected illuminant.
 */
using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Core
{
    [InjectedSingleton]
    public class GlobalColorNotifier : IGlobalColorNotifier
    {
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IItemStateTracker _itemStateTracker;
        private readonly IBrowsePaletteLauncher _browsePaletteLauncher;

        public GlobalColorNotifier(
            IPaletteStateTracker paletteStateTracker,
            IItemStateTracker itemStateTracker,
            IBrowsePaletteLauncher browsePaletteLauncher,
            ICurrentDisplayIndexProvider displayInfoModel,
            ISelectedIlluminantProvider selectedIlluminantProvider)
        {
            _paletteStateTracker = paletteStateTracker;
            _itemStateTracker = itemStateTracker;
            _browsePaletteLauncher = browsePaletteLauncher;

            // Subscribed in the constructor and never detached; the two providers are not kept in
            // fields, so these subscriptions are the only link to them.
            displayInfoModel.CurrentDisplayIndexChanged += OnCurrentDisplayIndexChanged;
            selectedIlluminantProvider.PropertyChanged += OnSelectedIlluminantProviderPropertyChanged;
        }

        private void OnCurrentDisplayIndexChanged()
        {
            NotifyColorChanged();
        }

        private void OnSelectedIlluminantProviderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on the provider triggers a notification; the property name is
            // not checked.
            NotifyColorChanged();
        }

        public void NotifyColorChanged()
        {
            _paletteStateTracker.NotifyColorChanged();
            _itemStateTracker.NotifyColorChanged();
            _browsePaletteLauncher.NotifyColorChanged();
        }
    }
}
