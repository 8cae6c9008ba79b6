/*
 * Declares calls that hide or shut down the running application.
 */
namespace WelroLio.Core.Models
{
    public interface IApplicationWrapper
    {
        void HideCurrentApplication();
        void ShutDownCurrentApplication();
    }
}
