/*
 * Hosts a scrollable list box of color controls and turns mouse, scroll and popup activity on it
 * into plain events for a view model, while placing a balloon-style popup next to a chosen color.
 * Inheritors supply the content control and list box. Once the view loads, the class finds the
 * popup and scroll viewer inside them and hooks their events. A left press on a color records a
 * start point, a later mouse move may raise DragRequested, and a press on empty space clears that
 * point. ShowColorPopup stores the target control's size before opening the popup, and the
 * placement callback then reads that size.
 */
namespace WelroLio.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.Config;
    using WelroLio.Core.Utility;
    using WelroLio.UI.Core;
    using WelroLio.UI.Views;

    /// <summary>
    /// Base for color grid views; it is only usable through an inheritor that overrides
    /// GetContentControl and GetColorDataListBox, because OnLoaded calls both.
    /// </summary>
    public class ColorGridControlBase : ModelReferencingDragControlBase, IColorGridViewBase
    {
        protected readonly IControlHelper _controlHelper;
        protected readonly IDelegateHelper _delegateHelper;

        private readonly IPointToScreenUtility _pointToScreenUtility;
        private readonly IDragDropUtility _dragDropUtility;
        private readonly IDisplayInfoModel _displayInfoModel;

        /// <summary>
        /// Found in the content control on its Loaded event; it stays null until then, so
        /// IsColorPopupVisible reports false before that point.
        /// </summary>
        private Popup _colorPopup;
        private BalloonCalloutImageBorder _colorPopupBalloonCallout;
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Window-relative press position that arms a drag; null means no drag may start from the
        /// next mouse move.
        /// </summary>
        private Point? _startPoint;

        /// <summary>
        /// Size of the color control the popup points at, converted through _displayInfoModel; set
        /// by ShowColorPopup and read by the placement callback.
        /// </summary>
        private double _colorControlWidth;
        private double _colorControlHeight;

        #region Events

        public event Action<IColor, int> ColorMouseDown;
        public event Action<IColor> ColorMouseUp;
        public event Action ColorListScrolled;
        public event Action ColorPopupHidden;
        public event Action ColorPopupDataContextReset;
        public event Action EmptySpaceClicked;
        public event Action DragRequested;

        #endregion

        #region Constructors / Destructor

        public ColorGridControlBase()
        {
            _controlHelper = InjectionContainerHolder.GetInstance<IControlHelper>();
            _delegateHelper = InjectionContainerHolder.GetInstance<IDelegateHelper>();
            _pointToScreenUtility = InjectionContainerHolder.GetInstance<IPointToScreenUtility>();
            _dragDropUtility = InjectionContainerHolder.GetInstance<IDragDropUtility>();
            _displayInfoModel = InjectionContainerHolder.GetInstance<IDisplayInfoModel>();
            RegisterListeners();
        }

        #endregion

        #region Methods

        private void RegisterListeners()
        {
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Returns the content control that holds the color grid listbox.
        /// This is used to retrieve the color popup control since that 
        /// is within an editing or non-editing popup control.
        /// override this if you have not loaded the xaml that includes
        /// the required popup control.
        /// </summary>
        protected virtual ContentControl GetContentControl()
        {
            throw new NotImplementedException("Must implement this in an inheritor.");
        }

        /// <summary>
        /// Returns the list box control that shows the color popup.
        /// override this if you have not loaded the xaml that includes
        /// the required popup control.
        /// </summary>
        protected virtual ListBox GetColorDataListBox()
        {
            throw new NotImplementedException("Must implement this in an inheritor.");
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing at once makes the setup below run for the first Loaded only, even if
            // the control is loaded again later.
            Loaded -= OnLoaded;
            if (DesignModeHelper.IsInDesignMode)
            {
                return;
            }

            GetContentControl().Loaded += (_1, _2) =>
            {
                // The content control can load more than once, so each handler below is removed
                // before it is added to keep exactly one subscription.
                _colorPopup = _controlHelper.FindFirstChildOfType<Popup>(GetContentControl(), checkLogicalTree: true);
                _colorPopup.Closed -= ColorPopupOnClosed;
                _colorPopup.Closed += ColorPopupOnClosed;
                _colorPopup.DataContextChanged -= ColorPopupOnDataContextChanged;
                _colorPopup.DataContextChanged += ColorPopupOnDataContextChanged;
                _colorPopup.CustomPopupPlacementCallback -= OnColorPopupCustomForPositionalOffset;
                _colorPopup.CustomPopupPlacementCallback += OnColorPopupCustomForPositionalOffset;
                // The popup's child must be a BalloonCalloutImageBorder, or this cast throws.
                _colorPopupBalloonCallout = (BalloonCalloutImageBorder)_colorPopup.Child;
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    window.LocationChanged -= RepositionColorPopup;
                    // A popup does not follow its window when the window moves, so window moves
                    // trigger a repositioning.
                    window.LocationChanged += RepositionColorPopup;
                }
            };

            RegisterCloseColorPopupOnScroll();
        }

        /// <summary>
        /// Switch the offset so that the popup gets repositioned
        /// </summary>
        private void RepositionColorPopup(object sender, EventArgs e)
        {
            if ( !_colorPopup.IsOpen )
            {
                return;
            }

            // Changing HorizontalOffset makes the popup recompute its placement; the +1 then -1
            // leaves the net offset unchanged.
            _colorPopup.HorizontalOffset = _colorPopup.HorizontalOffset + 1;
            _colorPopup.HorizontalOffset = _colorPopup.HorizontalOffset - 1;
        }

        private void RegisterCloseColorPopupOnScroll()
        {
            var colorDataListBox = GetColorDataListBox();
            // The ScrollViewer is only in the visual tree after containers are generated. This
            // handler runs on every generation pass, so each pass replaces the ScrollChanged
            // subscription.
            colorDataListBox.ItemContainerGenerator.StatusChanged += (_1, _2) =>
            {
                if (colorDataListBox.ItemContainerGenerator.Status ==
                    GeneratorStatus.ContainersGenerated)
                {
                    _scrollViewer = _controlHelper.FindFirstChildOfType<ScrollViewer>(colorDataListBox, checkLogicalTree: true);
                    _scrollViewer.ScrollChanged -= OnScrollViewerScrollChanged;
                    _scrollViewer.ScrollChanged += OnScrollViewerScrollChanged;
                }
            };

            colorDataListBox.PreviewMouseLeftButtonDown += OnColorDataListBoxPreviewMouseLeftButtonDown;
        }

        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _delegateHelper.Invoke(ColorListScrolled);
        }

        private void ColorPopupOnClosed(object sender, EventArgs e)
        {
            _delegateHelper.BeginInvoke(ColorPopupHidden);
        }

        private void ColorPopupOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                _delegateHelper.BeginInvoke(ColorPopupDataContextReset);
            }
        }

        protected void OnColorControlMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.None)
            {
                return;
            }

            FireColorMouseDown(sender, e);
        } 

        private static IColor GetColorFromSender(object sender)
        {
            var colorControl = (ColorControl)sender;
            var color = colorControl.DataContext as IColor;
            return color;
        }

        protected void FireColorMouseDown(object sender, MouseButtonEventArgs e)
        {
            var color = GetColorFromSender(sender);
            if (color == null)
            {
                return;
            }

            // The start point is recorded before the click-count check, so a triple click still
            // arms a drag even though it raises no event.
            _startPoint = e.GetPosition(null);

            var clickCount = e.ClickCount;
            // Only single (1) and double (2) clicks are reported; for example, ClickCount 3
            // returns here.
            if (clickCount < 1 || clickCount > 2)
            {
                return;
            }

            _delegateHelper.Invoke(ColorMouseDown, color, clickCount);
        }

        protected void OnColorControlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.None)
            {
                return;
            }

            var color = GetColorFromSender(sender);
            if (color == null)
            {
                return;
            }

            _delegateHelper.Invoke(ColorMouseUp, color);
        }

        /// <summary>
        /// Runs as a preview on the list box itself, so it sees every left press before the items
        /// handle it.
        /// </summary>
        private void OnColorDataListBoxPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ignore if they clicked on a color item
            var dependencyObject = e.OriginalSource as DependencyObject;
            var colorControl = _controlHelper.FindParentOfType<ColorControl>(dependencyObject);
            if (colorControl != null)
            {
                return;
            }

            // ignore if they clicked on the scroll bar
            var scrollBar = _controlHelper.FindParentOfType<ScrollBar>(dependencyObject);
            if (scrollBar != null)
            {
                return;
            }

            // Clearing the start point keeps a later mouse move from requesting a drag out of
            // empty space.
            _startPoint = null;
            _delegateHelper.Invoke(EmptySpaceClicked);
        }

        protected void OnColorControlMouseMove(object sender, MouseEventArgs e)
        {
            // A drag is requested only while the left button is held, after a press on a color
            // armed _startPoint, and when no drag is already running.
            if ( e.LeftButton != MouseButtonState.Pressed || !_startPoint.HasValue || IsDragging )
            {
                return;
            }

            var newPoint = e.GetPosition(null);
            // _dragDropUtility decides from the two window-relative points whether the move is
            // large enough to start a drag.
            if (!_dragDropUtility.CanStartDrag(_startPoint.Value, newPoint))
            {
                return;
            }

            _delegateHelper.Invoke(DragRequested);
        }

        public virtual int GetDragOverColorIndex(Point point)
        {
            // The base has no hit testing and returns -1 for "no color"; inheritors override it.
            return -1;
        }

        #endregion

        #region IColorGridViewBase Implementation

        public IColorGridViewModelBase TypedModel
        {
            // A null DataContext gives null; any object that does not implement
            // IColorGridViewModelBase makes the cast throw.
            get { return (IColorGridViewModelBase)DataContext; }
        }

        public void ResetScrollPosition()
        {
            Dispatcher.SafeDispatch(() =>
            {
                // Searches for the scroll viewer again rather than using _scrollViewer, so it also
                // works before containers are generated.
                var scrollViewer = _controlHelper.FindFirstChildOfType<ScrollViewer>(GetColorDataListBox(), checkLogicalTree: true);
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToTop();
                }
            });
        }

        public bool IsColorPopupVisible
        {
            get
            {
                return Dispatcher.SafeDispatch(() => _colorPopup != null ? _colorPopup.IsOpen : false);
            }
        }

        /// <summary>
        /// WPF calls this after the popup opens; controlOffset comes from HorizontalOffset and
        /// VerticalOffset, which ShowColorPopup sets to the top center of the target color control.
        /// </summary>
        private CustomPopupPlacement[] OnColorPopupCustomForPositionalOffset(Size popupSize, Size targetSize, Point controlOffset)
        {
            var popupWidth = popupSize.Width;
            var popupHeight = popupSize.Height;

            // Centers the popup horizontally on the offset; for example, a popup 200 wide gets
            // -100.
            var xPointAdjustment = -(popupWidth / 2);

            var screenPoint = _pointToScreenUtility.GetScreenPointFromPoint(controlOffset, this);
            var screenRectForTargetVisual = _pointToScreenUtility.GetScreenSizeFromPoint(screenPoint);
            var screenRelativePoint = _pointToScreenUtility.GetScreenRelativePoint(screenPoint, screenRectForTargetVisual);

            ExpandDirection expandDirection;
            double yPointAdjustment;
            // The popup goes below the control only when it would not fit above within this
            // control and its bottom would still be on screen. The offset of one control height
            // moves it past the control's bottom edge.
            if (controlOffset.Y - popupHeight < 0 && screenRelativePoint.Y + _colorControlHeight + popupHeight < screenRectForTargetVisual.Height)
            {
                // doesn't fit in the space above the target, show it below
                expandDirection = ExpandDirection.Up;
                yPointAdjustment = _colorControlHeight;
            }
            else
            {
                // show it in the space above the target
                expandDirection = ExpandDirection.Down;
                yPointAdjustment = -popupHeight;
            }

            // When centering would push the left edge off screen, the popup moves beside the
            // control and is centered vertically. For example, a control 40 high and a popup 100
            // high give 20 - 50 = -30.
            if (screenRelativePoint.X + xPointAdjustment < 0)
            {
                // doesn't fit in the space to the left of the target
                expandDirection = ExpandDirection.Left;
                xPointAdjustment = _colorControlWidth / 2;
                yPointAdjustment = _colorControlHeight / 2 - popupHeight / 2;
            }
            else if (screenRelativePoint.X - xPointAdjustment > screenRectForTargetVisual.Width)
            {
                // doesn't fit in the space to the right of the target
                expandDirection = ExpandDirection.Right;
                // Places the popup's right edge half a control width left of the offset, which
                // sits at the control's center, so the popup lies left of the control.
                xPointAdjustment = -(_colorControlWidth / 2 + popupWidth);
                yPointAdjustment = _colorControlHeight / 2 - popupHeight / 2;
            }

            // adjust for over extension in case the popup was still being pushed off the screen
            double xSpillover;
            double ySpillover;
            _pointToScreenUtility.GetScreenSpillover(screenRelativePoint, screenRectForTargetVisual, out xSpillover, out ySpillover);
            // Subtracting the spillover the utility reports moves the popup back by the amount it
            // would still overhang the screen.
            xPointAdjustment -= xSpillover;
            yPointAdjustment -= ySpillover;

            _colorPopupBalloonCallout.BalloonOrientation = expandDirection;
            // The primary axis tells WPF which way to flip the popup if it still collides with a
            // screen edge.
            var popoutPrimaryAxis = (expandDirection == ExpandDirection.Up || expandDirection == ExpandDirection.Down) ? PopupPrimaryAxis.Vertical : PopupPrimaryAxis.Horizontal;

            var customPopupPlacement = new CustomPopupPlacement(new Point(xPointAdjustment, yPointAdjustment), popoutPrimaryAxis);
            return new[] { customPopupPlacement };
        }

        public void ShowColorPopup(IColor color)
        {
            Dispatcher.SafeDispatch(() =>
            {
                // When no generated container holds this color, for example one that is scrolled
                // away and virtualized, nothing opens.
                var colorControl = _controlHelper.FindChildWithDataContext<ColorControl>(GetColorDataListBox(), color);
                if (colorControl == null)
                {
                    return;
                }

                var point = colorControl.TranslatePoint(new Point(0, 0), this);
                // Offsets are relative to this control: a color control at (80, 40) that is 40
                // wide gives HorizontalOffset 100 and VerticalOffset 40.
                _colorPopup.HorizontalOffset = point.X + (colorControl.ActualWidth / 2);
                _colorPopup.VerticalOffset = point.Y;

                // These sizes must be stored before IsOpen is set, because opening the popup runs
                // the placement callback that reads them.
                _colorControlWidth = _displayInfoModel.ConvertDIWidthToWidth(colorControl.ActualWidth);
                _colorControlHeight = _displayInfoModel.ConvertDIHeightToHeight(colorControl.ActualHeight);

                _colorPopup.IsOpen = true;
            });
        }

        public void HideColorPopup()
        {
            Dispatcher.SafeDispatch(() => _colorPopup.IsOpen = false);
        }

        /// <summary>
        /// Returns null for a null color and false when no control exists for it. Otherwise it
        /// returns true only when the control's full height lies inside the scroll viewer's
        /// viewport.
        /// </summary>
        public bool? IsControlVisibleForColor(IColor color)
        {
            if (color == null)
            {
                return null;
            }

            return Dispatcher.SafeDispatch(() =>
            {
                var colorControl = _controlHelper.FindChildWithDataContext<ColorControl>(GetColorDataListBox(), color);
                if (colorControl == null)
                {
                    return false;
                }

                var generalTransform = colorControl.TransformToAncestor(_scrollViewer);
                var colorControlBounds1 = generalTransform.TransformBounds(new Rect(new Point(0, 0), colorControl.RenderSize));

                // Intersects the viewport with the control's bounds in scroll viewer coordinates.
                // A 30-high control with 10 clipped gives height 20, which is not 30, so false; no
                // overlap gives an empty rect, which is also false. Horizontal clipping is not
                // checked.
                var rect = Rect.Intersect(new Rect(new Point(0.0, 0.0), _scrollViewer.RenderSize), colorControlBounds1);
                // ReSharper disable once CompareOfFloatsByEqualityOperator
                var isVisible = rect.Height == colorControl.RenderSize.Height;

                return isVisible;
            });
        }

        #endregion

    }
}
