/*
 * Decides when to offer device registration and performs the registration step. A change of the
 * tracker's HasActiveDevice property starts a chain: verify the network, ask the web service
 * whether the active device is registered, and, if it is not, show a checkbox prompt. The prompt
 * is skipped if reminders are off or one was shown within the last week. The cached registration
 * result decides whether RegisterCommand can run. The prompt's view model is set up on first use,
 * and its hidden event writes the user's choice back to the options model until OnDispose removes
 * that handler.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using WelroLio.Capsure.Core.Config;
using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.Core.WebService;
using WelroLio.Capsure.Properties;
using WelroLio.Core.Config;
using WelroLio.Core.Network;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using WelroLio.UI.Command;
using WelroLio.UI.Dialogs;
using log4net;
using WelroLio.Core;

namespace WelroLio.Capsure.UI
{
	[InjectedSingleton]
	public class RegistrationViewModel : DisposableBase, IRegistrationViewModel
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Logging levels are read once when the type is initialised, so a level changed later does
		/// not affect these checks.
		/// </summary>
		private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
		private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

		/// <summary>
		/// Minimum number of days between automatic prompts, used for the cutoff in
		/// CheckShowRegistrationPrompt.
		/// </summary>
		public const int ReminderDaysInterval = 7;

		private readonly ISyncDeviceStateTracker _syncDeviceStateTracker;
		private readonly ISyncAppOptionsModel _syncAppOptionsModel;
		private readonly ISyncDialogShower _syncDialogShower;
		private readonly IProcessUtility _processUtility;
		private readonly IUrlLogic _urlLogic;
		private readonly ISyncWebServiceModel _syncWebServiceModel;
		private readonly IAppLevelModel _appLevelModel;
		private readonly INetworkConnVerifier _networkConnVerifier;
		private readonly IDispatcherWrapper _dispatcherWrapper;
		private readonly IDateTimeUtility _dateTimeUtility;
		private ICommand _registerCommand;
		/// <summary>
		/// Null while the status is unknown or a check is in progress; CanRegister treats null the
		/// same as registered.
		/// </summary>
		private bool? _isCurrentDeviceRegistered;
		private ICheckboxPromptViewModel _checkboxPromptViewModel;

		public RegistrationViewModel(ISyncDeviceStateTracker syncDeviceStateTracker, ISyncAppOptionsModel syncAppOptionsModel,
								ISyncDialogShower syncDialogShower, IProcessUtility processUtility, IUrlLogic urlLogic,
								ISyncWebServiceModel syncWebServiceModel, IAppLevelModel appLevelModel, INetworkConnVerifier networkConnVerifier,
								IDispatcherWrapper dispatcherWrapper, IDateTimeUtility dateTimeUtility)
		{
			_syncDeviceStateTracker = syncDeviceStateTracker;
			_syncAppOptionsModel = syncAppOptionsModel;
			_syncDialogShower = syncDialogShower;
			_processUtility = processUtility;
			_urlLogic = urlLogic;
			_syncWebServiceModel = syncWebServiceModel;
			_appLevelModel = appLevelModel;
			_networkConnVerifier = networkConnVerifier;
			_dispatcherWrapper = dispatcherWrapper;
			_dateTimeUtility = dateTimeUtility;

			RegisterListeners();
		}

		private void RegisterListeners()
		{
			_syncDeviceStateTracker.PropertyChanged += OnSyncDeviceStateTrackerPropertyChanged;
		}

		protected override void OnDispose()
		{
			_syncDeviceStateTracker.PropertyChanged -= OnSyncDeviceStateTrackerPropertyChanged;
			// The Hidden handler is attached only when the prompt view model is built, so there is
			// nothing to remove before that.
			if (_checkboxPromptViewModel != null)
				_checkboxPromptViewModel.View.Hidden -= OnViewHidden;
		}

		private void OnSyncDeviceStateTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "HasActiveDevice")
			{
				CheckForActiveDevice();
				ForceCommandCanExecuteCheck();
			}
		}

		protected virtual void ForceCommandCanExecuteCheck()
		{
			// Asks WPF to re-evaluate CanExecute on commands through the dispatcher wrapper, which
			// reruns CanRegister for RegisterCommand.
			_dispatcherWrapper.SafeDispatch(CommandManager.InvalidateRequerySuggested);
		}

		private void CheckForActiveDevice()
		{
			// Clearing the cached result first disables RegisterCommand until a new check reports
			// back.
			_isCurrentDeviceRegistered = null;
			if (HasActiveDevice)
			{
				if (IsLogDebugEnabled)
					Log.Debug("Verifying network connection before checking registration ...");
				_networkConnVerifier.BeginVerifyConnection(CheckForRegistration);
			}
			else
				_syncDialogShower.HideRegistrationPromptView();
		}

		private bool HasActiveDevice
		{
			get { return _syncDeviceStateTracker.HasActiveDeviceId; }
		}

		private string ActiveDeviceId
		{
			get { return _syncDeviceStateTracker.ActiveDeviceId; }
		}

		private void CheckForRegistration()
		{
			if (IsLogDebugEnabled)
				Log.DebugFormat("Starting online registration check for device [{0}] ...", ActiveDeviceId);
			_syncWebServiceModel.BeginCheckIsDeviceRegistered(ActiveDeviceId, EndCheckIsDeviceRegistered);
		}

		private void EndCheckIsDeviceRegistered(bool wasSuccessful, bool? isRegistered)
		{
			if (!wasSuccessful)
			{
				// A failed lookup is stored as not registered, but no prompt is shown for it.
				_isCurrentDeviceRegistered = false;
				if (IsLogErrorEnabled)
					Log.Error("Unable to show registration prompt because could not determine online registration status.");
				return;
			}

			_isCurrentDeviceRegistered = isRegistered;
			ForceCommandCanExecuteCheck();
			// isRegistered may itself be null; only an explicit false leads on to the prompt
			// checks.
			if (_isCurrentDeviceRegistered == false)
				CheckShowRegistrationPrompt();
			else if (IsLogDebugEnabled)
				Log.Debug("Not showing registration prompt because device is already registered.");
		}

		private void CheckShowRegistrationPrompt()
		{
			if (IsLogDebugEnabled)
				Log.Debug("Device was connected, checking whether registration reminder is necessary and possible ...");

			if (!_syncAppOptionsModel.CanShowRegistrationReminders)
			{
				if (IsLogDebugEnabled)
					Log.Debug("Registration reminders were disabled, not showing.");
				return;
			}

			// Example: with Now on the 10th the cutoff is the 3rd; a last prompt on the 5th is not
			// older, so nothing is shown, while one on the 2nd allows a new prompt.
			DateTime cutoffDateTime = _dateTimeUtility.Now.AddDays(-ReminderDaysInterval);
			if (_syncAppOptionsModel.LastRegistrationPromptDateTime >= cutoffDateTime)
			{
				if (IsLogDebugEnabled)
					Log.DebugFormat("Registration reminder was already shown on [{0}], so not showing again",
									_syncAppOptionsModel.LastRegistrationPromptDateTime);
				return;
			}

			ShowRegistrationPrompt();
		}

		public ICommand RegisterCommand
		{
			get { return _registerCommand ?? (_registerCommand = new RelayCommand(Register, CanRegister)); }
		}

		private bool CanRegister()
		{
			// True only with an active device whose registration is known to be false.
			return HasActiveDevice ? _isCurrentDeviceRegistered == false : false;
		}

		private void Register()
		{
			_syncDialogShower.HideRegistrationPromptView();
			// Registering counts as a prompt shown and turns reminders back on, so the seven-day
			// wait restarts from now.
			_syncAppOptionsModel.LastRegistrationPromptDateTime = _dateTimeUtility.Now;
			_syncAppOptionsModel.CanShowRegistrationReminders = true;
			_syncAppOptionsModel.Save();
			LaunchRegistrationUrl();
		}

		private void LaunchRegistrationUrl()
		{
			_processUtility.LaunchUrl(_urlLogic.GetDeviceBasedRegistrationUrl(ActiveDeviceId));
		}

		private void ShowRegistrationPrompt()
		{
			// Reading the property builds the view model on first use; the reset comes before
			// showing so a choice from an earlier showing is not reused by OnViewHidden.
			CheckboxPromptViewModel.ResetWasContinueSelected();
			_syncDialogShower.ShowRegistrationPromptView();
		}

		public ICheckboxPromptViewModel CheckboxPromptViewModel
		{
			get { return _checkboxPromptViewModel ?? InitCheckboxPromptViewModel(); }
		}

		private ICheckboxPromptViewModel InitCheckboxPromptViewModel()
		{
			_checkboxPromptViewModel = _syncDialogShower.RegistrationPromptViewModel;
			_checkboxPromptViewModel.Title = string.Format("{0} - {1}", Resources.RegistrationViewModel_Title, _appLevelModel.Title);
			_checkboxPromptViewModel.PromptText = Resources.RegistrationViewModel_PromptText;
			_checkboxPromptViewModel.CheckboxText = Resources.RegistrationViewModel_CheckboxText;
			// The checkbox means the opposite of the option: checked turns reminders off.
			_checkboxPromptViewModel.IsCheckboxChecked = !_syncAppOptionsModel.CanShowRegistrationReminders;
			_checkboxPromptViewModel.ContinueButtonText = Resources.RegistrationViewModel_ContinueButtonText;
			_checkboxPromptViewModel.CancelButtonText = Resources.RegistrationViewModel_CancelButtonText;
			_checkboxPromptViewModel.View.Hidden += OnViewHidden;

			return _checkboxPromptViewModel;
		}

		private void OnViewHidden()
		{
			// A hide with no recorded choice saves nothing and launches nothing.
			if (_checkboxPromptViewModel.WasContinueSelected == null)
				return;

			_syncAppOptionsModel.LastRegistrationPromptDateTime = _dateTimeUtility.Now;
			// Either recorded choice stamps the time and stores the inverted checkbox; only true
			// opens the registration page.
			_syncAppOptionsModel.CanShowRegistrationReminders = !_checkboxPromptViewModel.IsCheckboxChecked;
			_syncAppOptionsModel.Save();
			if (_checkboxPromptViewModel.WasContinueSelected == true)
				LaunchRegistrationUrl();
		}
	}
}
