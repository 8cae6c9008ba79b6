/*
 * Event payloads that announce changes to the palette list: all palettes loaded, a palette added,
 * a palette set as the default, a palette removed, or a palette replaced. Every payload except the
 * all-loaded signal carries the affected palette through the shared base. The replace payload also
 * carries the palette that takes its place.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;

namespace WelroLio.Core.Models
{
    [IsImmutable]
    public class AllPalettesLoadedEventPayload
    {
    }

    [IsImmutable]
    public class PaletteAddedToListEventPayload : PaletteEventPayloadBase
    {
        public PaletteAddedToListEventPayload(IPalette palette)
            : base(palette)
        {
        }
    }

    [IsImmutable]
    public class DefaultPaletteAddedToListEventPayload : PaletteEventPayloadBase
    {
        public DefaultPaletteAddedToListEventPayload(IPalette palette)
            : base(palette)
        {
        }
    }

    [IsImmutable]
    public class PaletteRemovedFromListEventPayload : PaletteEventPayloadBase
    {
        public PaletteRemovedFromListEventPayload(IPalette palette)
            : base(palette)
        {
        }
    }

    [IsImmutable]
    public class PaletteReplacedInListEventPayload : PaletteEventPayloadBase
    {
        /// <summary>
        /// Palette is the one being replaced. ReplacementPalette is the new one, which the watcher
        /// selects if the old one was selected.
        /// </summary>
        public PaletteReplacedInListEventPayload(IPalette palette, IPalette replacementPalette) : base(palette)
        {
            ReplacementPalette = replacementPalette;
        }

        public IPalette ReplacementPalette { get; private set; }
    }
}
