/*
 * Declares display profile access keyed by display index. The retain and release calls both take
 * that index, and WorkWithDisplayProfile passes the profile info to a callback.
 */
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Interop;

namespace WelroLio.Core.Models
{
    public interface IDisplayProfileReferenceModel
    {
        IXRProfileInfo RetainDisplayProfile(int displayIndex);
        IProfileLabTransformer GetProfileLabTransformer(int displayIndex);
        void ReleaseDisplayProfile(int displayIndex);
        void WorkWithDisplayProfile(int displayIndex, System.Action<IXRProfileInfo> action);
    }
}
