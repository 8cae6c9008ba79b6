/*
 * Maps a point given in a WPF visual's coordinates to physical screen pixels and relates it to the
 * monitor it falls on. GetScreenPointFromPoint walks from the visual to the window root, applies
 * the root's transform and offset and the device DPI scale, rounds to whole pixels, and asks Win32
 * ClientToScreen for the screen position. GetScreenSizeFromPoint finds that point's monitor bounds
 * through Windows Forms. GetScreenRelativePoint and GetScreenSpillover then express the point
 * relative to those bounds and give how far it lies outside them. The methods hold no state, so
 * each result can be fed into the next.
 */
using System;
using System.Web;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using WelroLio.Core.Config;
using WinFormsScreen = System.Windows.Forms.Screen;

namespace WelroLio.UI.Core
{
    [InjectedSingleton]
    public class PointToScreenUtility : IPointToScreenUtility
    {
        #region Dll Import

        /// <summary>
        /// The sequential layout matches the two-int Win32 POINT struct that ClientToScreen
        /// receives by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int x;
            public int y;
        }

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

        #endregion Dll Import

        #region Screen Point

        public System.Windows.Point GetScreenPointFromPoint(System.Windows.Point point, Visual relativeTo)
        {
            // relativeTo must be shown in an HWND-backed window: the cast throws for any other
            // presentation source, and a visual with no presentation source yields null here.
            var hwndSource = (HwndSource)PresentationSource.FromVisual(relativeTo);

            // get the visual root which is also at a 0,0 position so it can be used as reference
            Visual rootVisual = hwndSource.RootVisual;

            // get the point relative to the visual root
            GeneralTransform transform = relativeTo.TransformToAncestor(rootVisual);
            System.Windows.Point relativePoint = transform.Transform(point);

            // apply transforms in rootVisual to get the transformed window offset (e.g. scale for screen dpi)
            System.Windows.Media.Matrix m = System.Windows.Media.Matrix.Identity;
            Transform transformFromRootVisual = VisualTreeHelper.GetTransform(rootVisual);

            // The matrix stays at identity when the root has no transform. Otherwise the root's
            // transform is applied first and its offset is added after, so scaling comes before
            // translation.
            if (transformFromRootVisual != null)
            {
                m = System.Windows.Media.Matrix.Multiply(m, transformFromRootVisual.Value);
            }

            Vector offset = VisualTreeHelper.GetOffset(rootVisual);

            m.Translate(offset.X, offset.Y);

            // get the client point relative to the hwnd (transformed and offset)
            System.Windows.Point client = m.Transform(relativePoint);

            // scale the point for high-res monitors
            client = hwndSource.CompositionTarget.TransformToDevice.Transform(client);

            /***
             * Convert points to int as ClientToScreen needs to in int for optimization
             * Fix to the rounding issus mentioned in MSDN forum
             * http://msdn.microsoft.com/en-us/library/system.windows.media.generaltransform.transform.aspx
             * http://social.msdn.microsoft.com/Forums/en-US/5eb66809-3ec4-46b3-a9b7-b38cc04d7b0c/rounding-off-issue
            ***/
            POINT pointOut = new POINT()
            {
                x = 0 < client.X ? (int)(client.X + 0.5) : (int)(client.X - 0.5),
                y = 0 < client.Y ? (int)(client.Y + 0.5) : (int)(client.Y - 0.5)
            };

            // now get the screen location for the point
            POINT screenPointStruct = pointOut;
            // ClientToScreen overwrites the client pixels in place with screen pixels. Those
            // pixels were scaled by the DPI transform above (100 units at 1.5× become 150) and
            // rounded half away from zero: 10.5 → 11 and −10.5 → −11, where a plain int cast would
            // truncate both toward zero.
            ClientToScreen(hwndSource.Handle, ref screenPointStruct);
            // The result is in physical screen pixels, not WPF device-independent units.
            System.Windows.Point screenPoint = new System.Windows.Point(screenPointStruct.x, screenPointStruct.y);
            return screenPoint;

        }

        #endregion Screen Point

        #region Screen Size

        public Rect GetScreenSizeFromPoint(System.Windows.Point screenPoint)
        {
            // Coordinates are truncated toward zero for the Windows Forms call. Screen.FromPoint
            // returns the screen that holds the point, or the nearest one, and Bounds covers the
            // whole monitor, including areas such as the taskbar.
            var drawingPoint = new System.Drawing.Point((int)screenPoint.X, (int)screenPoint.Y);

            var winFormsScreen = WinFormsScreen.FromPoint(drawingPoint);
            var drawingRectangle = winFormsScreen.Bounds;

            var screenSize = new Rect(
                drawingRectangle.X,
                drawingRectangle.Y,
                drawingRectangle.Width,
                drawingRectangle.Height);

            return screenSize;
        }

        #endregion Screen Size

        #region Support

        public System.Windows.Point GetScreenRelativePoint(System.Windows.Point screenPoint, Rect screenSize)
        {
            // Subtracts the monitor's origin. Example: monitor at X 1920 and point X 2000 →
            // relative X 80; monitors left of or above the primary have negative origins.
            double relativeX = screenPoint.X - screenSize.X;
            double relativeY = screenPoint.Y - screenSize.Y;

            var relativeScreenPoint = new System.Windows.Point(relativeX, relativeY);
            return relativeScreenPoint;
        }

        public void GetScreenSpillover(System.Windows.Point relativeScreenPoint, Rect screenSize, out double extraX, out double extraY)
        {
            // Zero means the point is inside on that axis. A negative value is the distance past
            // the left or top edge, and a positive one the distance past the right or bottom edge.
            // Example: width 1920 and relative X 2000 → extraX 80; relative Y −30 → extraY −30. A
            // point exactly at Width or Height counts as inside.
            extraX = 0;
            extraY = 0;

            if (relativeScreenPoint.X < 0)
            {
                extraX = relativeScreenPoint.X;
            }

            if (relativeScreenPoint.Y < 0)
            {
                extraY = relativeScreenPoint.Y;
            }

            if (relativeScreenPoint.X > screenSize.Width)
            {
                extraX = relativeScreenPoint.X - screenSize.Width;
            }

            if (relativeScreenPoint.Y > screenSize.Height)
            {
                extraY = relativeScreenPoint.Y - screenSize.Height;
            }
        }

        #endregion Support
    }
}
