/*
 * Tracks the display's DPI and which monitor a window sits on, and converts sizes between device
 * pixels and WPF device-independent units. SetDpiUsingWpfVisual must run on a loaded visual before
 * any conversion, because DpiX and DpiY throw while their fields are still zero. The screen-bound
 * checks read the primary screen's working area in pixels, convert it through that DPI and cap a
 * requested size with it. SetCurrentDisplayIndexFromCoords maps a window position to an index into
 * Screen.AllScreens and raises CurrentDisplayIndexChanged only when that index changes.
 * IsThemeActive calls uxtheme through P/Invoke and falls back to false on any error.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;

using WelroLio.Core.Config;

namespace WelroLio.Core.Utility {
    [InjectedSingleton]
    public class DisplayInfoModel : IDisplayInfoModel, ICurrentDisplayIndexProvider {
        /// <summary>
        /// At 96 DPI one device-independent unit equals one pixel, so every conversion multiplies
        /// or divides by this value.
        /// </summary>
        private const double StandardDpi = 96.0;
        private readonly ILogger _logger;
        private readonly IDelegateHelper _delegateHelper;
        /// <summary>
        /// Zero means not yet set, and the DpiX and DpiY getters throw while it stays zero.
        /// </summary>
        private double _dpiX;
        private double _dpiY;
        /// <summary>
        /// Starts at 0, so a first placement that lands on the first screen raises no change event.
        /// </summary>
        private int _currentDisplayIndex;
        public event Action CurrentDisplayIndexChanged;

        /// <summary>
        /// Returns a Win32 BOOL as an int, and IsThemeActive treats any nonzero value as true.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("uxtheme", EntryPoint = "IsThemeActive", ExactSpelling = true)]
        public static extern int IsThemeActiveExternal();

        public DisplayInfoModel(ILogger logger, IDelegateHelper delegateHelper)
        {
            _logger = logger;
            _delegateHelper = delegateHelper;
        }
        /// <summary>
        /// The working area is the primary screen's area minus docked bars, measured in device
        /// pixels.
        /// </summary>
        private static int WorkingAreaWidth {
            get { return Screen.PrimaryScreen.WorkingArea.Width; }
        }
        private static int WorkingAreaHeight {
            get { return Screen.PrimaryScreen.WorkingArea.Height; }
        }
        public double DpiX {
            get {
                if (_dpiX == 0) {
                    throw new ApplicationException("Should have called SetDpiUsingWpfVisual first.");
                }
                return _dpiX;
            }
        }
        public double DpiY {
            get {
                if (_dpiY == 0) {
                    throw new ApplicationException("Should have called SetDpiUsingWpfVisual first.");
                }
                return _dpiY;
            }
        }
        /// <summary>
        /// Example: 1920 pixels at 120 DPI gives 1920 * 96 / 120 = 1536 units.
        /// </summary>
        private static double ConvertPixelsToDIPixels(double pixels, double dpiToUse) {
            return pixels * StandardDpi / dpiToUse;
        }
        public double ConvertWidthToDIWidth(double width) {
            return ConvertPixelsToDIPixels(width, DpiX);
        }
        public double ConvertHeightToDIHeight(double height) {
            return ConvertPixelsToDIPixels(height, DpiY);
        }
        /// <summary>
        /// This is the inverse of ConvertWidthToDIWidth: 1536 units at 120 DPI gives 1536 * 120 /
        /// 96 = 1920 pixels.
        /// </summary>
        public double ConvertDIWidthToWidth(double width) {
            return width * DpiX / StandardDpi;
        }
        public double ConvertDIHeightToHeight(double height) {
            return height * DpiY / StandardDpi;
        }
        /// <summary>
        /// With a 1920-pixel working area at 120 DPI the cap is 1536, so a request of 2000 returns
        /// 1536 and a request of 1200 stays 1200.
        /// </summary>
        public double CheckWidthForScreenBounds(double desiredWidth) {
            var screenBoundedWidth = ConvertWidthToDIWidth(WorkingAreaWidth);
            return Math.Min(desiredWidth, screenBoundedWidth);
        }
        public double CheckHeightForScreenBounds(double desiredHeight) {
            var screenBoundedHeight = ConvertHeightToDIHeight(WorkingAreaHeight);
            return Math.Min(desiredHeight, screenBoundedHeight);
        }
        /// <summary>
        /// A visual has a PresentationSource only once it is connected to a window, which is why an
        /// unloaded visual throws.
        /// </summary>
        public void SetDpiUsingWpfVisual(Visual visual) {
            var target = PresentationSource.FromVisual(visual);
            if (target == null || target.CompositionTarget == null) {
                throw new ApplicationException("Cannot use visual until it has been loaded.");
            }
            // M11 and M22 are the horizontal and vertical device scale factors, so a scale of 1.25
            // gives 96 * 1.25 = 120 DPI.
            _dpiX = StandardDpi* target.CompositionTarget.TransformToDevice.M11;
            _dpiY = StandardDpi*target.CompositionTarget.TransformToDevice.M22;
        }
        public int CurrentDisplayIndex {
            get {
                return _currentDisplayIndex;
            }
        }
        public void SetCurrentDisplayIndexFromCoords(double leftX, double topY, double width) {
            // The horizontal midpoint of the top edge picks the screen. For example, leftX 100 and
            // width 800 give the point (500, topY), and the int casts truncate fractions.
            var middleX = (int)(leftX + (width/2.0));
            var middlePoint = new System.Drawing.Point(middleX, (int)topY);
            var screen = Screen.FromPoint(middlePoint);
            // Screen.FromPoint returns the nearest screen even for a point outside every display,
            // and IndexOf then looks that screen up in a freshly fetched AllScreens array.
            var newIndex = Screen.AllScreens.ToList().IndexOf(screen);
            // A screen that is not found in the list is logged with both counts and treated as
            // index 0.
            if (newIndex < 0) {
                _logger.ErrorFormat("Invalid video system info detected: monitor count {0} does not match screen count {1}", SystemInformation.MonitorCount, Screen.AllScreens.Length);
                newIndex = 0;
            }
            if (newIndex != _currentDisplayIndex) {
                _currentDisplayIndex = newIndex;
                _logger.DebugFormat("Set current display index to {0} from screen coord ({1}, {2})", _currentDisplayIndex, middlePoint.X, middlePoint.Y);
                // The field is updated before the event goes out, so handlers that read
                // CurrentDisplayIndex see the new value.
                _delegateHelper.BeginInvoke(CurrentDisplayIndexChanged);
            }
        }
        public bool IsThemeActive {
            get {
                try
                {
                    var active = IsThemeActiveExternal();
                    // Convert.ToBoolean maps any nonzero return to true.
                    return Convert.ToBoolean(active);
                }
                catch (Exception ex)
                {
                    // A failing native call, such as a missing library or entry point, is logged
                    // and reported as no active theme.
                    _logger.ErrorFormat("Error checking for active theme:{0}{1}", Environment.NewLine, ex);
                    return false;
                }
            }
        }
    }
}
