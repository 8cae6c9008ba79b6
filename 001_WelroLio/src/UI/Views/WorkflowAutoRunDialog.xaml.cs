/*
 * Code-behind for the workflow auto-run window that exposes it through the IWindow and
 * IFrameworkElement interfaces. Each explicit member forwards straight to the inherited WPF member
 * of the same name. Code holding only the interface therefore reads and changes the real window
 * state, and its handlers attach to the window's own events.
 */
using System.ComponentModel;
using System.Windows;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
	public partial class WorkflowAutoRunDialog : ModelReferencingWindowBase, IWorkflowAutoRunView
	{
		public WorkflowAutoRunDialog()
		{
			InitializeComponent();
		}

		public IWorkflowAutoRunViewModel TypedModel
		{
			// A DataContext of another type makes this cast throw; a null DataContext returns
			// null.
			get { return (IWorkflowAutoRunViewModel)DataContext; }
		}

		/// <summary>
		/// Explicit event accessors add and remove interface subscribers on the window's own
		/// Closing event rather than on a separate event.
		/// </summary>
		event CancelEventHandler IWindow.Closing
		{
			add { Closing += value; }
			remove { Closing -= value; }
		}

		event System.EventHandler IWindow.Closed
		{
			add { Closed += value; }
			remove { Closed -= value; }
		}

		Window IWindow.Owner
		{
			get { return Owner; }
			set { Owner = value; }
		}
		bool IWindow.IsVisible { get { return IsVisible; } }
		System.Windows.Media.ImageSource IWindow.Icon
		{
			get { return Icon; }
			set { Icon = value; }
		}
		bool? IWindow.DialogResult
		{
			get { return DialogResult; }
			set { DialogResult = value; }
		}
		double IWindow.Top
		{
			get { return Top; }
			set { Top = value; }
		}
		double IWindow.Left
		{
			get { return Left; }
			set { Left = value; }
		}

		event RoutedEventHandler IFrameworkElement.Loaded
		{
			add { Loaded += value; }
			remove { Loaded -= value; }
		}

		event System.Windows.DragEventHandler IFrameworkElement.DragEnter
		{
			add { DragEnter += value; }
			remove { DragEnter -= value; }
		}

		event System.Windows.DragEventHandler IFrameworkElement.DragOver
		{
			add { DragOver += value; }
			remove { DragOver -= value; }
		}

		event System.Windows.DragEventHandler IFrameworkElement.DragLeave
		{
			add { DragLeave += value; }
			remove { DragLeave -= value; }
		}

		event System.Windows.DragEventHandler IFrameworkElement.Drop
		{
			add { Drop += value; }
			remove { Drop -= value; }
		}

		object IFrameworkElement.DataContext
		{
			get { return DataContext; }
			set { DataContext = value; }
		}

		System.Windows.Threading.Dispatcher IFrameworkElement.Dispatcher { get { return Dispatcher; } }
		System.Windows.Input.CommandBindingCollection IFrameworkElement.CommandBindings { get { return CommandBindings; } }
		System.Windows.Input.Cursor IFrameworkElement.Cursor
		{
			get { return Cursor; }
			set { Cursor = value; }
		}
	}
}
