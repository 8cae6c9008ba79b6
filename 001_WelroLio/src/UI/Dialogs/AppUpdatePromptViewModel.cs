/*
 * Singleton view model behind the update prompt. It reads the update-check state from
 * IUpdateCheckXmlViewModel and re-raises that object's change notifications so bindings on its own
 * wrapper properties refresh. Title and status text are formatted from resource strings and the
 * application title. Confirm either opens the download URL and then quits through the quit
 * command, or only hides the prompt through the window shower. Cancel always just hides it. The
 * subscription made in the constructor is removed in OnDispose.
 */
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Update;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Command;
using WelroLio.UI.Models;

namespace WelroLio.UI.Dialogs
{
   [InjectedSingleton]
   public class AppUpdatePromptViewModel : ViewModelBase, IAppUpdatePromptViewModel
   {
       private readonly IUpdateCheckXmlViewModel _updateCheckXmlViewModel;
       private readonly IHidableWindowShower _hidableWindowShower;
       private readonly IAppLevelModel _appLevelModel;
       private readonly IProcessUtility _processUtility;
       private readonly IAppQuitViewModel _appQuitViewModel;
       private ICommand _confirmCommand;
       private ICommand _cancelCommand;

       public AppUpdatePromptViewModel(IUpdateCheckXmlViewModel updateCheckXmlViewModel, 
                                       IHidableWindowShower hidableWindowShower,
                                       IAppLevelModel appLevelModel,
                                       IProcessUtility processUtility,
                                       IAppQuitViewModel appQuitViewModel)
       {
           _updateCheckXmlViewModel = updateCheckXmlViewModel;
           _hidableWindowShower = hidableWindowShower;
           _appLevelModel = appLevelModel;
           _processUtility = processUtility;
           _appQuitViewModel = appQuitViewModel;
           RegisterListeners();
       }

       private void RegisterListeners()
       {
           // The handler stays attached for the singleton's lifetime until OnDispose removes it;
           // without that removal the source would keep this instance reachable.
           _updateCheckXmlViewModel.PropertyChanged += OnSyncProcessStateTrackerPropertyChanged;
       }

       protected override void OnDispose()
       {
           _updateCheckXmlViewModel.PropertyChanged -= OnSyncProcessStateTrackerPropertyChanged;
       }

       private void OnSyncProcessStateTrackerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
       {
           // UpdateStatusMessage is computed from IsUpdateAvailable, so it has no change event of
           // its own and is raised here whenever IsUpdateAvailable changes.
           if (e.PropertyName == "IsUpdateAvailable")  //Force the refresh of the message.
           { NotifyPropertyChanged("UpdateStatusMessage");}
           // Forwards the source's property name unchanged, which refreshes this class's
           // IsUpdateAvailable, CurrentVersion and LatestVersion because they share the source's
           // names.
           NotifyPropertyChanged(e.PropertyName);
       }

		  #region Properties
      public string Title
      {
         get { return string.Format(Resources.AppUpdatePromptViewModel_UpdateTitle, _appLevelModel.Title); }
      }

      public bool IsUpdateAvailable
      {
         get { return _updateCheckXmlViewModel.IsUpdateAvailable; }
      }

      public string UpdateStatusMessage
      {
         get
         {
            // Order sets precedence: an error wins over an available update, so WasErrorFound true
            // with IsUpdateAvailable true still shows the error text. The no-update text is the
            // fallback.
            if (_updateCheckXmlViewModel.WasErrorFound) { return Resources.AppUpdatePromptViewModel_UpdateError; } 
            if (IsUpdateAvailable){ return string.Format(Resources.AppUpdatePromptViewModel_UpdateFound, _appLevelModel.Title);}
            return string.Format(Resources.AppUpdatePromptViewModel_NoUpdateFound, _appLevelModel.ShortProductNameAndVersion); 
         }
      }

      public string CurrentVersion
      {
         get { return _updateCheckXmlViewModel.CurrentVersion.ToString();}
      }

      public string LatestVersion
      {
         get
         {
            return _updateCheckXmlViewModel.LatestVersion.ToString();
         }
      }

      public ICommand ConfirmCommand
      {
         // Created on first access and cached, so bindings always get the same command instance.
         get { return _confirmCommand ?? (_confirmCommand = new RelayCommand(Confirm, CanConfirm)); }
      }

      private bool CanConfirm()
      {
         // With no update available, confirm is always enabled because it only hides the view.
         // With an update available, it is enabled only when quitting is currently allowed.
         return !IsUpdateAvailable || _appQuitViewModel.QuitCommand.CanExecute(null);
      }

      private void Confirm()
      {
         // An available update with a null download URL falls through to hiding the prompt instead
         // of quitting.
         if (IsUpdateAvailable && _updateCheckXmlViewModel.UpdateDownloadUrl != null)
         {
            // The URL is launched before the quit command runs, so the download starts before the
            // application shuts down.
            _processUtility.LaunchUrl(_updateCheckXmlViewModel.UpdateDownloadUrl);
            _appQuitViewModel.QuitCommand.Execute(null);
         }
         else { HideView();}
      }

      private void HideView()
      {
         _hidableWindowShower.HideAppUpdatePromptView();
      }

      public ICommand CancelCommand
      {
         get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel)); }
      }

      private void Cancel()
      {
         HideView();
      }
      #endregion
   }
}
