/*
 * Checks that the auto-folder choice on a new palette switches its container path between the
 * chosen folder and the root. The choice is stored in options and read back by the next new
 * palette model.
 */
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
        [Fact]
        public void TheAutoFolderChoiceDecidesThePathAndCarriesOverToTheNextNewPalette()
        {
            using (var files = new TempAppFileUtility())
            {
                var first = new NewPaletteModel(OptionsAndUpdateCheckTests.CreateOptions(files)) { RootContainerPath = "Auto", ContainerFullPath = @"Clients\Spring" };
                Assert.False(first.CreatePaletteInAutoFolder);
                Assert.Equal(@"Clients\Spring", first.ContainerItemPath);

                first.CreatePaletteInAutoFolder = true;
                Assert.Equal("Auto", first.ContainerItemPath);
                first.StoreOptions();

                // Options built from the same temporary files read back what StoreOptions wrote.
                var next = new NewPaletteModel(OptionsAndUpdateCheckTests.CreateOptions(files));
                Assert.True(next.CreatePaletteInAutoFolder);
            }
        }
    }
}
