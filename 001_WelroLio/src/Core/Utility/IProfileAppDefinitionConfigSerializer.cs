/*
 * Reads configuration and returns the concrete ProfileAppDefinitionConfig class, not an interface.
 */
namespace WelroLio.Core.Utility
{
	public interface IProfileAppDefinitionConfigSerializer
	{
		ProfileAppDefinitionConfig ReadConfiguration();
	}
}
