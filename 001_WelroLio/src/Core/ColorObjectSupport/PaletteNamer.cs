/*
 * Wraps a palette to supply display names for bound titles: either the palette's own name, or the
 * source color's name followed by the source palette or palette name in parentheses. It listens to
 * the palette, its source color and its source palette. When any of them reports a Name or
 * BridgedColor change, it raises change notifications for both name properties, and disposing
 * removes those listeners.
 */
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using System.Collections.Generic;
using WelroLio.UI.Models;

namespace WelroLio.Core.ColorObjectSupport
{
	public class PaletteNamer : ViewModelBase
	{
		private Palette _palette;
		private Palette _sourcePalette;
		private Color _sourceColor;

		public PaletteNamer(Palette palette)
		{
			Palette = palette;
		}

		protected override void OnDispose()
		{
			UnsubscribeEventListeners();
		}

		private void UnsubscribeEventListeners()
		{
			if(_palette != null)
			{
				_palette.PropertyChanged -= CheckNamePropertyChanged;
			}
			if(_sourceColor != null)
			{
				_sourceColor.PropertyChanged -= CheckNamePropertyChanged;
			}
			if(_sourcePalette != null)
			{	
				_sourcePalette.PropertyChanged -= CheckNamePropertyChanged;
			}
		}

		public Palette Palette
		{
			get { return _palette; }
			private set
			{
				// The setter is private and only the constructor calls it, so there are no earlier
				// subscriptions to remove; the source color and source palette are captured once,
				// here.
				_palette = value;
				if(_palette != null)
				{
					_palette.PropertyChanged += CheckNamePropertyChanged;
					_sourceColor = Palette.SourceColor;
					if(_sourceColor != null)
					{
						_sourceColor.PropertyChanged += CheckNamePropertyChanged;
					}

					_sourcePalette = Palette.SourcePalette;
					if(_sourcePalette != null)
					{
						_sourcePalette.PropertyChanged += CheckNamePropertyChanged;
					}
				}
			}
		}

		private void CheckNamePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "Name" ||
				e.PropertyName == "BridgedColor")
			{
				NotifyPropertyChanged("NameWithSource");
				NotifyPropertyChanged("SearchResultName");
			}
		}

		public string NameWithSource
		{
			get
			{
				if(Palette == null)
				{
					return string.Empty;
				}
				if(Palette.SourceColor == null)
				{
					return Palette.Name;
				}
				if(Palette.SourcePalette == null)
				{
					return string.Format("{0} ({1})", Palette.SourceColor.NameValues.Name, Palette.Name);
				}
				
				return string.Format("{0} ({1})", Palette.SourceColor.NameValues.Name, Palette.SourcePalette.Name);
			}
		}

		public string SearchResultName
		{
			get
			{
				if(Palette == null)
				{
					return string.Empty;
				}

				// The format resource receives the name, the color count and a word chosen by
				// count: exactly one color picks the singular resource, and any other count, zero
				// included, picks the plural.
				var formattedString = string.Format(Properties.Resources.PaletteNamer_PaletteSearchResultFormat,
					Palette.SourcePalette ==  null ? Palette.Name : Palette.SourcePalette.Name,
					Palette.Colors.Count,
					Palette.Colors.Count == 1
							? Properties.Resources.PaletteNamer_result
							: Properties.Resources.PaletteNamer_results);
				return formattedString;
			}
		}
	}

	public static class PaletteNamerExtensions
	{
		/// <summary>
		/// Asks the palette of each wrapper in the list to refresh its colors.
		/// </summary>
		public static void NotifyColorChanged(this IList<PaletteNamer> paletteNamerList)
		{
			foreach(var paletteNamer in paletteNamerList)
			{
				paletteNamer.Palette.NotifyColorChanged();
			}
		}
	}
}
