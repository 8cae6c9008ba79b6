/*
 * Groups the palette and item operations behind the item commands: creating items in a
 * ContainerItem and removing them from it, changing the selection, renaming, and producing bridge
 * palettes and system palette items.
 */
using System.Windows;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;
using WelroLio.UI.Dialogs;
using WelroLio.UI.Device;

namespace WelroLio.UI.Command
{
    public interface IItemCommandHandlerLogic
    {
        /// <summary>
        /// Builds the new item from a name plus INewPaletteSettings; the overload below takes an
        /// existing Palette instead.
        /// </summary>
        PaletteItem CreatePaletteItemInContainer(ContainerItem whereToCreateItem, string paletteName, INewPaletteSettings newPaletteSettings);
        PaletteItem CreatePaletteItemInContainer(ContainerItem whereToCreateItem, Palette palette);
        void AddPalette(Palette palette);
        void RemovePalette(Palette palette);
        void RemoveItemFromContainer(ContainerItem containerItem, IItem itemToBeRemoved);
        /// <summary>
        /// Adds a removePalettes flag, which the two-argument overload does not take.
        /// </summary>
        void RemoveItemFromContainer(ContainerItem containerItem, IItem itemToBeRemoved, bool removePalettes);
        void SelectItem(IItem selectedItem);
        void SelectNoItem();
        void SelectPalette(Palette palette);
        Palette CreateBridgePalette(Palette palette);
        void ApplyNewPaletteSettings(Palette palette, INewPaletteSettings info);
        void RenameCurrentItem();
        void AddSystemPaletteItem(Palette palette);
    }
}
