/*
 * How a container previews its contents: single row, which is the zero default, multi row, or
 * none.
 */
namespace WelroLio.Core.ItemObjects
{
    public enum ContainerItemPreviewModes
    {
        SingleRowPreview = 0,
        MultiRowPreview,
        NoPreview
    }
}
