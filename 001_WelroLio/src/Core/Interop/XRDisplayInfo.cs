/*
 * Wraps native display descriptors from Prism.dll. GetDisplayInfos asks the library for an array
 * of descriptor pointers and its count, then walks the array one pointer width at a time, wrapping
 * each entry in an XRDisplayInfo; on a non-success status it returns an empty list. Each property
 * calls a native getter with the wrapped pointer, checks the returned status for a license error
 * and converts the result. Disposing a wrapper releases its native descriptor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
    public class XRDisplayInfo : XRPrismObjectBase, IXRDisplayInfo
    {
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr XRGetDisplayList(ref int numDisplays, ref int xrStatus);

        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void XRDisplayInfoRelease(IntPtr displayInfoRef);
 
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int XRDisplayInfoGetDisplayId(IntPtr displayInfoRef, ref int xrStatus);

        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr XRDisplayInfoGetDisplayName(IntPtr displayInfoRef, ref int xrStatus);

        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr XRDisplayInfoGetDisplayFriendlyName(IntPtr displayInfoRef, ref int xrStatus);

        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern sbyte XRDisplayInfoGetIsPrimary(IntPtr displayInfoRef, ref int xrStatus);

        public static IList<IXRDisplayInfo> GetDisplayInfos()
        {
            // The count starts at -1, so the loop below runs zero times if the native call never
            // writes it.
            var displayCount = -1;
            var status = -1;
            var displayListPtr = XRGetDisplayList(ref displayCount, ref status);
            CheckStatusForLicenseErrorNoLog(status);

            var displayInfos = new List<IXRDisplayInfo>();
            if (status == (int)XRStatus.Success)
            {
                for (var i = 0; i < displayCount; ++i)
                {
                    // displayListPtr points at the current slot, and each slot holds one native
                    // pointer. After reading a slot the loop steps over it by IntPtr.Size bytes,
                    // so with three displays in a 64-bit process the slots are read at offsets 0,
                    // 8 and 16.
                    var displayInfoRef = Marshal.ReadIntPtr(displayListPtr);
                    var displayInfo = new XRDisplayInfo(displayInfoRef);
                    displayInfos.Add(displayInfo);

                    displayListPtr += IntPtr.Size;
                }
            }

            return displayInfos;
        }

        #region XRPrismObjectBase

        /// <summary>
        /// A null pointer is rejected with InteropObjectCreationException, so a constructed wrapper
        /// starts with a non-zero native descriptor.
        /// </summary>
        internal XRDisplayInfo(IntPtr pointer)
            : base(pointer, true)
        {
            if (Pointer == IntPtr.Zero)
            {
                throw new InteropObjectCreationException("The specified pointer is null, so the interop object cannot be created.");
            }
        }

        /// <summary>
        /// Release is called only for a non-zero pointer, matching the check in the constructor.
        /// </summary>
        protected override void OnDispose()
        {
            if (Pointer != IntPtr.Zero)
            {
                XRDisplayInfoRelease(Pointer);
            }
        }

        #endregion

        #region IXRDisplayInfo Members

        public int DisplayId
        {
            get
            {
                var status = -1;
                var displayId = XRDisplayInfoGetDisplayId(Pointer, ref status);
                CheckStatusForLicenseError(status);
                return displayId;
            }
        }

        public string DisplayName
        {
            get
            {
                var status = -1;
                var namePtr = XRDisplayInfoGetDisplayName(Pointer, ref status);
                CheckStatusForLicenseError(status);
                // The string pointer is wrapped in XRString, and its Value is read inside the
                // using block before the wrapper is disposed.
                using (var wrapper = new XRString(namePtr))
                {
                    return wrapper.Value;
                }
            }
        }

        public string DisplayFriendlyName
        {
            get
            {
                var status = -1;
                var friendlyNamePtr = XRDisplayInfoGetDisplayFriendlyName(Pointer, ref status);
                CheckStatusForLicenseError(status);
                using (var wrapper = new XRString(friendlyNamePtr))
                {
                    return wrapper.Value;
                }
            }
        }

        public bool IsPrimary
        {
            get
            {
                var status = -1;
                // The native getter returns a signed byte. Convert.ToBoolean maps 0 to false and
                // any other value, such as 1 or -1, to true.
                var isPrimaryByte = XRDisplayInfoGetIsPrimary(Pointer, ref status);
                CheckStatusForLicenseError(status);
                var isPrimaryBool = Convert.ToBoolean(isPrimaryByte);
                return isPrimaryBool;
            }
        }

        #endregion
    }
}
