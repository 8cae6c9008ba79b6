/*
 * Code-behind for the image color picker view, which turns raw mouse input over the image into
 * three events that ImageColorPickerViewModel subscribes to. With the left button up, a move
 * raises MouseOverImage with the content, a size and the pointer position relative to the image.
 * With the button down, a move far enough from the point recorded on button-down raises
 * DragRequested, unless a drag is already running. Leaving the image raises MouseLeftImage, and
 * every event is raised through the injected IDelegateHelper.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Views;

namespace WelroLio.UI.Controls
{
	public partial class ImageColorPickerControl : ModelReferencingDragControlBase, IImageColorPickerView
	{
		private readonly IDelegateHelper _delegateHelper;
		private readonly IDragDropUtility _dragDropUtility;

		/// <summary>
		/// Set on each left-button press and never cleared, so a later drag is measured from the
		/// most recent press.
		/// </summary>
		private Point? _startPoint;

		#region Events
		public event Action<FrameworkElement, Size, Point> MouseOverImage;
		public event Action MouseLeftImage;
		public event Action DragRequested;
		#endregion

		#region Construction
		public ImageColorPickerControl()
		{
			InitializeComponent();
			_delegateHelper = InjectionContainerHolder.GetInstance<IDelegateHelper>();
			_dragDropUtility = InjectionContainerHolder.GetInstance<IDragDropUtility>();
		}
		#endregion

		#region Event handlers
		private void OnImageMouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				var viewContent = (FrameworkElement)Content;
				var actualSize = new Size(_imageControl.ActualWidth, ActualHeight);
				var mousePoint = e.GetPosition(_imageControl);
				_delegateHelper.Invoke(MouseOverImage, viewContent, actualSize, mousePoint);
			}
			else
			{
				// return if no points
				if (!_startPoint.HasValue || IsDragging)
				{
					return;
				}
				// This uses the same null reference as _startPoint, so the two points can be
				// compared.
				var point = e.GetPosition(null);
				if (!_dragDropUtility.CanStartDrag(_startPoint.Value, point))
				{
					return;
				}
				_delegateHelper.Invoke(DragRequested);
			}
		}

		private void OnImageMouseLeave(object sender, MouseEventArgs e)
		{
			_delegateHelper.Invoke(MouseLeftImage);
		}

		private void OnImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_startPoint = e.GetPosition(null);
		} 
		#endregion
	}
}
