using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// A palette's colours as the state trackers and views watch them: additions and removals are
    /// announced, and the sort order rearranges the colours the way ColorList sorts its view. The
    /// default order is the order the colours were added in.
    /// </summary>
    [Serializable]
    public class PaletteColorList : ObservableCollection<IColor>
    {
        private readonly List<IColor> _defaultList = new List<IColor>();
        private ColorSortOrder _sortOrder = ColorSortOrder.DefaultSortOrder;

        /// <summary>
        /// Setting it rearranges the colours and raises Reset, because every index can change at once.
        /// </summary>
        public ColorSortOrder SortOrder
        {
            get { return _sortOrder; }
            set
            {
                _sortOrder = value;
                Rearrange(GetSortedList());
            }
        }

        public void Sort(Comparison<IColor> comparison)
        {
            var sortedList = Items.ToList();
            sortedList.Sort(comparison);
            Rearrange(sortedList);
        }

        protected override void InsertItem(int index, IColor item)
        {
            _defaultList.Add(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, IColor item)
        {
            _defaultList[_defaultList.IndexOf(this[index])] = item;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            _defaultList.Remove(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            _defaultList.Clear();
            base.ClearItems();
        }

        private List<IColor> GetSortedList()
        {
            switch (_sortOrder.SortType)
            {
                case ColorSortOrderTypes.Default:
                    return _defaultList.ToList();
                case ColorSortOrderTypes.Name:
                    return _defaultList.OrderBy(color => color.DisplayName).ToList();
                case ColorSortOrderTypes.Category:
                    return _defaultList.OrderBy(color => color.Category).ToList();
                case ColorSortOrderTypes.Luminance:
                    return _defaultList.OrderBy(color => color.AutoColorValues.DisplayLab.L * -1).ToList();
                case ColorSortOrderTypes.Similarity:
                    return GetSimilarity();
                default:
                    throw new ApplicationException("Unhandled colorSortOrder.");
            }
        }

        /// <summary>
        /// As ColorList: starts at the first colour of the default order and keeps appending the
        /// closest of the remaining colours to the last one picked.
        /// </summary>
        private List<IColor> GetSimilarity()
        {
            var sourceList = _defaultList.Cast<Color>().ToList();
            var sortedList = new List<IColor>();
            if (sourceList.Count == 0)
                return sortedList;

            var similarUtility = InjectionContainerHolder.GetInstance<ISimilarUtility>();
            var baseColor = sourceList[0];
            sourceList.RemoveAt(0);
            sortedList.Add(baseColor);
            while (sourceList.Count > 0)
            {
                baseColor = similarUtility.GetClosestColor(baseColor, sourceList) ?? sourceList[0];
                sourceList.Remove(baseColor);
                sortedList.Add(baseColor);
            }
            return sortedList;
        }

        private void Rearrange(IList<IColor> orderedColors)
        {
            Items.Clear();
            foreach (var color in orderedColors)
            {
                Items.Add(color);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
