/*
 * Supplies detailed instruction text for display items and for printer items.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface ISimpleItemLaunchModel
    {
        string DisplayDetailedInstructions { get; }
        string PrinterDetailedInstructions { get; }
    }
}
