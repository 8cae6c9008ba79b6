/*
 * Writes an embedded resource to disk or reads it as a string, with assembly defaulting to null in
 * both. A separate method throws for a missing resource path.
 */
using System.Reflection;

namespace WelroLio.Core.Utility
{
	public interface IResourceWriter
	{
		bool WriteEmbeddedResourceToDisk(string resourcePath, string outputPath, Assembly assembly = null);
		void ThrowMissingResourceExc(string resourcePath);
		string ReadEmbeddedResourceAsString(string resourcePath, Assembly assembly = null);
	}
}
