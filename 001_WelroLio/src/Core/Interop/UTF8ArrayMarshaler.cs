using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Interop
{
    #region UTF8ArrayMarshaler

    /// <summary>
    /// Passes a string array to native code as a pinned array of pointers, each pointing at a
    /// pinned UTF-8 buffer.
    /// </summary>
    public class UTF8ArrayMarshaler : ICustomMarshaler
    {
        private GCHandle sPinnedData;
        private UTF8Marshaler[] utf8marshalers;
		private readonly object _lockObject = new object();

        #region marshal managed to native

		[SuppressMessage("Microsoft Reliability", "CA2000:Dispose objects before losing scope.")]
        public IntPtr MarshalManagedToNative(object inManaged)
        {
            //Note: This is called more than anticipated. A simple break point in here is good for a surprise.
            //Moreover, it's not symmetrical in its invocation, and it must be cleaned up.
            CleanUpNativeData(IntPtr.Zero);

			lock (_lockObject)
			{
				var strArray = (String[])inManaged;
				var arraySize = strArray.Length;
				var pointerArray = new IntPtr[arraySize];
				//create a marshaler for each string because we must clean up the memory for each one
				//Dispose will clean up the memory specific to one IntPtr
				utf8marshalers = new UTF8Marshaler[arraySize];
				// Each string gets its own marshaler, because a UTF8Marshaler holds only one
				// pinned buffer and the next call would free the previous one.
				for (var i = 0; i < arraySize; i++)
				{
					var marshaler = (UTF8Marshaler)UTF8Marshaler.GetInstance("");
					utf8marshalers[i] = marshaler;
					pointerArray[i] = marshaler.MarshalManagedToNative(strArray[i]);
				}

				//UTF8Marshaler keeps its own GCHandle, because it uses the native layout of:
				//{ [byteBuffer][byteBuffer][byteBuffer] }
				//We have a structure like this:
				// {[strPointer][strPointer]}
				//So in managed code we need a GCHandle to the whole array that we are going to give to native
				//Every string pointer, strPointer, needs its own GCHandle in this array
				//We right away pin the GCHandle for the array since we know to give a fixed pointer to native
				sPinnedData = GCHandle.Alloc(pointerArray, GCHandleType.Pinned);
				return sPinnedData.AddrOfPinnedObject();
			}
        }
		#endregion

		public object MarshalNativeToManaged(IntPtr inNative)
        {
            // Only managed-to-native is supported; native arrays always come back as null.
            return null;
        }

        public void CleanUpNativeData(IntPtr inNative)
        {
			lock (_lockObject)
			{
				//Clean up the native pointers to each string
				if (utf8marshalers != null)
				{
					// The string buffers are freed before the pointer array that refers to them.
					foreach (var marshaler in utf8marshalers)
					{
						marshaler.CleanUpNativeData(IntPtr.Zero);
					}
					utf8marshalers = null;
				}
				// Clean up the array of native pointers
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

        //This is called by reflection in the marshaling system.
// ReSharper disable UnusedParameter.Compiler
        //the method signiture takes a cookie string that we ignore
        public static ICustomMarshaler GetInstance(string ignore)
// ReSharper restore UnusedParameter.Compiler
        {
            return new UTF8ArrayMarshaler();
        }
    }

    #endregion
}
