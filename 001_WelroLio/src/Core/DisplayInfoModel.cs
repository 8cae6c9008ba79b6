using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using log4net;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core
{
    /// <summary>
    /// Provides information about the monitor, such as its DPI and which display is active.
    /// </summary>
    [InjectedSingleton]
    public class DisplayInfoModel: IDisplayInfoModel, ICurrentDisplayIndexProvider
    {
        /// <summary>
        /// WPF device independent pixels are defined at 96 per inch, so this is the scale at which
        /// one pixel equals one DIP.
        /// </summary>
        private const double StandardDpi = 96;

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        /// <summary>
        /// Static, so the DPI set from one visual is shared by every instance; zero means it has
        /// not been set yet.
        /// </summary>
        private static double _dpiX, _dpiY;

        private static int _currentDisplayIndex;

        private static int WorkingAreaWidth
        {
            get { return Screen.PrimaryScreen.WorkingArea.Width; }
        }

        private static int WorkingAreaHeight
        {
            get { return Screen.PrimaryScreen.WorkingArea.Height; }
        }

        private static double DpiX
        {
            get
            {
                // Zero is the unset value; the getter throws rather than letting the conversion
                // divide by zero.
                if (_dpiX == 0)
                {
                    throw new ApplicationException("Should have called SetDpiUsingWpfVisual first.");
                }
                return _dpiX;
            }
        }

        private static double DpiY
        {
            get
            {
                if (_dpiY == 0)
                {
                    throw new ApplicationException("Should have called SetDpiUsingWpfVisual first.");
                }
                return _dpiY;
            }
        }

        /// <summary>
        /// Converts the pixel number to a device independent pixel number based
        /// on the given DPI.
        /// </summary>
        /// <param name="pixels">Number of pixels.</param>
        /// <param name="dpiToUse">Dpi value to use for the conversion.</param>
        /// <returns>Device independent pixel number based on the given DPI.</returns>
        private static double ConvertPixelsToDIPixels(double pixels, double dpiToUse)
        {
            // At 144 DPI, 300 pixels convert to 300 * 96 / 144 = 200 DIPs.
            return (pixels * StandardDpi) / dpiToUse;
        }

        /// <summary>
        /// Gets the desired width in DIP, limited to the DIP width of the "working area".
        /// </summary>
        /// <returns>Device independent width.</returns>
        public double GetDeviceIndependentWidth(double desiredWidth)
        {
            desiredWidth = ConvertPixelsToDIPixels(desiredWidth, DpiX);
            // The working area comes from the primary screen only, so the limit does not follow
            // the display the window is on.
            var workingAreaWidthDI = ConvertPixelsToDIPixels(WorkingAreaWidth, DpiX);
            return Math.Min(desiredWidth, workingAreaWidthDI);
        }

        /// <summary>
        /// Gets the desired height in DIP, limited to the DIP height of the "working area".
        /// </summary>
        /// <returns>Device independent height.</returns>
        public double GetDeviceIndependentHeight(double desiredHeight)
        {
            desiredHeight = ConvertPixelsToDIPixels(desiredHeight, DpiY);
            var workingAreaHeightDI = ConvertPixelsToDIPixels(WorkingAreaHeight, DpiY);
            return Math.Min(desiredHeight, workingAreaHeightDI);
        }

        /// <summary>
        /// This gets the DPI from a WPF visual object. It must be in the XAML control hierarchy (i.e. it cannot be 
        /// a hidden but instantiated object somehow) or it will throw a System.ApplicationException.
        /// </summary>
        /// <param name="visual">Visual to examine.</param>
        public void SetDpiUsingWpfVisual(Visual visual)
        {
            // A visual not yet connected to a presentation source has no source, so this must be
            // called after the visual is loaded.
            var source = PresentationSource.FromVisual(visual);

            if (source == null)
            {
                throw new ApplicationException("Cannot use visual until it has been loaded.");
            }

            // The transform's diagonal holds the device scale; a factor of 1.5 gives 96 * 1.5 =
            // 144 DPI.
            _dpiX = StandardDpi * source.CompositionTarget.TransformToDevice.M11;
            _dpiY = StandardDpi * source.CompositionTarget.TransformToDevice.M22;
        }

        /// <summary>
        /// Event triggered when display index changes.
        /// </summary>
        public event Action CurrentDisplayIndexChanged;

        /// <summary>
        /// The zero-based index indicating which video display is active.
        /// </summary>
        public int CurrentDisplayIndex { get { return _currentDisplayIndex; } }

        /// <summary>
        /// Gets the absolute screen coordinates for the middle and top of the main window.
        /// </summary>
        /// <param name="left">The left edge of the window.</param>
        /// <param name="actualWidth">The width of the window.</param>
        /// <param name="top">The top edge of the window.</param>
        /// <param name="middleX">Where to store the middle X coordinate.</param>
        /// <param name="topY">Where to store the top Y coordinate.</param>
        public void GetDisplayCoords(double left, double actualWidth, double top, out int middleX, out int topY)
        {
            // The horizontal middle of the window is used, cast to int by truncation; with left
            // 100 and width 301 it gives 250.
            middleX = (int)(left + actualWidth / 2.0);
            topY = (int)top;
        }

        /// <summary>
        /// Sets the built-in "CurrentDisplayIndex" property based on the coordinates received when
        /// the window changes location.
        /// </summary>
        /// <param name="middleX">Absolute middle of window.</param>
        /// <param name="topY">Absolute top of window.</param>
        public void SetCurrentDisplayIndexFromCoords(int middleX, int topY)
        {
            var pt = new System.Drawing.Point(middleX, topY);
            var screen = Screen.FromPoint(pt);
            // Screen instances are compared against the list returned by AllScreens; if none
            // matches, the index falls back to the first display.
            var index = Screen.AllScreens.ToList().IndexOf(screen);
            if (index < 0)
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat(
                        "Invalid video system info detected: monitor count {0} does not match screen count {1}",
                        SystemInformation.MonitorCount, Screen.AllScreens.Length);
                }
                index = 0;
            }
            // The event fires only on an actual change, so repeated moves within the same display
            // raise nothing.
            if (index != _currentDisplayIndex)
            {
                _currentDisplayIndex = index;

                // Subscribers are notified asynchronously through the helper, after the index has
                // already been updated.
                DelegateHelper.BeginInvoke(CurrentDisplayIndexChanged);
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Set current display index to {0} from screen coord ({1}, {2})", _currentDisplayIndex, pt.X, pt.Y);
                }
            }
        }
    }
}
