/*
 * View model that lets the user sample colors from the selected palette's source image and drag
 * them out as extracted-color data. Hover events from the view become normalized coordinates,
 * which are read through a lazily created pixel reader and shown in a drag adorner that follows
 * the pointer. A drag request packs the last sampled color into drag data and starts a copy drag
 * from the view. Selecting a palette, or a horizontal cover change, drops the cached reader and
 * re-raises ColorExtractionImage so the binding fetches the new image.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.UI.Converters;
using WelroLio.UI.Core;
using WelroLio.UI.DnD;
using WelroLio.UI.Models;

namespace WelroLio.UI.Controls
{
	public class ImageColorPickerViewModel : PaletteSelectionTrackingViewModelBase<IImageColorPickerView>, IImageColorPickerViewModel
	{
		private readonly IInjectionContainer _injectionContainer;
		private readonly IDragAdornerGenerator _dragAdornerGenerator;
		private readonly IColorToBrushConverter _colorToBrushConverter;
		private readonly IDragDataFactory _dragDataFactory;
		private readonly IPaletteListModel _paletteListModel;

		/// <summary>
		/// Last color sampled on hover, which OnViewDragRequested reads; leaving the image does not
		/// clear it.
		/// </summary>
		private IColorValueRgb _lastHoverColorValueRgb;
		/// <summary>
		/// Created on the first flip and reused afterwards, with its center fixed at half the
		/// cursor width at that time.
		/// </summary>
		private ScaleTransform _flipTransform;
		/// <summary>
		/// Created on the first hover and set to null in ResetHoverVisualAppearance, so the next
		/// hover builds a new one.
		/// </summary>
		private DragAdorner<ColorCursorControl> _dragAdorner;
		private IImagePixelColorReader _imagePixelColorReader;

		#region Construction
		public ImageColorPickerViewModel(IImageColorPickerView view, IModelContextListModel modelContextListModel,
			IInjectionContainer injectionContainer, IDragAdornerGenerator dragAdornerGenerator, IColorToBrushConverter colorToBrushConverter, IDragDataFactory dragDataFactory,
			IEventAggregatorWrapper eventAggregator, IPaletteListModel paletteListModel)
			: base(view, modelContextListModel)
		{
			_injectionContainer = injectionContainer;
			_dragAdornerGenerator = dragAdornerGenerator;
			_colorToBrushConverter = colorToBrushConverter;
			_dragDataFactory = dragDataFactory;
			_paletteListModel = paletteListModel;
			RegisterListeners(eventAggregator);
		}

		private void RegisterListeners(IEventAggregatorWrapper eventAggregator)
		{
			View.MouseOverImage += OnViewMouseOverImage;
			View.MouseLeftImage += OnViewMouseLeftImage;
			View.DragRequested += OnViewDragRequested;
			// A drag event manager is resolved for this view; its drag-over handler,
			// ProcessDragOver, answers None every time.
			var dragEventManager = _injectionContainer.GetInstance<IDragEventManager, IFrameworkElement>(View);
			dragEventManager.SupportsExtractedColorDrag = true;
			dragEventManager.ProcessingDragOver += ProcessDragOver;
			eventAggregator.Subscribe<PaletteHorizontalCoverChangedEventPayload>(OnPaletteHorizontalCoverChanged);
		} 
		#endregion

		#region Private properties
		/// <summary>
		/// Sampling is allowed only for a user-created user palette in Normal status whose
		/// ContextPaletteObjectId names an existing system palette.
		/// </summary>
		private Boolean CanExtractColorsFromPalette
		{
			get
			{
				if (!_paletteSelectionModel.HasSelectedPalette)
				{
					return false;
				}
				var selectedPalette = _paletteSelectionModel.SelectedPalette;
				return selectedPalette.IsUserCreatedUserPalette && selectedPalette.Status == PaletteStatus.Normal && !String.IsNullOrEmpty(selectedPalette.ContextPaletteObjectId) && 
					_paletteListModel.HasSystemPaletteWithId(selectedPalette.ContextPaletteObjectId);
			}
		} 
		#endregion

		#region Private methods
		private void OnViewMouseOverImage(FrameworkElement viewContent, Size actualSize, Point point)
		{
			if (!CanExtractColorsFromPalette)
			{
				return;
			}

			// The pointer position becomes a fraction of the reported size, so X 150 over a width
			// of 300 gives 0.5; the reader receives these fractions.
			var imageXCoordinate = point.X / actualSize.Width;
			var imageYCoordinate = point.Y / actualSize.Height;
			// The reader is null when the image is not a BitmapImage; nothing is sampled then and
			// drag requests do nothing.
			var imagePixelColorReader = ImagePixelColorReader;
			if (imagePixelColorReader == null)
			{
				_lastHoverColorValueRgb = null;
				return;
			}
			_lastHoverColorValueRgb = imagePixelColorReader.GenerateColorFromCoors(imageXCoordinate, imageYCoordinate);
			// The system cursor is hidden on the first hover, and a cursor that is already set,
			// such as the Cross from SetDragAdornerCursorFill, is kept.
			if (View.Cursor == null)
			{
				View.Cursor = Cursors.None;
			}
			if (SetDragAdornerCursorFill(viewContent))
			{
				UpdateDragAdornerPosition(point);
			}
		}

		/// <summary>
		/// On the first call this creates the hover adorner with the sampled color and adds it to
		/// the content's adorner layer; on later calls it only recolors the adorner's cursor. It
		/// returns false, after switching to a cross cursor, when the image is not wider than the
		/// cursor.
		/// </summary>
		private Boolean SetDragAdornerCursorFill(FrameworkElement viewContent)
		{
			if (_dragAdorner == null)
			{
				_dragAdorner = _dragAdornerGenerator.CreateImageColorExtractHoverAdorner(viewContent, _lastHoverColorValueRgb);
				var dragAdornerCursorWidth = _dragAdorner.DraggedElement.Width;
				// Don't add drag adorner control if color extract image is too small to hold it
				if (ColorExtractionImage.Width <= dragAdornerCursorWidth)
				{
					View.Cursor = Cursors.Cross;
					return false;
				}
				var layer = AdornerLayer.GetAdornerLayer(viewContent);
				layer.Add(_dragAdorner);
			}
			else
			{
				var cursorFill = _colorToBrushConverter.GenerateDrawBrush(_lastHoverColorValueRgb);
				_dragAdorner.DraggedElement.CursorFill = cursorFill;
			}
			return true;
		}

		private void UpdateDragAdornerPosition(Point point)
		{
			var dragAdornerCursorWidth = _dragAdorner.DraggedElement.Width;
			var dragAdornerCursorHalfHeight = _dragAdorner.DraggedElement.Height / 2;
			// With a 40-wide cursor, X at 30 flips and is placed at 30 - 22 = 8, while X at 100
			// stays unflipped at 100 - 40 + 22 = 82. In both cases the cursor is centered
			// vertically on the pointer, one unit higher.
			var isFlipping = point.X <= dragAdornerCursorWidth;
			if (isFlipping)
			{
				// Scaling X by -1 around half the cursor width mirrors the cursor in place.
				var flipTransform = _flipTransform ?? (_flipTransform = new ScaleTransform(-1, 1, dragAdornerCursorWidth / 2, 0.0));
				_dragAdorner.DraggedElement.RenderTransform = flipTransform;
				_dragAdorner.UpdatePosition(point.X - 22, point.Y - dragAdornerCursorHalfHeight - 1);
			}
			else
			{
				_dragAdorner.DraggedElement.RenderTransform = null;
				_dragAdorner.UpdatePosition(point.X - dragAdornerCursorWidth + 22, point.Y - dragAdornerCursorHalfHeight - 1);
			}
		}

		private void OnViewMouseLeftImage()
		{
			ResetHoverVisualAppearance();
		}

		private void OnViewDragRequested()
		{
			if (_lastHoverColorValueRgb == null)
			{
				return;
			}
			// Hide cursor and drag adorner before dragging, because the mouse cursor under dragging operation will be a drag-drop cursor,
			// and all the control appearance will be covered by adorner (maybe made by tinting control appearance), therefore reset it to normal appearance in advance.
			ResetHoverVisualAppearance();
			// The view's StartDrag blocks in DoDragDrop until the drag ends.
			var dragData = _dragDataFactory.CreateExtractedColorDragData(_lastHoverColorValueRgb);
			View.StartDrag(dragData, DragDropEffects.Copy);
		}

		/// <summary>
		/// A new palette selection can bring a different source image.
		/// </summary>
		protected override void OnPaletteSelected(IPalette palette)
		{
			ResetColorExtractionImage();
		}

		private void ResetColorExtractionImage()
		{
			// Reset _imagePixelColorReader and bind new image for UI display
			_imagePixelColorReader = null;
			NotifyPropertyChanged("ColorExtractionImage");
		}

		/// <summary>
		/// Answers DragDropEffects.None whatever the position or data.
		/// </summary>
		private static DragDropEffects ProcessDragOver(Point point, IDataObject dragData)
		{
			return DragDropEffects.None;
		}
		#endregion

		#region IImageColorPickerViewModel implementation
		/// <summary>
		/// Returns null when no palette is selected, and otherwise the selected palette's source
		/// image, which may be any ImageSource.
		/// </summary>
		public ImageSource ColorExtractionImage
		{
			get
			{
				if (!_paletteSelectionModel.HasSelectedPalette)
				{
					return null;
				}
				return _paletteSelectionModel.SelectedPalette.SourceImage;
			}
		}
		#endregion

		#region Private properties
		/// <summary>
		/// Created on first use from the current image and cached until ResetColorExtractionImage;
		/// while the image is null or not a BitmapImage, every access checks again.
		/// </summary>
		private IImagePixelColorReader ImagePixelColorReader
		{
			get
			{
				if (_imagePixelColorReader == null)
				{
					var bitmap = ColorExtractionImage as BitmapImage;
					if (bitmap != null)
					{
						_imagePixelColorReader = _injectionContainer.GetInstance<IImagePixelColorReader, BitmapImage>(bitmap);
					}
				}
				return _imagePixelColorReader;
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Used on mouse leave and before a drag; it leaves _lastHoverColorValueRgb unchanged.
		/// </summary>
		private void ResetHoverVisualAppearance()
		{
			// Reset cursor to default shape
			View.Cursor = null;

			if (_dragAdorner != null)
			{
				RemoveDragAdorner();
				_dragAdorner = null;
			}
		}

		private void RemoveDragAdorner()
		{
			// Removes every IDragAdorner on the adorned element, not only this one; a null array
			// from GetAdorners means nothing is attached.
			var layer = AdornerLayer.GetAdornerLayer(_dragAdorner.AdornedElement);
			var adorners = layer.GetAdorners(_dragAdorner.AdornedElement);
			if (adorners == null)
			{
				return;
			}
			foreach (var adorner in adorners)
			{
				var dragAdorner = adorner as IDragAdorner;
				if (dragAdorner != null)
				{
					layer.Remove(adorner);
				}
			}
		}
		/// <summary>
		/// A cover change also resets the image binding and the cached reader.
		/// </summary>
		private void OnPaletteHorizontalCoverChanged(PaletteHorizontalCoverChangedEventPayload e)
		{
			ResetColorExtractionImage();
		}
		#endregion
	}
}
