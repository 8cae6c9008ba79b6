/*
 * Starts registration and deactivation without returning a handle, so results arrive only through
 * the finish action. For registration that action also carries a RegisterProductRequest.
 */
using System;

namespace WelroLio.Core.Web
{
	public interface IRegistrationWebServiceModel
	{
		void BeginRegisterProduct(
			string activationCode, string serialNumber, string productName,
			Action<bool, string, RegistrationWebServiceModel.RegisterProductRequest> finishAction);

		void BeginDeactivateProduct(
			string activationCode, string productName, Action<string> finishAction);
	}
}
