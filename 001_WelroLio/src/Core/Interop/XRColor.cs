using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
    /// <summary>
    /// A class representation of a color in Prism.
    /// </summary>
    public class XRColor : XRPrismObjectBase, IXRColor
    {
        #region Creator Functions

        /// <summary>
        /// Creates a color object from scratch. Usefull when creating colors in code.
        /// </summary>
        /// <param name="coordinates">The coordinates of the color, for example [L,A,B] for Lab colors.</param>
        /// <param name="numberCoordinates">The number of color coordinates</param>
        /// <param name="colorSpace">The <see cref="XRColorSpace"/> of this color</param>
        /// <param name="userData">A pointer to any optional user-supplied data</param>
        /// <param name="xrStatus">Out value to receive any error being returned</param>
        /// <returns></returns>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr XRColorCreate([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeParamIndex = 1)] double[] coordinates,
                                           Int32 numberCoordinates,
                                           XRColorSpace colorSpace,
                                           IntPtr userData,
                                           ref Int32 xrStatus);
        
        /// <summary>
        /// Releases a color object.
        /// </summary>
        /// <param name="profileHandle">Handle to the <see cref="XRColor"/> object to release.</param>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void XRColorRelease(IntPtr profileHandle);

        /// <summary>
        /// Determines what color space a color is in.
        /// If the color isn't spectral or lab, its a CIE xy.
        /// If it is a spectral color, only spectral values may be used.
        /// If it is a Lab color, only Lab values may be used.
        ///
        /// @param[in]    inColor        handle to color
        /// </summary>
        /// <param name="colorHandle"></param>
        /// <param name="xrStatus"></param>
        /// <returns></returns>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern XRColorSpace XRColorGetColorSpace(IntPtr colorHandle, ref Int32 xrStatus);

        /// <summary>
        /// Sets the spectral parameters for a spectral color. Generally used by measurement devices to identify their spectral
        /// format.
        ///
        /// @param[in]    colorRef   handle to color
        /// @param[in]    spectralStart     Starting wavelength in nm
        /// @param[in]    spectralStep      number of wavelengths
        /// </summary>
        /// <param name="colorRef"></param>
        /// <param name="spectralStart"></param>
        /// <param name="spectralStep"></param>
        /// <param name="xrStatus"></param>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void XRColorSetSpectralParams(IntPtr colorRef,
                                                    double spectralStart,
                                                    double spectralStep,
                                                    ref Int32 xrStatus);

        /// <summary>
        /// Gets the spectral parameters of the spectral color, to know what wavelengths are used, if custom,
        /// or if a device only samples certain wavelengths. Generally used by measurement devices to identify their spectral
        /// format.
        ///
        /// @param[in]  colorRef  handle to color
        /// @param[in out]    spectralStart     Starting wavelength in nm
        /// @param[in out]    spectralEnd       Ending wavelength in nm
        /// @param[in out]    spectralStep      number of wavelengths
        /// </summary>
        /// <param name="colorRef"></param>
        /// <param name="spectralStart"></param>
        /// <param name="spectralEnd"></param>
        /// <param name="spectralStep"></param>
        /// <param name="xrStatus"></param>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void XRColorGetSpectralParams(IntPtr colorRef,
                                                    ref double spectralStart,
                                                    ref double spectralEnd,
                                                    ref double spectralStep,
                                                    ref Int32 xrStatus);

        /// <summary>
        /// Get the number of coordinates associated with a particular color.
        ///
        /// @param[in]    inColor        handle to color
        /// </summary>
        /// <param name="colorHandle"></param>
        /// <param name="xrStatus"></param>
        /// <returns></returns>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 XRColorGetNumberOfCoordinates(IntPtr colorHandle, ref Int32 xrStatus);

        /// <summary>
        /// Returns an array of the values associated with a particular color handle. Generally,
        /// the only real color spaces are: Lab (L,a,b or interpolated into spectral colors) or XYZ coordinates
        /// (or interpolated into spectral colors). Any other values are placeholders in the color handle object.
        ///
        /// @param[in]    inColor        handle to color
        /// @param[in, out]    coordinatePointer     pointer to array where the colors are stored.
        ///                                  This method does NOT allocate space for the array. If null,
        ///                                  this method just returns the number of coordinates that this
        ///                                  color has.
        /// </summary>
        /// <param name="colorHandle"></param>
        /// <param name="coordinatePointer"></param>
        /// <param name="xrStatus"></param>
        /// <returns></returns>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 XRColorGetCoordinates(IntPtr colorHandle, IntPtr coordinatePointer, ref Int32 xrStatus);
        
        /// <summary>
        /// Used in two passes: first with a null buffer and size 0 to ask for the needed size, then
        /// with a buffer of that size.
        /// </summary>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 XRColorGetData(IntPtr inColor, IntPtr oData, UInt32 inDataSize, ref UInt32 outDataSize);

        #endregion

        /// <summary>
        /// Initializes an instance of the <see cref="XRColor"/> class, with interop object being create 
        /// outside of this library, where we are responsiblke for the release functionality.
        /// </summary>
        /// <param name="pointer">Pointer to XRColor object, from Prism native library</param>
        internal XRColor( IntPtr pointer) : base(pointer)
        {
            // The base constructor takes ownership of the native pointer. A null pointer is
            // rejected here so that no wrapper exists without a native object.
            if (Pointer == IntPtr.Zero)
                throw new InteropObjectCreationException("The specified pointer is null, so the interop object cannot be created.");
        }

        /// <summary>
        /// Creates a color object from scratch. Usefull when creating colors in code.
        /// </summary>
        /// <param name="colorSpace">The color space.</param>
        /// <param name="coordinates">The coordinates.</param>
        /// <exception cref="InteropObjectCreationException">Unable to create interop object using the external create method.</exception>
        public XRColor(XRColorSpace colorSpace, double[] coordinates)
        {

            // The status starts at -1 so a native call that never writes the status is still
            // treated as a failure by the check below.
            int xrStatus = -1;
            // coordinates must not be null; its Length is passed as the count, so for Lab this is
            // 3.
            Pointer = XRColorCreate(coordinates, coordinates.Length, colorSpace, IntPtr.Zero, ref xrStatus);
            // The status is checked before the pointer, so a licence error is reported as that
            // error and not as a generic creation failure.
            CheckStatusForLicenseError(xrStatus);
            if (Pointer == IntPtr.Zero)
                throw new InteropObjectCreationException("Unable to create interop object using the external create method.");
        }

        /// <summary>
        /// Releases the color object.
        /// </summary>
        protected override void OnDispose()
        {
            // The pointer is zero only if construction never produced an object, so release is
            // called just for real native colours.
            if (Pointer != IntPtr.Zero)
                XRColorRelease(Pointer);
        }

        /// <summary>
        /// Gets the color space of this color.
        /// </summary>
        /// <returns></returns>
        public XRColorSpace ColorSpace
        {
            get
            {
                int xrStatus = -1;
                // This is not cached, so every read makes a native call. SetSpectralParams makes
                // one such call before it writes.
                var colorSpace = XRColorGetColorSpace(Pointer, ref xrStatus);
                CheckStatusForLicenseError(xrStatus);

                return colorSpace;
            }
        }
        /// <summary>
        /// Sets the spectral parameters.
        /// </summary>
        /// <param name="spectralStart">The spectral start.</param>
        /// <param name="spectralStep">The spectral step.</param>
        /// <exception cref="System.ApplicationException">Can only set spectral parameters for spectral colors.</exception>
        public void SetSpectralParams(double spectralStart, double spectralStep)
        {
            // The native library accepts spectral parameters only for spectral colours, so other
            // colour spaces are rejected here before the call.
            if (ColorSpace != XRColorSpace.Spectral)
                throw new ApplicationException("Can only set spectral parameters for spectral colors.");

            int xrStatus = -1;
            XRColorSetSpectralParams(Pointer, spectralStart, spectralStep, ref xrStatus);
            CheckStatusForLicenseError(xrStatus);
        }
        /// <summary>
        /// Gets the spectral parameters.
        /// </summary>
        /// <param name="spectralStart">The spectral start.</param>
        /// <param name="spectralEnd">The spectral end.</param>
        /// <param name="spectralStep">The spectral step.</param>
        public void GetSpectralParams(out double spectralStart, out double spectralEnd, out double spectralStep)
        {
            // Each out value is preset to -1. If the native call leaves one unwritten, the caller
            // sees -1 instead of 0.
            spectralStart = -1.0;
            spectralEnd = -1.0;
            spectralStep = -1.0;

            int xrStatus = -1;
            XRColorGetSpectralParams(Pointer, ref spectralStart, ref spectralEnd, ref spectralStep, ref xrStatus);
            CheckStatusForLicenseError(xrStatus);
        }
        /// <summary>
        /// Gets the number of coordinates.
        /// </summary>
        /// <returns></returns>
        int NumberOfCoordinates
        {
            get
            {
                int xrStatus = -1;
                int numberCoordinates = XRColorGetNumberOfCoordinates(Pointer, ref xrStatus);
                CheckStatusForLicenseError(xrStatus);

                return numberCoordinates;
            }
        }

        /// <summary>
        /// Gets the coordinates.
        /// </summary>
        /// <returns></returns>
        public double[] Coordinates
        {
            get
            {
                // The count is read first so that the pinned buffer is exactly as large as the
                // native call will fill. The native call does not allocate the array itself.
                var numberCoordinates = NumberOfCoordinates;
                var coordinates = new double[numberCoordinates];

                // The array is pinned so the garbage collector cannot move it while native code
                // writes into it.
                using (PinnedObject pinnedObject = new PinnedObject(coordinates))
                {
                    int xrStatus = -1;
                    XRColorGetCoordinates(Pointer, pinnedObject.Pointer, ref xrStatus);
                    CheckStatusForLicenseError(xrStatus);

                    return coordinates;
                }
            }
        }

        /// <summary>
        /// Serializes to binary.
        /// </summary>
        /// <returns>A byte[] serialization of the this object.</returns>
        public byte[] SerializeToBinary()
        {
            uint outDataSize = 0;
            // A null buffer with size 0 returns only the required size in outDataSize. This size
            // is then used to allocate the array.
            int xrStatus = XRColorGetData(Pointer, IntPtr.Zero, 0, ref outDataSize);
            CheckStatusForLicenseError(xrStatus);

            var xrData = new byte[outDataSize];
            using (var pinnedObject = new PinnedObject(xrData))
            {
                // The same handle is read again with a buffer of that size. The data must not
                // change between the two calls.
                xrStatus = XRColorGetData(Pointer, pinnedObject.Pointer, outDataSize, ref outDataSize);
                CheckStatusForLicenseError(xrStatus);

                return xrData;
            }
        }
    }
}
