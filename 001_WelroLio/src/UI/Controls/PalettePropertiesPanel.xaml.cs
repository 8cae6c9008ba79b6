using System.Windows;
using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
	/// <summary>
	/// Interaction logic for PalettePropertiesPanel.xaml
	/// </summary>
	public partial class PalettePropertiesPanel
	{
		/// <summary>
		/// All layout and bindings are defined in the XAML.
		/// </summary>
		public PalettePropertiesPanel()
		{
			InitializeComponent();
		}
	}
}
