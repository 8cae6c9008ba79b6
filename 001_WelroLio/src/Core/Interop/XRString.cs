using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
    /// <summary>
    /// Wrapper class of a Unicode string object in Prism.
    /// </summary>
    public class XRString : XRPrismObjectBase
    {
        /// <summary>
        /// Create a Unicode string object from a standard wchar_t string value.
        /// </summary>
        /// <param name="stringValue">Wide string value we will put into a native Unicode string</param>
        /// <returns>An allocated Unicode string object</returns>
        // Source file:  pr_UniString.o
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr XRUniStringCreate([MarshalAs(UnmanagedType.LPWStr)]string stringValue);

        /// <summary>
        /// Release the memory allocated in a Unicode string object.
        /// </summary>
        /// <param name="colorPointer">Pointer to the Unicode string object to release</param>
        // Source file:  pr_UniString.o
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void XRUniStringRelease(IntPtr colorPointer);
        
        /// <summary>
        /// Copy a Unicode string object to standard string value.
        /// </summary>
        /// <param name="stringPointer">Pointer to the Unicode object being copied</param>
        /// <returns>Pointer to standard wchar_t string value.</returns>
        // Source file:  pr_UniString.o
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr XRUniStringCopyCStringData(IntPtr stringPointer);

        /// <summary>
        /// Initializes a new instance of the <see cref="XRString"/> class.
        /// </summary>
        /// <param name="stringValue">String value from which we will create new XR string.</param>
        /// <exception cref="InteropObjectCreationException">Unable to create interop object using the external create method.</exception>
        public XRString(string stringValue)
        {
            // Copies the managed string into a native Unicode string object, which this wrapper
            // releases on dispose.
            Pointer = XRUniStringCreate(stringValue);
            if (Pointer == IntPtr.Zero)
                throw new InteropObjectCreationException("Unable to create interop object using the external create method.");
        }

        /// <summary>
        /// Initializes an instance of the <see cref="XRString"/> class, with interop object being create 
        /// outside of this library, where we are responsiblke for the release functionality.
        /// </summary>
        /// <param name="stringPointer">Pointer to XRString object, from Prism native library</param>
        internal XRString(IntPtr stringPointer) : base(stringPointer)
        {
            // Takes ownership of a native string returned by Prism, so the using blocks of callers
            // release it.
            if (Pointer == IntPtr.Zero)
                throw new InteropObjectCreationException("The specified pointer is null, so the interop object cannot be created.");
        }

        /// <summary>
        /// Release the string.
        /// </summary>
        protected override void OnDispose()
        {
            if (Pointer != IntPtr.Zero)
                XRUniStringRelease(Pointer);
        }

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <returns></returns>
        public string Value
        {
            get
            {
                // Reads the current native data on every call, and nothing is cached. The pointer
                // returned by the copy call is not freed here.
                IntPtr pointer = XRUniStringCopyCStringData(Pointer);

                // A null pointer from the copy call gives null, not an empty string.
                return Marshal.PtrToStringUni(pointer);
            }
        }

        /// <summary>
        /// Returns this object as a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Value;
        }
    }
}
