/*
 * Re-runs bridging for a palette whose color conditions were computed at a delta E tolerance
 * different from the currently selected one. It reuses the palette's existing target and skips
 * palettes with no target or with permanent color conditions.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
	public class DeltaEDisplayPaletteChecker : IDeltaEDisplayPaletteChecker
	{
		private readonly IDeltaEToleranceTracker _deltaEToleranceTracker;
		private readonly IBridgeProcessPaletteTaskManager _bridgeProcessPaletteTaskManager;

		public DeltaEDisplayPaletteChecker(IDeltaEToleranceTracker deltaEToleranceTracker, IBridgeProcessPaletteTaskManager bridgeProcessPaletteTaskManager)
		{
			_deltaEToleranceTracker = deltaEToleranceTracker; 
			_bridgeProcessPaletteTaskManager = bridgeProcessPaletteTaskManager;
		}

		public void CheckPalette(Palette palette)
		{
			if (palette.HasBridgeToItem && !palette.AreColorConditionsPermanent && palette.SelectedTolerance != _deltaEToleranceTracker.SelectedTolerance)
			{
				_bridgeProcessPaletteTaskManager.SetAndBeginBridging(palette, palette.BridgeToItem);
			}
		}
	}
}
