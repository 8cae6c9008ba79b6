/*
 * Starts a search for a window by its title and reports failure through a parameterless event.
 */
using System;

namespace WelroLio.Core.UI
{
    public interface ITimedDialogFinder
    {
        event Action FailedToFindWindow;

        bool ShouldLogWindowList { get; set; }

        void BeginFindWindowAndMakeItTopMost(string windowTitle);
    }
}
