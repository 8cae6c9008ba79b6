/*
 * Creates export activity items from plugin and palette names, and takes an activity model through
 * Configure.
 */
using WelroLio.UI.Models;

namespace WelroLio.UI.ImportExport
{
    public interface IAppPluginExportActivityItemFactory
    {
        IAppPluginExportActivityItem CreateAndAddItem(string pluginDisplayName, string paletteName);
        void Configure(IActivityModel activityModel);
    }
}
