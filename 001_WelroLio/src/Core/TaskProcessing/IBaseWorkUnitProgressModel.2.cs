/*
 * Adds the current work unit index and total count to stepwise work.
 */
namespace WelroLio.Core.TaskProcessing
{
	public interface IBaseWorkUnitProgressModel : IBaseWorkProgressModel
	{
		int CurrentWorkUnitIndex { get; }
		int TotalWorkUnits { get; }
	}
}
