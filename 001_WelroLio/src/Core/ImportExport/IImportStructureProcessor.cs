/*
 * Places imported containers into the bridge and user palette trees. ProcessImportedContainer
 * takes the imported container, both root items, the current item and a target container in one
 * call. The same inputs are also spread over two calls: SeparateImportedContainer fills the two
 * Separated properties, and AddSeparatedContainersToRootItems takes matching separated root items
 * as its last two parameters.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjectSupport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public interface IImportStructureProcessor
    {
        void ProcessImportedContainer(ContainerItem importedContainer, ContainerItem bridgePalettesRootItem,
            ContainerItem userPalettesRootItem, IItem currentItem, ContainerItem targetContainer);

        ContainerItem SeparatedBridgePalettesRootItem { get; }
        ContainerItem SeparatedUserPalettesRootItem { get; }

        void SeparateImportedContainer(ContainerItem importedContainer);

        void AddSeparatedContainersToRootItems(
            ContainerItem bridgePalettesRootItem, ContainerItem userPalettesRootItem, IItem currentItem,
            ContainerItem targetContainer, ContainerItem separatedBridgePalettesRootItem,
            ContainerItem separatedUserPalettesRootItem);
    }
}
