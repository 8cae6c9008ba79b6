/*
 * Exposes a registration web service client through one property.
 */
namespace WelroLio.Core.Web
{
	public interface IRegistrationWebServiceFactory
	{
		IRegistrationWebServiceClient RegistrationWebServiceClient { get; }
	}
}
