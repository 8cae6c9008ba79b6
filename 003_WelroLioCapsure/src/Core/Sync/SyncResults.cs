/*
 * Outcome of a file-info sync; NotSet is first, so it is the default value.
 */
namespace WelroLio.Capsure.Core.Sync
{
    public enum SyncResults
    {
        NotSet,
        FinishedWithSuccess,
        FinishedWithError,
        Cancelled
    }
}
