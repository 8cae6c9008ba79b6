/*
 * Checks that the help document is found in the folder for the user's language, and in the English
 * folder when that one is missing. The test builds the real finder and its culture and plugin
 * dependencies, then creates a uniquely named folder beside the program. It sets the thread's UI
 * culture and looks the document up before and after the language folder exists. It restores the
 * culture and deletes the folder afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;
using WelroLio.Tests.Licence;
using WelroLio.UI.Core;
using Xunit;

namespace WelroLio.Tests.UI
{
    /// <summary>
    /// The local help document (Help menu) is looked up beside the program in the folder of the
    /// user's language, then in the English one.
    /// </summary>
    public class HelpDocumentTests
    {
        [Fact]
        public void TheHelpDocumentIsTakenInTheUsersLanguageWhenPresentElseInEnglish()
        {
            var fileUtility = new FileUtility();
            var logger = new LogWrapper(new ConsoleLogImplementation());
            // The plugin loader is built only because CultureUtility takes one.
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            var appPluginLoader = new AppPluginLoader(
                new PluginLoader(fileUtility, container, logger, new DefaultPluginAssemblyProcessor(container)),
                new AppPluginAssemblyProcessor(container, fileUtility, new AppLevelKeyParser(), logger));
            // The current UI culture is saved so the finally block can restore it.
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            // The "N" format gives 32 hex digits with no hyphens, so the folder name cannot clash
            // with another run or with a real help folder.
            var folder = "Help" + Guid.NewGuid().ToString("N");
            var root = fileUtility.GetPathRelativeToApp(folder);
            using (var files = new TempAppFileUtility())
            {
                try
                {
                    var options = OptionsAndUpdateCheckTests.CreateOptions(files);
                    var finder = new LocalizedDocFinder(fileUtility,
                        new CultureUtility(options, logger, new EventAggregatorWrapper(new EventAggregatorImplementation()), appPluginLoader));
                    // The "{0}" slot is where the language folder goes; the test expects "de" or
                    // "en" to fill it.
                    var relativePath = Path.Combine(folder, "{0}", "Guide.pdf");
                    Directory.CreateDirectory(Path.Combine(root, "en"));
                    File.WriteAllText(Path.Combine(root, "en", "Guide.pdf"), "en");
                    // The culture is German (Germany), yet the expected folder is just "de".
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");

                    // At this point only the English file exists, so the lookup should fall back
                    // to it.
                    var withoutGerman = finder.GetLocalizedDocFileFullPath(relativePath);
                    Directory.CreateDirectory(Path.Combine(root, "de"));
                    File.WriteAllText(Path.Combine(root, "de", "Guide.pdf"), "de");
                    var withGerman = finder.GetLocalizedDocFileFullPath(relativePath);

                    Assert.Equal(Path.Combine(root, "en", "Guide.pdf"), withoutGerman);
                    Assert.Equal(Path.Combine(root, "de", "Guide.pdf"), withGerman);
                }
                finally
                {
                    // The thread's culture is shared with later tests, so it is restored even if
                    // an assertion fails.
                    Thread.CurrentThread.CurrentUICulture = uiCulture;
                    if (Directory.Exists(root))
                    {
                        // The test folder is deleted recursively, together with both language
                        // folders and their files.
                        Directory.Delete(root, true);
                    }
                }
            }
        }
    }
}
