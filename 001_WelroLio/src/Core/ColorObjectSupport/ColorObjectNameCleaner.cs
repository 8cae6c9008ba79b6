using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjectSupport
{
    /// <summary>
    /// Strips out the leading "ZENVIRA" word when presenting a palette name
    /// </summary>
    [InjectedSingleton]
    public class ColorObjectNameCleaner : IColorObjectNameCleaner
    {
        public string GetCleanShortName(IPalette palette)
        {
            // When the name has no space, IndexOf returns -1 and Substring(0) returns the whole
            // name.
            if (palette.NameStartsWithZenvira)
            {
                var iSpacePosition = palette.Name.IndexOf(' ');
                var shortName = palette.Name.Substring(iSpacePosition + 1);
                return shortName;
            }

            return palette.Name;
        }
    }
}
