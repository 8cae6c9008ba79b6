/*
 * Keeps colors in an insertion order and serves them through the indexer in a chosen sort order
 * (default, name, category, luminance or similarity chain). Every mutation changes _defaultList
 * first, then rebuilds _sortedList through UpdateSortedList, then raises events, so readers always
 * see a sorted copy that matches the stored colors. Index-based calls (the indexer,
 * GetColorsAtIndexes, GetIndexesOfColors, RemoveColorsAtIndexes) work on sorted positions. Insert
 * and move refuse to run unless the default order is active, because only then do sorted positions
 * equal stored positions. Colors are tied to the list's conditions provider on entry and cleared
 * from it on removal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Core.ColorUtility;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
	public class ColorList : IColorList
    {
        /// <summary>
        /// Not serialized, so SetDeserializationDefaults fetches a new one from the injection
        /// container after deserialization; only the similarity sort uses it.
        /// </summary>
        [NonSerialized]
		private ISimilarUtility _similarUtility;
        private readonly IBridgedColorConditionsProvider _colorConditionsProvider;
        private ColorSortOrder _colorSortOrder;
        /// <summary>
        /// Colors added here get ColorConditions set to _colorConditionsProvider, and Remove and
        /// Clear set it back to null.
        /// </summary>
        private readonly List<Color> _defaultList; // default display order - defines the colors being displayed/worked with
        /// <summary>
        /// Always rebuilt as a whole new list by UpdateSortedList; it is never edited in place
        /// except by Remove and Clear.
        /// </summary>
        private List<Color> _sortedList; // cached copy of the sorted list - sorted colors are returned using the indexers
        
        #region Events
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event ColorIndexesRemovedEventHandler ColorIndexesRemoved;
        public event ColorIndexesAddedEventHandler ColorIndexesAdded;
		#endregion

        #region Constructors

        public ColorList(ISimilarUtility similarUtility, IBridgedColorConditionsProvider colorConditionsProvider)
        {
            _similarUtility = similarUtility;
            _colorConditionsProvider = colorConditionsProvider;
            _colorSortOrder = ColorSortOrder.DefaultSortOrder;
            _defaultList = new List<Color>();
            UpdateSortedList();
            RaiseCollectionChangeReset();
        }

        private void RaiseCollectionChangeReset()
        {
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion

        #region Add / Insert

        public void Add(Color color)
        {
            AddRange(new List<Color> {color});
        }

        /// <summary>
        /// In default order the new colors sit at the end, so Add and ColorIndexesAdded events
        /// report their start. For example, with 5 colors and 2 added, Count is 7 and the reported
        /// start index is 7 - 2 = 5. In any other order their positions are scattered, so only a
        /// Reset is raised.
        /// </summary>
        public void AddRange(IList<Color> colors)
        {
			foreach (var c in colors)
            {
                _defaultList.Add(c);
				// Ties each added color to this list's conditions provider; Remove and Clear undo
				// this.
				c.ColorConditions = _colorConditionsProvider;
            }
			UpdateSortedList();

	        var addCount = colors.Count;
			if (IsSortOrderDefault)
			{
				RaiseColorIndexesAdded(Count - addCount, addCount);
				if (CollectionChanged != null)
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, colors, (Count - addCount)));
			}
			else
				RaiseCollectionChangeReset();
        }

        #endregion

        #region Properties
		public ColorSortOrder SortOrder
        {
            get { return _colorSortOrder; }
            // Any change, even to the same order, rebuilds the sorted list and raises Reset, since
            // every position may move.
            set
            {
                _colorSortOrder = value;
                UpdateSortedList();
				RaiseCollectionChangeReset();
            }
        }
        
		public bool IsSortOrderDefault
        {
			get { return SortOrder == ColorSortOrder.DefaultSortOrder; }
        }
        
        #endregion

        #region Sorting
        /// <summary>
        /// Luminance negates L so that OrderBy sorts lightest first. An order type with no case
        /// throws ApplicationException, leaving the old sorted list in place.
        /// </summary>
        private void UpdateSortedList()
        {
			switch (_colorSortOrder.SortType)
            {
                case ColorSortOrderTypes.Default:
                    _sortedList = _defaultList.ToList();
                    break;
                case ColorSortOrderTypes.Name:
                    _sortedList = _defaultList.OrderBy(color => color.NameValues.Name).ToList();
                    break;
                case ColorSortOrderTypes.Category:
                    _sortedList = _defaultList.OrderBy(color => color.NameValues.Category).ToList();
                    break;
                case ColorSortOrderTypes.Luminance:
                    _sortedList =
                        _defaultList.OrderBy(color => color.AutoColorValues.DisplayLab.L * -1).ToList();
                    break;
                case ColorSortOrderTypes.Similarity:
                    _sortedList = GetSimilarity();
                    break;
                default:
                    throw new ApplicationException("Unhandled colorSortOrder.");
            }
        }

        /// <summary>
        /// Builds a nearest-neighbour chain: it starts at the first stored color, then repeatedly
        /// takes the remaining color closest to the previous pick. For A, B, C with C closest to A,
        /// the result starts A, C, then B. When GetClosestColor returns null, the first remaining
        /// color is taken, so each pass removes one color and the loop ends.
        /// </summary>
        private List<Color> GetSimilarity()
        {
            var sourceList = _defaultList.ToList();
            var sortedList = new List<Color>();

            if (sourceList.Count == 0)
                return sortedList;

            // Start with the first color in the default list.
            var baseColor = sourceList[0];
            sourceList.RemoveAt(0);
            sortedList.Add(baseColor);

            while (sourceList.Count > 0)
            {
                baseColor = _similarUtility.GetClosestColor(baseColor, sourceList) ?? sourceList[0];
                sourceList.Remove(baseColor);
                sortedList.Add(baseColor);
            }
            return sortedList;
        }

        #endregion

        #region IList of Color implementation

        #region Read-only from IList implementation
        /// <summary>
        /// Counts stored colors, which is also the length of the sorted list after each rebuild.
        /// </summary>
        public int Count
        {
            get { return _defaultList.Count; }
        }

        public bool Contains(Color color)
        {
            return _defaultList.Contains(color);
        }
        #endregion
        
        public Color this[int index]
        {
            get { return _sortedList[index]; }
            // Colors can only be placed through Add, Insert or MoveColorsToIndex, which keep both
            // lists and the events consistent.
            set { throw new NotSupportedException(); }
        }

		public void Insert(int index, Color color)
		{
			Insert(index, new List<Color> { color });
		}

        /// <summary>
        /// Colors are inserted one after another from index, keeping their given order; a single
        /// Add event reports the whole block at its first position.
        /// </summary>
        public void Insert(int index, IList<Color> colorList)
        {
            if (!IsSortOrderDefault)
                throw new ApplicationException("Can only insert in default sort order");

            var targetIndex = index;
            foreach (var c in colorList)
            {
                _defaultList.Insert(targetIndex++, c);
                c.ColorConditions = _colorConditionsProvider;
            }

            UpdateSortedList();
            RaiseColorIndexesAdded(index, colorList.Count);
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, colorList, index));
        }

        public IList<Color> GetUnsortedList()
        {
            return _defaultList.ToList();
        }

        public IList<Color> GetSortedList()
        {
            return _sortedList.ToList();
        }

        /// <summary>
        /// Sorts the caller's index list in place, so the colors come back in ascending sorted
        /// position and the caller's list is changed. Out-of-range indexes throw from the indexer.
        /// </summary>
        public IList<Color> GetColorsAtIndexes(List<int> indexes)
        {
            IList<Color> colors = new List<Color>();
            indexes.Sort();
            for (var i = 0; i < indexes.Count; i++)
                colors.Add(this[indexes[i]]);
            return colors;
        }

		/// <summary>
		/// The indexes are sorted, so they do not line up with the input order. A color not in the
		/// list gives -1, which sorts first.
		/// </summary>
		public List<int> GetIndexesOfColors(IList<Color> colors)
		{
			var indexes = new List<int>();
			foreach (var color in colors)
			{
				indexes.Add(_sortedList.IndexOf(color));
			}
			indexes.Sort();
			return indexes;
		}

        /// <summary>
        /// Indexes are sorted positions, but the guard makes them equal stored positions. Removal
        /// runs from the highest index down so earlier removals do not shift later ones, and the
        /// target is lowered for each removed color that sat before it. For A B C D E, moving [1,
        /// 3] to 4 removes D (target 3), then B (target 2), giving A C E, then inserts B and D to
        /// give A C B D E and returns [2, 3].
        /// </summary>
        public IList<int> MoveColorsToIndex(List<int> indexesToMove, int targetIndex)
        {
			if (!IsSortOrderDefault)
				throw new ApplicationException("Can only move in default sort order");

			var colorsToMove = GetColorsAtIndexes(indexesToMove);

            for (var i = indexesToMove.Count - 1; i >= 0; i--)
            {
                _defaultList.RemoveAt(indexesToMove[i]);
                if (indexesToMove[i] < targetIndex)
                    targetIndex--;
            }

            IList<int> unsortedIndexes = new List<int>();
			foreach (var color in colorsToMove)
            {
                _defaultList.Insert(targetIndex, color);
                unsortedIndexes.Add(targetIndex);
                targetIndex++; // Subsequent colors go in the next index.
            }

            UpdateSortedList();
            if (CollectionChanged != null)
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, colorsToMove,
					unsortedIndexes.Count > 0 ? unsortedIndexes[0] : targetIndex,
					indexesToMove.Count > 0 ? indexesToMove[0] : targetIndex));
			return unsortedIndexes;
		}

        public void RemoveColorsAtIndexes(List<int> indexes)
        {
            // GetColorsAtIndexes sorts the list it is given, so this copy keeps the caller's
            // original order for the ColorIndexesRemoved event.
            var indexesCopy = new List<int>(indexes); // Save for RaiseColorIndexesRemoved.
			var colorsToRemove = GetColorsAtIndexes(indexes);

			foreach (var color in colorsToRemove)
			{
                Remove(color);
            }

            RaiseColorIndexesRemoved(indexesCopy);
			if (CollectionChanged != null)
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, colorsToRemove));
        }

		/// <summary>
		/// Returns the position in the current sort order, or -1 when the color is absent.
		/// </summary>
		public int IndexOf(Color color)
		{
			var indexes = GetIndexesOfColors(new List<Color>{ color });
            return (indexes.Count > 0) ? indexes[0] : -1;
		}

        public void RemoveAt(int index)
        {
            RemoveColorsAtIndexes(new List<int> { index });
        }

        public void Clear()
        {
            foreach (var c in _defaultList)
            {
                c.ColorConditions = null;
            }
            _defaultList.Clear();
            // Clearing both lists together keeps the sorted list empty without a rebuild.
            _sortedList.Clear();
            RaiseCollectionChangeReset();
        }

        public void CopyTo(Color[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes from both lists directly instead of rebuilding the sorted list, so the sorted
        /// order of the remaining colors is kept. It raises no events; RemoveColorsAtIndexes raises
        /// them once for a batch.
        /// </summary>
        public bool Remove(Color color)
        {
            var rv = _defaultList.Remove(color);
            _sortedList.Remove(color);
            color.ColorConditions = null;
            return rv;
        }

        /// <summary>
        /// Enumerates in stored (default) order, not sort order.
        /// </summary>
        public IEnumerator<Color> GetEnumerator()
        {
            foreach (var c in _defaultList)
                yield return c;
        }

        #endregion

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _sortedList.GetEnumerator();
        }

        public object Clone()
        {
            return Clone(_colorConditionsProvider, false);
        }

        #region Cloning
        /// <summary>
        /// Each color is cloned and added straight to the new list, so no add events fire while it
        /// is built. Setting SortOrder afterwards builds the clone's sorted list and raises one
        /// Reset.
        /// </summary>
        public ColorList Clone(IBridgedColorConditionsProvider colorConditionsProvider, bool retainId)
        {
            var colorListClone = InjectionContainerHolder.GetInstanceWith<ColorList, IBridgedColorConditionsProvider>(colorConditionsProvider);

			foreach (var color in this)
            {
                var colorClone = color.Clone(retainId);
				colorListClone._defaultList.Add(colorClone);
                colorClone.ColorConditions = colorConditionsProvider;
            }
            
			colorListClone.SortOrder = SortOrder;
            return colorListClone;
        }
        #endregion

		private void RaiseColorIndexesRemoved(List<int> removedIndexes)
        {
			if (ColorIndexesRemoved != null)
				ColorIndexesRemoved(this, new ColorIndexesRemovedEventArgs(removedIndexes));
        }

		private void RaiseColorIndexesAdded(int targetIndex, int indexCount)
        {
			if (ColorIndexesAdded != null)
				ColorIndexesAdded(this, new ColorIndexesAddedEventArgs(targetIndex, indexCount));
        }

        #region Serialization
        [System.Runtime.Serialization.OnDeserialized]
        void SetDeserializationDefaults(System.Runtime.Serialization.StreamingContext sc)
        {
            _similarUtility = InjectionContainerHolder.GetInstance<ISimilarUtility>();
        }
		#endregion

        #region ToString

        public override string ToString()
        {
            return string.Format("{0} color(s), sorted by {1}", _defaultList.Count, _colorSortOrder);
        }
        #endregion
    }
}
