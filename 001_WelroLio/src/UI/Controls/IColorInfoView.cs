/*
 * Declares no members; implementers follow only the IFrameworkElement contract.
 */
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
    public interface IColorInfoView : IFrameworkElement
    {
    }
}
