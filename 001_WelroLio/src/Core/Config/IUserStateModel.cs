/*
 * Generates and writes user state, and reads it back and processes it, returning a bool.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IUserStateModel
    {
        void GenerateAndWrite();
        bool ReadAndProcess();
    }
}
