using System.Reflection;
using log4net;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.TaskProcessing
{
    /// <summary>
    /// This is the base class for a class is an interface for a task that performs a longer operation.
    /// The idea is to process a small part of the task in the application idle dispatcher periodically and it therefore does
    /// not block the UI thread and it provides responsiveness to the application, which is desirable for long operations.
    /// This is intended for tasks that run on the UI thread because it uses the application dispatcher.
    /// </summary>
    public abstract class BaseWorkProgressModel : IBaseWorkProgressModel
    {
        // The program's one delegate helper (it is an injected singleton, no longer a static class).
        private static IDelegateHelper DelegateHelper => WelroLio.Core.Config.InjectionContainerHolder.GetInstance<IDelegateHelper>();

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the BaseWorkProgressModel class.
        /// </summary>
        protected BaseWorkProgressModel()
        {

        }

        #endregion

        #region IBaseWorkProgressModel Members

        /// <summary>
        /// Run on the UI thread.
        /// </summary>
        public abstract void StartWork();

        /// <summary>
        /// Processes the next unit of work and not blocks the UI thread for longer than some reasonable ammount of time.
        /// Run on the UI thread.
        /// </summary>
        /// <returns>True if more work is to be processed, i.e. there is more work available; otherwise, false.</returns>
        public abstract bool ProcessNextWorkUnit();

        public event System.Action<string> WorkErrorMessage;

        /// <summary>
        /// By default units are processed on the UI thread; subclasses override this to return
        /// false when their work can run elsewhere.
        /// </summary>
        public virtual bool ProcessWorkOnUIThread()
        {
            return true;
        }

        #endregion

        #region Work Message

        private string _workMessage;

        /// <summary>
        /// Gets the work message, or description, of the work to be performed.
        /// </summary>
        public string WorkMessage
        {
            get
            {
                return _workMessage;
            }
        }

        /// <summary>
        /// Only a setter on the subclass side: the message is not raised as a change notification,
        /// so readers have to poll WorkMessage.
        /// </summary>
        protected void SetWorkMessage(string workMessage)
        {
            if (IsLogDebugEnabled)
            {
                Log.DebugFormat("Setting progress work message to [{0}]", workMessage);
            }

            _workMessage = workMessage;
        }

        protected void FireWorkErrorMessage(string errorMessage)
        {
            // Raised asynchronously, so the handler runs after this method has returned, and
            // errors are not reported back to the caller.
            InjectionContainerHolder.GetInstance<IDelegateHelper>().BeginInvoke(WorkErrorMessage, errorMessage);
        }

        #endregion
    }
}
