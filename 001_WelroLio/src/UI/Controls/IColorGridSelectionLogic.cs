/*
 * Tracks the selected color indexes in a grid. Mouse clicks with modifier keys go into
 * ProcessMouseSelection, which returns a bool. The selection is read back as a list, a count, the
 * first and last index, an extension index or a membership test. ProcessDeletion takes the
 * remaining item count and returns an int.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace WelroLio.UI.Controls
{
    public interface IColorGridSelectionLogic
    {
        bool ProcessMouseSelection(int selectionIndex, ModifierKeys keyModifier);
        void ResetSelectionState();
        List<int> GetSelectedIndexes();
        int ProcessDeletion(int remainingItemCount);
        bool HasSelectedIndex { get; }
        bool HasOnlyOneSelection { get; }
        int FirstSelectedIndex { get; }
        int LastSelectedIndex { get; }
        int SelectionCount { get; }
        int SelectionExtensionIndex { get; }

        bool ContainsIndex(int index);
    }
}
