/*
 * Hosts a wizard in a popup that stays anchored to its placement target. When the popup loads, it
 * is centered above its target and the control subscribes to the parent window's move and resize
 * events. On each of those events, an open popup is nudged so that it recomputes its position.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using WelroLio.Core.Config;
using WelroLio.UI.Core;
using WelroLio.UI.Views;

namespace WelroLio.UI.Wizard
{
    public partial class WizardControlBase : ModelReferencingControlBase, IWizardControlBase
    {
        private Popup _wizardPopup;

        public WizardControlBase()
        {
            InitializeComponent();
        }

        protected void OnPopupLoaded(object sender, RoutedEventArgs e)
        {
            // Kept so that RepositionPopup can reach the popup later.
            _wizardPopup = (Popup)sender;
            InjectionContainerHolder.GetInstance<IViewBehaviorHelper>().CenterPopupAbovePlacementTarget(_wizardPopup);

            var parentWindow = Window.GetWindow(this);

            // When the control is not inside a window yet, no handlers are attached and the popup
            // is only centered once.
            if (parentWindow == null)
            {
                return;
            }

            // Handlers are attached on every load; removing them first keeps repeated loads from
            // adding duplicates.
            parentWindow.LocationChanged -= RepositionPopup;
            parentWindow.LocationChanged += RepositionPopup;
            parentWindow.SizeChanged -= RepositionPopup;
            parentWindow.SizeChanged += RepositionPopup;
        }

        private void RepositionPopup(object sender, EventArgs e)
        {
            // A closed popup does not need repositioning.
            if (!_wizardPopup.IsOpen)
            {
                return;
            }

            // Adding one and then subtracting one leaves the offset unchanged, but each assignment
            // makes the popup recalculate its placement relative to the target's new position.
            _wizardPopup.HorizontalOffset += 1.0;
            _wizardPopup.HorizontalOffset -= 1.0;
        }
    }
}
