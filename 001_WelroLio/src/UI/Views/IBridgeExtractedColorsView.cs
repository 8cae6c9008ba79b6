/*
 * A window interface with no members beyond IModelReferencingWindow.
 */
namespace WelroLio.UI.Views
{
    public interface IBridgeExtractedColorsView : IModelReferencingWindow
    {
    }
}
