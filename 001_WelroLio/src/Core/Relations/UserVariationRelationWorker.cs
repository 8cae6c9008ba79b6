using System.Collections.Generic;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Properties;

namespace WelroLio.Core.Relations
{
    [InjectedSingleton]
    public class UserVariationRelationWorker : BaseRelationWorker, IUserVariationRelationWorker
    {
        /// <summary>
        /// Mix steps requested between the source and each history color. GetStepColors thins the
        /// result to about six colors.
        /// </summary>
        private const int NeighborColorVariationSteps = 25;

        private readonly IColorMixer _colorMixer;
        private readonly IPaletteFactory _paletteFactory;
        private readonly IAutoBridgeToProcessor _autoBridgeToProcessor;

        private readonly IUserVariationCollection _historyColors;

        public UserVariationRelationWorker(IColorMixer colorMixer, IPaletteFactory paletteFactory, IAutoBridgeToProcessor autoBridgeToProcessor)
        {
            _colorMixer = colorMixer;
            _autoBridgeToProcessor = autoBridgeToProcessor;
            _paletteFactory = paletteFactory;

            _historyColors = InjectionContainerHolder.GetInstance<IUserVariationCollection>();
        }

        protected override void ConfigureWorker()
        {
            // This runs before the work units are counted. When the source is not a duplicate, it
            // sits at index 0, which DoWorkUnit skips. A duplicate source is not added, so index 0
            // is then an older color.
            _historyColors.AddColor(SourceColor);
        }

        protected override int GetTotalWorkUnits()
        {
            // currentWorkIndex 0 is for the source color, so we need an additional unit of work
            return _historyColors.Count + 1;
        }

        /// <summary>
        /// Index 0 and the extra last unit (index Count) both fall through and return null.
        /// </summary>
        protected override Palette DoWorkUnit(int currentWorkIndex)
        {
            // full doWork unit for each neighbor item in this list
            if (currentWorkIndex < _historyColors.Count && // less than count so that it is a valid index
                currentWorkIndex > 0 ) // we don't want any neighbors for index 0, the source color
            {
                Color centroid = _historyColors[currentWorkIndex];
                List<Color> mixedColors = _colorMixer.GetMixedColors(SourceColor, centroid, NeighborColorVariationSteps);
                if (mixedColors.Count == 0)
                {
                    // we didn't get any results, so skip to the next item
                    return null;
                }

                // For example, 25 mixed colors give 25 / 6 = 4 in integer division. Every fourth
                // color from index 4 is kept (4, 8, 12, 16, 20, 24), giving six colors.
                List<Color> stepColors = GetStepColors(mixedColors);

                string paletteName = string.Format(Resources.VariationUtility_Towards__0_, centroid.Centroid.LocalizedName);
                Palette palette = _paletteFactory.CreateRelationPalette(paletteName, SourceColor, ParentPalette, stepColors);

                // add the source color to be the first color in the palette
                if (palette != null)
                {
                    palette.Colors.Insert(0, CloneSourceColor());

                    _autoBridgeToProcessor.ApplyAutoBridgeToSettings(palette);
                }

                return palette;
            }

            return null;
        }

        private static List<Color> GetStepColors(IList<Color> variationColors)
        {
            var colors = new List<Color>(variationColors);

            // Lists of six or fewer colors come back as an unchanged copy.
            if (variationColors.Count > UserVariationCollection.MaxNumberStepsVariation)
            {
                var rebinShare = variationColors.Count/UserVariationCollection.MaxNumberStepsVariation;
                decimal rebin = decimal.Round(rebinShare);
                var colorsInRebin = decimal.ToInt32(rebin);


                colors.Clear();
                for (int i = colorsInRebin; i < variationColors.Count; i += colorsInRebin)
                {
                    colors.Add(variationColors[i]);
                }
            }

            return colors;
        }

        /// <summary>
        /// True only when at least one color besides the most recent is stored.
        /// </summary>
        public bool HasHistoryColors
        {
            get { return _historyColors.Count > 1; }
        }
    }
}
