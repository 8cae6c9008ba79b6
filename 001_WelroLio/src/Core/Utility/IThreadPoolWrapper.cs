/*
 * Wraps queuing a WaitCallback, using the same signature as ThreadPool.QueueUserWorkItem.
 */
using System.Threading;

namespace WelroLio.Core.Utility
{
    public interface IThreadPoolWrapper
    {
        void QueueUserWorkItem(WaitCallback callback);
    }
}
