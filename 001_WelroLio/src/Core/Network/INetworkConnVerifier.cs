/*
 * Declares connection verification, both synchronous and with a finish callback. In both forms,
 * sign-in prompting is allowed unless false is passed.
 */
using System;

namespace WelroLio.Core.Network
{
    public interface INetworkConnVerifier
    {
        bool IsVerifying { get; }
        void BeginVerifyConnection(Action finishAction, bool allowShowingSignInPrompt = true);
        void VerifyConnection(bool allowShowingSignInPrompt = true);
        void ResetVerification();
    }
}
