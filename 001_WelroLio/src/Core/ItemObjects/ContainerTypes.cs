/*
 * Kinds of container item, with Root as the zero default.
 */
namespace WelroLio.Core.ItemObjects
{
    public enum ContainerTypes
    {
        Root = 0,
        Folder,
        BridgeFolder,
        Custom,
        SearchResults,
        FilterResults,
        Device
    }
}
