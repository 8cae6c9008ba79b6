/*
 * Counts consecutive failures for each key and decides whether to retry an action after a delay or
 * to run a failure action. Callers record a failure first and then call RetryOrFail, which reads
 * that count. A success or a final failure resets the count to zero, and both retries and failure
 * actions are started off the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Utility
{
    public class RetryCountKeeper<TKeyType> : IRetryCountKeeper<TKeyType>
    {
        private readonly ILogger _logger;
        private readonly IDelegateHelper _delegateHelper;

        public RetryCountKeeper(ILogger logger,
                                IDelegateHelper delegateHelper)
        {
            _logger = logger;
            _delegateHelper = delegateHelper;
        }

        private Dictionary<TKeyType, int> _retryCounterDictionary;

        private Dictionary<TKeyType, int> RetryCounterDictionary
        {
            get
            {
                // Created lazily; only RecordFailure adds entries.
                return _retryCounterDictionary ?? (_retryCounterDictionary = new Dictionary<TKeyType, int>());
            }
        }

        public int MaxRetries { get; set; }

        public void RecordSuccess(TKeyType key)
        {
            // A key that was never seen stays absent rather than being added with zero.
            if (RetryCounterDictionary.ContainsKey(key))
            {
                RetryCounterDictionary[key] = 0;
            }
        }

        public bool RecordFailure(TKeyType key, out int failedAttempts)
        {
            // try to get failed attempts and increment
            if (RetryCounterDictionary.TryGetValue(key, out failedAttempts))
            {
                RetryCounterDictionary[key] = ++failedAttempts;
            }
            // if none were found, set failed attempts to 1 and add entry to dictionary
            else
            {
                failedAttempts = 1;
                RetryCounterDictionary.Add(key, failedAttempts);
            }

            // With MaxRetries 3, the first failure gives 1 (false), the second 2 (false) and the
            // third 3 (true).
            bool shouldFail = failedAttempts >= MaxRetries;
            return shouldFail;
        }

        public int RetryDelayMs { get; set; }

        public void RetryOrFail(TKeyType retryKey, Action retryAction, Action failAction)
        {
            // For a key with no recorded failure the indexer throws KeyNotFoundException, so
            // RecordFailure must come first.
            int failedAttempts = RetryCounterDictionary[retryKey];
            bool shouldFail = failedAttempts >= MaxRetries;

            if (shouldFail)
            {
                RecordFinalFailure(retryKey, failAction);
            }
            else
            {
                RetryAfterDelay(retryKey, retryAction);
            }
        }

        private void RetryAfterDelay(TKeyType key, Action retryAction)
        {
            // The wait runs on a thread pool thread, so the caller is not blocked for
            // RetryDelayMs.
            ThreadPool.QueueUserWorkItem(param =>
            {
                _logger.DebugFormat("Waiting {0}ms before trying action [{1}] again", RetryDelayMs, key);
                Thread.Sleep(RetryDelayMs);
                _delegateHelper.BeginInvoke(retryAction);
            });
        }

        public void RecordFinalFailure(TKeyType key, Action failAction)
        {
            // The number of attempts logged is MaxRetries, not the stored count.
            _logger.DebugFormat("Failing action [{0}] after {1} attempt(s).", key, MaxRetries);
            // Resetting to zero gives the next request for this key a full set of attempts.
            RetryCounterDictionary[key] = 0;
            _delegateHelper.BeginInvoke(failAction);
        }
    }
}
