/*
 * Creates palette instances. Create stamps name, origin, type and the current time from the
 * date-time utility, and appends any supplied colours. The user and relation variants build on
 * Create. They set the column count and mark colour loading and colour-file-data loading as
 * already completed.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
    [InjectedSingleton]
    public class PaletteFactory : IPaletteFactory
    {
        /// <summary>
        /// Column count used for user palettes and for relation palettes that have no parent
        /// palette.
        /// </summary>
        public const int DefaultUserPaletteColumns = 5;
        public const int DefaultSystemPaletteColumns = 7;
        private readonly IDateTimeUtility _dateTimeUtility;

        public PaletteFactory(IDateTimeUtility dateTimeUtility)
        {
            _dateTimeUtility = dateTimeUtility;
        }

        public IPalette Create(string name, PaletteOrigins paletteOrigin, PaletteTypes paletteType, IList<IColor> colors = null)
        {
            var palette = new Palette
            {
                Name = name,
                PaletteOrigin = paletteOrigin,
                PaletteType = paletteType,
                CreatedDate = _dateTimeUtility.Now
            };

            // A null list yields an empty palette. Supplied colours are appended to Colors, not
            // swapped in as the list object.
            if (colors != null)
                palette.Colors.AddRange(colors);

            return palette;
        }

        public IPalette CreateUserPalette(string paletteName)
        {
            var userPalette = Create(paletteName, PaletteOrigins.UserCreated, PaletteTypes.User);
            userPalette.Columns = DefaultUserPaletteColumns;
            userPalette.ColorsLoadedStatus = ColorLoadOperationStatuses.CompletedSolidsAndTints;
            userPalette.ColorFileDataLoadStatus = OperationStatuses.Completed;

            return userPalette;
        }

        /// <summary>
        /// Passes a null sourcePalette.
        /// </summary>
        public Palette CreateRelationPalette(string name, Color sourceColor, Palette parentPalette, IList<Color> colors)
        {
            return CreateRelationPalette(name, sourceColor, parentPalette, null, colors);
        }

        /// <summary>
        /// A palette of colours related to sourceColor (harmony, variation, similar, mix). sourcePalette is the
        /// palette the colours were found in, when they were not computed; the layout follows the palette
        /// holding the source colour.
        /// </summary>
        public Palette CreateRelationPalette(string name, Color sourceColor, Palette parentPalette, Palette sourcePalette, IList<Color> colors)
        {
            // The cast relies on Create returning a concrete Palette. colors must not be null,
            // because LINQ Cast throws ArgumentNullException on a null source.
            var palette = (Palette)Create(name, PaletteOrigins.NotSet, PaletteTypes.RelationsPalette, colors.Cast<IColor>().ToList());
            palette.SourceColor = sourceColor;
            palette.SourcePalette = sourcePalette;
            palette.SourceColorParentPalette = parentPalette;
            // The layout follows the parent palette: a parent with 7 columns gives 7, and no
            // parent gives 5.
            palette.Columns = parentPalette != null ? parentPalette.Columns : DefaultUserPaletteColumns;
            palette.ColorsLoadedStatus = ColorLoadOperationStatuses.CompletedSolidsAndTints;
            palette.ColorFileDataLoadStatus = OperationStatuses.Completed;

            return palette;
        }
    }
}
