/*
 * Declares a start and stop progress animation that publishes each frame as a BitmapImage and
 * signals when it stops.
 */
using System;
using System.Windows.Media.Imaging;

namespace WelroLio.Capsure.UI
{
    public interface IProgressAnimation
    {
        event Action<BitmapImage> ProgressAnimationImageUpdated;
        event Action ProgressAnimationStopped;
        void StartAnimation();
        void StopAnimation();
    }
}
