using System;
using System.Collections;
using System.Collections.Generic;

namespace WelroLio.Core.ColorObjects
{
	/// <summary>
	/// Generic implementation to provide a sorted list of colors by delta e.
	/// </summary>
	public class ColorDeltaEList<T> where T : ColorAutoValueBase
	{
		private static readonly IComparer DefaultComparer = new System.Collections.Comparer(System.Globalization.CultureInfo.InvariantCulture);

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ColorDeltaEList()
		{
			_colorList = new List<T>();
			_indexToDeltaEList = new Dictionary<int, double>();
		}

		#endregion

		#region Public Interface

		/// <summary>
		/// Adds a color/deltae mapping to the list
		/// </summary>
		/// <param name="color"></param>
		/// <param name="deltaE"></param>
		public void Add(T color, double deltaE)
		{
			// The delta e is keyed by the position the color is about to take, so it must be
			// stored before the color is appended.
			_indexToDeltaEList.Add(_colorList.Count, deltaE);
			_colorList.Add(color);
		}

		/// <summary>
		/// Does a compare of color pair's delta e and/or their centroid numbers assigned during collection
		/// </summary>
		/// <param name="color1"></param>
		/// <param name="color2"></param>
		/// <returns></returns>
		private int CompareDeltaEAndCentroid(T color1, T color2)
		{
			// IndexOf finds the first match, so a color added twice is always compared using its
			// first delta e.
			var color1Index = _colorList.IndexOf(color1);
			var color2Index = _colorList.IndexOf(color2);

			var deltaE1 = _indexToDeltaEList[color1Index];
			var deltaE2 = _indexToDeltaEList[color2Index];

			var result = DefaultComparer.Compare(deltaE1, deltaE2);

			if (result == 0)
			{
				// Ties in delta e fall back to centroid number to keep the order stable between
				// runs.
				result = DefaultComparer.Compare(color1.CentroidNumber, color2.CentroidNumber);
			}

			return result;
		}

		/// <summary>
		/// Sorts the colors by delta e and returns the colors from start index to end index inclusive
		/// </summary>
		public List<T> SortAndGetRange(int startIndex, int endIndex)
		{
			var result = new List<T>(_colorList);

			result.Sort(CompareDeltaEAndCentroid);

			var finalResult = new List<T>();
			
			// Make sure the end index does not go past the last item
			var sortedListEndIndex = Math.Min(result.Count - 1, endIndex);

			// full range to process
			for (var i = startIndex; i <= sortedListEndIndex; i++)
			{
				finalResult.Add(result[i]);
			}

			return finalResult;
		}
		
		#endregion

		#region Private Members
		
		private readonly List<T> _colorList;
		private readonly Dictionary<int, double> _indexToDeltaEList;

		#endregion
	}
}
