/*
 * Owns a native AdobeColor palette handle, either empty or loaded from a file, and releases it at
 * most once on dispose or finalization. Colors are added by passing an ACColor's handle. They are
 * read back as borrowed ACColor wrappers that do not release the underlying color. The palette can
 * be written to ACO or ASE files. File names cross into native code as temporary ACString values,
 * which are released when each call returns.
 */
using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Adobe
{
    /// <summary>
    /// Convenience wrapper for an Adobe color palette to free it when disposed.
    /// </summary>
    public class ACPalette : IDisposable
    {
        private bool _disposed;

        private IntPtr _palettePointer;

        [DllImport("AdobeColor.dll")]
        private static extern IntPtr ACPaletteCreate();

        [DllImport("AdobeColor.dll")]
        private static extern IntPtr ACPaletteCreateWithFile(IntPtr filenamePointer);

        [DllImport("AdobeColor.dll")]
        private static extern void ACPaletteRelease(IntPtr palettePointer);

        [DllImport("AdobeColor.dll")]
        private static extern void ACPaletteAddColor(IntPtr palettePointer, IntPtr colorPointer);

        [DllImport("AdobeColor.dll")]
        private static extern int ACPaletteGetColorCount(IntPtr palettePointer);

        [DllImport("AdobeColor.dll")]
        private static extern IntPtr ACPaletteGetColorAtIndex(IntPtr palettePointer, int index);

        [DllImport("AdobeColor.dll")]
        private static extern bool ACPaletteWriteACOToFile(IntPtr palettePointer, IntPtr filenamePointer);

        [DllImport("AdobeColor.dll")]
        private static extern bool ACPaletteWriteASEToFile(IntPtr palettePointer, IntPtr filenamePointer);

        /// <summary>
        /// <see cref="ACPalette"/> constructor
        /// </summary>
        public ACPalette()
        {
            // A zero handle means creation failed, so the constructor throws rather than returning
            // a wrapper with no palette.
            _palettePointer = ACPaletteCreate();
            if (_palettePointer == IntPtr.Zero)
            {
                throw new ApplicationException("Unable to create ACPalette using ACPaletteCreate.");
            }
        }

        /// <summary>
        /// <see cref="ACPalette"/> constructor
        /// </summary>
        public ACPalette(string filename)
        {
            // The file name string is released as soon as the create call returns. A zero handle
            // from the call throws ApplicationException.
            using (var acString = new ACString(filename))
            {
                _palettePointer = ACPaletteCreateWithFile(acString.Pointer);
            }
            if (_palettePointer == IntPtr.Zero)
            {
                throw new ApplicationException("Unable to create ACPalette using ACPaletteCreateWithFile.");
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
            if (!_disposed)
            {
                // The zero check together with _disposed keeps a second Dispose or a later
                // finalizer from releasing the palette again.
                if (_palettePointer != IntPtr.Zero)
                {
                    ACPaletteRelease(Pointer);
                    _palettePointer = IntPtr.Zero;
                }
                _disposed = true;
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
            }
        }

        ~ACPalette()
        {
            Dispose(false);
        }

        public IntPtr Pointer
        {
            get { return _palettePointer; }
        }

        /// <summary>
        /// Only the color's native handle is passed in; the ACColor wrapper itself is not stored by
        /// this class.
        /// </summary>
        public void AddColor(ACColor color)
        {
            ACPaletteAddColor(Pointer, color.Pointer);
        }

        public int ColorCount
        {
            get { return ACPaletteGetColorCount(Pointer); }
        }

        public ACColor GetColor(int index)
        {
            // Returns a borrowed wrapper built with the internal pointer constructor, so disposing
            // it does not release the palette's color. A zero handle from the native lookup throws
            // ApplicationException.
            return new ACColor(ACPaletteGetColorAtIndex(Pointer, index));
        }

        public bool WriteAcoToFile(string filename)
        {
            // The native result is returned unchanged; the file name string is freed once the
            // write call has returned.
            using (var acString = new ACString(filename))
            {
                return ACPaletteWriteACOToFile(Pointer, acString.Pointer);
            }
        }

        public bool WriteAseToFile(string filename)
        {
            // Follows the same pattern as WriteAcoToFile but writes ASE output.
            using (var acString = new ACString(filename))
            {
                return ACPaletteWriteASEToFile(Pointer, acString.Pointer);
            }
        }
    }
}
