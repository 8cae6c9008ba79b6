/*
 * Creates export activity entries and adds each to the current activity model, which shows it.
 */
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Models;

namespace WelroLio.UI.ImportExport
{
    [InjectedSingleton]
    public class AppPluginExportActivityItemFactory : IAppPluginExportActivityItemFactory
    {
        private readonly IImageCache _imageCache;
        private IActivityModel _activityModel;

        public AppPluginExportActivityItemFactory(IImageCache imageCache, IActivityModel activityModel)
        {
            _imageCache = imageCache;
            _activityModel = activityModel;
        }

        public IAppPluginExportActivityItem CreateAndAddItem(string pluginDisplayName, string paletteName)
        {
			var activityItem = new AppPluginExportActivityItem(_imageCache, pluginDisplayName, paletteName);
            _activityModel.AddAndShowActivityItem(activityItem);
            return activityItem;
        }

        /// <summary>
        /// Replaces the model that later entries are added to; entries created earlier stay in the
        /// model they were added to.
        /// </summary>
        public void Configure(IActivityModel activityModel)
        {
            _activityModel = activityModel;
        }
    }
}
