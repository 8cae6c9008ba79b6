/*
 * Code-behind that registers the panel with the view injector as its IColorInfoView and passes a
 * left click on the border to the view model's change-selected-color command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
	/// <summary>
	/// Interaction logic for ColorInfoPanel.xaml
	/// </summary>
	[ImplementsInjectionInterface(typeof (IColorInfoView))]
	public partial class ColorInfoPanel : IColorInfoView
	{
		public ColorInfoPanel()
		{
			InitializeComponent();
			ViewInjector.InjectViewModelReference<IColorInfoView>(this);
		}

		private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The cast expects DataContext to be an IColorInfoViewModel, so any other value throws
			// here.
			var viewModel = (IColorInfoViewModel) DataContext;
			viewModel.ChangeSelectedColorCommand.Execute(null);
		}
	}
}
