/*
 * Declares an empty interface, so implementing it requires nothing.
 */
namespace WelroLio.Core.Models
{
    public interface IPaletteListModelWatcher
    {
    }
}
