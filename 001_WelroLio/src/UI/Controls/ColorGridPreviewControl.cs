/*
 * Shows one palette's colors as a selectable grid on top of ColorGridBaseControl. It uses the
 * PrimaryPalette property to mark which palette's grid last raised a selection change. A primary
 * grid clears its selection when another palette becomes primary and selects its first color when
 * its own palette becomes primary with nothing selected. IsReadOnly turns off selection borders,
 * mouse-up handling, selection-changed notifications and drill-down. A double-click can run
 * SelectPaletteCommand on the shown palette.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using static WelroLio.UI.Command.PaletteCommands;
using WelroLio.Properties;

namespace WelroLio.UI.Controls
{
    public class ColorGridPreviewControl : ColorGridBaseControl
    {
        #region Dependency Property registration

        public static readonly DependencyProperty PrimaryPaletteProperty =
            DependencyProperty.Register("PrimaryPalette", typeof(Palette), typeof(ColorGridPreviewControl), new PropertyMetadata(OnPrimaryPalettePropertyChanged));
        /// <summary>
        /// AddOwner reuses TextBoxBase's IsReadOnly identifier and metadata, so the default is
        /// false.
        /// </summary>
        public static DependencyProperty IsReadOnlyProperty =
            TextBoxBase.IsReadOnlyProperty.AddOwner(typeof(ColorGridPreviewControl));
        /// <summary>
        /// Defaults to true and reaches the base layout through the GetLimitToOneRow override
        /// below.
        /// </summary>
        public static readonly DependencyProperty LimitToOneRowProperty =
            DependencyProperty.Register("LimitToOneRow", typeof(bool), typeof(ColorGridPreviewControl), new PropertyMetadata(true));
        public static readonly DependencyProperty SupportsDrillDownProperty =
            DependencyProperty.Register("SupportsDrillDown", typeof(bool), typeof(ColorGridPreviewControl), new PropertyMetadata(true));

        #endregion

        #region Constructors

        ~ColorGridPreviewControl()
        {
            Dispose();
        }

        #endregion

        #region Properties

        public Palette PrimaryPalette
        {
            get { return (Palette)GetValue(PrimaryPaletteProperty); }
            set { SetValue(PrimaryPaletteProperty, value); }
        }

        private static void OnPrimaryPalettePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorGridPreviewControl control = (ColorGridPreviewControl)d;
            control.OnPrimaryPalettePropertyChanged(e);
        }

        /// <summary>
        /// Only grids whose IsPrimaryGrid is true react, and the Visibility checks mean a hidden
        /// grid keeps its state.
        /// </summary>
        private void OnPrimaryPalettePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!IsPrimaryGrid)
            {
                return;
            }

            var newPalette = e.NewValue as Palette;
            
            // Suppose this grid shows palette P and PrimaryPalette changes to Q or to null. A
            // visible grid then drops its selection and repaints.
            if (newPalette == null || !ReferenceEquals(newPalette, Palette))
            {
                if (Visibility == Visibility.Visible)
                {
                    _selectionLogic.ResetSelectionState();
                    InvalidateVisual();
                }
                return;
            }

            // Here PrimaryPalette is this grid's own palette. The first color is selected only
            // when none are selected and the palette has at least one color. The change is raised
            // either way.
            if (Visibility == Visibility.Visible && _selectionLogic.SelectionCount == 0)
            {
                if (newPalette.Colors.Count > 0)
                {
                    ProcessMouseSelection(0, ModifierKeys.None);
                }
                FireColorSelectionChangedAndInvalidate();
            }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool LimitToOneRow
        {
            get { return (bool)GetValue(LimitToOneRowProperty); }
            set { SetValue(LimitToOneRowProperty, value); }
        }

        protected override bool GetLimitToOneRow()
        {
            return LimitToOneRow;
        }

        public bool SupportsDrillDown
        {
            get { return (bool)GetValue(SupportsDrillDownProperty); }
            set { SetValue(SupportsDrillDownProperty, value); }
        }

        #endregion Properties

        #region Events

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // The base handler runs on every press. Only the second click of a double-click, with
            // drill-down allowed, runs the command, using Palette as the parameter and this
            // control as the target.
            if (e.ClickCount == 2 && AllowDrillDown)
            {
                SelectPaletteCommand.Execute(Palette, this);
            }
        }

        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // In read-only mode the base mouse-up handling is skipped entirely.
            if (this.IsReadOnly)
            {
                return;
            }

            base.OnMouseUp(e);
        }
        #endregion

        #region Overrides

        protected override bool GetDrawSelectionBorder(int index)
        {
            return !IsReadOnly && _selectionLogic.ContainsIndex(index);
        }

        /// <summary>
        /// Color names are never shown, and any value assigned is discarded.
        /// </summary>
        public override bool AllowShowColorNames
        {
            get { return false; }
            set { }
        }

        protected override bool CanDisplayPaletteHeader
        {
            get { return false; }
        }

        protected override void FireColorSelectionChangedAndInvalidate()
        {
            // Read-only grids neither raise the change nor invalidate through this path.
            if (!IsReadOnly)
            {
                base.FireColorSelectionChangedAndInvalidate();
            }
        }

        protected override void FireColorSelectionChanged()
        {
            // The event is raised only when the grid is editable and visible.
            if (!IsReadOnly && Visibility == Visibility.Visible)
            {
                // Setting PrimaryPalette re-enters the change callback with this grid's own
                // palette. In that branch the callback acts only if the selection is empty.
                if (!ReferenceEquals(PrimaryPalette, Palette))
                {
                    PrimaryPalette = this.Palette;
                }
                
                base.FireColorSelectionChanged();
            }
        }

        protected override string GetColorNamePopupText(int colorIndex)
        {
            var text = base.GetColorNamePopupText(colorIndex);
            // An empty or null base text is returned unchanged, so the instructions never appear
            // alone.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            if (AllowDrillDown)
            {
                text += System.Environment.NewLine + System.Environment.NewLine + Properties.Resources.ColorGridPreviewControl_ColorDrillDownInstructions;
            }
            return text;
        }

        #endregion Overrides

        #region Helper methods

        /// <summary>
        /// Drill-down needs both an editable grid and SupportsDrillDown, which defaults to true.
        /// </summary>
        private bool AllowDrillDown
        {
            get { return !IsReadOnly && SupportsDrillDown; }
        }

        #endregion Helper methods
    }
}
