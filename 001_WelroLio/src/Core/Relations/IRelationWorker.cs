/*
 * Declares a relation worker configured with a source color, parent palette and optional
 * supporting palette lists; DoWork returns a palette, alongside a work unit total and completion
 * flag.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Relations
{
	public interface IRelationWorker
	{
		void Configure(Color sourceColor, Palette parentPalette);
		void ConfigureSupportingPalettes(params IList<Palette>[] supportingPalettes);
		int TotalWorkUnits { get; }
		Palette DoWork();
		bool IsWorkComplete { get; }
	}
}
