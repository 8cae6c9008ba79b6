/*
 * Builds a gamut info key from a display index, a delta E tolerance and a Lab value.
 */
using WelroLio.Core.ColorObjects;
namespace WelroLio.Core.ColorObjectSupport
{
    public interface IDisplayGamutInfoKeyProvider
    {
        string GenerateKey(int displayIndex, IDeltaETolerance deltaETolerance, IColorValueLab colorValueLab);
    }
}
