using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
	/// <summary>
	/// Owns a native parameter set for creating a display profile. It must stay alive until
	/// XRDisplayProfile has used its Pointer.
	/// </summary>
	public class XRProfileDisplayParams : XRPrismObjectBase, IXRProfileDisplayParams
	{
		/// <summary>
		/// Create an empty paramsRef for Display Profile Creation
		/// </summary>
		/// <param name="xrStatus"> Out value to indicate any errors being returned</param>
		/// <returns>empty paramsRef</returns>
		// Source file: pr_XRProfileDisplayCreateMethods.o
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr XRProfileDisplayParamsCreate(ref Int32 xrStatus);

		/// <summary>
		/// Release a paramsRef
		/// </summary>
		/// <param name="displayProfileParamsHandle">paramsRef to release</param>
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void XRProfileDisplayParamsRelease(IntPtr displayProfileParamsHandle);

		/// <summary>
		/// Sets the native white point, used to clamp the black point of a created profile to the
		/// white measured on the device itself.
		/// </summary>
		/// <param name="handle"> XRProfileDisplayParams handle</param>
		/// <param name="xrStatus">Out value to indicate any errors being returned</param>
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void XRProfileDisplayParamsSetNativeWhitePoint(IntPtr handle, ref Int32 xrStatus);

        /// <summary>
        /// Initializes a new instance of the <see cref="XRProfileDisplayParams"/> class.
        /// </summary>
        /// <exception cref="InteropObjectCreationException">Unable to create null handle to be used for display profile creation</exception>
        public XRProfileDisplayParams()
        {
            int xrStatus = -1;
            // Creates an empty parameter set. Options such as the native white point are added
            // afterwards by calling methods on it.
            Pointer = XRProfileDisplayParamsCreate(ref xrStatus);
            CheckStatusForLicenseError(xrStatus);

            if (Pointer == IntPtr.Zero)
                throw new InteropObjectCreationException("Unable to create interop object using the external create method.");
        }
	
        /// <summary>
        /// Releases the display profile params handle.
        /// </summary>
        protected override void OnDispose()
        {
            if (Pointer != IntPtr.Zero)
                XRProfileDisplayParamsRelease(Pointer);
        }

        /// <summary>
        /// Sets the native white point.
        /// </summary>
        public void SetNativeWhitePoint()
        {
            // Changes the parameters only. It has an effect only if called before the parameters
            // are passed to XRDisplayProfile.
            int xrStatus = -1;
            XRProfileDisplayParamsSetNativeWhitePoint(Pointer, ref xrStatus);
            CheckStatusForLicenseError(xrStatus);
        }
    }
}
