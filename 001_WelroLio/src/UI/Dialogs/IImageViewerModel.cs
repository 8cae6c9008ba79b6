/*
 * Backs an image viewer for an ImagePaletteItem: it exposes the bitmap and a color picked from it,
 * and computes zoom slider values and scroll offsets.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Dialogs
{
    public interface IImageViewerModel : INotifyPropertyChanged, IDisposable
    {
        ImagePaletteItem ImagePaletteItem { get; }
        BitmapImage Image { get; }

        string ImageName { get; }
        Color Color { get; }
        bool HasColor { get; }
        string ColorName { get; }
        string ColorDragInstructions { get; }

        /// <summary>
        /// Takes the point as percentX and percentY rather than as pixel coordinates.
        /// </summary>
        void UpdateColorFromCoords(double percentX, double percentY);
        void ResetColor();
        /// <summary>
        /// Results come back through the two out parameters. They are computed from the old and new
        /// zoom factors, the viewport size and the current offsets.
        /// </summary>
        void GetScrollOffsetsForZoom(double oldZoomFactor, double newZoomFactor, double viewportWidth, double viewportHeight, double scrollHorizontalOffset, double scrollVerticalOffset, out double newScrollHorizontalOffset, out double newScrollVerticalOffset);
        /// <summary>
        /// keepCurrentZoomValue decides whether currentZoomValue is kept; the image size and DPI
        /// are passed in with the scroller size.
        /// </summary>
        ZoomSliderValues DetermineZoomValues(double imageScrollerWidth, double imageScrollerHeight, double imageWidth, double imageHeight, double imageDpiX, double imageDpiY, double currentZoomValue, bool keepCurrentZoomValue);
    }
}
