/*
 * Cloneable holder of spectral color data, along with the name of its origin and whether it came
 * from an image or a measurement device.
 */
using System;

using WelroLio.Core.Interop;

namespace WelroLio.Core.ColorObjects
{
    public interface ISourceDataContainer : ICloneable
    {
        string DataOriginName { get; }

        SourceDataOriginTypes DataOriginType { get; }

        IColorValueSpectral Spectral { get; }

        ISourceDataContainer Clone();
    }
}
