using System;
using System.Windows.Media;

using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// Represents one item in our activity queue. This can be a display object shown
    /// within an activity window, or an actual active queue item.
    /// </summary>
    public interface IActivityItem : IViewModelBase
    {
        string Header { get; set; }
        string Message { get; set; }

        ImageSource ActivityImage { get; set; }

        /// <summary>
        /// Percentage completed.
        /// </summary>
        double ProgressPercentage { get; set; }

        /// <summary>
        /// Indeterminate is used when you don't know how much progress has been made, but
        /// you want to show progress as such.
        /// </summary>
        bool IsProgressIndeterminate { get; set; }

        /// <summary>
        /// Gets whether or not this activity item is completed, and if so
        /// supports a means to provide the reason for the completion of the event.
        /// </summary>
        bool IsCompleted { get; }
        /// <summary>
        /// IsCompleted has no setter here, so completion goes through this method.
        /// </summary>
        void CompleteWithMessage(string message);

        /// <summary>
        /// Status texts for the three outcomes: completed, cancelled and failed.
        /// </summary>
        string DefaultCompletedStatus { get; }
        string DefaultCancelledStatus { get; }
        string DefaultFailedStatus { get; }

        /// <summary>
        /// May be null when there is nothing to launch; the description below applies only when
        /// this is set.
        /// </summary>
        Action CompletedActivityLaunchAction { get; set; }

        /// <summary>
        /// If the <see cref="CompletedActivityLaunchAction"/> is set
        /// then this will be the default taking of the action as the item
        /// is double clicked upon. This can be over-written by the double click feature code
        /// to add some more descriptive detail if desired.
        /// </summary>
        string CompletedActivityLaunchActionDescription { get; set; }
    }
}
