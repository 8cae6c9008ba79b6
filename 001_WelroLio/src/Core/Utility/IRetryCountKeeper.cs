/*
 * Keeps per-key failure counts with settable MaxRetries and RetryDelayMs. RecordFailure returns a
 * bool plus the failed-attempt count, and RetryOrFail takes a retry action and a fail action.
 */
using System;

namespace WelroLio.Core.Utility
{
	public interface IRetryCountKeeper<in TKeyType>
	{
		int MaxRetries { get; set; }
		void RecordSuccess(TKeyType key);
		bool RecordFailure(TKeyType key, out int failedAttempts);
		int RetryDelayMs { get; set; }
		void RetryOrFail(TKeyType retryKey, Action retryAction, Action failAction);
	}
}
