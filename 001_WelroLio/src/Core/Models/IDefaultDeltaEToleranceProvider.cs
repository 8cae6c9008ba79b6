/*
 * Declares the provider of a default Delta E tolerance; the InjectByDefaultUsing attribute ties it
 * to DeltaEToleranceListModel.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.Models
{
    [InjectByDefaultUsing(typeof(DeltaEToleranceListModel))]
    public interface IDefaultDeltaEToleranceProvider
    {
        IDeltaETolerance DefaultTolerance { get; }
    }
}
