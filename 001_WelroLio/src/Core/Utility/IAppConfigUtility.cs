/*
 * Reports, as a bool, whether an endpoint is configured under the given name.
 */
namespace WelroLio.Core.Utility
{
	public interface IAppConfigUtility
	{
		bool HasConfiguredEndpoint(string endpointName);
	}
}
