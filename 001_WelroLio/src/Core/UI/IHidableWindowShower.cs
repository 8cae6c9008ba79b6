/*
 * Declares paired calls that show and hide the app update prompt view.
 */
namespace WelroLio.Core.UI
{
    public interface IHidableWindowShower
    {
        void ShowAppUpdatePromptView();
        void HideAppUpdatePromptView();
    }
}
