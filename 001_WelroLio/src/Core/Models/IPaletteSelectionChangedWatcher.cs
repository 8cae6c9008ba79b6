/*
 * Empty interface: it declares no members for implementers to provide.
 */
namespace WelroLio.Core.Models
{
    public interface IPaletteSelectionChangedWatcher
    {
    }
}
