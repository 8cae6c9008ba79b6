/*
 * Holds the sort and notification helpers shared by palette lists. Sorting by type and name
 * compares PaletteType first and falls back to Name only on a tie. Sorting by name alone uses
 * string.Compare with the current culture. Notification walks the list and calls each palette.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelroLio.Core.ColorObjects
{
    public static class PaletteListExtensions
    {
        #region Sorting
        /// <summary>
        /// A Comparer bound to the invariant culture, used only to compare PaletteType values.
        /// </summary>
        static readonly IComparer DefaultComparer = new Comparer(System.Globalization.CultureInfo.InvariantCulture);

        #region Care about PaletteType + PaletteName
        public static void SortByPaletteTypeAndName(this List<Palette> paletteList)
        {
            paletteList.Sort(ComparePaletteTypeAndName);
        }

        /// <summary>
        /// Equal types fall through to the name comparison, so palettes group by type and are
        /// ordered by name within each type.
        /// </summary>
        private static int ComparePaletteTypeAndName(Palette palette1, Palette palette2)
        {
            var retval = DefaultComparer.Compare(palette1.PaletteType, palette2.PaletteType);
            if (retval == 0)
                retval = ComparePaletteName(palette1, palette2);
            return retval;
        }
        #endregion // Care about PaletteType + PaletteName

        #region Care about Name Only
        public static void SortByPaletteName(this List<Palette> paletteList)
        {
            paletteList.Sort(ComparePaletteName);
        }

        /// <summary>
        /// string.Compare puts a null name before any non-null name.
        /// </summary>
        private static int ComparePaletteName(Palette palette1, Palette palette2)
        {
            var retval = string.Compare(palette1.Name, palette2.Name);
            return retval;
        }
        #endregion // Care about Name Only
        #endregion // Sorting

        #region Notify Color Changed
        public static void NotifyColorChanged(this IList<Palette> paletteList)
        {
            foreach (var palette in paletteList)
            {
                palette.NotifyColorChanged();
            }
        }
        #endregion // Notify Color Changed
    }
}
