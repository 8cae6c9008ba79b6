/*
 * Wraps a native colour handle. It either adopts an existing pointer or creates a colour from
 * spectral reflectances, and it releases the handle when the object is disposed.
 */
using System;
using System.Runtime.InteropServices;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Interop
{
    public class XRColorWrapper : XRPrismObjectBase
    {
        [DllImport("Prism.dll")]
        private static extern IntPtr XRColorCreate(double[] coordinates, int numberCoordinates, int colorSpace, IntPtr userData, ref int xrStatus);

        [DllImport("Prism.dll")]
        private static extern void XRColorRelease(IntPtr colorHandle);

        public XRColorWrapper(IntPtr pointer) : base(pointer, true) {}

        public XRColorWrapper(ColorValueSpectral colorValueSpectral) : base(IntPtr.Zero, true)
        {
            // The status starts at -1 and is overwritten by the native call, then checked for a
            // licence error through the base class.
            var xrStatus = -1;
            Pointer = XRColorCreate(colorValueSpectral.Reflectances, colorValueSpectral.Reflectances.Length, 11, IntPtr.Zero, ref xrStatus);
            CheckStatusForLicenseError(xrStatus);
        }

        protected override void OnDispose()
        {
            XRColorRelease(Pointer);
        }
    }
}
