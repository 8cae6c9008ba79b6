/*
 * Reports whether the user is an administrator and supplies a shield icon. It also tells whether a
 * file needs elevation for a given generic access right.
 */
using System.Windows.Media.Imaging;

namespace WelroLio.Core.Utility
{
	public interface IUserAccessUtility
	{
		bool IsUserAdmin { get; }
		BitmapSource ShieldIcon { get; }
		bool RequiresElevation(string filePath, GenericAccessRights genericAccess);
	}
}
