/*
 * Finds a Color in a Palette, either by name or by a name start that disregards the last word of
 * the given name.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Interop;

namespace WelroLio.Core.ColorObjectSupport
{
    public interface IPaletteColorSearcher
    {
        Color FindByName(Palette palette, string name);
        Color FindNameStartingWithIgnoreLastWord(Palette palette, string name);
    }
}
