/*
 * Declares choosing which FileInfoItems a device's sync prompt lists, and building its
 * confirmation text alongside a bool result.
 */
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncConfirmPromptBuilder
    {
        IEnumerable<FileInfoItem> GetPromptableItems( string deviceId );
        bool GetConfirmationText( string deviceId, out string confirmationText );
    }
}
