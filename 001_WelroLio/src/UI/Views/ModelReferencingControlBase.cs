/*
 * User control base that keeps its view model in DataContext and exposes WPF members through
 * IFrameworkElement. Model reads DataContext as IViewReferencingModel, so any other data context
 * gives null. Each explicit interface member forwards directly to the control's own event or
 * property. Code that holds only the interface can therefore subscribe to load and drag-drop
 * events, set the cursor, reach the dispatcher or read command bindings.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
	public class ModelReferencingControlBase : System.Windows.Controls.UserControl, IModelReferencingControl
	{
		#region Properties
		public IViewReferencingModel Model { get { return DataContext as IViewReferencingModel; } set { DataContext = value; } } 
		#endregion

		#region Construction
        public ModelReferencingControlBase() { }
		#endregion

		#region Explicit interfaces
		/// <summary>
		/// Explicit implementations keep these members off the control's public surface while
		/// forwarding to the inherited WPF members.
		/// </summary>
		event RoutedEventHandler IFrameworkElement.Loaded
		{
			add { Loaded += value; }
			remove { Loaded -= value; }
		}

		event DragEventHandler IFrameworkElement.DragEnter
		{
			add { DragEnter += value; }
			remove { DragEnter -= value; }
		}

		event DragEventHandler IFrameworkElement.DragOver
		{
			add { DragOver += value; }
			remove { DragOver -= value; }
		}

		event DragEventHandler IFrameworkElement.DragLeave
		{
			add { DragLeave += value; }
			remove { DragLeave -= value; }
		}

		event DragEventHandler IFrameworkElement.Drop
		{
			add { Drop += value; }
			remove { Drop -= value; }
		}

		object IFrameworkElement.DataContext
		{
			get { return DataContext; }
			set { DataContext = value; }
		}

		Dispatcher IFrameworkElement.Dispatcher
		{
			get { return Dispatcher; }
		}

		CommandBindingCollection IFrameworkElement.CommandBindings
		{
			get { return CommandBindings; }
		}

		Cursor IFrameworkElement.Cursor
		{
			get { return Cursor; }
			set { Cursor = value; }
		}
		#endregion
	}
}
