/*
 * Hosts the main application window. It resolves its drag manager, display info and full-screen
 * tracker from the injection container. Once loaded, it registers all commands, starts the import
 * queue and may show the welcome screen. The tracker's flag decides full-screen toggling: entering
 * saves and collapses the palette list column, leaving restores it, and Escape clears the flag and
 * leaves too. Closing the window disposes the drag manager and shuts down the whole application,
 * and moves report the window position to the display model.
 */
namespace WelroLio.UI
{
	using System;
	using System.Windows;
	using System.Windows.Input;
	using Command;
	using static WelroLio.UI.Command.ItemCommands;
	using WelroLio.Core.Config;
	using WelroLio.Core.ImportExport;
	using WelroLio.Core.StateTrackers;
	using DnD;
	using WelroLio.Core;
	using static WelroLio.UI.Command.UICommands;
	using WelroLio.UI.Dialogs;
	using WelroLio.UI.Controls;
	using WelroLio.Core.Utility;

	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : ISearchControlHost
	{
		private readonly IWindowDragManager _windowDragManager;
		private readonly IDisplayInfoModel _displayInfoModel;
		private readonly IFullScreenStateTracker _fullScreenStateTracker;
		private GridLength _lastPaletteListColumnWidth;
		private double _lastPaletteListColumnMinWidth;
        
		public MainWindow()
		{
			// This is set before InitializeComponent, so the value is already in place while the
			// XAML loads.
			SetValue(SharedResources.UsesDefaultResourceProperty, true);

			InitializeComponent();

			_windowDragManager = InjectionContainerHolder.GetInstanceWith<IWindowDragManager, Window>(this);

			_displayInfoModel = InjectionContainerHolder.GetInstance<IDisplayInfoModel>();

			_fullScreenStateTracker = InjectionContainerHolder.GetInstance<IFullScreenStateTracker>();
		}

		public void SetStartupResolution()
		{
			// The 1200 by 900 size goes through the display model's conversion and is then checked
			// against the screen bounds.
			Width = _displayInfoModel.CheckWidthForScreenBounds(_displayInfoModel.ConvertWidthToDIWidth(1200));
			Height = _displayInfoModel.CheckHeightForScreenBounds(_displayInfoModel.ConvertHeightToDIHeight(900));
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			ICommandRegistrar commandRegistrar = InjectionContainerHolder.GetInstance<ICommandRegistrar>();
			commandRegistrar.RegisterAllCommands(this);

			// Commands are registered first, so this command and the welcome command can be
			// executed against this window.
			SelectFirstItemCommand.Execute(null, this);

			IImportFileFolderWatcher importFileFolderWatcher = InjectionContainerHolder.GetInstance<IImportFileFolderWatcher>();
			importFileFolderWatcher.StartProcessingImportQueue();

			IOptionsModel optionsModel = InjectionContainerHolder.GetInstance<IOptionsModel>();
			IAppLevelModel appLevelModel = InjectionContainerHolder.GetInstance<IAppLevelModel>();

			if (appLevelModel.IsWelcomeScreenAllowed && optionsModel.ShowWelcomeDialogOnStartup)
			{
				ShowWelcomeCommand.Execute(null, this);
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			_windowDragManager.Dispose();

			Application.Current.Shutdown();
		}

		private void FullScreeenToggle_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The handler reads the tracker's flag rather than toggling it, so the flag alone
			// decides which way the window goes.
			if (_fullScreenStateTracker.IsInFullScreenMode)
			{
				WindowStyle = WindowStyle.None;
				WindowState = WindowState.Maximized;
				Topmost = true;

				// Hide palette list column
				_lastPaletteListColumnWidth = _paletteListColumn.Width;
				_lastPaletteListColumnMinWidth = _paletteListColumn.MinWidth;

				// MinWidth is cleared first because a column is never laid out narrower than its
				// MinWidth, so a zero Width alone would not hide it.
				_paletteListColumn.MinWidth = 0.0;
				_paletteListColumn.Width = new GridLength(0.0);
			}
			else
			{
				ReturnToNormalView();
			}
		}

		private void ReturnToNormalView()
		{
			// Show palette list column
			_paletteListColumn.MinWidth = _lastPaletteListColumnMinWidth;
			_paletteListColumn.Width = _lastPaletteListColumnWidth;
			WindowStyle = WindowStyle.ThreeDBorderWindow;
			WindowState = WindowState.Normal;
			Topmost = false;
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			// Escape clears the flag itself before restoring, which keeps the tracker in step with
			// the window.
			if (e.Key == Key.Escape && _fullScreenStateTracker.IsInFullScreenMode)
			{
				_fullScreenStateTracker.IsInFullScreenMode = false;
				ReturnToNormalView();
			}
		}

		#region Commands
		private void CloseExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			Close();
		}
		#endregion Commands

		private void Window_DragOver(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.None;
			e.Handled = true; // this stops the more obnoxious "NO" cursor as you drag across the main window.
		}

		/// <summary>
		/// Tracks which display the window is on after it has moved.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);

			// The top-left corner and the width are passed so the display model can work out the
			// current display index.
			_displayInfoModel.SetCurrentDisplayIndexFromCoords(Left, Top, ActualWidth);
		}

		#region ISearchControlHost Members

		public SearchControl SearchControl
		{
			get { return _mainWindowToolbarMenu.SearchControl; }
		}

		#endregion
	}
}
