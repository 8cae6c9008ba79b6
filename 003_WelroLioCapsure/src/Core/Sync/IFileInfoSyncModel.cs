/*
 * Joins the file info sync contract with change notification.
 */
using System.ComponentModel;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileInfoSyncModel : IFileInfoSyncModelBase, INotifyPropertyChanged
    {
    }
}
