using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Holds the selected swatch indexes and two anchors: one for shift-click ranges, one for the
    /// end a range last grew toward.
    /// </summary>
    public class ColorGridSelectionLogic : IColorGridSelectionLogic
    {
        public const int NoItemSelectedIndex = -1;

        #region Member Variables

        private readonly MinMaxList _selectedIndexes = new MinMaxList();
        /// <summary>
        /// Stays -1 until the first click. After that it is the end of the selection most recently
        /// set by a click.
        /// </summary>
        private int _selectionExtensionIndex = -1;
        /// <summary>
        /// This is the shift-click origin when nothing is selected. It starts at 0, so a
        /// shift-click on an empty selection extends from the first swatch.
        /// </summary>
        private int _lastIndividualSelectionIndex = 0;
        #endregion Member Variables

        #region IColorGridSelectionLogic Members

        /// <summary>
        /// Returns true only if the selected set differs from the snapshot taken on entry.
        /// Modifiers are compared by equality, so Ctrl+Shift or Alt is handled as a plain click.
        /// </summary>
        public bool ProcessMouseSelection(int selectionIndex, ModifierKeys keyModifier)
        {
            // Test to see if anything will change
            List<int> initialSelectionIndexes = GetSelectedIndexes();

            if (selectionIndex == NoItemSelectedIndex)
            {
                // A click on empty space clears the selection only without modifiers. Both anchors
                // are left unchanged either way.
                if (keyModifier == ModifierKeys.None)
                {
                    ResetColorSelection();
                }
            }
            else if (keyModifier == ModifierKeys.Control)
            {
                // Toggle the selected item...
                _lastIndividualSelectionIndex = selectionIndex;
                _selectionExtensionIndex = selectionIndex;

                if (_selectedIndexes.Contains(selectionIndex))
                {
                    _selectedIndexes.Remove(selectionIndex);
                }
                else
                {
                    _selectedIndexes.Add(selectionIndex);
                }
            }
            else if (keyModifier == ModifierKeys.Shift)
            {
                // Extend the selection

                int minIndex;
                int maxIndex;
                // With nothing selected, the range starts at the last single click. For example,
                // origin 3 and a shift-click on 7 select 3..7.
                if (_selectedIndexes.Count == 0)
                {
                    minIndex = _lastIndividualSelectionIndex;
                    maxIndex = _lastIndividualSelectionIndex;
                }
                else
                {
                    minIndex = _selectedIndexes.MinValue;
                    maxIndex = _selectedIndexes.MaxValue;

                    

                    // Special case where we set the origin point by ctrl+click, then
                    // extend the selection afterwards, then want to extend based on the origin
                    if (maxIndex == _lastIndividualSelectionIndex)
                    {
                        // Example: 2..5 is selected and 5 was ctrl-clicked last. A shift-click on
                        // 8 gives 5..8, not 2..8.
                        minIndex = _lastIndividualSelectionIndex;
                    }
                }

                int start;
                int end;
                if (selectionIndex > maxIndex)
                {
                    start = minIndex;
                    end = selectionIndex;
                    _selectionExtensionIndex = end;
                }
                else if (selectionIndex < minIndex)
                {
                    start = selectionIndex;
                    end = minIndex;
                    _selectionExtensionIndex = start;
                }
                else
                {
                    // The selectionIndex must fall in the middle of the selected range, so we'll
                    // Consider the mouse to be part of the bottom range
                    start = minIndex;
                    // Example: 2..9 is selected and 5 is shift-clicked, so the selection shrinks
                    // to 2..5.
                    end = selectionIndex;
                    _selectionExtensionIndex = end;
                }

                // Clearing first makes the result exactly one contiguous run. Ctrl-clicked indexes
                // outside it are dropped.
                ResetColorSelection();
                _selectedIndexes.AddRange(start, end);
            }
            else
            {
                _lastIndividualSelectionIndex = selectionIndex;
                _selectionExtensionIndex = selectionIndex;

                ResetColorSelection();
                _selectedIndexes.Add(selectionIndex);
            }

            return !initialSelectionIndexes.EqualsEnumerable(GetSelectedIndexes());
        }

        #endregion

        /// <summary>
        /// Also resets both anchors, so the next shift-click extends from index 0.
        /// </summary>
        public void ResetSelectionState()
        {
            ResetColorSelection();
            _lastIndividualSelectionIndex = 0;
            _selectionExtensionIndex = -1;
        }

        private void ResetColorSelection()
        {
            _selectedIndexes.Clear();
        }

        public List<int> GetSelectedIndexes()
        {
            return _selectedIndexes.GetList();
        }

        /// <summary>
        /// Processes the selected state after a deletion. After processing, there should be no spot in the color grid
        /// without being selected, as long as there still exists colors.
        /// </summary>
        /// <param name="remainingItemCount">The remaining item count.</param>
        /// <returns>The next index to select, or -1 if no colors remain.</returns>
        public int ProcessDeletion(int remainingItemCount)
        {
            int newSelectionIndex = FirstSelectedIndex;
            if (newSelectionIndex < remainingItemCount) // This will also account for the case when the selection index was -1 now that we removed one from lower indexes
            {
                // This does collapse the extended selection, but anything more complicated isn't worth the effort
                ProcessMouseSelection(newSelectionIndex, ModifierKeys.None);
            }
            else if (remainingItemCount > 0)
            {
                // Find nearest index that is still in range
                newSelectionIndex = remainingItemCount - 1;
                // Example: the lowest selected index was 6 and 4 items remain, so index 3 is
                // selected.
                ProcessMouseSelection(newSelectionIndex, ModifierKeys.None);
            }
            else
            {
                newSelectionIndex = NoItemSelectedIndex;
                // With no items left, the selection is emptied but the anchors are kept.
                ResetColorSelection();
            }

            return newSelectionIndex;
        }

        #region Properties

        public bool HasSelectedIndex
        {
            get { return _selectedIndexes.Count > 0; }
        }

        public bool HasOnlyOneSelection
        {
            get { return _selectedIndexes.Count == 1;}
        }

        public int FirstSelectedIndex
        {
            get { return _selectedIndexes.MinValue; }
        }

        public int LastSelectedIndex
        {
            get { return _selectedIndexes.MaxValue; }
        }

        public int SelectionCount
        {
            get { return _selectedIndexes.Count; }
        }

        public bool ContainsIndex(int index)
        {
            return _selectedIndexes.Contains(index);
        }

        public int SelectionExtensionIndex
        {
            get { return _selectionExtensionIndex; }
        }

        #endregion
    }
}
