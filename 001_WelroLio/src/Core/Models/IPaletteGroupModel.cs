/*
 * Declares the palette groups, named access to five of them, and lookup of a group by the start of
 * a path. It also covers previous and next palette navigation and folder paths per origin and
 * type.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IPaletteGroupModel
    {
        IList<PaletteGroup> Groups { get; }
        PaletteGroup MasterStandardGroup { get; }
        PaletteGroup DownloadedGroup { get; }
        PaletteGroup DependentStandardGroup { get; }
        PaletteGroup BridgedGroup { get; }
        PaletteGroup UserGroup { get; }
        PaletteGroup GetGroupByStartOfPath(string filePath);
        /// <summary>
        /// Returns its two results only through out parameters, so there is no success flag to
        /// check.
        /// </summary>
        void GetPalettePathFromObjectId(string objectId, out PaletteGroup paletteGroup, out string filePath);

        bool CanGoToNextOrPrevious { get; }
        IPalette GetPaletteBefore(IPalette palette);
        IPalette GetPaletteAfter(IPalette palette);
        string GetFolderPathForPaletteType(PaletteOrigins paletteOrigin, PaletteTypes paletteType);
    }
}
