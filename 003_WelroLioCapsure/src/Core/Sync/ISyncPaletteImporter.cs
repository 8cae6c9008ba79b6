/*
 * Declares resolving a sync file's FileInfoItem to a system Palette, found or loaded.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncPaletteImporter
    {
        Palette FindOrLoadSystemPalette( FileInfoItem syncFileInfo );
    }
}
