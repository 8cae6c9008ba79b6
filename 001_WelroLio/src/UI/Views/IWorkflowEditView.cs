/*
 * Workflow editor window that can select its workflow name text.
 */
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IWorkflowEditView : IModelReferencingWindow
    {
        void SelectWorkflowNameText();
    }
}
