/*
 * Orderings for colors. Default is zero, so an unset value reads as Default.
 */
namespace WelroLio.Core.ColorObjects
{
    public enum ColorSortOrderTypes
    {
        Default = 0,
        Name,
        Category,
        Luminance,
        Similarity,
    }
}
