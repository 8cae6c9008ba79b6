/*
 * Declares the Delta E tolerance selection within a model context.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IDeltaEToleranceSelectionModel : ISelectionInContextModelBase
    {
        IDeltaETolerance SelectedTolerance { get; set; }
    }
}
