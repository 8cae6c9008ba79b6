/*
 * Declares uploading and decompressing a user-selected file; the upload returns a bool and also
 * takes a callback.
 */
using System;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IDeviceFileLoader
    {
        bool BeginUploadUserSelectedFile( Action updateEndAction );
        void DecompressUserSelectedFile();
    }
}
