/*
 * Sets a ShortName on palettes and colors whose NameHasZenviraPrefix flag is set. Each overload
 * changes its argument in place and returns true only when it wrote a ShortName, so a false result
 * means nothing was touched.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjectSupport
{
    [InjectedSingleton]
    public class ShortNameCleaner : IShortNameCleaner
    {
        public bool CleanShortName(Palette palette)
        {
            if (palette.NameHasZenviraPrefix)
            {
                // Keeps everything after the first space, so a name "X Sky Blue" gives index 1 and
                // ShortName "Sky Blue". With no space, IndexOf returns -1 and Substring(0) copies
                // the whole name.
                int index = palette.Name.IndexOf(' ');
                palette.ShortName = palette.Name.Substring(index + 1);
                return true;
            }
            return false;
        }

        public bool CleanShortName(Color color)
        {
            if (color.NameHasZenviraPrefix)
            {
                // Removes every occurrence of "ZENVIRA " anywhere in the name, not only a leading
                // one.
                color.ShortName = color.Name.Replace("ZENVIRA ", String.Empty);
                return true;
            }
            return false;
        }
    }
}
