/*
 * Model behind the activity window, offering commands to clear its items and to close it.
 */
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IActivityViewModel : IHidableViewReferencingModel, INotifyPropertyChanged
    {
        ICommand ClearItemsCommand { get; }
        ICommand CloseCommand { get; }
    }
}
