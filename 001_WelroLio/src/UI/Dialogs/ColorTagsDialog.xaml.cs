/*
 * Tool window for editing color tags, bound directly to the palette state tracker. The tracker
 * constructor chains to the parameterless one so the markup loads first, then sets the
 * DataContext, subscribes to tracker changes and computes the title. The title receives a
 * read-only suffix when a selected palette is read-only. Losing keyboard focus pushes the tags
 * text box value into its binding source.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using WelroLio.Core.StateTrackers;
using WelroLio.Properties;
using WelroLio.UI.Controls;

namespace WelroLio.UI.Dialogs
{

    public partial class ColorTagsDialog : SkinnedToolWindow
    {
        private readonly IPaletteStateTracker _paletteStateTracker;

        public ColorTagsDialog()
        {
            InitializeComponent();
        }

        public ColorTagsDialog(IPaletteStateTracker paletteStateTracker) : this()
        {
            _paletteStateTracker = paletteStateTracker;
            DataContext = _paletteStateTracker;
            RegisterListeners();
            SetTitleName();
        }

        private void RegisterListeners()
        {
            _paletteStateTracker.PropertyChanged += OnPaletteStateTrackerChanged;
        }

        private void OnPaletteStateTrackerChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this property change triggers a title recomputation; other tracker changes
            // leave the title as it is.
            if (e.PropertyName == "HasSelectedColor")
            {
               SetTitleName();
            }
        }

        private void SetTitleName()
        {
            string baseTitle = Properties.Resources.ColorTagsDialog_Title;
            // Example: with a selected read-only palette, base title "Tags" becomes "Tags (" plus
            // the read-only resource plus ")"; with no selected palette the plain base title is
            // used.
            if (_paletteStateTracker.HasSelectedPalette && _paletteStateTracker.Palette.IsReadOnly)
            {
                Title = $"{baseTitle} ({Properties.Resources.ColorTagsDialog_Read_Only})";
            }
            else
            {
                Title = baseTitle;
            }
        }

        private void SkinnedToolWindow_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Commits the current text to the bound source when focus leaves the window, so edits
            // reach the tracker even if the binding has not yet updated.
            _tags.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }
    }
}
