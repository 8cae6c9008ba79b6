/*
 * Declares the palette list and its loading. IPaletteListModel holds palettes, with add, insert,
 * remove and replace calls and lookups by name, id, external id and color. IPaletteListModelLoader
 * offers LoadPalettes and BeginLoadPalettes. IPaletteListModelDelayedSubscriber registers
 * listeners for the all-loaded, added and removed payloads in one call.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IPaletteListModel
    {
        IList<IPalette> Palettes { get; }
        bool HasPalettes { get; }
        int PaletteCount { get; }

        void AddPalette(IPalette palette);
        void AddPalettes(IEnumerable<IPalette> palettes);
        void InsertPalette(int index, IPalette palette);
        void RemovePalette(IPalette palette);
        void ReplacePalette(IPalette palette, IPalette replacementPalette);

        bool AllInitialPalettesLoaded { get; set; }
        IList<IPalette> GetPalettesOfType(PaletteOrigins paletteOrigin, PaletteTypes paletteType);
        
        /// <summary>
        /// paletteTypes is a params array, so a call that names no types passes an empty array.
        /// </summary>
        IPalette GetFirstPaletteNamed(string paletteName, params PaletteTypes[] paletteTypes);
        bool ContainsPalette(IPalette palette);
        IPalette GetPaletteWithExternalId(string externalObjectId);
        IPalette GetPaletteWithColor(IColor color);
        /// <summary>
        /// Id lookups come in two scopes: by id with an explicit origin and type, or as a system
        /// palette by id alone. GetAllPalettesWithId returns a list.
        /// </summary>
        IPalette GetPaletteWithId(string objectId, PaletteOrigins paletteOrigin, PaletteTypes paletteType);
        IPalette GetSystemPaletteWithId(string objectId);
        IList<IPalette> GetAllPalettesWithId(string objectId);
        bool HasPaletteWithId(string objectId, PaletteOrigins paletteOrigin, PaletteTypes paletteType);
        bool HasSystemPaletteWithId(string objectId);
        bool IsDependentOrDerivedFromDependent(IPalette palette);
    }

    public interface IPaletteListModelLoader
    {
        void LoadPalettes();
        void BeginLoadPalettes();
    }

    public interface IPaletteListModelDelayedSubscriber
    {
        void DelayedSubscribe(
            System.Action<AllPalettesLoadedEventPayload> allLoadedListener, 
            System.Action<PaletteAddedToListEventPayload> addListener,
            System.Action<PaletteRemovedFromListEventPayload> removeListener);
    }
}
