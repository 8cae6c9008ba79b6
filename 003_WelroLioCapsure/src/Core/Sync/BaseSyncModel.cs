using System;
using System.ComponentModel;
using System.Reflection;
using log4net;
using WelroLio.Capsure.Core.Device;
using WelroLio.Core.Config;
using WelroLio.Core;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// Base of the sync models: one sync at a time for the device active when it began, with its errors collected and
    /// its end action kept until the sync ends.
    /// </summary>
    public abstract class BaseSyncModel : DisposableBase, IBaseSyncModel, INotifyPropertyChanged
    {
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        protected static readonly bool IsLogInfoEnabled = Log.IsInfoEnabled;

        protected readonly ISyncDeviceStateTracker _deviceStateTracker;
        protected readonly ISimpleDelegateHolder _delegateHolder;
        protected readonly ISyncErrorCollector _syncErrorCollector;

        public event PropertyChangedEventHandler PropertyChanged;

        protected BaseSyncModel(ISyncDeviceStateTracker deviceStateTracker, ISimpleDelegateHolder delegateHolder, ISyncErrorCollector syncErrorCollector)
        {
            _deviceStateTracker = deviceStateTracker;
            _delegateHolder = delegateHolder;
            _syncErrorCollector = syncErrorCollector;
        }

        protected IDelegateHelper DelegateHelper
        {
            get { return InjectionContainerHolder.GetInstance<IDelegateHelper>(); }
        }

        /// <summary>
        /// The device the current (or last) sync is for.
        /// </summary>
        protected string SyncDeviceId { get; private set; }

        public SyncResults LastSyncResult { get; protected set; }

        public abstract bool IsSyncInProgress { get; }

        public abstract string CurrentSyncStatus { get; }

        /// <summary>
        /// Starts a sync for the active device; syncEndAction runs once EndSync pops it.
        /// </summary>
        protected void BeginSync(Action syncEndAction, Action syncStartAction)
        {
            SyncDeviceId = _deviceStateTracker.ActiveDeviceId;
            _delegateHolder.PushDelegate(this, syncEndAction);
            syncStartAction();
        }

        /// <summary>
        /// A sync continues only while the device it began for is still the active one; otherwise the error is
        /// recorded and the sync ends.
        /// </summary>
        protected bool CanContinueSync()
        {
            if (_deviceStateTracker.HasActiveDeviceId && _deviceStateTracker.ActiveDeviceId == SyncDeviceId)
            {
                return true;
            }
            Log.ErrorFormat("Sync for device [{0}] cannot continue because the device is no longer active.", SyncDeviceId);
            _syncErrorCollector.AddDeviceNotAvailableError();
            EndSync();
            return false;
        }

        protected abstract void EndSync();

        protected Action PopSyncEndAction()
        {
            return _delegateHolder.HasDelegate(this) ? _delegateHolder.PopAction(this) : null;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
