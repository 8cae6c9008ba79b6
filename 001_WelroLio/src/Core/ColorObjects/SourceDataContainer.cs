/*
 * Holds one set of spectral source data together with the name and type of where it came from. The
 * constructor sets all three values, and they cannot be changed afterwards. ToString shows the
 * origin name.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
	public class SourceDataContainer : ISourceDataContainer
	{
		public SourceDataContainer(string dataOriginName, SourceDataOriginTypes dataOriginType, IColorValueSpectral spectral)
		{
			DataOriginName = dataOriginName;
			DataOriginType = dataOriginType;
			Spectral = spectral;
		}

		#region Properties

		public string DataOriginName { get; private set; }

		public override string ToString()
		{
			return DataOriginName;
		}

		public SourceDataOriginTypes DataOriginType { get; private set; }

		public IColorValueSpectral Spectral { get; private set; }

		#endregion

		#region ICloneable functions

		object ICloneable.Clone()
		{
			return Clone();
		}

		public ISourceDataContainer Clone()
		{
			// MemberwiseClone copies the fields, so the copy points to the same Spectral object as
			// the original.
			var result = (SourceDataContainer)MemberwiseClone();
			return result;
		}
		#endregion
	}
}
