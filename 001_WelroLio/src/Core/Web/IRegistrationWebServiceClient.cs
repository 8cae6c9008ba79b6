/*
 * Calls a registration web service at an exposed endpoint address, with a blocking register call
 * and Begin/End asynchronous pairs for register and deactivate.
 */
using System;

namespace WelroLio.Core.Web
{
	public interface IRegistrationWebServiceClient
	{
		string EndpointAddress { get; }
		string RegisterProduct(string activationCode, string serialNumber, string productName);

		/// <summary>
		/// Follows the Begin/End asynchronous pattern: pass the returned IAsyncResult to
		/// EndRegisterProduct to get the string result.
		/// </summary>
		IAsyncResult BeginRegisterProduct(
			string activationCode, string serialNumber, string productName,
			AsyncCallback callback, object asyncState);

		string EndRegisterProduct(IAsyncResult result);

		/// <summary>
		/// Takes an Action&lt;string&gt; finish action where BeginRegisterProduct takes an object
		/// state.
		/// </summary>
		IAsyncResult BeginDeactivateProduct(
			string serialNumber, string productName, AsyncCallback callback, Action<string> finishAction);

		string EndDeactivateProduct(IAsyncResult result);
	}
}
