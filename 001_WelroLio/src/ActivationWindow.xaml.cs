/*
 * Code-behind of the activation window. It binds the injected activation view model as
 * DataContext, registers itself as the model's Owner for dialogs, and forwards the Activate and
 * Register button handlers to the model. It watches IsActivating so that the template's close
 * button is disabled while an activation is running; SkinnedToolWindow's icon double-click also
 * checks that button's enabled state before closing.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Dialogs;

namespace WelroLio
{
    [ImplementsInjectionInterface(typeof(IActivationView))]
    public partial class ActivationWindow : SkinnedToolWindow, IActivationView
    {
        readonly IActivationViewModel _activationModel;
        Button _closeButton;

        /// <summary>
        /// The parameterless constructor leaves _activationModel null, which is why the handlers
        /// below check for null before using it.
        /// </summary>
        public ActivationWindow()
        {
            InitializeComponent();
        }

        public ActivationWindow(IActivationViewModel activationModel)
            : this()
        {
            _activationModel = activationModel;
            // Message dialogs shown by the model are owned by this window.
            _activationModel.Owner = this;
            _activationModel.PropertyChanged += model_PropertyChanged;
            DataContext = _activationModel;
        }

        void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsActivating")
            {
                SetCloseButtonEnabled();
            }
        }

        void SetCloseButtonEnabled()
        {
            if (_activationModel != null)
            {
                // IsActivating can change inside activation callbacks, so the button update is
                // routed through SafeDispatch.
                Dispatcher.SafeDispatch(() => _closeButton.IsEnabled = !_activationModel.IsActivating);
            }
        }

        /// <summary>
        /// Runs the base wiring first, then fetches the same template part again into this class's
        /// own field and applies the current activation state to it.
        /// </summary>
        protected override void AttachToVisualTree()
        {
            base.AttachToVisualTree();

            _closeButton = GetTemplateChild("PART_CloseButton") as Button;

            SetCloseButtonEnabled();
        }

        void OnActivate(object sender, RoutedEventArgs e)
        {
            if (_activationModel != null)
            {
                _activationModel.BeginActivate();
            }
        }

        /// <summary>
        /// Continuing the trial just closes the window; the model is not involved.
        /// </summary>
        void OnContinueTrial(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void OnRegister(object sender, RoutedEventArgs e)
        {
            if (_activationModel != null)
            {
                _activationModel.Register();
            }
        }

        /// <summary>
        /// These explicit interface members forward directly to the underlying Window members.
        /// </summary>
        event System.EventHandler IWindow.Closed
        {
            add
            {
                Closed += value;
            }
            remove
            {
                Closed -= value;
            }
        }

        Window IWindow.Owner
        {
            get
            {
                return Owner;
            }

            set
            {
                Owner = value;
            }
        }

        bool IWindow.IsVisible
        {
            get
            {
                return IsVisible;
            }
        }

        event RoutedEventHandler IFrameworkElement.Loaded
        {
            add
            {
                Loaded += value;
            }
            remove
            {
                Loaded -= value;
            }
        }

        object IFrameworkElement.DataContext
        {
            get
            {
                return DataContext;
            }

            set
            {
                DataContext = value;
            }
        }

        System.Windows.Threading.Dispatcher IFrameworkElement.Dispatcher
        {
            get
            {
                return Dispatcher;
            }
        }
    }
}
