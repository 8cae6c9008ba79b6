/*
 * Declares nothing itself; all members come from IModelReferencingWindow.
 */
namespace WelroLio.UI.Views
{
    public interface ICreatePaletteView : IModelReferencingWindow
    {
    }
}
