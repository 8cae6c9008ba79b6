/*
 * Tool window that shows a palette and toggles a read-only lock image to match it. The constructor
 * obtains a window drag manager for this window from the injection container. When the window
 * attaches to the visual tree and its DataContext is a PaletteNamer, it takes that palette, sets
 * the lock image once and then follows the palette's AreAllColorsReadOnly changes. Dispose
 * releases the drag manager and detaches from the palette, and the _disposed flag makes repeated
 * calls, including the one from the finalizer, do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.UI.DnD;

namespace WelroLio.UI.Dialogs
{
    public partial class BrowsePaletteWindow : SkinnedToolWindow, IDisposable
    {
        private readonly IWindowDragManager _windowDragManager;
        private readonly BooleanToVisibilityConverter _booleanToVisibilityConverter;
        /// <summary>
        /// Stays null when the DataContext was not a PaletteNamer at attach time, which is why
        /// Dispose checks it before unsubscribing.
        /// </summary>
        private Palette _palette;
        private bool _disposed = false;
        public BrowsePaletteWindow()
        {
            InitializeComponent();
            _windowDragManager = InjectionContainerHolder.GetInstanceWith<IWindowDragManager, Window>(this);
            _booleanToVisibilityConverter = new BooleanToVisibilityConverter();
        }

        ~BrowsePaletteWindow()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _windowDragManager.Dispose();
                if(_palette != null)
                {
                    _palette.PropertyChanged -= OnPalettePropertyChanged;
                }
                _disposed = true;
            }
        }

        protected override void AttachToVisualTree()
        {
            base.AttachToVisualTree();
            PaletteNamer namer = DataContext as PaletteNamer;
            if (namer != null)
            {
                _palette = namer.Palette;
                // The image is set from the current value before subscribing, because the handler
                // only reacts to later changes.
                SetLockImageVisibility();
                _palette.PropertyChanged += OnPalettePropertyChanged;
            }
        }


        private void OnPalettePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AreAllColorsReadOnly")
            {
                SetLockImageVisibility();            
            }
        }

        private void SetLockImageVisibility()
        {
            // The cast expects the applied template to contain an Image named PART_ReadOnlyImage.
            Image lockImage = (Image)GetTemplateChild("PART_ReadOnlyImage");
            // The standard converter maps true to Visible and false to Collapsed, so the lock
            // shows only while every color is read-only.
            lockImage.Visibility = (Visibility)_booleanToVisibilityConverter.Convert(_palette.AreAllColorsReadOnly, null, null, null);
        }
    }
}
