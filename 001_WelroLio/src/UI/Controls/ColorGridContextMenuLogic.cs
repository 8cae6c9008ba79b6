/*
 * Builds one WPF context menu for a color grid and, each time it is requested, sets each item's
 * visibility and enabled state from the current selection, the clicked color, the palette's
 * read-only state and the clipboard contents. The menu and its relay commands are created lazily
 * and then reused. GetColorContextMenu must run before any item is invoked, because it records the
 * palette and clicked index that the handlers read later. Copy, paste and delete go to the palette
 * command handler with the selection logic's indexes, and go-to-bridged raises a routed palette
 * command on the placement target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Command;
using WelroLio.Properties;

namespace WelroLio.UI.Controls
{
    public class ColorGridContextMenuLogic : IColorGridContextMenuLogic
    {
        /// <summary>
        /// Only stores its dependencies; the menu is not built until it is first requested.
        /// </summary>
        public ColorGridContextMenuLogic(UIElement placementTarget,
                                         IColorGridSelectionLogic colorGridSelectionLogic,
                                         IClipboardUtility clipboardUtility,
                                         IPaletteCommandHandlerLogic paletteCommandHandlerLogic)
        {
            _placementTarget = placementTarget;
            _selectionLogic = colorGridSelectionLogic;
            _clipboardUtility = clipboardUtility;
            _paletteCommandHandlerLogic = paletteCommandHandlerLogic;
        }

        #region Public Members

        /// <summary>
        /// Returns the same menu instance on every call, reconfigured in place; the palette and
        /// index it stores stay in effect for the item handlers until the next call.
        /// </summary>
        public ContextMenu GetColorContextMenu(Palette palette, int clickedColorIndex)
        {
            _palette = palette;
            _clickedColorIndex = clickedColorIndex;

            bool hasSelectedIndex = _selectionLogic.HasSelectedIndex;
            // Fetched only when something is selected; otherwise it stays null, and every later
            // use sits behind a hasSelectedIndex && check, so it is never dereferenced.
            Color clickedColor = hasSelectedIndex ? (Color)palette.Colors[_clickedColorIndex] : null;

            // Items are found by position, so this counter must walk them in exactly the order
            // CreateColorContextMenu adds them; adding or reordering an item there needs the same
            // change here, or these casts throw.
            int menuItemIndex = 0;

            // Go To command
            var goToMenuItem = (MenuItem)ColorContextMenu.Items[menuItemIndex++];
            bool colorHasBridgedColor = hasSelectedIndex && clickedColor.HasBridgedColor;
            bool bridgedColorHasColorValues = colorHasBridgedColor && clickedColor.BridgedColor.HasColorConditions;
            // Go To shows only for a color that has a bridged color and is enabled only when that
            // bridged color has color conditions; the separator below follows the same visibility.
            SetCanHideItemState(goToMenuItem, colorHasBridgedColor, bridgedColorHasColorValues);

            // Separator
            var separator = (Separator)ColorContextMenu.Items[menuItemIndex++];
            SetCanHideItemState(separator, colorHasBridgedColor);

            // Cut command
            bool paletteAlsoHasColorsThatCanBeCut = !palette.AreAllColorsReadOnly;

            var cutMenuItem = (MenuItem)ColorContextMenu.Items[menuItemIndex++];
            // Cut shows whenever there is a selection but is disabled when every color in the
            // palette is read-only.
            SetCanHideItemState(cutMenuItem, hasSelectedIndex, paletteAlsoHasColorsThatCanBeCut);

            // Copy command
            var copyMenuItem = (MenuItem)ColorContextMenu.Items[menuItemIndex++];
            SetCanHideItemState(copyMenuItem, hasSelectedIndex);

            // Paste
            var pasteMenuItem = (MenuItem)ColorContextMenu.Items[menuItemIndex++];
            // Example: selection plus empty clipboard hides Paste; no selection plus empty
            // clipboard shows it disabled; Color[] data on the clipboard with an editable palette
            // shows it enabled either way.
            bool isReadyForPaste = paletteAlsoHasColorsThatCanBeCut &&
                                   _clipboardUtility.HasClipboardDataOfType<Color[]>();
            // Both this and canDoRestrictedActions are constant true, so they leave the enabled
            // checks they join unchanged.
            const bool canHasColorsBeenPastedForCurrentUser = true;
            SetCanHideItemState(pasteMenuItem,
                                !hasSelectedIndex || isReadyForPaste,
                                isReadyForPaste && canHasColorsBeenPastedForCurrentUser);

            // Separator
            separator = (Separator)ColorContextMenu.Items[menuItemIndex++];
            const bool canDoRestrictedActions = true;
            SetCanHideItemState(separator, hasSelectedIndex);

            // Delete command
            var deleteMenuItem = (MenuItem)ColorContextMenu.Items[menuItemIndex];
            SetCanHideItemState(deleteMenuItem,
                                hasSelectedIndex,
                                paletteAlsoHasColorsThatCanBeCut && canDoRestrictedActions);

            return ColorContextMenu;
        }

        #endregion

        #region Private Members

        private readonly UIElement _placementTarget;
        private readonly IColorGridSelectionLogic _selectionLogic;
        private readonly IClipboardUtility _clipboardUtility;
        private readonly IPaletteCommandHandlerLogic _paletteCommandHandlerLogic;
        private Palette _palette;
        private int _clickedColorIndex;

        private ContextMenu _colorContextMenu;
        /// <summary>
        /// Created on first use and kept, which is why GetColorContextMenu can rely on the items
        /// already existing.
        /// </summary>
        private ContextMenu ColorContextMenu
        {
            get { return _colorContextMenu ?? (_colorContextMenu = CreateColorContextMenu()); }
        }

        /// <summary>
        /// Two-state variant: the item is either shown enabled or hidden, never shown disabled.
        /// </summary>
        private static void SetCanHideItemState(UIElement menuItem, bool isVisible)
        {
            SetItemState(menuItem, isVisible ? MenuItemStates.Enabled : MenuItemStates.Hidden);
        }

        /// <summary>
        /// Hidden wins over enabled: isVisible false gives Hidden whatever isEnabled is; otherwise
        /// isEnabled picks Enabled or Disabled.
        /// </summary>
        private static void SetCanHideItemState(UIElement menuItem, bool isVisible, bool isEnabled)
        {
            MenuItemStates newState;
            if (isVisible)
            {
                newState = isEnabled ? MenuItemStates.Enabled : MenuItemStates.Disabled;
            }
            else
            {
                newState = MenuItemStates.Hidden;
            }

            SetItemState(menuItem, newState);
        }

        /// <summary>
        /// Hidden also disables the item, so a collapsed item cannot run its command; Collapsed
        /// rather than Visibility.Hidden lets the menu close the gap it leaves.
        /// </summary>
        private static void SetItemState(UIElement menuItem, MenuItemStates menuItemState)
        {
            switch (menuItemState)
            {
                case MenuItemStates.Enabled:
                    menuItem.IsEnabled = true;
                    menuItem.Visibility = Visibility.Visible;
                    break;

                case MenuItemStates.Disabled:
                    menuItem.IsEnabled = false;
                    menuItem.Visibility = Visibility.Visible;
                    break;

                case MenuItemStates.Hidden:
                    menuItem.IsEnabled = false;
                    menuItem.Visibility = Visibility.Collapsed;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("menuItemState");
            }
        }

        #region ColorContextMenu

        private ContextMenu CreateColorContextMenu()
        {
            // Relative placement positions the menu against the placement target, the same element
            // later passed as the target of the go-to routed command.
            var colorContextMenu = new ContextMenu { Placement = PlacementMode.Relative, PlacementTarget = _placementTarget };

            colorContextMenu.Items.Add((new MenuItem { Header = Resources.ColorGridBaseControl_ContextMenu_GoToBridgedColor, Command = GoToBridgedColorCommand }));
            colorContextMenu.Items.Add(new Separator());
            colorContextMenu.Items.Add(new MenuItem { Header = Resources.ColorGridBaseControl_ContextMenu_Cut, Command = CutColorsCommand });
            colorContextMenu.Items.Add(new MenuItem { Header = Resources.ColorGridBaseControl_ContextMenu_Copy, Command = CopyColorsCommand });
            colorContextMenu.Items.Add(new MenuItem { Header = Resources.ColorGridBaseControl_ContextMenu_Paste, Command = PasteColorsCommand });
            colorContextMenu.Items.Add(new Separator());
            colorContextMenu.Items.Add(new MenuItem { Header = Resources.ColorGridBaseControl_ContextMenu_Delete, Command = DeleteColorsCommand });

            return colorContextMenu;
        }

        private RelayCommand _goToBridgedColorCommand;

        private RelayCommand GoToBridgedColorCommand
        {
            get { return _goToBridgedColorCommand ?? (_goToBridgedColorCommand = new RelayCommand(GoToBridgedColor)); }
        }

        /// <summary>
        /// Uses the palette and index stored by the last GetColorContextMenu call, not whatever is
        /// selected when the command runs.
        /// </summary>
        private void GoToBridgedColor()
        {
            Color selectedColor = (Color)_palette.Colors[_clickedColorIndex];
            PaletteCommands.GoToBridgedColorCommand.Execute(selectedColor, _placementTarget);
        }

        private RelayCommand _cutColorsCommand;

        private RelayCommand CutColorsCommand
        {
            get { return _cutColorsCommand ?? (_cutColorsCommand = new RelayCommand(CutColors)); }
        }

        /// <summary>
        /// Copy runs before delete so the clipboard receives the colors while they are still in the
        /// palette.
        /// </summary>
        private void CutColors()
        {
            CopyColors();
            DeleteColors();
        }

        private RelayCommand _copyColorsCommand;

        private RelayCommand CopyColorsCommand
        {
            get { return _copyColorsCommand ?? (_copyColorsCommand = new RelayCommand(CopyColors)); }
        }

        private void CopyColors()
        {
            // The selected indexes are read from the selection logic at the moment the command
            // runs, unlike the clicked index captured when the menu opened.
            _paletteCommandHandlerLogic.CopyColorsAtIndexes(_palette, _selectionLogic.GetSelectedIndexes());
        }

        private RelayCommand _pasteColorsCommand;

        private RelayCommand PasteColorsCommand
        {
            get { return _pasteColorsCommand ?? (_pasteColorsCommand = new RelayCommand(PasteColors)); }
        }

        private void PasteColors()
        {
            _paletteCommandHandlerLogic.PasteColors(_palette);
        }

        private RelayCommand _deleteColorsCommand;

        private RelayCommand DeleteColorsCommand
        {
            get { return _deleteColorsCommand ?? (_deleteColorsCommand = new RelayCommand(DeleteColors)); }
        }

        private void DeleteColors()
        {
            _paletteCommandHandlerLogic.DeleteColorsAtIndexes(_palette, _selectionLogic.GetSelectedIndexes());
        }

        #endregion //ColorContextMenu

        #endregion //Private Members
    }
}
