/*
 * Shows a progress animation image for the sync settings view. An animation object obtained with
 * this control's Dispatcher raises frame events that replace the image source, while the start and
 * stop methods toggle the image's visibility through the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.Config;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.Capsure.UI
{
    public partial class SyncSettingsControl : UserControl, ISyncSettingsControl, ISyncProgressAnimationView
    {
        private readonly IProgressAnimation _progressAnimation;

        public SyncSettingsControl()
        {
            InitializeComponent();

            // Hands this control to the injector under ISyncSettingsControl before the animation
            // is obtained.
            ViewInjector.InjectViewModelReference<ISyncSettingsControl>(this);

            _progressAnimation = InjectionContainerHolder.GetInstanceWith<IProgressAnimation, Dispatcher>(Dispatcher);

            RegisterListeners();
        }

        /// <summary>
        /// The finalizer detaches the frame handler; it is the only place the subscription is
        /// removed.
        /// </summary>
        ~SyncSettingsControl()
        {
            UnregisterListeners();
        }

        private void RegisterListeners()
        {
            _progressAnimation.ProgressAnimationImageUpdated += OnProgressAnimationImageUpdated;
        }

        private void UnregisterListeners()
        {
            _progressAnimation.ProgressAnimationImageUpdated -= OnProgressAnimationImageUpdated;
        }

        public void StartProgressAnimation()
        {
            _progressAnimation.StartAnimation();
            // The animation starts before the visibility change is dispatched, and stopping does
            // the same in the opposite direction.
            Dispatcher.SafeDispatch(new Action(() => SetProgressControlVisible(Visibility.Visible)), true);
        }

        public void StopProgressAnimation()
        {
            _progressAnimation.StopAnimation();
            Dispatcher.SafeDispatch(new Action(() => SetProgressControlVisible(Visibility.Collapsed)), true);
        }

        private void OnProgressAnimationImageUpdated(BitmapImage bitmapImage)
        {
            // Each frame event replaces the image source with the new bitmap.
            _progressWorkImage.Source = bitmapImage;
        }

        private void SetProgressControlVisible(Visibility visibility)
        {
            _progressWorkImage.Visibility = visibility;
        }
    }
}
