/*
 * Code-behind for a palette list. Dependency properties expose its layout and display options.
 * Mouse handlers find the palette behind the clicked element and send it to the browse or select
 * palette commands, with this control as the command target. Dragging a name label past the drag
 * threshold copies the palette's colors into a ColorDragData payload and runs a blocking drag-drop
 * while global dragging is switched on. A new DataContext scrolls the templated scroll viewer back
 * to the top.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using static WelroLio.UI.Command.PaletteCommands;
using WelroLio.UI.DnD;

namespace WelroLio.UI.Controls
{
	/// <summary>
	/// Interaction logic for PaletteListControl.xaml
	/// </summary>
	public partial class PaletteListControl
	{
		/// <summary>
		/// Defaults to Auto.
		/// </summary>
		public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
			DependencyProperty.Register("VerticalScrollBarVisibility", typeof (ScrollBarVisibility), typeof (PaletteListControl),
			                            new PropertyMetadata(ScrollBarVisibility.Auto));

		public static readonly DependencyProperty LimitToOneRowProperty =
			DependencyProperty.Register("LimitToOneRow", typeof (bool), typeof (PaletteListControl), new PropertyMetadata(false));

		/// <summary>
		/// This reuses the TextBoxBase IsReadOnly property through AddOwner, so its default is
		/// false. When it is true, only the name hyperlink stops selecting a palette. The image
		/// buttons and the double-click do not check it.
		/// </summary>
		public static readonly DependencyProperty IsReadOnlyProperty =
			TextBoxBase.IsReadOnlyProperty.AddOwner(typeof (PaletteListControl));

		/// <summary>
		/// Registered without metadata, so it defaults to false.
		/// </summary>
		public static readonly DependencyProperty IsPrimaryGridContainerProperty =
			DependencyProperty.Register("IsPrimaryGridContainer", typeof (bool), typeof (PaletteListControl));

		/// <summary>
		/// Registered without metadata, so it defaults to null.
		/// </summary>
		public static readonly DependencyProperty PrimaryPaletteProperty =
			DependencyProperty.Register("PrimaryPalette", typeof (Palette), typeof (PaletteListControl));

		/// <summary>
		/// Defaults to 10. AffectsRender makes each change trigger a re-render.
		/// </summary>
		public static readonly DependencyProperty ColorCornerRadiusProperty =
			DependencyProperty.Register("ColorCornerRadius", typeof (double), typeof (PaletteListControl),
			                            new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// A single value used for the color tile size, 90 by default.
		/// </summary>
		public static readonly DependencyProperty ColorWidthHeightProperty =
			DependencyProperty.Register("ColorWidthHeight", typeof (double), typeof (PaletteListControl),
			                            new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty IsLoadingListProperty =
			DependencyProperty.Register("IsLoadingList", typeof (bool), typeof (PaletteListControl),
			                            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty AreDisplayGamutWarningsVisibleProperty =
			DependencyProperty.Register("AreDisplayGamutWarningsVisible", typeof (bool), typeof (PaletteListControl),
			                            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty AreBridgeGamutWarningsVisibleProperty =
			DependencyProperty.Register("AreBridgeGamutWarningsVisible", typeof (bool), typeof (PaletteListControl),
			                            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// This one uses plain PropertyMetadata, so unlike the properties above a change does not
		/// invalidate rendering.
		/// </summary>
		public static readonly DependencyProperty DrawOnlyBridgedColorProperty =
			DependencyProperty.Register("DrawOnlyBridgedColor", typeof (bool), typeof (PaletteListControl), new PropertyMetadata(false));

		/// <summary>
		/// Walks up the visual tree from the element that started a drag to the enclosing Label,
		/// whose DataContext holds the palette.
		/// </summary>
		private readonly ControlHelper<Label> _labelControlHelper;
		private readonly ControlHelper<ScrollViewer> _scrollViewerControlHelper;
		/// <summary>
		/// Set on left mouse-down, relative to this control. PreviewMouseMove compares it with the
		/// current position to decide whether a drag starts.
		/// </summary>
		private Point _startPoint;

		public PaletteListControl()
		{
			InitializeComponent();
			_labelControlHelper = new ControlHelper<Label>();
			_scrollViewerControlHelper = new ControlHelper<ScrollViewer>();

			DataContextChanged += OnDataContextChanged;
		}

		public ScrollBarVisibility VerticalScrollBarVisibility
		{
			get { return (ScrollBarVisibility) GetValue(VerticalScrollBarVisibilityProperty); }
			set { SetValue(VerticalScrollBarVisibilityProperty, value); }
		}

		/// <summary>
		/// Finds the scroll viewer by element names inside the content control's template. If it is
		/// not found, for example before the template is applied, no scrolling is done.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var scrollViewer = _scrollViewerControlHelper.FindControlInContentControl(_contentControl,
			                                                                          "_contentPresenter", "_scrollViewer");
			if (scrollViewer != null)
			{
				scrollViewer.ScrollToTop();
			}
		}

		public bool LimitToOneRow
		{
			get { return (bool) GetValue(LimitToOneRowProperty); }
			set { SetValue(LimitToOneRowProperty, value); }
		}

		public bool IsReadOnly
		{
			get { return (bool) GetValue(IsReadOnlyProperty); }
			set { SetValue(IsReadOnlyProperty, value); }
		}

		public bool IsPrimaryGridContainer
		{
			get { return (bool) GetValue(IsPrimaryGridContainerProperty); }
			set { SetValue(IsPrimaryGridContainerProperty, value); }
		}

		public Palette PrimaryPalette
		{
			get { return (Palette) GetValue(PrimaryPaletteProperty); }
			set { SetValue(PrimaryPaletteProperty, value); }
		}

		public double ColorCornerRadius
		{
			get { return (double) GetValue(ColorCornerRadiusProperty); }
			set { SetValue(ColorCornerRadiusProperty, value); }
		}

		public double ColorWidthHeight
		{
			get { return (double) GetValue(ColorWidthHeightProperty); }
			set { SetValue(ColorWidthHeightProperty, value); }
		}

		public bool IsLoadingList
		{
			get { return (bool) GetValue(IsLoadingListProperty); }
			set { SetValue(IsLoadingListProperty, value); }
		}

		public bool AreDisplayGamutWarningsVisible
		{
			get { return (bool) GetValue(AreDisplayGamutWarningsVisibleProperty); }
			set { SetValue(AreDisplayGamutWarningsVisibleProperty, value); }
		}

		public bool AreBridgeGamutWarningsVisible
		{
			get { return (bool) GetValue(AreBridgeGamutWarningsVisibleProperty); }
			set { SetValue(AreBridgeGamutWarningsVisibleProperty, value); }
		}

		public bool DrawOnlyBridgedColor
		{
			get { return (bool) GetValue(DrawOnlyBridgedColorProperty); }
			set { SetValue(DrawOnlyBridgedColorProperty, value); }
		}

		private void ImageButton_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Clicking the image button browses the palette, while the show-more button below
			// selects it.
			Palette palette = GetPaletteFromImageButton(sender);
			BrowsePaletteCommand.Execute(palette, this);
		}

		private void ImageButton_ShowMore_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Palette palette = GetPaletteFromImageButton(sender);
			SelectPaletteCommand.Execute(palette, this);
		}

		/// <summary>
		/// Accepts either a PaletteItem wrapper, whose Palette is unwrapped, or a Palette set
		/// directly as DataContext. Any other DataContext gives a null palette, which is passed on
		/// to the command.
		/// </summary>
		private static Palette GetPaletteFromImageButton(object sender)
		{
			var imageButton = sender as ImageButton;

			Palette palette;
			var paletteItem = imageButton.DataContext as PaletteItem;
			if (paletteItem != null)
			{
				palette = (Palette)paletteItem.Palette;
			}
			else
			{
				palette = imageButton.DataContext as Palette;
			}
			return palette;
		}

		private void nameHyperlink_Click(object sender, RoutedEventArgs e)
		{
			// In read-only mode a hyperlink click does nothing.
			if (!IsReadOnly)
			{
				var nameHyperlink = ((Hyperlink) sender);
				var palette = ((Palette) nameHyperlink.DataContext);
				SelectPaletteCommand.Execute(palette, this);
			}
		}

		private void NameLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_startPoint = e.GetPosition(this);
		}

		private void NameLabel_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// This needs the left button still held and no drag already running. A drag starts
			// only once CanStartDrag judges the distance from _startPoint large enough.
			if (e.LeftButton == MouseButtonState.Pressed && !IsDragging)
			{
				var position = e.GetPosition(this);
				if (WindowDragManager.CanStartDrag(_startPoint, position))
				{
					// OriginalSource may be an inner element of the label, so the search moves up
					// the tree to the Label itself.
					var label = _labelControlHelper.FindFirstItemOfTypeUpTree(e.OriginalSource as DependencyObject);
					StartDrag(label);
				}
			}
		}

		/// <summary>
		/// Stays true while StartDrag is running, so mouse moves during the drag do not start a
		/// second one.
		/// </summary>
		private bool IsDragging { get; set; }

		private void StartDrag(FrameworkElement paletteLabel)
		{
			IsDragging = true;
			// Turned on before the drag and off after it, so both calls always come in pairs once
			// this point is reached.
			WindowDragManager.ActivateGlobalDragging();

			var palette = GetPaletteFromDataContext(paletteLabel);

			// The payload carries a copy of the palette's colors, with the palette as the source so a
			// drop target can tell where the drag came from.
			var dataObject = new DataObject(typeof (ColorDragData), new ColorDragData(palette, palette.Colors.ToList()));
			// DoDragDrop blocks until the drop ends or is cancelled. Any exception it throws is
			// caught, so the two resets below still run.
			try
			{
				DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Copy | DragDropEffects.Move);
			}
			catch
			{
			}
			IsDragging = false;
			WindowDragManager.DeactivateGlobalDragging();
		}

		/// <summary>
		/// Checks PaletteItem first, then a Palette, and then treats the DataContext as a
		/// PaletteNamer and takes its Palette.
		/// </summary>
		private static Palette GetPaletteFromDataContext(FrameworkElement frameworkElement)
		{
			Palette palette;

			var paletteItem = frameworkElement.DataContext as PaletteItem;
			if (paletteItem != null)
			{
				palette = (Palette)paletteItem.Palette;
			}
			else
			{
				palette = frameworkElement.DataContext as Palette;
				if (palette == null)
				{
					var paletteNamer = frameworkElement.DataContext as PaletteNamer;
					palette = paletteNamer.Palette;
				}
			}
			return palette;
		}

		private void image_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Only a left double-click selects the palette. Single clicks and other buttons are
			// ignored.
			if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
			{
				var imageView = (FrameworkElement) sender;
				Palette palette = GetPaletteFromDataContext(imageView);
				SelectPaletteCommand.Execute(palette, this);
			}
		}
	}
}
