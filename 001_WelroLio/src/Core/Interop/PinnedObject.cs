/*
 * Pins a managed object so its address stays fixed for native code, exposed through Pointer;
 * disposing frees the pin and sets Pointer to IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
    public class PinnedObject : DisposableBase
    {
        private GCHandle _handle;
        private IntPtr _ptr;

        public PinnedObject(object managedObject)
        {
            _handle = GCHandle.Alloc(managedObject, GCHandleType.Pinned);
            _ptr = _handle.AddrOfPinnedObject();
        }

        protected override void OnDispose()
        {
            _handle.Free();
            _ptr = IntPtr.Zero;
        }

        public IntPtr Pointer { get { return _ptr; } }
    }
}
