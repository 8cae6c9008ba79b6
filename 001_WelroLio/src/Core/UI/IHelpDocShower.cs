/*
 * Declares a single parameterless call that shows help and returns nothing.
 */
namespace WelroLio.Core.UI
{
    public interface IHelpDocShower
    {
        void ShowHelp();
    }
}
