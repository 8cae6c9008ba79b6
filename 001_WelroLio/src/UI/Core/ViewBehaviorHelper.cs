/*
 * Positions popups so that they sit directly above their placement target, horizontally centered
 * on it.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using WelroLio.Core.Config;

namespace WelroLio.UI.Core
{
    /// <summary>
    /// Controls view behavior such as popup placement.
    /// </summary>
    [InjectedSingleton]
    public class ViewBehaviorHelper : IViewBehaviorHelper
    {
        #region Popup Support

        public void CenterPopupAbovePlacementTarget(Popup popup)
        {
            // Only installs the callback; it takes effect when the popup's Placement is Custom.
            popup.CustomPopupPlacementCallback = OnColorPopupCustomPlacement;
        }

        private static CustomPopupPlacement[] OnColorPopupCustomPlacement(Size popupSize, Size targetSize, Point offset)
        {
            // Offsets are relative to the target's top-left corner, so y = −height puts the
            // popup's bottom edge on the target's top. Example: popup 100×40, target width 60 → x
            // = −50 + 30 = −20, y = −40.
            double y = -popupSize.Height;
            double x = -(popupSize.Width / 2);
            x += targetSize.Width / 2;

            var popupPlacement = new CustomPopupPlacement(new Point(x, y), PopupPrimaryAxis.Horizontal);

            return new[] { popupPlacement };
        }
        #endregion Popup Support
    }
}
