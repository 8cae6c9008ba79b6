/*
 * Configure takes desired dimensions and flags for which size limits to apply. WatchWindow
 * attaches to a window, optionally quitting the app on close or accepting dropped files.
 */
using System.Windows;

namespace WelroLio.UI.Core
{
    public interface IWindowWatcher
    {
        void Configure(int desiredWidth, int desiredHeight, bool setMinWidth = false, bool setMaxWidth = false, bool setMinHeight = false, bool setMaxHeight = false);

        void WatchWindow(Window window, bool quitAppOnWindowClose = false, bool supportFileDropInWindow = false);
    }
}
