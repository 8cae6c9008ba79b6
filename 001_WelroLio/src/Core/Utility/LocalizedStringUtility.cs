/*
 * Looks up strings in resource managers for a given culture, falling back to the current thread
 * culture from the injected culture utility, and builds color-space display names from keys shaped
 * like ColorSpace_<name>.
 */
using System.Globalization;
using System.Resources;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Properties;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class LocalizedStringUtility : ILocalizedStringUtility
    {
        #region Constructor(s)

        public LocalizedStringUtility(ICultureUtility cultureUtility)
        {
            _cultureUtility = cultureUtility;
        }

        #endregion // Constructor(s)

        #region Member Variables
        private const string DisplayNameResourceKeyFormat = "ColorSpace_{0}";

        private readonly ICultureUtility _cultureUtility;
        #endregion

        #region Public Methods

        /// <summary>
        /// A null culture means the current thread culture; ResourceManager.GetString returns null
        /// when no resource has the key.
        /// </summary>
        public string GetLocalizedString(ResourceManager resourceManager, string key, CultureInfo culture = null)
        {
            if (culture == null)
            {
                culture = _cultureUtility.CurrentThreadCulture;
            }

            return resourceManager.GetString(key, culture);
        }

        /// <summary>
        /// The value's text replaces {0} in keyFormat, so "ColorSpace_{0}" with a value whose
        /// ToString is "Lab" looks up "ColorSpace_Lab"; a null value throws.
        /// </summary>
        public string GetLocalizedString(ResourceManager resourceManager, string keyFormat, object value, CultureInfo culture = null)
        {
            var key = string.Format(keyFormat, value.ToString());
            return GetLocalizedString(resourceManager, key, culture);
        }


        public string GetLocalizedColorSpaceName(ColorSpaces colorSpace)
        {
            return GetLocalizedColorSpaceName(colorSpace.ToString());
        }

        public string GetLocalizedColorSpaceName(XRColorSpace colorSpace)
        {
            return GetLocalizedColorSpaceName(colorSpace.ToString());
        }

        /// <summary>
        /// Both enum overloads pass the enum member name here; when no resource matches, that raw
        /// name is returned instead of null.
        /// </summary>
        private string GetLocalizedColorSpaceName(string colorSpaceName)
        {
            var key = string.Format(DisplayNameResourceKeyFormat, colorSpaceName);
            var localizedName = GetLocalizedString(Resources.ResourceManager, key, null);
            return localizedName ?? colorSpaceName;
        }
        #endregion
    }
}
