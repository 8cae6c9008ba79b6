/*
 * A cloneable list of Color that raises collection-changed events and also its own events for
 * removed and added indexes. It keeps a sort order next to an unsorted view, and its index-based
 * helpers get, locate, move and remove colors in batches.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace WelroLio.Core.ColorObjects
{
    public interface IColorList : IList<Color>, INotifyCollectionChanged, ICloneable
    {
        event ColorIndexesRemovedEventHandler ColorIndexesRemoved;
        event ColorIndexesAddedEventHandler ColorIndexesAdded;

        ColorSortOrder SortOrder { get; set; }
        bool IsSortOrderDefault { get; }
        void AddRange(IList<Color> colors);
        void Insert(int index, IList<Color> colorList);

        IList<Color> GetUnsortedList();
        IList<Color> GetSortedList();
        IList<Color> GetColorsAtIndexes(List<int> indexes);
        List<int> GetIndexesOfColors(IList<Color> colors);
        IList<int> MoveColorsToIndex(List<int> indexesToMove, int targetIndex);
        void RemoveColorsAtIndexes(List<int> indexes);
        /// <summary>
        /// Unlike ICloneable.Clone, this overload returns a concrete ColorList and takes a
        /// conditions provider and a flag for keeping the id.
        /// </summary>
        ColorList Clone(IBridgedColorConditionsProvider colorConditionsProvider, bool retainId);
    }
}
