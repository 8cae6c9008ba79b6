/*
 * Returns the DisplayGamutInfo for one display index and delta E tolerance, working from a color's
 * display value container.
 */
using WelroLio.Core.ColorObjects;
namespace WelroLio.Core.ColorObjectSupport
{
    public interface IDisplayGamutInfoProvider
    {
        DisplayGamutInfo GetOrGenerateDisplayGamutInfo(IColorDisplayValueContainer displayColorValues, int displayIndex, IDeltaETolerance deltaETolerance);
    }
}
