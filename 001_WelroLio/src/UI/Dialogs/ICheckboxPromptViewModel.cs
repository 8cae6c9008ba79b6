/*
 * A prompt with settable texts, checkbox visibility and checkbox state, plus continue and cancel
 * commands. It is bound to an ICheckboxPromptView through IViewInjectedViewModel.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
    public interface ICheckboxPromptViewModel : IViewInjectedViewModel<ICheckboxPromptView>, IDisposable, INotifyPropertyChanged
    {
        // Properties:
        string Title { get; set; }
        string PromptText { get; set; }
        string CheckboxText { get; set; }
        string ContinueButtonText { get; set; }
        string CancelButtonText { get; set; }
        bool IsCheckboxVisible { get; set; }
        bool IsCheckboxChecked { get; set; }

        // Methods:
        Nullable<bool> WasContinueSelected { get; }
        /// <summary>
        /// Resets WasContinueSelected, a nullable bool that can be true, false or have no value.
        /// </summary>
        void ResetWasContinueSelected();

        // Commands:
        ICommand ContinueCommand { get; }
        ICommand CancelCommand { get; }
    }
}
