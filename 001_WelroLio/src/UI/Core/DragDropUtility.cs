/*
 * Reports whether the pointer has moved far enough from the press point to begin a drag.
 */
using System;
using System.Windows;
using WelroLio.Core.Config;

namespace WelroLio.UI.Core
{
    [InjectedSingleton]
    public class DragDropUtility : IDragDropUtility
    {
        public bool CanStartDrag(Point startPoint, Point mousePos)
        {
            Vector diff = startPoint - mousePos;
            // Both limits are strict: moving exactly the minimum distance is not a drag.
            if ((Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                (Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                return true;
            }
            return false;
        }
    }
}
