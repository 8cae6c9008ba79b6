/*
 * Declares bridge item selection within a model context, with a settable display choice and a
 * read-only internal one.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IBridgeToItemSelectionModel : ISelectionInContextModelBase
    {
        INamedBridgeItem DisplaySelectedBridgeToItem { get; set; }
        INamedBridgeItem InternalSelectedBridgeToItem { get; }
        bool IsNoneBridgeToItemSelected { get; }
    }
}
