namespace WelroLio.UI.Dialogs
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using WelroLio.Core.ImportExport;
	using WelroLio.Core.UI;
	using WelroLio.UI.Core;
	using WelroLio.Core.Utility;

	/// <summary>
	/// Simple progress dialog with one row, a progress bar
	/// Call ShowDialog
	/// </summary>
	public partial class ImportProgressDialog
	{
		// The program's one delegate helper (it is an injected singleton, no longer a static class).
		private static IDelegateHelper DelegateHelper => WelroLio.Core.Config.InjectionContainerHolder.GetInstance<IDelegateHelper>();

		private readonly IItemImporter _itemImporter;
		private bool _importComplete;
		private bool _userCancelled;

		public ImportProgressDialog()
		{
			InitializeComponent();
		}

		public ImportProgressDialog(IItemImporter itemImporter)
			: this()
		{
			_itemImporter = itemImporter;
		}

		public new bool? ShowDialog()
		{
			_importingFileTextBlock.Text = _itemImporter.WorkMessage;
			// Work starts through DelegateHelper.BeginInvoke so the modal ShowDialog below can run
			// while it proceeds.
			DelegateHelper.BeginInvoke(StartWork);

			return base.ShowDialog();
		}

		#region Event handlers

		protected override void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			// basically acts like cancel, but do both cancelling, and close dialog
			OnCancelButtonClick(sender, e);
		}

		private void StartWork()
		{
			_itemImporter.StartWork();

			// Back on the UI thread before touching controls.
			Dispatcher.SafeDispatch(new Action(UpdateUIAfterStartWork), true);
		}

		private void UpdateUIAfterStartWork()
		{
			// Maximum is set before any Value so progress is not clamped.
			_progressBar.Maximum = _itemImporter.TotalWorkUnits;

			// 0 WorkUnits is a degenerate case. There will be an error message or other info to display when it happens.
			if (_itemImporter.TotalWorkUnits == 0)
			{
				ShowFinalMessage();
				return;
			}

			UpdateUIAfterWork();
		}

		private void ShowFinalMessage()
		{
			_image.Source = null;
			_importingFileTextBlock.Text = _itemImporter.WorkMessage;
			_importingFileTextBlock.Margin = new Thickness(_importingFileTextBlock.Margin.Left, _importingFileTextBlock.Margin.Left, _importingFileTextBlock.Margin.Left, _importingFileTextBlock.Margin.Bottom);
			_progressBar.Visibility = Visibility.Hidden;
			_cancelButton.Content = Properties.Resources.PromptDialog_OK;
		}

		/// <summary>
		/// Each call queues the next unit, forming a chain of UI update then background work until
		/// the importer returns false.
		/// </summary>
		private void UpdateUIAfterWork()
		{
			// still might be previous work unit we're getting here after the cancel click
			if (_userCancelled)
				return;

			_importingFileTextBlock.Text = _itemImporter.WorkMessage;
			_progressBar.Value = _itemImporter.CurrentWorkUnitIndex;
			_image.Source = _itemImporter.CurrentImportedImage;
			_imageViewbox.Stretch = _itemImporter.CurrentImportedImageStretch;

			DelegateHelper.BeginInvoke(ProcessNextWorkUnit);
		}

		private void ProcessNextWorkUnit()
		{
			// background thread
			bool result = _itemImporter.ProcessNextWorkUnit();

			// The result goes back to the UI thread; false means no units remain or work stopped.
			Dispatcher.SafeDispatch(new Action<bool>(UpdateUIAfterImport), true, result);
		}

		private void UpdateUIAfterImport(bool importResult)
		{
			if (importResult)
			{
				UpdateUIAfterWork();
			}
			else
			{
				if (!_userCancelled)
				{
					// Marks completion so a later close can tell a finished import with warnings
					// from a real cancel.
					_importComplete = true;

					// Errors, warnings or zero valid files keep the dialog open with a message and
					// an OK button instead of closing.
					if (_itemImporter.HasErrorsOrWarnings)
					{
						ShowFinalMessage();
					}
					else if (_itemImporter.TotalValidFilesFound == 0)
					{
						ShowFinalMessage();
					}
					else
					{
						DialogResult = true;
						Hide();
					}
				}
			}
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			SetUserCancelled();
			Hide();
		}

		private void SetUserCancelled()
		{
			_userCancelled = true;

			// Special case - so we get a Close button instead of say Cancel
			if (_importComplete && _itemImporter.TotalValidFilesFound > 0 && _itemImporter.HasErrorsOrWarnings)
				DialogResult = true;
			else
				DialogResult = false;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// if we got here via window system close, the proper close still has to happen
			if (!DialogResult.GetValueOrDefault())
			{
				SetUserCancelled();
			}
		}
		#endregion
	}
}
