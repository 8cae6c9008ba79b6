using System;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncConfirmPromptModel
    {
        /// <param name="continueAction">will be called if user chooses to continue</param>
        /// <param name="declineAction">will be called if user chooses not to continue</param>
        void ConfirmContinueSyncWithUser( string deviceId, Action continueAction, Action declineAction );
    }
}
