/*
 * Declares the settable model context shared by the selection model interfaces.
 */
namespace WelroLio.Core.Models
{
    public interface ISelectionInContextModelBase
    {
        IModelContext ModelContext { get; set; }
    }
}
