/*
 * Builds "similar colour" relation palettes for a source colour by searching each supporting
 * palette for up to five colours within a delta E of 0 to 10 of the source. The class fills in the
 * base worker's hooks. ConfigureWorker caches whether the source colour's display name carries the
 * ZENVIRA prefix. GetTotalWorkUnits yields one unit per supporting palette. DoWorkUnit handles one
 * palette by index and returns null when that palette is skipped or has no matches. DoWorkUnit
 * reads the cached prefix flag, so it relies on ConfigureWorker having run for the current source
 * colour.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Relations
{
    [InjectedSingleton]
    public class SimilarRelationWorker : BaseRelationWorker, ISimilarRelationWorker
    {
        /// <summary>
        /// Upper bound on how many matches GetClosestColorsToColor may return for one palette.
        /// </summary>
        private const int MaxSimilarColorsToFind = 5;
        /// <summary>
        /// Together with MaxDeltaE this bounds the colour-difference window passed to the search,
        /// so only colours between 0 and 10 delta E from the source are candidates.
        /// </summary>
        private const double MinDeltaE = 0;
        private const double MaxDeltaE = 10;

        private readonly ISimilarUtility _similarUtility;
        
        private readonly IPaletteFactory _paletteFactory;
        /// <summary>
        /// When false, palettes are searched only if their ZENVIRA prefix matches the source
        /// colour's.
        /// </summary>
        private readonly bool _isZenviraCrossBridgingAllowed;

        /// <summary>
        /// Set per source colour by ConfigureWorker and compared with each palette's prefix flag in
        /// DoWorkUnit when cross-bridging is off.
        /// </summary>
        private bool _colorNameHasZenviraPrefix;

        public SimilarRelationWorker(ISimilarUtility similarUtility, IPaletteFactory paletteFactory, IAppLevelModel appLevelModel)
        {
            _similarUtility = similarUtility;
            _paletteFactory = paletteFactory;

            // Read once at construction, so the cross-bridging setting stays fixed for the life of
            // this singleton.
            _isZenviraCrossBridgingAllowed = appLevelModel.IsZenviraCrossBridgingAllowed;
        }

        protected override void ConfigureWorker()
        {
            _colorNameHasZenviraPrefix = SourceColor.DisplayNameHasZenviraPrefix;
        }

        protected override int GetTotalWorkUnits()
        {
            return SupportingPalettes.Count;
        }

        protected override Palette DoWorkUnit(int currentWorkIndex)
        {
            var currentPalette = SupportingPalettes[currentWorkIndex];
            // A palette whose prefix state differs from the source colour's yields no relation
            // palette at all. For example, a ZENVIRA source colour skips every non-ZENVIRA palette
            // unless cross-bridging is allowed.
            if (!_isZenviraCrossBridgingAllowed && currentPalette.NameHasZenviraPrefix != _colorNameHasZenviraPrefix)
            {
                return null;
            }

            var similarColors = _similarUtility.GetClosestColorsToColor(SourceColor, currentPalette, MinDeltaE, MaxDeltaE, MaxSimilarColorsToFind);
            if (similarColors.Count > 0)
            {
                // The matches are passed through Clone(true) into a fresh list before the factory
                // builds the relation palette from it.
                var clonedColors = new System.Collections.Generic.List<Color>();
                foreach (var eachColor in similarColors)
                {
                    clonedColors.Add(eachColor.Clone(true));
                }

                // The new palette takes the searched palette's name and is tied to the source
                // colour, the parent palette and the searched palette.
                var similarPalette = _paletteFactory.CreateRelationPalette(currentPalette.Name, SourceColor, ParentPalette, currentPalette, clonedColors);
                return similarPalette;
            }

            return null;
        }
    }
}
