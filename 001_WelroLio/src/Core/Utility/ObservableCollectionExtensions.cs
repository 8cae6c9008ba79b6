/*
 * Swaps an item with its neighbour in an ObservableCollection, with checks a caller can run first
 * to learn whether a move is possible.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WelroLio.Core.Utility
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Removes the item and the one above it, then reinserts them swapped. Example: [A, B, C]
        /// with C has index 2; removing index 2 then 1 leaves [A], and inserting C at 1 and B at 2
        /// gives [A, C, B]. The item must not be first, because index 0 would read index -1 and
        /// throw; CanItemMoveUp checks this.
        /// </summary>
        public static T MoveUp<T>(this ObservableCollection<T> input, T item)
        {
            int currentIndex = input.IndexOf(item);

            T upper = input[currentIndex - 1];
            T lower = input[currentIndex];

            input.RemoveAt(currentIndex);
            input.RemoveAt(currentIndex - 1);

            input.Insert(currentIndex - 1, lower);
            input.Insert(currentIndex, upper);

            return lower;
        }

        /// <summary>
        /// Works like MoveUp in the other direction: [A, B, C] with A becomes [B, A, C]. The item
        /// must not be last, as CanItemMoveDown checks, and the moved item is returned.
        /// </summary>
        public static T MoveDown<T>(this ObservableCollection<T> input, T item)
        {
            int upperIndex = input.IndexOf(item);
            int lowerIndex = upperIndex + 1;

            T upper = input[upperIndex];
            T lower = input[lowerIndex];

            input.Remove(upper);
            input.Remove(lower);

            input.Insert(upperIndex, lower);
            input.Insert(upperIndex+1, upper);

            return upper;
        }

        public static bool CanItemMoveUp<T>(this ObservableCollection<T> input, T item)
        {
            if ( item == null )
            {
                return false;
            }
            int currentIndex = input.IndexOf(item);
            return ( currentIndex > 0 )
                       ? true
                       : false;
        }

        public static bool CanItemMoveDown<T>(this ObservableCollection<T> input, T item)
        {
            if ( item == null )
            {
                return false;
            }
            int currentIndex = input.IndexOf(item);
            return ( currentIndex < ( input.Count - 1 ) )
                       ? true
                       : false;
        }
    }
}
