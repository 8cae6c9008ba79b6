/*
 * Another window interface adding no members to IModelReferencingWindow.
 */
namespace WelroLio.UI.Views
{
    public interface IWorkflowAutoRunView : IModelReferencingWindow
    {
    }
}
