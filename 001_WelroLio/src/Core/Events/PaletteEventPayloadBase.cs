/*
 * Base for event payloads about one palette, holding it from construction; ToString shows the
 * palette's own text.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.Core.Events
{
    [IsImmutable]
    public abstract class PaletteEventPayloadBase
    {
        protected PaletteEventPayloadBase(IPalette palette)
        {
            Palette = palette;
        }

        public IPalette Palette { get; private set; }

        #region Overrides of Object

        public override string ToString()
        {
            return Palette.ToString();
        }

        #endregion
    }
}
