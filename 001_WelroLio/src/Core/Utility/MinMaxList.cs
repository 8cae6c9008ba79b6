/*
 * A list of ints that also tracks bounds through Add and AddRange. The bounds start at
 * int.MaxValue for the minimum and int.MinValue for the maximum, so on a new or cleared list
 * MinValue is greater than MaxValue. GetList returns a copy, while the indexer reads the live
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelroLio.Core.Utility
{
    public class MinMaxList
    {
        private int _minValue;
        private int _maxValue;
        private readonly List<int> _list;

        public MinMaxList()
        {
            // Runs before the list is created; it only sets the two bound fields.
            ResetMinMax();
            _list = new List<int>();
        }

        private void ResetMinMax()
        {
            _minValue = int.MaxValue;
            _maxValue = int.MinValue;
        }

        public bool Contains(int value)
        {
            return _list.Contains(value);
        }

        public void Add(int value)
        {
            _list.Add(value);
            UpdateMinMax(value);
        }

        private void UpdateMinMax(int value)
        {
            if (_minValue > value)
            {
                _minValue = value;
            }
            if (_maxValue < value)
            {
                _maxValue = value;
            }
        }

        /// <summary>
        /// Adds every value from startValue to endValue inclusive, so 3 to 5 adds 3, 4 and 5. The
        /// bounds are widened using only the two ends.
        /// </summary>
        public void AddRange(int startValue, int endValue)
        {
            for (var i = startValue; i <= endValue; i++)
            {
                _list.Add(i);
            }
            if (_minValue > startValue)
            {
                _minValue = startValue;
            }
            if (_maxValue < endValue)
            {
                _maxValue = endValue;
            }
        }

        public void Remove(int value)
        {
            _list.Remove(value);
            UpdateMinMax(value);
        }

        public int Count { get { return _list.Count; } }
        public int MinValue { get { return _minValue; } }
        public int MaxValue { get { return _maxValue; } }

        public void Clear()
        {
            _list.Clear();
            // Restores the starting bounds, so MinValue and MaxValue again read int.MaxValue and
            // int.MinValue.
            ResetMinMax();
        }

        public int this[int index]
        {
            get { return _list[index]; }
        }

        public List<int> GetList()
        {
            // ToList makes a copy, so edits to the result leave this list unchanged.
            return _list.ToList();
        }
    }
}
