/*
 * Drives product activation and deactivation against a registration web service. Each flow first
 * checks network connectivity, reads the computer's activation code from the native wrapper and
 * sends it to the web service. A callback then handles the reply by decoding it through the
 * wrapper. Activation then stores the activation code in the license file, and deactivation
 * deletes that file. Outcomes are reported only through the ActivationCompleted and
 * DeactivationCompleted events, which are raised via the delegate helper.
 */
using System;
using System.Linq;
using WelroLio.Core.Network;
using WelroLio.Core.Web;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
	[InjectedSingleton]
	public class ActivationModel : IActivationModel
	{
		private readonly IDelegateHelper _delegateHelper;
		private readonly IAppLevelModel _appLevelModel;
		private readonly IRegistrationWebServiceModel _registrationWebServiceModel;
		private readonly IActivationProcessorWrapper _activationProcessorWrapper;
		private readonly ILogger _logger;
		private readonly INetworkConnVerifier _networkConnVerifier;
		private readonly IFileUtility _fileUtility;

		public ActivationModel(IDelegateHelper delegateHelper, IAppLevelModel appLevelModel, IRegistrationWebServiceModel registrationWebServiceModel, IActivationProcessorWrapper activationProcessorWrapper, ILogger logger, INetworkConnVerifier networkConnVerifier, IFileUtility fileUtility) {
			_delegateHelper = delegateHelper;
			_appLevelModel = appLevelModel;
			_registrationWebServiceModel = registrationWebServiceModel;
			_activationProcessorWrapper = activationProcessorWrapper;
			_logger = logger;
			_networkConnVerifier = networkConnVerifier;
			_fileUtility = fileUtility;
		}

		public bool IsActivatedByLicenseFile {
			get {
				// Any exception from the native check is logged at debug level and counted as not
				// activated.
				try {
					var result = _activationProcessorWrapper.IsComputerRegistered();
        	return result == RegisteredResults.Registered;					
				}
				catch (Exception ex) {
					_logger.DebugFormat("Checking activation failed:{0}{1}", Environment.NewLine, ex);
					return false;
				}
			}
		}

		public event Action<ActivationResults> ActivationCompleted;
		public void BeginActivate(string serialNumber = null) {
			var activationMode = _appLevelModel.ActivationMode;
			// Only the user-entered-code mode is handled; any other mode throws
			// ArgumentOutOfRangeException before any network work starts.
			switch (activationMode) {
				case ActivationModes.UserEnteredCode:
					// Registration starts only after the connectivity check calls back, and the
					// serial number is captured in the lambda.
					_networkConnVerifier.BeginVerifyConnection(() => BeginRegisterProduct(serialNumber), true);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void BeginRegisterProduct(string serialNumber) {
			var computerActivationCode = _activationProcessorWrapper.GetComputerActivationCode();

			_registrationWebServiceModel.BeginRegisterProduct(serialNumber, computerActivationCode, _appLevelModel.ActivationProductName, EndRegisterProduct);
		}

		/// <summary>
		/// Folds three stages into one success flag: the web call, then decoding and the server
		/// verdict, then local storage. At most one error line is logged, because
		/// alreadyErroredQuietly stops later checks from logging a second cause for the same
		/// failure.
		/// </summary>
		private void EndRegisterProduct(bool wasWebCallSuccessful, string regEncryptedResponse, RegistrationWebServiceModel.RegisterProductRequest registerProductRequest)
		{
			var success = wasWebCallSuccessful;
			var alreadyErroredQuietly = false;
			int localStatus;
			ERegistrationResult activationResult;
			if (success) {
				// Decoding uses the activation code echoed in the request plus a freshly read
				// computer code; the decoded server status comes back through localStatus.
				success = _activationProcessorWrapper.DecodeResponse(regEncryptedResponse, registerProductRequest.ActivationCode, _activationProcessorWrapper.GetComputerActivationCode(), out localStatus);
				if (success) {
					activationResult = (ERegistrationResult)localStatus;
					success = activationResult == ERegistrationResult.SUCCESS;
				}
				else if (_logger.IsErrorEnabled) {
					_logger.Error("Activation error: was not able to decode response from server.");
					alreadyErroredQuietly = true;
				}
			} else if (_logger.IsErrorEnabled) {
				_logger.Error("Activation error: was not able to communicate with server.");
				alreadyErroredQuietly = true;
			}
			if (success) {
				// Only a server SUCCESS reaches storage, so a store failure is the only way
				// success turns false at this point.
				success = _activationProcessorWrapper.StoreComputerActivationCode();
			}
			else if (_logger.IsErrorEnabled && !alreadyErroredQuietly) {
				_logger.Error("Activation error: server refused to activate using the specified information.");
				alreadyErroredQuietly = true;
			}
			// Example: the call and the decode succeed with status SUCCESS but storing fails. No
			// earlier line was logged, so this store error is the only one, and the result below
			// is UnknownError because the response is non-null.
			if (!success && _logger.IsErrorEnabled && !alreadyErroredQuietly) {
				_logger.Error("Activation error: was not able to store activation file on disk.");
			}
			ActivationResults results;
			if (success)
				results = ActivationResults.Success;
			else if (regEncryptedResponse == null)
				results = ActivationResults.NetworkError;
			else
				results = ActivationResults.UnknownError;
			_delegateHelper.Invoke(ActivationCompleted, results);
		}


		public event Action<bool> DeactivationCompleted;
		public void BeginDeactivate() {
			_networkConnVerifier.BeginVerifyConnection(BeginDeactivateProduct, true);
		}

		private void BeginDeactivateProduct() {
			var computerActivationCode = _activationProcessorWrapper.GetComputerActivationCode();
			_registrationWebServiceModel.BeginDeactivateProduct(computerActivationCode, _appLevelModel.ActivationProductName, EndDeactivateProduct);
		}
		
		private void EndDeactivateProduct(string deactivateEncryptedResponse) {
			int leanWebStatus;
			// A null or empty response ends the flow with false before any decoding.
			if (string.IsNullOrEmpty(deactivateEncryptedResponse)) {
				_logger.Error("Deactivation error: was not able to deactivate due to a network error.");
				_delegateHelper.Invoke(DeactivationCompleted, false);
				return;
			}
			var computerActivationCode = _activationProcessorWrapper.GetComputerActivationCode();
			// For deactivation, the computer code is passed in both the activation-code position
			// and the serial-number position.
			var decryptOk = _activationProcessorWrapper.DecodeResponse(deactivateEncryptedResponse, computerActivationCode, computerActivationCode, out leanWebStatus);
			if (!decryptOk) {
				_logger.Error("Deactivation error: was not able to decrypt the response from the web service.");
				_delegateHelper.Invoke(DeactivationCompleted, false);
				return;
			}
			var deactivateWebResult = (ERegistrationResult) leanWebStatus;
			switch (deactivateWebResult) {
				case ERegistrationResult.SUCCESS:
					//local file removal
					var licenseFilePath = _activationProcessorWrapper.GetLicenseFilePath();
					// The event reports true only when the server agreed and the local license
					// file was deleted; a server SUCCESS with a failed delete still reports false.
					if (_fileUtility.DeleteFile(licenseFilePath, false)) {
						_delegateHelper.Invoke(DeactivationCompleted, true);
					}
					else {
						_logger.Error("Deactivation error: failed to remove the license file from the system.");
						_delegateHelper.Invoke(DeactivationCompleted, false);
					}						
					break;
				// Any status from the server other than SUCCESS.
				default:
					_logger.Error("Error deactivating");
					_delegateHelper.Invoke(DeactivationCompleted, false);
					break;
			}
		}
	}
}
