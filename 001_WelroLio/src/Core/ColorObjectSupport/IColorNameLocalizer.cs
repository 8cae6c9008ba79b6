/*
 * Translates color names and categories. The string overloads return the localized text, while the
 * overloads that take a Color return nothing.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjectSupport
{
    public interface IColorNameLocalizer
    {
        string LocalizeColorName(string name);
        string LocalizeColorCategory(string category);

        void LocalizeColorNameAndCategory(Color color);
        void LocalizeColorName(Color color);
        void LocalizeColorCategory(Color color);
    }
}
