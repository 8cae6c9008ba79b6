using System;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WelroLio.Core.Config;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// The sync progress animation of a control, on the control's dispatcher. The plug-in holds no animation frames,
    /// so no frame image is sent: starting and stopping only tell the listeners.
    /// </summary>
    public class ProgressAnimation : IProgressAnimation
    {
        private readonly Dispatcher _dispatcher;
        private bool _isRunning;

        public event Action<BitmapImage> ProgressAnimationImageUpdated;
        public event Action ProgressAnimationStopped;

        public ProgressAnimation(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void StartAnimation()
        {
            _isRunning = true;
        }

        public void StopAnimation()
        {
            if (!_isRunning)
            {
                return;
            }
            _isRunning = false;
            _dispatcher.BeginInvoke(new Action(() => ProgressAnimationStopped?.Invoke()));
        }
    }
}
