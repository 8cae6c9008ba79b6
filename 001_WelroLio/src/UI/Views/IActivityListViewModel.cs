using System.Collections.ObjectModel;

using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IActivityListViewModel : IViewReferencingModel
    {
        /// <summary>
        /// Observable list refilled by RepopulateItemsFromModel, separate from the model's own
        /// Items list.
        /// </summary>
        ObservableCollection<IActivityItem> Items { get; }

        IActivityItem SelectedItem
        {
            get;
            set;
        }

        /// <summary>
        /// Should pull the activity list from any underlying objects.
        /// </summary>
        void RepopulateItemsFromModel();
    }
}
