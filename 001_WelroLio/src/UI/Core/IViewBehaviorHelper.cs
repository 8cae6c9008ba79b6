/*
 * Positions a Popup so that it is centered above its placement target.
 */
using System.Windows.Controls.Primitives;

namespace WelroLio.UI.Core
{
    public interface IViewBehaviorHelper
    {
        void CenterPopupAbovePlacementTarget(Popup popup);
    }
}
