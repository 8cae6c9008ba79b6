/*
 * Shows four palette lists (harmony, variations, user variations and similar) with a toggle button
 * for each, and keeps only one list visible at a time. The state tracker is created for this panel
 * and becomes the binding source of each list's DataContext. SetRelationsVisibility holds all the
 * rules for visibility and checked buttons. The user-variations mode shows a "select colors" label
 * in place of its list until the tracker has palettes. The tracker and the drag manager are
 * created only by the registrar constructor and are disposed together in Dispose.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Command;
using WelroLio.UI.Controls;
using WelroLio.UI.DnD;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    ///  Dialog for showing color relations
    /// </summary>
    public partial class RelationsDialog : SkinnedToolWindow, IRelationsPanel, IDisposable
    {
        private readonly IRelationStateTracker _relationStateTracker;
        private readonly IWindowDragManager _windowDragManager;
        private bool _disposed;

        public RelationsDialog()
        {
            InitializeComponent();
        }

        public RelationsDialog(ICommandRegistrar commandRegistrar)
            : this()
        {
            Register(commandRegistrar);

            // The tracker is built with this dialog as its IRelationsPanel, so it can call
            // GetCurrentlyVisibleRelationMode to learn which mode is on screen.
            _relationStateTracker = InjectionContainerHolder.GetInstanceWith<IRelationStateTracker, IRelationsPanel>(this);

            // Each binding sets the list's DataContext to a tracker property. When the tracker
            // replaces a palette collection, the list picks up the new one without any code here.
            _harmonyPaletteList.SetBinding(DataContextProperty, new Binding
                {
                    Source = _relationStateTracker,
                    Path = new PropertyPath("HarmonyPalettes")
                });
            _variationsPaletteList.SetBinding(DataContextProperty, new Binding
                {
                    Source = _relationStateTracker,
                    Path = new PropertyPath("VariationsPalettes")
                });
            _userVariationsPaletteList.SetBinding(DataContextProperty, new Binding
                {
                    Source = _relationStateTracker,
                    Path = new PropertyPath("UserVariationsPalettes")
                });
            _similarPaletteList.SetBinding(DataContextProperty, new Binding
                {
                    Source = _relationStateTracker,
                    Path = new PropertyPath("SimilarPalettes")
                });
            // The handler is attached after the bindings. SetRelationsVisibility detaches it once
            // user-variation palettes exist and are shown.
            _relationStateTracker.PropertyChanged += RelationStateTrackerPropertyChanged;

            _windowDragManager = InjectionContainerHolder.GetInstanceWith<IWindowDragManager, Window>(this);
        }

        private void RelationStateTrackerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The handler reacts only while the user-variations mode is on screen, as either the
            // list or its placeholder label. It then re-runs that mode so the label gives way to
            // the list when palettes arrive.
            if (e.PropertyName == "HasUserVariationsPalettes")
            {
                if (_userVariationsPaletteList.Visibility == Visibility.Visible ||
                    _lblSelectColors.Visibility == Visibility.Visible)
                {
                    SetRelationsVisibility(RelationModes.UserVariations);
                }
            }
        }

        /// <summary>
        /// The finalizer goes through the same guarded Dispose, so the tracker and drag manager are
        /// disposed at most once.
        /// </summary>
        ~RelationsDialog()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                // Both fields are null when the parameterless constructor was used, which is why
                // each is checked before disposing.
                if (_relationStateTracker != null) _relationStateTracker.Dispose();
                if (_windowDragManager != null) _windowDragManager.Dispose();

                _disposed = true;
            }
        }

        private void Register(ICommandRegistrar commandRegistrar)
        {
            commandRegistrar.RegisterRelationCommands(this);
        }

        public RelationModes GetCurrentlyVisibleRelationMode()
        {
            // The checks run in a fixed order and the first visible list wins. If none is visible,
            // a debug assertion fires and an exception is thrown, so callers must expect that
            // exception when the dialog is in an unknown state.
            return Dispatcher.SafeDispatch(() => 
                {
                    if (_harmonyPaletteList.Visibility == Visibility.Visible)
                    {
                        return RelationModes.Harmony;
                    }
                    if (_variationsPaletteList.Visibility == Visibility.Visible)
                    {
                        return RelationModes.Variations;
                    }
                    // The user-variations mode counts as visible when either its list or the label
                    // is showing, because with no palettes only the label is visible.
                    if (_userVariationsPaletteList.Visibility == Visibility.Visible ||
                        _lblSelectColors.Visibility == Visibility.Visible)
                    {
                        return RelationModes.UserVariations;
                    }
                    if (_similarPaletteList.Visibility == Visibility.Visible)
                    {
                        return RelationModes.Similar;
                    }

                    Debug.Fail("Unhandled relations visibility");
                    throw new ApplicationException("Unhandled relations state.");
                });
        }

        // Button event handler
        private void OnHarmony_Click(object sender, RoutedEventArgs e)
        {
            SetRelationsVisibility(RelationModes.Harmony);
        }

        // Button event handler
        private void OnVariations_Click(object sender, RoutedEventArgs e)
        {
            SetRelationsVisibility(RelationModes.Variations);
        }

        // Button event handler
        private void OnSimilar_Click(object sender, RoutedEventArgs e)
        {
            SetRelationsVisibility(RelationModes.Similar);
        }

        // Button event handler
        private void OnUserVariations_Click(object sender, RoutedEventArgs e)
        {
            SetRelationsVisibility(RelationModes.UserVariations);
        }

        // set visibility of palette list for given mode
        private void SetRelationsVisibility(RelationModes relationMode)
        {
            // Exactly one of these three lists can be visible. For example, Similar shows only the
            // similar list and collapses the harmony and variations lists, and the else branch
            // below then collapses the user-variations list and its label.
            _harmonyPaletteList.Visibility = relationMode == RelationModes.Harmony ? Visibility.Visible : Visibility.Collapsed;
            _variationsPaletteList.Visibility = (relationMode == RelationModes.Variations) ? Visibility.Visible : Visibility.Collapsed;
            _similarPaletteList.Visibility = (relationMode == RelationModes.Similar) ? Visibility.Visible : Visibility.Collapsed;

            if (relationMode == RelationModes.UserVariations)
            {
                // With no palettes yet, the label is shown in place of the list and the tracker
                // handler stays attached. When HasUserVariationsPalettes later changes, the
                // handler calls this method again and the list replaces the label.
                if (_relationStateTracker.HasUserVariationsPalettes)
                {
                    _userVariationsPaletteList.Visibility = Visibility.Visible;
                    _lblSelectColors.Visibility = Visibility.Collapsed;

                    // Once the list is showing, the handler is no longer needed. Detaching it
                    // again is harmless because removing a delegate that is not attached does
                    // nothing.
                    _relationStateTracker.PropertyChanged -= RelationStateTrackerPropertyChanged;
                }
                else
                {
                    _userVariationsPaletteList.Visibility = Visibility.Collapsed;
                    _lblSelectColors.Visibility = Visibility.Visible;
                }
            }
            else
            {
                _userVariationsPaletteList.Visibility = Visibility.Collapsed;
                _lblSelectColors.Visibility = Visibility.Collapsed;
            }

            // The checked state of the buttons mirrors the chosen mode, so exactly one toggle
            // button is checked after each call.
            _harmonyButton.IsChecked = relationMode == RelationModes.Harmony;
            _variationsButton.IsChecked = relationMode == RelationModes.Variations;
            _similarButton.IsChecked = relationMode == RelationModes.Similar;
            _userVariationsButton.IsChecked = relationMode == RelationModes.UserVariations;
        }
    }
}
