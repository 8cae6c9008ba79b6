using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace WelroLio.RegistrationWS
{
	[ServiceContract(Namespace = "http://www.registration.example/", ConfigurationName = "RegistrationWS.RegistrationWebServiceSoap")]
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	public interface RegistrationWebServiceSoap
	{
		[OperationContract(Action = "http://www.registration.example/RegisterProduct", ReplyAction = "*")]
		[XmlSerializerFormat(SupportFaults = true)]
		string RegisterProduct(string activationCode, string serialNumber, string productName);

		[OperationContract(AsyncPattern = true, Action = "http://www.registration.example/RegisterProduct", ReplyAction = "*")]
		IAsyncResult BeginRegisterProduct(string activationCode, string serialNumber, string productName, AsyncCallback callback, object asyncState);

		string EndRegisterProduct(IAsyncResult result);

		[OperationContract(Action = "http://www.registration.example/RegisterProductWithCustomerName", ReplyAction = "*")]
		[XmlSerializerFormat(SupportFaults = true)]
		ActivationInfo RegisterProductWithCustomerName(string activationCode, string serialNumber, string productName, string customerName);

		[OperationContract(AsyncPattern = true, Action = "http://www.registration.example/RegisterProductWithCustomerName", ReplyAction = "*")]
		IAsyncResult BeginRegisterProductWithCustomerName(string activationCode, string serialNumber, string productName, string customerName, AsyncCallback callback, object asyncState);

		ActivationInfo EndRegisterProductWithCustomerName(IAsyncResult result);

		[OperationContract(Action = "http://www.registration.example/GetActivationInfo", ReplyAction = "*")]
		[XmlSerializerFormat(SupportFaults = true)]
		ActivationInfo GetActivationInfo(string activationCode, string serialNumber, string productName, string customerName);

		[OperationContract(AsyncPattern = true, Action = "http://www.registration.example/GetActivationInfo", ReplyAction = "*")]
		IAsyncResult BeginGetActivationInfo(string activationCode, string serialNumber, string productName, string customerName, AsyncCallback callback, object asyncState);

		ActivationInfo EndGetActivationInfo(IAsyncResult result);

		[OperationContract(Action = "http://www.registration.example/UnregisterProduct", ReplyAction = "*")]
		[XmlSerializerFormat(SupportFaults = true)]
		string UnregisterProduct(string serialNumber, string productName);

		[OperationContract(AsyncPattern = true, Action = "http://www.registration.example/UnregisterProduct", ReplyAction = "*")]
		IAsyncResult BeginUnregisterProduct(string serialNumber, string productName, AsyncCallback callback, object asyncState);

		string EndUnregisterProduct(IAsyncResult result);
	}
}
