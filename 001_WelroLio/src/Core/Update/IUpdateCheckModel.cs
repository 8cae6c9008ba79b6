/*
 * Exposes update-available and error flags, a call that checks and then notifies, and a call that
 * only notifies.
 */
namespace WelroLio.Core.Update
{
    public interface IUpdateCheckModel
    {
        bool IsUpdateAvailable { get; }
        bool WasErrorFound { get; }

        void CheckAndNotifyOfUpdate();
        void NotifyOfUpdate();
    }
}
