/*
 * Finds colours in a palette by name, either by exact match or by prefix after dropping the name's
 * last word. Both searches return null when nothing matches.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using System.Linq;

namespace WelroLio.Core.ColorObjectSupport
{
    [InjectedSingleton]
    public class PaletteColorSearcher : IPaletteColorSearcher
    {
        public Color FindByName(Palette palette, string name)
        {
            return (Color)palette.Colors.FirstOrDefault(color => color.Name.Equals(name));
        }

        public Color FindNameStartingWithIgnoreLastWord(Palette palette, string name)
        {
            // Example: "Warm Red 186" gives the prefix "Warm Red", which also matches "Warm
            // Reddish"; a name without a space yields null.
            var lastIndex = name.LastIndexOf(' ');

            if (lastIndex < 0)
                return null;

            var namePortionToMatch = name.Substring(0, lastIndex);

            try
            {
                // The InvalidOperationException that First throws on no match is turned into a
                // null result.
                return (Color)palette.Colors.First(color => color.Name.StartsWith(namePortionToMatch));
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
