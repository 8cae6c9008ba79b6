/*
 * Dialog and view model for naming and describing a new palette. OK stores the auto-folder choice
 * in the options model, saves it and closes; Cancel closes without storing anything. The model
 * takes its auto-folder flag from the options and its name from the untitled-palette resource.
 * ContainerItemPath picks the root or the full container path from that flag.
 */
namespace WelroLio.UI.Dialogs
{
	using System.Windows;
	using System.Windows.Controls;
	using WelroLio.Core.Config;
	using WelroLio.Core.StateTrackers;
	using Properties;
	using WelroLio.UI.Models;

	public partial class NewPaletteDialog
	{
		public NewPaletteDialog()
		{
			InitializeComponent();
		}

		private void Cancel_OnClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;

			Close();
		}

		private void OK_OnClick(object sender, RoutedEventArgs e)
		{
			DialogResult = true;

			// DataContext must be a NewPaletteModel here; any other type makes the cast throw.
			var newPaletteModel = (NewPaletteModel)DataContext;

			newPaletteModel.StoreOptions();

			Close();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// focus so user can tab to and from there
			if (_paletteName.IsEnabled)
				_paletteName.Focus();
			else
				_paletteDescriptionTextBox.Focus();
		}
	}

	public class NewPaletteModel : ViewModelBase, INewPaletteSettings
	{
		private readonly IOptionsModel _optionsModel;
		private bool _createPaletteInAutoFolder;

		public NewPaletteModel(IOptionsModel optionsModel)
		{
			_optionsModel = optionsModel;

			CreatePaletteInAutoFolder = _optionsModel.CreatePaletteInAutoFolder;
			PaletteName = Resources.ItemNamer_Untitled_Palette;
		}

		public string PaletteDescription { get; set; }

		public string PaletteName { get; set; }

		public string CustomerName { get; set; }

		public string CustomerNotes { get; set; }

		public string RootContainerPath { get; set; }

		public string ContainerFullPath { get; set; }

		public bool AllowEditingPaletteName { get; set; }

		public bool CreatePaletteInAutoFolder
		{
			get { return _createPaletteInAutoFolder; }
			set
			{
				_createPaletteInAutoFolder = value;
				NotifyPropertyChanged("CreatePaletteInAutoFolder");
				// ContainerItemPath depends on this flag, so bindings to it are told to refresh as
				// well.
				NotifyPropertyChanged("ContainerItemPath");
			}
		}

		public string ContainerItemPath
		{
			get
			{
				if (CreatePaletteInAutoFolder)
					return RootContainerPath;

				return ContainerFullPath;
			}
		}

		public void StoreOptions()
		{
			_optionsModel.CreatePaletteInAutoFolder = CreatePaletteInAutoFolder;
			_optionsModel.Save();
		}
	}
}
