/*
 * Writes an AppExportPluginPathConfig to a file path and reads one back.
 */
using System.Xml.Serialization;

namespace WelroLio.Core.ImportExport
{
    public interface IAppExportPluginPathConfigSerializer
    {
        void WriteConfiguration(AppExportPluginPathConfig pathSet, string filePath);
        AppExportPluginPathConfig ReadConfiguration(string filePath);
    }
}
