/*
 * Exposes an attribute dictionary together with a separate HasAttributes flag.
 */
namespace WelroLio.Core.Utility
{
	public interface IAttributeContainer
	{
		IAttributeDictionary Attributes { get; }
		bool HasAttributes { get; }
	}
}
