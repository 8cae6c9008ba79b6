/*
 * Assembly-level attribute that names further assemblies, by file name without extension, for
 * PluginLoader to load from the plugin folder and register.
 */
using System;

namespace WelroLio.Core.Config
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class InjectionMetadataAssembliesAttribute : Attribute
	{
		public InjectionMetadataAssembliesAttribute(params string[] assemblyNames)
		{
			AssemblyNames = assemblyNames;
		}

		public string[] AssemblyNames { get; private set; }
	}
}
