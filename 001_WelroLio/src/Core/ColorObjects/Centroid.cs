/*
 * Immutable named color point holding one D50 Lab value, a number, a name and category, and their
 * localized forms. The constructor rejects a Lab value not under the default D50 illuminant and
 * null localized strings, then stores the Lab in ColorValues.
 */
using System;
using System.ComponentModel;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.ColorObjects
{
	[ImmutableObject(true)]
	public class Centroid : ColorAutoValueBase
	{
		private readonly int _centroidNumber;

		public Centroid(int centroidNumber, string name, string category, string localizedName, string localizedCategory, ColorValueLab d50Lab)
		{
			if (d50Lab.IlluminantColor != IlluminantStateTracker.DefaultD50Illuminant)
			{
				throw new ArgumentException("Centroid Lab color has to be default D50/2.", "d50Lab");
			}
			if (localizedName == null)
			{
				throw new ArgumentException("Localized values cannot be null", "localizedName");
			}
			if (localizedCategory == null)
			{
				throw new ArgumentException("Localized values cannot be null", "localizedCategory");
			}

			_centroidNumber = centroidNumber;
			Name = name;
			Category = category;
	
			LocalizedName = localizedName;
			LocalizedCategory = localizedCategory;

			ColorValues.Add(d50Lab);
		}

		/// <summary>
		/// Returns the stored number instead of the base computation, which looks up a centroid
		/// from the color's Lab.
		/// </summary>
		public override int CentroidNumber
		{
			get { return _centroidNumber; }
		}

		public string Category { get; private set; }

		public string LocalizedName { get; private set; }

		public string LocalizedCategory { get; private set; }
	}
}
