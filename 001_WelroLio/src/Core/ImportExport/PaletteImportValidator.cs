using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Singleton validator of <see cref="Palette"/> information being imported into WelroLio.
    /// </summary>
    [InjectedSingleton]
    public class PaletteImportValidator : IPaletteImportValidator
    {
        private readonly IPaletteDictionary _paletteDictionary;
        private readonly IImportErrorCollector _errorCollector;
        private readonly IShortNameCleaner _shortNameCleaner;
        private readonly IColorNameLocalizer _colorNameLocalizer;

        public PaletteImportValidator(IPaletteDictionary paletteDictionary,
            IImportErrorCollector errorCollector,
            IShortNameCleaner shortNameCleaner,
            IColorNameLocalizer colorNameLocalizer)
        {
            _paletteDictionary = paletteDictionary;
            _errorCollector = errorCollector;
            _shortNameCleaner = shortNameCleaner;
            _colorNameLocalizer = colorNameLocalizer;
        }

        /// <summary>
        /// Ensures all of the the specified palettes are valid.  Clears error collector, then embeds and caches error messages as it finds them.
        /// </summary>
        /// <param name="palettes">Collection of palettes to be validated.</param>
        public void Validate(IEnumerable<Palette> palettes)
        {
            _errorCollector.Clear();

            foreach (Palette eachPalette in palettes)
            {
                ValidateAfterErrorClear(eachPalette);
            }
        }

        /// <summary>
        /// Ensures if the specified palette is valid.  Clears error collector, then embeds and caches error messages as it finds them.
        /// </summary>
        /// <param name="palette">The palette to be validated.</param>
        public void Validate(Palette palette)
        {
            _errorCollector.Clear();
            ValidateAfterErrorClear(palette);
        }

        /// <summary>
        /// Order matters: the palette ID is fixed before colors are touched, and the palette short
        /// name is cleaned before color names are processed.
        /// </summary>
        private void ValidateAfterErrorClear(Palette palette)
        {
            SetUniquePaletteId(palette);
            _shortNameCleaner.CleanShortName(palette);
            ValidateColors(palette);
        }

        /// <summary>
        /// A blank or whitespace-only ID gets a fresh ID without a dictionary check; any other ID
        /// is regenerated until the palette dictionary no longer contains it.
        /// </summary>
        private void SetUniquePaletteId(NamedIdentifiedObjectBase palette)
        {
            // Several xF2 files have missing object ID's, which we now define to be an error.
            // We know the file can be imported, so we'll attempt to fix what we can.
            if (string.IsNullOrEmpty(palette.ObjectId) || palette.ObjectId.Trim().Length == 0)
            {
                palette.ObjectId = IdGenerator.GenerateNewId();
                return;
            }

            // Don't risk having a duplicate that we know of.
            while (_paletteDictionary.ContainsPalette(palette.ObjectId))
            {
                palette.ObjectId = IdGenerator.GenerateNewId();
            }
        }

        private void ValidateColors(Palette palette)
        {
            var colors = palette.Colors;
            // Walks the list from the end; each color is checked against all others, so of two
            // colors sharing an ID, the later one is given the new ID first and the earlier one
            // then keeps the original.
            for (int eachIndex = colors.Count - 1; eachIndex >= 0; eachIndex--)
            {
                var eachColor = (Color)colors[eachIndex];

                SetColorStringBasedFields(palette, eachColor);
            }
        }

        private void SetColorStringBasedFields(Palette palette, Color color)
        {
            SetUniqueColorId(palette, color);
            ProcessColorName(color);
            color.SetCategoryFromCentroid();
        }

        /// <summary>
        /// Uniqueness is checked only within this palette, not across palettes.
        /// </summary>
        private void SetUniqueColorId(Palette palette, NamedIdentifiedObjectBase color)
        {
            // Several xF2 files have missing object ID's, which we now define to be an error.
            // We know the file can be imported, so we'll attempt to fix what we can.
            if (string.IsNullOrEmpty(color.ObjectId) || color.ObjectId.Trim().Length == 0)
            {
                color.ObjectId = IdGenerator.GenerateNewId();
                return;
            }

            // Don't risk having a duplicate.
            while (palette.Colors.Count(eachColor => eachColor != color && eachColor.ObjectId == color.ObjectId) > 0)
            {
                _errorCollector.AddError(false, palette.Name, string.Format(Resources.PaletteImportValidator_DuplicateColorID, color.Name));
                color.ObjectId = IdGenerator.GenerateNewId();
            }
        }

        /// <summary>
        /// The name is filled from the centroid before cleaning so the short name is built from a
        /// real name.
        /// </summary>
        private void ProcessColorName(Color color)
        {
            // This color had no name.  To preserve correct ShortName format, we need to now set it to a filled-in Name value.
            if (string.IsNullOrEmpty(color.Name))
            {
                color.SetNameFromCentroid();
            }

            // If color name checking requested a change, localize our newly created/updated name.
            if (!_shortNameCleaner.CleanShortName(color))
            {
                _colorNameLocalizer.LocalizeColorName(color);
            }
        }
    }
}
