/*
 * Declares observable palette lists for the harmony, variations, user variations and similar
 * relations, with a flag for whether user-variation palettes exist; each RelationModes member
 * matches one list.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	public enum RelationModes
	{
		Harmony,
		Variations,
		Similar,
        UserVariations
	}

	public interface IRelationStateTracker : System.IDisposable, INotifyPropertyChanged
	{
		ObservableCollection<Palette> HarmonyPalettes { get; }
		ObservableCollection<Palette> VariationsPalettes { get; }
		ObservableCollection<Palette> UserVariationsPalettes { get; }
		ObservableCollection<Palette> SimilarPalettes { get; }

		bool HasUserVariationsPalettes { get; }
	}
}
