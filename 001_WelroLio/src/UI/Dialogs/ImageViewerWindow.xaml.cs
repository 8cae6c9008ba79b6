/*
 * Shows an image from an IImageViewerModel, lets the user pick a color by hovering over it, and
 * lets the user drag that color out as ColorDragData. Mouse moves turn the pointer position into
 * fractions of the image size and hand them to the model, which holds the picked color. A left
 * press starts a blocking drag; during it, IsDragging stops hover updates and the window drag
 * manager switches the app into global dragging. Window size changes recompute the zoom slider
 * range through the model, and slider changes ask the model for new scroll offsets.
 */
namespace WelroLio.UI.Dialogs
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media.Imaging;
	using WelroLio.Core;
	using WelroLio.Core.ColorObjects;
	using UI.DnD;
	using UI.Controls;

	/// <summary>
	/// Interaction logic for ImageViewerWindow.xaml
	/// </summary>
	public partial class ImageViewerWindow : IDisposable
	{
		private readonly IWindowDragManager _windowDragManager;
		private bool _disposed;
		private readonly IImageViewerModel _imageViewerModel;

		public ImageViewerWindow(IImageViewerModel imageViewerModel)
		{
			InitializeComponent();
			_imageViewerModel = imageViewerModel;

			DataContext = _imageViewerModel;

			// The drag manager is built for this window and is disposed both in Dispose and in
			// OnClosed.
			_windowDragManager = WelroLio.Core.Config.InjectionContainerHolder.GetInstanceWith<IWindowDragManager, Window>(this);
		}

		~ImageViewerWindow()
		{
			Dispose();
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (!_disposed)
			{
				_windowDragManager.Dispose();

				_disposed = true;
			}
		}

		#endregion

		protected override void OnClosed(EventArgs e)
		{
			_windowDragManager.Dispose();
		}

		private IImageViewerModel ImageViewerModel
		{
			get { return _imageViewerModel; }
		}

		private void imageControl_MouseMove(object sender, MouseEventArgs e)
		{
			// Hover picking runs only while no button is held and no drag is running, so the
			// picked color stays fixed from the press through the whole drag.
			if (_imageControl.IsMouseOver && e.LeftButton != MouseButtonState.Pressed && !IsDragging)
			{
				Cursor = Cursors.Cross;

				Point pt = e.GetPosition(_imageControl);
				// The position becomes a fraction of the image size: 150 on an image 300 wide
				// gives 0.5.
				double rawX = pt.X / _imageViewerModel.Image.Width;
				double rawY = pt.Y / _imageViewerModel.Image.Height;

				ImageViewerModel.UpdateColorFromCoords(rawX, rawY);
			}
		}

		private void imageControl_MouseLeave(object sender, MouseEventArgs e)
		{
			if (!IsDragging)
				ResetDragVisualAppearance();
		}

		private void SkinnedToolWindow_Loaded(object sender, RoutedEventArgs e)
		{
			SetZoomSliderMinMaxFromWindowSize(false);

			// SizeChanged is hooked only after loading, so the first range setup passes false and
			// every later resize passes true to keep the current zoom.
			SizeChanged += ImageViewerWindow_SizeChanged;
		}

		private void ImageViewerWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			SetZoomSliderMinMaxFromWindowSize(true);

			// Growing the window by 200 gives 100 here, so the horizontal offset drops by 100 and
			// the content moves by half the size change.
			double halfWidthDelta = (e.NewSize.Width - e.PreviousSize.Width) / 2.0;
			_imageScroller.ScrollToHorizontalOffset(_imageScroller.HorizontalOffset - halfWidthDelta);

			double halfHeightDelta = (e.NewSize.Height - e.PreviousSize.Height) / 2.0;
			_imageScroller.ScrollToVerticalOffset(_imageScroller.VerticalOffset - halfHeightDelta);
		}

		private void SetZoomSliderMinMaxFromWindowSize(bool keepCurrentZoomValue)
		{
			BitmapImage image = _imageViewerModel.Image;

			ZoomSliderValues zoomSliderValues = _imageViewerModel.DetermineZoomValues(
					_imageScroller.ActualWidth,
					_imageScroller.ActualHeight,
					image.Width,
					image.Height,
					image.DpiX,
					image.DpiY,
					_zoomSlider.Value,
					keepCurrentZoomValue);

			// Setting Value can raise _zoomSlider_ValueChanged, which recomputes the scroll
			// offsets for the new zoom.
			_zoomSlider.Minimum = zoomSliderValues.MinZoomValue;
			_zoomSlider.Value = zoomSliderValues.ZoomValue;
			_zoomSlider.Maximum = zoomSliderValues.MaxZoomValue;
			_zoomSlider.TickFrequency = zoomSliderValues.TickFrequency;
		}

		private void _zoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// ValueChanged can fire during InitializeComponent, before the model is set.
			if (ImageViewerModel == null)
				return;

			double oldValue = e.OldValue;
			double newValue = e.NewValue;

			double newHorizontalOffset;
			double newVerticalOffset;
			ImageViewerModel.GetScrollOffsetsForZoom(
										oldValue,
										newValue,
										_imageScroller.ViewportWidth,
										_imageScroller.ViewportHeight, 
										_imageScroller.HorizontalOffset,
										_imageScroller.VerticalOffset,
										out newHorizontalOffset,
										out newVerticalOffset);

			_imageScroller.ScrollToHorizontalOffset(newHorizontalOffset);
			_imageScroller.ScrollToVerticalOffset(newVerticalOffset);		
		}

		private void imageControl_MouseLeftButtonDown(object sender, MouseEventArgs e)
		{
			// start drag and drop on left mouse down
			StartDrag();
		}

		private bool IsDragging { get; set; }

		/// <summary>
		/// DoDragDrop blocks until the drop ends, so the reset steps after it run only once the
		/// drag is over.
		/// </summary>
		private void StartDrag()
		{
			// only start drag if a color selected (not always true with image viewer)
			if (!ImageViewerModel.HasColor)
				return;

			IsDragging = true;

			// disable the main window so user can't instigate another drop (but, can bring main window forward)
			// we're in modal mode so main window won't get deactivated
			// also disable ourselves
			WindowDragManager.ActivateGlobalDragging();

			IList<IColor> selectedColors = new List<IColor> { ImageViewerModel.Color };

			// Drop targets read this data by the ColorDragData type key; it carries the picked
			// color together with the palette of the image's palette item.
			ColorDragData colorDragData = new ColorDragData(ImageViewerModel.ImagePaletteItem.Palette, selectedColors);
			DataObject dataObject = new DataObject(typeof(ColorDragData), colorDragData);

			// Exceptions from the drag are swallowed so the flag and the global drag state below
			// are still restored.
			try
			{
				DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Copy);
			}
			catch
			{
			}

			IsDragging = false;

			// reactivate entire app
			WindowDragManager.DeactivateGlobalDragging();

			ResetDragVisualAppearance();
		}

		private void ResetDragVisualAppearance()
		{
			ImageViewerModel.ResetColor();

			Cursor = Cursors.Arrow;
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			e.Effects = DragDropEffects.None;
			e.Handled = true; // this stops the more obnoxious "NO" cursor as you drag across image viewer dialog.
		}
	}
}
