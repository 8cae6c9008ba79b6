/*
 * Produces a UserState object each time Generate is called.
 */
using System.Windows;
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    public interface IUserStateGenerator
    {
        UserState Generate();
    }
}
