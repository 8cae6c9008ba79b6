/*
 * Chooses which palette new device measurements go into. The selected user palette wins when one
 * is selected and either no plugin is loaded or the plugin allows it; otherwise the device's own
 * palette is used. The result is null when the chosen palette does not accept system-added colors.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.ItemObjectSupport
{
    [InjectedSingleton]
    public class DeviceMeasurementTargetLogic : IDeviceMeasurementTargetLogic
    {
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IDeviceMeasurementTargetLogicPlugin _deviceMeasurementTargetLogicPlugin;

        public DeviceMeasurementTargetLogic(IPaletteStateTracker paletteStateTracker, IAppPluginLoader appPluginLoader)
        {
            _paletteStateTracker = paletteStateTracker;
            _deviceMeasurementTargetLogicPlugin = appPluginLoader.LoadSingleOptionalPluginInstance<IDeviceMeasurementTargetLogicPlugin>();
        }

        public Palette GetMeasurementTargetPalette(Palette devicePalette)
        {
            var targetPalette = _paletteStateTracker.HasSelectedUserPalette && CanAddMeasurementsToUserPalette
                                ? _paletteStateTracker.Palette
                                : devicePalette;

            // There is no second try: if the user palette was picked and refuses colors, null is
            // returned rather than devicePalette.
            if (!targetPalette.CanSystemAddColors)
            {
                return null;
            }

            return targetPalette;
        }

        private bool CanAddMeasurementsToUserPalette
        {
            get
            {
                return _deviceMeasurementTargetLogicPlugin == null || _deviceMeasurementTargetLogicPlugin.CanAddMeasurementsToUserPalette;
            }
        }
    }
}
