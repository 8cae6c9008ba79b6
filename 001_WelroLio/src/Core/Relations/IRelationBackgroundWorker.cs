/*
 * Declares a background worker configured with a first relation mode, a source color, its parent
 * palette and lists to search, raising RelationPaletteComplete with the color, mode and resulting
 * palette.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.TaskProcessing;

namespace WelroLio.Core.Relations
{
	public interface IRelationBackgroundWorker : IBackgroundWorkerBase
	{
		event Action<Color, RelationModes, Palette> RelationPaletteComplete;
		void Configure(RelationModes firstMode, Color sourceColor, Palette parentPalette, params IList<Palette>[] similarSearchPalettes);
	}
}
