/*
 * Opens a URL, with the same signature as LaunchUrl on IProcessUtility.
 */
namespace WelroLio.Core.Web
{
	public interface IUrlLauncher
	{
		void LaunchUrl(string url);
	}
}
