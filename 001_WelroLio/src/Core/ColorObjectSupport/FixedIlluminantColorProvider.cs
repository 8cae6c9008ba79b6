/*
 * Supplies one illuminant through ISelectedIlluminantProvider; it is fixed at construction and
 * never changes afterwards, and ToString returns that illuminant's name for display.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Models;

namespace WelroLio.Core.ColorObjectSupport
{
    public class FixedIlluminantColorProvider : ViewModelBase, ISelectedIlluminantProvider
    {
        public FixedIlluminantColorProvider(IlluminantColor selectedIlluminant)
        {
            SelectedIlluminant = selectedIlluminant;
        }

        public IlluminantColor SelectedIlluminant { get; private set; }

        public override string ToString()
        {
            return SelectedIlluminant.Name;
        }
    }
}
