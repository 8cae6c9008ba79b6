/*
 * Loads the app export plugins lazily and answers queries about them. The first read of
 * AppExportPlugins asks the plugin loader for IAppExportPlugin instances using the prefix
 * "Export", "Plugin" and ".dll". It sorts them by display name, caches the list and logs their
 * names. VisibleAppExportPlugins, GetPluginById and AreTintsRequired all read through that
 * property, so any one of them can be the call that triggers loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class AppExportPluginProvider : IAppExportPluginProvider
    {
        private const string AppExportPluginPrefix = "Export";
        private readonly IPluginLoader _pluginLoader;
        private readonly ILogger _logger;
		private List<IAppExportPlugin> _appExportPlugins;

        public AppExportPluginProvider(IPluginLoader pluginLoader, ILogger logger)
        {
            _pluginLoader = pluginLoader;
            _logger = logger;
        }

        public IList<IAppExportPlugin> AppExportPlugins
		{
			get
			{
				// Once the field is set, later reads return the same list. An empty loaded list is
				// still not null, so it is not loaded again.
				IList<IAppExportPlugin> result = _appExportPlugins;
				if (result == null)
				{
					result = GenerateAppExportPlugins();
				}
				return result;
			}
		}

		private IList<IAppExportPlugin> GenerateAppExportPlugins()
		{
            var exportPlugins = _pluginLoader.LoadPluginInstances<IAppExportPlugin>(
                null, AppExportPluginPrefix, "Plugin", ".dll", null);
			// The field is assigned before logging because LogAppExportPlugins reads the field,
			// not a parameter.
			_appExportPlugins =
				exportPlugins.OrderBy(plugin => plugin.DisplayName).
				ToList();
		    LogAppExportPlugins();
			return _appExportPlugins;
		}

        private void LogAppExportPlugins()
        {
            // Plugin names are collected and joined only when info logging is enabled.
            if (_logger.IsInfoEnabled)
            {
                var exportPluginDisplayNames = _appExportPlugins.Select(plugin => plugin.DisplayName);
                _logger.InfoFormat("Found the following app export plugins:{0}{1}",
                                   Environment.NewLine, exportPluginDisplayNames.ToIndentedLineSeparatedList());
            }
        }
        
        public IList<IAppExportPlugin> VisibleAppExportPlugins
		{
			get
			{
				// A plugin is left out only when it is unavailable and also hidden when
				// unavailable. Each read builds a new list.
				var result =
					AppExportPlugins.
					Where(plugin => plugin.IsAvailable || !plugin.IsHiddenWhenUnavailable).
					ToList();
				return result;
			}
		}

    	public IAppExportPlugin GetPluginById(string uniqueId)
        {
            var plugins = AppExportPlugins;
            // Returns the first plugin with an exactly equal id, in display-name order, or null
            // when none matches.
            var result = plugins.Where(eachPlugin => eachPlugin.UniqueId == uniqueId).FirstOrDefault();
            return result;
        }

        public bool AreTintsRequired
        {
			get
			{
				// True when at least one plugin supports tint export. False when no plugins are
				// loaded.
				return AppExportPlugins.Any(x => x.IsTintExportSupported);
			}
        }
	}
}
