/*
 * Shows the progress and outcome of one palette export through a plugin as an activity entry, with
 * header and messages formatted from the plugin and palette names.
 */
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Views;

namespace WelroLio.UI.ImportExport
{
    public class AppPluginExportActivityItem : ActivityItem, IAppPluginExportActivityItem
	{
		private readonly string _pluginDisplayName;
		private readonly string _paletteName;

	    /// <summary>
	    /// The base gets an empty header; the real one is formatted from the plugin name here, and
	    /// progress starts indeterminate.
	    /// </summary>
	    public AppPluginExportActivityItem(IImageCache imageCache, string pluginDisplayName, string paletteName) : base("", imageCache)
		{
	        _pluginDisplayName = pluginDisplayName;
	        _paletteName = paletteName;

	        Header = string.Format(Resources.AppPluginExportActivityItem_HeaderFormat, pluginDisplayName);
            SetMessageToExportingPalette();
            IsProgressIndeterminate = true;
		}

		public void SetMessageToCheckingConflicts()
		{
			Message = Resources.AppPluginExportActivityItem_CheckingConflictMessageText;
		}

		public void SetMessageToExportingPalette()
		{
			Message = string.Format(Resources.AppPluginExportActivityItem_MessageText, _paletteName, _pluginDisplayName);
		}

        /// <summary>
        /// Null means cancelled, false means failed and true means succeeded; only success keeps
        /// the completed launch action, so a cancelled or failed entry has no action or
        /// description.
        /// </summary>
        public void CompleteBasedOnResult(bool? exportResult)
        {
	        var changeLaunchAction = true;
            string message = null;
            if (exportResult == null)
            {
                message = string.Format(Resources.AppPluginExportActivityItem_CancelledExportMessage, _paletteName);
            }
            else if (exportResult == false)
            {
                message = string.Format(Resources.AppPluginExportActivityItem_FailureExportMessage, _paletteName);
            }
            else if (exportResult == true)
            {
                message = string.Format(Resources.AppPluginExportActivityItem_SuccessExportMessage, _paletteName);
				changeLaunchAction = false;
			}
	        CompleteWithMessage(message);

	        if (changeLaunchAction)
	        {
				CompletedActivityLaunchAction = null;
				CompletedActivityLaunchActionDescription = null;
			}
        }
    }
}
