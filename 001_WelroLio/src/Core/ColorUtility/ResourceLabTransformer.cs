/*
 * Converts values in the bundled CMYK and RGB resource profiles to Lab, or sends them through Lab
 * and back into the same space. Each profile handle and each of the four transforms is built
 * through IProfileUtility on first use and cached for the life of the instance. The to-Lab
 * transform and the round-trip transform of one colour space share the same handle, so each
 * resource profile is opened once.
 */
using WelroLio.Core.Interop;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorUtility
{
    [InjectedSingleton]
    public class ResourceLabTransformer : IResourceLabTransformer
    {
        private readonly IProfileUtility _profileUtility;
        private IXRProfileHandle _cmykProfileHandleWrapper;
        private IXRProfileHandle _rgbProfileHandleWrapper;
        private IXRTransform _cmykToLabTransform;
        private IXRTransform _rgbToLabTransform;
        private IXRTransform _roundtripCmykViaLabTransform;
        private IXRTransform _roundtripRgbViaLabTransform;

        public ResourceLabTransformer(IProfileUtility profileUtility)
        {
            _profileUtility = profileUtility;
        }

        private IXRProfileHandle CmykProfileHandle
        {
            get
            {
                return _cmykProfileHandleWrapper ?? (_cmykProfileHandleWrapper = _profileUtility.CreateResourceProfileHandle(ResourceProfileTypes.Cmyk));
            }
        }

        private IXRProfileHandle RgbProfileHandle
        {
            get
            {
                return _rgbProfileHandleWrapper ?? (_rgbProfileHandleWrapper = _profileUtility.CreateResourceProfileHandle(ResourceProfileTypes.Rgb));
            }
        }

        public double[] TransformCmykToLab(double cmykC, double cmykM, double cmykY, double cmykK)
        {
            var cmykValues = new[] { cmykC, cmykM, cmykY, cmykK };
            // The count argument matches the four input values, and the result is the output of
            // the CMYK-to-Lab chain.
            var labValues = CmykToLabTransform.TransformValues(XRColorSpace.Cmyk, cmykValues, 4);
            return labValues;
        }

        private IXRTransform CmykToLabTransform
        {
            get
            {
                return _cmykToLabTransform ?? (_cmykToLabTransform = _profileUtility.CreateToLabTransform(CmykProfileHandle));
            }
        }

        public double[] TransformRgbToLab(double r, double g, double b)
        {
            var rgbValues = new[] { r, g, b };
            // Same path as CMYK, with three RGB input channels.
            var labValues = RgbToLabTransform.TransformValues(XRColorSpace.Rgb, rgbValues, 3);
            return labValues;
        }

        private IXRTransform RgbToLabTransform
        {
            get
            {
                return _rgbToLabTransform ?? (_rgbToLabTransform = _profileUtility.CreateToLabTransform(RgbProfileHandle));
            }
        }

        public double[] RoundtripCmykViaLab(double cmykC, double cmykM, double cmykY, double cmykK)
        {
            var cmykValues = new[] { cmykC, cmykM, cmykY, cmykK };
            // The chain is CMYK profile to Lab to CMYK profile, so the output is CMYK again and
            // shows how the input shifts after going through Lab and back.
            var roundtripValues = RoundtripCmykViaLabTransform.TransformValues(XRColorSpace.Cmyk, cmykValues, 4);
            return roundtripValues;
        }

        private IXRTransform RoundtripCmykViaLabTransform
        {
            get
            {
                return _roundtripCmykViaLabTransform
                    ?? (_roundtripCmykViaLabTransform = _profileUtility.CreateRoundtripViaLabTransform(CmykProfileHandle));
            }
        }

        public double[] RoundtripRgbViaLab(double r, double g, double b)
        {
            var rgbValues = new[] { r, g, b };
            // The RGB counterpart: output is RGB again after going through Lab.
            var roundtripValues = RoundtripRgbViaLabTransform.TransformValues(XRColorSpace.Rgb, rgbValues, 3);
            return roundtripValues;
        }

        private IXRTransform RoundtripRgbViaLabTransform
        {
            get
            {
                return _roundtripRgbViaLabTransform
                    ?? (_roundtripRgbViaLabTransform = _profileUtility.CreateRoundtripViaLabTransform(RgbProfileHandle));
            }
        }
    }
}
