/*
 * View model for one activity entry, exposing header, message, image, progress and completion with
 * change notifications for binding. Progress and indeterminate state share one stored value, and
 * CompleteWithMessage sets the final message and the completed flag together.
 */
using System;
using System.Windows.Media;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public class ActivityItem : ViewModelBase, IActivityItem
    {
        protected readonly IImageCache _imageCache;
        private string _header;
        private string _message;
        private ImageSource _activityImage;
        private double _progressPercentage;
        private bool _isCompleted;
        private string _completedActivityLaunchActionDescription;

        public ActivityItem(string header, IImageCache imageCache)
        {
            Header = header;

            // The cache must be set before ActivityImage is assigned below, because
            // DefaultActivityImage loads from it.
            _imageCache = imageCache;
            _message = "";
            ActivityImage = DefaultActivityImage;
        }

        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
                NotifyPropertyChanged("Header");
            }
        }

        public override string ToString()
        {
            return Header ?? base.ToString();
        }

        public virtual string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                NotifyPropertyChanged("Message");
            }
        }

        public ImageSource ActivityImage
        {
            get
            {
                return _activityImage;
            }
            set
            {
                _activityImage = value;
                NotifyPropertyChanged("ActivityImage");
            }
        }

        public virtual double ProgressPercentage
        {
            get
            {
                return _progressPercentage;
            }
            set
            {
                _progressPercentage = value;
                NotifyPropertyChanged("ProgressPercentage");
                // Indeterminate state is derived from the percentage, so its binding is refreshed
                // with every percentage change.
                NotifyPropertyChanged("IsProgressIndeterminate");
            }
        }

        public virtual bool IsProgressIndeterminate 
        {
            get
            {
                // A percentage of -1 marks indeterminate progress: setting true stores -1, which
                // reads back true; setting false stores 0, which reads false, as does any real
                // value such as 50.
                return Math.Abs(ProgressPercentage - -1.0) < Double.Epsilon;
            }
            set
            {
                ProgressPercentage = value ? -1 : 0;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
            set
            {
                _isCompleted = value;
                NotifyPropertyChanged("IsCompleted");
            }
        }

        public void CompleteWithMessage(string message)
        {
            // Message is set first, so the entry already shows its final text when IsCompleted
            // changes.
            Message = message;
            IsCompleted = true;
        }

        public string DefaultCompletedStatus
        {
            get { return Resources.ActivityCompleted; }
        }

        public string DefaultCancelledStatus
        {
            get { return Resources.ActivityCancelled; }
        }

        public string DefaultFailedStatus
        {
            get { return Resources.ActivityFailed; }
        }

        protected ImageSource DefaultActivityImage
        {
            get 
            {
                // Fetched from the cache on every read rather than stored here.
                return _imageCache.GetImageFromCallingAssembly("DownloadActivity.png");
            }
        }
        
        public Action CompletedActivityLaunchAction { get; set; }

        /// <summary>
        /// Raises a change notification, while CompletedActivityLaunchAction above does not.
        /// </summary>
        public string CompletedActivityLaunchActionDescription
        {
            get
            {
                return _completedActivityLaunchActionDescription;
            }
            set
            {
                _completedActivityLaunchActionDescription = value;
                NotifyPropertyChanged("CompletedActivityLaunchActionDescription");
            }
        }
    }
}
