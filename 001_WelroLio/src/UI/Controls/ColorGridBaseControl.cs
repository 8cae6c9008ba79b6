/*
 * Draws a palette's colours as a scrollable grid of cells and turns mouse, keyboard, drag and
 * 3D-library selection input into a shared selection state. WPF measures the control through
 * MeasureOverride, which asks the injected grid logic for the full grid height and stores it as
 * the scroll extent; OnRender then walks the colours, letting the same logic place each cell and
 * skip those outside the viewport. Selection lives in the selection logic, and every change
 * funnels through FireColorSelectionChanged, which re-watches the selected colour and, on the
 * primary grid, syncs SelectedItemIndex and runs the palette selection commands. A Palette must be
 * set before any mouse or keyboard handling, since those paths read Palette.Colors directly;
 * setting one enables the control and subscribes to its change events.
 */
using System;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Config;
using WelroLio.UI.Command;
using WelroLio.UI.DnD;
using WelroLio.UI.Dialogs;
using Color = WelroLio.Core.ColorObjects.Color;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// UI that displays palettes of colors as a grid/table similar to the
    /// Windows Paint color selection grid.
    /// </summary>
    public abstract class ColorGridBaseControl : Control, IScrollInfo, IDisposable
    {
        /// <summary>
        /// Milliseconds the pointer must rest over a cell before the colour-name popup opens; used
        /// as the interval of the popup timer.
        /// </summary>
        private const int ColorNamePopupDelay = 500;

        /// <summary>
        /// Changing this flag feeds the grid logic's name setting and recomputes the extent,
        /// because the flag is an input to the grid-height calculation.
        /// </summary>
        public static readonly DependencyProperty AllowShowColorNamesProperty = DependencyProperty.Register("AllowShowColorNames",
                                                                                                            typeof(bool),
                                                                                                            typeof(ColorGridBaseControl),
                                                                                                            new PropertyMetadata(true, OnAllowShowColorNamesChanged));

        /// <summary>
        /// Like AllowShowColorNames, a change goes to the grid logic and recomputes the extent
        /// through OnColumnsChanged.
        /// </summary>
        public static readonly DependencyProperty AllowShowColorCategoriesProperty = DependencyProperty.Register("AllowShowColorCategories",
                                                                                                                  typeof(bool),
                                                                                                                  typeof(ColorGridBaseControl),
                                                                                                                  new PropertyMetadata(true, OnAllowShowColorCategoriesChanged));

        /// <summary>
        /// Number of cells per row, default 9; a change recomputes the extent height and reclamps
        /// the scroll offset.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns",
                                                                                                typeof(int),
                                                                                                typeof(ColorGridBaseControl),
                                                                                                new PropertyMetadata(9, OnColumnsChanged));

        /// <summary>
        /// AffectsRender makes a radius change redraw the grid without any extra callback.
        /// </summary>
        public static readonly DependencyProperty ColorCornerRadiusProperty = DependencyProperty.Register("ColorCornerRadius",
                                                                                                          typeof(double),
                                                                                                          typeof(ColorGridBaseControl),
                                                                                                          new FrameworkPropertyMetadata(10.0,
                                                                                                              FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Side length handed to the painter as both cell width and height; AffectsRender redraws
        /// on change.
        /// </summary>
        public static readonly DependencyProperty ColorWidthHeightProperty = DependencyProperty.Register("ColorWidthHeight",
                                                                                                         typeof(double),
                                                                                                         typeof(ColorGridBaseControl),
                                                                                                         new FrameworkPropertyMetadata(90.0,
                                                                                                             FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Setting a palette enables the control, resets scrolling and swaps event subscriptions
        /// from the old palette to the new one.
        /// </summary>
        public static readonly DependencyProperty PaletteProperty = DependencyProperty.Register("Palette",
                                                                                                typeof(Palette),
                                                                                                typeof(ColorGridBaseControl),
                                                                                                new PropertyMetadata(OnPalettePropertyChanged));

        /// <summary>
        /// Only the primary grid shows the palette header, publishes selection commands and keeps
        /// SelectedItemIndex and LastSelectedColors in step.
        /// </summary>
        public static readonly DependencyProperty IsPrimaryGridProperty = DependencyProperty.Register("IsPrimaryGrid",
                                                                                                      typeof(bool),
                                                                                                      typeof(ColorGridBaseControl),
                                                                                                      new PropertyMetadata(false));

        /// <summary>
        /// When set, and the palette does not allow its original colours to be shown, each cell is
        /// painted with its bridged colour instead of its own.
        /// </summary>
        public static readonly DependencyProperty DrawOnlyBridgedColorProperty = DependencyProperty.Register("DrawOnlyBridgedColor",
                                                                                                              typeof(bool),
                                                                                                              typeof(ColorGridBaseControl),
                                                                                                              new PropertyMetadata(false));

        public static readonly DependencyProperty AllowCreateModifyColorProperty = DependencyProperty.Register("AllowCreateModifyColor",
                                                                                                               typeof(bool),
                                                                                                               typeof(ColorGridBaseControl),
                                                                                                               new PropertyMetadata(true));

        public static readonly DependencyProperty AllowDragColorsProperty = DependencyProperty.Register("AllowDragColors",
                                                                                                        typeof(bool),
                                                                                                        typeof(ColorGridBaseControl),
                                                                                                        new PropertyMetadata(true));

        public static readonly DependencyProperty AreDisplayGamutWarningsVisibleProperty = DependencyProperty.Register("AreDisplayGamutWarningsVisible",
                                                                                                                        typeof(bool),
                                                                                                                        typeof(ColorGridBaseControl),
                                                                                                                        new PropertyMetadata(true));

        public static readonly DependencyProperty AreBridgeGamutWarningsVisibleProperty = DependencyProperty.Register("AreBridgeGamutWarningsVisible",
                                                                                                                       typeof(bool),
                                                                                                                       typeof(ColorGridBaseControl),
                                                                                                                       new PropertyMetadata(true));

        /// <summary>
        /// Runs once for the type: registers a Background callback and resolves the grayscale
        /// utility that every instance shares.
        /// </summary>
        static ColorGridBaseControl()
        {
            // The selection brush and the text brush are both derived from Background during
            // rendering, so a background change must trigger a redraw.
            BackgroundProperty.AddOwner(typeof(ColorGridBaseControl), new FrameworkPropertyMetadata(OnBackgroundChanged));
            _grayscaleColorUtility = InjectionContainerHolder.GetInstance<IGrayscaleColorUtility>();
        }

        private static void OnBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ColorGridBaseControl)d;
            control.InvalidateVisual();
        }

        /// <summary>
        /// Parameterless constructor for XAML use; resolves each collaborator from the injection
        /// container and hands them to the main constructor.
        /// </summary>
        protected ColorGridBaseControl() : this(InjectionContainerHolder.GetInstance<IColorPainterSelector>(),
            InjectionContainerHolder.GetInstance<IColorGridLogic>(),
            InjectionContainerHolder.GetInstance<IColorGridSelectionLogic>(),
            InjectionContainerHolder.GetInstance<ISelectedDeltaEToleranceProvider>(),
            InjectionContainerHolder.GetInstance<IDeltaEDisplayPaletteChecker>(),
            InjectionContainerHolder.GetInstance<IColorGridKeyTracker>(),
            InjectionContainerHolder.GetInstance<IColorGridKeySelectionLogic>(),
            InjectionContainerHolder.GetInstance<ILibrary3DModel>())
        {
        }

        /// <summary>
        /// Main constructor; every collaborator is stored before the popup and header are built,
        /// because CreateColorNamePopup already calls into the painter.
        /// </summary>
        protected ColorGridBaseControl(IColorPainterSelector colorPainterSelector,
                                       IColorGridLogic colorGridLogic,
                                       IColorGridSelectionLogic colorGridSelectionLogic,
                                       ISelectedDeltaEToleranceProvider defaultDeltaEToleranceProvider,
                                       IDeltaEDisplayPaletteChecker deltaEDisplayPaletteChecker,
                                       IColorGridKeyTracker keyTracker,
                                       IColorGridKeySelectionLogic keySelectionLogic,
                                       ILibrary3DModel library3DModel)
        {
            _colorGridLogic = colorGridLogic;
            _selectionLogic = colorGridSelectionLogic;
            _defaultDeltaEToleranceProvider = defaultDeltaEToleranceProvider;
            _deltaEDisplayPaletteChecker = deltaEDisplayPaletteChecker;
            _keyTracker = keyTracker;
            _keySelectionLogic = keySelectionLogic;
            _library3DModel = library3DModel;

            _colorPainter = colorPainterSelector.ColorPainter;

            _currentDeltaEToleranceProvider = _defaultDeltaEToleranceProvider;

            // Stays disabled until a palette is assigned; OnPalettePropertyChanged sets IsEnabled
            // to whether the new palette is non-null.
            IsEnabled = false;
            // No default focus rectangle is drawn; focus is instead passed to the painter as
            // ControlHasFocus, and both focus subscriptions below trigger a redraw.
            FocusVisualStyle = null;

            CreateColorNamePopup();
            CreatePaletteHeaderControl();

            IsKeyboardFocusedChanged += OnIsKeyboardFocusedChanged;
            // A selection made in the 3D library model is mirrored into SelectedItemIndex, which
            // then runs the normal selection path.
            _library3DModel.SelectionIndexChanged += OnLibrary3DSelectionChanged;
        }

        /// <summary>
        /// The finalizer routes through the same Dispose so event handlers are detached even when
        /// Dispose was never called.
        /// </summary>
        ~ColorGridBaseControl()
        {
            Dispose();
        }

        /// <summary>
        /// Detaches from the palette, the watched colour and the scroll owner, running the work
        /// through Dispatcher.SafeDispatch; _disposed makes later calls do nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (!_disposed)
            {
                Dispatcher.SafeDispatch(delegate
                                        {
                                            UnsubscribeFromPaletteEvents(Palette);
                                            UnsubscribeFromLastWatchedColorEvents();
                                            UnsubscribeFromScrollOwnerEvents();
                                        });
                _disposed = true;
            }
        }

        /// <summary>
        /// Builds the hover popup from the painter's tooltip border and keeps the border's Label
        /// child so its text can be changed per cell.
        /// </summary>
        private void CreateColorNamePopup()
        {
            Border toolTipBorder = _colorPainter.CreateToolTipBorder(false);
            _colorNameLabel = toolTipBorder.Child as Label;
            _colorNamePopup = new Popup
            {
                Child = toolTipBorder,
                Placement = PlacementMode.Relative,
                PlacementTarget = this
            };

            // This DispatcherTimer constructor overload starts the timer at once, which is why
            // HideColorNamePopup runs right after it to stop it again.
            _colorNamePopupTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(ColorNamePopupDelay),
                                                       DispatcherPriority.Normal,
                                                       OnPopupTimerTick,
                                                       Dispatcher);
            HideColorNamePopup();
        }

        /// <summary>
        /// The header is hosted in an adorner rather than in the visual tree; ExpandContainerWidth
        /// is the size policy set on it, and AddHeaderAdorner attaches it on first render.
        /// </summary>
        private void CreatePaletteHeaderControl()
        {
            var paletteHeaderControl = new PaletteHeaderControl();
            _paletteHeaderControlAdorner = new DragAdorner<PaletteHeaderControl>(this,
                                                           paletteHeaderControl)
            {
                AdornerSizePolicy = AdornerSizePolicies.ExpandContainerWidth
            };
        }

        /// <summary>
        /// Paints the background first so it shows even with no palette, then either prompts for
        /// new colours on an empty palette or draws the visible cells.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight));

            if (Palette == null)
            {
                return;
            }

            // Attached here rather than in the constructor because an adorner layer is only looked
            // up once the control is being rendered.
            AddHeaderAdorner();

            if (Palette.Colors.Count == 0)
            {
                // The add-colours prompt appears only when the create command is currently
                // available and the grid is not a single-row grid.
                if (PaletteCommands.CreateColorCommand.CanExecute(null, this))
                {
                    if (!GetLimitToOneRow())
                    {
                        _colorPainter.DrawAddColorsPrompt(drawingContext,
                                                          ActualHeight,
                                                          ActualWidth);
                    }
                }
            }
            else
            {
                // Checks run before drawing so each colour's display-gamut state is current when
                // the painter draws its warnings.
                _deltaEDisplayPaletteChecker.CheckPalette(Palette);
                AdjustVerticalOffsetAndScroll();
                DrawColorsInGrid(drawingContext);
            }
        }

        /// <summary>
        /// Completes a pending scroll-to-selection request using the drawn index range from the
        /// previous render: if the first selected cell is still outside that range, the view jumps
        /// so that cell's row is at the top.
        /// </summary>
        private void AdjustVerticalOffsetAndScroll()
        {
            if (ScrollRequested)
            {
                if (SetScrollRequested())
                {
                    int selectedIndex = _selectionLogic.FirstSelectedIndex;
                    Rect actualFullRect = _colorGridLogic.GetActualFullRectForItemAtIndex(selectedIndex, Columns);
                    // SetVerticalOffset clamps the Y value and invalidates the visual, so a jump
                    // made here produces another render pass.
                    SetVerticalOffset(actualFullRect.Y);
                }
                ScrollRequested = false;
            }
        }

        /// <summary>
        /// GetAdorners returns null while no adorner is attached to this control, so the header
        /// adorner is added only once.
        /// </summary>
        private void AddHeaderAdorner()
        {
            if (!CanDisplayPaletteHeader)
            {
                return;
            }

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayer.GetAdorners(this) == null)
            {
                adornerLayer.Add(_paletteHeaderControlAdorner);
            }
        }

        /// <summary>
        /// Subclasses may override this; by default only the primary grid shows the header, which
        /// also shifts the scroll math in GetLineScrollOffset and MeasureOverride.
        /// </summary>
        protected virtual bool CanDisplayPaletteHeader
        {
            get
            {
                return IsPrimaryGrid;
            }
        }

        /// <summary>
        /// First and last palette indexes handled by the last render; keyboard navigation and
        /// scroll requests compare the selection against them. -1 means no cell was inside the
        /// viewport.
        /// </summary>
        private int _firstIndexDrawn;
        private int _lastIndexDrawn;

        /// <summary>
        /// Render loop: OnRenderStart primes the grid logic with the layout inputs, then each
        /// OnNextColor advances it to the next cell, whose draw offsets and above/below-viewport
        /// flags are read afterwards. The two calls must stay in this order.
        /// </summary>
        private void DrawColorsInGrid(DrawingContext drawingContext)
        {
            double VIRTUAL_SELECTION_BORDER_PERCENT = _colorGridLogic.GetVirtualBorderSize(Columns,
                                                                                           ActualWidth,
                                                                                           100.0d,
                                                                                           6.0d);

            // The constants here match those given to OnMeasureStart in GetActualGridHeight, so
            // measured and rendered layouts agree.
            _colorGridLogic.OnRenderStart(110.0,
                                          100.0,
                                          VIRTUAL_SELECTION_BORDER_PERCENT,
                                          Columns,
                                          ActualWidth,
                                          GetActualHeight(),
                                          AllowShowColorNames,
                                          AllowShowColorCategories,
                                          GetPaletteHeaderDesiredHeight());

            // Read only after OnRenderStart, which computes it; the matching Pop after the loop is
            // always reached because the loop exits only by break or by running to the end.
            double scaleFactor = _colorGridLogic.ColorScaleFactor;
            drawingContext.PushTransform(new ScaleTransform(scaleFactor, scaleFactor));

            bool useLightColorSelectionBrush = GetUseLightColorSelectionBrush();
            // && binds tighter than ||, so this means focused itself, or having a scroll owner
            // that is focused.
            bool controlHasFocus = IsKeyboardFocused || HasScrollOwner && ScrollOwner.IsKeyboardFocused;
            SolidColorBrush textGrayscaleBrush = GetColorTextGrayscaleBrush();

            bool hasBridgeToItem = Palette.HasBridgeToItem;

            // Bridged-only drawing also needs the palette to disallow original colours; when it is
            // in effect, the original colour's display-gamut warning is switched off.
            bool drawOnlyBridgeColor = DrawOnlyBridgedColor && !Palette.IsOriginalColorDisplayAllowed;
            bool isOriginalDisplayGamutWarningVisible = !drawOnlyBridgeColor;
            var drawStyle = new ColorGridDrawStyle
                            {
                                ColorWidth = ColorWidthHeight,
                                ColorHeight = ColorWidthHeight,
                                CornerRadius = ColorCornerRadius,
                                UseLightColorSelectionBrush = useLightColorSelectionBrush,
                                ControlHasFocus = controlHasFocus,
                                VirtualSelectionBorderWidth = VIRTUAL_SELECTION_BORDER_PERCENT,
                                ShowNames = _colorGridLogic.ShowColorNames,
                                ShowCategories = _colorGridLogic.ShowColorCategories,
                                ScaledNameTextFontSize = _colorGridLogic.ScaledNameTextFontSize,
                                ScaledCategoryTextFontSize = _colorGridLogic.ScaledCategoryTextFontSize,
                                ScaledNameTextLineHeight = _colorGridLogic.ScaledNameTextLineHeight,
                                TextGrayscaleBrush = textGrayscaleBrush,
                                AreDisplayGamutWarningsVisible = AreDisplayGamutWarningsVisible,
                                AreBridgeGamutWarningsVisible = AreBridgeGamutWarningsVisible,
                                IsOriginalDisplayGamutWarningVisible = isOriginalDisplayGamutWarningVisible
                            };

            _firstIndexDrawn = -1;
            IList<IColor> colors = Palette.Colors;
            // Loop that stops at the first cell below the viewport; cells above it are skipped but
            // still counted toward _lastIndexDrawn.
            for (int i = 0; i < colors.Count; i++)
            {
                _colorGridLogic.OnNextColor();
                if (_colorGridLogic.RenderingBelowViewport)
                {
                    break;
                }
                // Set before the above-viewport skip, so after the loop it holds the last index
                // not below the viewport.
                _lastIndexDrawn = i;

                bool drawDropBarOnLeft = GetDrawDropBarOnLeft(i);
                bool drawDropBarOnRight = GetDrawDropBarOnRight(i);

                if (_colorGridLogic.RenderingAboveViewport)
                {
                    continue;
                }

                if (_firstIndexDrawn == -1)
                {
                    _firstIndexDrawn = i;
                }

                bool drawSelectionBorder = GetDrawSelectionBorder(i);
                Color colorToDraw = (Color)colors[i];

                SolidColorBrush brushToDraw = null;

                Color bridgeToColor = colorToDraw.BridgedColor;
                // The second brush exists only when the palette bridges to another item and this
                // colour has a bridged counterpart; otherwise the painter gets null.
                SolidColorBrush bridgedBrush = hasBridgeToItem && bridgeToColor != null
                    ? bridgeToColor.DrawBrush
                    : null;

                bool drawOriginalDisplayColor = true;
                // Brush choice, traced: in bridged-only mode a colour with a bridge is painted
                // with that bridge brush and no second brush; one without a bridge gets no brush
                // at all, since the original is suppressed. In normal mode the cell gets its own
                // DrawBrush plus any bridge brush.
                if (drawOnlyBridgeColor)
                {
                    if (bridgedBrush == null)
                    {
                        drawOriginalDisplayColor = false;
                    }
                    brushToDraw = bridgedBrush;
                    bridgedBrush = null;
                }

                if (brushToDraw == null)
                {
                    if (drawOriginalDisplayColor)
                    {
                        brushToDraw = colorToDraw.DrawBrush;
                    }
                }

                // Each colour's gamut values are pointed at the tolerance provider picked for the
                // current palette before the painter reads them.
                colorToDraw.AutoDisplayGamutValues.SetDeltaEToleranceProvider(_currentDeltaEToleranceProvider);
                _colorPainter.DrawColorInGrid(drawingContext,
                                              drawStyle,
                                              colorToDraw,
                                              brushToDraw,
                                              bridgedBrush,
                                              new Point(_colorGridLogic.ColorCellDrawXOffset,
                                                        _colorGridLogic.ColorCellDrawYOffset),
                                              drawSelectionBorder,
                                              drawDropBarOnLeft,
                                              drawDropBarOnRight);
            }

            drawingContext.Pop();
        }

        /// <summary>
        /// Header height for the grid logic; measures the adorner against the current size and
        /// returns 0 when no header is shown.
        /// </summary>
        private double GetPaletteHeaderDesiredHeight()
        {
            if (!CanDisplayPaletteHeader)
            {
                return 0.0;
            }

            var constraint = new Size(ActualWidth, ActualHeight);
            _paletteHeaderControlAdorner.Measure(constraint);
            return _paletteHeaderControlAdorner.DesiredSize.Height;
        }

        /// <summary>
        /// True for a dark background: a grayscale value below 0.5, for example 0.2, picks the
        /// light selection brush. A null background also counts as light-brush; a non-null
        /// Background must be a SolidColorBrush or the cast throws.
        /// </summary>
        private bool GetUseLightColorSelectionBrush()
        {
            if (Background == null)
            {
                return true;
            }

            System.Windows.Media.Color bgColor = ((SolidColorBrush)Background).Color;
            double normalizedGrayscale = _grayscaleColorUtility.ConvertRgbToGrayscale(bgColor.R,
                                                                                      bgColor.G,
                                                                                      bgColor.B);
            return normalizedGrayscale < 0.5;
        }

        /// <summary>
        /// Text brush derived from a shaded grayscale of the background, forced fully opaque; null
        /// when there is no background.
        /// </summary>
        private SolidColorBrush GetColorTextGrayscaleBrush()
        {
            if (Background == null)
            {
                return null;
            }

            System.Windows.Media.Color bgColor = ((SolidColorBrush)Background).Color;
            return CreateBrush(_grayscaleColorUtility.ConvertRgbToShadedGrayscale(bgColor.R,
                                                                                  bgColor.G,
                                                                                  bgColor.B),
                               255);
        }

        /// <summary>
        /// Takes the colour by value, so setting A changes only the local copy; freezing makes the
        /// brush read-only.
        /// </summary>
        private static SolidColorBrush CreateBrush(System.Windows.Media.Color color, byte alpha)
        {
            color.A = alpha;
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// Hook for subclasses that show a drop position; called for every cell up to the
        /// viewport's bottom, including cells above it.
        /// </summary>
        protected virtual bool GetDrawDropBarOnLeft(int index)
        {
            return false;
        }

        protected virtual bool GetDrawDropBarOnRight(int i)
        {
            return false;
        }

        /// <summary>
        /// By default a cell gets a selection border when the selection logic reports its index as
        /// selected.
        /// </summary>
        protected virtual bool GetDrawSelectionBorder(int index)
        {
            return _selectionLogic.ContainsIndex(index);
        }

        public virtual bool AllowShowColorNames
        {
            get
            {
                return (bool)GetValue(AllowShowColorNamesProperty);
            }
            set
            {
                SetValue(AllowShowColorNamesProperty, value);
            }
        }

        public bool AllowShowColorCategories
        {
            get
            {
                return (bool)GetValue(AllowShowColorCategoriesProperty);
            }
            set
            {
                SetValue(AllowShowColorCategoriesProperty, value);
            }
        }

        private static void OnAllowShowColorCategoriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ColorGridBaseControl)d;
            control.OnAllowShowColorCategoriesChanged(e);
        }

        /// <summary>
        /// Pushes the new flag into the grid logic before the extent is recomputed, since the
        /// height calculation reads it.
        /// </summary>
        private void OnAllowShowColorCategoriesChanged(DependencyPropertyChangedEventArgs e)
        {
            _colorGridLogic.ShowColorCategories = (bool)e.NewValue;
            OnColumnsChanged();
        }

        private static void OnAllowShowColorNamesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ColorGridBaseControl)d;
            control.OnAllowShowColorNamesChanged(e);
        }

        private void OnAllowShowColorNamesChanged(DependencyPropertyChangedEventArgs e)
        {
            _colorGridLogic.ShowColorNames = (bool)e.NewValue;
            OnColumnsChanged();
        }

        /// <summary>
        /// MeasureOverride makes the control as tall as its whole grid, so when a scroll owner with
        /// a real height exists its height is the visible area; before layout, when that is 0, the
        /// control's own height is used.
        /// </summary>
        protected double GetActualHeight()
        {
            if (HasScrollOwner && _scrollOwner.ActualHeight > 0.0)
            {
                return _scrollOwner.ActualHeight;
            }

            return ActualHeight;
        }

        public int Columns
        {
            get
            {
                return (int)GetValue(ColumnsProperty);
            }
            set
            {
                SetValue(ColumnsProperty,
                         value);
            }
        }

        private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ColorGridBaseControl)d;
            control.OnColumnsChanged();
        }

        /// <summary>
        /// Recomputes only the height, keeping the last extent width, then resubmits the current
        /// offset so it is clamped to the new extent.
        /// </summary>
        private void OnColumnsChanged()
        {
            SetExtent(new Size(_extent.Width, GetActualGridHeight(_extent.Width)));
            SetVerticalOffset(_colorGridLogic.ScrollYOffset);
        }

        public double ColorCornerRadius
        {
            get
            {
                return (double)GetValue(ColorCornerRadiusProperty);
            }
            set
            {
                SetValue(ColorCornerRadiusProperty,
                         value);
            }
        }

        public double ColorWidthHeight
        {
            get
            {
                return (double)GetValue(ColorWidthHeightProperty);
            }
            set
            {
                SetValue(ColorWidthHeightProperty,
                         value);
            }
        }

        /// <summary>
        /// Subclasses return true for a single-row grid; this affects row counts, measuring and
        /// suppresses the empty-palette prompt.
        /// </summary>
        protected virtual bool GetLimitToOneRow()
        {
            return false;
        }

        public Palette Palette
        {
            get
            {
                return (Palette)GetValue(PaletteProperty);
            }
            set
            {
                SetValue(PaletteProperty,
                         value);
            }
        }

        private static void OnPalettePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ColorGridBaseControl)d;
            control.OnPalettePropertyChanged(e);
        }

        /// <summary>
        /// Resets scrolling, then moves subscriptions from the old palette to the new one.
        /// Selection is cleared only for a different palette than the one last seen or for an empty
        /// one, so re-assigning the same palette keeps its selection.
        /// </summary>
        protected virtual void OnPalettePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            IsEnabled = e.NewValue != null;
            SetVerticalOffset(0.0);
            InvalidateMeasure();
            InvalidateHeaderAdorner();

            if (e.OldValue != null)
            {
                UnsubscribeFromPaletteEvents(e.OldValue as Palette);
            }

            if (e.NewValue != null)
            {
                var newPalette = (Palette)e.NewValue;

                if (newPalette != _lastSelectedPalette || newPalette.Colors.Count == 0)
                {
                    _selectionLogic.ResetSelectionState();
                    _lastSelectedPalette = newPalette;
                }

                newPalette.PropertyChanged += OnPaletteDataChanged;
                WatchColors(newPalette.Colors, true);

                // A palette with permanent colour conditions acts as its own tolerance provider;
                // otherwise the injected default is used again.
                _currentDeltaEToleranceProvider = newPalette.AreColorConditionsPermanent
                                                      ? (ISelectedDeltaEToleranceProvider)newPalette
                                                      : _defaultDeltaEToleranceProvider;
            }
        }

        private void InvalidateHeaderAdorner()
        {
            _paletteHeaderControlAdorner.Update();
        }

        /// <summary>
        /// Null-safe counterpart of the subscription in OnPalettePropertyChanged; used on palette
        /// swap and in Dispose.
        /// </summary>
        private void UnsubscribeFromPaletteEvents(Palette palette)
        {
            if (palette != null)
            {
                palette.PropertyChanged -= OnPaletteDataChanged;
                WatchColors(palette.Colors, false);
            }
        }

        /// <summary>
        /// Handles palette property changes via Dispatcher.SafeDispatch: a name change refreshes
        /// only the header, a colour-list change redraws, and a switch of filtering rebinds the
        /// watched list and resets scrolling.
        /// </summary>
        private void OnPaletteDataChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.SafeDispatch(delegate
                                    {
                                        if (e.PropertyName == "Name")
                                        {
                                            InvalidateHeaderAdorner();
                                            return;
                                        }
                                        if (e.PropertyName == "Colors")
                                        {
                                            InvalidateVisual();
                                            return;
                                        }
                                        if (e.PropertyName == "UseFilteredColors")
                                        {
                                            if (Palette != null)
                                            {
                                                // Both the filtered and the unfiltered lists are
                                                // released, so whichever one was being watched
                                                // before the switch is detached before the current
                                                // list is watched again.
                                                WatchColors(Palette.GetColors(false), false);
                                                WatchColors(Palette.GetColors(true), false);

                                                WatchColors(Palette.Colors, true);
                                                // Turning filtering on clears the selection because
                                                // old indexes may point past the filtered list, then
                                                // selects the first colour if any remain.
                                                if (Palette.UseFilteredColors)
                                                {
                                                    _selectionLogic.ResetSelectionState();
                                                    SelectFirstColorIfNoSelection();
                                                }
                                            }
                                            SetVerticalOffset(0.0);
                                            InvalidateMeasure();
                                            InvalidateVisual();
                                        }
                                    });
        }

        /// <summary>
        /// Keeps the selection consistent with collection edits. The delegate body reads the
        /// captured e rather than its own parameters, which carry the same values.
        /// </summary>
        private void OnPaletteColorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.SafeDispatch(delegate(object trigger, NotifyCollectionChangedEventArgs args)
                {
                    // After a removal the selection logic is told the new colour count so it can
                    // drop or shift indexes that are now out of range.
                    if (e.Action == NotifyCollectionChangedAction.Remove)
                    {
                        _selectionLogic.ProcessDeletion(Palette.Colors.Count);
                        FireColorSelectionChanged();
                    }
                    else if (e.Action == NotifyCollectionChangedAction.Reset || e.Action == NotifyCollectionChangedAction.Add)
                    {
                        // When nothing was selected, the first colour becomes selected (or nothing
                        // happens on an empty palette) and no reselect is done.
                        if (!SelectFirstColorIfNoSelection())
                        {
                            bool doReselect = e.Action == NotifyCollectionChangedAction.Add;
                            if (doReselect)
                            {
                                var colors = new List<Color>();
                                // Each added item is treated as a list of colours, and all of them
                                // are flattened into one list.
                                foreach (List<Color> newItem in e.NewItems)
                                {
                                    colors.AddRange(newItem);
                                }

                                // only reselect if there are actually some new measured colors
                                bool areAllAdditionsMeasured = true;
                                foreach (Color color in colors)
                                {
                                    if (string.IsNullOrEmpty(color.MeasurementDeviceName))
                                    {
                                        areAllAdditionsMeasured = false;
                                        break;
                                    }
                                }

                                // Example: adding two colours that both carry a measurement device
                                // name selects exactly those two; if either lacks one, the
                                // previous selection is restored instead.
                                if (areAllAdditionsMeasured)
                                {
                                    List<int> indexes = GetIndexesOfColors(Palette.Colors, colors);
                                    SelectedColorsAtIndexes(indexes);
                                    FireColorSelectionChanged();
                                }
                                else
                                {
                                    doReselect = false;
                                }
                            }

                            if (!doReselect)
                            {
                                ReselectLastSelectedColors();
                            }
                        }
                    }

                    InvalidateMeasure();
                    InvalidateVisual();
                },
                sender,
                e);
        }

        /// <summary>
        /// Returns true whenever there was no selection, even for an empty palette where nothing
        /// gets selected, so callers skip their own reselect logic.
        /// </summary>
        private bool SelectFirstColorIfNoSelection()
        {
            if (!_selectionLogic.HasSelectedIndex)
            {
                if (Palette.Colors.Count > 0)
                {
                    ProcessMouseSelection(0, ModifierKeys.None);
                    FireColorSelectionChanged();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores the selection by colour identity rather than index, so it survives insertions
        /// that shift positions.
        /// </summary>
        protected void ReselectLastSelectedColors()
        {
            List<int> indexes = GetIndexesOfColors(Palette.Colors, LastSelectedColors);
            SelectedColorsAtIndexes(indexes);
        }

        /// <summary>
        /// Rebuilds a multi-selection by clearing and then Control-selecting each index in turn; an
        /// index of -1 from an unfound colour is passed on like any other.
        /// </summary>
        private void SelectedColorsAtIndexes(IEnumerable<int> newSelectedIndexes)
        {
            _selectionLogic.ResetSelectionState();
            foreach (int i in newSelectedIndexes)
            {
                _selectionLogic.ProcessMouseSelection(i, ModifierKeys.Control);
            }
        }

        public bool IsPrimaryGrid
        {
            get
            {
                return (bool)GetValue(IsPrimaryGridProperty);
            }
            set
            {
                SetValue(IsPrimaryGridProperty,
                         value);
            }
        }

        public bool DrawOnlyBridgedColor
        {
            get
            {
                return (bool)GetValue(DrawOnlyBridgedColorProperty);
            }
            set
            {
                SetValue(DrawOnlyBridgedColorProperty,
                         value);
            }
        }

        public bool AllowCreateModifyColor
        {
            get
            {
                return (bool)GetValue(AllowCreateModifyColorProperty);
            }
            set
            {
                SetValue(AllowCreateModifyColorProperty,
                         value);
            }
        }

        public bool AllowDragColors
        {
            get
            {
                return (bool)GetValue(AllowDragColorsProperty);
            }
            set
            {
                SetValue(AllowDragColorsProperty,
                         value);
            }
        }

        public bool AreDisplayGamutWarningsVisible
        {
            get
            {
                return (bool)GetValue(AreDisplayGamutWarningsVisibleProperty);
            }
            set
            {
                SetValue(AreDisplayGamutWarningsVisibleProperty,
                         value);
            }
        }

        public bool AreBridgeGamutWarningsVisible
        {
            get
            {
                return (bool)GetValue(AreBridgeGamutWarningsVisibleProperty);
            }
            set
            {
                SetValue(AreBridgeGamutWarningsVisibleProperty,
                         value);
            }
        }

        /// <summary>
        /// Horizontal scrolling is never offered: reading always gives false, and assigning true
        /// throws.
        /// </summary>
        public bool CanHorizontallyScroll
        {
            get
            {
                return false;
            }
            set
            {
                if (value)
                {
                    throw new ApplicationException("This control does not support horizontal scrolling.");
                }
            }
        }

        public bool CanVerticallyScroll { get; set; }

        public double HorizontalOffset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The scroll position lives in the grid logic so rendering and hit testing use the same
        /// offset.
        /// </summary>
        public double VerticalOffset
        {
            get
            {
                return _colorGridLogic.ScrollYOffset;
            }
        }

        public double ExtentHeight
        {
            get
            {
                return _extent.Height;
            }
        }

        public double ExtentWidth
        {
            get
            {
                return _extent.Width;
            }
        }

        public double ViewportHeight
        {
            get
            {
                return _viewport.Height;
            }
        }

        public double ViewportWidth
        {
            get
            {
                return _viewport.Width;
            }
        }

        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - GetLineScrollOffset());
        }

        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + GetLineScrollOffset());
        }

        /// <summary>
        /// One line is the scrollable height split evenly over the rows. Example: extent 1000,
        /// header 100 and 9 rows give (1000 - 100) / 9 = 100 per line.
        /// </summary>
        private double GetLineScrollOffset()
        {
            // Return the line-by-line scroll amount.
            int rowCount = _colorGridLogic.GetNumberOfRows(Palette.Colors.Count, Columns, GetLimitToOneRow());
            double availableScrollHeight = _extent.Height;
            if (CanDisplayPaletteHeader)
            {
                availableScrollHeight -= _paletteHeaderControlAdorner.DesiredSize.Height;
            }
            return availableScrollHeight / rowCount;
        }

        public void LineLeft()
        {
        }

        public void LineRight()
        {
        }

        /// <summary>
        /// Returns the rectangle unchanged and never scrolls to bring a child into view.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return rectangle;
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - GetMouseScrollOffset());
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + GetMouseScrollOffset());
        }

        /// <summary>
        /// A wheel notch moves three lines, for example 300 when a line is 100.
        /// </summary>
        private double GetMouseScrollOffset()
        {
            return GetLineScrollOffset() * 3.0;
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - GetPageScrollOffset());
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + GetPageScrollOffset());
        }

        /// <summary>
        /// A page is the height of the last measured viewport.
        /// </summary>
        private double GetPageScrollOffset()
        {
            return _viewport.Height;
        }

        public void PageLeft()
        {
        }

        public void PageRight()
        {
        }

        /// <summary>
        /// Replacing the owner first detaches from the previous one; the new owner's key and focus
        /// events are used because keyboard focus may sit on the scroll viewer rather than on this
        /// control.
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get
            {
                return _scrollOwner;
            }
            set
            {
                UnsubscribeFromScrollOwnerEvents();
                _scrollOwner = value;
                if (!HasScrollOwner)
                {
                    return;
                }
                _scrollOwner.PreviewKeyDown += OnKeyDown;
                _scrollOwner.PreviewKeyUp += OnKeyUp;
                _scrollOwner.SizeChanged += OnScrollOwnerSizeChanged;
                _scrollOwner.IsKeyboardFocusedChanged += OnIsKeyboardFocusedChanged;
            }
        }

        private void UnsubscribeFromScrollOwnerEvents()
        {
            if (HasScrollOwner)
            {
                _scrollOwner.PreviewKeyDown -= OnKeyDown;
                _scrollOwner.PreviewKeyUp -= OnKeyUp;
                _scrollOwner.SizeChanged -= OnScrollOwnerSizeChanged;
                _scrollOwner.IsKeyboardFocusedChanged -= OnIsKeyboardFocusedChanged;
            }
        }

        /// <summary>
        /// Arrow-key navigation: the key tracker turns keys into a direction, and the key logic
        /// computes the target index from the selection's extension point. Only Shift is passed
        /// through, so arrows plus Shift extend the selection while Control is ignored.
        /// </summary>
        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            _keyTracker.ProcessKeyDown(e.Key);
            SelectionDirections direction = _keyTracker.SelectionDirection;

            if (direction != SelectionDirections.None && Palette != null)
            {
                int index = _keySelectionLogic.DetermineIndexFromDirection(_selectionLogic.SelectionExtensionIndex,
                                                                           direction,
                                                                           Columns,
                                                                           Palette.Colors.Count);

                // -1 means the move would leave the grid, so the key is left to other handlers.
                if (index == -1)
                {
                    return;
                }

                HideColorNamePopup();

                ProcessMouseSelection(index, Keyboard.Modifiers & ModifierKeys.Shift);

                // Moving past the drawn range scrolls by one line; selection is then fired with
                // false so no separate scroll-to-selection request is made.
                if (_selectionLogic.SelectionExtensionIndex < _firstIndexDrawn)
                {
                    LineUp();
                    FireColorSelectionChanged(false);
                }
                else if (_selectionLogic.SelectionExtensionIndex > _lastIndexDrawn)
                {
                    LineDown();
                    FireColorSelectionChanged(false);
                }
                else
                {
                    FireColorSelectionChangedAndInvalidate();
                }

                // Example with 9 columns: Up from index 4 targets the first row, so the key stays
                // unhandled and can continue to other handlers; every other move is marked
                // handled.
                if (direction != SelectionDirections.Up ||
                    index >= Columns)
                {
                    e.Handled = true;
                }
            }
        }

        protected virtual void OnKeyUp(object sender, KeyEventArgs e)
        {
            _keyTracker.ProcessKeyUp(e.Key);
        }

        private void OnLibrary3DSelectionChanged(int selectionIndex)
        {
            SelectedItemIndex = selectionIndex;
        }

        /// <summary>
        /// Redraws only when the owner's height changes and its width does not; width changes are
        /// not handled here.
        /// </summary>
        private void OnScrollOwnerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.PreviousSize.Width == e.NewSize.Width && e.PreviousSize.Height != e.NewSize.Height)
            {
                InvalidateVisual();
            }
        }

        private void OnIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        public void SetHorizontalOffset(double offset)
        {
            // ignore
        }

        /// <summary>
        /// Clamps and stores the offset, tells the scroll owner its scroll bars are stale, and
        /// redraws.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            UpdateScrollYOffset(offset);

            if (HasScrollOwner)
            {
                _scrollOwner.InvalidateScrollInfo();
            }

            InvalidateVisual();
        }

        /// <summary>
        /// Clamps to the scrollable range. Example: viewport 300 and extent 1000 turn 800 into 700
        /// and -5 into 0; if the viewport is at least as tall as the extent, the offset is always
        /// 0.
        /// </summary>
        private void UpdateScrollYOffset(double offset)
        {
            if (offset < 0 || _viewport.Height >= _extent.Height)
            {
                offset = 0;
            }
            else if (offset + _viewport.Height >= _extent.Height)
            {
                offset = _extent.Height - _viewport.Height;
            }

            // The header adorner is moved up by the offset so it scrolls together with the cells.
            if (CanDisplayPaletteHeader)
            {
                _paletteHeaderControlAdorner.UpdatePosition(0, -offset);
            }

            _colorGridLogic.ScrollYOffset = offset;
        }

        /// <summary>
        /// Asks the grid logic for the total height of all rows at the given width; OnMeasureStart
        /// must run before ActualGridHeight is read.
        /// </summary>
        private double GetActualGridHeight(double availableWidth)
        {
            if (Palette == null)
            {
                return 0;
            }
            double virtualBorderSize = _colorGridLogic.GetVirtualBorderSize(Columns,
                                                                            availableWidth,
                                                                            100.0,
                                                                            6.0);
            _colorGridLogic.OnMeasureStart(110.0,
                                           100.0,
                                           virtualBorderSize,
                                           Columns,
                                           Palette.Colors.Count,
                                           availableWidth,
                                           GetLimitToOneRow(),
                                           AllowShowColorNames,
                                           AllowShowColorCategories);
            return _colorGridLogic.ActualGridHeight;
        }

        /// <summary>
        /// Desired size is the full grid (plus header), which becomes the scroll extent; the
        /// available size becomes the viewport.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // With unbounded width each column gets 100 units; the default 9 columns give 900.
            double availableWidth = double.IsInfinity(availableSize.Width)
                                        ? Columns * 100.0
                                        : availableSize.Width;

            var desiredSize = new Size(availableWidth, 0);

            // Without a palette the control fills the available height, or collapses to 0 when
            // that height is unbounded.
            if (Palette == null)
            {
                if (double.IsInfinity(availableSize.Height))
                {
                    return new Size(availableWidth, 0);
                }
                desiredSize.Height = availableSize.Height;
            }
            else
            {
                desiredSize.Height = GetActualGridHeight(availableWidth);
            }

            if (CanDisplayPaletteHeader)
            {
                var constraint = new Size(availableWidth, availableSize.Height);
                _paletteHeaderControlAdorner.Measure(constraint);
                double paletteHeaderDesiredHeight = _paletteHeaderControlAdorner.DesiredSize.Height;
                desiredSize.Height += paletteHeaderDesiredHeight;
            }

            bool isInvalidateRequired = false;
            if (desiredSize != _extent)
            {
                // When the extent changes while scrolled, the offset is scaled by the change ratio
                // so roughly the same rows stay in view. Example: offset 200 with width going from
                // 900 to 450 becomes 100. Clamping at this point still uses the old extent, since
                // SetExtent runs afterwards.
                if (_colorGridLogic.ScrollYOffset > 0.0 && _extent.Width != desiredSize.Width)
                {
                    double wPercentChange = desiredSize.Width / _extent.Width;
                    UpdateScrollYOffset(_colorGridLogic.ScrollYOffset * wPercentChange);
                }
                else if (_colorGridLogic.ScrollYOffset > 0.0 && _extent.Height != desiredSize.Height)
                {
                    double hPercentChange = desiredSize.Height / _extent.Height;
                    UpdateScrollYOffset(_colorGridLogic.ScrollYOffset * hPercentChange);
                }

                SetExtent(desiredSize);
                isInvalidateRequired = true;
            }

            if (availableSize != _viewport)
            {
                _viewport = availableSize;
                isInvalidateRequired = true;
            }

            if (isInvalidateRequired && HasScrollOwner)
            {
                _scrollOwner.InvalidateScrollInfo();
            }

            return _extent;
        }

        private bool HasScrollOwner
        {
            get
            {
                return _scrollOwner != null;
            }
        }

        private void SetExtent(Size extent)
        {
            _extent = extent;
        }

        /// <summary>
        /// Click selection. A right-click on an already selected cell leaves the selection
        /// untouched; otherwise the modifier keys decide how the clicked index changes the
        /// selection.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);

            Rect cellRect;
            int columnIndex = _colorGridLogic.GetColorCellIndex(point,
                                                                Palette.Colors.Count,
                                                                out cellRect);

            if (e.ChangedButton == MouseButton.Right && _selectionLogic.ContainsIndex(columnIndex))
            {
                return;
            }

            bool selectionChanged = ProcessMouseSelection(columnIndex, Keyboard.Modifiers);

            if (selectionChanged)
            {
                FireColorSelectionChangedAndInvalidate();
            }
        }

        protected virtual void FireColorSelectionChanged()
        {
            FireColorSelectionChanged(true);
        }

        protected IList<Color> LastSelectedColors
        {
            get
            {
                return _lastSelectedColors;
            }
        }

        /// <summary>
        /// Central selection handler. The previously watched colour is released and the colour at
        /// the selection's extension point is watched for name changes. The primary grid also
        /// records the selected colours, updates SelectedItemIndex, runs the select-colour commands
        /// with that colour (null when none) and the indexes, and may request a scroll.
        /// </summary>
        protected virtual void FireColorSelectionChanged(bool adjustVertOffset)
        {
            UnsubscribeFromLastWatchedColorEvents();
            _lastWatchedColor = null;

            int selectedIndex = -1;
            if (_selectionLogic.HasSelectedIndex)
            {
                selectedIndex = _selectionLogic.SelectionExtensionIndex;
                _lastWatchedColor = (Color)Palette.Colors[selectedIndex];
            }

            if (IsPrimaryGrid)
            {
                List<int> selectedIndexes = _selectionLogic.GetSelectedIndexes();
                _lastSelectedColors = GetColorsAtIndexes(Palette.Colors, selectedIndexes);

                // Guard against re-entry: setting SelectedItemIndex calls
                // OnSelectedItemIndexChanged, which would otherwise select and fire again.
                if (!_preventBubblingSelectionEvents)
                {
                    _preventBubblingSelectionEvents = true;
                    SelectedItemIndex = selectedIndex;
                    _preventBubblingSelectionEvents = false;
                }

                PaletteCommands.SelectColorCommand.Execute(_lastWatchedColor,
                                                           this);
                PaletteCommands.SelectColorIndexesCommand.Execute(selectedIndexes,
                                                                  this);

                if (adjustVertOffset)
                {
                    SetScrollRequested();
                }
            }

            if (_lastWatchedColor != null)
            {
                _lastWatchedColor.PropertyChanged += OnColorPropertyChanged;
            }
        }

        protected bool ScrollRequested { get; set; }

        /// <summary>
        /// Flags a scroll only when the first selected index lies outside the range drawn last
        /// time; OnRender re-checks and performs it.
        /// </summary>
        private bool SetScrollRequested()
        {
            int selectedIndex = _selectionLogic.FirstSelectedIndex;
            if (selectedIndex < _firstIndexDrawn || selectedIndex > _lastIndexDrawn)
            {
                ScrollRequested = true;
                return true;
            }
            return false;
        }

        private void UnsubscribeFromLastWatchedColorEvents()
        {
            if (_lastWatchedColor != null)
            {
                _lastWatchedColor.PropertyChanged -= OnColorPropertyChanged;
            }
        }

        /// <summary>
        /// Only name changes matter, and only when names are drawn.
        /// </summary>
        private void OnColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                if (_colorGridLogic.ShowColorNames)
                {
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Drag origin; position is taken relative to the root rather than this control.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(null);
        }

        /// <summary>
        /// With the left button held and no drag running, movement may start a drag; otherwise it
        /// updates the hover popup.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(this);

            if (e.LeftButton == MouseButtonState.Pressed && !IsDragging)
            {
                HandleMouseMoveWithLeftButtonDown(mousePos);
            }
            else
            {
                DisplayColorNamePopup(mousePos);
            }
        }

        /// <summary>
        /// Once the pointer has moved far enough, an unselected cell under it is selected first so
        /// the drag carries it, then the drag begins. Movement over empty space does nothing.
        /// </summary>
        private void HandleMouseMoveWithLeftButtonDown(Point mousePos)
        {
            if (WindowDragManager.CanStartDrag(_startPoint, mousePos))
            {
                if (AllowDragColors)
                {
                    Rect cellRect;
                    int columnIndex = _colorGridLogic.GetColorCellIndex(mousePos, Palette.Colors.Count, out cellRect);

                    if (columnIndex == -1)
                    {
                        return;
                    }

                    if (!_selectionLogic.ContainsIndex(columnIndex))
                    {
                        ProcessMouseSelection(columnIndex, Keyboard.Modifiers);
                        FireColorSelectionChangedAndInvalidate();
                    }

                    StartDrag();
                }
            }
        }

        /// <summary>
        /// Updates the popup for the cell under the pointer, hiding it over empty space or for a
        /// colour without a description.
        /// </summary>
        private void DisplayColorNamePopup(Point mousePos)
        {
            Rect cellRect;
            int columnIndex = _colorGridLogic.GetColorCellIndex(mousePos,
                                                                Palette.Colors.Count,
                                                                out cellRect);

            if (columnIndex == -1)
            {
                HideColorNamePopup();
                return;
            }

            string colorNamePopupText = GetColorNamePopupText(columnIndex);
            if (string.IsNullOrEmpty(colorNamePopupText))
            {
                HideColorNamePopup();
                return;
            }

            _colorNameLabel.Content = colorNamePopupText;
            _colorNamePopup.HorizontalOffset = cellRect.TopRight.X;
            // Vertically centres the label on the cell in viewport terms. Example: cell top 220,
            // offset 100, cell height 90, label 20 gives 220 - 100 + 45 - 10 = 155.
            _colorNamePopup.VerticalOffset = cellRect.TopRight.Y - _colorGridLogic.ScrollYOffset + (cellRect.Height / 2d) -
                                             _colorNameLabel.ActualHeight / 2d;

            // While the popup is closed the timer delays opening; when already open the new text
            // and position apply at once.
            if (!_colorNamePopup.IsOpen)
            {
                _colorNamePopupTimer.Start();
            }
        }

        protected virtual string GetColorNamePopupText(int colorIndex)
        {
            Color selectedColor = (Color)Palette.Colors[colorIndex];
            return selectedColor.NameValues.Description;
        }

        /// <summary>
        /// Stops the timer first so the popup opens once per hover rather than on every interval.
        /// </summary>
        private void OnPopupTimerTick(object sender, EventArgs args)
        {
            _colorNamePopupTimer.Stop();
            _colorNamePopup.IsOpen = true;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            HideColorNamePopup();
        }

        protected void HideColorNamePopup()
        {
            _colorNamePopupTimer.Stop();
            _colorNamePopup.IsOpen = false;
        }

        protected virtual void FireColorSelectionChangedAndInvalidate()
        {
            FireColorSelectionChanged();
            InvalidateVisual();
        }

        private bool IsDragging { get; set; }

        /// <summary>
        /// DoDragDrop blocks until the drag ends, so IsDragging stays true throughout and stops
        /// mouse moves from starting a second drag; global dragging is switched on and off around
        /// it.
        /// </summary>
        private void StartDrag()
        {
            if (!_selectionLogic.HasSelectedIndex)
            {
                return;
            }

            IsDragging = true;
            WindowDragManager.ActivateGlobalDragging();

            List<int> selectedIndexes = _selectionLogic.GetSelectedIndexes();

            IList<Color> selectedColors = GetColorsAtIndexes(Palette.Colors, selectedIndexes);
            // The drag data carries the source palette, so drop targets can recognise a drag that
            // came from this grid's palette.
            var data = new DataObject(typeof(ColorDragData),
                                      new ColorDragData(Palette, selectedColors.Cast<IColor>().ToList()));

            try
            {
                DragDrop.DoDragDrop(this, data,
                                    DragDropEffects.Move | DragDropEffects.Copy);
            }
            catch
            {
                // Don't have drop targets registered for the entire app,
                // so this catch is needed to prevent exceptions when
                // a drag is canceled
            }

            IsDragging = false;
            WindowDragManager.DeactivateGlobalDragging();
        }

        /// <summary>
        /// Refuses every drop over this grid; subclasses can override to accept one.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Returns whether the selection actually changed, which callers use to decide whether to
        /// fire and redraw.
        /// </summary>
        protected bool ProcessMouseSelection(int selectionIndex, ModifierKeys keyModifiers)
        {
            return _selectionLogic.ProcessMouseSelection(selectionIndex, keyModifiers);
        }

        /// <summary>
        /// Created on first use and kept, bound to this control and its selection logic.
        /// </summary>
        private IColorGridContextMenuLogic ColorContextMenuLogic
        {
            get
            {
                return _colorContextMenuLogic ??
                       (_colorContextMenuLogic = InjectionContainerHolder.GetInstanceWith<IColorGridContextMenuLogic, UIElement, IColorGridSelectionLogic>(this,
                                                                                                                                                    _selectionLogic)
                       );
            }
        }

        /// <summary>
        /// Opens the context menu for the cell under the pointer (the index may be -1 for empty
        /// space), placed at the pointer position.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);

            int index = _colorGridLogic.GetColorCellIndex(point, Palette.Colors.Count);

            ContextMenu colorMenu = ColorContextMenuLogic.GetColorContextMenu(Palette, index);

            colorMenu.HorizontalOffset = point.X;
            colorMenu.VerticalOffset = point.Y;
            colorMenu.IsOpen = true;
        }

        public static readonly DependencyProperty SelectedItemIndexProperty = DependencyProperty.Register("SelectedItemIndex",
                                                                                                          typeof(int),
                                                                                                          typeof(ColorGridBaseControl),
                                                                                                          new PropertyMetadata(-1,
                                                                                                              OnSelectedItemIndexChanged));

        public int SelectedItemIndex
        {
            get
            {
                return (int)GetValue(SelectedItemIndexProperty);
            }
            set
            {
                SetValue(SelectedItemIndexProperty,
                         value);
            }
        }

        private static void OnSelectedItemIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ColorGridBaseControl)d;
            control.OnSelectedItemIndexChanged(e);
        }

        /// <summary>
        /// Raises ItemSelected on every change; when the change came from outside, such as the 3D
        /// model, it also selects that index and fires selection with the guard set so
        /// SelectedItemIndex is not written back.
        /// </summary>
        private void OnSelectedItemIndexChanged(DependencyPropertyChangedEventArgs e)
        {
            RaiseItemSelectedEvent();

            if (!_preventBubblingSelectionEvents)
            {
                int selectedIndex = (int)e.NewValue;
                ProcessMouseSelection(selectedIndex, ModifierKeys.None);

                _preventBubblingSelectionEvents = true;
                FireColorSelectionChangedAndInvalidate();
                _preventBubblingSelectionEvents = false;
            }
        }

        /// <summary>
        /// Bubbling routed event carrying the new SelectedItemIndex.
        /// </summary>
        public static readonly RoutedEvent ItemSelectedEvent = EventManager.RegisterRoutedEvent("ItemSelected",
                                                                                                RoutingStrategy.Bubble,
                                                                                                typeof(ItemSelectedEventHandler),
                                                                                                typeof(ColorGridBaseControl));

        public event ItemSelectedEventHandler ItemSelected
        {
            add
            {
                AddHandler(ItemSelectedEvent, value);
            }
            remove
            {
                RemoveHandler(ItemSelectedEvent, value);
            }
        }

        private void RaiseItemSelectedEvent()
        {
            var newEventArgs = new ItemSelectedEventArgs(ItemSelectedEvent, this, SelectedItemIndex);
            RaiseEvent(newEventArgs);
        }

        #region Private instance Fields

        /// <summary>
        /// Shared by all instances; set in the static constructor.
        /// </summary>
        private static readonly IGrayscaleColorUtility _grayscaleColorUtility;

        private readonly IColorPainter _colorPainter;

        /// <summary>
        /// Holds layout and scroll state shared by measuring, rendering, hit testing and scrolling.
        /// </summary>
        protected readonly IColorGridLogic _colorGridLogic;
        /// <summary>
        /// Palette whose selection was last reset; re-assigning this same non-empty palette keeps
        /// the current selection.
        /// </summary>
        private Palette _lastSelectedPalette;

        protected readonly IColorGridSelectionLogic _selectionLogic;
        private readonly ISelectedDeltaEToleranceProvider _defaultDeltaEToleranceProvider;
        /// <summary>
        /// Either the default provider or the current palette itself; applied to each colour during
        /// rendering.
        /// </summary>
        private ISelectedDeltaEToleranceProvider _currentDeltaEToleranceProvider;

        private readonly IDeltaEDisplayPaletteChecker _deltaEDisplayPaletteChecker;

        private readonly IColorGridKeyTracker _keyTracker;
        private readonly IColorGridKeySelectionLogic _keySelectionLogic;

        private Popup _colorNamePopup;
        private Label _colorNameLabel;
        private DispatcherTimer _colorNamePopupTimer;

        /// <summary>
        /// Follows changes of a colour list that reports them; other lists are redrawn through the
        /// palette's "Colors" notification.
        /// </summary>
        private void WatchColors(IList<IColor> colors, bool watch)
        {
            var notifyingColors = colors as INotifyCollectionChanged;
            if (notifyingColors == null)
            {
                return;
            }
            if (watch)
            {
                notifyingColors.CollectionChanged += OnPaletteColorsChanged;
            }
            else
            {
                notifyingColors.CollectionChanged -= OnPaletteColorsChanged;
            }
        }

        /// <summary>
        /// The colours at the given indexes, in index order (the indexes are sorted in place).
        /// </summary>
        private static IList<Color> GetColorsAtIndexes(IList<IColor> colors, List<int> indexes)
        {
            // Sorts the caller's list in place so the returned colours follow palette order.
            indexes.Sort();
            return indexes.Select(index => (Color)colors[index]).ToList();
        }

        /// <summary>
        /// The sorted indexes of the given colours; a colour not found contributes -1.
        /// </summary>
        private static List<int> GetIndexesOfColors(IList<IColor> colors, IEnumerable<Color> colorsToFind)
        {
            // IndexOf gives -1 for a colour not in the list; after sorting, such entries come
            // first.
            var indexes = colorsToFind.Select(color => colors.IndexOf(color)).ToList();
            indexes.Sort();
            return indexes;
        }

        private DragAdorner<PaletteHeaderControl> _paletteHeaderControlAdorner;

        private readonly ILibrary3DModel _library3DModel;

        private bool _disposed;

        /// <summary>
        /// Full grid size from the last measure, header included; drives scrolling limits.
        /// </summary>
        private Size _extent = new Size(0, 0);
        /// <summary>
        /// Size offered by the last measure; used for clamping and page scrolling.
        /// </summary>
        private Size _viewport = new Size(0, 0);
        /// <summary>
        /// Colours selected in the primary grid at the last selection change, kept so the selection
        /// can be restored by identity.
        /// </summary>
        private IList<Color> _lastSelectedColors = new List<Color>();

        private ScrollViewer _scrollOwner;
        /// <summary>
        /// Set while one side of the SelectedItemIndex and selection-change pair is running, so the
        /// other side does not call back into it.
        /// </summary>
        private bool _preventBubblingSelectionEvents;
        /// <summary>
        /// Colour at the selection's extension point, watched so a name change redraws the grid.
        /// </summary>
        private Color _lastWatchedColor;
        private Point _startPoint;
        private IColorGridContextMenuLogic _colorContextMenuLogic;

        #endregion
    }
}
