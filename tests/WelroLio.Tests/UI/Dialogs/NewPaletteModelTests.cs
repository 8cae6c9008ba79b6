using System;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Tests.Licence;
using WelroLio.UI.Dialogs;
using Xunit;

namespace WelroLio.Tests.UI.Dialogs
{
    public class NewPaletteModelTests
    {
        private static OptionsModel CreateOptions(TempAppFileUtility files)
        {
            var fileUtility = new FileUtility();
            var logger = new LogWrapper(new ConsoleLogImplementation());
            var delegateHelper = new DelegateHelper(logger);
            var commonType = typeof(OptionsModel).Assembly.GetType("WelroLio.Core.Config.CommonOptionsModel");
            var common = (ICommonOptionsModel)Activator.CreateInstance(commonType, fileUtility, delegateHelper, logger, files);
            return new OptionsModel(fileUtility, delegateHelper, logger, files, common);
        }

        [Fact]
        public void TheAutoFolderChoiceDecidesThePathAndCarriesOverToTheNextNewPalette()
        {
            using (var files = new TempAppFileUtility())
            {
                var first = new NewPaletteModel(CreateOptions(files)) { RootContainerPath = "Auto", ContainerFullPath = @"Clients\Spring" };
                Assert.False(first.CreatePaletteInAutoFolder);
                Assert.Equal(@"Clients\Spring", first.ContainerItemPath);

                first.CreatePaletteInAutoFolder = true;
                Assert.Equal("Auto", first.ContainerItemPath);
                first.StoreOptions();

                var next = new NewPaletteModel(CreateOptions(files));
                Assert.True(next.CreatePaletteInAutoFolder);
            }
        }
    }
}
