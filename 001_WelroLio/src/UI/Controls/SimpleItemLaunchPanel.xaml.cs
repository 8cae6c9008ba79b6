/*
 * Code-behind for the simple item launch panel. It only loads its XAML content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
	/// <summary>
	/// Interaction logic for SimpleItemLaunchPanel.xaml
	/// </summary>
	public partial class SimpleItemLaunchPanel
	{
		public SimpleItemLaunchPanel()
		{
			InitializeComponent();
		}
	}
}
