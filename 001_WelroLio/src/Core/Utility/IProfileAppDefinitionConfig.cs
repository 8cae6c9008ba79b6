/*
 * Holds a settable array of ProfileAppDefinition entries.
 */
namespace WelroLio.Core.Utility
{
	public interface IProfileAppDefinitionConfig
	{
		ProfileAppDefinition[] ProfileAppDefinitions { get; set; }
	}
}
