/*
 * Code-behind for a palette cover that forwards its image control's clicks as plain Action events
 * and places an image popup beside or below the cover. When the popup loads, OnPopupLoaded caches
 * the popup and its balloon border, installs a custom placement callback and subscribes to the
 * host window's moves and resizes. The callback picks the balloon's orientation from screen space
 * and returns a single offset. RepositionPopup nudges HorizontalOffset so WPF recomputes that
 * placement after the window changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Views;

namespace WelroLio.UI.Controls
{
    public partial class PaletteCoverControl : IPaletteCoverView
    {
        #region Declarations

        private readonly IDelegateHelper _delegateHelper;
        private readonly IPointToScreenUtility _pointToScreenUtility;

        private Popup _imagePopup;
        private BalloonCalloutImageBorder _imagePopupBalloonCallout;

        #endregion

        public PaletteCoverControl()
        {
            InitializeComponent();

            // A control created from XAML uses this parameterless constructor, so its helpers are
            // resolved from the static container rather than injected.
            _delegateHelper = InjectionContainerHolder.GetInstance<IDelegateHelper>();
            _pointToScreenUtility = InjectionContainerHolder.GetInstance<IPointToScreenUtility>();
        }

        #region IPaletteCoverView Members

        public event Action CoverNameDoubleClicked;

        public event Action CoverImageClicked;

        #endregion

        private void OnPaletteCoverImageControl_NameAreaDoubleClicked(object sender, RoutedEventArgs e)
        {
            _delegateHelper.Invoke(CoverNameDoubleClicked);
        }

        private void OnPaletteCoverImageControl_ImageAreaClicked(object sender, RoutedEventArgs e)
        {
            _delegateHelper.Invoke(CoverImageClicked);
        }

        #region Popup Positioning Members

        protected void OnPopupLoaded(object sender, RoutedEventArgs e)
        {
            _imagePopup = (Popup)sender;

            _imagePopup.CustomPopupPlacementCallback = OnColorPopupCustomPlacement;

            _imagePopupBalloonCallout = (BalloonCalloutImageBorder)_imagePopup.Child;

            Window window = Window.GetWindow(this);
            if (window != null)
            {
                // Removing before adding keeps exactly one subscription even if the popup loads
                // several times, so one move does not trigger repeated repositions.
                window.LocationChanged -= RepositionPopup;
                window.LocationChanged += RepositionPopup;
                window.SizeChanged     -= RepositionPopup;
                window.SizeChanged     += RepositionPopup;
            }
        }

        private CustomPopupPlacement[] OnColorPopupCustomPlacement(Size popupSize, Size targetSize, Point controlOffset)
        {
            double popupWidth  = popupSize.Width;
            double popupHeight = popupSize.Height;

            double targetWidth  = targetSize.Width;
            double targetHeight = targetSize.Height;

            // Get the Point coordinates relative to the screen
            Point screenPoint = _pointToScreenUtility.GetScreenPointFromPoint(controlOffset, this);

            // Get the boundaries of the screen that the application resides upon.
            Rect screenBoundaries = _pointToScreenUtility.GetScreenSizeFromPoint(screenPoint);

            // Get the the screen point relative to the given screen size.
            Point screenRelativePoint = _pointToScreenUtility.GetScreenRelativePoint(screenPoint, screenBoundaries);

            // This vertical offset centers the popup against the target; a target 100 high with a
            // popup 60 high gives 50 - 30 = 20.
            double halfWayVertiOptn   = targetHeight/2 - popupHeight/2;

            ExpandDirection balloonOrientation;
            double offset_X, offset_Y;
            // The balloon points left beside the target only when the popup fits to the right on
            // this screen and its centered top stays at or below the screen's top. On a 1920-wide
            // screen with X at 1500, a 100-wide target and a 400-wide popup give 2000, which is
            // not below 1920, so the balloon points up instead.
            if (screenRelativePoint.X + targetWidth + popupWidth < screenBoundaries.Width && screenRelativePoint.Y + halfWayVertiOptn >= 0)
            {
                // Orient the balloon to point left and set the positioning coordinates accordingly.
                balloonOrientation = ExpandDirection.Left;
                // The popup overlaps the target's right edge by 2 units.
                offset_X           = targetWidth - 2;
                offset_Y           = halfWayVertiOptn;
            }
            else
            {
                // Orient the balloon to point up and set the positioning coordinates accordingly.
                balloonOrientation = ExpandDirection.Up;

                // The popup is centered on the target's left edge, shifted right by the target
                // width less 75, and placed 10 units above the target's bottom. A 300-wide popup
                // over a 200-wide target gives X = -150 + 125 = -25.
                offset_X = -popupWidth / 2;
                offset_X += targetWidth - 75;
                offset_Y = targetHeight - 10;
            }

            // The orientation is set during placement so the balloon's pointer matches the side
            // just chosen.
            _imagePopupBalloonCallout.BalloonOrientation = balloonOrientation;

            var placement = new CustomPopupPlacement(new Point(offset_X, offset_Y), PopupPrimaryAxis.Horizontal);

            return new[] { placement };
        }

        private void RepositionPopup(object sender, EventArgs e)
        {
            // _imagePopup is set by the time this runs, because the handler is attached only in
            // OnPopupLoaded after that assignment; a closed popup needs no repositioning.
            if (!_imagePopup.IsOpen)
            {
                return;
            }

            // Changing the offset and restoring it makes the popup rerun its placement, including
            // the custom callback, with no net change of offset.
            _imagePopup.HorizontalOffset += 1;
            _imagePopup.HorizontalOffset -= 1;
        }

        #endregion
    }
}
