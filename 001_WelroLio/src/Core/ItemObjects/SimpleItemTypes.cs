/*
 * Kinds of simple item: Display at zero, then Printer or Portal.
 */
namespace WelroLio.Core.ItemObjects
{
    public enum SimpleItemTypes
    {
        Display = 0,
        Printer,
        Portal,
    }
}
