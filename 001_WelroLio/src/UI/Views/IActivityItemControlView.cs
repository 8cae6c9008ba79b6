/*
 * Adds no members; everything comes from IModelReferencingControl.
 */
namespace WelroLio.UI.Views
{
    public interface IActivityItemControlView : IModelReferencingControl
    {
    }
}
