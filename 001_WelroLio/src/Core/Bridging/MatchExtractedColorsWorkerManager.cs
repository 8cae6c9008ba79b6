/*
 * Starts background matching of colors against the palettes tied to a context's selected palette.
 * The input can be a palette, a list of colors or a single RGB value. The latter two are wrapped
 * in an intermediate palette that carries the selected palette's context id and name. Only the RGB
 * path asks the worker to add D50 Lab values and drops the Delta E cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.Core.Config;
using WelroLio.Core.TaskProcessing;

namespace WelroLio.Core.Bridging
{
	[InjectedSingleton]
	public class MatchExtractedColorsWorkerManager : PaletteTaskManagerBase<IMatchExtractedColorsBackgroundWorker>, IMatchExtractedColorsWorkerManager
	{
		public MatchExtractedColorsWorkerManager(IInjectionContainer injectionContainer) : base(injectionContainer)
		{
			ShouldCancelOnNewRequests = true;
		}

		/// <summary>
		/// Palette input: no Lab derivation, and matches above the worker's 5.0 cap are rejected.
		/// </summary>
		public void BeginMatching(IPalette palette, IModelContext modelContext, Action<IPalette, bool> finishAction)
		{
			BeginMatching(palette, modelContext, finishAction, false, true);
		}

		private void BeginMatching(IPalette palette, IModelContext modelContext, Action<IPalette, bool> finishAction, bool checkForD50LabValues, bool enforceMaxDeltaE) 
		{
			// The lambda passes this request's settings to the worker that is started for the
			// palette.
			StartTaskFor(palette, worker => worker.Configure(modelContext, finishAction, checkForD50LabValues, enforceMaxDeltaE));
		}

		public void BeginMatching(IList<IColor> colors, IModelContext modelContext, Action<IPalette, bool> finishAction)
		{
			// The caller's color objects are added to the new palette as they are, with no copy.
			Palette palette = CreateIntermediatePaletteForMatching(modelContext, colors.ToArray());
			BeginMatching(palette, modelContext, finishAction);
		}

		/// <summary>
		/// With no selected palette, the context id keeps its default value, and the worker matches
		/// nothing if that is null or empty.
		/// </summary>
		private static Palette CreateIntermediatePaletteForMatching(IModelContext modelContext, params IColor[] colors)
		{
			var palette = new Palette();
			if (modelContext.HasSelectedPalette)
			{
				var contextPalette = modelContext.SelectedPalette;
				palette.ContextPaletteObjectId = contextPalette.ContextPaletteObjectId;
				palette.ContextPaletteName = contextPalette.ContextPaletteName;
			}
			palette.Colors.AddRange(colors);
			return palette;
		}

		/// <summary>
		/// The color holds only RGB, so Lab derivation is turned on. The cap is off, so the nearest
		/// color is accepted however far away it is.
		/// </summary>
		public void BeginMatching(IColorValueRgb colorValueRgb, IModelContext modelContext, Action<IPalette, bool> finishAction)
		{
			var color = new Color();
			color.ColorValues.Add(colorValueRgb);

			var palette = CreateIntermediatePaletteForMatching(modelContext, color);
			BeginMatching(palette, modelContext, finishAction, true, false);
		}
	}
}
