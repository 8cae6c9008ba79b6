/*
 * Fetches strings from a ResourceManager, with culture defaulting to null, and localized names for
 * two separate color space types.
 */
using System.Globalization;
using System.Resources;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Interop;

namespace WelroLio.Core.Utility
{
	public interface ILocalizedStringUtility
	{
		string GetLocalizedString(ResourceManager resourceManager, string key, CultureInfo culture = null);
		/// <summary>
		/// Takes a keyFormat and a value in place of a plain key.
		/// </summary>
		string GetLocalizedString(ResourceManager resourceManager, string keyFormat, object value, CultureInfo culture = null);
		string GetLocalizedColorSpaceName(ColorSpaces colorSpace);
		string GetLocalizedColorSpaceName(XRColorSpace colorSpace);
	}
}
