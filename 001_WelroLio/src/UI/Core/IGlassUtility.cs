/*
 * Reports whether glass is enabled and extends window glass into a given element, returning a
 * success flag.
 */
using System.Windows;

namespace WelroLio.UI.Core
{
    public  interface IGlassUtility
    {
        bool ExtendWindowGlassTo(FrameworkElement uiElement);

        bool IsGlassEnabled
        {
            get;
        }
    }
}
