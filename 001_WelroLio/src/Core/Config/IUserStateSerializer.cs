/*
 * Writes a UserState to a file path and reads one back from a path.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IUserStateSerializer
    {
        void Write(UserState userState, string filePath);
        UserState Read(string filePath);
    }
}
