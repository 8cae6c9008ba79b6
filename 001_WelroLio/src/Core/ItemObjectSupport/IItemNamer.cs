/*
 * Produces a name for a container item, marked as a palette or not, and a palette name given a
 * default name.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ItemObjectSupport;

namespace WelroLio.Core.ItemObjectSupport
{
    public interface IItemNamer
    {
        string GetName(ContainerItem containerItem, bool isPalette);
        string GetPaletteName(ContainerItem containerItem, string defaultName);
    }
}
