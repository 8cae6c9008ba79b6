/*
 * Reads assembly names from the injection config file at the given path.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IInjectionConfigReader
    {
        IEnumerable<string> GetAssemblyNames(string configFilePath);
    }
}
