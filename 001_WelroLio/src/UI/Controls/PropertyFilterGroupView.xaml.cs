/*
 * Code-behind for a filter group panel. It exposes the filter list, a container-structure flag and
 * apply and reset-and-close commands as dependency properties, and fills button text and tooltips
 * from resources. Text boxes bound to a PropertyFilter clear that filter as soon as their text
 * becomes empty. Pressing Enter also runs ApplyCommand.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using WelroLio.Core.Filter;
using WelroLio.Properties;

namespace WelroLio.UI.Controls
{
	public partial class PropertyFilterGroupView
	{
		/// <summary>
		/// Set as a whole list. Changing the contents of the same list instance does not raise a
		/// property change.
		/// </summary>
		public static readonly DependencyProperty FiltersProperty =
			DependencyProperty.Register("Filters", typeof (List<IPropertyFilter>), typeof (PropertyFilterGroupView));

		public static readonly DependencyProperty IsContainerStructureRetainedProperty =
			DependencyProperty.Register("IsContainerStructureRetained", typeof (bool), typeof (PropertyFilterGroupView));

		public static readonly DependencyProperty ApplyCommandProperty =
			DependencyProperty.Register("ApplyCommand", typeof (ICommand), typeof (PropertyFilterGroupView));

		public static readonly DependencyProperty ResetAndCloseCommandProperty =
			DependencyProperty.Register("ResetAndCloseCommand", typeof (ICommand), typeof (PropertyFilterGroupView));

		public PropertyFilterGroupView()
		{
			InitializeComponent();
			
			// This runs after InitializeComponent, because the named elements exist only from then
			// on.
			_showFoldersCheckBox.Content = Properties.Resources.PropertyFilterGroupView_ShowFoldersCheckBoxContent;
			_closeButton.Content = Properties.Resources.PropertyFilterGroupView_CloseButton_Content;
			_closeButton.ToolTip = Properties.Resources.PropertyFilterGroupView_CloseButton_Tooltip;
			_applyButton.Content = Properties.Resources.PropertyFilterGroupView_ApplyButton_Content;
			_applyButton.ToolTip = Properties.Resources.PropertyFilterGroupView_ApplyButton_Tooltip;
		}

		/// <summary>
		/// The property is registered as List&lt;IPropertyFilter&gt;, the type the filter models
		/// hold.
		/// </summary>
		public List<IPropertyFilter> Filters
		{
			get { return (List<IPropertyFilter>) GetValue(FiltersProperty); }
			set { SetValue(FiltersProperty, value); }
		}

		public bool IsContainerStructureRetained
		{
			get { return (bool) GetValue(IsContainerStructureRetainedProperty); }
			set { SetValue(IsContainerStructureRetainedProperty, value); }
		}

		public ICommand ApplyCommand
		{
			get { return (ICommand) GetValue(ApplyCommandProperty); }
			set { SetValue(ApplyCommandProperty, value); }
		}

		public ICommand ResetAndCloseCommand
		{
			get { return (ICommand) GetValue(ResetAndCloseCommandProperty); }
			set { SetValue(ResetAndCloseCommandProperty, value); }
		}

		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter is marked handled before the DataContext check, so it stops here even for
				// a text box with no PropertyFilter.
				e.Handled = true;

				var textBox = sender as TextBox;

				var propertyFilter = textBox.DataContext as PropertyFilter;
				if (propertyFilter == null)
				{
					return;
				}

				// Clearing runs before the apply step, so an emptied field is applied as a cleared
				// filter.
				if (String.IsNullOrEmpty(textBox.Text) && propertyFilter.ClearCommand.CanExecute(null))
				{
					propertyFilter.ClearCommand.Execute(null);
				}

				// ApplyCommand may be left unset. In that case Enter only clears.
				if (ApplyCommand != null && ApplyCommand.CanExecute(null))
				{
					ApplyCommand.Execute(null);
				}
			}
		}

		private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			var textBox = sender as TextBox;

			var propertyFilter = textBox.DataContext as PropertyFilter;
			if (propertyFilter == null)
			{
				return;
			}

			// Unlike Enter, emptying the text here clears the filter without running ApplyCommand.
			if (String.IsNullOrEmpty(textBox.Text) && propertyFilter.ClearCommand.CanExecute(null))
			{
				propertyFilter.ClearCommand.Execute(null);
			}
		}
	}
}
