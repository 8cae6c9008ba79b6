/*
 * View model for a configurable prompt with an optional checkbox and two buttons. Callers set the
 * texts and flags, each of which raises a change notification on every assignment, even when the
 * value is unchanged. The checkbox starts visible. Choosing continue or cancel records the choice
 * in WasContinueSelected and then closes the view supplied by the dispatcher base class. The
 * result is tri-state, and ResetWasContinueSelected clears it so the same instance can be reused
 * for another prompt.
 */
using System.Windows.Input;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Command;

namespace WelroLio.UI.Dialogs
{
   public class CheckboxPromptViewModel : ViewModelDispatcherBase<ICheckboxPromptView>, ICheckboxPromptViewModel
   {
       private string _title;
       private string _promptText;
       private string _checkboxText;
       private string _continueButtonText;
       private string _cancelButtonText;
       private bool _isCheckboxVisible;
       private bool _isCheckboxChecked;
       private ICommand _continueCommand;
       private ICommand _cancelCommand;

       public CheckboxPromptViewModel(IDispatcherWrapper dispatcherWrapper) : base(dispatcherWrapper)
       {
           // Set through the property, so the checkbox is visible by default and the change is
           // announced.
           IsCheckboxVisible = true;
       }

       public string Title
       {
           get { return _title; }
           set
           {
               _title = value;
               NotifyPropertyChanged("Title");
           }
       }

       public string PromptText
       {
           get { return _promptText; }
           set
           {
               _promptText = value;
               NotifyPropertyChanged("PromptText");
           }
       }

       public string CheckboxText
       {
           get { return _checkboxText; }
           set
           {
               _checkboxText = value;
               NotifyPropertyChanged("CheckboxText");
           }
       }

       public string ContinueButtonText
       {
           get { return _continueButtonText; }
           set
           {
               _continueButtonText = value;
               NotifyPropertyChanged("ContinueButtonText");
           }
       }

       public string CancelButtonText
       {
           get { return _cancelButtonText; }
           set
           {
               _cancelButtonText = value;
               NotifyPropertyChanged("CancelButtonText");
           }
       }

       public bool IsCheckboxVisible
       {
           get { return _isCheckboxVisible; }
           set
           {
               _isCheckboxVisible = value;
               NotifyPropertyChanged("IsCheckboxVisible");
           }
       }

       public bool IsCheckboxChecked
       {
           get { return _isCheckboxChecked; }
           set
           {
               _isCheckboxChecked = value;
               NotifyPropertyChanged("IsCheckboxChecked");
           }
       }

       /// <summary>
       /// Null means no button was chosen yet, or the window was closed by other means; true means
       /// continue and false means cancel.
       /// </summary>
       public bool? WasContinueSelected { get; private set; }

       /// <summary>
       /// Call before showing the prompt again; otherwise a previous answer would look like the new
       /// one.
       /// </summary>
       public void ResetWasContinueSelected()
       {
           WasContinueSelected = null;
       }

       public ICommand ContinueCommand
       {
           // Built once on first access and then reused.
           get { return _continueCommand ?? (_continueCommand = new RelayCommand(Continue)); }
       }

       private void Continue()
       {
           // The result is recorded before closing, so code that reacts to the close already sees
           // true.
           WasContinueSelected = true;
           View.Close();
       }

       public ICommand CancelCommand
       {
           get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel)); }
       }

       private void Cancel()
       {
           // Same order as Continue, with false recorded before the view closes.
           WasContinueSelected = false;
           View.Close();
       }
   }
}
