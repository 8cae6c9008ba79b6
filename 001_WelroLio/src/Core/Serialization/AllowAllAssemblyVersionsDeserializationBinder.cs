/*
 * Resolves every serialized type name against the currently executing assembly, ignoring the
 * assembly name and version recorded in the stream; a name not found there yields null from
 * Type.GetType.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace WelroLio.Core.Serialization
{
    public class AllowAllAssemblyVersionsDeserializationBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            string currentAssembly = Assembly.GetExecutingAssembly().FullName;

            // In this case we are always using the current assembly
            var typeToDeserialize = System.Type.GetType(string.Format("{0}, {1}", typeName, currentAssembly));

            return typeToDeserialize;
        }
    }
}
