/*
 * View model for the activation window. It tracks either a connected device's serial number or a
 * code the user types, runs activation, and exposes the flags and texts the window binds to. The
 * app-level ActivationMode decides the path: in device mode the model follows the device state
 * tracker's HasActiveDevice changes. BeginActivate sets IsActivating, then either stores the
 * computer activation code directly, or verifies the network, registers the product with the web
 * service and decodes the reply in EndRegisterProduct. Completion of either path runs
 * OnActivateComplete, which clears IsActivating and shows a result dialog through the dispatcher.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using log4net;
using WelroLio.Core.Activation;
using WelroLio.Core.Config;
using WelroLio.Core.Network;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using WelroLio.Properties;
using WelroLio.UI.Models;
using WelroLio.UI.Dialogs;

namespace WelroLio
{
    [InjectedSingleton]
    [ImplementsInjectionInterface(typeof(IActivationViewModel))]
    public class ActivationModel : ViewModelBase, IActivationViewModel
    {
        /// <summary>
        /// Stripped out of the formatted title when it is shown as a window title rather than as a
        /// menu caption (see GetActivationTitle).
        /// </summary>
        const string MenuAcceleratorChar = "_";
        const string MenuDialogEllipsis = "...";
        static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once when the type initializes, so a later change to the logger's level does not
        /// change which activation errors are logged.
        /// </summary>
        static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        readonly IActivationLogic _activationLogic;
        readonly IUrlLogic _urlLogic;
        readonly IDialogShower _dialogShower;
        readonly IAppLevelModel _appLevelModel;
        readonly IProcessUtility _processUtility;
        readonly IDelegateHelperWrapper _delegateHelper;
        readonly IDispatcherWrapper _dispatcherWrapper;
        readonly IOptionsModel _optionsModel;
        readonly IRegistrationWebServiceModel _registrationWebServiceModel;
        readonly INetworkConnVerifier _networkConnVerifier;

        /// <summary>
        /// Set only by UpdateConnection, so it stays false in UserEnteredCode mode; it is read by
        /// CanActivate and DeviceStatus.
        /// </summary>
        bool _isConnected;
        bool _appLevelSupportsDeviceActivation;
        /// <summary>
        /// Outcome of the latest activation attempt. The device-mode delegate or EndRegisterProduct
        /// writes it, and OnActivateComplete reads it to pick the dialog.
        /// </summary>
        bool _activationResult;
        bool _isActivating;
        /// <summary>
        /// Built lazily on the first read of ActivationLicenseText and cached for the life of the
        /// model.
        /// </summary>
        string _activationLicenseText;
        string _serialNumber;

        public ActivationModel(IActivationLogic activationLogic, IDeviceStateTracker deviceStateTracker, IUrlLogic urlLogic, IDialogShower dialogShower, IAppLevelModel appLevelModel, IProcessUtility processUtility, IDelegateHelperWrapper delegateHelper, IDispatcherWrapper dispatcherWrapper, IOptionsModel optionsModel, IRegistrationWebServiceModel registrationWebServiceModel, INetworkConnVerifier networkConnVerifier)
        {
            _activationLogic = activationLogic;
            _urlLogic = urlLogic;
            _dialogShower = dialogShower;
            _appLevelModel = appLevelModel;
            _processUtility = processUtility;
            _delegateHelper = delegateHelper;
            _dispatcherWrapper = dispatcherWrapper;
            _optionsModel = optionsModel;
            _registrationWebServiceModel = registrationWebServiceModel;
            _networkConnVerifier = networkConnVerifier;

            InitState(deviceStateTracker);
        }

        /// <summary>
        /// Any mode other than the two handled here throws, so the model cannot be constructed for
        /// it. In UserEnteredCode mode, a previously activated install gets the code that
        /// EndRegisterProduct saved to options.
        /// </summary>
        void InitState(IDeviceStateTracker deviceStateTracker)
        {
            switch (_appLevelModel.ActivationMode)
            {
                case ActivationModes.DeviceSerialNumber:
                    // Subscribes before seeding the state, so a device change from now on
                    // refreshes the connection state.
                    deviceStateTracker.PropertyChanged += DevicePropertyChanged;
                    UpdateConnection(deviceStateTracker);
                    break;
                case ActivationModes.UserEnteredCode:
                    if (_activationLogic.IsActivated)
                    {
                        SerialNumber = _optionsModel.UserActivationCode;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only HasActiveDevice triggers a refresh; every other tracker property change is
            // ignored.
            if (e.PropertyName == "HasActiveDevice")
            {
                var deviceStateTracker = (IDeviceStateTracker)sender;

                UpdateConnection(deviceStateTracker);

                // These two are computed from the fields UpdateConnection just set, so the
                // bindings have to be told to re-read them. The SerialNumber setter already raises
                // CanActivate as well.
                NotifyPropertyChanged("DeviceStatus");
                NotifyPropertyChanged("CanActivate");
            }
        }

        void UpdateConnection(IDeviceStateTracker deviceStateTracker)
        {
            // Copied even when no device is active, so DeviceStatus and CanActivate always use the
            // tracker's latest answer.
            _appLevelSupportsDeviceActivation = deviceStateTracker.ActiveDeviceSupportsActivation;

            if (deviceStateTracker.HasActiveDevice)
            {
                var device = deviceStateTracker.ActiveDevice;

                _isConnected = device.IsAvailableToApplication;
                SerialNumber = device.SerialNumber;
            }
            else
            {
                _isConnected = false;
                // Clearing the serial number also raises CanActivate through the setter.
                SerialNumber = null;
            }
        }

        public Window Owner { get; set; }

        /// <summary>
        /// Returns null when registration is not allowed. Otherwise it formats the suite title into
        /// one of two resources, depending on whether the Zenvira hint should be shown.
        /// </summary>
        public string RegistrationText
        {
            get
            {
                if (!_appLevelModel.IsRegistrationAllowed)
                    return null;

                var suiteName = _appLevelModel.SuiteTitle;

                if (!ShouldShowZenviraRegistrationHint)
                    return string.Format(Resources.ActivationModel_RegistrationText, suiteName);

                return string.Format(Resources.ActivationModel_RegistrationText_WithZenvira, suiteName);
            }
        }

        public void Register()
        {
            _processUtility.LaunchUrl(_urlLogic.RegistrationUrl);
        }

        public string ActivationTitle
        {
            get
            {
                return GetActivationTitle(true);
            }
        }

        /// <summary>
        /// Picks the activate-and-register or activate-only resource and formats the app title into
        /// it. For title display every underscore and every "..." is removed, so a formatted text
        /// such as "_Activate X..." becomes "Activate X". Underscores that are part of the app
        /// title are removed too.
        /// </summary>
        public string GetActivationTitle(bool isForTitleDisplay)
        {
            var source = _appLevelModel.IsRegistrationAllowed ? Resources.ActivationModel_ActivateAndRegister : Resources.ActivationModel_ActivateOnly;
            var activationTitle = string.Format(source, _appLevelModel.Title);
            if (isForTitleDisplay)
                activationTitle = activationTitle.Replace(MenuAcceleratorChar, string.Empty).Replace(MenuDialogEllipsis, string.Empty);

            return activationTitle;
        }

        public bool IsRegistrationAllowed
        {
            get
            {
                return _appLevelModel.IsRegistrationAllowed;
            }
        }

        public bool IsActivationCommandVisible
        {
            get
            {
                // Hidden only when the product is already activated and registration is not
                // allowed. When registration is allowed the command stays visible after
                // activation.
                return !IsActivated || IsRegistrationAllowed;
            }
        }

        public void BeginActivate()
        {
            // Set first, so every Can* property reads false and the window disables its close
            // button while the attempt is in progress.
            IsActivating = true;

            switch (_appLevelModel.ActivationMode)
            {
                case ActivationModes.DeviceSerialNumber:
                    _delegateHelper.BeginInvoke(
                        delegate
                            {
                                // Device mode needs no server round trip: success means the
                                // computer activation code was stored.
                                _activationResult = _activationLogic.StoreComputerActivationCode();
                                OnActivateComplete();
                            });
                    break;
                case ActivationModes.UserEnteredCode:
                    // User-code mode continues in BeginRegisterProduct, which the connection
                    // verifier calls back, and finishes in EndRegisterProduct.
                    _networkConnVerifier.BeginVerifyConnection(BeginRegisterProduct);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        void BeginRegisterProduct()
        {
            _registrationWebServiceModel.BeginRegisterProduct(SerialNumber, _activationLogic.ComputerActivationCode, _appLevelModel.ActivationProductName, EndRegisterProduct);
        }

        /// <summary>
        /// Passes the result through four gates in turn: server reached, reply decoded, server
        /// result is SUCCESS, activation code stored. A failure skips every later gate.
        /// suppressErrorStatus makes sure only the first failure is logged. For example, if the
        /// server cannot be reached, only the "communicate" message is logged, even though the
        /// later else branches are also reached.
        /// </summary>
        void EndRegisterProduct(bool wasSuccessful, string regEncryptedResponse, RegistrationWebServiceModel.RegisterProductRequest registerProductRequest)
        {
            bool suppressErrorStatus = false;
            _activationResult = wasSuccessful;

            if (_activationResult)
            {
                int errorValue;
                _activationResult = _activationLogic.DecodeResponse(regEncryptedResponse, SerialNumber, _activationLogic.ComputerActivationCode, out errorValue);
                if (_activationResult)
                {
                    // Once decoding succeeds, errorValue holds the server's registration result
                    // code, and only ERegistrationResult.SUCCESS counts as activated.
                    var regResult = (ERegistrationResult)errorValue;
                    _activationResult = regResult == ERegistrationResult.SUCCESS;
                }
                else if (IsLogErrorEnabled)
                {
                    Log.Error("Activation error: was not able to decode response from server.");
                    suppressErrorStatus = true;
                }
            }
            else if (IsLogErrorEnabled)
            {
                Log.Error("Activation error: was not able to communicate with server.");
                suppressErrorStatus = true;
            }

            if (_activationResult)
            {
                _activationResult = _activationLogic.StoreComputerActivationCode();
            }
            else if (IsLogErrorEnabled && !suppressErrorStatus)
            {
                Log.Error("Activation error: server refused to activate using the specified information.");
                suppressErrorStatus = true;
            }

            if (_activationResult)
            {
                // Persisting the code is what lets InitState restore SerialNumber on the next
                // start.
                _optionsModel.UserActivationCode = SerialNumber;
                _optionsModel.Save();
            }
            else if (IsLogErrorEnabled && !suppressErrorStatus)
            {
                Log.Error("Activation error: was not able to store activation file on disk.");
            }

            OnActivateComplete();
        }

        void OnActivateComplete()
        {
            // Cleared before the dialog is queued, so the window's controls are enabled again as
            // the result is shown.
            IsActivating = false;

            if (_activationResult)
            {
                // Dialogs go through SafeDispatch because this method runs from BeginInvoke or
                // from the web service callback rather than directly from a UI event.
                _dispatcherWrapper.SafeDispatch(() => _dialogShower.ShowMessageDialog(Owner, Resources.ActivationModel_Activation_Status, Resources.ActivationModel_Activation_was_successful, MessageBoxImage.Asterisk));
            }
            else
            {
                // The resource's placeholders receive, in order, a newline, the computer
                // activation code and the serial number, so the user can see the values that were
                // used.
                var message = string.Format(Resources.ActivationModel_ActivationErrorMessage, Environment.NewLine, _activationLogic.ComputerActivationCode, SerialNumber);
                _dispatcherWrapper.SafeDispatch(() => _dialogShower.ShowMessageDialog(Owner, Resources.ActivationModel_Activation_Status, message, MessageBoxImage.Error));
            }
        }

        public bool IsActivating
        {
            get
            {
                return _isActivating;
            }
            set
            {
                // There is no equality check, so every assignment raises notifications for all the
                // properties below. Each of them is computed from IsActivating or from the
                // activation state, which has just been used or changed.
                _isActivating = value;
                
                NotifyPropertyChanged("IsActivating");
                NotifyPropertyChanged("CanRegister");
                NotifyPropertyChanged("CanEnterSerialNumber");
                NotifyPropertyChanged("CanActivate");
                NotifyPropertyChanged("CanContinueTrial");
                NotifyPropertyChanged("ActivationStatus");
                NotifyPropertyChanged("IsActivated");
                NotifyPropertyChanged("IsActivationCommandVisible");
            }
        }

        public bool CanRegister
        {
            get
            {
                return !IsActivating;
            }
        }

        public bool CanEnterSerialNumber
        {
            get
            {
                // Defined only for UserEnteredCode. Reading it in any other mode throws.
                switch (_appLevelModel.ActivationMode)
                {
                    case ActivationModes.UserEnteredCode:
                        return !IsActivating && !_activationLogic.IsActivated;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public bool CanActivate
        {
            get
            {
                switch (_appLevelModel.ActivationMode)
                {
                    case ActivationModes.DeviceSerialNumber:
                        // Device mode requires a connected device that supports activation, a
                        // product not yet activated and no attempt in progress.
                        return !IsActivating && !_activationLogic.IsActivated && _isConnected && _appLevelSupportsDeviceActivation;
                    case ActivationModes.UserEnteredCode:
                        // User-code mode additionally requires a non-empty serial number. Both
                        // null and "" keep the command disabled.
                        return !string.IsNullOrEmpty(SerialNumber) && CanEnterSerialNumber;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public bool CanContinueTrial
        {
            get
            {
                return !IsActivating && !_activationLogic.IsActivated && _activationLogic.TrialTimeRemaining;
            }
        }

        public string DeviceStatus
        {
            get
            {
                // Three outcomes: connected and supported, connected but the device does not
                // support activation, or disconnected.
                if (_isConnected)
                {
                    if (_appLevelSupportsDeviceActivation)
                    {
                        return Resources.ActivationModel_Connected;
                    }

                    return Resources.ActivationModel_Wrong_Device;
                }

                return Resources.ActivationModel_Disconnected;
            }
        }

        public bool IsDeviceStatusVisible
        {
            get
            {
                return _appLevelModel.ActivationMode == ActivationModes.DeviceSerialNumber;
            }
        }

        public string ActivationStatus
        {
            get
            { 
                // In trial mode the remaining days are formatted into the resource text.
                return _activationLogic.IsActivated ? 
                        Resources.ActivationModel_Activated : 
                        string.Format(Resources.ActivationModel_Trial_mode__0__days_remaining, _activationLogic.TrialDaysRemaining);
            }
        }

        public bool IsActivated
        {
            get
            {
                return _activationLogic.IsActivated;
            }
        }

        public bool ShouldShowZenviraRegistrationHint
        {
            get
            {
                return _appLevelModel.ShouldShowZenviraInfo;
            }
        }

        public string ActivationLicenseText
        {
            get
            {
                if (_activationLicenseText == null)
                {
                    var builder = new StringBuilder();

                    // The text is the mode's trial text, a space, and then the licence-limit text.
                    // For LimitedComputers the allowed computer count is formatted in. An unknown
                    // mode or limit throws, and nothing is cached in that case.
                    switch (_appLevelModel.ActivationMode)
                    {
                        case ActivationModes.DeviceSerialNumber:
                            builder.Append(Resources.ActivationModel_ActivationTrialContinueText_Device);
                            break;
                        case ActivationModes.UserEnteredCode:
                            builder.Append(Resources.ActivationModel_ActivationTrialContinueText_UserEntered);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    builder.Append(" ");

                    switch (_appLevelModel.AllowedActivationLimit)
                    {
                        case ActivationLimits.SingleComputer:
                            builder.Append(Resources.ActivationModel_ActivationSingleLicenseText);
                            break;
                        case ActivationLimits.LimitedComputers:
                            builder.AppendFormat(Resources.ActivationModel_ActivationLimitedLicenseText, _appLevelModel.NumberOfComputersAllowedForLimitedActivation);
                            break;
                        case ActivationLimits.UnlimitedComputers:
                            builder.Append(Resources.ActivationModel_ActivationUnlimitedLicenseText);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    _activationLicenseText = builder.ToString();
                }

                return _activationLicenseText;
            }
        }

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            // Raises only CanActivate; the SerialNumber property itself is not announced.
            set
            {
                _serialNumber = value;
                NotifyPropertyChanged("CanActivate");
            }
        }

        public string ActivationInstructionText
        {
            get
            {
                switch (_appLevelModel.ActivationMode)
                {
                    case ActivationModes.DeviceSerialNumber:
                        return Resources.ActivationModel_ActivationInstructionText_Device;
                    case ActivationModes.UserEnteredCode:
                        return Resources.ActivationModel_ActivationInstructionText_UserEntered;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public bool IsActivationLocalOnly
        {
            get
            {
                return _appLevelModel.ActivationMode == ActivationModes.DeviceSerialNumber;
            }
        }
    }
}
