using System;
using System.IO;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// What the file converters need from the container, as the program registers it: colours and illuminants
    /// take their value and attribute dictionaries and illuminant keys from it. A temporary folder holds the
    /// files written.
    /// </summary>
    public class PaletteFileContext : IDisposable
    {
        private readonly IInjectionContainer _previousContainer = InjectionContainerHolder.Container;

        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "PaletteFile-" + Guid.NewGuid().ToString("N"));

        public PaletteFileContext()
        {
            Directory.CreateDirectory(Folder);
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterType<IColorValueKeyProvider, ColorValueKeyProvider>(true);
            container.RegisterType<IColorValueDictionary, ColorValueDictionary>(false);
            container.RegisterType<IAttributeDictionary, AttributeDictionary>(false);
            container.RegisterType<IIlluminantColorKeyProvider, IlluminantColorKeyProvider>(true);
            InjectionContainerHolder.Container = container;
        }

        public void Dispose()
        {
            InjectionContainerHolder.Container = _previousContainer;
            Directory.Delete(Folder, true);
        }
    }
}
