/*
 * Model for the auto-run prompt: Configure receives the workflow entries, which are offered as
 * selectable items to run or cancel by command.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IWorkflowAutoRunViewModel : IViewReferencingModel, INotifyPropertyChanged
    {
        void Configure(IList<WorkflowAutoRunEntry> workflowAutoRunEntries);

        IList<IWorkflowAutoRunEntryItem> WorkflowAutoRunEntryItems { get; }

        /// <summary>
        /// Nullable, so besides all and none it can hold a third, undecided state.
        /// </summary>
        bool? ShouldAllItemsBeSelected { get; set; }


        ICommand RunCommand { get; }

        ICommand CancelCommand { get; }
    }
}
