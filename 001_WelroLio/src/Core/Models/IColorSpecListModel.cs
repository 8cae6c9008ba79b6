/*
 * Declares the color spec list, which is exposed read-only. Changes go through the add, remove and
 * update calls; add and update return a bool, while remove returns nothing.
 */
using System.Collections.ObjectModel;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IColorSpecListModel
    {
        ReadOnlyCollection<IColorSpec> ColorSpecs { get; }
        IColorSpec FindColorSpecNamed(string colorSpecName);
        IColorSpec FindOrAddColorSpec(IColorSpec colorSpecToCompare);
        bool AddColorSpec(IColorSpec colorSpec);
        void RemoveColorSpec(IColorSpec colorSpec);
        bool UpdateColorSpec(IColorSpec oldColorSpec, IColorSpec newColorSpec);
    }
}
