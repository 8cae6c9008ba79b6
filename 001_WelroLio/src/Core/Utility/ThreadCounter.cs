/*
 * Keeps a shared integer count that callers raise and lower. Every read and write happens under
 * one lock, so concurrent calls from pool threads do not lose updates.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Primary usage scenario is to track utilization of the thread pool.
    /// </summary>
    [InjectedSingleton]
    public class ThreadCounter : IThreadCounter
    {
        private readonly object _initLockObject = new object();
        private int _threadCounter;

        public void Increase()
        {
            lock (_initLockObject)
            {
                _threadCounter++;
            }
        }

        public void Decrease()
        {
            lock (_initLockObject)
            {
                // Nothing stops the count from going below zero if Decrease is called more often
                // than Increase.
                _threadCounter--;
            }
        }

        public int Counter
        {
            get
            {
                lock (_initLockObject)
                {
                    return _threadCounter;
                }
            }
        }
    }
}
