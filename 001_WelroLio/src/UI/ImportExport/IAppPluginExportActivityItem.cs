/*
 * An activity item whose message tracks export stages and that completes according to a nullable
 * export result.
 */
using WelroLio.UI.Views;

namespace WelroLio.UI.ImportExport
{
    public interface IAppPluginExportActivityItem : IActivityItem
    {
        void SetMessageToExportingPalette();
        void SetMessageToCheckingConflicts();
        void CompleteBasedOnResult(bool? exportResult);
    }
}
