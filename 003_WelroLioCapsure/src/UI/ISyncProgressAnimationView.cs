/*
 * A view element that starts and stops a progress animation when asked.
 */
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.Capsure.UI
{
    public interface ISyncProgressAnimationView : IFrameworkElement
    {
        void StartProgressAnimation();
        void StopProgressAnimation();
    }
}
