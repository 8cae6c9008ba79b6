/*
 * Kinds of dragged data; zero, the enum default, means unrecognized.
 */
namespace WelroLio.UI.DnD
{
    public enum DragDataFormats
    {
        Unrecognized = 0,
        ColorData,
        ItemData,
        FileData,
    }
}
