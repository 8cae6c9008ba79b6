using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
    /// <summary>
    /// Serializes a set of native colors into one byte buffer through the native library.
    /// </summary>
    public class XRColorArray : PrismWrapperBase, IXRColorArray
    {
        private readonly IXRColor[] _colorWrappers;

        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int XRColorArrayGetData(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.SysInt)] IntPtr[] inColors,
            uint colorCount,
            IntPtr ioData,
            uint inDataSize,
            ref uint outDataSize);

        public XRColorArray(params IXRColor[] colorWrappers)
        {
            _colorWrappers = colorWrappers;
        }

        public byte[] SerializeToBinary()
        {
            // NOTE: We do not marhsall the array as a C structure here because of how we do data size checks.
            //       If we were to use StructLayoutAttribute and MarhsalAs(UnmanagedType.LPArray) for the ioData
            //       parameter, it seems that the Interop .NET layer would cause buffer overrun errors due to
            //       whatever its doing inside.
            var pointers = new IntPtr[_colorWrappers.Length];
            for (var i = 0; i < _colorWrappers.Length; ++i)
            {
                // Every wrapper must still hold a live native pointer here; the array is built
                // from raw pointers only.
                pointers[i] = _colorWrappers[i].Pointer;
            }

            // First, retrieve the output data size.
            var outDataSize = 0u;
            // First call passes no buffer and size 0 so the library only reports the size it
            // needs.
            var status = XRColorArrayGetData(pointers, (uint)pointers.Length, IntPtr.Zero, 0, ref outDataSize);
            CheckStatusForLicenseError(status);

            // Next, actually perform the conversion.
            var serializedData = new byte[outDataSize];
            // The buffer is pinned so the garbage collector cannot move it while native code
            // writes into it.
            using (var pinnedSerialData = new PinnedObject(serializedData))
            {
                status = XRColorArrayGetData(pointers, (uint)pointers.Length, pinnedSerialData.Pointer, outDataSize, ref outDataSize);
                CheckStatusForLicenseError(status);
                return serializedData;
            }
        }
    }
}
