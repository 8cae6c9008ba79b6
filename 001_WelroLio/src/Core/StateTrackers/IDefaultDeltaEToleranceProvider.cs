/*
 * Declares the default delta E tolerance, overall and per calculation type; the default-injection
 * attribute names IDeltaEToleranceTracker, which extends this.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.StateTrackers
{
	[InjectByDefaultUsing(typeof(IDeltaEToleranceTracker))]
	public interface IDefaultDeltaEToleranceProvider
	{
		DeltaETolerance DefaultTolerance { get; }
		DeltaETolerance GetDefaultTolerance(DeltaECalculations deltaECalculation);

	}
}
