/*
 * Builds and caches named color centroids from the native color wrapper. On first access, centroid
 * numbers 1 through 267 are each turned into a D50 Lab value, resolved to a name and category,
 * localized, and stored by number; later calls reuse that dictionary. GetClosestCentroid resolves
 * any D50/2 Lab color to a centroid number and returns the cached centroid with that number.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;

namespace WelroLio.Core.ColorUtility
{
	[InjectedSingleton]
	public class CentroidProvider : ICentroidProvider
	{
		private readonly IPrismWrapper _prismWrapper;
		private readonly IColorValueFactory _colorValueFactory;
		private readonly IColorNameLocalizer _colorNameLocalizer;

		/// <summary>
		/// Null until CentroidDictionary is first read, which fills it once.
		/// </summary>
		private Dictionary<int, Centroid> _centroids;

		public CentroidProvider(IPrismWrapper prismWrapper, IColorValueFactory colorValueFactory, IColorNameLocalizer colorNameLocalizer)
		{
			_prismWrapper = prismWrapper;
			_colorValueFactory = colorValueFactory;
			_colorNameLocalizer = colorNameLocalizer;
		}

		public List<Centroid> Centroids
		{
			// Each read returns a new list, so a caller changing it does not touch the cache.
			get { return CentroidDictionary.Values.ToList(); }
		}

		private Dictionary<int, Centroid> CentroidDictionary
		{
			get { return _centroids ?? (_centroids = GetCentroids()); }
		}

		private Dictionary<int, Centroid> GetCentroids()
		{
			var newCentroids = new Dictionary<int, Centroid>();

			for(int centroidNumber = 1; centroidNumber <= 267; centroidNumber++)
			{
				double[] l50AB2Centroid = _prismWrapper.GetCentroidLabColor(centroidNumber);
				// The wrapper's three components are taken in order as the L, a and b of a
				// generated D50 Lab value.
				ColorValueLab d50Lab = (ColorValueLab)_colorValueFactory.CreateD50Lab(ColorValueGenerated.Yes, l50AB2Centroid[0], l50AB2Centroid[1], l50AB2Centroid[2]);
				int resolvedNumber;
				string name;
				string category;
				// The number resolved from the Lab value is kept apart from the loop variable, so
				// each queried centroid is stored under its own number.
				_prismWrapper.GetCentroidInformationFromLab(d50Lab.L, d50Lab.A, d50Lab.B, out resolvedNumber, out name, out category);
				string localName = _colorNameLocalizer.LocalizeColorName(name);
				string localCategory = _colorNameLocalizer.LocalizeColorCategory(category);
				// The centroid keeps both the original and the localized name and category.
				var centroid = new Centroid(centroidNumber, name, category, localName, localCategory, d50Lab);
				newCentroids.Add(centroidNumber, centroid);
			}

			return newCentroids;
		}

		public bool HasCentroid(int centroidNumber)
		{
			return CentroidDictionary.ContainsKey(centroidNumber);
		}

		public Centroid GetCentroid(int centroidNumber)
		{
			return CentroidDictionary[centroidNumber];
		}

		public Centroid GetClosestCentroid(ColorValueLab d50Lab)
		{
			// Colors under any other illuminant or observer are rejected with ArgumentException
			// instead of being converted.
			if(d50Lab.IlluminantColor.IlluminantType != IlluminantTypes.D50 ||
			   d50Lab.IlluminantColor.Observer != ObserverTypes.Two)
			{
				throw new ArgumentException("Lab color has to be default D50/2 for centroid determination.");
			}

			int centroidNumber;
			string name;
			string category;
			_prismWrapper.GetCentroidInformationFromLab(d50Lab.L, d50Lab.A, d50Lab.B, out centroidNumber, out name, out category);
			// A resolved number outside the cached set yields null instead of a lookup exception.
			if(!HasCentroid(centroidNumber))
			{
				return null;
			}

			return GetCentroid(centroidNumber);
		}
	}
}
