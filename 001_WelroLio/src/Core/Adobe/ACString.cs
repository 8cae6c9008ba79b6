/*
 * Owns a native AdobeColor string handle. The handle is either created from a .NET string as a
 * wide string or adopted from a pointer that a native copy call returned. In both cases it is
 * released on dispose or by the finalizer. Callers therefore wrap it in using and pass Pointer to
 * native functions only while the wrapper is alive.
 */
using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Adobe
{
    public class ACString : IDisposable
    {
        private bool _disposed;

        private IntPtr _stringPointer;

        [DllImport("AdobeColor.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ACStringCreateWithWideString(string value);

        [DllImport("AdobeColor.dll")]
        private static extern void ACStringRelease(IntPtr stringPointer);

        [DllImport("AdobeColor.dll")]
        private static extern IntPtr ACStringCopyWideString(IntPtr stringPointer);

        /// <summary>
        /// <see cref="ACString"/> constructor
        /// </summary>
        public ACString(string value)
        {
            // CharSet.Unicode marshals the value as UTF-16, which matches the wide-string creator.
            _stringPointer = ACStringCreateWithWideString(value);
            if (_stringPointer == IntPtr.Zero)
            {
                throw new ApplicationException("Unable to create ACString using ACStringCreateWithWideString.");
            }
        }

        /// <summary>
        /// <see cref="ACString"/> constructor
        /// </summary>
        internal ACString(IntPtr stringPointer)
        {
            // Takes ownership of an existing handle, which is released on dispose just like one
            // created here.
            _stringPointer = stringPointer;
            if (_stringPointer == IntPtr.Zero)
            {
                throw new ApplicationException("Unable to create ACString using pointer.");
            }
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose()"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Handle cleanup
        /// </summary>
        /// <param name="disposing"><see langword="True"/> if disposing, <see langword="false"/> indicates a destructor</param>
        private void Dispose(bool disposing)
        {
            // The _disposed flag and the zero check together release the handle at most once
            // across Dispose and the finalizer.
            if (!_disposed)
            {
                if (_stringPointer != IntPtr.Zero)
                {
                    ACStringRelease(Pointer);
                    _stringPointer = IntPtr.Zero;
                }
                _disposed = true;
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
            }
        }

        ~ACString()
        {
            Dispose(false);
        }

        public IntPtr Pointer
        {
            get { return _stringPointer; }
        }

        public string Value
        {
            get
            {
                // Copies the native text on every access and converts it with PtrToStringUni, so a
                // zero pointer yields null.
                var p = ACStringCopyWideString(Pointer);
                return Marshal.PtrToStringUni(p);
            }
        }
    }
}
