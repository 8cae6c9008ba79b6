/*
 * Creates palettes. Create and CreateUserPalette return IPalette. The two CreateRelationPalette
 * methods take and return the concrete Palette and Color types and build a palette from a source
 * color, a parent palette and a list of colors.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjectSupport {
    public interface IPaletteFactory {
        /// <summary>
        /// colors defaults to null when the caller gives no initial colors.
        /// </summary>
        IPalette Create(string name, PaletteOrigins paletteOrigin, PaletteTypes paletteType, IList<IColor> colors = null);

        IPalette CreateUserPalette(string paletteName);

        Palette CreateRelationPalette(string name, Color sourceColor, Palette parentPalette, IList<Color> colors);

        /// <summary>
        /// This form also takes a source palette that is separate from the parent palette.
        /// </summary>
        Palette CreateRelationPalette(string name, Color sourceColor, Palette parentPalette, Palette sourcePalette, IList<Color> colors);
    }
}
