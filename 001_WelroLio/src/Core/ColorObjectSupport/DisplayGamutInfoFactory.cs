using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;

namespace WelroLio.Core.ColorObjectSupport
{
	/// <summary>
	/// This is a main method for creating DisplayGamutInfo objects, and we want to control the number of existing
	/// instances; therefore singleton and not transient
	/// </summary>
	[InjectedSingleton]
	public class DisplayGamutInfoFactory : IDisplayGamutInfoFactory
	{
		private readonly IProfileUtility _profileUtility;

		public DisplayGamutInfoFactory(IProfileUtility profileUtility)
		{
			_profileUtility = profileUtility;
		}

		/// <summary>
		/// Out-of-gamut is decided once here and stored on the returned info, so a later profile
		/// change does not update it.
		/// </summary>
		public DisplayGamutInfo CreateDisplayGamutInfo(int displayIndex, DeltaETolerance deltaETolerance, ColorValueLab colorValueLab)
		{
			var isOutOfDisplayGamut = _profileUtility.IsLabValueOutOfDisplayGamut(displayIndex, deltaETolerance, colorValueLab.L, colorValueLab.A, colorValueLab.B);
			return new DisplayGamutInfo(displayIndex, deltaETolerance, colorValueLab, isOutOfDisplayGamut);
		}
	}
}
