/*
 * Exposes color items as an ObservableCollection, which raises collection change notifications
 * that bound WPF lists follow. It adds the visibility, text and image of the add-colors prompt.
 */
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Controls
{
	/*========================================================================*/

	public interface IColorGridEditViewModel : IColorGridViewModelBase
	{
		ObservableCollection<IColorItem> ColorItems { get; }
		bool IsAddColorsPromptVisible { get; }
		string AddColorsPromptText { get; }
		BitmapImage AddColorsImage { get; }
	}
}
