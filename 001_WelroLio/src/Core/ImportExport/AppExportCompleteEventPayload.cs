/*
 * Holds the display name of an export plugin and a nullable export result, both set only by the
 * constructors; the plugin overload reads DisplayName, so a null plugin throws.
 */
using System;

namespace WelroLio.Core.ImportExport
{
    [IsImmutable]
    public class AppExportCompleteEventPayload
    {
        public AppExportCompleteEventPayload(IAppExportPlugin appExportPlugin, bool? result) : this(appExportPlugin.DisplayName, result)
        {
        }

        public AppExportCompleteEventPayload(string pluginDisplayName, bool? exportResult)
        {
            PluginDisplayName = pluginDisplayName;
            ExportResult = exportResult;
        }

        public String PluginDisplayName { get; private set; }
        public bool? ExportResult { get; private set; }
    }
}
