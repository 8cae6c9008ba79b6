/*
 * Chooses the palette that measurements go into, given a device palette.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjectSupport;

namespace WelroLio.Core.ItemObjectSupport
{
    public interface IDeviceMeasurementTargetLogic
    {
        Palette GetMeasurementTargetPalette(Palette devicePalette);
    }
}
