/*
 * Holds a constant schema version string for CGATS serialization.
 */
namespace WelroLio.Core.Serialization
{
	public struct CGATSDeclarations
	{
		public const string SchemaVersion = "";
	}
}
