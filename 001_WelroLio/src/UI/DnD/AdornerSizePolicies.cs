/*
 * Enumerates how a drag adorner sizes itself, with Undefined as the zero default value.
 */
namespace WelroLio.UI.DnD
{
    public enum AdornerSizePolicies
        {
        Undefined,
        UseMinimumContainerSize,
        ExpandContainerWidth
    }
}
