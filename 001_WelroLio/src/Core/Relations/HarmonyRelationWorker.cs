/*
 * Builds the five harmony palettes for a source color, one per work unit: monochromatic,
 * analogous, split complement, triadic and complement. Each builder reads the source's display LCh
 * and asks the prism wrapper for one or two related LCh triples. It turns those triples into
 * generated colors under the source's illuminant and hands them to the palette factory. Every
 * palette then gets a clone of the source inserted at position 0 before the auto-bridge processor
 * runs, so the source leads and the processor sees the finished color list. SourceColor and
 * ParentPalette are read from the base worker on each call.
 */
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Properties;
using System;
using System.Collections.Generic;

namespace WelroLio.Core.Relations
{
    /// <summary>
    /// Holds no state of its own beyond the four injected services, so nothing carries over from
    /// one work unit to the next inside this class.
    /// </summary>
    [InjectedSingleton]
    public class HarmonyRelationWorker : BaseRelationWorker, IHarmonyRelationWorker
    {
        private readonly IPrismWrapper _prismWrapper;
        private readonly IPaletteFactory _paletteFactory;
        private readonly IColorFactory _colorFactory;
        private readonly IAutoBridgeToProcessor _autoBridgeToProcessor;

        public HarmonyRelationWorker(IPrismWrapper prismWrapper, IPaletteFactory paletteFactory, IColorFactory colorFactory, IAutoBridgeToProcessor autoBridgeToProcessor)
        {
            _prismWrapper = prismWrapper;
            _paletteFactory = paletteFactory;
            _colorFactory = colorFactory;
            _autoBridgeToProcessor = autoBridgeToProcessor;
        }

        /// <summary>
        /// The count must match the switch in DoWorkUnit: indexes 0 to 4 each map to one harmony
        /// type, and an index the switch does not list falls through to the exception.
        /// </summary>
        protected override int GetTotalWorkUnits()
        {
            return 5;
        }

        protected override Palette DoWorkUnit(int currentWorkIndex)
        {
            // Index order fixes palette order: 0 monochromatic, 1 analogous, 2 split complement, 3
            // triadic, 4 complement; any other index, such as 5 or -1, throws.
            switch (currentWorkIndex)
            {
                case 0:
                    return CreateMonochromaticPalette(SourceColor, ParentPalette);
                case 1:
                    return CreateAnalogousPalette(SourceColor, ParentPalette);
                case 2:
                    return CreateSplitComplementPalette(SourceColor, ParentPalette);
                case 3:
                    return CreateTriadicPalette(SourceColor, ParentPalette);
                case 4:
                    return CreateComplementPalette(SourceColor, ParentPalette);
                default:
                    throw new ArgumentException("Invalid work index specified.");
            }
        }

        private Palette CreateMonochromaticPalette(Color sourceColor, Palette parentPalette)
        {
            var lch = sourceColor.AutoColorValues.DisplayLch;
            var neighborHigh = _prismWrapper.ComputeHueMonochromaticHighLCh(lch.L, lch.C, lch.H);
            var neighborLow = _prismWrapper.ComputeHueMonochromaticLowLCh(lch.L, lch.C, lch.H);
            return Create3ColorPalette(Resources.HarmonyUtility_Monochromatic, sourceColor, lch, parentPalette, neighborHigh, neighborLow);
        }

        private Palette CreateAnalogousPalette(Color sourceColor, Palette parentPalette)
        {
            var lch = sourceColor.AutoColorValues.DisplayLch;
            var neighborMinus30 = _prismWrapper.ComputeNearNeighborMinus30LCh(lch.L, lch.C, lch.H);
            var neighborPlus30 = _prismWrapper.ComputeNearNeighborPlus30LCh(lch.L, lch.C, lch.H);
            return Create3ColorPalette(Resources.HarmonyUtility_Analogous, sourceColor, lch, parentPalette, neighborMinus30, neighborPlus30);
        }

        private Palette CreateSplitComplementPalette(Color sourceColor, Palette parentPalette)
        {
            var lch = sourceColor.AutoColorValues.DisplayLch;
            var neighborMinus150 = _prismWrapper.ComputeFarNeighborMinus150LCh(lch.L, lch.C, lch.H);
            var neighborPlus150 = _prismWrapper.ComputeFarNeighborPlus150LCh(lch.L, lch.C, lch.H);
            return Create3ColorPalette(Resources.HarmonyUtility_Split_Complement, sourceColor, lch, parentPalette, neighborMinus150, neighborPlus150);
        }

        private Palette CreateTriadicPalette(Color sourceColor, Palette parentPalette)
        {
            var lch = sourceColor.AutoColorValues.DisplayLch;
            var neighborMinus = _prismWrapper.ComputeTriadicMinusLCh(lch.L, lch.C, lch.H);
            var neighborPlus = _prismWrapper.ComputeTriadicPlusLCh(lch.L, lch.C, lch.H);
            return Create3ColorPalette(Resources.HarmonyUtility_Triadic, sourceColor, lch, parentPalette, neighborMinus, neighborPlus);
        }

        /// <summary>
        /// Shared by the four three-color harmonies. Each array is read by position, elements 0, 1
        /// and 2, into CreateFromLch, so each array needs at least three elements or the indexing
        /// throws. Both neighbors are marked generated and take the source's illuminant. The
        /// factory receives only the two neighbors; the source becomes the third color when
        /// ApplyAutoBridgeToSettings inserts it.
        /// </summary>
        private Palette Create3ColorPalette(string paletteName, Color sourceColor, ColorValueTristimulus sourceColorLch, Palette parentPalette, double[] lch1Values, double[] lch2Values)
        {
            var neighbor1 = _colorFactory.CreateFromLch(ColorValueGenerated.Yes, sourceColorLch.IlluminantColor, lch1Values[0], lch1Values[1], lch1Values[2]);
            var neighbor2 = _colorFactory.CreateFromLch(ColorValueGenerated.Yes, sourceColorLch.IlluminantColor, lch2Values[0], lch2Values[1], lch2Values[2]);
            var palette = _paletteFactory.CreateRelationPalette(paletteName, sourceColor, parentPalette, new List<Color> { neighbor1, neighbor2 });
            ApplyAutoBridgeToSettings(palette);
            return palette;
        }

        /// <summary>
        /// The insert comes first so the source clone sits at index 0 and the processor works on
        /// the full list, for example source, then neighbor one, then neighbor two.
        /// </summary>
        private void ApplyAutoBridgeToSettings(Palette palette)
        {
            palette.Colors.Insert(0, CloneSourceColor());
            _autoBridgeToProcessor.ApplyAutoBridgeToSettings(palette);
        }

        /// <summary>
        /// Needs only one wrapper result, so it skips Create3ColorPalette and builds a palette of
        /// source plus complement through the same clone-then-bridge step.
        /// </summary>
        private Palette CreateComplementPalette(Color sourceColor, Palette parentPalette)
        {
            var lch = sourceColor.AutoColorValues.DisplayLch;
            var complement = _prismWrapper.ComputeComplementaryLch(lch.L, lch.C, lch.H);
            var complementColor = _colorFactory.CreateFromLch(ColorValueGenerated.Yes, lch.IlluminantColor, complement[0], complement[1], complement[2]);
            var palette = _paletteFactory.CreateRelationPalette(Resources.HarmonyUtility_Complement, sourceColor, parentPalette, new List<Color> { complementColor });
            ApplyAutoBridgeToSettings(palette);
            return palette;
        }
    }
}
