/*
 * Keeps one lazily created app update prompt window and shows, activates or hides it through the
 * base class's dispatcher helpers. Each call is serialised on the shared lock.
 */
using log4net;
using WelroLio.Core.Config;
using WelroLio.UI.Dialogs;

using WelroLio.UI.Core;
namespace WelroLio.Core.UI
{
	[InjectedSingleton]
    public class HidableWindowShower : HidableWindowShowerBase, IHidableWindowShower
    {
        private IAppUpdatePromptView _appUpdatePromptView;

        public HidableWindowShower(IInjectionContainerFactory injectionContainerFactory, IDispatcherWrapper dispatcherWrapper) : base(injectionContainerFactory, dispatcherWrapper)
        {
        }

        private IAppUpdatePromptView AppUpdatePromptView
        {
            get { return _appUpdatePromptView ?? CreateAppUpdatePromptView(); }
        }

        private IAppUpdatePromptView CreateAppUpdatePromptView()
        {
            // Also passed as the recreate callback, so a window that cannot be shown again is
            // replaced by a new one and cached here.
            return (_appUpdatePromptView = SafeCreate<IAppUpdatePromptView>());
        }

        public void ShowAppUpdatePromptView()
        {
            lock (_lockObject)
            {
                SafeShowOrActivateView(AppUpdatePromptView, CreateAppUpdatePromptView);
            }
        }

        public void HideAppUpdatePromptView()
        {
            lock (_lockObject)
            {
                // Hiding before the view was ever created does nothing, rather than creating a
                // window just to hide it.
                if (_appUpdatePromptView == null)
                    return;
                SafeHide(AppUpdatePromptView);
            }
        }
    }
}
