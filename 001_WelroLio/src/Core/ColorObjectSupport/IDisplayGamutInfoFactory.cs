/*
 * Builds a DisplayGamutInfo for one display, chosen by index, from a Lab value and a delta E
 * tolerance.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjectSupport
{
    public interface IDisplayGamutInfoFactory
    {
        DisplayGamutInfo CreateDisplayGamutInfo(int displayIndex, DeltaETolerance deltaETolerance,
            ColorValueLab colorValueLab);
    }
}
