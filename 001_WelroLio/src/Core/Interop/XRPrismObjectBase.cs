/*
 * Owns a native Prism pointer and releases it through the subclass's OnDispose, called from either
 * Dispose or the finalizer. The _disposed flag makes the release happen at most once. When
 * releasePointerOnDispose is false, the pointer is only zeroed, not released.
 */
using System;

namespace WelroLio.Core.Interop
{
    public abstract class XRPrismObjectBase : PrismWrapperBase, IXRBase
    {
        private readonly bool _releasePointerOnDispose;
        private bool _disposed;

        protected abstract void OnDispose();

        /// <summary>
        /// Defaults to a zero pointer with release enabled.
        /// </summary>
        protected XRPrismObjectBase() : this(IntPtr.Zero, true)
        {
        }

        protected XRPrismObjectBase(IntPtr pointer) : this(pointer, true)
        {
        }

        protected XRPrismObjectBase(IntPtr pointer, bool releasePointerOnDispose)
        {
            Pointer = pointer;
            _releasePointerOnDispose = releasePointerOnDispose;
        }

        ~XRPrismObjectBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (_releasePointerOnDispose)
                {
                    OnDispose();
                }
                //paranoia assignment in case someone uses the pointer after it has been disposed
                Pointer = IntPtr.Zero;
                _disposed = true;
                if (disposing)
                {
                    // After an explicit Dispose the finalizer is suppressed; when Dispose is
                    // reached from the finalizer instead, OnDispose runs on the finalizer thread.
                    GC.SuppressFinalize(this);
                }
            }
        }

        public IntPtr Pointer { get; protected set; }
        protected bool ReleasePointerOnDispose { get { return _releasePointerOnDispose; } }
    }
}
