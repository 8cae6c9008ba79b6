/*
 * Checks the colour grid's selection rules by driving its logic classes directly, without any
 * control. Mouse clicks with modifier keys, a deletion and held arrow keys each change a selection
 * object, and the test then asserts on its state. Each test builds new objects, so the order of
 * calls within a test is the only state that matters.
 */
using System.Windows.Input;
using WelroLio.UI.Controls;
using Xunit;

namespace WelroLio.Tests.UI.Controls
{
    public class ColorGridSelectionTests
    {
        [Fact]
        public void AShiftClickAfterACtrlClickExtendsFromTheCtrlClickedColour()
        {
            var selection = new ColorGridSelectionLogic();
            // A plain click on 2, then a Shift click on 4, then a Control click on 5 leaves 5 as
            // the colour the next Shift click extends from.
            selection.ProcessMouseSelection(2, ModifierKeys.None);
            selection.ProcessMouseSelection(4, ModifierKeys.Shift);
            selection.ProcessMouseSelection(5, ModifierKeys.Control);

            // Extending from 5 to 8 replaces the earlier range, so the call must report a change.
            bool changed = selection.ProcessMouseSelection(8, ModifierKeys.Shift);

            Assert.True(changed);
            Assert.Equal(new[] { 5, 6, 7, 8 }, selection.GetSelectedIndexes());
            // The extension index follows the last Shift-clicked colour, not the anchor at 5.
            Assert.Equal(8, selection.SelectionExtensionIndex);
            // A Control click on no item is expected to leave the selection as it was and to
            // report that.
            Assert.False(selection.ProcessMouseSelection(ColorGridSelectionLogic.NoItemSelectedIndex, ModifierKeys.Control));
        }

        [Fact]
        public void AfterADeleteTheNearestRemainingColourIsSelected()
        {
            var selection = new ColorGridSelectionLogic();
            selection.ProcessMouseSelection(6, ModifierKeys.None);
            selection.ProcessMouseSelection(7, ModifierKeys.Control);

            // With 6 and 7 selected and 4 passed, the expected selection is 3, the highest index
            // below it.
            Assert.Equal(3, selection.ProcessDeletion(4));
            Assert.Equal(new[] { 3 }, selection.GetSelectedIndexes());
            // With 0 passed, nothing can be selected, so the sentinel comes back and the selection
            // is empty.
            Assert.Equal(ColorGridSelectionLogic.NoItemSelectedIndex, selection.ProcessDeletion(0));
            Assert.False(selection.HasSelectedIndex);
        }

        [Fact]
        public void TheHeldArrowKeyMovesTheSelectionWithinTheGrid()
        {
            var keyTracker = new ColorGridKeyTracker();
            var keySelection = new ColorGridKeySelectionLogic();
            keyTracker.ProcessKeyDown(Key.Left);
            keyTracker.ProcessKeyDown(Key.Down);
            keyTracker.ProcessKeyUp(Key.Left);

            // Down is still held after Left is released, so the direction falls back to Down.
            Assert.Equal(SelectionDirections.Down, keyTracker.SelectionDirection);
            // 8 columns, 20 colours: down from 3 is 11, down from 15 would leave the grid.
            Assert.Equal(11, keySelection.DetermineIndexFromDirection(3, keyTracker.SelectionDirection, 8, 20));
            // 15 + 8 = 23, which is not below 20, so the index stays at 15.
            Assert.Equal(15, keySelection.DetermineIndexFromDirection(15, keyTracker.SelectionDirection, 8, 20));

            keyTracker.ProcessKeyUp(Key.Down);
            // Releasing the last held key leaves no direction.
            Assert.Equal(SelectionDirections.None, keyTracker.SelectionDirection);
        }
    }
}
