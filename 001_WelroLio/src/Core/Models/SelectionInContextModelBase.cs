/*
 * Holds the settable context that derived selection models attach to change events.
 */
namespace WelroLio.Core.Models
{
    public abstract class SelectionInContextModelBase : ISelectionInContextModelBase
    {
        public IModelContext ModelContext { get; set; }
    }
}
