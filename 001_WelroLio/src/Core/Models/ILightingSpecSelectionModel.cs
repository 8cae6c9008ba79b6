/*
 * Declares the lighting spec selection within a model context.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface ILightingSpecSelectionModel : ISelectionInContextModelBase
    {
        IColorSpec SelectedLightingSpec { get; set; }
    }
}
