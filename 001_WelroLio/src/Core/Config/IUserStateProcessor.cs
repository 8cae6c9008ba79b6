/*
 * Applies the data held in a UserState object.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IUserStateProcessor
    {
        void SetDataFromUserState(UserState userState);
    }
}
