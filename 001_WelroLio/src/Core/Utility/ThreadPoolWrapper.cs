/*
 * Passes callbacks straight to the .NET thread pool, behind an injectable interface.
 */
using System.Threading;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class ThreadPoolWrapper : IThreadPoolWrapper
    {
        public void QueueUserWorkItem(WaitCallback callback)
        {
            ThreadPool.QueueUserWorkItem(callback);
        }
    }
}
