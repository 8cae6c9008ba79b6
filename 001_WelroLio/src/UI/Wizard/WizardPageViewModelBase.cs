/*
 * Base class for wizard pages, which the wizard controller drives through ActivatePage and
 * LeavePage. IsPageActive is set on activation and cleared on leaving, and also just before the
 * page raises any navigation request. Requests are raised through the delegate helper, with this
 * page as the sender. A request to finish the wizard is a next-page request with no page.
 * Subclasses react through the virtual hooks and set the title, the final-page flag and the custom
 * action.
 */
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Wizard
{
    public abstract class WizardPageViewModelBase<TViewType> : UIStateControllingViewModel<TViewType>, IWizardPageViewModelBase, IWizardPage
                                                               where TViewType : IModelReferencingView
    {
        public event PreviousPageRequestedDelegate PreviousPageRequested;
        public event NextPageRequestedDelegate NextPageRequested;
        public event FirstPageRequestedDelegate FirstPageRequested;

        protected WizardPageViewModelBase(TViewType view, IDelegateHelper delegateHelper) : base(view)
        {
            _delegateHelper = delegateHelper;
            ConfigureWizardPage();
        }

        private void ConfigureWizardPage()
        {
            // By default a page can end the wizard; subclasses turn this off for pages that need a
            // following step.
            CanBeFinalPage = true;
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            protected set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public override string ToString()
        {
            // Falls back to the type's default text when no title has been set.
            return Title ?? base.ToString();
        }

        /// <summary>
        /// The view must implement IFrameworkElement, or reading this property throws.
        /// </summary>
        public IFrameworkElement PageView { get { return (IFrameworkElement)View; } }
        public bool CanBeFinalPage { get; protected set; }

        protected bool IsPageActive { get; private set; }

        public void ActivatePage(IWizardPage senderPage, object userData)
        {
            IsPageActive = true;
            OnPageActivated(senderPage, userData);
        }

        protected virtual void OnPageActivated(IWizardPage senderPage, object userData)
        {
        }

        public void LeavePage()
        {
            IsPageActive = false;
            OnLeftPage();
        }

        protected virtual void OnLeftPage()
        {
        }

        public bool HasCustomAction { get; protected set; }
        public string CustomActionName { get; protected set; }

        public void DoCustomAction()
        {
            OnCustomActionRequested();
        }

        protected virtual void OnCustomActionRequested()
        {
        }

        protected readonly IDelegateHelper _delegateHelper;

        protected void FirePreviousPageRequested(object userdata)
        {
            // The flag is cleared before handlers run, so any code reacting to the request already
            // sees this page as inactive.
            IsPageActive = false;
            _delegateHelper.Invoke(PreviousPageRequested, this, userdata);
        }

        protected void FireNextPageRequested(IWizardPage nextpage, object userdata)
        {
            IsPageActive = false;
            _delegateHelper.Invoke(NextPageRequested, this, nextpage, userdata);
        }

        protected void FireFirstPageRequested()
        {
            IsPageActive = false;
            _delegateHelper.Invoke(FirstPageRequested, this);
        }

        protected void FireWizardDoneRequested()
        {
            // A null next page and null user data make up the signal that the wizard is done.
            FireNextPageRequested(null, null);
        }

        /// <summary>
        /// Returning false lets the controller view model pause this page on focus loss and resume
        /// it, instead of closing or cancelling the wizard.
        /// </summary>
        public virtual bool ShouldCloseOnFocusLost
        {
            get { return true; }
        }
    }
}
