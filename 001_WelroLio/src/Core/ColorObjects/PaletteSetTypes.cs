/*
 * Kinds of palette set: Standard, which is the zero default, or AllPalettes.
 */
namespace WelroLio.Core.ColorObjects
{
    public enum PaletteSetTypes
    {
        Standard = 0,
        AllPalettes,
    }
}
