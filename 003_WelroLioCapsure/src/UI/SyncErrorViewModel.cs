/*
 * Presents sync errors and warnings from the collector as a message and a list of lines for the
 * error view. When the collector reports a change to Errors, the list is rebuilt on the dispatcher
 * and all public properties are announced as changed. The list is also created and filled the
 * first time Errors is read. ErrorMessage picks a text by the collector's error group type.
 */
using WelroLio.Core.StateTrackers;
using System.ComponentModel;
using System.Collections.ObjectModel;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Capsure.Core.Sync;
using WelroLio.Capsure.Properties;
using WelroLio.Core.Utility;
using WelroLio.Core.Config;
using System.Collections.Generic;

namespace WelroLio.Capsure.UI
{
	[InjectedSingleton]
    public class SyncErrorViewModel : ViewModelDispatcherBase<ISyncErrorView>, ISyncErrorViewModel
    {
        private readonly ISyncErrorCollector _syncErrorCollector;

        public SyncErrorViewModel(ISyncErrorCollector syncErrorCollector, IDispatcherWrapper dispatcherWrapper) : base(dispatcherWrapper)
        {
            _syncErrorCollector = syncErrorCollector;
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _syncErrorCollector.PropertyChanged += OnSyncCollectorPropertyChanged;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            _syncErrorCollector.PropertyChanged -= OnSyncCollectorPropertyChanged;
        }

        private void OnSyncCollectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Errors property triggers a rebuild; other collector changes are ignored.
            if (e.PropertyName == "Errors")
            {
                FormatErrorsFromCollector();
                NotifyAllPublicPropertiesChanged();
            }
        }

        public string ErrorMessage
        {
            get
            {
                // FullSync and FileUpload share one message; any group type not listed gives null.
                switch (_syncErrorCollector.ErrorGroupType)
                {
                    case SyncErrorGroupTypes.FileInfoSync:
                        return Resources.SyncErrorViewModel_FileInfoSyncMessage;
                    case SyncErrorGroupTypes.FullSync:
                    case SyncErrorGroupTypes.FileUpload:
                        return Resources.SyncErrorViewModel_FullSyncMessage;
					case SyncErrorGroupTypes.ExportMeasurements:
						return Resources.SyncErrorViewModel_ExportMeasurementsMessage;
					case SyncErrorGroupTypes.OfflineCacheSync:
						return Resources.SyncErrorViewModel_OfflineCacheSyncMessage;
					default:
                        return null;
                }
            }
        }

        public ObservableCollection<string> Errors
        {
            get
            {
                // Created on first read and filled at once; later rebuilds clear and refill this
                // same instance, so bindings stay attached to it.
                if (_observableErrors == null)
                {
                    _observableErrors = new ObservableCollection<string>();
                    FormatErrorsFromCollector(); 
                }
                return _observableErrors;
            }
        }

        void FormatErrorsFromCollector()
        {
            SafeDispatch(() =>
                {
                    // Example: two errors and one warning give six lines: the errors heading, both
                    // errors, a blank line, the warnings heading and the warning.
                    _observableErrors.Clear();

                    if (_syncErrorCollector.HasErrors)
                    {
                        _observableErrors.Add(Resources.SyncErrorViewModel_Errors);
                        _observableErrors.AddRange(_syncErrorCollector.Errors);
                    }

                    if (_syncErrorCollector.HasWarnings)
                    {
                        // The blank separator appears only when both sections are present.
                        if (_syncErrorCollector.HasErrors)
                            _observableErrors.Add(string.Empty);
                        _observableErrors.Add(Resources.SyncErrorViewModel_Warnings);
                        _observableErrors.AddRange(_syncErrorCollector.Warnings);
                    }
                });
        }

    	/// <summary>
    	/// Backing list for Errors, null until Errors is first read.
    	/// </summary>
    	private ObservableCollection<string> _observableErrors;
    }
}
