using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
	/// <summary>
	/// Builds and owns a native ICC display profile made from measured colour patches. The profile
	/// is written to the given path.
	/// </summary>
	public class XRDisplayProfile : XRPrismObjectBase, IXRDisplayProfile
	{
		/// <summary>
		/// Create an ICC Display profile from measured RGB values
		/// </summary>
		/// <param name="measurePatches">input array of measurepatches to use</param>
		/// <param name="nNumberOfPatches">number of measurepatches in measurePatches</param>
		/// <param name="szOutPathRef">Path to write profile to</param>
		/// <param name="paramsRef">Any additional Profile creation options</param>
		/// <param name="xrStatus">Out value to indicate error</param>
		/// <returns>Profile Handle</returns>
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr XRDisplayProfileCreate(
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1)] IntPtr[] measurePatches,
			Int32 nNumberOfPatches,
			IntPtr szOutPathRef,
			IntPtr paramsRef,
			ref Int32 xrStatus);

		/// <summary>
		/// Release display profile
		/// </summary>
		/// <param name="hProfile">Profile to release</param>
		[DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void XRDisplayProfileRelease(IntPtr hProfile);

        /// <summary>
        /// Creates a new instance of the <see cref="XRDisplayProfile"/> class and attempts to 
        /// create a native display profile in Prism.
        /// </summary>
        /// <param name="measurePatches">Contains the color patches that will be used to generate ICC profile</param>
        /// <param name="outPath">Path to write profile to</param>
        /// <param name="displayParams">Display Profile Parameters</param>
        /// <exception cref="InteropObjectCreationException">On failure to create display profile</exception>
        public XRDisplayProfile(IEnumerable<IXRColor> measurePatches, string outPath, IXRProfileDisplayParams displayParams )
        {
            // Only the native pointers of the patches are passed to the native call. The patch
            // objects stay owned by the caller and must remain undisposed until the native call
            // has returned.
            var measurePatchesAsInterops = measurePatches.Select(measurePatch => measurePatch.Pointer).ToArray();
            int xrStatus = -1;
            // The native path string is released as soon as the create call returns. It is not
            // used after creation.
            using (var xrPath = new XRString(outPath))
            {
                Pointer = XRDisplayProfileCreate(measurePatchesAsInterops , measurePatchesAsInterops.Length, xrPath.Pointer, displayParams.Pointer, ref xrStatus);
            }
            // The status is checked before the pointer, so a licence failure takes priority over a
            // generic creation error.
            CheckStatusForLicenseError(xrStatus);

            if (Pointer == IntPtr.Zero)
                throw new InteropObjectCreationException("Unable to create interop object using the external create method.");
        }

        /// <summary>
        /// Releases the display profile.
        /// </summary>
        protected override void OnDispose()
        {
            if (Pointer != IntPtr.Zero)
                XRDisplayProfileRelease(Pointer);
        }
	}
}
