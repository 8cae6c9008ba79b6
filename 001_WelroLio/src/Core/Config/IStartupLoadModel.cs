/*
 * A work progress model for start-up that adds no members of its own.
 */
using WelroLio.Core.TaskProcessing;

namespace WelroLio.Core.Config
{
    public interface IStartupLoadModel : IBaseWorkProgressModel
    {
    }
}
