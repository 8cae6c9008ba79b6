/*
 * An app export plugin that also names the app's executable and which subfolders to search or
 * skip.
 */
namespace WelroLio.Core.ImportExport
{
    public interface IAppExportFilePlugin : IAppExportPlugin
    {
        string AppExeName { get; }
        string[] GetSubDirsToFind(string fileExtension);
        string[] SubDirsToIgnore { get; }
    }
}
