using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;

namespace WelroLio.Core.Interop
{
    #region UTF8Marshaler

    /// <summary>
    /// Passes managed strings to native code as null-terminated UTF-8 and reads native UTF-8
    /// strings back.
    /// </summary>
    public class UTF8Marshaler : ICustomMarshaler
    {
		private readonly object _lockObject = new object();
        
		/// <summary>
		/// Holds only one pinned buffer, so the pointer from the previous marshal call is no longer
		/// valid after the next one.
		/// </summary>
		private GCHandle sPinnedData;
        #region Interop

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int strlen(IntPtr inStr);

        #endregion

        public object MarshalNativeToManaged(IntPtr inNative)
        {
            if (inNative == IntPtr.Zero)
            {
                return null;
            }

            // strlen stops at the first zero byte, so the terminator is left out of the copy.
            var len = strlen(inNative);
            var buffer = new byte[len];
            Marshal.Copy(inNative, buffer, 0, len);
            return Encoding.UTF8.GetString(buffer);
        }

		//We shouldn't have to deal with this separatley for UTF8Marshaler, but UTF8ArrayMarshaler calls it because of its array internal array structure
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "We are controlling the clean up of this object using CleanUpNativeData")]
        public IntPtr MarshalManagedToNative(object inManaged)
        {
            //Note: This is called more than anticipated. A simple break point in here is good for a surprise.
            //Moreover, it's not symmetrical in its invocation, and it must be cleaned up.
            CleanUpNativeData(IntPtr.Zero);
            
			lock(_lockObject)
			{
				var s = (string) inManaged;
				// The appended "\0" gives native code its terminator; without it a reader would
				// run past the end of the buffer.
				var bytes = Encoding.UTF8.GetBytes(s + "\0");
				sPinnedData = GCHandle.Alloc(bytes, GCHandleType.Pinned);
				return sPinnedData.AddrOfPinnedObject();
			}
        }

        public void CleanUpNativeData(IntPtr inNative)
        {
			lock (_lockObject)
			{
				if (sPinnedData.IsAllocated)
				{
					sPinnedData.Free();
				}
			}
        }

        public void CleanUpManagedData(object inManaged)
        {
            //No managed data to clean up
        }

        public int GetNativeDataSize()
        {
            return IntPtr.Size;
        }

        //This is called by the intrinsic marshaling system.
        public static ICustomMarshaler GetInstance(string ignore)
        {
            return new UTF8Marshaler();
        }
    }

    #endregion
}
