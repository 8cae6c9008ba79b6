/*
 * Wraps a List<Palette> as an IList<Palette> and adds helpers to search by palette type, sort by
 * name and tell every palette that a color changed. The mutating members are virtual, so a
 * subclass can intercept adds, inserts and removals, while the indexer setter and CopyTo write to
 * the inner list directly.
 */
using System.Collections;
using System.Collections.Generic;

namespace WelroLio.Core.ColorObjects
{
    public class PaletteList : IList<Palette>
    {
        #region Fields

        private readonly List<Palette> _list;

        #endregion // Fields

        #region Constructors

        public PaletteList()
        {
            _list = new List<Palette>();
        }

        #endregion // Constructors

        #region ToString
        public override string ToString()
        {
            return string.Format("{0} palette(s)", _list.Count);
        }
        #endregion // ToString

        #region Helpers
        /// <summary>
        /// Scans the palettes in order and stops at the first match; an empty list returns false.
        /// </summary>
        public bool ContainsPaletteOfType(PaletteTypes paletteType)
        {
            foreach (var palette in this)
            {
                if (palette.PaletteType == paletteType)
                    return true;
            }
            return false;
        }
        #endregion // Helpers

        #region Notify Color Changed
        /// <summary>
        /// Calls NotifyColorChanged on each palette in list order through the shared extension
        /// method.
        /// </summary>
        public void NotifyColorChanged()
        {
            PaletteListExtensions.NotifyColorChanged(this);
        }
        #endregion // Notify Color Changed

        #region Sorting
        /// <summary>
        /// Sorts the inner list in place by Name using string.Compare, so the result depends on the
        /// current culture.
        /// </summary>
        public void SortByName()
        {
            _list.SortByPaletteName();
        }
        #endregion // Sorting

        #region IList<Palette> Members
        public int IndexOf(Palette item)
        {
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Virtual, like Add, Remove, RemoveAt and Clear, so a subclass can react to changes; the
        /// indexer setter is not virtual and bypasses such overrides.
        /// </summary>
        public virtual void Insert(int index, Palette item)
        {
            _list.Insert(index, item);
        }

        public virtual void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public Palette this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; }
        }
        #endregion // IList<Palette> Members

        #region ICollection<Palette> Members
        public virtual void Add(Palette item)
        {
            _list.Add(item);
        }

        public virtual void Clear()
        {
            _list.Clear();
        }

        public bool Contains(Palette item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(Palette[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public virtual bool Remove(Palette item)
        {
            return _list.Remove(item);
        }
        #endregion // ICollection<Palette> Members

        #region IEnumerable<Palette> Members
        public IEnumerator<Palette> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion // IEnumerable<Palette> Members
    }
}
