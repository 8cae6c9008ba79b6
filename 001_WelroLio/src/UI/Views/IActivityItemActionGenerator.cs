/*
 * Sets an activity item's launch action on completion, either to show a list of paths or to select
 * a palette.
 */
using System.Collections.Generic;

using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Views
{
    public interface IActivityItemActionGenerator
    {
        void SetLaunchActionToShowPath(IActivityItem activityItem, IList<string> paths);
        void SetLaunchActionToSelectPalette(IActivityItem activityItem, IPalette palette);
    }
}
