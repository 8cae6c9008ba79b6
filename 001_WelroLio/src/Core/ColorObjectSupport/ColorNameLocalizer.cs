/*
 * Translates color names and categories through two resource lookups, falling back to the input
 * text when no entry exists. The Color overloads overwrite a color's Name and Category in place
 * with the result.
 */
using System.Resources;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Strings;
using StructureMap;

namespace WelroLio.Core.ColorObjectSupport {
    [InjectedSingleton]
    public class ColorNameLocalizer : IColorNameLocalizer {
        private readonly ResourceManager _nameResourceManager;
        private readonly ResourceManager _categoryResourceManager;

        [DefaultConstructor]
        public ColorNameLocalizer() : this(ColorNames.ResourceManager, ColorCategories.ResourceManager) {
        }

        /// <summary>
        /// Names and categories are read from separate resource sets; the parameterless constructor
        /// passes the static ColorNames and ColorCategories managers.
        /// </summary>
        public ColorNameLocalizer(ResourceManager nameResourceManager, ResourceManager categoryResourceManager) {
            _nameResourceManager = nameResourceManager;
            _categoryResourceManager = categoryResourceManager;
        }

        public string LocalizeColorName(string name) {
            if (name == null) return null;
            
            // Lookup keys use underscores in place of spaces and slashes; e.g. "Light Blue/Green"
            // is looked up as "Light_Blue_Green".
            var normalizedName = name.Replace(" ", "_").Replace("/", "_");

            var translatedName = _nameResourceManager.GetString(normalizedName, ColorNames.Culture);
            // With no resource entry, the original unnormalized text is returned, so unknown names
            // pass through unchanged.
            return translatedName 
                ?? name; 
        }

        public string LocalizeColorCategory(string category) {
            if (category == null) return null;

            var normalizedCategory = category.Replace(" ", "_").Replace("/", "_");
            var translatedCategory = _categoryResourceManager.GetString(normalizedCategory, ColorCategories.Culture);
            return translatedCategory 
                ?? category;
        }

        /// <summary>
        /// Both overloads need a non-null Color; a null Name or Category stays null because the
        /// string versions return null for null input.
        /// </summary>
        public void LocalizeColorNameAndCategory(Color color) {
            LocalizeColorName(color);
            LocalizeColorCategory(color);
        }

        public void LocalizeColorName(Color color) {
            color.Name = LocalizeColorName(color.Name);
        }

        public void LocalizeColorCategory(Color color) {
            color.Category = LocalizeColorCategory(color.Category);
        }
    }
}
