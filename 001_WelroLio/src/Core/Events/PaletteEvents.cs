/*
 * Defines immutable payload types for palette events sent through the event aggregator: load
 * status, save requests and save status, file move and delete requests, file moved, rename, status
 * and group regeneration. Most of them carry only the palette, through PaletteEventPayloadBase.
 * The two save-status payloads add an IsSaving flag, and one of them adds a result palette.
 * Subscribers pick events by payload type, so each class is its own event even when two classes
 * hold the same fields.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.Core.Events
{
    [IsImmutable]
    public class PaletteColorsLoadStatusChangedEventPayload : PaletteEventPayloadBase
    {
        public PaletteColorsLoadStatusChangedEventPayload(IPalette palette)
            : base(palette)
        {
        }

        public override string ToString()
        {
            // ColorsLoadedStatus is read from the palette when ToString is called, so a log line
            // shows the status at that moment.
            return string.Format("{0}: {1}", Palette, Palette.ColorsLoadedStatus);
        }
    }

    [IsImmutable]
    public class PaletteSaveRequestedEventPayload : PaletteEventPayloadBase
    {
        public PaletteSaveRequestedEventPayload(IPalette palette)
            : base(palette)
        {
        }
    }
    
    [IsImmutable]
    public class PaletteSaveNewRequestedInContextEventPayload : PaletteSaveNewRequestedInContextEventPayloadBase
    {
        /// <summary>
        /// shouldSelectResultingPalette is true when the caller leaves it out. It is passed to the
        /// base class with the palette and context.
        /// </summary>
        public PaletteSaveNewRequestedInContextEventPayload(IPalette palette, IModelContext modelContext, bool shouldSelectResultingPalette = true)
            : base(palette, modelContext, shouldSelectResultingPalette)
        {
        }
    }

    [IsImmutable]
    public class PaletteSaveStatusChangedEventPayload : PaletteEventPayloadBase
    {
        public PaletteSaveStatusChangedEventPayload(IPalette palette, bool isSaving, IPalette resultPalette)
            : base(palette)
        {
            // Both values are set only in the constructor. The private setters keep them fixed
            // afterwards, as the IsImmutable attribute marks.
            IsSaving = isSaving;
            ResultPalette = resultPalette;
        }

        public bool IsSaving { get; private set; }
        public IPalette ResultPalette { get; private set; }
    }

    [IsImmutable]
    public class PaletteSaveBridgeStatusChangedEventPayload : PaletteEventPayloadBase
    {
        public PaletteSaveBridgeStatusChangedEventPayload(IPalette palette, bool isSaving)
            : base(palette)
        {
            IsSaving = isSaving;
        }

        public bool IsSaving { get; private set; }
    }

    [IsImmutable]
    public class PaletteHorizontalCoverChangedEventPayload : PaletteEventPayloadBase
    {
        public PaletteHorizontalCoverChangedEventPayload(IPalette palette)
            : base(palette)
        {
        }
    }

    [IsImmutable]
    public class PaletteDeleteRequestedEventPayload : PaletteEventPayloadBase
    {
        public PaletteDeleteRequestedEventPayload(IPalette palette)
            : base(palette)
        {
        }

        public override string ToString()
        {
            // Adds the palette's local data file path in parentheses after the palette, so the log
            // shows which file the request is about. The two file-move payloads below format the
            // same way.
            return string.Format("{0} ({1})", Palette, Palette.LocalDataFilePath);
        }
    }

    [IsImmutable]
    public class PaletteMoveFileRequestedEventPayload : PaletteEventPayloadBase
    {
        public PaletteMoveFileRequestedEventPayload(IPalette palette)
            : base(palette)
        {
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Palette, Palette.LocalDataFilePath);
        }
    }

    [IsImmutable]
    public class PaletteFileMovedEventPayload : PaletteEventPayloadBase
    {
        public PaletteFileMovedEventPayload(IPalette palette)
            : base(palette)
        {
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Palette, Palette.LocalDataFilePath);
        }
    }

    [IsImmutable]
    public class PaletteRenamedEventPayload : PaletteEventPayloadBase
    {
        public PaletteRenamedEventPayload(IPalette palette)
            : base(palette)
        {
        }
    }

    [IsImmutable]
    public class PaletteStatusChangedEventPayload : PaletteEventPayloadBase
    {
        public PaletteStatusChangedEventPayload(IPalette palette)
            : base(palette)
        {
        }
    }

    /// <summary>
    /// Carries no data, because the event type alone is the signal.
    /// </summary>
    [IsImmutable]
    public class PaletteGroupsRegeneratedEventPayload
    {
        public PaletteGroupsRegeneratedEventPayload()
        {
        }
    }
}
