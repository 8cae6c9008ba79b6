/*
 * Wraps the Windows Forms colour cloud control in a WPF user control through a WindowsFormsHost.
 * Three dependency properties (selected index, colour list and background colour) push their
 * changes into the hosted control. Selections made in the hosted control are written back into the
 * index property and raised again as SelectedColorIndexChanged. In design mode no hosted control
 * is created, and the callbacks and the Loaded handler do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms.Integration;

namespace ColorPickerLib
{
    /// <summary>
    /// WPF host of the Lab colour cloud (ColorPickerCloud), as WPFColorPickerPaged hosts the paged book.
    /// </summary>
    public partial class WPFCloud
    {
        /// <summary>
        /// Bindings are two-way by default, so a selection made in the cloud flows back to the
        /// bound source. The default index is 0.
        /// </summary>
        public static readonly DependencyProperty SelectedColorIndexProperty = DependencyProperty.Register(
            "SelectedColorIndex", typeof(int), typeof(WPFCloud),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorIndexPropertyChanged));
        /// <summary>
        /// The property is registered as "Colors", the name of the CLR wrapper, not the field's
        /// name.
        /// </summary>
        public static readonly DependencyProperty ColorsInfoProperty = DependencyProperty.Register(
            "Colors", typeof(IList<ColorInfo>), typeof(WPFCloud),
            new UIPropertyMetadata(null, OnColorsInfoPropertyChanged));
        /// <summary>
        /// The default black never raises the changed callback, so UserControl_Loaded applies the
        /// initial colour instead.
        /// </summary>
        public static readonly DependencyProperty BackColorProperty = DependencyProperty.Register(
            "BackColor", typeof(System.Windows.Media.Color), typeof(WPFCloud),
            new UIPropertyMetadata(System.Windows.Media.Colors.Black, BackColorProperty_Changed));
        /// <summary>
        /// This stays null in design mode, and every callback checks for that.
        /// </summary>
        private readonly ColorPickerCloud _colorControl;
        public event EventHandler SelectedColorIndexChanged;

        public WPFCloud()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                _colorControl = new ColorPickerCloud();
                windowsFormsHost1.Child = _colorControl;
                _colorControl.SelectedIndexChanged += ColorControlSelectedIndexChanged;
            }
            WindowsFormsHost.EnableWindowsFormsInterop();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_colorControl == null)
                return;
            // Alpha is forced to 255, matching what the changed callback below produces.
            _colorControl.MakeCurrent();
            _colorControl.BackColor = System.Drawing.Color.FromArgb(255, BackColor.R, BackColor.G, BackColor.B);
        }

        public int SelectedColorIndex
        {
            get { return (int)GetValue(SelectedColorIndexProperty); }
            set { SetValue(SelectedColorIndexProperty, value); }
        }

        static void OnSelectedColorIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cloud = d as WPFCloud;
            // Negative indices are not passed on. For example, -1 leaves the cloud's current
            // selection as it is.
            if (cloud != null && cloud._colorControl != null && (int)e.NewValue >= 0)
                cloud._colorControl.SelectedColorIndex = (int)e.NewValue;
        }

        public IList<ColorInfo> Colors
        {
            get { return (IList<ColorInfo>)GetValue(ColorsInfoProperty); }
            set { SetValue(ColorsInfoProperty, value); }
        }

        static void OnColorsInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cloud = d as WPFCloud;
            var colorList = e.NewValue as IList<ColorInfo>;
            // A null list, or a value that is not an IList<ColorInfo>, is ignored, so clearing
            // Colors does not clear the cloud.
            if (cloud != null && cloud._colorControl != null && colorList != null)
                cloud._colorControl.SetColorList(colorList);
        }

        public System.Windows.Media.Color BackColor
        {
            get { return (System.Windows.Media.Color)GetValue(BackColorProperty); }
            set { SetValue(BackColorProperty, value); }
        }

        static void BackColorProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cloud = d as WPFCloud;
            var backColor = (System.Windows.Media.Color)e.NewValue;
            if (cloud != null && cloud._colorControl != null)
                cloud._colorControl.BackColor = System.Drawing.Color.FromArgb(backColor.R, backColor.G, backColor.B);
        }

        public ColorInfo SelectedColor
        {
            // This reads straight from the hosted control, so it needs an instance created outside
            // design mode.
            get { return _colorControl.SelectedColor; }
        }

        void ColorControlSelectedIndexChanged(object sender, EventArgs e)
        {
            // Writing the property calls OnSelectedColorIndexPropertyChanged, which sets the
            // cloud's index to the value it already holds. The event is then raised with the
            // hosted control as sender.
            SelectedColorIndex = _colorControl.SelectedColorIndex;
            if (SelectedColorIndexChanged != null)
                SelectedColorIndexChanged(sender, e);
        }

        public ColorPickerCloud InternalWinformsColorControl
        {
            get { return _colorControl; }
        }
    }
}
