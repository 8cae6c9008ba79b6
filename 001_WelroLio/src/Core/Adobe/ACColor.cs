/*
 * Holds a native AdobeColor color handle and exposes its name, color space and coordinates through
 * P/Invoke. The public constructor creates a color it owns and releases it on dispose or
 * finalization. The internal pointer constructor wraps a color owned elsewhere, such as one read
 * from an ACPalette, and never releases it. Names pass through ACString, which frees its native
 * string when its using block ends.
 */
using System;
using System.Runtime.InteropServices;
using WelroLio.Core.Interop;

namespace WelroLio.Core.Adobe
{
    public class ACColor : IDisposable
    {
        /// <summary>
        /// True only for colors created by the public constructor; decides whether Dispose calls
        /// ACColorRelease.
        /// </summary>
        private readonly bool _releasePointer;
        private bool _disposed;

        private IntPtr _colorPointer;

        [DllImport("AdobeColor.dll")]
        private static extern IntPtr ACColorCreateWithColorSpace(ACColorSpace colorSpace);

        [DllImport("AdobeColor.dll")]
        private static extern void ACColorSetName(IntPtr colorPointer, IntPtr namePointer);

        [DllImport("AdobeColor.dll")]
        private static extern void ACColorSetCoordinates(IntPtr colorPointer, double[] coordinates, int count);

        [DllImport("AdobeColor.dll")]
        private static extern void ACColorRelease(IntPtr colorPointer);

        [DllImport("AdobeColor.dll")]
        private static extern int ACColorGetCoordinateCount(IntPtr colorPointer);

        [DllImport("AdobeColor.dll")]
        private static extern void ACColorCopyCoordinates(IntPtr colorPointer, IntPtr outCoordinates);

        [DllImport("AdobeColor.dll")]
        private static extern ACColorSpace ACColorGetColorSpace(IntPtr colorPointer);

        [DllImport("AdobeColor.dll")]
        private static extern IntPtr ACColorCopyName(IntPtr colorPointer);

        /// <summary>
        /// <see cref="ACColor"/> constructor
        /// </summary>
        public ACColor(string name, ACColorSpace colorSpace, double[] coordinates)
        {
            _releasePointer = true;
            _colorPointer = ACColorCreateWithColorSpace(colorSpace);

            if (_colorPointer == IntPtr.Zero)
            {
                throw new ApplicationException("Unable to create ACColor using ACColorCreateWithColorSpace.");
            }
            // The name is passed in through a temporary native string, which is released right
            // after ACColorSetName returns.
            using (var acString = new ACString(name))
            {
                ACColorSetName(Pointer, acString.Pointer);
            }
            // The count is taken from the array length, so a null coordinates array throws here,
            // after the native color has already been created.
            ACColorSetCoordinates(Pointer, coordinates, coordinates.Length);
        }

        internal ACColor(IntPtr colorPointer)
        {
            // Borrowed handle: the caller keeps ownership, so disposing this wrapper only clears
            // the field.
            _releasePointer = false;
            _colorPointer = colorPointer;

            if (_colorPointer == IntPtr.Zero)
            {
                throw new ApplicationException("Unable to create ACColor using pointer.");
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
            // The _disposed guard means repeated Dispose calls and the finalizer release the color
            // at most once.
            if (!_disposed)
            {
                if (_releasePointer && _colorPointer != IntPtr.Zero)
                {
                    ACColorRelease(Pointer);
                }
                // The field is cleared even for borrowed handles, so after disposal Pointer
                // returns IntPtr.Zero.
                _colorPointer = IntPtr.Zero;
                _disposed = true;
                if (disposing)
                {
                    // Only an explicit Dispose suppresses the finalizer; when the finalizer is the
                    // caller, there is nothing left to suppress.
                    GC.SuppressFinalize(this);
                }
            }
        }

        ~ACColor()
        {
            Dispose(false);
        }

        public IntPtr Pointer
        {
            get { return _colorPointer; }
        }

        public double[] Coordinates
        {
            get
            {
                // Sizes a managed array from the native count and wraps it in a PinnedObject. The
                // native copy writes through that object's Pointer, and the array is returned once
                // the PinnedObject is disposed.
                var coordinates = new double[ACColorGetCoordinateCount(Pointer)];
                using (var outCoordinates = new PinnedObject(coordinates))
                {
                    ACColorCopyCoordinates(Pointer, outCoordinates.Pointer);
                }
                return coordinates;
            }
        }


        public ACColorSpace ColorSpace
        {
            get { return ACColorGetColorSpace(Pointer); }
        }

        public string Name
        {
            get
            {
                // The string returned by ACColorCopyName is handed to ACString, which releases it
                // once Value has been read. A zero return throws ApplicationException.
                using (var acString = new ACString(ACColorCopyName(Pointer)))
                {
                    return acString.Value;
                }
            }
        }
    }
}
