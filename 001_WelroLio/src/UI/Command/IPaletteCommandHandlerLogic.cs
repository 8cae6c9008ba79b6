/*
 * Declares palette and color operations: creating, adding, selecting and removing palettes,
 * creating and removing bridge palettes, and copying, adding, pasting and deleting colors. Colors
 * to copy and delete are identified by a list of int indexes into the palette.
 */
using System.Collections.Generic;
using System.Windows;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Command
{
    public interface IPaletteCommandHandlerLogic
    {
        void AddPalette(Palette palette);
        Palette CreateUserPalette(string paletteName);
        Palette CreatePalette(string paletteName, PaletteTypes paletteType);
        /// <summary>
        /// Unlike the void RemovePalette in IItemCommandHandlerLogic, this one returns a bool.
        /// </summary>
        bool RemovePalette(Palette palette);
        void SelectPalette(Palette selectedPalette);
        void SelectColor(Color selectedColor);
        Palette CreateBridgePalette(Palette palette);
        void RemoveBridgePalette(Palette bridgePalette);
        void CopyColorsAtIndexes(Palette palette, List<int> colorIndexes);
        void AddColorsToPalette(Palette palette, IList<Color> colorsToAdd, int addPosition);
        void PasteColors(Palette palette);
        void DeleteColorsAtIndexes(Palette palette, List<int> colorIndexes);
    }
}
