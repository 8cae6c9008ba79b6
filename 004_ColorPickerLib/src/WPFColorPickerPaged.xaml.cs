/*
 * Wraps the WinForms paged color picker control in a WPF user control through a WindowsFormsHost.
 * Each dependency property change callback forwards the new value to the hosted control and skips
 * negative indices. In the other direction, selection events from the hosted control are copied
 * back into the dependency properties and then raised again as this control's own events. Tile
 * size and back color are also pushed once on Loaded, because the callbacks run only when a value
 * changes. Every forwarding helper returns early when the hosted control is absent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace ColorPickerLib
{
    public partial class WPFColorPickerPaged
    {
        const double DefaultTileSize=2.0;
        /// <summary>
        /// Registered as attached properties, but read and written through the instance wrappers
        /// below. A change reaches the hosted control only through the static callback.
        /// </summary>
        public static readonly DependencyProperty SelectedColorIndexProperty = DependencyProperty.RegisterAttached(
            "SelectedColorIndex", typeof(int), typeof(WPFColorPickerPaged), 
            new UIPropertyMetadata(0, OnSelectedColorIndexPropertyChanged));
        public static readonly DependencyProperty ColorsInfoProperty = DependencyProperty.RegisterAttached(
            "Colors", typeof(IList<ColorInfo>), typeof(WPFColorPickerPaged), 
            new UIPropertyMetadata(null, OnColorsInfoPropertyChanged));
        public static readonly DependencyProperty TileSizeProperty = DependencyProperty.RegisterAttached(
            "TileSize", typeof(double), typeof(WPFColorPickerPaged),
            new UIPropertyMetadata(DefaultTileSize, new PropertyChangedCallback(TileSizeProperty_Changed)));
        public static readonly DependencyProperty SelectedPageIndexProperty = DependencyProperty.RegisterAttached(
            "SelectedPageIndex", typeof(int), typeof(WPFColorPickerPaged),
            new UIPropertyMetadata(0, OnSelectedPageIndexPropertyChanged));
        /// <summary>
        /// Must stay above BackColorProperty. Static field initializers run in textual order, so
        /// the metadata would otherwise receive the default Color struct value.
        /// </summary>
        static System.Windows.Media.Color DefaultBackColor = System.Windows.Media.Color.FromRgb(255, 255, 255);
        public static readonly DependencyProperty BackColorProperty = DependencyProperty.RegisterAttached(
            "BackColor", typeof(System.Windows.Media.Color), typeof(WPFColorPickerPaged),
            new UIPropertyMetadata(DefaultBackColor, new PropertyChangedCallback(BackColorProperty_Changed)));
        public static readonly DependencyProperty EnablePanTiltZoomProperty = DependencyProperty.RegisterAttached(
            "EnablePanTiltZoom", typeof(bool), typeof(WPFColorPickerPaged),
            new UIPropertyMetadata(DefaultEnablePanTiltZoom, new PropertyChangedCallback(EnablePanTiltZoomProperty_Changed)));
        /// <summary>
        /// A const is resolved at compile time, so using it above its declaration is valid.
        /// </summary>
        const bool DefaultEnablePanTiltZoom = false;
		private readonly ColorPickerPaged _colorControl;
        public event EventHandler SelectedColorIndexChanged;
        public event EventHandler SelectedPageIndexChanged;

        public WPFColorPickerPaged()
		{
            InitializeComponent();
			// In design mode no WinForms control is created, so _colorControl stays null. Only
			// some wrappers check for null. SelectedColor and PageCount would throw.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
                _colorControl = new ColorPickerPaged();
                windowsFormsHost1.Child = _colorControl;
                // These subscriptions are the only route by which the hosted control's selection
                // changes flow back into the dependency properties.
                _colorControl.SelectedIndexChanged += ColorControlSelectedIndexChanged;
                _colorControl.SelectedPageIndexChanged += ColorControlSelectedPageIndexChanged;
			}
            // Runs in design mode too, independent of whether the hosted control was created.
            WindowsFormsHost.EnableWindowsFormsInterop();
		}
        
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
            SetupControl();
		}

        private void SetupControl()
		{
            if (_colorControl == null)
                return;
            // TileSize and BackColor are copied explicitly because default values never trigger
            // the change callbacks. EnablePanTiltZoom is not copied here, so only a changed value
            // reaches the hosted control.
            _colorControl.MakeCurrent();
            _colorControl.TileSize = this.TileSize;
            _colorControl.BackColor = System.Drawing.Color.FromArgb(255, BackColor.R, BackColor.G, BackColor.B);
		}

		public int SelectedColorIndex
		{
            get { return (int)GetValue(SelectedColorIndexProperty); }
			set { SetValue(SelectedColorIndexProperty, value); }
		}

		static void OnSelectedColorIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// A negative index is still stored in the dependency property but is not passed on to
			// the hosted control.
			var selectedIndex = (int)e.NewValue;
			var winformColorControl = d as WPFColorPickerPaged;
            if (winformColorControl != null && selectedIndex >= 0)
                winformColorControl.SelectedColorIndexInternal = selectedIndex;
		}

        private int SelectedColorIndexInternal
        {
            get
            {
                return _colorControl.SelectedColorIndex;
            }
            set
            {
                if (_colorControl != null)
                    _colorControl.SelectedColorIndex = value;
            }
        }

        public IList<ColorInfo> Colors
		{
			get { return (IList<ColorInfo>)GetValue(ColorsInfoProperty); }
			set { SetValue(ColorsInfoProperty, value); }
		}

        static void OnColorsInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Any IList<ColorInfo> is accepted. A value that is not a List<ColorInfo> is copied
			// into one before it is passed on, and null is ignored.
			var colorList = e.NewValue as IList<ColorInfo>;
			var oPicker = d as WPFColorPickerPaged;
            if (oPicker != null && colorList != null)
                oPicker.SetColorList(colorList as List<ColorInfo> ?? new List<ColorInfo>(colorList));
		}

        static void TileSizeProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Forwarded without a range check, unlike the index properties.
            double newValue = (double)e.NewValue;
            var winformColorControl = sender as WPFColorPickerPaged;
            if (winformColorControl != null)
                winformColorControl.SetTileSize(newValue);
        }

        public double TileSize
        {
            get { return (double)GetValue(TileSizeProperty); }
            set { SetValue(TileSizeProperty, value); }
        }

        private void SetTileSize(double tileSize)
        {
            if (_colorControl == null)
                return;
            _colorControl.TileSize = tileSize;
        }

        public int SelectedPageIndex
        {
            get { return (int)GetValue(SelectedPageIndexProperty); }
            set { SetValue(SelectedPageIndexProperty, value); }
        }

        private void SetSelectedPageIndex(int index)
        {
            if (_colorControl != null)
                _colorControl.SelectedPageIndex = index;
        }

        static void OnSelectedPageIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pageIndex = (int)e.NewValue;
            var winformColorControl = d as WPFColorPickerPaged;
            // Same rule as the color index: the value is stored, but a negative page index is not
            // forwarded.
            if (winformColorControl != null && pageIndex >= 0)
                winformColorControl.SetSelectedPageIndex(pageIndex);
        }

        public int PageCount
        {
            get { return _colorControl.PageCount; }
        }

        public System.Windows.Media.Color BackColor
        {
            get { return (System.Windows.Media.Color)GetValue(BackColorProperty); }
            set { SetValue(BackColorProperty, value); }
        }

        static void BackColorProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            System.Windows.Media.Color newValue = (System.Windows.Media.Color)e.NewValue;
            var winformColorControl = sender as WPFColorPickerPaged;
            if (winformColorControl != null)
                winformColorControl.SetBackColor(newValue);
        }

        public bool EnablePanTiltZoom
        {
            get { return (bool)GetValue(EnablePanTiltZoomProperty); }
            set { SetValue(EnablePanTiltZoomProperty, value); }
        }

        static void EnablePanTiltZoomProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            bool newValue = (bool)e.NewValue;
            var winformColorControl = sender as WPFColorPickerPaged;
            if (winformColorControl != null)
                winformColorControl.SetEnablePanTiltZoom(newValue);
        }

        public ColorInfo SelectedColor
        {
            get
            {
                return _colorControl.SelectedColor;
            }
        }
        
        private void SetColorList(List<ColorInfo> colorList)
        {
            if (_colorControl == null)
                return;
            _colorControl.SetColorList(colorList);
        }

        private void SetBackColor(System.Windows.Media.Color backColor)
        {
            if (_colorControl == null)
                return;
            // The three-argument FromArgb yields an opaque color, so any WPF alpha is dropped,
            // which matches SetupControl's explicit 255.
            var winformColor = System.Drawing.Color.FromArgb(
                backColor.R, backColor.G, backColor.B);
            _colorControl.BackColor = winformColor;
        }

        private void SetEnablePanTiltZoom(bool enable)
        {
            if (_colorControl == null)
                return;
            _colorControl.EnablePanTiltAndZoom = enable;
        }

        void ColorControlSelectedIndexChanged(object sender, EventArgs e)
        {
            // If the index differs, setting the property fires
            // OnSelectedColorIndexPropertyChanged, which writes the same index back to the hosted
            // control. The event is then re-raised with the hosted control as sender.
            SelectedColorIndex = _colorControl.SelectedColorIndex;
            if(SelectedColorIndexChanged != null)
            {
                SelectedColorIndexChanged(sender, e);
            }
        }

        void ColorControlSelectedPageIndexChanged(object sender, EventArgs e)
        {
            // Mirrors the color index handler: the page index is written back through the property
            // callback, and then the event is raised with the hosted control as sender.
            SelectedPageIndex = _colorControl.SelectedPageIndex;
            if (SelectedPageIndexChanged != null)
            {
                SelectedPageIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Exposes the hosted control directly for anything the wrapper does not forward. Changes
        /// made through it do not update these dependency properties.
        /// </summary>
        public ColorPickerPaged InternalWinformsColorControl
        {
            get { return _colorControl; }
        }

    }
}
