/*
 * Supplies the file extension used by default when saving.
 */
namespace WelroLio.Core.ImportExport
{
    public interface IDefaultFileExtensionProvider
    {
        string DefaultSaveExtension { get; }
    }
}
