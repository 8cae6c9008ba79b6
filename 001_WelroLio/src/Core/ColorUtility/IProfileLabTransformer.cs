/*
 * Converts colors between Lab and the device space of one ICC profile. The profile is named by its
 * path or given as an open handle, and the object is disposable.
 */
using System;
using WelroLio.Core.Interop;

namespace WelroLio.Core.ColorUtility
{
    public interface IProfileLabTransformer : IDisposable
    {
        string ProfilePath { get; set; }

        IXRProfileHandle ProfileHandleWrapper { get; set; }

        /// <summary>
        /// The caller states how many device channels the result should hold.
        /// </summary>
        double[] TransformFromLab(double labL, double labA, double labB, int numOutputChannels);

        double[] TransformToLab(XRColorSpace sourceColorSpace, double[] sourceCoordinates);

        /// <summary>
        /// Sends a Lab value through the profile and back to Lab, so a caller can compare the
        /// result with the input.
        /// </summary>
        double[] RoundtripLab(double labL, double labA, double labB);
    }
}
