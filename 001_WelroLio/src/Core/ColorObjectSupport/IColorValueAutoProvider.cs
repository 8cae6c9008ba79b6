using System;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.ColorObjectSupport
{
    /// <summary>
    /// Disposable because it raises property changes; dispose it to detach it from its illuminant
    /// provider.
    /// </summary>
    public interface IColorValueAutoProvider : ColorObjects.IColorValueProvider, INotifyPropertyChanged, IDisposable
    {
        ISelectedIlluminantProvider IlluminantProvider { get; set; }

        /// <summary>
        /// True even without a stored D50 Lab, when one can be derived from a known space.
        /// </summary>
        bool HasD50LabOrCanGenerate { get; }            // will return true if it already has a D50 ColorValueLab, or if it can gen it from a known space
        ColorValueLab DisplayLab { get; }               // automatically sets to D50 or non-D50 based on the IlluminantProvider setting
        ColorValueLch DisplayLch { get; }
        ColorValueDisplayRgb DisplayRgb { get; }        // based on DisplayLab/DisplayLch, but performs any gamut mapping

        ColorValueLab GetLabForIlluminant(IlluminantColor illuminant);
    }
}
