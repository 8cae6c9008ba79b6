/*
 * Declares the rendering intent choices and a native transform. The transform maps coordinates
 * from a source color space into a requested number of output channels.
 */
using System;

namespace WelroLio.Core.Interop
{
    public enum RenderingIntents
    {
        Perceptual,
        RelativeColorimetric,
        Saturation,
        AbsoluteColorimetric,
        RelativeColorimetric_BlackPointCompensation
    }
    
    public interface IXRTransform : IXRBase
    {
            double[] TransformValues(XRColorSpace sourceColorSpace, Double[] sourceCoordinates, Int32 numOutputChannels);
    }
}
