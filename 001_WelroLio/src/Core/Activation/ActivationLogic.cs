/*
 * Answers licensing questions for the application by passing each one to the injected activation
 * processor wrapper and adding debug logging. Reading TrialDaysRemaining can itself start a trial
 * when the wrapper reports none. CanRunApplication checks IsActivated first and only then the
 * trial, so reading it on an unactivated machine may create trial data as a side effect.
 * Exceptions from the registration check and from storing the activation code become false. This
 * class does not catch exceptions from the activation code getter or from response decoding.
 */
using System;
using System.Reflection;
using log4net;
using WelroLio.Core.Config;

namespace WelroLio.Core.Activation
{
    [InjectedSingleton]
    public class ActivationLogic : IActivationLogic
    {
        /// <summary>
        /// The debug flag is read once when the type is initialized, so changing the log4net level
        /// at runtime does not turn these debug messages on or off.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        private readonly IActivationProcessorWrapper _activationProcessorWrapper;

        public ActivationLogic(IActivationProcessorWrapper activationProcessorWrapper)
        {
            _activationProcessorWrapper = activationProcessorWrapper;
        }

        public string ComputerActivationCode
        {
            get { return _activationProcessorWrapper.GetComputerActivationCode(); }
        }

        public int TrialDaysRemaining
        {
            get
            {
                if (IsLogDebugEnabled)
                {
                    Log.Debug("TrialDaysRemaining: Getting trial days remaining ...");
                }
                int trialDaysRemaining = _activationProcessorWrapper.GetTrialTimeRemaining();
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("TrialDaysRemaining: {0} trial days remaining", trialDaysRemaining);
                }
                // A value of -1 from the wrapper means no trial exists yet. A trial is then
                // started and the remaining time is read again. If starting fails the result is 0,
                // which TrialTimeRemaining treats as expired. Other values, including other
                // negative ones, are returned unchanged.
                if (trialDaysRemaining == -1) // There is no trial file, so start a trial
                {
                    trialDaysRemaining = _activationProcessorWrapper.BeginTrial()
                        ? _activationProcessorWrapper.GetTrialTimeRemaining()
                        : 0;
                }
                return trialDaysRemaining;
            }

        }

        public bool IsActivated
        {
            get
            {
                if (IsLogDebugEnabled)
                {
                    Log.Debug("IsActivated: Checking activation ...");
                }
                try
                {
                    RegisteredResults registeredResult = _activationProcessorWrapper.IsComputerRegistered();
                    if (IsLogDebugEnabled)
                    {
                        Log.DebugFormat("IsActivated: Activation result is {0}", registeredResult);
                    }
                    // Only Registered counts as activated. Every other result means not activated,
                    // including the NotRegistered default the wrapper starts from.
                    return registeredResult == RegisteredResults.Registered;
                }
                catch (Exception e)
                {
                    // Any failure in the native check is logged at debug level only and then
                    // treated as not activated.
                    if (IsLogDebugEnabled)
                    {
                        Log.DebugFormat("IsActivated: Checking activation failed:{0}{1}", Environment.NewLine, e);
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false both when the wrapper reports failure and when it throws, so callers
        /// cannot tell the two apart.
        /// </summary>
        public bool StoreComputerActivationCode()
        {
            try
            {
                return _activationProcessorWrapper.StoreComputerActivationCode();
            }
            catch
            {
                return false;
            }
        }

        public bool TrialTimeRemaining
        {
            // True only for a strictly positive count. Because it reads TrialDaysRemaining, it may
            // begin a trial.
            get { return TrialDaysRemaining > 0; }
        }

        public bool CanRunApplication
        {
            // This short-circuits: an activated computer never reads the trial state, so no trial
            // is started for it.
            get { return IsActivated || TrialTimeRemaining; }
        }

        public bool DecodeResponse(string response, string activationCode, string serialNumber, out int webResult)
        {
            return _activationProcessorWrapper.DecodeResponse(response, activationCode, serialNumber, out webResult);
        }
    }
}
