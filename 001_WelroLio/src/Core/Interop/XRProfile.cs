/*
 * Declares display parameters that can be set to a native white point, and read-only profile
 * metadata that includes an ObjectCreationException property. Unlike the display parameters,
 * IXRProfileInfo does not extend IXRBase.
 */
using System;

namespace WelroLio.Core.Interop
{
    public interface IXRProfileDisplayParams : IXRBase
    {
        void SetNativeWhitePoint();
    }

    public interface IXRProfileInfo
    {
        Exception ObjectCreationException { get; }
        String SourcePath { get; }
        String Description { get; }
        XRColorSpace ColorSpace { get; }
        String DeviceClass { get; }
        DateTime CreationTime { get; }
        String[] GetExtraColorNames(Int32 numberExtraColors);
    }
}
