/*
 * Each method takes a color's IColorValueDictionary and returns one value in a single target
 * space. The Lab-for-spec and display RGB methods also take the spec or display index that picks
 * the variant wanted.
 */
using WelroLio.Core.ColorObjects;
namespace WelroLio.Core.ColorObjectSupport
{
    public interface IColorValueProvider
    {
        IColorValueLab GetOrGenerateD50Lab(IColorValueDictionary colorValues);

        IColorValueLab GetOrGenerateLabForColorSpec(IColorValueDictionary colorValues, IColorSpec colorSpec);

        IColorValueLch GetOrGenerateD50Lch(IColorValueDictionary colorValues);

        IColorValueSpectral GetOrGenerateBestSpectral(IColorValueDictionary colorValues);

        IColorValueRgb GetOrGenerateSrgb(IColorValueDictionary colorValues);

        IColorValueRgb GetOrGenerateRgb(IColorValueDictionary colorValues);

        IColorValueDisplayRgb GetOrGenerateDisplayRgb(IColorValueDictionary colorValues, int displayIndex, IColorSpec colorSpec);

        IColorValueXyz GetOrGenerateXyz(IColorValueDictionary colorValues);
    }
}
