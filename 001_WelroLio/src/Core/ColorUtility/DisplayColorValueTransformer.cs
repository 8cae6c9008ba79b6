/*
 * Converts colour coordinates between Lab and a display's RGB using the Lab transformer of that
 * display's profile, which is fetched from IDisplayProfileReferenceModel anew on every call. Each
 * method is a thin wrapper: Lab to RGB bytes, RGB bytes to Lab, and a Lab round trip through the
 * profile.
 */
using System;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Models;

namespace WelroLio.Core.ColorUtility
{
    [InjectedSingleton]
    public class DisplayColorValueTransformer : IDisplayColorValueTransformer
    {
        private readonly IDisplayProfileReferenceModel _displayProfileReferenceModel;

        public DisplayColorValueTransformer(IDisplayProfileReferenceModel displayProfileReferenceModel)
        {
            _displayProfileReferenceModel = displayProfileReferenceModel;
        }

        public byte[] TransformLabToDisplayRgb(int displayIndex, double labL, double labA, double labB)
        {
            var profileLabTransformer = _displayProfileReferenceModel.GetProfileLabTransformer(displayIndex);
            var rgbCoors = profileLabTransformer.TransformFromLab(labL, labA, labB, 3);
            // Convert.ToByte rounds each double to the nearest integer and throws
            // OverflowException outside 0..255; e.g. 255.4 becomes 255 while 255.6 throws.
            return new[]{ Convert.ToByte(rgbCoors[0]), Convert.ToByte(rgbCoors[1]), Convert.ToByte(rgbCoors[2])};
        }

        public double[] TransformDisplayRgbToLab(int displayIndex, byte r, byte g, byte b)
        {
            var profileLabTransformer = _displayProfileReferenceModel.GetProfileLabTransformer(displayIndex);
            // The byte channels widen to doubles without scaling, so the transformer receives
            // values in 0..255.
            double[] labCoors = profileLabTransformer.TransformToLab(XRColorSpace.Rgb, new double[] { r, g, b });
            return labCoors;
        }

        public double[] RoundtripLab(int displayIndex, double labL, double labA, double labB)
        {
            var profileLabTransformer = _displayProfileReferenceModel.GetProfileLabTransformer(displayIndex);
            return profileLabTransformer.RoundtripLab(labL, labA,labB);
        }
    }
}
