/*
 * Fluent helpers that set the name, or the name and category, on the given color itself and return
 * that same instance for chaining.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjectSupport
{
    public static class ColorExtensions
    {
        public static Color WithName(this Color color, string name)
        {
            color.Name = name;
            return color;
        }

        public static Color WithNameAndCategory(this Color color, string name, string category)
        {
            color.Name = name;
            color.Category = category;
            return color;
        }
    }
}
