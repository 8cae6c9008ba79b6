using System.Windows;
using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
	/// <summary>
	/// Interaction logic for ColorSizeSlider.xaml
	/// </summary>
	public partial class ColorSizeSlider
	{
		/// <summary>
		/// All layout and bindings are defined in the XAML.
		/// </summary>
		public ColorSizeSlider()
		{
			InitializeComponent();
		}
	}
}
