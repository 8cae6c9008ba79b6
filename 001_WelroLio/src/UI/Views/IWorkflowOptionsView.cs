/*
 * Workflow options window whose current text box data can be refreshed.
 */
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IWorkflowOptionsView : IModelReferencingWindow
    {
        void RefreshCurrentTextBoxData();
    }
}
